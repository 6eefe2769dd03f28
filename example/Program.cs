// The engine's part: registers the scenes, loads the first one, steps frames, and plays the first
// level as a person would, printing what the game's objects show after each step.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// A new, empty temporary folder each run, so no playerInfo.dat from an earlier run is there when
// the game starts.
Application.persistentDataPath = Directory.CreateTempSubdirectory("light-puzzle-").FullName;
// The scene builders must be registered before the first LoadScene names one of them.
Scenes.Register();

Console.WriteLine("== Boot: MenuScene");
SceneManager.LoadScene("MenuScene");
// Lets the new scene's scripts run for two frames before the texts they set are read.
Frames(2);
Show("menu", string.Join(" | ", new[] { Scenes.menu.startButton, Scenes.menu.creditButton, Scenes.menu.exitButton }.Select(b => b.GetComponentInChildren<Text>().text)));

Console.WriteLine("== Level button: StartLevel(" + Scenes.FirstLevel + ")");
GameController.gameController.StartLevel(Scenes.FirstLevel);
Frames(2);
// Read only after the frames, since the level canvas's Awake is what sets this static.
GamePlayUIViewer viewer = GamePlayUIViewer.gamePlayUIViewer;
Show("current level", GameController.gameController.currentLevelID);

Console.WriteLine("== Press on the mirror");
GameObject mirror = Scenes.mirror.gameObject;
// Goes from world position to viewport (0 to 1) and then to pixels, so the pointer sits where the
// mirror is drawn; the press below reads that position back from Input.mousePosition.
Vector3 viewport = Camera.main.WorldToViewportPoint(mirror.transform.position);
EngineHost.SetMouse(new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, 0));
EngineHost.Send<IPointerDownHandler>(mirror, h => h.OnPointerDown(new PointerEventData(EventSystem.current) { position = Input.mousePosition }));
Frames(1);
Show("selected", viewer.currentSelectedObject.name + ", rotate button shown at " + viewer.rotateButtonTransform.anchoredPosition);

Console.WriteLine("== Drag the rotate button until the beam reflects onto the trigger");
// Each drag moves 10 pixels right. With RotateButton's default of 0.5 degrees per pixel, that asks
// RotateY for 5 degrees and RotateX for 0, so 40 drags ask for at most 200 degrees. The loop stops
// early once the end panel is shown.
for (int i = 0; i < 40 && !viewer.gameEndPanel.activeSelf; i++)
{
    EngineHost.Send<IDragHandler>(viewer.rotateButtonTransform.gameObject, h => h.OnDrag(new PointerEventData(EventSystem.current) { delta = new Vector2(10, 0) }));
    Frames(1);
    // The mirror's build-time facing, -X, turned by its current rotation.
    Show("mirror faces", mirror.transform.rotation * Vector3.left + ", trigger intensity " + Scenes.trigger.totalIntensity.ToString("F3"));
}
GamePlayMenuLocalization labels = viewer.GetComponent<GamePlayMenuLocalization>();
// ShowGameEndUI joins the unlocked names with line breaks; here they are put on one line.
Show("end screen", labels.unlockedText.text + " " + viewer.unlockedLevelsText.text.Replace("\n", ", ")
    + "; buttons: Next " + viewer.nextLevelButton.activeSelf + ", Quit " + viewer.endLevelQuitButton.activeSelf + ", final Quit " + viewer.finalEndLevelQuitButton.activeSelf);

Console.WriteLine("== Quit button: BackToLevelSelectoin");
GameController.gameController.BackToLevelSelectoin();
Frames(1);
using (FileStream file = File.OpenRead(Path.Combine(Application.persistentDataPath, "playerInfo.dat")))
{
    var saved = GameRecordController.SerializableGameData.ReadFrom(new BinaryReader(file));
    Show("saved record", string.Join(", ", saved.levelRecords.Select(r => r.Key + " " + r.Value)) + "; hints " + saved.hintLeft + ", language " + saved.language);
}

static void Frames(int count)
{
    for (int i = 0; i < count; i++) EngineHost.Step(1 / 60f);
}

static void Show(string what, object value)
{
    Console.WriteLine("  > " + what + ": " + value);
}
