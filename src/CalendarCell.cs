/*
 * Represents one day square in a calendar grid. InitializeCell sets the parts fixed by the cell's
 * zero-based position: the day label, a shop icon on every fifth day, the alternating background
 * and a marker on the saved furthest day. RefreshCell then marks the day as past, current or
 * future against GameController's current day. InitializeCell has to run first, since RefreshCell
 * compares against the index it stores.
 */
using UnityEngine;
using UnityEngine.UI;

public class CalendarCell : MonoBehaviour {
    public Sprite[] shopSprites;
    public Color altCellColor;
    public Color silhouetteColor;
    public Sprite[] xVariations;
    public Image cellColor;
    public Text dayNumber;
    public GameObject shop;
    public Image shopImage;
    public GameObject circleMark;
    public GameObject xMark;
    public GameObject bestMark;

    private int index;

	/// <summary>
	/// The label is one-based: index 10 shows "11", turns on the shop and picks sprite (10/5) %
	/// length, which is sprite 2 when there are three or more.
	/// </summary>
	public void InitializeCell (int _index)
    {
        index = _index;

        dayNumber.text = (index + 1).ToString();

        if (index % 5 == 0)
        {
            shop.SetActive(true);
            shopImage.sprite = shopSprites[(index/5) % shopSprites.Length];
        }

        // Odd indices take the alternate colour and even ones keep the prefab's colour, so
        // neighbouring days alternate.
        if(_index % 2 == 1)
        {
            cellColor.color = altCellColor;
        }

        // furthestDay is one-based, so the marker goes on index furthestDay - 1.
        if(index == SaveManager.instance.gameSaveData.furthestDay - 1)
        {
            bestMark.SetActive(true);
        }
	}
	
    public void RefreshCell ()
    {
        int curDay = GameController.instance.currentDay;

        if(index < curDay)
        {
            xMark.SetActive(true);
            // A new random X sprite is chosen on each refresh, so a past day's mark can change
            // between openings.
            xMark.GetComponent<Image>().sprite = xVariations[Random.Range(0, xVariations.Length)];
            circleMark.SetActive(false);
            if (shop.gameObject.activeInHierarchy)
            {
                shopImage.color = Color.white;
            }
        }
        else if (index == curDay)
        {
            xMark.SetActive(false);
            circleMark.SetActive(true);
            if (shop.gameObject.activeInHierarchy)
            {
                shopImage.color = Color.white;
            }
        }
        else
        {
            xMark.SetActive(false);
            circleMark.SetActive(false);
            if (shop.gameObject.activeInHierarchy)
            {
                // Only days not yet reached show their shop as a silhouette.
                shopImage.color = silhouetteColor;
            }
        }

        // Day numbers show through the end of the current five-day group: with curDay 7 the bound
        // is (7/5+1)*5 = 10, so indices 0 to 9 show numbers.
        if(index < (curDay/5+1)*5)
        {
            dayNumber.gameObject.SetActive(true);
        }
        else
        {
            dayNumber.gameObject.SetActive(false);
        }
    }
}
