/*
 * Holds inspector references to one level entry's image, purchase overlay and buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUIGroup : MonoBehaviour
{
    public Image levelImage;
    public CanvasGroup purchaseGroup;
    public Button unlockButton;
    public Button levelButton;
}
