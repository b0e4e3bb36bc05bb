/*
 * Runs a splash scene that fades out a black overlay, waits, then flashes it white while the next
 * scene in build order loads in the background. Update starts a timer once the overlay alpha
 * reaches 0. At 1.5 seconds the overlay turns white and fades in over 0.15 seconds. AdvanceLevel
 * lets the loaded scene activate once the timer reaches 1.65.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.SceneManagement;
using System.Collections;

public class ThumbsSplash : MonoBehaviour 
{
	public bool noBlackFade;
	public Image blackFade;
	float timer;
	bool startFlash;

	void Start()
	{
		// With noBlackFade the overlay starts transparent, so the timer begins on the first frame.
		if (noBlackFade) 
		{
			blackFade.canvasRenderer.SetAlpha (0f);
		} 
		else 
		{
			StartCoroutine (ChangeAlphaRoutine (blackFade, 0f, 0.75f));
		}
		StartCoroutine (AdvanceLevel ());
	}

	void Update ()
	{
		if (blackFade.canvasRenderer.GetAlpha () == 0f && !startFlash) 
		{
			startFlash = true;
		}

		if (startFlash) 
		{
			timer += Time.deltaTime;
		}
		if (timer >= 1.50f && blackFade.canvasRenderer.GetAlpha () == 0f) 
		{
			blackFade.GetComponent<Image> ().color = Color.white;
			StartCoroutine (ChangeAlphaRoutine (blackFade, 1f, 0.15f));
			return;
		}
	}

	protected virtual IEnumerator AdvanceLevel()
	{
		// The timer advances by scaled deltaTime, so with a time scale of zero the wait below
		// would never end.
		Time.timeScale = 1;
		AsyncOperation async = Application.LoadLevelAsync(Application.loadedLevel + 1);
		async.allowSceneActivation = false;
		while (timer < 1.65f) 
		{
			yield return new WaitForEndOfFrame ();
		}
		async.allowSceneActivation = true;
		yield return async;
	}

	IEnumerator ChangeAlphaRoutine(Image _obj, float _value, float _flashDuration)
	{
		_obj.CrossFadeAlpha (_value, _flashDuration, false);
		yield return new WaitForSeconds (_flashDuration);
	}
}
