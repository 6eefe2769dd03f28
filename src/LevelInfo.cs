/// <summary>
/// One level of a chapter. The default value, with a null levelID, means "no such level".
/// </summary>
[System.Serializable]
public struct LevelInfo
{
    public string levelID;              // The level's scene name
    public string levelName;            // Announced when the level is unlocked
    public string[] levelsToUnlock;     // levelIDs that passing this level unlocks
}
