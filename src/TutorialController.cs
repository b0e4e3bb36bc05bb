/*
 * Shows only the tutorial panel at the given index and hides all the others; an out-of-range index
 * hides every panel.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour 
{
	public GameObject[] tutorialPanels;

	public void TutorialChange(int _index)
	{
		for (int i = 0; i < tutorialPanels.Length; i++) 
		{
			if (i == _index) 
			{
				tutorialPanels [i].SetActive (true);
			} 
			else 
			{ 
				tutorialPanels [i].SetActive (false);
			}
		}
	}
}
