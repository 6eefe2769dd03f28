using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class InputTests : EngineTest
{
    /// <summary>
    /// Shortcuts to singletons that are only meaningful after a level has been loaded, which every
    /// test does first.
    /// </summary>
    static GamePlayUIViewer UI { get { return GamePlayUIViewer.gamePlayUIViewer; } }
    static CameraMove Cam { get { return CameraMove.cameraMove; } }
    static Transform Rig { get { return Cam.transform; } }
    static RectTransform Btn { get { return UI.rotateButtonTransform; } }

    /// <summary>
    /// Compares by the length of the difference, so small float error from rotations passes; the
    /// message shows both vectors.
    /// </summary>
    static void Near(Vector3 e, Vector3 a)
    {
        Assert.True((e - a).magnitude < 1e-3f, e + " != " + a);
    }

    /// <summary>
    /// Calls OnPointerDown on the handlers of the component's object with no frame stepped.
    /// </summary>
    static void Press(Component c)
    {
        EngineHost.Send<IPointerDownHandler>(c.gameObject, h => h.OnPointerDown(new PointerEventData(EventSystem.current)));
    }

    /// <summary>
    /// Sends a drag that carries only a delta to the rotate button; the tests expect 20 px of delta
    /// to turn by 10 degrees.
    /// </summary>
    static void Drag(float x, float y)
    {
        EngineHost.Send<IDragHandler>(Btn.gameObject, h => h.OnDrag(new PointerEventData(EventSystem.current) { delta = new Vector2(x, y) }));
    }

    /// <summary>
    /// Passing no buttons releases them all, which the tests use to separate a left-button pan from
    /// a right-button orbit.
    /// </summary>
    static void Mouse(float x, float y, params int[] held)
    {
        EngineHost.SetMouse(new Vector3(x, y, 0), held);
        Frames(1);
    }

    /// <summary>
    /// Reads the arguments as x, y pairs, one touch each; integer halving drops an odd trailing
    /// value, and no arguments means no fingers down.
    /// </summary>
    static void Touch(params float[] xy)
    {
        var t = new Vector2[xy.Length / 2];
        for (int i = 0; i < t.Length; i++) t[i] = new Vector2(xy[2 * i], xy[2 * i + 1]);
        EngineHost.SetTouches(t);
        Frames(1);
    }

    /// <summary>
    /// Gives each selectable its own glow object, so each highlight can be checked separately.
    /// </summary>
    static SelectableObject Sel(string name)
    {
        var s = new GameObject(name, typeof(SelectableObject)).GetComponent<SelectableObject>();
        s.selectedEffectObject = new GameObject(name + "Glow");
        return s;
    }

    static Vector3 Fw(Transform t)
    {
        return t.rotation * Vector3.forward;
    }

    /// <summary>
    /// The point lookAtPointDistance ahead of the rig; orbiting and zooming are expected to leave
    /// it in place.
    /// </summary>
    static Vector3 LookAt { get { return Rig.position + Fw(Rig) * Cam.lookAtPointDistance; } }

    // a press on the mirror selects it, lights its highlight and fires onSelect
    [Fact]
    public void PressSelects()
    {
        PlayFirstLevel();
        var m = Scenes.mirror.GetComponent<SelectableObject>();
        int n = 0;
        m.onSelect.AddListener(() => n++);
        Press(m);
        Assert.Same(m, UI.currentSelectedObject);
        Assert.True(m.selectedEffectObject.activeSelf);
        Assert.Equal(1, n);
    }

    // the next press turns the previous highlight off; a clearing selectable clears all, hides the button, fires no onSelect
    [Fact]
    public void SelectionSwapsAndClears()
    {
        PlayFirstLevel();
        var m = Scenes.mirror.GetComponent<SelectableObject>();
        SelectableObject a = Sel("A"), c = Sel("C");
        // c clears instead of selecting, so its onSelect counter must stay at 0.
        c.clearUIOnSelectable = true;
        int n = 0;
        c.onSelect.AddListener(() => n++);
        Press(m);
        Press(a);
        Assert.Same(a, UI.currentSelectedObject);
        Assert.False(m.selectedEffectObject.activeSelf);
        Assert.True(a.selectedEffectObject.activeSelf);
        Press(c);
        Assert.Null(UI.currentSelectedObject);
        Assert.False(a.selectedEffectObject.activeSelf);
        Assert.False(Btn.gameObject.activeSelf);
        Assert.Equal(0, n);
    }

    // selecting shows the rotate button above the mirror, growing from nothing; dragging it turns the mirror about Y
    [Fact]
    public void RotateButtonTurnsMirror()
    {
        PlayFirstLevel();
        Transform m = Scenes.mirror.transform;
        Press(m);
        Assert.True(Btn.gameObject.activeSelf);
        // Scale is zero on the press; after 0.125 s it reads 0.625 and after 0.25 s exactly 1, so
        // the growth is not linear in time and stops at full size.
        Near(Vector3.zero, Btn.localScale);
        Frames(1, 0.125f);
        Near(Vector3.one * 0.625f, Btn.localScale);
        Frames(1, 0.125f);
        Near(Vector3.one, Btn.localScale);
        Near(Above(m), Btn.anchoredPosition);
        Drag(20, 0);
        Near(Quaternion.Euler(0, 10, 0) * Vector3.forward, Fw(m));
    }

    /// <summary>
    /// Projects the point one unit above t and recentres it on the middle of an 800 by 600 area,
    /// lifted by 0.01 of the height; the button is expected here.
    /// </summary>
    static Vector2 Above(Transform t)
    {
        Vector3 v = Camera.main.WorldToViewportPoint(t.position + Vector3.up);
        return new Vector2(v.x * 800 - 400, (v.y + 0.01f) * 600 - 300);
    }

    // the button follows the camera; vertical drag only when enabled; linkParent turns the root
    [Fact]
    public void RotateRules()
    {
        PlayFirstLevel();
        Transform m = Scenes.mirror.transform;
        var r = m.GetComponent<Rotatable>();
        var root = new GameObject("Root").transform;
        root.position = m.position;
        m.SetParent(root);
        Press(m);
        // Only the rig moves, so a matching button position shows it is recomputed from the camera
        // each frame.
        Rig.Translate(Vector3.right * 3, Space.World);
        Frames(1);
        Near(Above(m), Btn.anchoredPosition);
        // Vertical rotation is off, so the 20 px of vertical delta is ignored and only the 10
        // degree yaw lands, on root.
        Drag(20, 20);
        Near(Quaternion.Euler(0, 10, 0) * Vector3.forward, Fw(root));
        r.enableVerticalRotate = true;
        Drag(0, 20);
        Near(Quaternion.Euler(10, 10, 0) * Vector3.forward, Fw(root));
        Assert.Equal(Quaternion.identity, m.localRotation);
        r.linkParent = false;
        Drag(20, 0);
        // With linkParent off, the same drag turns the mirror itself 10 degrees past root.
        Near(Quaternion.Euler(0, 10, 0) * Fw(root), Fw(m));
    }

    // StartRayRotation / RotateToRay turn the tilted mirror about the axis by the swept angle
    [Fact]
    public void RayRotation()
    {
        PlayFirstLevel();
        Transform m = Scenes.mirror.transform;
        var r = m.GetComponent<Rotatable>();
        m.rotation = Quaternion.Euler(40, 30, 0);
        r.StartRayRotation(new Ray(new Vector3(6, 3, 0), Vector3.down), Vector3.up);
        r.RotateToRay(new Ray(new Vector3(5, 3, 1), Vector3.down), Vector3.up);
        // The two rays sweep a quarter turn about the up axis: yaw goes from 30 to -60 while the
        // 40 degree tilt is kept.
        Near(Quaternion.Euler(40, -60, 0) * Vector3.forward, Fw(m));
    }

    /// <summary>
    /// k is 1 for the 12 px mouse drag and 0.75 for the same touch drag, so a touch pans three
    /// quarters as far.
    /// </summary>
    static Vector3 Panned(Vector3 p, float k)
    {
        float a = 53.75f * Mathf.Deg2Rad;
        return p - Vector3.forward * (k * 0.02f * 30 * 20 * Mathf.Sin(a) * Mathf.Cos(a));
    }

    // left drag pans at constant height, right drag orbits the look-at point, the wheel zooms within the limits
    [Fact]
    public void MouseMovesCamera()
    {
        PlayFirstLevel();
        Mouse(400, 300, 0);
        Vector3 p = Rig.position;
        Mouse(400, 312, 0);
        Near(Panned(p, 1), Rig.position);
        // Releasing all buttons here keeps the pan from running into the right-button orbit.
        Mouse(500, 300);
        Vector3 l = LookAt;
        Mouse(500, 300, 1);
        Mouse(400, 400, 1);
        Near(l, LookAt);
        Assert.True(Fw(Rig).x > 0.59f);
        Mouse(400, 300);
        // A scroll of 2 brings the distance to 5, with height 5 sin 35 degrees and the look-at
        // point kept; -5 stops at 25.
        EngineHost.SetAxis("Mouse ScrollWheel", 2);
        Frames(1);
        Assert.Equal(5, Cam.lookAtPointDistance, 3);
        Near(l, LookAt);
        Assert.Equal(5 * Mathf.Sin(35 * Mathf.Deg2Rad), Rig.position.y, 3);
        EngineHost.SetAxis("Mouse ScrollWheel", -5);
        Frames(1);
        Assert.Equal(25, Cam.lookAtPointDistance, 3);
    }

    // no pan while the pointer is over a "UI" object
    [Fact]
    public void NoPanOverUI()
    {
        PlayFirstLevel();
        var ui = new GameObject("Panel", typeof(BoxCollider));
        ui.tag = "UI";
        ui.transform.position = new Vector3(4, 0.5f, 2);
        Vector3 p = Rig.position;
        Mouse(400, 300, 0);
        Mouse(400, 400, 0);
        Near(p, Rig.position);
    }

    // touch: one finger pans, two fingers pinch-zoom past 50 px of spread, or orbit past 50 px of middle motion
    [Fact]
    public void TouchMovesCamera()
    {
        PlayFirstLevel();
        // The mouse is parked with no buttons held, so only the touches below can move the rig.
        Input.touchSupported = true;
        Mouse(400, 300);
        Vector3 p = Rig.position;
        Touch(400, 300);
        Touch(400, 312);
        Near(Panned(p, 0.75f), Rig.position);
        Touch();
        Touch(300, 300, 500, 300);
        // Spread goes from 200 to 160 px and the middle rises 40 px; both stay under 50, so the
        // mode is still Waiting.
        Touch(320, 340, 480, 340);
        Assert.Equal(CameraMove.CameraMoveMode.Waiting, Cam.cameraMoveState);
        Touch(330, 300, 470, 300);
        // Spread widens from 140 to 340 px, and the distance is expected to become 10.
        Touch(230, 300, 570, 300);
        Assert.Equal(10, Cam.lookAtPointDistance, 3);
        Touch();
        Vector3 l = LookAt;
        Touch(300, 300, 500, 300);
        // The middle rises 60 px, past 50, starting an orbit; the 60 px sideways move after it
        // turns the forward to an X below -0.5.
        Touch(300, 360, 500, 360);
        Touch(360, 300, 560, 300);
        Near(l, LookAt);
        Assert.True(Fw(Rig).x < -0.5f);
    }

    // not on the interface before any pointer, on it over nothing or a "UI" object, off it over the floor
    [Fact]
    public void PointerOverInterface()
    {
        Boot();
        GameController.gameController.StartLevel(Scenes.FirstLevel);
        // One frame only, and no pointer has moved yet, so the input module has no pointer data.
        Frames(1);
        var es = (CustomStandaloneInputModule)EventSystem.current.currentInputModule;
        Assert.False(UI.CheckIfOnUI());
        Assert.Null(es.GetPointerData());
        // At the top edge the pointer is over nothing, which counts as on the interface.
        Mouse(400, 599);
        Assert.True(UI.CheckIfOnUI());
        Mouse(400, 300);
        Assert.False(UI.CheckIfOnUI());
        Assert.Same(Scenes.floor, es.GetPointerData().pointerEnter);
        // Retagging the floor flips the answer for the same pointer position.
        Scenes.floor.tag = "UI";
        Mouse(400, 300);
        Assert.True(UI.CheckIfOnUI());
    }
}
