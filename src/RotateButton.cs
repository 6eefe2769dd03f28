using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The shared rotate button shown above the selected Rotatable; dragging it turns that object.
/// </summary>
public class RotateButton : MonoBehaviour, IDragHandler
{
    public float degreesPerPixel = 0.5f;
    public float appearTime = 0.2f;

    Rotatable rotatable;
    float appearTimer;

    /// <summary>
    /// Binds the button to the rotatable and grows it again from nothing.
    /// </summary>
    public void PlayStartAnim(Rotatable rotatable)
    {
        this.rotatable = rotatable;
        appearTimer = 0;
        transform.localScale = Vector3.zero;
    }

    void Update()
    {
        appearTimer += Time.deltaTime;
        transform.localScale = Vector3.one * Mathf.Clamp01(appearTimer / appearTime);
    }

    // Horizontal motion turns about the vertical axis, vertical motion tilts
    public void OnDrag(PointerEventData eventData)
    {
        if (rotatable == null)
            return;

        rotatable.RotateY(eventData.delta.x * degreesPerPixel);
        rotatable.RotateX(eventData.delta.y * degreesPerPixel);
    }
}
