/*
 * Open and Close each fire their UnityEvent list set in the inspector, so the scene can wire up
 * door behaviour.
 */
using UnityEngine;
using UnityEngine.Events;

public class DoorController : MonoBehaviour {

    public UnityEvent openEvents;
    public UnityEvent closeEvents;
	
	public void Open () {
        openEvents.Invoke();
	}

    public void Close()
    {
        closeEvents.Invoke();
    }
}
