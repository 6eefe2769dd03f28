// Stand-ins for Unity Ads, the Wwise sound engine and Fungus: written for this project, not their
// code. There is no ad network, no sound and no cut-scene player here.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        // Never ready; a shown ad fails unless a test set another result (EngineHost.adResult)
        public static bool IsReady() { return false; }

        public static void Show(ShowOptions showOptions)
        {
            showOptions?.resultCallback?.Invoke(EngineHost.adResult);
        }
    }
}

namespace Fungus
{
    public class Localization : MonoBehaviour
    {
        public string activeLanguage { get; private set; }

        public void SetActiveLanguage(string languageCode, bool forceUpdateSceneText = false)
        {
            activeLanguage = languageCode;
        }
    }
}

public static class AkSoundEngine
{
    static uint lastPlayingId;

    // Writes the event to the console and returns a new playing id
    public static uint PostEvent(string eventName, GameObject gameObject)
    {
        Console.WriteLine("[Wwise] " + eventName + " (" + gameObject.name + ")");
        return ++lastPlayingId;
    }
}
