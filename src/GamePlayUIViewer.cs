using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Attach this to the game-play canvas.
/// Holds the selection and the rotate button, shows the hint and the end of level panels.
/// </summary>
public class GamePlayUIViewer : MonoBehaviour
{
    public static GamePlayUIViewer gamePlayUIViewer;

    [HideInInspector]
    public SelectableObject currentSelectedObject;

    public RectTransform rotateButtonTransform;

    // Hint
    public GameObject hintPanel;
    public Image hintImage;

    // EndLevel
    public GameObject gameEndPanel;
    public GameObject nextLevelButton;
    public GameObject endLevelQuitButton;
    public GameObject finalEndLevelQuitButton;
    public Text unlockedLevelsText;

    void Awake()
    {
        gamePlayUIViewer = this;
    }

    /// <summary>
    /// True when the scene's input module finds the pointer over the interface.
    /// </summary>
    public bool CheckIfOnUI()
    {
        return ((CustomStandaloneInputModule)EventSystem.current.currentInputModule).CheckOnUI();
    }

    public void ShowHint()
    {
        if (!LevelData.levelData.allowHint)
            return;

        hintImage.sprite = LevelData.levelData.hintImage;
        hintPanel.SetActive(true);
    }

    /// <summary>
    /// nextLocked means there is no next level, so the final quit button shows instead.
    /// </summary>
    public void ShowGameEndUI(bool pass, bool nextLocked, List<string> unlockedLevelNames)
    {
        gameEndPanel.SetActive(true);
        nextLevelButton.SetActive(pass && !nextLocked);
        endLevelQuitButton.SetActive(!nextLocked);
        finalEndLevelQuitButton.SetActive(nextLocked);
        unlockedLevelsText.text = string.Join("\n", unlockedLevelNames);
    }

    // Next level button
    public void NextLevel()
    {
        string currentLevelID = GameController.gameController.currentLevelID;
        GameController.gameController.StartLevel(GameController.gameRecordController.GetNextLevel(currentLevelID).levelID);
    }
}
