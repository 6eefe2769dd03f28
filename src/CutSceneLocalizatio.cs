using UnityEngine;
using Fungus;

public class CutSceneLocalizatio : MonoBehaviour
{
    public Localization localizationScript;
    
    // Start is called before the first frame update
    void Start()
    {
        // Applies the saved language once at start; later changes are not picked up.
        localizationScript.SetActiveLanguage(
            GameController.gameRecordController.GetLanguage(), true);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
