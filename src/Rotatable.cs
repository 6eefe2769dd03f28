/*
 * Turns an object by fixed angles or by dragging a ray, and places the shared rotate button over
 * it. It is tied to the selection through GamePlayUIViewer.currentSelectedObject. Each frame the
 * button follows this object while its SelectableObject is current, and is hidden when nothing is
 * selected. Drag rotation needs StartRayRotation once to record the start point and rotation, then
 * RotateToRay on each move.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Rotatable : MonoBehaviour, ISelectHandler, IDeselectHandler
{
	
	/// <summary>
	/// World offset above the pivot where the button sits; topOffsetView is added afterwards in
	/// viewport units.
	/// </summary>
	public Vector3 topOffsetWorld = Vector3.up * 1.0f;
	Vector3 topOffsetView = Vector3.up * 0.01f;
	RectTransform UI_Element;
	
	RectTransform canvasRect;

	SelectableObject selectable;
	
	// Use this for initialization
	void Start ()
	{
		selectable = GetComponent<SelectableObject>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (GamePlayUIViewer.gamePlayUIViewer.currentSelectedObject == selectable)
		{
			UpdateButtonPosition();
		}

		// Any Rotatable in the scene hides the shared button when the selection is empty.
		if (GamePlayUIViewer.gamePlayUIViewer.currentSelectedObject == null)
		{
			ShowSelectedUI(false);
		}

	}

	public bool linkParent = true;

	public bool enableHorizontalRotate = true;
	public void RotateY (float angle)
	{
		if (!enableHorizontalRotate)
			 return;

		// linkParent turns the hierarchy's top transform, so the whole assembly moves together.
		Transform rotateThis;
		if (linkParent)
			rotateThis = this.transform.root;
		else
			rotateThis = transform;

		rotateThis.RotateAround (rotateThis.position, Vector3.up, angle);
	}

	public bool enableVerticalRotate = true;
	public void RotateX (float angle)
	{
		if (!enableVerticalRotate)
			return;

		Transform rotateThis;
		if (linkParent)
			rotateThis = this.transform.root;
		else
			rotateThis = transform;

		// Pitch about the transform's own right axis, so it follows earlier yaw.
		rotateThis.RotateAround (rotateThis.position, rotateThis.TransformDirection(Vector3.right), angle);
	}

	Quaternion initRot;
	Vector3 startPoint;
	public void StartRayRotation (Ray ray, Vector3 axis)
	{
		// Intersects the ray with the plane through this object's position whose normal is axis; t
		// divided by the ray's slope along axis is the distance along the ray.
		float t = Vector3.Dot (axis, transform.position - ray.origin);
		startPoint = t / Vector3.Dot (ray.direction, axis) * ray.direction + ray.origin;
		initRot = transform.rotation;
	}

	public void RotateToRay (Ray ray, Vector3 axis)
	{
		float t = Vector3.Dot (axis, transform.position - ray.origin);
		Vector3 intersect = t / Vector3.Dot (ray.direction, axis) * ray.direction + ray.origin;

		// Both vectors are measured from the centre and applied to initRot, so the result is the
		// total turn since the drag began, not per-step. This turns transform itself whatever
		// linkParent says.
		Quaternion lookRot = Quaternion.FromToRotation (startPoint - transform.position, intersect - transform.position);

		transform.rotation = lookRot * initRot;
	}

	public virtual void OnSelect (BaseEventData eventData)
	{
		// The button appears only when at least one axis can rotate.
		if (enableHorizontalRotate || enableVerticalRotate)
			ShowSelectedUI (true);
		else
			ShowSelectedUI (false);
	}

	public virtual void OnDeselect (BaseEventData eventData)
	{
	}

	public void OnPointerDown (PointerEventData eventData)
	{
		
	}

	public void ShowSelectedUI (bool show)
	{

		UI_Element = GamePlayUIViewer.gamePlayUIViewer.rotateButtonTransform;
		// Looked up on each call, so UpdateButtonPosition must not run before the first
		// ShowSelectedUI.
		canvasRect = GamePlayUIViewer.gamePlayUIViewer.GetComponent<RectTransform>();
		if (show)
		{
			UI_Element.gameObject.SetActive(true);

			UI_Element.GetComponent<RotateButton>().PlayStartAnim(this);
		}
		else
		{
			UI_Element.gameObject.SetActive (false);
		}
		// Runs after hiding as well, so canvasRect and UI_Element are set before any per-frame
		// update.
		UpdateButtonPosition();

	}

	public void UpdateButtonPosition()
	{
		Transform rotateThis;
		if (linkParent)
			rotateThis = this.transform.root;
		else
			rotateThis = transform;
		Vector2 screenPosition = CameraMove.mainCamera.WorldToViewportPoint(rotateThis.position + topOffsetWorld) + topOffsetView;
		// Converts 0 to 1 viewport values to offsets from the canvas centre, e.g. on a 1920 by
		// 1080 canvas viewport (0.75, 0.5) becomes (480, 0).
		Vector2 UI_position = new Vector2( screenPosition.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f, screenPosition.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f);
		UI_Element.anchoredPosition = UI_position;
	}
}
