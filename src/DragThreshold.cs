/*
 * Sets the event system's pixel drag threshold once, when the scene starts.
 */
using UnityEngine;

[RequireComponent (typeof (UnityEngine.EventSystems.EventSystem))]
public class DragThreshold : MonoBehaviour
{
	public Canvas canvas_Background;
	public int dragThreshold = 20;

	void Start ()
	{
		// scaleFactor is truncated to an int first, so a scale of 2.5 gives 20 * 2 = 40.
		GetComponent<UnityEngine.EventSystems.EventSystem> ().pixelDragThreshold = dragThreshold * (int)canvas_Background.scaleFactor;
	}
}
