/*
 * Keeps player progress in one SerializableGameData: lock state per level, hints left with their
 * refill time, and language. It writes this to playerInfo.dat under persistentDataPath in its own
 * binary layout. Start creates empty data, then Load reads the file or, if it is missing or
 * unreadable, falls back to ClearRecord. Load then refills hints and saves. Saving also happens on
 * every scene unload, on a language change, and when a default language is picked. Members that
 * read gameData need Start to have run first.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// Attach this to GameController in scene
/// Control game save and load
/// Have all chapter info
/// </summary>

public class GameRecordController : MonoBehaviour
{
    [Serializable]
    public class SerializableGameData
    {
        /// <summary>
        /// Written first. ReadFrom returns null for any stream whose first string differs, which
        /// makes Load reset the record.
        /// </summary>
        private const string SaveFormatHeader = "GameRecord1";

        public Dictionary<string, LevelRecord> levelRecords;		// Key: levelName
        public int hintLeft;
        public long lastHintTick = 0;
        public string language = "";			// Use system default language if not set

        public SerializableGameData() { levelRecords = new Dictionary<string, LevelRecord>(); }

        /// <summary>
        /// The field order here must match ReadFrom exactly: header, hintLeft (int32), lastHintTick
        /// (int64), language, entry count, then a name and an int for each entry.
        /// </summary>
        public void WriteTo(BinaryWriter writer)
        {
            writer.Write(SaveFormatHeader);
            writer.Write(hintLeft);
            writer.Write(lastHintTick);
            writer.Write(language ?? "");
            writer.Write(levelRecords.Count);
            foreach (KeyValuePair<string, LevelRecord> pair in levelRecords)
            {
                writer.Write(pair.Key);
                writer.Write((int)pair.Value);
            }
        }

        /// <summary>
        /// Returns null if the data is not in the expected save format
        /// </summary>
        public static SerializableGameData ReadFrom(BinaryReader reader)
        {
            if (reader.ReadString() != SaveFormatHeader)
                return null;

            SerializableGameData data = new SerializableGameData();
            data.hintLeft = reader.ReadInt32();
            data.lastHintTick = reader.ReadInt64();
            data.language = reader.ReadString();
            // Each entry is read by indexer, so a repeated name keeps the last value.
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                string levelID = reader.ReadString();
                data.levelRecords[levelID] = (LevelRecord)reader.ReadInt32();
            }
            return data;
        }
    }

    /// <summary>
    /// Saved as plain ints, so reordering or renumbering these values changes what existing save
    /// files mean.
    /// </summary>
    public enum LevelRecord
    {
        Locked = 0,
        Unlocked,
        Passed
    }

    public readonly int MaxHintNum = 4;

    public ChapterInfo[] chapters;

    private SerializableGameData gameData;

    /// <summary>
    /// Passes straight through to gameData with no clamping against MaxHintNum.
    /// </summary>
    public int hintLeft
    {
        get { return gameData.hintLeft; }
        set { gameData.hintLeft = value; }
    }


    // Use this for initialization
    void Start ()
    {
        gameData = new SerializableGameData();
        Load();

        SceneManager.sceneUnloaded += SceneUnloaded;
    }
	
	// Update is called once per frame
	void Update ()
    {
        

    }

    /// <summary>
    /// Treats all chapters as one ordered list, so the level after the last one in a chapter is the
    /// first one in the next. For example, with chapters [a1, a2] and [b1], "a2" gives b1. If the
    /// ID is the final level or is not found, a default LevelInfo is returned.
    /// </summary>
    public LevelInfo GetNextLevel(string thisLevelID)
    {
        bool nextLevel = false;
        foreach (ChapterInfo ch in chapters)
        {
            foreach (LevelInfo l in ch.levels)
            {
                if (nextLevel == true)
                    return l;

                if (l.levelID == thisLevelID)
                    nextLevel = true;
            }
        }
        
        return new LevelInfo();         // Probably not ok
    }

    public LevelInfo GetLevelInfo(string LevelID)
    {
        foreach (ChapterInfo ch in chapters)
        {
            foreach (LevelInfo l in ch.levels)
            {
                if (l.levelID == LevelID)
                    return l;
            }
        }

        return new LevelInfo();         // Probably not ok
    }

    /// <summary>
    /// A level that has never been recorded reads as Locked.
    /// </summary>
    public LevelRecord GetLevelRecord(string levelID)
    {
        // Means Not yet added to record dic
        // Locked
        if (!gameData.levelRecords.ContainsKey(levelID))
            return LevelRecord.Locked;

        return gameData.levelRecords[levelID];
    }

    /// <summary>
    /// Set the level record for the passed in levelID
    /// Will overwrite the old one even if this level record is worse than the previous one
    /// </summary>
    /// <param name="levelID"></param>
    /// <param name="record"></param>
    /// <returns></returns>
    public bool SetLevelRecord(string levelID, LevelRecord record)
    {
        // Returns false when the level is new and true when an existing record was overwritten.
        if (!gameData.levelRecords.ContainsKey(levelID))
        {
            gameData.levelRecords.Add(levelID, record);
            return false;
        }
        else
            gameData.levelRecords[levelID] = record;

        return true;
    }

    public void Save()
    {
        FileStream file;
        string filename = Path.Combine(Application.persistentDataPath, "playerInfo.dat");
        // Truncating an existing file stops leftover bytes from a longer earlier save from
        // trailing the new data.
        if (!File.Exists(filename))
        {
            file = File.Create(filename);
        }
        else
        {
            file = File.Open(filename, FileMode.Truncate, FileAccess.Write);
        }
        
        BinaryWriter writer = new BinaryWriter(file);
        gameData.WriteTo(writer);
        writer.Flush();
        file.Close();
    }

    public void Load()
    {
        string filename = Path.Combine(Application.persistentDataPath, "playerInfo.dat");
        if (File.Exists(filename))
        {
            FileStream file = File.Open(filename, FileMode.Open, FileAccess.Read);

            SerializableGameData sgd = null;
            // EndOfStreamException derives from IOException, so a truncated file ends up as a
            // reset record.
            try
            {
                sgd = SerializableGameData.ReadFrom(new BinaryReader(file));
            }
            catch (IOException)
            {
                sgd = null;
            }
            file.Close();

            if (sgd != null)
                gameData = sgd;
            else
                ClearRecord();
        }
        else
        {
            ClearRecord();
        }

        // UpdateHintNum saves, so every Load ends with a write.
        UpdateHintNum();
    }

    void SceneUnloaded(Scene scene)
    {
        Save();
        Debug.Log("Record Saved.");
    }

    /// <summary>
    /// The new data has an empty language and lastHintTick of 0, so GetLanguage detects the
    /// language again. The next UpdateHintNum then sees many elapsed days.
    /// </summary>
    public void ClearRecord()
    {
        gameData = new SerializableGameData();

        // set first level as unlocked
        SetLevelRecord("Level_1-01_Basic_Drag", LevelRecord.Unlocked);

        gameData.hintLeft = MaxHintNum;

        LocalizationText.SetLanguage(GetLanguage());
    }

    /// <summary>
    /// Adds one hint for each full day since lastHintTick, up to MaxHintNum. For example, with 1
    /// hint left after 2.5 days: 2 hints are added, giving 3. The tick is then reset to now, so the
    /// half day is dropped. Under one day, nothing changes.
    /// </summary>
    public void UpdateHintNum()
    {
        System.DateTime currentTime = System.DateTime.UtcNow;
        long currentTick = currentTime.Ticks;

        long timePast = currentTick - gameData.lastHintTick;
        long timeNeedForNewHint = TimeSpan.TicksPerDay;
        
        long hintToAdd = timePast / timeNeedForNewHint;
        if(hintToAdd > 0)      // At least have 1 new hint
        {
            // Comparing before casting keeps a very large day count, such as the count since tick
            // 0 after a reset, from being cut down to int.
            if (hintToAdd > (MaxHintNum - gameData.hintLeft))   // this is to prevent integer overflow
                gameData.hintLeft = MaxHintNum;
            else
                gameData.hintLeft += (int)hintToAdd;            // Add new hint

            if (gameData.hintLeft >= MaxHintNum)    // At max hint
            {
                gameData.hintLeft = MaxHintNum;
            }
            gameData.lastHintTick = currentTick;            // Update last time had hint
        }
        
        Save();
    }

    /// <summary>
    /// Picks "CH" for any Chinese system language and "EN" for every other language, then stores
    /// and saves the choice.
    /// </summary>
    public string GetLanguage()
    {
        if (gameData.language == null || gameData.language == "")
        {
            // use default language
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                case SystemLanguage.ChineseTraditional:
                    gameData.language = "CH";
                    break;
                default:
                    gameData.language = "EN";
                    break;
            }

            Save();
        }
        
        return gameData.language;
    }

    public void SetLanguage(string language)
    {
        // Passing null or "" makes GetLanguage detect the system default again.
        gameData.language = language;
        LocalizationText.SetLanguage(GetLanguage());
        Save();
    }
}
