/*
 * Shows the sprite for the highest currency threshold the saved balance reaches, on both enable
 * and start.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyImage : MonoBehaviour
{
    public Image currentSprite;
    public Sprite[] sprites;
    public int[] threshold;

	// Use this for initialization
	void OnEnable ()
    {
        // Scans from the last threshold down and stops at the first one met. With thresholds
        // {0,100,500} and a balance of 250, index 1 is chosen. If none is met, the sprite is left
        // unchanged.
        for (int i = threshold.Length-1; i >= 0; i--)
        {
            if (SaveManager.instance.gameSaveData.currentCurrency >= threshold[i])
            {
                currentSprite.sprite = sprites[i];
                break;
            }
        
        }
	}
	
	void Start ()
    {
        for (int i = threshold.Length - 1; i >= 0; i--)
        {
            if (SaveManager.instance.gameSaveData.currentCurrency >= threshold[i])
            {
                currentSprite.sprite = sprites[i];
                break;
            }
        }
    }
}
