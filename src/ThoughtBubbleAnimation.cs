/*
 * Bobs an object up and down between two points centred on its position and can also spin it every
 * frame. OnEnable picks the bob distance: customAmount when custom is set, otherwise 0.71 for
 * cameraSpace, 1.57 for overlay, or 0.081 on the plain transform. Unless notBobbing is set, it
 * then starts an endless AnimateBubble chain. Each step tweens toward one end with iTween, waits
 * the tween time in real seconds, flips direction and starts the next step, so bobbing continues
 * while the time scale is zero.
 */
using UnityEngine;
using System.Collections;

public class ThoughtBubbleAnimation : MonoBehaviour 
{
	public bool cameraSpace;
	public bool overlay;
	public bool custom;
	public bool rotating;
	public float rotateSpeed;
	public bool notBobbing;
	public float customAmount;
	public Vector3 localPos;
	Vector3 starting;
	Vector3 startPos;
	Vector3 endPos;
	public float time;
	bool forward;

	void OnEnable()
	{
		// A zero localPos means no reset; otherwise the local position is restored on every
		// enable, and rotating objects also get an identity rotation.
		if (localPos != Vector3.zero) 
		{
        GetComponent<RectTransform> ().localPosition = localPos;

			if (rotating) 
			{
				GetComponent<RectTransform> ().localRotation = Quaternion.Euler (Vector3.zero);
			}
		}
		if (custom) 
		{
			// Example: a y position of 2 with customAmount 0.5 gives startPos y 2.5 and endPos y
			// 1.5.
			startPos = new Vector3 (gameObject.GetComponent<RectTransform> ().position.x, gameObject.GetComponent<RectTransform> ().position.y + customAmount, gameObject.GetComponent<RectTransform> ().position.z);
			endPos = new Vector3 (gameObject.GetComponent<RectTransform> ().position.x, gameObject.GetComponent<RectTransform> ().position.y - customAmount, gameObject.GetComponent<RectTransform> ().position.z);
		} 
		else 
		{
			// cameraSpace wins when both cameraSpace and overlay are set.
			if (cameraSpace) 
			{
				startPos = new Vector3 (gameObject.GetComponent<RectTransform> ().position.x, gameObject.GetComponent<RectTransform> ().position.y + 0.71f, gameObject.GetComponent<RectTransform> ().position.z);
			}
			else if (overlay)
			{
			startPos = new Vector3 (gameObject.GetComponent<RectTransform> ().position.x, gameObject.GetComponent<RectTransform> ().position.y + 1.57f, gameObject.GetComponent<RectTransform> ().position.z);
			}
			else 
			{
				startPos = new Vector3 (transform.position.x, transform.position.y + 0.081f, transform.position.z);
			}
			if (cameraSpace) 
			{
				endPos = new Vector3 (gameObject.GetComponent<RectTransform> ().position.x, gameObject.GetComponent<RectTransform> ().position.y - 0.71f, gameObject.GetComponent<RectTransform> ().position.z);
			} 
			else if (overlay)
			{
				endPos = new Vector3 (gameObject.GetComponent<RectTransform> ().position.x, gameObject.GetComponent<RectTransform> ().position.y - 1.57f, gameObject.GetComponent<RectTransform> ().position.z);
			}
			else 
			{
				endPos = new Vector3 (transform.position.x, transform.position.y - 0.081f, transform.position.z);
			}
		}
		// An unset time of 0 becomes 0.4 seconds and stays in the field for later enables.
		if (time == 0)
		{
			time = .4f;
		}
    if (!notBobbing)
    {
		StartCoroutine (AnimateBubble (startPos, endPos, time));
    }
	}

	void Update()
	{
		if (rotating) 
		{
			// Rotation uses scaled deltaTime, so unlike the bobbing it stops when the time scale
			// is zero.
			transform.Rotate (Vector3.forward, rotateSpeed * Time.deltaTime);
		}
	}

    IEnumerator AnimateBubble(Vector3 _startPos, Vector3 _endPos, float _time)
    {
		// forward starts false, so the first step moves to startPos, the upper point; it is not
		// reset on enable.
		if (forward) 
		{
			iTween.MoveTo (gameObject, iTween.Hash ("position", _endPos, "time", _time, "easeType", iTween.EaseType.linear, "ignoretimescale", true));
		}
		else 
		{
			iTween.MoveTo (gameObject, iTween.Hash ("position", _startPos, "time", _time, "easeType", iTween.EaseType.linear, "ignoretimescale", true));
		}

		yield return StartCoroutine (WaitForRealSeconds (_time));
		forward = !forward;
		// Each step starts a new coroutine instead of looping, so the chain runs until the object
		// is disabled or its coroutines are stopped.
		StartCoroutine (AnimateBubble (_startPos, _endPos, _time));
    }

	public static IEnumerator WaitForRealSeconds(float time)
	{
		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < start + time)
		{
			yield return null;
		}
	}
}
