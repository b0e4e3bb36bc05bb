/*
 * Shows a title screen themed by save progress, then leaves it on the first flick in one of four
 * directions. Start picks the shop, background, shadow tint and scoop sprite, then fires the enter
 * event, whose handler slides the scoop in and starts loading the next scene with activation held
 * back. Swipe events and axis input both reach OnFlick, which throws the scoop offscreen and, half
 * a second later, lets the loaded scene activate. If no flick comes within about four seconds, an
 * instruction object appears.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TitleMenu : GenericMenu {
	[Header("Scene References")]
	public Image flickScoop;
	public Sprite[] flavors;
	public Image background;
	public Sprite[] backgrounds;
	public GameObject[] shops;
	public Color[] shadowColor;
	public Shadow[] shadows;
	public Image[] moreShadows;

	public GameObject instruction;
	public GameObject flickText;
	/// <summary>
	/// Set either by the timer in Update or by a flick, so the instruction is shown at most once.
	/// </summary>
	bool instructionShown = false;
	float instructionTimer = 0.0f;
	private float instructionThreshold = 4.0f;

	/// <summary>
	/// Also serves as the guard that lets only the first flick proceed.
	/// </summary>
	bool allowFinishLoad = false;
	AsyncOperation async = null;

	protected override void OnEnable() {
		EventManager.EnterTitleMenu += OnEnterTitleMenu;
		EventManager.SwipeUp += OnSwipeUp;
		EventManager.SwipeDown += OnSwipeDown;
		EventManager.SwipeLeft += OnSwipeLeft;
		EventManager.SwipeRight += OnSwipeRight;
	}
	protected override void OnDisable() {
		EventManager.EnterTitleMenu -= OnEnterTitleMenu;
		EventManager.SwipeUp -= OnSwipeUp;
		EventManager.SwipeDown -= OnSwipeDown;
		EventManager.SwipeLeft -= OnSwipeLeft;
		EventManager.SwipeRight -= OnSwipeRight;
	}

	void OnEnterTitleMenu(EventData data) {
		AudioManager.instance.PlayMenuMusic();

		iTween.MoveTo(flickScoop.gameObject, iTween.Hash("position", centerScreenPosition, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.linear));

		StartCoroutine(ShowFlickText());
		StartCoroutine(StartASyncLoad());
		// StartCoroutine runs StartASyncLoad up to its first yield right away, so async is already
		// assigned here; holding activation keeps the next scene from replacing this one before a
		// flick.
		async.allowSceneActivation = false;
	}

	void Start () {
		if(SaveManager.instance.gameSaveData.autoLogin) { 
			GoogleServicesManager.instance.GSInit();
		}
		StoreManager.instance.InitializeOpenIAB();
		EventManager.TriggerEnterTitleMenu(new EventData(0, 0, 0, 0f, 0f, "title"));
		// C# integer division truncates toward zero, so furthestDay 0 gives (-1)/5 = 0 and week 1;
		// days 1 to 5 give week 1 and day 6 gives week 2.
		int week = ((SaveManager.instance.gameSaveData.furthestDay-1) / 5) + 1;

		if(week > 0) {
			if(week > 7) {
				week = 7;
			}
			shops[week - 1].SetActive(true);
			SaveManager.instance.gameSaveData.lastWeek = week - 1;
		}
		else {
			SaveManager.instance.gameSaveData.lastWeek = 0;
			shops[0].SetActive(true);
		}

		// backgrounds and shadowColor are indexed by week itself, while shops uses week - 1.
		// Random.Range with ints excludes its upper bound, so week 3 picks from flavors 0 to 3.
		if(week < 7) {
			background.sprite = backgrounds[week];
			flickScoop.sprite = flavors[Random.Range(0, week+1)];

			for(int i = 0; i < shadows.Length;i++) {
				shadows[i].effectColor = shadowColor[week];
			}

			for(int i = 0; i < moreShadows.Length;i++) {
				moreShadows[i].color = shadowColor[week];
			}
			
		}
		else {
			// Range(0, 5) yields 0 to 4, so only 4 keeps the week-7 theme: a one-in-five chance.
			if(Random.Range(0, 5) > 3) {
				background.sprite = backgrounds[week];
				for(int i = 0; i < shadows.Length;i++) {
					shadows[i].effectColor = shadowColor[week];
				}
				
				for(int i = 0; i < moreShadows.Length;i++) {
					moreShadows[i].color = shadowColor[week];
				}
			}
			else {
				// shadowColor must have at least as many entries as backgrounds for this index to
				// hold.
				int bg = Random.Range(0, backgrounds.Length);
				background.sprite = backgrounds[bg];
				for(int i = 0; i < shadows.Length;i++) {
					shadows[i].effectColor = shadowColor[bg];
				}
				
				for(int i = 0; i < moreShadows.Length;i++) {
					moreShadows[i].color = shadowColor[bg];
				}
			}
			flickScoop.sprite = flavors[Random.Range(0, flavors.Length)];
		}

		base.Start();
	}

	protected override void Update() {
		base.Update();
		
		// An axis held down calls a handler every frame; the guard in OnFlick stops repeats.
		if(Input.GetAxisRaw("Horizontal") < 0) {
			OnSwipeLeft(new EventData());
		}
		if(Input.GetAxisRaw("Horizontal") > 0) {
			OnSwipeRight(new EventData());
		}
		if(Input.GetAxisRaw("Vertical") > 0) {
			OnSwipeUp(new EventData());
		}
		if(Input.GetAxisRaw("Vertical") < 0) {
			OnSwipeDown(new EventData());
		}

		if(!instructionShown) {
			if(instructionTimer < instructionThreshold) {
				instructionTimer += Time.deltaTime;
			}
			else {
				instruction.SetActive(true);
				instructionShown = true;
			}
		}
	}

	void OnSwipeUp(EventData _data) {
		StartCoroutine(OnFlick(0));
	}
	void OnSwipeDown(EventData _data) {
		StartCoroutine(OnFlick(1));
	}
	void OnSwipeLeft(EventData _data) {
		StartCoroutine(OnFlick(2));
	}
	void OnSwipeRight(EventData _data) {
		StartCoroutine(OnFlick(3));
	}

	public override void BackButton() {
		Application.Quit();
	}

	/// <summary>
	/// _dir is 0 up, 1 down, 2 left, 3 right, matching the swipe handlers.
	/// </summary>
	IEnumerator OnFlick(int _dir) {
		// Only the first flick counts; a held key or a second swipe starts nothing more.
		if(allowFinishLoad) yield break;
		allowFinishLoad = true;
		flickText.SetActive(false);
		AudioManager.instance.PlayAudioClip(SFXType.swish, 1.0f);
		
		switch(_dir) {
		case 0:
			iTween.MoveTo(flickScoop.gameObject, iTween.Hash("position", offscreenUpPosition, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.linear));
			break;
		case 1:
			iTween.MoveTo(flickScoop.gameObject, iTween.Hash("position", offscreenDownPosition, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.linear));
			break;
		case 2:
			iTween.MoveTo(flickScoop.gameObject, iTween.Hash("position", offscreenLeftPosition, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.linear));
			break;
		case 3:
			iTween.MoveTo(flickScoop.gameObject, iTween.Hash("position", offscreenRightPosition, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.linear));
			break;
		}

		instruction.SetActive(false);
		instructionShown = true;
		// Matches the 0.5 second tween so the scoop leaves before the scene changes.
		yield return new WaitForSeconds(0.5f);

		// This also ends the polling loop in StartASyncLoad.
		async.allowSceneActivation = true;

		// While activation is held, Unity stops load progress at 0.9, so a lower value means
		// loading is still underway.
		if(async.progress < 0.9f) {
			isLoading = true;
			ShowLoadingScreen();
		}
	}

	IEnumerator ShowFlickText() {
		// Real time is used, so a changed time scale does not delay the text.
		float startTime = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup < startTime + 0.5f) {
			yield return null;
		}
		flickText.SetActive(true);
	}

	IEnumerator StartASyncLoad() {
		// A save that has reached no day yet goes to the tutorial scene.
		if(SaveManager.instance.gameSaveData.furthestDay < 1) {
			async = Application.LoadLevelAsync(tutorialSceneString);
		}
		else {
			async = Application.LoadLevelAsync("Scene_GameMenu");
		}
		
		while(!async.allowSceneActivation) {
			yield return new WaitForEndOfFrame();
		}

		yield return async;

	}
}
