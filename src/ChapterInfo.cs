/// <summary>
/// A chapter's levels in play order, set on the GameController object in the inspector.
/// </summary>
[System.Serializable]
public class ChapterInfo
{
    public LevelInfo[] levels;
}
