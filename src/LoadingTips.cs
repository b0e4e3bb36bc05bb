/*
 * Shows a random tip with its matching image each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingTips : MonoBehaviour
{
    public Image tipImage;
    public Text tipText;
    
    [Multiline]
    public string[] tips;

    public Sprite[] images;


    void OnEnable()
    {
        // The integer Range excludes its maximum. Images are paired with tips by index.
        int rand = UnityEngine.Random.Range(0, tips.Length);
        tipText.text = tips[rand];
        tipImage.sprite = images[rand];

    }


}
