/*
 * Slides the object along one local axis between its start position (distance 0) and moveDistance,
 * driven by a count of active triggers. Open and Close change that count, and the door heads open
 * once the count reaches requiredTriggerNum. Update then moves the door each frame at openSpeed or
 * closeSpeed toward the matching end. It trims any overshoot so currentDistance lands exactly on 0
 * or moveDistance, and posts a sound event on arrival.
 */
using UnityEngine;

public class MovingDoor : MonoBehaviour
{
	public int requiredTriggerNum = 1;
	/// <summary>
	/// Not clamped, so a Close with no earlier Open drives it negative and later Open calls must
	/// first make that up.
	/// </summary>
	private int currentTriggerNum = 0;

	[SerializeField]
	MoveMode moveMode;

	public float openSpeed;
	public float closeSpeed;
	public float moveDistance;

	/// <summary>
	/// Offset already travelled along moveDirection; every Update leaves it at 0, moveDistance or
	/// between them.
	/// </summary>
	private float currentDistance = 0;

	private Vector3 moveDirection;

	private bool opening = false;

	public enum MoveMode
	{
		Left,
		Right,
		Up,
		Down,
	}

	// Use this for initialization
	void Start ()
	{
		// Translate later uses Space.Self, so these vectors are the door's own local axes.
		switch (moveMode) {
		case MoveMode.Left:
			moveDirection = Vector3.left;
			break;
		case MoveMode.Right:
			moveDirection = Vector3.right;
			break;
		case MoveMode.Up:
			moveDirection = Vector3.up;
			break;
		case MoveMode.Down:
			moveDirection = Vector3.down;
			break;
		default:
			moveDirection = Vector3.left;
			break;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		Vector3 moveThisFrame = Vector3.zero;

		if (opening) {
			// Handles a distance already beyond the end, e.g. after moveDistance was lowered while
			// open: the negative factor steps the door back by the excess in one frame.
			if (currentDistance > moveDistance) {
				moveThisFrame = moveDirection * (moveDistance - currentDistance);
				currentDistance = moveDistance;
				AkSoundEngine.PostEvent ("Door_Close", this.gameObject);
			} else {
				// Exact equality holds once clamped, which stops further movement and repeated
				// sounds.
				if (currentDistance != moveDistance) {
					float currentMovement = openSpeed * Time.deltaTime;

					moveThisFrame = moveDirection * currentMovement;

					currentDistance += currentMovement;

					// E.g. moveDistance 2, distance 1.9, openSpeed 3 and deltaTime 0.05 give a
					// 0.15 step and 2.05; the step is cut by 0.05 to 0.1 and distance set to 2.
					if (currentDistance > moveDistance) {
						moveThisFrame -= moveDirection * (currentDistance - moveDistance);
						currentDistance = moveDistance;
						AkSoundEngine.PostEvent ("Door_Close", this.gameObject);
					}
				}
			}
		} else {
			if (currentDistance < 0) {
				moveThisFrame = moveDirection * (-currentDistance);
				currentDistance = 0;
				AkSoundEngine.PostEvent ("Door_Close", this.gameObject);
			} else {
				if (currentDistance != 0) {
					float currentMovement = closeSpeed * Time.deltaTime;

					moveThisFrame = -moveDirection * currentMovement;

					currentDistance -= currentMovement;

					if (currentDistance < 0) {
						// currentDistance is negative here, so subtracting it along moveDirection
						// gives back the overshoot past 0.
						moveThisFrame -= moveDirection * currentDistance;
						currentDistance = 0;
						AkSoundEngine.PostEvent ("Door_Close", this.gameObject);
					}
				}
			}
		}

		transform.Translate (moveThisFrame, Space.Self);
	}

	public void Open ()
	{
		// Every call plays both sounds, even when the count is still below the threshold and the
		// door stays shut.
		currentTriggerNum ++;
		if (currentTriggerNum >= requiredTriggerNum)
			opening = true;
		AkSoundEngine.PostEvent ("Laser_Hit_Button", this.gameObject);
		AkSoundEngine.PostEvent ("Door_Open", this.gameObject);
	}

	public void Close ()
	{
		// One removed trigger below the threshold is enough to start closing.
		currentTriggerNum --;
		if (currentTriggerNum < requiredTriggerNum)
			opening = false;
	}
}
