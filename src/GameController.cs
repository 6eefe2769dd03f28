using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine;
using UnityEngine.SceneManagement;


public class GameController : MonoBehaviour
{

    public static GameController gameController;

    // data controller
    public static GameRecordController gameRecordController;

    // Audio controller
    public static MainAudioController audioController;

    [HideInInspector]
    public string currentLevelID;

    void Awake()
    {
        Debug.Log(transform.name);

        // The References the same gamecontroller or not
        if (gameController == null)
        {
            Debug.Log("Control doesn't exist yet");
            DontDestroyOnLoad(gameObject); // keep the object even switch the scene
            gameController = this;
            // GameRecordController and MainAudioController must sit on this same GameObject.
            gameRecordController = GetComponent<GameRecordController>();
            audioController = GetComponent<MainAudioController>();

        }
        else if (gameController != this)
        {
            Debug.Log("There is more than one game control");
            // A copy of this object in a reloaded scene removes itself, and the statics keep
            // pointing to the first instance.
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        // The scene open at Start loaded before this subscription, so the handler is run once by
        // hand with a default Scene.
        OnSceneLoaded(new Scene(), LoadSceneMode.Single);


        //play background music
        AkSoundEngine.PostEvent("Play_Menu_Music", gameObject);

        LocalizationText.SetLanguage(gameRecordController.GetLanguage());
    }

    //ADS-----------------------------------------------------------------------------------
    public void ShowAdd()
    {
        // ads are not available in the editor or on desktop, so the hint is given directly there
        ShowOptions showOptions = new ShowOptions();
        showOptions.resultCallback = HandleShowAddResult;

        // && binds before ||, so the ad is shown when ready or on any non-mobile platform.
        if (Advertisement.IsReady() || Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
        {
            Advertisement.Show(showOptions);
        }
        else
        {
            Debug.Log("Ad not ready");
        }


    }

    private void HandleShowAddResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Video completed.");
                GamePlayUIViewer.gamePlayUIViewer.ShowHint();
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                // give hint for fail to show add
                if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
                {
                    GamePlayUIViewer.gamePlayUIViewer.ShowHint();
                    Debug.Log("No ads in non-mobile platform");
                }

                break;
        }
    }


    //------------------------------------------------------------------------------






    // Update is called once per frame
    void Update()
    {

    }

    public void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {

    }

    public void StartLevel(string sceneName)
    {
        SceneManager.LoadScene("LoadingScene");

        // currentLevelID changes only for a scene that can be loaded.
        if (Application.CanStreamedLevelBeLoaded(sceneName))
        {
            gameController.currentLevelID = sceneName; //Currently unity is capable of asynchronous loading too, but for making screen with progress, we can use this workaround
            // The coroutine runs on this object, which survives the switch to LoadingScene because
            // of DontDestroyOnLoad.
            StartCoroutine(StartLevelLoading(sceneName));
        }
    }

    IEnumerator StartLevelLoading(string sceneName)
    {
        // Waits one frame so the loading screen swaps in before the async load of the level
        // begins.
        yield return null;

        AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);
        async.allowSceneActivation = true;
        float displayProgress = 0.0f;

        while (!async.isDone)
        {
            // Unity reports progress up to 0.9 while loading and finishes the last 0.1 at
            // activation, so dividing by 0.9 fills the whole 0 to 1 range. For example, a raw 0.45
            // shows as 50%.
            displayProgress = Mathf.Clamp01(async.progress / 0.9f);
            Debug.Log("Loading progress: " + displayProgress * 100.0f + "%");

            if (async.progress == 0.9f)
            {
                // Loading process should not be waiting here.
            }
            yield return null;
        }
    }

    public void EndLevel(bool pass, bool last = false)
    {
        // press stop button
        AkSoundEngine.PostEvent("Plant_Saved", gameObject);
        AkSoundEngine.PostEvent("Play_Stinger", gameObject);
        AkSoundEngine.PostEvent("Plant_Warmup_Stop", gameObject);

        List<string> unlockLevelAnnounceList = new List<string>();

        // Set complete record of the current level
        bool nextLocked=false;
        // With no level started, no record changes, but the end UI still opens with nextLocked
        // false and an empty list. A failed level is not passed and unlocks nothing.
        if (currentLevelID != null)
        {
            if (pass)
                gameRecordController.SetLevelRecord(currentLevelID, GameRecordController.LevelRecord.Passed);

            //check if exist the next level
            LevelInfo nextInfo = gameRecordController.GetNextLevel(currentLevelID);
            // A null levelID means there is no next level.
            if (nextInfo.levelID == null) {
                nextLocked=true;
            }

            // Unlock new levels
            LevelInfo passedInfo = gameRecordController.GetLevelInfo(currentLevelID);
            if (pass && passedInfo.levelID != null)
            {
                foreach (string levelID in passedInfo.levelsToUnlock)
                {
                    // Only levels that are still locked get announced, so levels already unlocked
                    // or passed are not listed again.
                    if (gameRecordController.GetLevelRecord(levelID) == GameRecordController.LevelRecord.Locked)
                    {
                        unlockLevelAnnounceList.Add(gameRecordController.GetLevelInfo(levelID).levelName);
                        gameRecordController.SetLevelRecord(levelID, GameRecordController.LevelRecord.Unlocked);
                    };
                }
            }
        }

        // Invoke UI
        GamePlayUIViewer.gamePlayUIViewer.ShowGameEndUI(pass,nextLocked, unlockLevelAnnounceList);
    }

    public void BackToMenu()
    {
        audioController.PlayBGM(-1);
        SceneManager.LoadScene("MenuScene");

        //play background music
        AkSoundEngine.PostEvent("Play_Menu_Music", gameObject);
    }

    public void BackToLevelSelectoin()
    {
        audioController.PlayBGM(-1);
        SceneManager.LoadScene("LevelSelectScene");

        //play background music
        AkSoundEngine.PostEvent("Play_Menu_Music", gameObject);
    }
}
