using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static GameRecordController.LevelRecord;
using static UnityEngine.Advertisements.ShowResult;
using static UnityEngine.RuntimePlatform;

public class LevelFlowTests : EngineTest
{
    readonly List<string> loaded = new List<string>();

    public LevelFlowTests()
    {
        SceneManager.sceneLoaded += (s, m) => loaded.Add(s.name);
    }

    static GameController GC { get { return GameController.gameController; } }
    static GameRecordController Rec { get { return GameController.gameRecordController; } }
    static GamePlayUIViewer UI { get { return GamePlayUIViewer.gamePlayUIViewer; } }

    static void Register(params string[] levels)
    {
        foreach (string n in levels) EngineHost.RegisterScene(n, () => { Scenes.GameControllerObject(); Scenes.Level(); });
    }

    // Asserts the end screen: panel, Next, Quit, final Quit, announced levels
    static void EndShown(bool next, bool quit, bool final, string unlocked)
    {
        Assert.True(UI.gameEndPanel.activeSelf);
        Assert.Equal(new[] { next, quit, final }, new[] { UI.nextLevelButton.activeSelf, UI.endLevelQuitButton.activeSelf, UI.finalEndLevelQuitButton.activeSelf });
        Assert.Equal(unlocked, UI.unlockedLevelsText.text);
    }

    // a level button shows LoadingScene, then the level, and sets currentLevelID
    [Fact]
    public void StartLevelLoadsLoadingThenLevel()
    {
        Boot();
        GC.StartLevel(Scenes.FirstLevel);
        Assert.Equal("LoadingScene", loaded[^1]);
        Frames(1);
        Assert.Equal(new[] { "MenuScene", "LoadingScene", Scenes.FirstLevel }, loaded);
        Assert.Equal(Scenes.FirstLevel, GC.currentLevelID);
    }

    // a scene that can't be loaded shows LoadingScene only and keeps currentLevelID
    [Fact]
    public void StartLevelOfUnknownSceneKeepsLevel()
    {
        PlayFirstLevel();
        GC.StartLevel(Scenes.SecondLevel);
        Frames(2);
        Assert.Equal("LoadingScene", loaded[^1]);
        Assert.Equal(Scenes.FirstLevel, GC.currentLevelID);
    }

    // a failed level stays Unlocked and unlocks nothing; the met condition passes the level, unlocks and lists the next, shows Next
    [Fact]
    public void WinningPassesAndUnlocks()
    {
        PlayFirstLevel();
        GC.EndLevel(false);
        EndShown(false, true, false, "");
        Assert.Equal(new[] { Unlocked, Locked }, new[] { Rec.GetLevelRecord(Scenes.FirstLevel), Rec.GetLevelRecord(Scenes.SecondLevel) });
        LevelData.levelData.MetCondition();
        EndShown(true, true, false, "Reflection");
        Assert.Equal(Passed, Rec.GetLevelRecord(Scenes.FirstLevel));
        Assert.Equal(Unlocked, Rec.GetLevelRecord(Scenes.SecondLevel));
    }

    // winningConditionNum met conditions are needed; UnmetConditio undoes one
    [Fact]
    public void WinningNeedsAllConditions()
    {
        PlayFirstLevel();
        LevelData.levelData.winningConditionNum = 2;
        LevelData.levelData.MetCondition();
        LevelData.levelData.UnmetConditio();
        LevelData.levelData.MetCondition();
        Assert.False(UI.gameEndPanel.activeSelf);
        LevelData.levelData.MetCondition();
        Assert.True(UI.gameEndPanel.activeSelf);
    }

    // Next across a chapter's end loads it; the last level shows the final Quit only;
    // replaying lists no level that is no longer Locked and keeps it Passed
    [Fact]
    public void NextLevelAcrossChapterAndLast()
    {
        Register(Scenes.SecondLevel, Scenes.LastLevel);
        Boot();
        GC.StartLevel(Scenes.SecondLevel);
        Frames(2);
        LevelData.levelData.MetCondition();
        EndShown(true, true, false, "Refraction");
        UI.NextLevel();
        Frames(2);
        Assert.Equal(Scenes.LastLevel, loaded[^1]);
        Assert.Equal(Scenes.LastLevel, GC.currentLevelID);
        LevelData.levelData.MetCondition();
        EndShown(false, false, true, "");
        GC.StartLevel(Scenes.SecondLevel);
        Frames(2);
        LevelData.levelData.MetCondition();
        EndShown(true, true, false, "");
        Assert.Equal(Passed, Rec.GetLevelRecord(Scenes.LastLevel));
    }

    // both quit buttons stop the BGM, load their scene, post menu music, save the record
    [Fact]
    public void LeavingStopsMusicAndSaves()
    {
        PlayFirstLevel();
        LevelData.levelData.MetCondition();
        AudioSource music = GC.GetComponent<AudioSource>();
        foreach (var (leave, scene) in new (System.Action, string)[] { (GC.BackToMenu, "MenuScene"), (GC.BackToLevelSelectoin, "LevelSelectScene") })
        {
            GameController.audioController.PlayBGM(0);
            console.GetStringBuilder().Clear();
            leave();
            Assert.False(music.isPlaying);
            Assert.Equal(scene, loaded[^1]);
            Assert.Contains("[Wwise] Play_Menu_Music (GameController)", console.ToString());
        }
        using (FileStream file = File.OpenRead(RecordPath))
        {
            var saved = GameRecordController.SerializableGameData.ReadFrom(new BinaryReader(file));
            Assert.Equal(Passed, saved.levelRecords[Scenes.FirstLevel]);
        }
    }

    // a finished ad shows the level's hint image in the hint panel
    [Fact]
    public void FinishedAdShowsHint()
    {
        PlayFirstLevel();
        EngineHost.adResult = Finished;
        GC.ShowAdd();
        Assert.True(UI.hintPanel.activeSelf);
        Assert.Same(LevelData.levelData.hintImage, UI.hintImage.sprite);
    }

    // Skipped shows none, Failed shows it off mobile only, allowHint false never
    [Fact]
    public void AdResultsDecideHint()
    {
        PlayFirstLevel();
        foreach (var (result, platform, allow, shown) in new[] { (Skipped, LinuxPlayer, true, false), (Failed, WindowsPlayer, true, true), (Failed, Android, true, false), (Failed, IPhonePlayer, true, false), (Finished, LinuxPlayer, false, false) })
        {
            UI.hintPanel.SetActive(false);
            UI.hintImage.sprite = null;
            EngineHost.adResult = result;
            Application.platform = platform;
            LevelData.levelData.allowHint = allow;
            GC.ShowAdd();
            Assert.Equal(shown, UI.hintPanel.activeSelf);
            Assert.Equal(shown, UI.hintImage.sprite != null);
        }
    }

    // a track plays looped, an out-of-range index changes nothing, -1 stops
    [Fact]
    public void PlayBGMPlaysLoopedAndStops()
    {
        Boot();
        MainAudioController audio = GameController.audioController;
        AudioSource music = audio.GetComponent<AudioSource>();
        Assert.True(audio.PlayBGM(0));
        Assert.True(music.isPlaying && music.loop);
        Assert.Equal("Level Theme", music.clip.name);
        Assert.False(audio.PlayBGM(1));
        Assert.False(audio.PlayBGM(-2));
        Assert.True(music.isPlaying);
        Assert.Equal("Level Theme", music.clip.name);
        Assert.True(audio.PlayBGM(-1));
        Assert.False(music.isPlaying);
    }
}
