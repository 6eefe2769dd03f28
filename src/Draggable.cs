/*
 * Lets the player drag an object with pointer events across a horizontal plane at its current
 * height, placing it only above allowed check colliders. OnBeginDrag records the offset between
 * the object and the pointer ray's plane hit, so the object does not jump to the cursor. OnDrag
 * projects each pointer move onto the plane, then casts down. It either sets the object
 * abovePlaneDistanec above the hit along its normal or restores the previous position. Dragging
 * does nothing while enableDrag is off or the camera is moving.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Draggable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public LightInteractive[] associateInteractives;           // Definitions for set nesssary components on or off during drag
    public float abovePlaneDistanec = 1f;               // The distance between the object and the plane when dragging
    public bool enableDrag = true;

    public int allowedColliderIndex = -1;               // -1 if can be placed anywhere, else put the index of the allowed collider

    public bool isInSceneField = false;                 // Can make sure it is at valid spot at the beginning of game   

    private Vector3 dragOffset = Vector3.zero;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!enableDrag)
            return;

        // Dont move if moving camera
        if (CameraMove.cameraMove != null && CameraMove.cameraMove.cameraMoveState != CameraMove.CameraMoveMode.None)
            return;

        Vector3 objPosBeforeRaycast = transform.position;
        Ray pointerRay = Camera.main.ScreenPointToRay(eventData.position);

        // This moves the object to the plane hit only to measure the offset; the position is
        // restored below.
        DragToRay(pointerRay, Vector3.up, transform.position, Vector3.zero);

        dragOffset = objPosBeforeRaycast - transform.position;

        transform.position = objPosBeforeRaycast;
        
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!enableDrag )
            return;

        // Dont move if moving camera
        if (CameraMove.cameraMove != null && CameraMove.cameraMove.cameraMoveState !=  CameraMove.CameraMoveMode.None)
            return;

        
        Vector3 objPosBeforeRaycast = transform.position;
        Ray pointerRay = Camera.main.ScreenPointToRay(eventData.position);

        DragToRay(pointerRay, Vector3.up, transform.position, dragOffset);

        RaycastHit hit;
        // If nothing allowed lies below, the move made by DragToRay is undone.
        if (!CheckValidLocationBelow(out hit, true))     // If CheckValidLocationBelow
        {
            transform.position = objPosBeforeRaycast;
        }
        else                                    
        {
            transform.position = hit.point + hit.normal * abovePlaneDistanec;

            // Set once the object has rested on a valid spot.
            isInSceneField = true;
        }
        
    }

    public void OnEndDrag(PointerEventData eventData)
    {

    }

    /// <summary>
    /// Ray-plane intersection: t = dot(n, p - o) / dot(dir, n), and the position is o + t * dir.
    /// For example, a ray from (0,10,0) pointing down against the plane y = 0 gives -10 / -1 = 10,
    /// so the hit is (0,0,0).
    /// </summary>
    public void DragToRay(Ray desPointerRay, Vector3 planeNormal, Vector3 planePoint, Vector3 offset)
    {
        float d = Vector3.Dot(planeNormal, (planePoint - desPointerRay.origin));
        Vector3 desPos = (d / Vector3.Dot(desPointerRay.direction, planeNormal)) * desPointerRay.direction + desPointerRay.origin;

        transform.position = desPos + offset;
    }

    /// <summary>
    /// Casts from the object's centre, down in world or local space, against only the
    /// PutObjectCheck layer. A hit counts when its collider allows objects and the indices match,
    /// or when either index is -1. For example, allowed index 2 accepts colliders 2 and -1 and
    /// rejects 3.
    /// </summary>
    public bool CheckValidLocationBelow(out RaycastHit hit, bool globalDown = false)
    {
        Ray r = new Ray();
        if (globalDown)
        {
            r.direction = Vector3.down;
        }
        else
            r.direction = transform.TransformDirection(Vector3.down);

        r.origin = transform.position;
        // NameToLayer gives a layer number; shifting turns it into a single-bit mask.
        int mask = 1 << (LayerMask.NameToLayer("PutObjectCheck"));
        
        if (Physics.Raycast(r.origin, r.direction, out hit, 1e9f, mask))
        {
            PutObjectCheckCollider pocc = hit.collider.gameObject.GetComponent<PutObjectCheckCollider>();
            if(pocc != null)
            {
                if (pocc.allowObject)
                    if (pocc.index == allowedColliderIndex || allowedColliderIndex == -1 || pocc.index == -1)
                        return true;
            }  
        }

        return false;
        
    }
}
