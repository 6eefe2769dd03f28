// The host's part: the game's scenes built in code with the objects and inspector values that
// the scripts expect, as the build's scene files would hold them.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Each builder runs on a scene load and writes the static fields below anew, so they point at the
/// objects of the scene loaded last.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Level IDs are scene names. Of these three, only FirstLevel has a scene registered below; the
    /// other two appear only in the chapter data.
    /// </summary>
    public const string FirstLevel = "Level_1-01_Basic_Drag";
    public const string SecondLevel = "Level_1-02_Reflection";
    public const string LastLevel = "Level_2-01_Refraction";

    // What the scenes hold, for the host to look at and press on
    public static MenuLocalization menu;
    public static Mirror mirror;
    public static LightTrigger trigger;
    public static LightSource lightSource;
    public static SpawnPoint spawnPoint;
    public static GameObject floor;

    public static void Register()
    {
        // Only MenuScene and FirstLevel fill the static fields; loading another scene leaves them
        // pointing at the objects of an earlier scene.
        EngineHost.RegisterScene("MenuScene", () => { GameControllerObject(); menu = Menu(); });
        EngineHost.RegisterScene("LoadingScene", () => GameControllerObject());
        EngineHost.RegisterScene("LevelSelectScene", () => GameControllerObject());
        EngineHost.RegisterScene(FirstLevel, () => { GameControllerObject(); Level(); });
    }

    public static LevelInfo LevelEntry(string levelID, string levelName, params string[] levelsToUnlock)
    {
        // With no levelsToUnlock given, params yields an empty array rather than null.
        return new LevelInfo { levelID = levelID, levelName = levelName, levelsToUnlock = levelsToUnlock };
    }

    /// <summary>
    /// Every scene holds its own copy; GameRecordController is added first so it starts first.
    /// </summary>
    public static GameObject GameControllerObject()
    {
        var go = new GameObject("GameController", typeof(GameRecordController), typeof(MainAudioController), typeof(AudioSource), typeof(GameController));
        // Passing FirstLevel unlocks SecondLevel, whose name "Reflection" is what an unlock
        // announces. SecondLevel unlocks LastLevel, the only level of the second chapter, which
        // unlocks nothing.
        go.GetComponent<GameRecordController>().chapters = new[]
        {
            new ChapterInfo { levels = new[] { LevelEntry(FirstLevel, "Basic Drag", SecondLevel), LevelEntry(SecondLevel, "Reflection", LastLevel) } },
            new ChapterInfo { levels = new[] { LevelEntry(LastLevel, "Refraction") } },
        };
        go.GetComponent<MainAudioController>().bgms = new[] { new AudioClip { name = "Level Theme" } };
        return go;
    }

    public static GameObject Child(string name, Transform parent, params System.Type[] components)
    {
        var go = new GameObject(name, components);
        // worldPositionStays false keeps the new object's zero local position and rotation, so a
        // child starts at its parent's origin.
        go.transform.SetParent(parent, false);
        return go;
    }

    // A button with its Image and a Text child, as the localization scripts expect
    public static GameObject Button(string name, Transform parent)
    {
        GameObject button = Child(name, parent, typeof(Image), typeof(Button));
        // The Text sits on a child, where GetComponentInChildren finds it, not on the button
        // object itself.
        Child(name + " Text", button.transform, typeof(Text));
        return button;
    }

    public static Text Label(string name, Transform parent)
    {
        return Child(name, parent, typeof(Text)).GetComponent<Text>();
    }

    public static MenuLocalization Menu()
    {
        var menu = new GameObject("Menu", typeof(MenuLocalization)).GetComponent<MenuLocalization>();
        menu.startButton = Button("Start", menu.transform);
        menu.creditButton = Button("Credits", menu.transform);
        menu.exitButton = Button("Exit", menu.transform);
        menu.clearText = Label("Clear", menu.transform);
        menu.yesText = Label("Yes", menu.transform);
        menu.noText = Label("No", menu.transform);
        menu.whetherClearText = Label("Confirm Clear", menu.transform);
        return menu;
    }

    public static void Level()
    {
        // The hint sprite that ShowHint puts on the hint panel when the level allows hints.
        var levelData = new GameObject("LevelData", typeof(LevelData)).GetComponent<LevelData>();
        levelData.hintImage = new Sprite { name = "Hint 1-01" };
        // GamePlayUIViewer.CheckIfOnUI casts the current input module to
        // CustomStandaloneInputModule, so the event system needs this module.
        new GameObject("EventSystem", typeof(EventSystem), typeof(CustomStandaloneInputModule));
        GamePlayCanvas();

        // Looks down at the middle of the level from the camera's pitch at distance 20
        var rig = new GameObject("CameraRig", typeof(CameraMove));
        // A pitch of 53.75 degrees gives a forward of about (0, -0.806, 0.591); stepping 20 back
        // from (4, 0, 2) puts the rig near (4, 16.1, -9.8).
        rig.transform.rotation = Quaternion.Euler(53.75f, 0, 0);
        rig.transform.position = new Vector3(4, 0, 2) - rig.transform.TransformDirection(Vector3.forward) * 20;
        // Tagged MainCamera so that Camera.main, which the host uses to place the pointer, finds
        // it.
        Child("Main Camera", rig.transform, typeof(Camera)).tag = "MainCamera";

        floor = new GameObject("Floor", typeof(BoxCollider), typeof(PutObjectCheckCollider));
        // The floor is on the PutObjectCheck layer; its 30 by 1 by 30 box is centred at y -0.5, so
        // its top face lies at y 0.
        floor.layer = LayerMask.NameToLayer("PutObjectCheck");
        floor.transform.position = new Vector3(4, -0.5f, 0);
        floor.GetComponent<BoxCollider>().size = new Vector3(30, 1, 30);
        floor.GetComponent<PutObjectCheckCollider>().allowObject = true;

        // A LightSegment template shared by the light source and the mirror; the mask 1 << 0
        // selects layer 0 alone.
        GameObject segment = EngineHost.Prefab("LightSegment", typeof(LineRenderer), typeof(LightSegment));
        segment.GetComponent<LightSegment>().lighthitLayer = 1 << 0;
        lightSource = new GameObject("LightSource", typeof(LightSource)).GetComponent<LightSource>();
        // Source, mirror and trigger all sit at height 1: the mirror is 5 along X from the source,
        // and the trigger is 5 along Z from the mirror.
        lightSource.transform.position = new Vector3(0, 1, 0);
        lightSource.lightPref = segment;
        lightSource.lightColor = new Color(1, 1, 0.6f);

        spawnPoint = new GameObject("MirrorSpawnPoint", typeof(SpawnPoint)).GetComponent<SpawnPoint>();
        spawnPoint.transform.position = new Vector3(-3, 1, -4);
        // The mirror is given this spawn point, where SpawnNew puts a fresh copy of it.
        mirror = MirrorObject(segment, spawnPoint);

        trigger = new GameObject("LightTrigger", typeof(BoxCollider), typeof(MeshRenderer), typeof(LightTrigger)).GetComponent<LightTrigger>();
        trigger.transform.position = new Vector3(5, 1, 5);
        trigger.mRenderer = new[] { trigger.GetComponent<MeshRenderer>() };
        trigger.litUpMat = new Material { name = "Lit" };
        trigger.normalMat = new Material { name = "Normal" };
        // IntensityEnough calls LevelData.MetCondition and IntensityNotEnough calls UnmetConditio.
        // events is not assigned here, so Add relies on the component already holding a list.
        trigger.events.Add(Entry(LightTrigger.EventType.IntensityEnough, levelData.MetCondition));
        trigger.events.Add(Entry(LightTrigger.EventType.IntensityNotEnough, levelData.UnmetConditio));
    }

    public static LightTrigger.Entry Entry(LightTrigger.EventType type, UnityAction call)
    {
        // Each entry gets its own new UnityEvent carrying just the one listener.
        var entry = new LightTrigger.Entry { eventID = type, eventToTrigger = new UnityEvent() };
        entry.eventToTrigger.AddListener(call);
        return entry;
    }

    // A rotatable, selectable, draggable mirror facing the light source along -X
    public static Mirror MirrorObject(GameObject segment, SpawnPoint spawnPoint)
    {
        var go = new GameObject("Mirror", typeof(BoxCollider), typeof(MeshRenderer), typeof(Mirror), typeof(SelectableObject), typeof(Rotatable), typeof(Draggable));
        // Placed at (5, 1, 0), with a collider that is thin along X: 0.2 by 1 by 1.5.
        go.transform.position = new Vector3(5, 1, 0);
        go.GetComponent<BoxCollider>().size = new Vector3(0.2f, 1, 1.5f);
        var mirror = go.GetComponent<Mirror>();
        mirror.lightSegmentPref = segment;
        mirror.respawnPoint = spawnPoint;
        // The root is the mirror itself, so SpawnPoint.SpawnNew copies this object together with
        // its children.
        mirror.rootObjectTransform = go.transform;
        mirror.mRenderer = new[] { go.GetComponent<MeshRenderer>() };
        GameObject highlight = Child("Highlight", go.transform);
        // The highlight child starts hidden; SelectableObject holds it as its selected effect.
        highlight.SetActive(false);
        go.GetComponent<SelectableObject>().selectedEffectObject = highlight;
        go.GetComponent<Rotatable>().enableVerticalRotate = false;
        return mirror;
    }

    public static GamePlayUIViewer GamePlayCanvas()
    {
        var canvas = new GameObject("GamePlayCanvas", typeof(RectTransform), typeof(GamePlayUIViewer), typeof(GamePlayMenuLocalization));
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 600);
        var viewer = canvas.GetComponent<GamePlayUIViewer>();
        var localization = canvas.GetComponent<GamePlayMenuLocalization>();
        // This Quit button belongs to the canvas itself, apart from the end panel's two quit
        // buttons below.
        localization.quitButton = Button("Quit", canvas.transform);

        viewer.hintPanel = Child("HintPanel", canvas.transform, typeof(Image));
        viewer.hintPanel.SetActive(false);
        viewer.hintImage = viewer.hintPanel.GetComponent<Image>();
        localization.hintContent = Label("HintContent", viewer.hintPanel.transform);
        localization.yesButton = Label("Yes", viewer.hintPanel.transform);
        localization.noButton = Label("No", viewer.hintPanel.transform);

        viewer.gameEndPanel = Child("GameEndPanel", canvas.transform);
        // The end panel starts hidden; ShowGameEndUI turns it on, and the host's drag loop stops
        // once activeSelf is true.
        viewer.gameEndPanel.SetActive(false);
        // The same button objects go to the viewer, which shows and hides them in ShowGameEndUI,
        // and to the localization script.
        viewer.nextLevelButton = localization.nextLevelButton = Button("Next", viewer.gameEndPanel.transform);
        viewer.endLevelQuitButton = localization.endLevelQuitButton = Button("Quit", viewer.gameEndPanel.transform);
        viewer.finalEndLevelQuitButton = localization.finalEndLevelQuitButton = Button("FinalQuit", viewer.gameEndPanel.transform);
        localization.unlockedText = Label("Unlocked", viewer.gameEndPanel.transform);
        viewer.unlockedLevelsText = Label("UnlockedLevels", viewer.gameEndPanel.transform);

        // Listing RectTransform among the types makes it the object's transform, which
        // rotateButtonTransform needs; the button starts hidden.
        GameObject rotateButton = Child("RotateButton", canvas.transform, typeof(RectTransform), typeof(Image), typeof(RotateButton));
        rotateButton.SetActive(false);
        viewer.rotateButtonTransform = rotateButton.GetComponent<RectTransform>();
        return viewer;
    }
}
