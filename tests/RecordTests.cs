/*
 * Tests for the game's persistent record: booting, save and load, hint refill over time, and
 * localized menus. The record file at RecordPath is written directly or read back through
 * SerializableGameData's ReadFrom and WriteTo. Reboot then makes a fresh boot load whatever the
 * file holds. Button checks cover both display modes: a localized text label, or an image.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;
using Data = GameRecordController.SerializableGameData;
using Record = GameRecordController.LevelRecord;

public class RecordTests : EngineTest
{
    static GameRecordController R { get { return GameController.gameRecordController; } }

    /// <summary>
    /// Runs EngineHost.Reset, the EN language, scene registration and Boot in that order, so each
    /// boot rereads the record file written before it.
    /// </summary>
    static void Reboot()
    {
        EngineHost.Reset();
        LocalizationText.SetLanguage("EN");
        Scenes.Register();
        Boot();
    }

    /// <summary>
    /// Reads the record file as it currently is on disk, so assertions see what was actually saved
    /// rather than the controller's in-memory state.
    /// </summary>
    static Data Saved()
    {
        using (var reader = new BinaryReader(File.OpenRead(RecordPath))) return Data.ReadFrom(reader);
    }

    static void Write(Data data)
    {
        using (var writer = new BinaryWriter(File.Create(RecordPath))) data.WriteTo(writer);
    }

    /// <summary>
    /// Saves a record whose last hint is the given number of days before now, then reboots so the
    /// hint refill runs on load. The written data is returned so callers can compare the saved tick
    /// afterwards.
    /// </summary>
    static Data Old(int hints, double days)
    {
        var data = new Data { hintLeft = hints, lastHintTick = DateTime.UtcNow.Ticks - (long)(days * TimeSpan.TicksPerDay) };
        Write(data);
        Reboot();
        return data;
    }

    /// <summary>
    /// In text mode the Text is enabled, the Image is disabled, and the Button uses colour tint on
    /// the text. Otherwise the Image shows, the Button uses sprite swap on the image, and the Text
    /// is disabled. The label is checked in both modes.
    /// </summary>
    static void AssertButton(GameObject button, bool useText, string label)
    {
        Text text = button.GetComponentInChildren<Text>();
        Image image = button.GetComponent<Image>();
        Button b = button.GetComponent<Button>();
        Assert.Equal(label, text.text);
        Assert.Equal(useText, text.enabled);
        Assert.Equal(!useText, image.enabled);
        Assert.Equal(useText ? Selectable.Transition.ColorTint : Selectable.Transition.SpriteSwap, b.transition);
        Assert.Same(useText ? (Graphic)text : image, b.targetGraphic);
    }

    /// <summary>
    /// Joins labels with "|", so texts "Yes" and "No" give "Yes|No". This lets one assertion cover
    /// several texts.
    /// </summary>
    static string Labels(params Text[] texts)
    {
        return string.Join("|", Array.ConvertAll(texts, t => t.text));
    }

    // one kept GameController, record loaded, language applied, menu music; a later copy removes itself
    [Fact]
    public void Boot_KeepsOneGameController()
    {
        Boot();
        GameController first = GameController.gameController;
        Assert.Contains("[Wwise] Play_Menu_Music (GameController)", console.ToString());
        Assert.Equal(Record.Unlocked, Saved().levelRecords[Scenes.FirstLevel]);
        AssertButton(Scenes.menu.startButton, false, "Start");
        GameObject copy = null;
        // The copy is built during a later scene's load. It is checked after one frame, once it
        // has had a chance to remove itself.
        Load("Later", () => copy = Scenes.GameControllerObject());
        Frames(1);
        // Uses Unity's overloaded == so a destroyed object compares equal to null.
        Assert.True(copy == null);
        Assert.True(first != null);
        Assert.Same(first, GameController.gameController);
        Assert.Same(first.GetComponent<GameRecordController>(), R);
        Assert.Same(first.GetComponent<MainAudioController>(), GameController.audioController);
    }

    // levels, hints and language saved at a scene unload come back after a reboot
    [Fact]
    public void Record_RoundTripsAcrossReboot()
    {
        Boot();
        R.SetLanguage("CH");
        R.SetLevelRecord(Scenes.SecondLevel, Record.Passed);
        R.hintLeft = 2;
        // Loading another scene unloads the current one, which is where the record gets saved
        // before Reboot reads it.
        SceneManager.LoadScene("LevelSelectScene");
        Reboot();
        Assert.Equal(Record.Passed, R.GetLevelRecord(Scenes.SecondLevel));
        Assert.Equal(Record.Unlocked, R.GetLevelRecord(Scenes.FirstLevel));
        Assert.Equal(2, R.hintLeft);
        Assert.Equal("开始", Scenes.menu.startButton.GetComponentInChildren<Text>().text);
    }

    // a foreign-header or truncated record file gives a fresh record
    [Fact]
    public void Record_ForeignOrTruncatedFileIsFresh()
    {
        var data = new Data { hintLeft = 1, lastHintTick = DateTime.UtcNow.Ticks };
        data.levelRecords[Scenes.SecondLevel] = Record.Passed;
        var stream = new MemoryStream();
        data.WriteTo(new BinaryWriter(stream));
        // Two copies of the same bytes: one gets a byte changed and the other is shortened.
        byte[] foreign = stream.ToArray(), good = stream.ToArray();
        foreign[11] = (byte)'2';
        // good[..^2] drops the last two bytes. Each case must give default values even though the
        // data held a passed second level and one hint.
        foreach (byte[] bytes in new[] { foreign, good[..^2] })
        {
            File.WriteAllBytes(RecordPath, bytes);
            Reboot();
            Assert.Equal(Record.Unlocked, R.GetLevelRecord(Scenes.FirstLevel));
            Assert.Equal(Record.Locked, R.GetLevelRecord(Scenes.SecondLevel));
            Assert.Equal(R.MaxHintNum, R.hintLeft);
        }
    }

    // a day and a half since the last hint gives one hint and restarts the clock
    [Fact]
    public void Hints_OnePerWholeDay()
    {
        // Trace: 1 hint and 1.5 days count one whole day, giving 2 hints. The saved tick must pass
        // old plus one day, meaning the clock restarted near now.
        Data old = Old(1, 1.5);
        Assert.Equal(2, R.hintLeft);
        Assert.True(Saved().lastHintTick > old.lastHintTick + TimeSpan.TicksPerDay);
    }

    // under a day keeps hints and clock; many days cap at MaxHintNum
    [Fact]
    public void Hints_ClockKeptUnderADay_CappedAtMax()
    {
        Data old = Old(1, 0.5);
        Assert.Equal(1, R.hintLeft);
        Assert.Equal(old.lastHintTick, Saved().lastHintTick);
        // Ten days would add ten hints, but the count stops at 4.
        Old(1, 10);
        Assert.Equal(4, R.hintLeft);
    }

    // a Chinese system language gives CH, saved; the menu shows texts with colour tint
    [Fact]
    public void Language_ChineseSystemGivesChineseMenu()
    {
        // Set before Boot so the first record is created from this system language.
        Application.systemLanguage = SystemLanguage.ChineseTraditional;
        Boot();
        Assert.Equal("CH", Saved().language);
        MenuLocalization menu = Scenes.menu;
        AssertButton(menu.startButton, true, "开始");
        AssertButton(menu.creditButton, true, "制作人员");
        AssertButton(menu.exitButton, true, "退出");
        Assert.Equal("清除记录|是|否|确定清除所有进度吗？", Labels(menu.clearText, menu.yesText, menu.noText, menu.whetherClearText));
    }

    // the game play menu in EN then CH; a cut scene's Fungus Localization gets the language
    [Fact]
    public void Language_GamePlayMenuAndCutScene()
    {
        PlayFirstLevel();
        var ui = GamePlayUIViewer.gamePlayUIViewer.GetComponent<GamePlayMenuLocalization>();
        foreach (bool ch in new[] { false, true })
        {
            if (ch)
            {
                R.SetLanguage("CH");
                // SetLanguage alone does not refresh this menu, so UpdateLanguage is called before
                // the CH checks.
                ui.UpdateLanguage();
            }
            AssertButton(ui.quitButton, ch, ch ? "退出" : "Quit");
            AssertButton(ui.nextLevelButton, ch, ch ? "下一关" : "Next");
            AssertButton(ui.endLevelQuitButton, ch, ch ? "退出" : "Quit");
            AssertButton(ui.finalEndLevelQuitButton, ch, ch ? "退出" : "Quit");
            Assert.Equal(ch ? "观看广告获得提示？|是|否|已解锁:" : "Watch an ad to get a hint?|Yes|No|Unlocked:", Labels(ui.hintContent, ui.yesButton, ui.noButton, ui.unlockedText));
        }
        Fungus.Localization fungus = null;
        Load("CutScene", () =>
        {
            var go = new GameObject("CutScene", typeof(Fungus.Localization), typeof(CutSceneLocalizatio));
            fungus = go.GetComponent<Fungus.Localization>();
            // Wires the Fungus component into the cut scene script during load. After one frame
            // its active language should follow the CH set earlier.
            go.GetComponent<CutSceneLocalizatio>().localizationScript = fungus;
        });
        Frames(1);
        Assert.Equal("CH", fungus.activeLanguage);
    }
}
