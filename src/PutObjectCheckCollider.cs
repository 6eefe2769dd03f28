/*
 * Component holding a slot index and an allow flag.
 */
using UnityEngine;

public class PutObjectCheckCollider : MonoBehaviour
{
	public int index = -1;

	public bool allowObject = false;
}
