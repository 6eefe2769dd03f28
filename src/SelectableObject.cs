/*
 * Makes a scene object selectable through the UI event system and keeps
 * GamePlayUIViewer.currentSelectedObject and highlight effects in step. A press selects the
 * object, and OnSelect then clears or takes over the shared selection. In clear mode it hides the
 * rotate button and the old highlight and leaves nothing selected. Otherwise it moves the
 * highlight from the old current object to this one and fires onSelect. Rotatable reads the
 * current object to place its button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class SelectableObject : Selectable
{
	public UnityEvent onSelect;

	public UnityEvent onDeselect;

	public GameObject selectedEffectObject;

	public bool clearUIOnSelectable = false;

	public override void OnPointerDown (PointerEventData eventData)
	{
		base.OnPointerDown (eventData);

		// Assigning selectedObject asks the event system to select this object, which is what
		// triggers OnSelect.
		eventData.selectedObject = this.gameObject;
	}

	public override void OnSelect (BaseEventData eventData)
	{
		base.OnSelect (eventData);

		// Clear mode never fires onSelect.
		if (clearUIOnSelectable)
		{
			GamePlayUIViewer.gamePlayUIViewer.rotateButtonTransform.gameObject.SetActive (false);
			if (GamePlayUIViewer.gamePlayUIViewer.currentSelectedObject != null)
			{
				if (GamePlayUIViewer.gamePlayUIViewer.currentSelectedObject.selectedEffectObject != null)
				{
					GamePlayUIViewer.gamePlayUIViewer.currentSelectedObject.selectedEffectObject.SetActive (false);
				}
			}
			GamePlayUIViewer.gamePlayUIViewer.currentSelectedObject = null;
		}
		else
		{
			if (GamePlayUIViewer.gamePlayUIViewer.currentSelectedObject != null)
			{
				if (GamePlayUIViewer.gamePlayUIViewer.currentSelectedObject.selectedEffectObject != null)
				{
					GamePlayUIViewer.gamePlayUIViewer.currentSelectedObject.selectedEffectObject.SetActive (false);
				}
			}
			GamePlayUIViewer.gamePlayUIViewer.currentSelectedObject = this;
			if (GamePlayUIViewer.gamePlayUIViewer.currentSelectedObject.selectedEffectObject != null)
			{
				GamePlayUIViewer.gamePlayUIViewer.currentSelectedObject.selectedEffectObject.SetActive (true);
			}

			onSelect.Invoke();
		}
	}

	public override void OnDeselect (BaseEventData eventData)
	{
		base.OnDeselect (eventData);

		// Leaves currentSelectedObject and the highlight alone; another object's OnSelect replaces
		// them.
		onDeselect.Invoke();
	}
}
