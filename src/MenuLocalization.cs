/*
 * Applies the saved language to the start and main menus on Start and whenever UpdateLanguage is
 * called. The three start-menu buttons show their child Text for "CH" and their Image otherwise.
 * Every label is then filled from LocalizationText. Each button needs an Image and a Button and
 * must have a Text in its hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

// Attach this to Menu in scene

public class MenuLocalization : MonoBehaviour {

    #region Cached Components

    // Start Menu text
    public GameObject startButton;
    public GameObject creditButton;
    public GameObject exitButton;

    // Main Menu text
    public Text clearText;
    public Text yesText;
    public Text noText;
    public Text whetherClearText;

    #endregion

    // Use this for initialization
    void Start()
    {
        UpdateLanguage();
    }

    public void UpdateLanguage()
    {
        // GetLanguage can save a detected default the first time it is called.
        if (GameController.gameRecordController.GetLanguage() == "CH")
        {
            this.ConfigureButtonUsingText(this.startButton, true);
            this.ConfigureButtonUsingText(this.creditButton, true);
            this.ConfigureButtonUsingText(this.exitButton, true);
        }
        else
        {
            this.ConfigureButtonUsingText(this.startButton, false);
            this.ConfigureButtonUsingText(this.creditButton, false);
            this.ConfigureButtonUsingText(this.exitButton, false);
        }

        // Button labels are set even when hidden, so switching to text mode needs no refill.
        startButton.GetComponentInChildren<Text>().text = LocalizationText.GetText("Start");
        creditButton.GetComponentInChildren<Text>().text = LocalizationText.GetText("Credits");
        exitButton.GetComponentInChildren<Text>().text = LocalizationText.GetText("Exit");
        clearText.text = LocalizationText.GetText("Clear Record");
        yesText.text = LocalizationText.GetText("Yes");
        noText.text = LocalizationText.GetText("No");
        whetherClearText.text = LocalizationText.GetText("Confirm Clear");
    }

    /// <summary>
    /// Enables only one of the Image and the child Text, and points targetGraphic at it, so the
    /// colour tint or sprite swap affects the visible graphic.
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
