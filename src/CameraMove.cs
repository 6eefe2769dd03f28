/*
 * Moves a camera rig each frame from mouse or touch input: a one-button or one-finger drag pans it
 * over the horizontal plane, a right-drag or two-finger slide orbits it about a point ahead of it,
 * and the scroll wheel or a pinch moves it nearer to or farther from that point. Update picks the
 * mouse or touch handler, and both share the mode field, the look-at distance and the pointer
 * position kept from the last frame. Drags are ignored while GamePlayUIViewer reports the pointer
 * over UI, and panning starts only when no object is selected. Zooming clamps the distance and
 * then places the camera on a slope whose pitch grows with distance, always facing the same point.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraMove : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the first Camera on this object or its children; being static, it holds
    /// whichever instance ran Awake last.
    /// </summary>
    public static Camera mainCamera;

    public static CameraMove cameraMove;

    public enum CameraMoveMode
    {
        None,
        Rotate,
        Translate,
        Scale,
        Waiting
    }

    /// <summary>
    /// Pan speed; it is multiplied by the camera's height above referencePlaneY, so higher cameras
    /// pan farther per drag.
    /// </summary>
    public float cameraMoveFactor = 30;

    /// <summary>
    /// Turns a change in pinch distance, in pixels, into a change in look-at distance.
    /// </summary>
    public float moveFowardFactor = .05f;

    /// <summary>
    /// Distance along the camera's forward axis to the pivot used for orbiting and zooming; both
    /// handlers clamp it to the min and max below.
    /// </summary>
    public float lookAtPointDistance = 20;

    public float maxLookAtPointDistance = 25;

    public float minLookAtPointDistance = 5;

    public Vector2 maxCoordinates;

    public Vector2 mincoordinates;

    public float referencePlaneY;

    public Text testText;

    /// <summary>
    /// Camera pitch in degrees at the max and min look-at distances; ZoomCamera interpolates
    /// linearly between them.
    /// </summary>
    private float maxLookAtAngle = 60;
    private float minLookAtAngle = 35;

    /// <summary>
    /// Two-finger state: the init values are taken when a gesture starts, the last values each
    /// frame for deltas.
    /// </summary>
    float lastTouchesDistance;
    float initTouchesDistance;
    Vector3 lastTouchesMiddle;
    Vector3 initTouchesMiddle;

    /// <summary>
    /// Rewritten at the end of every MouseInputHandle call, so it always holds the previous frame's
    /// position.
    /// </summary>
    Vector2 lastMousePos;

    CameraMoveMode cameraMoveMode;

    public CameraMoveMode cameraMoveState
    {
        get
        {
            return this.cameraMoveMode;
        }
    }

    private void Awake()
    {
        mainCamera = this.GetComponentInChildren<Camera>();
        cameraMove = this;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (!Input.touchSupported)
            MouseInputHandle();
        else
            TouchInputHandle();
        if (testText != null)
        {
            // Debug readout of the current mode name.
            this.testText.text = System.Enum.GetName(typeof(CameraMoveMode), this.cameraMoveMode);
        }

    }

    private void MouseInputHandle()
    {
        if (!GamePlayUIViewer.gamePlayUIViewer.CheckIfOnUI())
        {
            // A fresh left press with nothing selected arms panning; movement begins on the next
            // held frame.
            if (GamePlayUIViewer.gamePlayUIViewer.currentSelectedObject == null && Input.GetMouseButtonDown(0))    // Set camera to translate move
            {
                this.cameraMoveMode = CameraMoveMode.Translate;
            }
            else if (Input.GetMouseButton(0) == true)
            {
                if (this.cameraMoveMode == CameraMoveMode.Translate)       // Translate the plane of the camera sight
                {
                    // The delta is in viewport units (0 to 1), so a drag across the same fraction
                    // of the screen pans the same amount at any resolution.
                    Vector3 deltaScreenPos = mainCamera.ScreenToViewportPoint(Input.mousePosition) - Camera.main.ScreenToViewportPoint(lastMousePos);

                    Vector3 cameraForwardPlaneH = transform.TransformDirection(Vector3.forward);
                    // Removes the vertical part of forward so panning never changes the camera's
                    // height.
                    cameraForwardPlaneH -= Vector3.Dot(cameraForwardPlaneH, Vector3.up) * Vector3.up;
                    Vector3 cameraRight = transform.TransformDirection(Vector3.right);

                    Vector3 moveVec = new Vector3();
                    // Negated so the scene follows the pointer: dragging up moves the camera
                    // backward.
                    moveVec += -deltaScreenPos.y * cameraForwardPlaneH;
                    moveVec += -deltaScreenPos.x * cameraRight;

                    // For example, 10 units above the plane, a drag of 0.1 of the screen width
                    // moves 0.1 * 30 * 10 = 30 units.
                    transform.Translate(moveVec * cameraMoveFactor * (transform.position.y - referencePlaneY), Space.World);
                }
                else if (GamePlayUIViewer.gamePlayUIViewer.currentSelectedObject == null)
                {
                    this.cameraMoveMode = CameraMoveMode.Translate;
                }
            }
            else if (Input.GetMouseButton(1) == true)
            {
                // The first right-button frame only sets Rotate, so lastMousePos is a valid
                // previous position once rotation begins.
                if (this.cameraMoveMode == CameraMoveMode.Rotate)         // Rotate the camera around the plane's lookat point
                {
                    Vector3 viewPoint1 = mainCamera.ScreenToViewportPoint(Input.mousePosition);
                    Vector3 viewPoint2 = Camera.main.ScreenToViewportPoint(lastMousePos);
                    Vector3 lookAtPoint = transform.position + transform.TransformDirection(Vector3.forward) * lookAtPointDistance;

                    // Orbits about world up by the signed screen angle the pointer swept around
                    // the pivot's screen position.
                    transform.RotateAround(lookAtPoint, Vector3.up, CalculateAngle(viewPoint2, viewPoint1, mainCamera.WorldToViewportPoint(lookAtPoint)));
                }
                else
                {
                    this.cameraMoveMode = CameraMoveMode.Rotate;
                }
            }
            else if (Input.GetMouseButtonUp(0) == true || Input.GetMouseButtonUp(1) == true)
            {
                this.cameraMoveMode = CameraMoveMode.None;
            }
        }



        // Handle scroll wheel input
        float scrollDelta = Input.GetAxis("Mouse ScrollWheel") * 10;
        // Clamp so the distance stays in range: at distance 6 a scroll giving 2 would reach 4,
        // below the min of 5, so the delta becomes 1.
        if (lookAtPointDistance - scrollDelta < minLookAtPointDistance)
            scrollDelta = lookAtPointDistance - minLookAtPointDistance;
        else if (lookAtPointDistance - scrollDelta > maxLookAtPointDistance)
            scrollDelta = lookAtPointDistance - maxLookAtPointDistance;

        // Must run before the distance is updated, because ZoomCamera reads the old distance to
        // find the pivot.
        ZoomCamera(scrollDelta);
        lookAtPointDistance -= scrollDelta;
        lastMousePos = Input.mousePosition;
    }

    private void TouchInputHandle()
    {
        if (!GamePlayUIViewer.gamePlayUIViewer.CheckIfOnUI())
        {
            if (Input.touchCount == 0)
            {
                cameraMoveMode = CameraMoveMode.None;
            }
            else if (Input.touchCount == 2)  // Camera rotate and zoom
            {
                Vector3 touch1Pos = Input.GetTouch(0).position;
                Vector3 touch2Pos = Input.GetTouch(1).position;
                Vector3 middlePoint = (touch1Pos + touch2Pos) / 2;
                float touchesDistance = (touch1Pos - touch2Pos).magnitude;

                // A second finger arriving from idle or panning records the starting spread and
                // middle, then waits to see which gesture follows.
                if (this.cameraMoveMode == CameraMoveMode.None || this.cameraMoveMode == CameraMoveMode.Translate)
                {
                    initTouchesDistance = touchesDistance;
                    initTouchesMiddle = middlePoint;
                    this.cameraMoveMode = CameraMoveMode.Waiting;
                }
                else if (this.cameraMoveMode == CameraMoveMode.Waiting)
                {
                    // A 50-pixel change decides the gesture; spread is checked first, so it wins
                    // when both pass the threshold.
                    if (Mathf.Abs(touchesDistance - initTouchesDistance) > 50)
                    {
                        cameraMoveMode = CameraMoveMode.Scale;
                    }
                    else if ((initTouchesMiddle - middlePoint).magnitude > 50)
                    {
                        cameraMoveMode = CameraMoveMode.Rotate;
                    }
                }
                else if (this.cameraMoveMode == CameraMoveMode.Rotate)
                {
                    Vector3 viewPoint1 = mainCamera.ScreenToViewportPoint(lastTouchesMiddle);
                    Vector3 viewPoint2 = mainCamera.ScreenToViewportPoint(middlePoint);
                    Vector3 lookAtPoint = transform.position + transform.TransformDirection(Vector3.forward) * lookAtPointDistance;

                    transform.RotateAround(lookAtPoint, Vector3.up, CalculateAngle(viewPoint1, viewPoint2, mainCamera.WorldToViewportPoint(lookAtPoint)));
                }
                else if (this.cameraMoveMode == CameraMoveMode.Scale)
                {
                    // Spreading fingers gives a positive delta and moves closer: 40 pixels wider
                    // times 0.05 is 2 units nearer.
                    float scaleDelta = (touchesDistance - lastTouchesDistance) * moveFowardFactor;
                    if (lookAtPointDistance - scaleDelta < minLookAtPointDistance)
                        scaleDelta = lookAtPointDistance - minLookAtPointDistance;
                    else if (lookAtPointDistance - scaleDelta > maxLookAtPointDistance)
                        scaleDelta = lookAtPointDistance - maxLookAtPointDistance;
                    ZoomCamera(scaleDelta);
                    lookAtPointDistance -= scaleDelta;
                }

                // Stored on every two-finger frame, including Waiting, so the first Rotate or
                // Scale frame has a baseline.
                lastTouchesMiddle = middlePoint;
                lastTouchesDistance = touchesDistance;
            }
            else if (GamePlayUIViewer.gamePlayUIViewer.currentSelectedObject == null && Input.touchCount == 1)
            {
                Vector3 touch1Pos = Input.GetTouch(0).position;
                if (cameraMoveMode == CameraMoveMode.Translate)
                {
                    Vector3 deltaScreenPos = mainCamera.ScreenToViewportPoint(touch1Pos) - Camera.main.ScreenToViewportPoint(lastTouchesMiddle);

                    Vector3 cameraForwardPlaneH = transform.TransformDirection(Vector3.forward);
                    cameraForwardPlaneH -= Vector3.Dot(cameraForwardPlaneH, Vector3.up) * Vector3.up;
                    Vector3 cameraRight = transform.TransformDirection(Vector3.right);

                    Vector3 moveVec = new Vector3();
                    // The forward part is also scaled by the screen's height-to-width ratio.
                    moveVec += -deltaScreenPos.y * cameraForwardPlaneH * ((float)Screen.currentResolution.height / Screen.currentResolution.width);
                    moveVec += -deltaScreenPos.x * cameraRight;

                    transform.Translate(moveVec * cameraMoveFactor * (transform.position.y - referencePlaneY), Space.World);
                }
                else
                {
                    this.cameraMoveMode = CameraMoveMode.Translate;
                }
                // lastTouchesMiddle doubles as the previous single-finger position.
                lastTouchesMiddle = touch1Pos;
            }
        }

    }

    /// <summary>
    /// Signed angle at mid between two viewport points, ignoring depth; for mid (0.5, 0.5), points
    /// (0.6, 0.5) then (0.5, 0.6) give 90, and the reverse order gives -90.
    /// </summary>
    private float CalculateAngle(Vector3 viewPoint1, Vector3 viewPoint2, Vector3 mid)
    {
        viewPoint1.z = 0;
        viewPoint2.z = 0;
        mid.z = 0;

        float angle = Vector3.Angle(viewPoint1 - mid, viewPoint2 - mid);
        if (Vector3.Cross(viewPoint1 - mid, viewPoint2 - mid).z < 0) angle = -angle;

        return angle;
    }

    /// <summary>
    /// Finds the current pivot, then maps the new distance to a pitch: distance 15 with range 5 to
    /// 25 gives 35 + 25 * 10 / 20 = 47.5 degrees, placing the camera newY above and newZ back from
    /// the pivot.
    /// </summary>
    private void ZoomCamera(float scrollDelta)
    {
        Vector3 lookAtPointPos = transform.TransformPoint(lookAtPointDistance * Vector3.forward);
        float newLookAtDistance = lookAtPointDistance - scrollDelta;

        float newLookAtAngle = minLookAtAngle + (maxLookAtAngle - minLookAtAngle) * (newLookAtDistance - minLookAtPointDistance) / (maxLookAtPointDistance - minLookAtPointDistance);
        float newZ = newLookAtDistance * Mathf.Cos(Mathf.Deg2Rad * newLookAtAngle);
        float newY = newLookAtDistance * Mathf.Sin(Mathf.Deg2Rad * newLookAtAngle);

        Vector3 cameraForward = transform.TransformDirection(Vector3.forward);
        Vector3 cameraForwardVertical = Vector3.Dot(cameraForward, Vector3.up) * Vector3.up;
        Vector3 cameraForwardPlaneH = cameraForward - cameraForwardVertical;

        Vector3 newCameraPos = lookAtPointPos - cameraForwardVertical.normalized * newY - cameraForwardPlaneH.normalized * newZ;

        this.transform.position = newCameraPos;
        this.transform.LookAt(lookAtPointPos);
    }
}
