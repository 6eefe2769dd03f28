using UnityEngine;

/// <summary>
/// Place this where a burnt light interactive object reappears.
/// </summary>
public class SpawnPoint : MonoBehaviour
{
    /// <summary>
    /// Makes a fresh copy of the burnt object's whole root here; SelfDestroy removes the old one.
    /// </summary>
    public void SpawnNew(GameObject burntObject)
    {
        Transform root = burntObject.GetComponent<LightInteractive>().rootObjectTransform;
        Instantiate(root.gameObject, transform.position, transform.rotation);
    }
}
