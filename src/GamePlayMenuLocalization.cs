/*
 * Applies the saved language to the in-level menus on Start and whenever UpdateLanguage is called.
 * It first restyles the four buttons: for "CH" they show their child Text, otherwise their Image.
 * Then it fills every label from LocalizationText. Each listed button must carry an Image and a
 * Button and have a Text in its hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

// Attach this to GameController in scene

public class GamePlayMenuLocalization : MonoBehaviour {

    #region Cached Components

    // Game Status text
    public GameObject quitButton;
    public Text hintContent;

    
    // Hint text
    public Text yesButton;
    public Text noButton;

    // EndLevel text
    public GameObject nextLevelButton;
    public GameObject endLevelQuitButton;
    public GameObject finalEndLevelQuitButton;
    public Text unlockedText;

    #endregion

    // Use this for initialization
    void Start()
    {
        UpdateLanguage();
    }

    public void UpdateLanguage()
    {
        // GetLanguage may pick a default from the system language and save it when none is stored
        // yet.
        if(GameController.gameRecordController.GetLanguage() == "CH")
        {
            this.ConfigureButtonUsingText(this.quitButton, true);
            this.ConfigureButtonUsingText(nextLevelButton, true);
            this.ConfigureButtonUsingText(endLevelQuitButton, true);
            this.ConfigureButtonUsingText(finalEndLevelQuitButton, true);
        }
        else
        {
            this.ConfigureButtonUsingText(this.quitButton, false);
            this.ConfigureButtonUsingText(nextLevelButton, false);
            this.ConfigureButtonUsingText(endLevelQuitButton, false);
            this.ConfigureButtonUsingText(finalEndLevelQuitButton, false);
        }

        // Labels are written in both modes, so the text is ready even while hidden.
        quitButton.GetComponentInChildren<Text>().text = LocalizationText.GetText("Quit");
        endLevelQuitButton.GetComponentInChildren<Text>().text = LocalizationText.GetText("Quit");
        finalEndLevelQuitButton.GetComponentInChildren<Text>().text = LocalizationText.GetText("Quit");
        nextLevelButton.GetComponentInChildren<Text>().text = LocalizationText.GetText("Next");

        hintContent.text = LocalizationText.GetText("Hit Content");
        yesButton.text = LocalizationText.GetText("Yes");
        noButton.text = LocalizationText.GetText("No");
        // The colon is added here rather than being part of the localized string.
        unlockedText.text = LocalizationText.GetText("Unlocked") + ":";
    }

    /// <summary>
    /// Exactly one of the Image and the child Text is left enabled. targetGraphic points at that
    /// one, so the button's colour tint or sprite swap acts on what is visible.
    /// GetComponentInChildren also searches the button itself.
    /// </summary>
    void ConfigureButtonUsingText(GameObject button, bool useText)
    {
        if (useText)
        {
            button.GetComponent<Image>().enabled = false;
            button.GetComponentInChildren<Text>().enabled = true;
            button.GetComponent<Button>().transition = UnityEngine.UI.Selectable.Transition.ColorTint;
            button.GetComponent<Button>().targetGraphic = button.GetComponentInChildren<Text>();
        }
        else
        {
            button.GetComponent<Image>().enabled = true;
            button.GetComponentInChildren<Text>().enabled = false;
            button.GetComponent<Button>().transition = Selectable.Transition.SpriteSwap;
            button.GetComponent<Button>().targetGraphic = button.GetComponent<Image>();
        }
    }
}
