using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GameController : MonoBehaviour {

	public static GameController instance;

	public GameObject[] scoopPool;
	public GameObject storedScoopParent;
	public GameObject currentScoopParent;
	public Transform loneCurrentScoop;

	public GameObject[] conePool;
	public Sprite[] coneVariant;
	public Sprite[] wristVariant;
	public ParticleSystem[] coneParticles;
	public bool[] coneReady;

	public ScoopHolder[] scoopSpot;
	public GameObject[] loseAnimation;
	public GameObject[] bigLose;

	public bool isPlaying = false;
	bool lateStartStarted = false;

	public GelatoTrails gelatoTrails;
    public GameObject currentScoopIndicator;
	public GameObject tutorialFinger;
	public GameObject tutorialContinueCanvas;
	public Color[] currentScoopIndicatorColor;
	public Color[] powerUpParticleColors;

	public ParticleSystem rushParticles;
	public ParticleSystem trendParticles;
	public ParticleSystem goldenParticles;

	public float nextScoopTimer = 0;
	public float customerAnger = 0.0f;

	public int currentDay = 0;
	int baseScore = 0;
	public int score = 0;
	public float moneyEarned;
	public bool secondChanceAsked = false;
	public float secondChanceTimer;
    float angerPool = 0;
    float satisfactionPool = 0;

	int streakCounter = 0;
	int streakThreshold;
	int highestStreak;

	public bool rushHour = false;
	float rushHourTimer = 0;

	bool trend = false;
	float trendTimer = 0;
	int trendAchievementCounter;

	public bool isGameOver = false;
	public bool gameStarted = false;
	bool masterFlickerStart = false;

	public bool isSwiping = false;
	bool isSorting = false;
	GameObject mainCam;
	Vector3 mainCamPos;

	int tutorialCounter = 0;

	LevelValues difficultyController;
	ScoopSprites scoopSprites;
	TutorialController tutorialController;
	GameMenu menuController;

    public Queue<GameObject> storedScoop = new Queue<GameObject>();
    public Queue<GameObject> currentScoop = new Queue<GameObject>();

	public float wooVolume = 1;
	public float failVolume = 1;
	public float flipVolume = 1;

	public enum MistakeType {
		missCone,
		wrongOrder,
	}

	void Awake () {
		instance = gameObject.GetComponent<GameController>();
		difficultyController = LevelValues.instance;
		scoopSprites = GameObject.FindGameObjectWithTag ("DifficultyController").GetComponent<ScoopSprites>();
		if(Application.loadedLevelName=="Scene_Tutorial"){
			tutorialController = GameObject.FindGameObjectWithTag ("TutorialController").GetComponent<TutorialController> ();
			SaveManager.instance.gameSaveData.ChangeSaveData ();
		}
		menuController = GameObject.FindGameObjectWithTag ("GameMenu").GetComponent<GameMenu>();
		mainCam = GameObject.FindGameObjectWithTag ("MainCamera");
		mainCamPos = mainCam.transform.position;
	}

	void OnEnable () {
		EventManager.GamePaused += Pause;
		EventManager.GameUnPaused += UnPause;
	}

	void OnDisable () {
		EventManager.GamePaused -= Pause;
		EventManager.GameUnPaused -= UnPause;
		moneyEarned += score * difficultyController.GetScoopPrice (currentDay);
		moneyEarned = 0;
	}

	void Start () {
		AudioManager.instance.PlayGameMusic ();
		moneyEarned = 0;
		score = baseScore = 0;
		customerAnger = 0.0f;
		highestStreak = streakCounter = 0;
		streakThreshold = 1;

		currentScoopIndicator.SetActive(false);

		//creates scoop pool
		for (int i = 0; i<scoopPool.Length;++i) {
			ResetTo (scoopPool [i], Direction.stored, 0);
            storedScoop.Enqueue(scoopPool[i]);
		}

		for (int j =1; j<conePool.Length;++j) {
			conePool[j].transform.position = ScoopPositions.instance.conePosOut[j];
		}

	    //Checks if the game is a Tutorial or continued game
		if(Application.loadedLevelName!="Scene_Tutorial"){
			//Load new game
			currentDay = SaveManager.instance.gameSaveData.lastWeek*5;
			EventManager.TriggerIceCreamServed (new EventData (0, difficultyController.GetScoopGoal (currentDay), 1));
			EventManager.TriggerDayAdvance (new EventData (currentDay+1, 0, 0));
			if (currentDay == 0) {
				masterFlickerStart = true;
			}
		} else {
			//New Tutorial game
			currentDay = 0;
			EventManager.TriggerIceCreamServed (new EventData (0, 16, 1));
		}
	}

	void LateStart () {
		if (Application.loadedLevelName != "Scene_Tutorial") {
			CreateWave (false, false, false);
		} else {
			WaveManager.waveController.CreateTutorialWave (tutorialCounter);
			tutorialController.TutorialChange (tutorialCounter);
			StartCoroutine (CallNewBubbles());
		}

		if (System.DateTime.Now.DayOfWeek == System.DayOfWeek.Sunday && System.DateTime.Now.Hour >= 6 && System.DateTime.Now.Hour <= 11 && SaveManager.instance.gameSaveData.achievements[1] != 1) {
			SaveManager.instance.SaveAchievements (1);
			GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_SUNDAY_SESSIONS");
		}
		Time.timeScale = 1;
	}
	
	void Update () {
		if (isPlaying) {
			if (!lateStartStarted) {
				LateStart ();
				lateStartStarted = true;
			}

			ControlCheck ();
			GameUpdate ();

			if (secondChanceAsked && secondChanceTimer <= 2.0f) {
				secondChanceTimer += Time.deltaTime;
			}
		}
	}

	void GameUpdate () {
		if (!isGameOver) {

			if(WaveManager.waveController.incomingScoops.Count>0){
				nextScoopTimer += Time.deltaTime;
				if (nextScoopTimer >= difficultyController.GetNextScoopThreshold(currentDay)) {
					if (WaveManager.waveController.incomingScoops.Count>0) {
						PlaceScoop ((Flavor)WaveManager.waveController.incomingScoops.Peek());
					}
					nextScoopTimer = 0;
				}
			}

			if(trend) trendTimer -= Time.deltaTime;
			if(rushHour){
				rushHourTimer-=Time.deltaTime;
				if(rushHourTimer<=0){
					RushHourEnd();
				}
			}

			AngerUpdate();
		}
	}

	void AngerUpdate () {

		if (Application.loadedLevelName != "Scene_Tutorial") {
			if (gameStarted) {
				customerAnger += difficultyController.GetAngerRate (currentDay) / 6.4f/ difficultyController.GetTimeToSlide(currentDay) * Time.deltaTime;
			}
		} else if (tutorialCounter==4) {
			tutorialCounter++;
			satisfactionPool = 0;
			customerAnger = 0;
			angerPool = 1;
			tutorialController.TutorialChange (tutorialCounter);
			Time.timeScale = 0.3f;
		} else if (tutorialCounter==5) {
			if(customerAnger>=1){
				EventManager.TriggerScoopStreak(new EventData(-10));
				menuController.timerSkull.SetActive(true);
				iTween.PunchScale(menuController.timerSkull, iTween.Hash("amount", Vector3.one*1.2f, "time", 0.5f, "ignoretimescale", true));
				isGameOver = true;
				tutorialCounter += 3;
				tutorialController.TutorialChange (tutorialCounter);
				Time.timeScale = 1;
				if (tutorialContinueCanvas != null) {
					tutorialContinueCanvas.SetActive(true);
				}
			}
		} else if (tutorialCounter==6) {
			if (customerAnger <= 0.2f && currentScoop.Count<1) {
				isGameOver = true;
				tutorialCounter += 2;
				tutorialController.TutorialChange (tutorialCounter);
				if (tutorialContinueCanvas != null) {
					tutorialContinueCanvas.SetActive(true);
				}
			}
		}

		if (satisfactionPool > 1) {
			satisfactionPool = 1;
		}

		if (Application.loadedLevelName == "Scene_Tutorial") {
			if(angerPool > 0){
                angerPool-= Time.deltaTime*1f;
				customerAnger+= Time.deltaTime*1f;
			}
		}
		
		if (satisfactionPool > 0 && customerAnger > 0) {
            satisfactionPool -= Time.deltaTime*1.5f;
            customerAnger -= Time.deltaTime*1.5f;
		} else if(satisfactionPool>0) {
			satisfactionPool = 0;
		}

        if (customerAnger >= 1)
        {
			EventManager.TriggerScoopStreak(new EventData(-10));
			menuController.timerSkull.SetActive(true);
			iTween.PunchScale(menuController.timerSkull, iTween.Hash("amount", Vector3.one*1.2f, "time", 0.5f, "ignoretimescale", true));
            if (Application.loadedLevelName != "Scene_Tutorial")
            {
                loseAnimation[0].SetActive(true);
                iTween.ShakeScale(loseAnimation[0], iTween.Hash("time", 0.5f, "ignoretimescale", true, "amount", (new Vector3(0, 0.8f, 0))));
                if (!isGameOver)
                {
                    AudioManager.instance.PlayAudioClip(SFXType.crash, volume: failVolume);
                    StartCoroutine(BigLoseAnimation(Direction.down, 0.25f));
                }
				customerAnger = 0.995f;
            }
		} else if (customerAnger<0) {
			customerAnger = 0;
		}
	}
	
	void ControlCheck () {
		if (Input.GetAxis ("Horizontal") <= -0.2f) {
			SwipeTowards(Direction.left);
		}
		
		if (Input.GetAxis ("Horizontal") >= 0.2f) {
			SwipeTowards(Direction.right);
		}

		if (Input.GetAxis ("Vertical") >= 0.2f) {
			SwipeTowards(Direction.up);
		}

		if (Input.GetAxis ("Vertical") <= -0.2f) {
			SwipeTowards(Direction.down);
		}

		if (Input.GetButton ("Jump")) {
			SortThroughScoops (true);
		}
	}


	void Pause (EventData _event) {
		Time.timeScale = 0;
	}

	void UnPause (EventData _event) {
		if (!rushHour) {
			Time.timeScale = 1;
		} else {
			Time.timeScale = 1.3f;
		}
	}

	void AdvanceDay () {
        moneyEarned += score * difficultyController.GetScoopPrice(currentDay);
        score = 0;
		currentDay += 1;
		EventManager.TriggerDayAdvance (new EventData (currentDay+1, 0, 0));
	}

	void AdvanceWeek () {
		gameStarted = false;
        customerAnger = 0;
        AdvanceDay();

		if(currentDay==35) {
			if (SaveManager.instance.gameSaveData.achievements[4] != 1) {
				SaveManager.instance.SaveAchievements (4);
				GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_FINAL_DESTINATION");
			}

			if(masterFlickerStart && SaveManager.instance.gameSaveData.achievements[8] != 1) {
				SaveManager.instance.SaveAchievements (8);
				GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_MASTER_FLICKER");
			}
		}

		if(trend) trendTimer = 0;
		if(rushHour) rushHourTimer = 0;
        EventManager.TriggerWeekAdvance(new EventData(currentDay/5, (int)moneyEarned));
	
		// deltaDNA levelUp event
		if(SaveManager.instance.gameSaveData.furthestDay<currentDay && currentDay<37){

			string levelName = "";
			int thumbLives = 0;

			if(secondChanceAsked) thumbLives = 1;

			if(currentDay<7) levelName = "truck";
			else if(currentDay<12) levelName = "parlor";
			else if(currentDay<17) levelName = "factory";
			else if(currentDay<22) levelName = "city";
			else if(currentDay<27) levelName = "satellite";
			else if(currentDay<32) levelName = "planet";

			string platform = "none";
		#if UNITY_ANDROID
			platform = "ANDROID";
		#endif

		DeltaDNA.EventBuilder levelUp = new DeltaDNA.EventBuilder()
			.AddParam("platform", platform)
			.AddParam("levelUpName", levelName + "unlocked")
			.AddParam("thumbLivesUsed", thumbLives)
			.AddParam("levelUpID", currentDay/5);
		DeltaDNA.DDNA.Instance.RecordEvent("levelUp", levelUp);
		}
	}

	public void GameOver ()
    {
		isPlaying = false;

		if (!SaveManager.instance.gameSaveData.noAds && !SaveManager.instance.forceNoAds) {
			HeyzapHandler.instance.ShowBannerAd ();
			if(Application.loadedLevelName=="Scene_GameMenu"){
				HeyzapHandler.instance.IncreaseAdCounter ();
			}
		}

		if (currentDay%5==4) {
			if(difficultyController.GetScoopGoal (currentDay) - score == 1){
				if(SaveManager.instance.gameSaveData.achievements[6] != 1) {
					SaveManager.instance.SaveAchievements (6);
					GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_MISSED_IT_BY_THAT_MUCH");
				}
			}
		}

        moneyEarned += score*difficultyController.GetScoopPrice(currentDay);

		if (highestStreak < streakCounter) {
			highestStreak = streakCounter;
		}

		if(Application.loadedLevelName!="Scene_Tutorial"){
			SaveManager.instance.CheckFurthestDay (currentDay+1);
		}

		isGameOver = true;
		SaveManager.instance.gameSaveData.gamesPlayed ++;

		SaveManager.instance.SaveGameData ();

		if (SaveManager.instance.gameSaveData.gamesPlayed == 500) {
			GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_500_SCOOPINGS");
		}

		if (SaveManager.instance.gameSaveData.gamesPlayed == 100) {
			GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_100_SCOOPINGS");
		}

		if (SaveManager.instance.gameSaveData.gamesPlayed == 25) {
			GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_25_SCOOPINGS");
		}

		if (moneyEarned >= 2500) {
			if (PlayerPrefs.GetInt("LegendAchievement") != 1) {
				GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_LEGEND");
			}
			if (PlayerPrefs.GetInt("MasterAchievement") != 1) {
				GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_MASTER_SCOOPER");
			}
			if (PlayerPrefs.GetInt("ExpertAchievement") != 1) {
				GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_EXPERT");
			}
			if (PlayerPrefs.GetInt("RookieAchievement") != 1) {
					GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_ROOKIE");
			}
			PlayerPrefs.SetInt("LegendAchievement", 1);
			PlayerPrefs.SetInt ("MasterAchievement", 1);
			PlayerPrefs.SetInt ("ExpertAchievement", 1);
			PlayerPrefs.SetInt ("RookieAchievement", 1);
		} else if (moneyEarned >= 1000) {
			if (PlayerPrefs.GetInt("MasterAchievement") != 1) {
				GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_MASTER_SCOOPER");
			}
			if (PlayerPrefs.GetInt("ExpertAchievement") != 1) {
				GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_EXPERT");
			}
			if (PlayerPrefs.GetInt("RookieAchievement") != 1) {
					GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_ROOKIE");
			}
			PlayerPrefs.SetInt ("MasterAchievement", 1);
			PlayerPrefs.SetInt ("ExpertAchievement", 1);
			PlayerPrefs.SetInt ("RookieAchievement", 1);
		} else if (moneyEarned >= 250) {
			if (PlayerPrefs.GetInt("ExpertAchievement") != 1) {
				GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_EXPERT");
			}
			if (PlayerPrefs.GetInt("RookieAchievement") != 1) {
					GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_ROOKIE");
			}
			PlayerPrefs.SetInt ("ExpertAchievement", 1);
			PlayerPrefs.SetInt ("RookieAchievement", 1);
		} else if (moneyEarned >= 50) {
			if (PlayerPrefs.GetInt("RookieAchievement") != 1) {
				GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_ROOKIE");
			}
			PlayerPrefs.SetInt ("RookieAchievement", 1);
		}

        AudioManager.instance.PlayAudioClip(SFXType.bell);
        EventManager.TriggerGameOver(new EventData ((int)moneyEarned, currentDay+1, _fvalue:difficultyController.GetScoopPrice(currentDay)));
	}

    public void SwipeTowards(Direction _direction)
    {   
		if (tutorialFinger != null) {
			if(!tutorialFinger.activeInHierarchy && !isSwiping && currentScoop.Count>0 && !isGameOver){
				if(!gameStarted) gameStarted = true;
                AudioManager.instance.PlayAudioClip(SFXType.swish);
                StartCoroutine(SwipeTo(_direction));

			}
		} else if(!isSwiping && currentScoop.Count>0 && !isGameOver){
			if(!gameStarted) gameStarted = true;
            AudioManager.instance.PlayAudioClip(SFXType.swish);
            StartCoroutine(SwipeTo(_direction));
		}
    }

    public IEnumerator SwipeTo(Direction _direction) {

        for (int k = 0; k < loseAnimation.Length; k++)
        {
            loseAnimation[k].SetActive(false);
        }

		isSwiping = true;
        if (_direction != Direction.stored && _direction != Direction.center)
        {
            currentScoopIndicator.SetActive(false);
			if(coneReady[(int)_direction]){

                currentScoop.Peek().transform.SetParent(conePool[(int)_direction].transform);
                if (currentScoop.Peek().transform.GetChild(1) != null)
                {
                    currentScoop.Peek().transform.GetChild(1).gameObject.SetActive(true);
                }

                iTween.RotateTo(currentScoop.Peek(), iTween.Hash("rotation", ScoopPositions.instance.scoopEuler[(int)_direction].value[scoopSpot[(int)_direction].scoop.Count], "time", difficultyController.GetTimeToSlide(currentDay)/10.0f, "easeType", iTween.EaseType.linear));
                iTween.MoveTo(currentScoop.Peek(), iTween.Hash("position", ScoopPositions.instance.scoopPosition[(int)_direction].value[scoopSpot[(int)_direction].scoop.Count], "time", difficultyController.GetTimeToSlide(currentDay), "easeType", iTween.EaseType.spring));

                bool isTrendScoop = false;
                if (currentScoop.Peek().GetComponent<Scoop>().flavor == Flavor.trendy)
                {
                    isTrendScoop = true;
                }

				MoveToQueue(currentScoop, _direction, scoopSpot[(int)_direction].scoop);
				
				if (currentScoop.Count > 0) {
                    currentScoop.Peek().transform.SetParent(loneCurrentScoop);
				}

				yield return new WaitForSeconds (difficultyController.GetTimeToSlide(currentDay)/2.0f);

                if (isTrendScoop)
                {
                    AudioManager.instance.PlayAudioClip(SFXType.powerTrendy);
                }
                else
                {
                    AudioManager.instance.PlayAudioClip(SFXType.splat);
                }
				yield return new WaitForSeconds (difficultyController.GetTimeToSlide(currentDay)/2.0f);
				conePool[(int)_direction].transform.GetChild(conePool[(int)_direction].transform.childCount-1).transform.GetChild(0).gameObject.SetActive(false);
				coneReady[(int)_direction] = false;
				StartCoroutine(CheckMatch (_direction));

			} else {

				iTween.RotateTo(currentScoop.Peek(), iTween.Hash("rotation", ScoopPositions.instance.scoopEuler[(int)_direction].value[0], "time", difficultyController.GetTimeToSlide(currentDay)/10.0f, "easeType", iTween.EaseType.linear));
				iTween.MoveTo(currentScoop.Peek(), iTween.Hash("position", ScoopPositions.instance.scoopPosition[(int)_direction].value[ScoopPositions.instance.scoopPosition[(int)_direction].value.Length - 1], "time", difficultyController.GetTimeToSlide(currentDay), "easeType", iTween.EaseType.spring));

				yield return new WaitForSeconds (difficultyController.GetTimeToSlide(currentDay));
				Mistake (MistakeType.missCone, _direction);

                WaveManager.waveController.incomingScoops.Enqueue((int)currentScoop.Peek().GetComponent<Scoop>().flavor);

                currentScoop.Peek().transform.GetChild(1).gameObject.SetActive(false);
				yield return new WaitForSeconds (0.01f);
                currentScoop.Peek().transform.rotation = Quaternion.Euler(ScoopPositions.instance.scoopEuler[(int)Direction.stored].value[0]);
                currentScoop.Peek().transform.position = ScoopPositions.instance.scoopPosition[(int)Direction.stored].value[0];
                currentScoop.Peek().transform.GetChild(1).gameObject.SetActive(true);
                storedScoop.Enqueue(currentScoop.Peek());
                currentScoop.Dequeue();
				if (currentScoop.Count > 0) {
                    currentScoop.Peek().transform.SetParent(loneCurrentScoop);
				}

				coneParticles[(int)_direction].startColor = new Color (0.9f, 0f, 0f, 0.85f);
				coneParticles[(int)_direction].Play ();
				yield return new WaitForSeconds (0.5f-difficultyController.GetTimeToSlide(currentDay));
				coneParticles[(int)_direction].startColor = new Color (0.3f, 0f, 0f, 0.85f);
			}
			StartCoroutine (ReorganizeCurrentScoops());
		}
		isSwiping = false;
	}

	public void PlaceScoop (Flavor _flavor) {

		if (currentScoop.Count <5 ) {
			WaveManager.waveController.incomingScoops.Dequeue();
            AudioManager.instance.PlayAudioClip(SFXType.swish, 0.5f);

			if(storedScoop.Peek().transform.childCount > 1) {
                gelatoTrails.ResetParent(storedScoop.Peek().GetComponent<Scoop>().flavor, storedScoop.Peek().transform.GetChild(1).gameObject);
			}

            storedScoop.Peek().GetComponent<Scoop>().flavor = _flavor;
            if ((int)_flavor < 100)
            {
                storedScoop.Peek().GetComponent<Image>().sprite = scoopSprites.scoopFlavors[(int)_flavor];
            }
            else
            {
                storedScoop.Peek().GetComponent<Image>().sprite = scoopSprites.scoopPowerUps[(int)_flavor - 100];
                if (_flavor == Flavor.trendy)
                {
                    if (!trend)
                    {
                        storedScoop.Peek().transform.GetChild(0).gameObject.SetActive(true);
                        storedScoop.Peek().transform.GetChild(0).GetComponent<ParticleSystem>().startColor = powerUpParticleColors[1];
                    }
                }
                else
                {
                    storedScoop.Peek().transform.GetChild(0).gameObject.SetActive(true);
                    storedScoop.Peek().transform.GetChild(0).GetComponent<ParticleSystem>().startColor = powerUpParticleColors[(int)_flavor - 100];
                }
            }

            //FIXES RENDER ORDER WITH GELATO TRAIL
            gelatoTrails.GetNext(_flavor).transform.SetParent(storedScoop.Peek().transform, worldPositionStays: false);
            gelatoTrails.GetCurrent(_flavor).transform.localPosition = new Vector3(0, 0, 0);

            storedScoop.Peek().transform.SetParent(currentScoopParent.transform);
            storedScoop.Peek().transform.SetSiblingIndex(0);
            iTween.RotateTo(storedScoop.Peek().gameObject, iTween.Hash("rotation", ScoopPositions.instance.scoopEuler[0].value[currentScoop.Count], "time", difficultyController.GetTimeToSlide(currentDay) / 10.0f, "easeType", iTween.EaseType.linear));
            iTween.MoveTo(storedScoop.Peek().gameObject, iTween.Hash("position", ScoopPositions.instance.scoopPosition[0].value[currentScoop.Count], "time", difficultyController.GetTimeToSlide(currentDay), "easeType", iTween.EaseType.spring));
            if (storedScoop.Peek().transform.childCount >= 2)
            {
                storedScoop.Peek().transform.GetChild(1).gameObject.SetActive(false);
			}
			if(rushHour || trend || customerAnger >= 0.85f)	Vibration.Vibrate(24);
			MoveToQueue(storedScoop, Direction.center, currentScoop);
			if(currentScoop.Count==1){
				currentScoopIndicator.SetActive(true);
			}
            currentScoop.Peek().transform.SetParent(loneCurrentScoop);
		}
	}

	public void ResetTo (GameObject _obj, Direction _direction, int _index) {
        _obj.transform.position = ScoopPositions.instance.scoopPosition[(int)_direction].value[_index];
        _obj.transform.rotation = Quaternion.Euler(ScoopPositions.instance.scoopEuler[(int)_direction].value[_index]);
	}

    void MoveToQueue(Queue<GameObject> _from, Direction _direction, Queue<GameObject> _to)
    {
	    _to.Enqueue(_from.Peek());
	    _from.Dequeue();
	}

	void MoveToQueue(Queue<GameObject> _from, Direction _direction, Queue<int> _to) {
		_to.Enqueue((int)_from.Peek().GetComponent<Scoop>().flavor);
		_from.Dequeue ();
	}

    IEnumerator ReorganizeCurrentScoops()
    {
		if (currentScoop.Count>0) {
			currentScoopIndicator.SetActive(false);
			isSorting = true;
			int i = 0;
            currentScoop.Peek().transform.SetParent(currentScoopParent.transform);
            currentScoop.Peek().transform.SetSiblingIndex(0);
            foreach (GameObject scoop in currentScoop)
            {
                          iTween.RotateTo(scoop, iTween.Hash("rotation", ScoopPositions.instance.scoopEuler[0].value[i], "time", difficultyController.GetTimeToSlide(currentDay) / 10.0f, "easeType", iTween.EaseType.linear));
                iTween.MoveTo(scoop, iTween.Hash("position", ScoopPositions.instance.scoopPosition[0].value[i], "time", difficultyController.GetTimeToSlide(currentDay), "easeType", iTween.EaseType.spring));
                scoop.transform.SetSiblingIndex(currentScoop.Count-i);
                i += 1;
            }

            currentScoop.Peek().transform.SetParent(loneCurrentScoop);

			yield return new WaitForSeconds (difficultyController.GetTimeToSlide(currentDay));
			if (currentScoop.Count>0){
				currentScoopIndicator.SetActive(true);
			}
			isSorting = false;
		}
	}

	public void SortThroughScoops (bool _removeHand = false) {
        if (!isSorting && !isSwiping && currentScoop.Count > 1)
        {
			if (_removeHand) {
				EventManager.TriggerSwipeTap(new EventData());
			}

            AudioManager.instance.PlayAudioClip(SFXType.flip, volume: flipVolume);
            
            currentScoop.Enqueue(currentScoop.Peek());
            currentScoop.Peek().transform.SetParent(null);
            currentScoop.Peek().transform.SetParent(currentScoopParent.transform);
            currentScoop.Peek().transform.SetSiblingIndex(0);

            currentScoop.Dequeue();

            StartCoroutine(ReorganizeCurrentScoops());
		}
	}

	public void ResetScoopChildren (GameObject _obj, Direction _direction) {
		scoopSpot[(int)_direction].scoop.Clear ();
		int i = 1;
		while (i < _obj.transform.childCount) {
            storedScoop.Enqueue(_obj.transform.GetChild(i).gameObject);
			_obj.transform.GetChild(i).GetChild(1).gameObject.SetActive(false);
			_obj.transform.GetChild(i).GetChild(0).gameObject.SetActive(false);
            _obj.transform.GetChild(i).transform.rotation = Quaternion.Euler(ScoopPositions.instance.scoopEuler[(int)Direction.stored].value[0]);
            _obj.transform.GetChild(i).transform.position = ScoopPositions.instance.scoopPosition[(int)Direction.stored].value[0];
            _obj.transform.GetChild(i).transform.SetParent(storedScoopParent.transform);
		}
	}

	IEnumerator CheckMatch (Direction _direction) {
		Queue<int> soCurrent = new Queue<int> ();
		
		foreach (int so in scoopSpot[(int)_direction].scoop) {
			soCurrent.Enqueue (so);
		}
		
		Queue<int> _soWave = new Queue<int> ();
		
		foreach (int so in WaveManager.waveController.wave[(int)_direction].scoop){
            _soWave.Enqueue(so);
        }


        bool isTrendyScoop = false;
        bool isGoldenScoop = false;
        bool isRushScoop = false;

        while (soCurrent.Count>0 ) {
			if (soCurrent.Peek() == (int)Flavor.rush) {
				isRushScoop = true;
			}
			if (soCurrent.Peek() == (int)Flavor.trendy) {
				isTrendyScoop = true;
			}
			if (soCurrent.Peek() == (int)Flavor.golden) {
				isGoldenScoop = true;
			}
			if (soCurrent.Peek() != _soWave.Peek() && WaveManager.waveController.wave[(int)_direction].scoop.Count > 0) {
				coneParticles[(int)_direction].startColor = new Color (0.9f, 0f, 0f, 0.85f);
				coneParticles[(int)_direction].Play ();
				if(Application.loadedLevelName!="Scene_Tutorial"){
					iTween.MoveTo(conePool[(int)_direction], iTween.Hash("position", ScoopPositions.instance.conePosOut[(int)_direction], "time", difficultyController.GetTimeToSlide(currentDay), "delay", 0.6f));
                    iTween.MoveTo(conePool[(int)_direction], iTween.Hash("position", ScoopPositions.instance.conePosIn[(int)_direction], "delay", 0.6f+difficultyController.GetTimeToSlide(currentDay), "time", difficultyController.GetTimeToSlide(currentDay)));
                    Mistake (MistakeType.wrongOrder, _direction);
                    yield return new WaitForSeconds(0.6f+difficultyController.GetTimeToSlide(currentDay));
				} else {
					iTween.MoveTo(conePool[(int)_direction], iTween.Hash("position", ScoopPositions.instance.conePosOut[(int)_direction], "time", difficultyController.GetTimeToSlide(currentDay)));
                    iTween.MoveTo(conePool[(int)_direction], iTween.Hash("position", ScoopPositions.instance.conePosIn[(int)_direction], "delay", difficultyController.GetTimeToSlide(currentDay), "time", difficultyController.GetTimeToSlide(currentDay)));
                    yield return new WaitForSeconds(difficultyController.GetTimeToSlide(currentDay));
				}
				for(int f=1; f<conePool[(int)_direction].transform.childCount; ++f) {
                    WaveManager.waveController.incomingScoops.Enqueue((int)conePool[(int)_direction].transform.GetChild(f).GetComponent<Scoop>().flavor);
				}
				//reset the whole cone
				ResetScoopChildren (conePool[(int)_direction], _direction);
				coneReady[(int)_direction] = true;
				yield return new WaitForSeconds(0.5f-difficultyController.GetTimeToSlide(currentDay));
				coneParticles[(int)_direction].startColor = new Color(0.3f, 0f, 0f, 0.85f);
				yield break;
			} else {
				soCurrent.Dequeue ();
				_soWave.Dequeue ();
			}
		}
		if (scoopSpot [(int)_direction].scoop.Count == WaveManager.waveController.wave [(int)_direction].scoop.Count) {
			if(isRushScoop){
				rushHour = true;
				rushHourTimer = 12;
				RushHourStart();
			}
			if(isTrendyScoop){
				if(trendTimer < 0 && trend){
					isTrendyScoop = false;
				} else {
					trend = true;
					if(trendTimer<=0){
						trendAchievementCounter++;
						if(trendAchievementCounter == 3 && SaveManager.instance.gameSaveData.achievements[3] != 1) {
							SaveManager.instance.SaveAchievements (3);
							GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_TRENDSETTER");
						}
						trendTimer = 8.8f;
					}
				}
			}
			iTween.MoveTo(conePool[(int)_direction], iTween.Hash("position", ScoopPositions.instance.conePosOut[(int)_direction], "time", difficultyController.GetTimeToSlide(currentDay)));
			coneParticles[(int)_direction].Play ();
			coneParticles[(int)_direction].startColor = new Color (205/255f, 166/255f, 0, 0.85f);
			MatchComplete (_direction, scoopSpot [(int)_direction].scoop.Count, isRushScoop, isTrendyScoop, isGoldenScoop);
			yield return new WaitForSeconds(difficultyController.GetTimeToSlide(currentDay));
			yield return new WaitForSeconds(difficultyController.GetTimeToSlide(currentDay) * 0.5f);
			AfterMatchComplete (_direction);
			coneParticles [(int)_direction].startColor = new Color (1, 1, 1, 0.65f);
		} else {
			coneReady[(int)_direction] = true;
		}
	}

	public void MatchComplete (Direction _direction, int _numScoop, bool _isRush = false, bool _isTrendy = false, bool _isGolden = false) {
        
        float _scoopValue = 1;

		if (rushHour || _isRush) {
			_scoopValue *= 2;
		}
		if (_isGolden) {
			AudioManager.instance.PlayAudioClip(SFXType.powerGolden);
			_scoopValue *= 5;
			Vibration.Vibrate(30);
			if(rushHour && SaveManager.instance.gameSaveData.achievements[7] != 1) {
				SaveManager.instance.SaveAchievements (7);
				GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_DIPPED_IN_GOLD");
			}
			if (!goldenParticles.isPlaying) {
				goldenParticles.Play();
			}
		}
		if (_isTrendy && !trend) {
			AudioManager.instance.PlayAudioClip(SFXType.powerTrendy);
		}
		
		_scoopValue *= scoopSpot[(int)_direction].scoop.Count;

		score += (int)_scoopValue;

        baseScore += WaveManager.waveController.wave[(int)_direction].scoop.Count;

		if (Application.loadedLevelName!="Scene_Tutorial") {
			if (score >= difficultyController.GetScoopGoal(currentDay)) {

				if (currentDay == 0 || (currentDay+1) % 5 != 0) {
					AdvanceDay();
				} else {
					AdvanceWeek();
                    AudioManager.instance.PlayAudioClip(SFXType.woo);
				}

                AudioManager.instance.PlayAudioClip(SFXType.bell);
			}
		}

		streakCounter += WaveManager.waveController.wave [(int)_direction].scoop.Count;
		if (streakCounter > streakThreshold * 25) {
			AudioManager.instance.PlayAudioClip(SFXType.woo);

            EventManager.TriggerScoopStreak(new EventData((streakCounter/25)*25));
			streakThreshold += 1;
        }
		else if(streakCounter >= 266 && SaveManager.instance.gameSaveData.achievements[2] != 1){
			GoogleServicesManager.instance.GSUnlockAchievement("ACHIEVEMENT_ID_STREAKER");
			SaveManager.instance.SaveAchievements (2);
		}

		int _soNum = WaveManager.waveController.wave [(int)_direction].scoop.Count;
        float _rushValue = 1;
        float _goldenValue = 1;

        if (rushHour){
            _rushValue = 1.3f;
        }

        if (_isGolden){
            _goldenValue = 1.45f;
        }

        switch (_soNum) {
			case 1:
                satisfactionPool += 0.08f * _rushValue * _goldenValue;
				break;
			case 2:
                satisfactionPool += 0.12f * _rushValue * _goldenValue;
				break;
			case 3:
                satisfactionPool += 0.18f * _rushValue * _goldenValue;
				break;
		}
		if (Application.loadedLevelName != "Scene_Tutorial") {
			EventManager.TriggerIceCreamServed (new EventData (score, _fvalue: difficultyController.GetScoopPrice(currentDay) * _scoopValue, _valuethree: (int)_direction));
		} else {
			EventManager.TriggerIceCreamServed (new EventData (score, _fvalue: difficultyController.GetScoopPrice(currentDay) * _scoopValue, _valuethree: (int)_direction));
		}
	}

	public void AfterMatchComplete (Direction _direction) {
		ResetScoopChildren (conePool[(int)_direction], _direction);
		if (!coneReady [1] && !coneReady [2] && !coneReady [3] && !coneReady [4]) {
			if(Application.loadedLevelName!="Scene_Tutorial"){
				if (trend && trendTimer > 0){
					CreateTrendWave();
                } else if (rushHour) {
					trend = false;
					CreateWave(rush: false, trendy: LevelValues.instance.GetActivePowerUps(currentDay+7)[1], golden: LevelValues.instance.GetActivePowerUps(currentDay)[2]);
                } else {
					trend = false;
					CreateWave (rush: LevelValues.instance.GetActivePowerUps (currentDay) [0], trendy: LevelValues.instance.GetActivePowerUps (currentDay) [1], golden: LevelValues.instance.GetActivePowerUps (currentDay) [2]);
				}
			} else {
				if (tutorialCounter < 4) {
					tutorialCounter += 1;
					tutorialController.TutorialChange(tutorialCounter);
				}
				if (tutorialCounter < 4) {
					WaveManager.waveController.CreateTutorialWave (tutorialCounter);
					StartCoroutine (CallNewBubbles());
				}
			}
		}
	}

	public void Mistake (MistakeType _type, Direction _direction) {
		if (highestStreak < streakCounter) {
			highestStreak = streakCounter;
		}
		
		streakCounter = 0;
		streakThreshold = 1;
		if (Application.loadedLevelName != "Scene_Tutorial") {
			if (secondChanceAsked == false) {
				if (!isGameOver) {
                    AudioManager.instance.PlayAudioClip(SFXType.crash, volume: failVolume);
					StartCoroutine (BigLoseAnimation(_direction, 0.25f));
					if (_type == MistakeType.wrongOrder) {
						EventManager.TriggerScoopStreak(new EventData(-20));
					} else if (_type == MistakeType.missCone) {
                        EventManager.TriggerScoopStreak(new EventData(-30));
					}
				}
			} else {
				if (secondChanceTimer > 1.5f) {
					if (!isGameOver) {
                        AudioManager.instance.PlayAudioClip(SFXType.crash, volume: failVolume);
						StartCoroutine (BigLoseAnimation(_direction, 0.25f));
					}
				}
			}
		}

		iTween.ShakePosition (mainCam, iTween.Hash ("amount", Vector3.one*0.4f, "time", difficultyController.GetTimeToSlide(currentDay), "ignoretimescale", true));
		iTween.MoveTo (mainCam, iTween.Hash("position", mainCamPos, "delay", difficultyController.GetTimeToSlide(currentDay), "time", difficultyController.GetTimeToSlide(currentDay), "ignoretimescale", true));
		Vibration.Vibrate (60);
		loseAnimation [(int)_direction - 1].SetActive (true);
		if (_direction == Direction.left || _direction == Direction.right) {
			iTween.ShakeScale (loseAnimation [(int)_direction - 1], iTween.Hash ("time", 0.5f, "ignoretimescale", true, "amount", (new Vector3 (0.8f, 0, 0))));
		} else {
			iTween.ShakeScale (loseAnimation [(int)_direction - 1], iTween.Hash ("time", 0.5f, "ignoretimescale", true, "amount", (new Vector3 (0, 0.8f, 0))));
		}
		EventManager.TriggerMistakeServed (new EventData ());
    }

	IEnumerator BigLoseAnimation (Direction _direction, float _delay) {
		gameStarted = false;
		streakCounter = 0;
		Time.timeScale = 0;
		yield return StartCoroutine (ThoughtBubbleAnimation.WaitForRealSeconds (_delay));
        bigLose [(int)_direction - 1].SetActive(true);
        Vector3 bigLoseStart = bigLose[(int)_direction - 1].transform.GetChild(0).localPosition;
        switch (_direction) {
            case Direction.up:
                iTween.MoveTo(bigLose[(int)_direction - 1].transform.GetChild(0).gameObject, iTween.Hash("position", new Vector3(1.98f, -1.93f, 0), "time", 0.5f, "easeType", iTween.EaseType.spring, "ignoretimescale", true));
				break;
			case Direction.down:
                iTween.MoveTo(bigLose[(int)_direction - 1].transform.GetChild(0).gameObject, iTween.Hash("position", new Vector3(-2.03f, -3.01f, 0), "time", 0.5f, "easeType", iTween.EaseType.spring, "ignoretimescale", true));
				break;
			case Direction.left:
                iTween.MoveTo(bigLose[(int)_direction - 1].transform.GetChild(0).gameObject, iTween.Hash("position", new Vector3(1f, -2.16f, 0), "time", 0.5f, "easeType", iTween.EaseType.spring, "ignoretimescale", true));
				break;
			case Direction.right:
                iTween.MoveTo(bigLose[(int)_direction - 1].transform.GetChild(0).gameObject, iTween.Hash("position", new Vector3(-0.65f, -1.93f, 0), "time", 0.5f, "easeType", iTween.EaseType.spring, "ignoretimescale", true));
				break;
		}
		yield return StartCoroutine (ThoughtBubbleAnimation.WaitForRealSeconds (0.15f));
        AudioManager.instance.PlayAudioClip(SFXType.fail);
		yield return StartCoroutine (ThoughtBubbleAnimation.WaitForRealSeconds (1));

		if (secondChanceAsked || baseScore < 1) {
            EventManager.TriggerSecondChance(new EventData(1));
		} else {
            EventManager.TriggerSecondChance(new EventData(0));
            secondChanceAsked = true;
            bigLose[(int)_direction - 1].transform.GetChild(0).localPosition = bigLoseStart;
			bigLose [(int)_direction - 1].SetActive (false);
			for (int i = 0; i < loseAnimation.Length; ++i) {
				loseAnimation[i].SetActive (false);
			}
		}
    }

	public void RushHourStart () {
        rushParticles.Play();
        AudioManager.instance.CrossFade(BGMType.rush);
        rushHour = true;
		baseScore += 15;
		Time.timeScale = 1.3f;
        EventManager.TriggerRushHourStart(new EventData());
    }

	public void RushHourEnd () {
        rushParticles.Stop();
        if (!trend)
        {
            AudioManager.instance.CrossFade(BGMType.play);
        }
        rushHour = false;
		baseScore -= 15;
		if (Time.timeScale!=0) Time.timeScale = 1;
        EventManager.TriggerRushHourEnd(new EventData());
    }

	public void CreateWave (bool rush = false, bool trendy = false, bool golden = false) {
		if (trendParticles.isPlaying) {
			if(!rush) AudioManager.instance.CrossFade(BGMType.play);
			trendParticles.Stop ();
		}
		if (difficultyController.GetScoopGoal (currentDay) - score < difficultyController.GetMinQueue (currentDay)) {
			WaveManager.waveController.CreateWave (difficultyController.GetScoopGoal (currentDay) - score, difficultyController.GetScoopGoal (currentDay) - score, difficultyController.GetMaxFlavors (currentDay), difficultyController.GetMaxScoop (currentDay), rush, trendy, golden, false);
		} else if (difficultyController.GetScoopGoal (currentDay) - score + 1 < difficultyController.GetMaxQueue (currentDay)) {
			WaveManager.waveController.CreateWave (difficultyController.GetScoopGoal (currentDay) - score + 1, difficultyController.GetScoopGoal (currentDay) - score + 1, difficultyController.GetMaxFlavors (currentDay), difficultyController.GetMaxScoop (currentDay), rush, trendy, golden, false);
		} else if (rushHour) {
			WaveManager.waveController.CreateWave (difficultyController.GetMaxQueue (currentDay+7), difficultyController.GetMinQueue (currentDay+7), difficultyController.GetMaxFlavors (currentDay+7), difficultyController.GetMaxScoop (currentDay+7), rush, trendy, golden, false);
		} else {
			WaveManager.waveController.CreateWave (difficultyController.GetMaxQueue (currentDay), difficultyController.GetMinQueue (currentDay), difficultyController.GetMaxFlavors (currentDay), difficultyController.GetMaxScoop (currentDay), rush, trendy, golden, false);
		}
		StartCoroutine (CallNewBubbles());
    }

	public void CreateTrendWave () {
		if(!trendParticles.isPlaying){
			AudioManager.instance.CrossFade(BGMType.rush);
			trendParticles.Play ();
		}
		if (difficultyController.GetScoopGoal(currentDay) - score < difficultyController.GetMinQueue(currentDay)) {
			WaveManager.waveController.CreateTrendWave (difficultyController.GetScoopGoal(currentDay)-score, difficultyController.GetScoopGoal(currentDay)-score, difficultyController.GetMaxScoop(currentDay+7));
		} else if ( (difficultyController.GetScoopGoal(currentDay)-score) < 5){
			WaveManager.waveController.CreateTrendWave (difficultyController.GetScoopGoal(currentDay)-score+1, difficultyController.GetScoopGoal(currentDay)-score+1, difficultyController.GetMaxScoop(currentDay));
		} else {
			WaveManager.waveController.CreateTrendWave (difficultyController.GetMaxQueue(currentDay+7), difficultyController.GetMinQueue(currentDay+7), difficultyController.GetMaxScoop(currentDay));
		}
		StartCoroutine (CallNewBubbles());
    }

	IEnumerator CallNewBubbles () {
		for (int i = 1; i < WaveManager.waveController.wave.Length; ++i) {
			coneReady[i] = false;
			if(WaveManager.waveController.wave[i].scoop.Count>0){
				yield return new WaitForSeconds(difficultyController.GetTimeToSlide(currentDay));
				coneReady[i] = true;
				conePool[i].GetComponent<Image>().sprite = coneVariant[Random.Range(0, coneVariant.Length)];
				conePool[i].transform.GetChild(0).GetComponent<Image>().sprite = wristVariant[Random.Range(0, wristVariant.Length)];
                iTween.MoveTo(conePool[i], iTween.Hash("position", ScoopPositions.instance.conePosIn[i], "delay", difficultyController.GetTimeToSlide(currentDay), "time", difficultyController.GetTimeToSlide(currentDay)));
                yield return new WaitForSeconds(difficultyController.GetTimeToSlide(currentDay));


                EventManager.TriggerNewOrderBubble(new EventData(i, _queue: WaveManager.waveController.wave[i].scoop, _image: conePool[i].GetComponent<Image>().sprite));
			}
		}
	}

	public void ResetButton () {
        Application.LoadLevel(Application.loadedLevel);
	}
}
