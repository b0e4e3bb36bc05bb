/*
 * Runs a timed splash sequence from Update: background pieces pop in one per 0.03 s, then the
 * title, then droplets one per 0.05 s, then the full droplet and tag line. About a second after
 * the last droplet, the screen fades to opaque and the next scene loads. Counters and timers
 * record progress, and each step activates its object, animates its scale with iTween and plays a
 * sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelvovelSplash : MonoBehaviour
{

	public GameObject[] droplets;
	public GameObject[] backgrounds;
	public GameObject fullDroplet;
	public GameObject title;
	public GameObject tagLine;
	public Image fadeImage;

	private int dropletCounter;
	private int backgroundCounter;
	private float dropletTimer;
	private float backgroundTimer;

	void Awake() {
		Application.targetFrameRate = 60;
	}

	// Use this for initialization
	void Start () {
		// Starting at zero alpha lets the fade branch below fire; once the cross-fade lifts alpha
		// above zero, that branch is not entered again.
		fadeImage.canvasRenderer.SetAlpha (0);
	}
	
	// Update is called once per frame
	void Update () {
	
		if (backgroundCounter < backgrounds.Length) {
			backgroundTimer += Time.deltaTime;
			if (backgroundTimer >= 0.03f && backgroundCounter < backgrounds.Length) {
				PunchObject (backgrounds [backgroundCounter], 1.1f, 0.015f);
				backgroundCounter++;
				backgroundTimer = 0;
				AudioManager.instance.PlayAudioClip (SFXType.splat, 1f);
			}
		} else {
			dropletTimer += Time.deltaTime;


			// PunchObject activates the title, so this runs only on the first frame after the
			// backgrounds finish.
			if (!title.activeInHierarchy) {
				PunchObject (title, 1.4f, 0.3f);
				AudioManager.instance.PlayAudioClip (SFXType.splat, 1f);
			}

			if (dropletCounter < droplets.Length) {
				if (dropletTimer >= 0.05f) {
					ShakeObject (droplets [dropletCounter], 0.7f, 0.1f);
					dropletCounter++;
					dropletTimer = 0;
					AudioManager.instance.PlayAudioClip (SFXType.splat, 1f);
				}

			} else if (!fullDroplet.activeInHierarchy) {

				fullDroplet.SetActive (true);
				iTween.PunchScale (fullDroplet, Vector3.one * 0.4f, 0.3f);
				PunchObject (tagLine, 0.4f, 0.3f);
				AudioManager.instance.PlayAudioClip (SFXType.woo, 1f);

			}else if(dropletTimer >= 1f && fadeImage.canvasRenderer.GetAlpha() == 0){
				
				fadeImage.CrossFadeAlpha (1, 0.5f, true);

			}else if(fadeImage.canvasRenderer.GetAlpha() >= 0.98f){
				Application.LoadLevel (Application.loadedLevel + 1);
			}
		}


	}

	public void ShakeObject(GameObject _obj, float _amount, float _speed){
		_obj.SetActive (true);
		iTween.ShakeScale (_obj, Vector3.one * _amount, _speed);
	}

	public void PunchObject(GameObject _obj, float _amount, float _speed){
		_obj.SetActive (true);
		iTween.PunchScale (_obj, Vector3.one * _amount, _speed);
	}
}
