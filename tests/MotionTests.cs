using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class MotionTests : EngineTest
{
    static void Near(Vector3 expected, Component c)
    {
        Vector3 p = c.transform.position;
        Assert.Equal(expected.x, p.x, 3);
        Assert.Equal(expected.y, p.y, 3);
        Assert.Equal(expected.z, p.z, 3);
    }

    static float Turn(Component c)
    {
        return (c.transform.rotation * Vector3.forward).z;
    }

    static AutoMovingObject Mover(float speed, params Vector3[] points)
    {
        var m = new GameObject("Mover", typeof(AutoMovingObject)).GetComponent<AutoMovingObject>();
        m.transform.position = Vector3.right;
        m.rotationSpeed = speed;
        m.rotationMaxAngle = 90;
        m.rotationAxis = Vector3.up;
        m.moveTopoints = points;
        return m;
    }

    static PointerEventData Pointer(Vector3 world)
    {
        Vector3 v = Camera.main.WorldToViewportPoint(world);
        return new PointerEventData(EventSystem.current) { position = new Vector2(v.x * Screen.width, v.y * Screen.height) };
    }

    static void Drag(Vector3 from, Vector3 to)
    {
        GameObject m = Scenes.mirror.gameObject;
        EngineHost.Send<IBeginDragHandler>(m, h => h.OnBeginDrag(Pointer(from)));
        EngineHost.Send<IDragHandler>(m, h => h.OnDrag(Pointer(to)));
    }

    // opens only at requiredTriggerNum Opens, slides along its own left at openSpeed to exactly moveDistance, snaps to a lowered distance, returns at closeSpeed to exactly the start
    [Fact]
    public void MovingDoorOpensWithEnoughTriggersAndCloses()
    {
        MovingDoor door = null;
        Load("Door", () =>
        {
            door = new GameObject("Door", typeof(MovingDoor)).GetComponent<MovingDoor>();
            door.transform.rotation = Quaternion.Euler(0, 90, 0);
            door.requiredTriggerNum = 2;
            door.openSpeed = 0.75f;
            door.closeSpeed = 0.8f;
            door.moveDistance = 1;
        });
        door.Open();
        Frames(1, 0.5f);
        Near(Vector3.zero, door);
        door.Open();
        Frames(2, 0.5f);
        Near(new Vector3(0, 0, 0.75f), door);
        Frames(2, 0.5f);
        Near(Vector3.forward, door);
        door.moveDistance = 0.5f;
        Frames(1, 0.5f);
        Near(new Vector3(0, 0, 0.5f), door);
        door.Close();
        Frames(1, 0.5f);
        Near(new Vector3(0, 0, 0.1f), door);
        Frames(2, 0.5f);
        Near(Vector3.zero, door);
    }

    // turns at rotationSpeed wrapping at rotationMaxAngle (150 -> 60); moves to World points one per timeInterval, then stops
    [Fact]
    public void AutoMovingObjectTurnsAndMovesThroughPointsThenStops()
    {
        AutoMovingObject m = null;
        Load("Auto", () => m = Mover(100, new Vector3(2, 0, 0), new Vector3(2, 0, 4)));
        Frames(2, 0.5f);
        Near(new Vector3(2, 0, 0), m);
        Frames(2, 0.5f);
        Near(new Vector3(2, 0, 4), m);
        Assert.Equal(0.5f, Turn(m), 3);
        Frames(2, 0.5f);
        Near(new Vector3(2, 0, 4), m);
    }

    // ping-pong folds 150 -> 30 with max 90; Self-space points are turned offsets from the start, and cycling jumps back to it;
    // under a turned parent the start rotation stays
    [Fact]
    public void AutoMovingObjectPingPongsAndCyclesInSelfSpace()
    {
        AutoMovingObject fold = null, self = null;
        Load("Auto", () =>
        {
            fold = Mover(100);
            fold.pingpongRotation = true;
            self = Mover(0, new Vector3(2, 0, 0));
            self.transform.parent = new GameObject("Parent").transform;
            self.transform.parent.rotation = Quaternion.Euler(0, 90, 0);
            self.transform.position = Vector3.right;
            self.movementSpace = Space.Self;
            self.cycling = true;
        });
        Frames(2, 0.5f);
        Near(new Vector3(1, 0, -2), self);
        Frames(1, 0.5f);
        Near(new Vector3(1, 0, -1), self);
        Frames(1, 0.5f);
        Assert.Equal(Mathf.Cos(30 * Mathf.Deg2Rad), Turn(fold), 3);
    }

    // the mirror follows the pointer on its plane, keeping where it was grabbed, and rests abovePlaneDistanec above the floor
    [Fact]
    public void DraggedMirrorFollowsPointerAndRestsAboveFloor()
    {
        PlayFirstLevel();
        Scenes.mirror.GetComponent<Draggable>().abovePlaneDistanec = 2;
        Drag(new Vector3(6, 1, 0), new Vector3(3, 1, 3));
        Near(new Vector3(2, 2, 3), Scenes.mirror);
    }

    // placement needs allowObject and equal indexes unless either is -1; off the floor or while the camera pans it stays
    [Fact]
    public void DragPlacesOnlyWhereAllowed()
    {
        PlayFirstLevel();
        var floor = Scenes.floor.GetComponent<PutObjectCheckCollider>();
        var drag = Scenes.mirror.GetComponent<Draggable>();
        Vector3 start = new Vector3(5, 1, 0), to = new Vector3(2, 1, 3);
        foreach (var (allow, index, wanted, moves) in new[] { (false, -1, -1, false), (true, 3, 2, false), (true, -1, 2, true), (true, 3, 3, true), (true, 3, -1, true) })
        {
            Scenes.mirror.transform.position = start;
            floor.allowObject = allow;
            floor.index = index;
            drag.allowedColliderIndex = wanted;
            Drag(start, to);
            Near(moves ? to : start, Scenes.mirror);
        }
        Drag(to, new Vector3(25, 1, 3));
        Near(to, Scenes.mirror);
        EngineHost.SetMouse(Pointer(new Vector3(4, 0, 2)).position, 0);
        Frames(1);
        Assert.NotEqual(CameraMove.CameraMoveMode.None, CameraMove.cameraMove.cameraMoveState);
        Drag(to, start);
        Near(to, Scenes.mirror);
    }
}
