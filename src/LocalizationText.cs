using System.Collections.Generic;

/// <summary>
/// The game's label texts, English and Chinese, looked up by key in the language set last.
/// </summary>
public static class LocalizationText
{
    static string language = "EN";

    // Key: { EN, CH }
    static readonly Dictionary<string, string[]> texts = new Dictionary<string, string[]>
    {
        { "Start", new[] { "Start", "开始" } },
        { "Credits", new[] { "Credits", "制作人员" } },
        { "Exit", new[] { "Exit", "退出" } },
        { "Clear Record", new[] { "Clear Record", "清除记录" } },
        { "Confirm Clear", new[] { "Clear all progress?", "确定清除所有进度吗？" } },
        { "Yes", new[] { "Yes", "是" } },
        { "No", new[] { "No", "否" } },
        { "Quit", new[] { "Quit", "退出" } },
        { "Next", new[] { "Next", "下一关" } },
        { "Hit Content", new[] { "Watch an ad to get a hint?", "观看广告获得提示？" } },
        { "Unlocked", new[] { "Unlocked", "已解锁" } },
    };

    /// <summary>
    /// Takes the language code that GameRecordController keeps: "EN" or "CH".
    /// </summary>
    public static void SetLanguage(string language)
    {
        LocalizationText.language = language;
    }

    public static string GetText(string key)
    {
        return texts[key][language == "CH" ? 1 : 0];
    }
}
