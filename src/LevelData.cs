/*
 * Counts the winning conditions met in a level and ends the level as won once winningConditionNum
 * is reached. The static levelData points at whichever instance ran Awake last.
 */
using UnityEngine;

public class LevelData : MonoBehaviour {

    public static LevelData levelData;

    public Sprite hintImage;
	public int winningConditionNum = 1;
    private int currentMetConditionNum = 0;

    public bool lastLevel = false;

    public bool allowHint = true;

    private void Awake()
    {
        levelData = this;
    }

    public void MetCondition()
    {
        currentMetConditionNum++;
        // Every further MetCondition while the count stays at or above the target calls EndLevel
        // again.
        if (currentMetConditionNum >= winningConditionNum)
        {
            GameController.gameController.EndLevel(true, lastLevel);
        }
    }
    public void UnmetConditio()
    {
        currentMetConditionNum--;
    }
}
