/*
 * Runs the in-game HUD and its overlay screens. EventManager events update money, day progress,
 * the anger timer, order bubbles, the calendar and status text, and they open the pause,
 * end-of-week, second-chance and game-over screens. Handlers set currentState, which BackButton
 * reads. End-of-week and the high-score game-over sequence set Time.timeScale to 0, so those
 * animations use ignoretimescale tweens and real-time waits. Ad results arrive as events, and
 * GameController.isGameOver routes each one to either the end-of-game reward or the revive flow;
 * each flow has a 5-second real-time timeout.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DeltaDNA;

/// <summary>
/// Overrides BackButton from the base menu. OnEnable, OnDisable, Start and Update each call the
/// base version before doing their own work, so base setup always runs first.
/// </summary>
public class GameMenu : GenericMenu
{
    /* --------------------- Game Menu --------------------- */

    private enum GameMenuState
    {
        /// <summary>
        /// BackButton switches on these states. Receipt has no branch there, so the back key does
        /// nothing while it is set.
        /// </summary>
        Game,
        Pause,
        Receipt,
        Over,
        EndWeek
    }

    //the different states of the menu
    //updated in backbutton
    private GameMenuState currentState;

    /* --------------------- Pause --------------------- */

    //a pause obj reference
    [Header("Pause References")]
    public GameObject pauseGroup;
    //whether the pause menu is showing
    private bool isPauseActive = false;

    /* --------------------- Background --------------------- */

    //a background image reference for swapping sprites
    [Header("Background References")]
    public Image backgroundImage;
    //a array of sprites to swap the background image to be
    public Sprite[] backgroundSprites;

    /* --------------------- End of Week --------------------- */

    //a end of week group object
    [Header("End of Week References")]
    public GameObject endWeekGroup;
    //the end of week group text object
    public Text endWeekText;
    //end of week money earned text object
    public Text endOfWeekMoneyEarnedText;
    //end of week best money text object
    public Text endOfWeekBestMoneyText;
    //a list of calendar buttons to show or hide
    public GameObject[] calendarButtons;

    /* --------------------- Game Over --------------------- */

    //a game over refernence
    [Header("GameOver References")]
    public GameObject gameOverGroup;
    //a game over sign obj references
    public GameObject gameOverSign;
    /// <summary>
    /// Local position the game-over sign springs to in ShowGameOverMenu.
    /// </summary>
    protected Vector3 gameOverSignPosition = new Vector3(0, 781, 0);
    //a game over mascot group obj reference
    public GameObject gameOverMascotGroup;
    /// <summary>
    /// Base local position for the mascot group. ShowGameOverMenu places it 55 units lower when ads
    /// are off, or 40 units higher otherwise.
    /// </summary>
    protected Vector3 gameOverMascotGroupPosition = new Vector3(-10, -520 + 13, 0);
    //a game over mascot group obj reference
    public GameObject gameOverMascotBubbleGroup;
    //a game over mascot thought bubble text obj reference
    public Text gameOverThoughtBubbleText;
    //a tap finger indicator
    public Image gameOverTapFingerImage;
    //a list of message for the thought bubble on the game over
    public string[] defaultThoughtBubbleResponses;
    //the tyep of bubble thats showing
    private enum BubbleMode
    {
        /// <summary>
        /// Starting value of currentBubbleMode. OnGameOver never selects it, and it is the only
        /// mode that draws a random line from defaultThoughtBubbleResponses.
        /// </summary>
        None,
        Share,
        Rate,
        RemoveAds
    };
    //updated in game over menu
    private BubbleMode currentBubbleMode;
    //game over money earned text obj reference
    public Text gameOverMoneyEarnedText;
    //game over best money text obj reference
    public Text gameOverBestMoneyText;

    /* --------------------- High Score --------------------- */

    //a high score mask to slide up or down
    [Header("High Score References")]
    public RectTransform highScoreMask;
    /// <summary>
    /// Shown for two real seconds at the peak of the high-score sequence, then hidden again.
    /// </summary>
    public GameObject actionLines;
    /// <summary>
    /// Time.timeScale is forced to 1 just before these play, and they are stopped just before the
    /// time scale returns to 0.
    /// </summary>
    public ParticleSystem highScoreParticles;
    //the height of the high score mask
    private float highScoreMaskHeight;

    /* --------------------- Other Menus --------------------- */

    //a chosen greyout image ref
    [Header("Other Menu References")]
    public Image greyoutImage;

    /* --------------------- Score --------------------- */

    //the saved level index
    private int levelIndex = -1;

    //the amount for the game over receipt
    private int gameOverServed = -1;

    //a total amount served obj ref
    [Header("Score References")]
    public Text servedText;
    //a served amount position obj start posiont, end posiont
    private Vector3 servedIncrementStartPosition = new Vector3(375, -195, 0);
    /// <summary>
    /// Finish point is 230 units above the start. UpdateServedIncrementText snaps the text back to
    /// the start on every call, so repeated calls restart the rise.
    /// </summary>
    private Vector3 servedIncrementFinishPosition = new Vector3(375, -195 + 230, 0);
    //a served amount incrementing text obj ref
    public Text servedIncrementText;
    //a day progress fill image ref
    public Image dayProgressFill;
    //a back progress fill image ref
    public Image backProgressFill;
    //a list of colors for the progress bar
    public Color[] progressColor;
    //current scoop price text
    public Text currentScoopPrice;
    //the rush hour indicator
    public GameObject rushHourIndicator;
    //the rush hour indicator stating position
    private Vector3 rushHourIndicatorStartPos;

    /* --------------------- Calendar --------------------- */

    //the unripped page of the calendar
    [Header("Calendar References")]
    public GameObject unrippedPage;
    //a days ripped page obj
    public GameObject rippedPage;
    //a calendar crown
    public GameObject calendarCrown;
    //a crown to show if its the ripped day is the ppeak
    public GameObject rippedCalendarCrown;
    //the text on the bottom half of the calendar
    public Text currentDayText;
    //the text on the back of the top half of the calendar
    public Text rippedDayText;
    //a bool to see if the first rip emme
    private bool firstRip = false;
    //a position to return back to when day is first ripped
    public Vector3 rippedStartPos;
    //a rotation to return back to when day is first ripped
    public Vector3 rippedStartRot;
    //the end posiiton for the ripped page
    public Vector3 endRippedPos;
    //the end rotation for the ripped page
    public Vector3 endRippedRot;

    /* --------------------- Timer --------------------- */

    //a timer image obj ref
    [Header("Timer References")]
    public Image timerFill;
    //the tall hand of the timer
    public GameObject tallHand;
    //a circle to flash on low 
    public Image circleFlash;
    //a color for timer 0 to .5
    public Color timerGreen;
    //a color for timer .5 to .75
    public Color timerYellow;
    //a color for timer .75 to 1
    public Color timerRed;
    //a timer skull
    public GameObject timerSkull;

    /* --------------------- Status --------------------- */

    //status text obj ref
    [Header("Status References")]
    public Text statusText;
    //a streak of scored text obj ref
    public Text scoopStreakStatusText;

    /* --------------------- Orders --------------------- */

    //a array of canvas groups for order bubbles ref
    [Header("Order References")]
    public CanvasGroup[] orderIndicators;

    /* --------------------- Second Chance --------------------- */

    //the group second chance group
    [Header("Second Chance References")]
    public GameObject secondChanceGroup;
    //the second chance thought buble
    public GameObject secondChanceThoughtBubble;
    //the second chance no button group
    public GameObject noButton;
    //the second chance yes button group
    public GameObject yesButton;
    //the second chance sparkl group
    public GameObject secondChanceSparkle;
    //the second chance mascot
    public GameObject secondChanceMascot;
    //the second chance text
    public Text secondChanceText;
    //the bool that checks if the game over menu is showing
    private bool isgameOver;
    //the bool that checks if the a new high score was achieved
    private bool newHighScore;
    //orignal streaker text position
    private Vector3 streakTextStartPos;
    //orignal streaker text scale
    private Vector3 streakTextStartScale;
    //orignal streaker text rotation
    private Quaternion streakTextStartRot;
    //orginal status text scale
    private Vector3 statusTextStartScale;

    /* --------------------- Options --------------------- */

    //a soundEffects image ref to ghost out or blackout
    [Header("Options References")]
    public Image soundsEffectsImage;
    //a music image ref to ghost out or blackout
    public Image musicImage;
    //a vibration image ref to ghost out or blakcout
    public Image vibrationImage;

    //the running ad timeout routines
    private Coroutine watchAdTimeoutRoutine;
    /// <summary>
    /// These handles let the Stop helpers cancel a pending 5-second timeout once the ad result
    /// arrives. Each is set back to null after stopping.
    /// </summary>
    private Coroutine secondChanceTimeoutRoutine;

    /// <summary>
    /// Each subscription here has a matching removal in OnDisable. Keep the two lists in step so a
    /// disabled or destroyed menu stops receiving gameplay events.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        // Handlers run whenever EventManager raises the event, so they can fire between frames of
        // this menu's own coroutines.
        EventManager.IceCreamServed += OnIceCreamServed;
        EventManager.MistakeServed += OnMistakeServed;
        EventManager.CustomerMissed += OnCustomerMissed;
        EventManager.NewOrderBubble += OnNewOrderBubble;
        EventManager.NewHighScore += OnNewHighScore;
        EventManager.ScoopStreak += OnScoopStreak;
        EventManager.RushHourStarted += OnRushHourStarted;
        EventManager.RushHourEnded += OnRushHourEnded;
        EventManager.DayAdvanced += OnDayAdvanced;
        EventManager.WeekAdvanced += OnWeekAdvanced;
        EventManager.GamePaused += OnGamePaused;
        EventManager.GameUnPaused += OnGameUnPaused;
        EventManager.GameOver += OnGameOver;
        EventManager.GameRetry += OnGameRetry;
        EventManager.SecondChance += OnSecondChance;
        EventManager.IncentivizedShown += OnIncentivizedShown;
        EventManager.IncentivizedComplete += OnIncentivizedComplete;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        EventManager.IceCreamServed -= OnIceCreamServed;
        EventManager.MistakeServed -= OnMistakeServed;
        EventManager.CustomerMissed -= OnCustomerMissed;
        EventManager.NewOrderBubble -= OnNewOrderBubble;
        EventManager.NewHighScore -= OnNewHighScore;
        EventManager.ScoopStreak -= OnScoopStreak;
        EventManager.RushHourStarted -= OnRushHourStarted;
        EventManager.RushHourEnded -= OnRushHourEnded;
        EventManager.DayAdvanced -= OnDayAdvanced;
        EventManager.WeekAdvanced -= OnWeekAdvanced;
        EventManager.GamePaused -= OnGamePaused;
        EventManager.GameUnPaused -= OnGameUnPaused;
        EventManager.GameOver -= OnGameOver;
        EventManager.GameRetry -= OnGameRetry;
        EventManager.SecondChance -= OnSecondChance;
        EventManager.IncentivizedShown -= OnIncentivizedShown;
        EventManager.IncentivizedComplete -= OnIncentivizedComplete;
    }

    /// <summary>
    /// The event's value is used twice: multiplied by the scoop price for the money label, and
    /// divided by the day's scoop goal for the progress bar.
    /// </summary>
    void OnIceCreamServed(EventData data)
    {
        UpdateServed(data.value);

        // Float division. For example, 6 against a goal of 20 gives a fill of 0.3. Only an event
        // with value 0 empties the bar, which triggers the colour change below.
        dayProgressFill.fillAmount = (float)data.value / LevelValues.instance.GetScoopGoal(GameController.instance.currentDay);

        if (dayProgressFill.fillAmount == 0)
        {
            // The back bar takes the current day's colour and the front bar the next day's,
            // cycling through five entries. On day 7 the back uses progressColor[2] and the front
            // progressColor[3], so progressColor needs at least five colours.
            backProgressFill.canvasRenderer.SetColor(progressColor[(GameController.instance.currentDay) % 5]);
            dayProgressFill.canvasRenderer.SetColor(progressColor[(GameController.instance.currentDay + 1) % 5]);
            // Flashes the back bar white for .125 s, then fades it back to the colour just set.
            StartCoroutine(FlashToColorRoutine(backProgressFill, Color.white, .125f));
            if (GameController.instance)
            {
                // The n0 format adds digit grouping, so a price of 1500 reads "x1,500" under an
                // English culture.
                currentScoopPrice.text = "x" + LevelValues.instance.GetScoopPrice(GameController.instance.currentDay).ToString("n0");
            }
            else
            {
                currentScoopPrice.text = LevelValues.instance.GetScoopPrice(0).ToString("n0");
            }
        }

        // The served order's slot index arrives in valuethree. The timer is refreshed at once
        // rather than waiting for the next Update.
        RemoveCompletedOrder(data.valuethree);

        UpdateTimer(GameController.instance.customerAnger);
    }

    /// <summary>
    /// Captures the renderer's colour before the first fade, so the second fade returns to whatever
    /// colour was showing at the start. The whole flash takes twice _flashDuration. Being public
    /// and static, it can be started from any MonoBehaviour.
    /// </summary>
    public static IEnumerator FlashToColorRoutine(Image _obj, Color _color, float _flashDuration)
    {
        Color startColor = _obj.canvasRenderer.GetColor();
        _obj.CrossFadeColor(_color, _flashDuration, true, false);
        yield return new WaitForSeconds(_flashDuration);
        _obj.CrossFadeColor(startColor, _flashDuration, true, false);
    }

    void OnMistakeServed(EventData data)
    {

    }

    /// <summary>
    /// CustomerMissed carries the slot index in value, unlike IceCreamServed, which uses
    /// valuethree.
    /// </summary>
    void OnCustomerMissed(EventData data)
    {
        RemoveCompletedOrder(data.value);
    }

    /// <summary>
    /// Passes the slot index, the queue of scoop ids and the cone sprite straight to
    /// PutUpOrderBubble.
    /// </summary>
    void OnNewOrderBubble(EventData data)
    {
        PutUpOrderBubble(data.value, data.queue, data.image);
    }

    void OnNewHighScore(EventData data)
    {
        newHighScore = true;
    }

    void OnScoopStreak(EventData data)
    {
        // Negative values are reserved codes for how a streak ended (-10, -20, -30). Any other
        // value is shown as a streak count, so a new negative code must be added here or it will
        // print as a negative streak.
        if (data.value == -10)
        {
            StatusMessageHelper("Time's Up!");
        }
        else if (data.value == -20)
        {
            StatusMessageHelper("Wrong Order");
        }
        else if (data.value == -30)
        {
            StatusMessageHelper("Missed!");
        }
        else
        {
            StartCoroutine(StatusMessageScoopStreak((data.value)));
        }
    }

    void OnRushHourStarted(EventData data)
    {
        StartCoroutine(RushHourStartAnimation());
    }

    /// <summary>
    /// Shows the rush multiplier, which steps up every five days through integer division. Days 0
    /// to 4 show x2, days 5 to 9 show x4, and day 12 shows x6.
    /// </summary>
    IEnumerator RushHourStartAnimation()
    {
        rushHourIndicator.transform.GetChild(0).GetComponent<Text>().text = "x" + ((GameController.instance.currentDay / 5 + 1) * 2).ToString();
        AudioManager.instance.PlayAudioClip(SFXType.powerRush, 1.0f);
        // Hops 4 units up, changes draw order while raised, then springs back, so the layer change
        // happens mid-hop.
        iTween.MoveTo(rushHourIndicator, iTween.Hash("position", new Vector3(rushHourIndicatorStartPos.x, rushHourIndicatorStartPos.y + 4, rushHourIndicatorStartPos.z), "time", .15f, "easetype", iTween.EaseType.spring));
        yield return new WaitForSeconds(.15f);
        // Lowering the sibling index by two draws the indicator behind the two siblings before it.
        // RushHourEndAnimation adds the two back, so starts and ends must alternate or the index
        // drifts.
        rushHourIndicator.transform.SetSiblingIndex(rushHourIndicator.transform.GetSiblingIndex() - 2);
        iTween.MoveTo(rushHourIndicator, iTween.Hash("position", new Vector3(rushHourIndicatorStartPos.x, rushHourIndicatorStartPos.y, rushHourIndicatorStartPos.z), "time", .15f, "easetype", iTween.EaseType.spring));

    }

    void OnRushHourEnded(EventData data)
    {
        StartCoroutine(RushHourEndAnimation());
    }

    IEnumerator RushHourEndAnimation()
    {
        iTween.MoveTo(rushHourIndicator, iTween.Hash("position", new Vector3(rushHourIndicatorStartPos.x, rushHourIndicatorStartPos.y + 4, rushHourIndicatorStartPos.z), "time", .15f, "easetype", iTween.EaseType.spring));
        yield return new WaitForSeconds(.15f);
        // Undoes the -2 sibling shift made by RushHourStartAnimation.
        rushHourIndicator.transform.SetSiblingIndex(rushHourIndicator.transform.GetSiblingIndex() + 2);
        iTween.MoveTo(rushHourIndicator, iTween.Hash("position", new Vector3(rushHourIndicatorStartPos.x, rushHourIndicatorStartPos.y, rushHourIndicatorStartPos.z), "time", .15f, "easetype", iTween.EaseType.spring));

    }

    /// <summary>
    /// value is the new day number, and the falling page shows the previous day. Day 5 puts 5 on
    /// the calendar and 4 on the ripped page.
    /// </summary>
    void OnDayAdvanced(EventData data)
    {
        StatusMessageHelper("Day " + data.value);

        currentDayText.text = data.value.ToString();
        rippedDayText.text = (data.value - 1).ToString();

        // Crowns are skipped in the tutorial scene. The main crown marks the furthest saved day.
        // The ripped-page crown marks leaving that day, and RipDay clears it after the animation.
        if (Application.loadedLevelName != tutorialSceneString)
        {
            if (data.value == SaveManager.instance.gameSaveData.furthestDay)
            {
                calendarCrown.SetActive(true);
            }
            else if (calendarCrown.activeInHierarchy)
            {
                calendarCrown.SetActive(false);
            }

            if (data.value - 1 == SaveManager.instance.gameSaveData.furthestDay)
            {
                rippedCalendarCrown.SetActive(true);
            }
        }

        //don't show canceled out rip for first day
        if (!firstRip)
        {
            // firstRip starts false and is only ever set true. From the second DayAdvanced on, the
            // unripped page is moved to first sibling, drawing it behind the others before the rip
            // plays.
            firstRip = true;
        }
        else
        {
            unrippedPage.transform.SetAsFirstSibling();
        }

        // RipDay resets the page after .5 + .3 seconds of scaled time.
        StartCoroutine(RipDay(.5f));
    }

    /// <summary>
    /// value is the finished week and valuetwo the money earned, matching ToggleEndOfWeekMenu's
    /// parameters. If currentState is already EndWeek, the call closes the screen instead.
    /// </summary>
    void OnWeekAdvanced(EventData data)
    {
        ToggleEndOfWeekMenu(data.value, data.valuetwo);
    }

    /// <summary>
    /// currentState is set before the UI work so BackButton already sees Pause.
    /// </summary>
    void OnGamePaused(EventData data)
    {
        currentState = GameMenuState.Pause;
        GamePaused();
    }

    void OnGameUnPaused(EventData data)
    {
        currentState = GameMenuState.Game;
        GameUnPaused();
    }

    /// <summary>
    /// value carries the money earned and valuetwo the last day, both passed to gameOverStart
    /// before the prompt is chosen.
    /// </summary>
    void OnGameOver(EventData data)
    {
        currentState = GameMenuState.Over;
        gameOverStart(data.value, data.valuetwo);

        // Random.Range(0, 100) returns 0 to 99, so Share wins 33% of the time. Otherwise, a player
        // past 15 games or day 18 gets Rate half the time, then RemoveAds while ads are on, else
        // Share. For such a player with ads on, the split is 33% Share, 33.5% Rate and 33.5%
        // RemoveAds.
        if (Random.Range(0, 100) < 33)
        {
            currentBubbleMode = BubbleMode.Share;
        }
        else
        {
            //if we played enough games to know mascot better
            if (SaveManager.instance.gameSaveData.gamesPlayed > 15 || SaveManager.instance.gameSaveData.furthestDay > 18)
            {
                if (Random.Range(0, 100) < 50)
                {
                    currentBubbleMode = BubbleMode.Rate;
                }
                //if the ads still thinks its not removed
                else if (!SaveManager.instance.gameSaveData.noAds && !SaveManager.instance.forceNoAds)
                {
                    currentBubbleMode = BubbleMode.RemoveAds;
                }
                else
                {
                    currentBubbleMode = BubbleMode.Share;
                }
            }
            else
            {
                //if the ads still thinks its not removed
                if (!SaveManager.instance.gameSaveData.noAds && !SaveManager.instance.forceNoAds)
                {
                    currentBubbleMode = BubbleMode.RemoveAds;
                }
                else
                {
                    currentBubbleMode = BubbleMode.Share;
                }
            }

        }


        // Each mode chosen above tints the bubble over half a second and shows the tap finger.
        // DynamicBubbleButton resets the tint to white when tapped.
        switch (currentBubbleMode)
        {
            case BubbleMode.None:
                //set the default text for thought bubble
                gameOverTapFingerImage.gameObject.SetActive(false);
                // The integer Random.Range excludes its upper bound, so indices 0 to Length-1 can
                // be picked. An empty array throws here.
                gameOverThoughtBubbleText.text = defaultThoughtBubbleResponses[Random.Range(0, defaultThoughtBubbleResponses.Length)];
                break;
            case BubbleMode.Share:
                //update the bubble color
                gameOverMascotBubbleGroup.GetComponent<Image>().CrossFadeColor(new Color(.26667f,.2f,.9f), .5f, true, false);
                //set the text for the adding
                gameOverTapFingerImage.gameObject.SetActive(true);
                gameOverThoughtBubbleText.text = "Share your score with your friends!";
                break;
            case BubbleMode.Rate:
                //update the bubble color
                gameOverMascotBubbleGroup.GetComponent<Image>().CrossFadeColor(new Color(.2f, .9f, .26667f), .5f, true, false);
                //set the text for the adding
                gameOverTapFingerImage.gameObject.SetActive(true);
                gameOverThoughtBubbleText.text = "Like the game? Rate us!";
                break;
            case BubbleMode.RemoveAds:
                //update the bubble color
                gameOverMascotBubbleGroup.GetComponent<Image>().CrossFadeColor(new Color(.9f, .2f, .26667f), .5f, true, false);
                //set the text for the adding
                gameOverTapFingerImage.gameObject.SetActive(true);
                gameOverThoughtBubbleText.text = "Remove\n Ads?";
                break;

        }
    }

    void OnGameRetry(EventData data)
    {
        GameRetry();
    }

    /// <summary>
    /// A value of 0 opens the revive offer. Any other value ends the run through the controller.
    /// </summary>
    void OnSecondChance(EventData data)
    {
        if (data.value == 0)
        {
            StartCoroutine(SecondChanceRoutine());
        }
        else
        {
            GameController.instance.GameOver();
        }
    }

    /// <summary>
    /// Once an ad is on screen, both 5-second timeouts are cancelled: the watch-ad one here and the
    /// second-chance one inside SecondChanceShowing. The revive panel is also hidden.
    /// </summary>
    void OnIncentivizedShown(EventData data)
    {
        StopWatchAdTimeOut();
        SecondChanceShowing();
    }

    /// <summary>
    /// The same ad events serve two flows. When the controller reports the game over, the result
    /// belongs to the end-of-game reward; otherwise it belongs to a revive. Codes are 1 for
    /// success, 0 for failure and -1 for cancel, and any other value is ignored.
    /// </summary>
    void OnIncentivizedComplete(EventData data)
    {
        if (GameController.instance.isGameOver)
        {
            if (data.value == 1)
            {
                WatchAdSuccess();
            }
            else if (data.value == 0)
            {
                WatchAdFailed();
            }
            else if (data.value == -1)
            {
                WatchAdCancelled();
            }
        }
        else
        {
            if (data.value == 1)
            {
                SecondChanceSuccess();
            }
            else if (data.value == 0)
            {
                SecondChanceFailed();
            }
            else if (data.value == -1)
            {
                SecondChanceCancelled();
            }
        }
    }

    /// <summary>
    /// Reveals the offer in steps. WaitForRealSeconds and ignoretimescale tweens keep the sequence
    /// moving even when Time.timeScale is 0.
    /// </summary>
    IEnumerator SecondChanceRoutine()
    {
        //set the page text
        if (SaveManager.instance.forceNoAds)
        {
            // With forceNoAds, the Yes button revives without an ad, so the prompt leaves out the
            // video.
            secondChanceText.text = "Keep going?";
        }
        else
        {
            secondChanceText.text = "Watch a video\nto revive?";
        }
        //grey out everything else
        GreyOut();
        //show the group
        secondChanceGroup.SetActive(true);

        //wait a bit
        yield return StartCoroutine(ThoughtBubbleAnimation.WaitForRealSeconds(.25f));
        //move the other yes and no buttons

        iTween.MoveTo(yesButton, iTween.Hash("position", new Vector3(225, yesButton.transform.localPosition.y, yesButton.transform.localPosition.z), "time", .35f, "easetype", iTween.EaseType.spring, "islocal", true, "ignoretimescale", true));
        // The buttons spread to local x = -225 and 225, keeping their own y and z.
        iTween.MoveTo(noButton, iTween.Hash("position", new Vector3(-225, noButton.transform.localPosition.y, noButton.transform.localPosition.z), "time", .35f, "easetype", iTween.EaseType.spring, "islocal", true, "ignoretimescale", true));

        //wait for the animation to finish
        yield return StartCoroutine(ThoughtBubbleAnimation.WaitForRealSeconds(.1f));

        //show the new text bubble
        secondChanceThoughtBubble.SetActive(true);
        //wait for the bubble animations to finish
        yield return StartCoroutine(ThoughtBubbleAnimation.WaitForRealSeconds(.15f));
        //show the mascot
        secondChanceSparkle.SetActive(true);
        // Sparkle and mascot appear last, after .5 s of real-time waits in total (.25 + .1 + .15).
        secondChanceMascot.SetActive(true);
    }

    /// <summary>
    /// Pauses only when the app goes to the background during a started game. Setting isPauseActive
    /// first means the next PauseButton press resumes instead of pausing twice. Returning to the
    /// app does nothing here, so the pause menu stays up.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus && GameController.instance.gameStarted)
        {
            isPauseActive = true;
            EventManager.TriggerGamePaused(new EventData(0, 0, 0, 0, 0, "", null, null));
        }
    }

    /// <summary>
    /// Runs in Awake so the money label, hidden order bubbles and invisible streak text are in
    /// place before Start or any event handler touches them.
    /// </summary>
    void Awake()
    {
        InitSetupGameUI();
    }

    // Use this for initialization
    protected override void Start()
    {
        // The banner is hidden at game start only while ads are enabled. The pause and end-of-week
        // screens show it again.
        if (!SaveManager.instance.gameSaveData.noAds && !SaveManager.instance.forceNoAds)
        {
            HeyzapHandler.instance.HideBannerAd();
        }

        base.Start();

        // In the main game scene, the background cycles through seven sprites by week, so lastWeek
        // 9 picks backgroundSprites[2]. Any other scene uses the first sprite.
        if (Application.loadedLevelName == "Scene_GameMenu")
        {
            backgroundImage.sprite = backgroundSprites[SaveManager.instance.gameSaveData.lastWeek % 7];
        }
        else
        {
            backgroundImage.sprite = backgroundSprites[0];
        }

        calendarCrown.SetActive(false);
        rippedCalendarCrown.SetActive(false);

        // Starting transforms are captured once here. The streak routine restores them before each
        // animation, the status slide restores its scale afterwards, and the rush-hour hops move
        // relative to the saved position.
        streakTextStartPos = scoopStreakStatusText.gameObject.transform.position;
        streakTextStartScale = scoopStreakStatusText.gameObject.transform.localScale;
        streakTextStartRot = scoopStreakStatusText.gameObject.transform.rotation;

        statusTextStartScale = statusText.gameObject.transform.localScale;

        rushHourIndicatorStartPos = rushHourIndicator.transform.position;

        // Records a gamePlay analytics event with attribution fields, the player's day count from
        // PlayerPrefs, and scoopSelectRestart as isReplay.
        DeltaDNA.EventBuilder gamePlay = new EventBuilder()
            .AddParam("afAttrMediaSource", AnalyticsManager.instance.afAttrMediaSource)
            .AddParam("afAttrCampaign", AnalyticsManager.instance.afAttrCampaign)
            .AddParam("isReplay", SaveManager.instance.scoopSelectRestart)
            .AddParam("thumbUserDaysInGame", PlayerPrefs.GetInt("DaysSinceStart"))
            .AddParam("thumbAdvID", AnalyticsManager.instance.thumbAdvID);
        DDNA.Instance.RecordEvent("gamePlay", gamePlay);


        // Marks play as started on the controller and hides the timer skull before the first
        // Update.
        GameController.instance.isPlaying = true;
        timerSkull.SetActive(false);

    }

    void InitSetupGameUI()
    {
        //set the inital money earned for this run
        //0 just start a new week and just leave
        UpdateServed(0);

        // The loop starts at index 1, so the first order bubble keeps its authored alpha while all
        // the others start hidden.
        for (int i = 1; i < orderIndicators.Length; i++)
        {
            orderIndicators[i].alpha = 0;
        }

        // The streak text starts invisible. StatusMessageScoopStreak fades it in and out each
        // time.
        scoopStreakStatusText.canvasRenderer.SetAlpha(0.0f);
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
        // Passes customerAnger straight through as a 0 to 1 fraction, redrawing the timer every
        // frame.
        UpdateTimer(GameController.instance.customerAnger);
    }

    /// <summary>
    /// Maps keys to synthetic events for exercising the HUD without playing. G ends a run, P
    /// pauses, S and D serve, M and K miss, L sends a mistake, N shows a three-scoop order in slot
    /// 1, 1 to 4 send streaks of 25 to 100, and the arrows send swipes. Z and X call the rush-hour
    /// handlers directly instead of going through EventManager.
    /// </summary>
    void KeyboardCheatsShortcuts()
    {
        if (Input.GetKeyDown(KeyCode.G))
        {
            EventManager.TriggerGameOver(new EventData(11, 10, 0, .98f, 0, "", null, null, new int[] { 1, 2, 3, 4, 5, 6 }));
        }
        if (Input.GetKeyDown(KeyCode.P))
        {
            EventManager.TriggerGamePaused(new EventData(0, 0, 0, 0, 0, "", null, null));
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            EventManager.TriggerIceCreamServed(new EventData(10, 2, 1, 0, 0, "", null, null));
        }
        if (Input.GetKeyDown(KeyCode.D))
        {
            EventManager.TriggerIceCreamServed(new EventData(11, 3, 2, 0, 0, "", null, null));
        }
        if (Input.GetKeyDown(KeyCode.M))
        {
            EventManager.TriggerCustomerMissed(new EventData(1, 0, 0, .1f, 0, "", null, null));
        }
        if (Input.GetKeyDown(KeyCode.K))
        {
            EventManager.TriggerCustomerMissed(new EventData(1, 0, 0, .2f, 0, "", null, null));
        }
        if (Input.GetKeyDown(KeyCode.L))
        {
            EventManager.TriggerMistakeServed(new EventData(0, 0, 0, 0, 0, "", null, null));
        }
        if (Input.GetKeyDown(KeyCode.N))
        {
            Queue<int> queue = new Queue<int>();
            queue.Enqueue(1);
            queue.Enqueue(2);
            queue.Enqueue(3);

            EventManager.TriggerNewOrderBubble(new EventData(1, 0, 0, 0, 0, "", queue, null));
        }
        if (Input.GetKeyDown(KeyCode.Z))
        {
            OnRushHourStarted(new EventData(0, 0, 0, 0, 0, "", null, null));
        }
        if (Input.GetKeyDown(KeyCode.X))
        {
            OnRushHourEnded(new EventData(0, 0, 0, 0, 0, "", null, null));
        }

        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            EventManager.TriggerScoopStreak(new EventData(25, 0, 0, 0, 0, "", null, null));
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            EventManager.TriggerScoopStreak(new EventData(50, 0, 0, 0, 0, "", null, null));
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            EventManager.TriggerScoopStreak(new EventData(75, 0, 0, 0, 0, "", null, null));
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            EventManager.TriggerScoopStreak(new EventData(100, 0, 0, 0, 0, "", null, null));
        }

        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            EventManager.TriggerSwipeUp(new EventData(0, 0, 0, 0, 0, "", null, null));
        }

        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            EventManager.TriggerSwipeDown(new EventData(0, 0, 0, 0, 0, "", null, null));
        }

        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            EventManager.TriggerSwipeRight(new EventData(0, 0, 0, 0, 0, "", null, null));
        }

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            EventManager.TriggerSwipeLeft(new EventData(0, 0, 0, 0, 0, "", null, null));
        }
    }

    public bool GetIsGameOver()
    {
        return isgameOver;
    }

    /// <summary>
    /// Pausing is refused while Time.timeScale is 0, which covers the frozen end-of-week screen.
    /// Unpausing always goes through.
    /// </summary>
    public void PauseButton()
    {
        if (!isPauseActive)
        {
            if (Time.timeScale != 0.0f)
            {
                isPauseActive = true;
                EventManager.TriggerGamePaused(new EventData(0, 0, 0, 0, 0, "", null, null));
            }
        }
        else
        {
            isPauseActive = false;
            EventManager.TriggerGameUnPaused(new EventData(0, 0, 0, 0, 0, "", null, null));
        }
    }

    /// <summary>
    /// Expects currentState to be EndWeek so that ToggleEndOfWeekMenu closes the screen. In any
    /// other state the same call would open it showing 0 and save lastWeek as 0.
    /// </summary>
    public void ContinueButton()
    {
        if (!SaveManager.instance.gameSaveData.noAds && !SaveManager.instance.forceNoAds)
        {
            HeyzapHandler.instance.ShowInterstitial_Pause();
        }
        ToggleEndOfWeekMenu(0, 0);
    }

    public void ResumeButton()
    {
        isPauseActive = false;
        EventManager.TriggerGameUnPaused(new EventData(0, 0, 0, 0, 0, "", null, null));
    }

    /// <summary>
    /// Unpausing first restores Time.timeScale to 1 and clears the overlay before the retry reloads
    /// the scene.
    /// </summary>
    public void RetryButton()
    {
        EventManager.TriggerGameUnPaused(new EventData(0, 0, 0, 0, 0, "", null, null));
        EventManager.TriggerGameRetry(new EventData(0, 0, 0, 0, 0, "", null, null));
    }

    public void MenuButton()
    {
        EventManager.TriggerGameUnPaused(new EventData(0, 0, 0, 0, 0, "", null, null));

        //check if we are in a score run so it doesn't get orphaned
        if (levelIndex == 1000)
        {
            // When levelIndex is 1000, the save data is updated with its last flag set, before the
            // level-select scene loads.
            SaveManager.instance.gameSaveData.ChangeSaveData(-1, -1, -1, null, null, null, null, null, true);
        }

        // AdvanceLevel is started as a coroutine with the level-select scene name.
        StartCoroutine(AdvanceLevel(levelSceneString));
    }

    public void GoToGameButton()
    {
        Application.LoadLevel("Scene_GameMenu");
    }

    /// <summary>
    /// Acts on whichever prompt OnGameOver picked, and only Share replaces the bubble text. Setting
    /// the renderer colour to white ends any tint fade at once.
    /// </summary>
    public void DynamicBubbleButton()
    {
        gameOverTapFingerImage.gameObject.SetActive(false);

        switch (currentBubbleMode)
        {
            case BubbleMode.None:

                break;
            case BubbleMode.Share:
                ShareButton();
                gameOverThoughtBubbleText.text = "Awesome!";
                break;
            case BubbleMode.Rate:
                RateButton();
                break;
            case BubbleMode.RemoveAds:
                NoAdsButton();
                break;
        }

        gameOverMascotBubbleGroup.GetComponent<Image>().canvasRenderer.SetColor(Color.white);
    }

    /// <summary>
    /// The result arrives later through OnIncentivizedShown and OnIncentivizedComplete. Until then
    /// the bubble says Loading and a 5-second real-time timeout stands by.
    /// </summary>
    public void WatchAdButton()
    {
        HeyzapHandler.instance.ShowIncentivizedAd_EndOfGame();

        gameOverThoughtBubbleText.text = "Loading...";

        //handle possible fail to load
        watchAdTimeoutRoutine = StartCoroutine(WatchAdTimeOut());
    }

    /// <summary>
    /// Counts real time instead of using WaitForSeconds, so it still expires while Time.timeScale
    /// is 0. If nothing stops it first, it reports a failed load after 5 seconds.
    /// </summary>
    IEnumerator WatchAdTimeOut()
    {
        float _startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < _startTime + 5.0f)
        {
            yield return null;
        }
        WatchAdFailed();
    }

    /// <summary>
    /// Does nothing when no timeout is running, so the success, failure, cancel and ad-shown paths
    /// can each call it.
    /// </summary>
    void StopWatchAdTimeOut()
    {
        if (watchAdTimeoutRoutine != null)
        {
            StopCoroutine(watchAdTimeoutRoutine);
            watchAdTimeoutRoutine = null;
        }
    }

    /// <summary>
    /// The amount is a random 15% to 35% of the run's money. For example, 1,000 earned with a roll
    /// of .2 gives 200, which is reported as the integer virtualCurrencyAmount.
    /// </summary>
    public void WatchAdSuccess()
    {
        //get a random value from 15% to 35% of your money earned run
        float _watchMoney = GameController.instance.moneyEarned * Random.Range(.15f, .35f);

        gameOverThoughtBubbleText.text = "Thanks for watching";

        // Reports the computed coin amount, attribution fields and ad network name as a
        // videoRewardAwarded event.
        DeltaDNA.EventBuilder videoReward = new EventBuilder()
            .AddParam("virtualCurrencyName", "coins")
            .AddParam("virtualCurrencyAmount", (int)_watchMoney)
            .AddParam("afAttrMediaSource", AnalyticsManager.instance.afAttrMediaSource)
            .AddParam("afAttrCampaign", AnalyticsManager.instance.afAttrCampaign)
            .AddParam("thumbUserDaysInGame", PlayerPrefs.GetInt("DaysSinceStart"))
            .AddParam("thumbAdvID", AnalyticsManager.instance.thumbAdvID)
            .AddParam("adNetwork", "Heyzap");
        DDNA.Instance.RecordEvent("videoRewardAwarded", videoReward);
        StopWatchAdTimeOut();
    }

    /// <summary>
    /// Also reached from WatchAdTimeOut when 5 seconds pass with no result.
    /// </summary>
    public void WatchAdFailed()
    {
        gameOverThoughtBubbleText.text = "Ad failed to load";
        StopWatchAdTimeOut();
    }

    public void WatchAdCancelled()
    {
        gameOverThoughtBubbleText.text = "Ad cancelled";
        StopWatchAdTimeOut();
    }

    /// <summary>
    /// Shows the end-of-week panel with the run's money so far and the saved best. Button 0 off and
    /// 1 on is the reverse of the layout ToggleEndOfWeekMenu sets.
    /// </summary>
    public void CalendarButton()
    {
        //switch the line around
        //this is a hack to fix failing layout upate
        calendarButtons[0].SetActive(false);
        calendarButtons[1].SetActive(true);
        GreyOut(true, false);
        endWeekGroup.SetActive(true);

        // moneyEarned is truncated to an int before formatting, so 149.9 shows as 149.
        endOfWeekMoneyEarnedText.text = ((int)GameController.instance.moneyEarned).ToString("n0");
        endOfWeekBestMoneyText.text = SaveManager.instance.gameSaveData.mostInOneRun.ToString("n0");
    }

    /// <summary>
    /// Hides only the panel. currentState and the grey overlay stay as they were.
    /// </summary>
    public void ExitCalendarButton()
    {
        endWeekGroup.SetActive(false);
    }

    /// <summary>
    /// Two paths. With ads allowed, it starts the video and waits for the result events. With
    /// forceNoAds, it revives immediately.
    /// </summary>
    public void SecondChanceYes()
    {
        if (!SaveManager.instance.forceNoAds)
        {
            //turn off the one they clicked
            HeyzapHandler.instance.ShowIncentivizedAd_EndOfGame();
            yesButton.gameObject.SetActive(false);
            secondChanceText.text = "Loading...";
            // Relabels No as cancel while loading. SecondChanceFailed and SecondChanceCancelled
            // later relabel it ok, and pressing it still ends the run through SecondChanceNo.
            noButton.transform.GetChild(0).GetComponent<Text>().text = "cancel";

            //handle possible fail to load
            secondChanceTimeoutRoutine = StartCoroutine(SecondChanceTimeout());
        }
        else
        {
            // No-ad revive: restores the time scale (1.15 during rush hour, otherwise 1), clears
            // anger so the timer restarts at zero, and sets gameStarted false. SecondChanceSuccess
            // does not set gameStarted false.
            GreyOut(false, false);
            if (GameController.instance.rushHour)
            {
                Time.timeScale = 1.15f;
            }
            else
            {
                Time.timeScale = 1.0f;
            }
            GameController.instance.gameStarted = false;
            GameController.instance.customerAnger = 0.0f;
            timerSkull.SetActive(false);
            secondChanceGroup.SetActive(false);
        }
    }

    /// <summary>
    /// Same 5-second real-time guard as WatchAdTimeOut, ending in SecondChanceFailed.
    /// </summary>
    IEnumerator SecondChanceTimeout()
    {
        float _startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < _startTime + 5.0f)
        {
            yield return null;
        }
        SecondChanceFailed();
    }

    void StopSecondChanceTimeout()
    {
        if (secondChanceTimeoutRoutine != null)
        {
            StopCoroutine(secondChanceTimeoutRoutine);
            secondChanceTimeoutRoutine = null;
        }
    }

    //once the video is done successfully start game again with reduced anger
    public void SecondChanceSuccess()
    {
        // The panel was already hidden by SecondChanceShowing when the ad appeared, so only the
        // overlay, time scale, anger and skull are reset here.
        GreyOut(false, false);
        if (GameController.instance.rushHour)
        {
            Time.timeScale = 1.15f;
        }
        else
        {
            Time.timeScale = 1.0f;
        }

        GameController.instance.customerAnger = 0.0f;
        timerSkull.SetActive(false);

        // Logged with currency secondChance and an amount of 0, under the same videoRewardAwarded
        // event name as the coin reward.
        DeltaDNA.EventBuilder videoReward = new EventBuilder()
            .AddParam("virtualCurrencyName", "secondChance")
            .AddParam("virtualCurrencyAmount", 0)
            .AddParam("afAttrMediaSource", AnalyticsManager.instance.afAttrMediaSource)
            .AddParam("afAttrCampaign", AnalyticsManager.instance.afAttrCampaign)
            .AddParam("thumbUserDaysInGame", PlayerPrefs.GetInt("DaysSinceStart"))
            .AddParam("thumbAdvID", AnalyticsManager.instance.thumbAdvID)
            .AddParam("adNetwork", "Heyzap");
        DDNA.Instance.RecordEvent("videoRewardAwarded", videoReward);
    }

    /// <summary>
    /// The Yes button stays hidden after a failure, so ok is the only way out, and pressing it ends
    /// the run.
    /// </summary>
    public void SecondChanceFailed()
    {
        secondChanceText.text = "Ad failed to load";
        noButton.transform.GetChild(0).GetComponent<Text>().text = "ok";
        StopSecondChanceTimeout();
    }

    public void SecondChanceCancelled()
    {
        secondChanceText.text = "Ad cancelled";
        noButton.transform.GetChild(0).GetComponent<Text>().text = "ok";
        StopSecondChanceTimeout();
    }

    /// <summary>
    /// Declining hides the offer and asks the controller to end the run.
    /// </summary>
    public void SecondChanceNo()
    {
        secondChanceGroup.SetActive(false);
        GameController.instance.GameOver();

    }

    /// <summary>
    /// Called when an ad starts. It hides the revive buttons so they cannot be pressed under the
    /// video, and stops the second-chance timeout so it cannot report failure while the video
    /// plays.
    /// </summary>
    public void SecondChanceShowing()
    {
        //make sure we aren't showign the second chance buttons after we showing an ad
        //make sure that the secondChance buttons are hiden
        secondChanceGroup.SetActive(false);
        StopSecondChanceTimeout();
    }

    /// <summary>
    /// From Game, currentState is set to Pause before PauseButton runs, even if PauseButton then
    /// refuses because Time.timeScale is 0. In Pause and Over, back closes the calendar panel if it
    /// is open, otherwise it leaves for the menu scene. EndWeek continues the game.
    /// </summary>
    public override void BackButton()
    {
        switch (currentState)
        {
            case GameMenuState.Game:
                currentState = GameMenuState.Pause;
                PauseButton();
                break;
            case GameMenuState.Pause:
                if (endWeekGroup.activeInHierarchy)
                {
                    ExitCalendarButton();
                }
                else
                {
                    MenuButton();
                }
                break;
            case GameMenuState.EndWeek:
                ContinueButton();
                break;
            case GameMenuState.Over:
                if (endWeekGroup.activeInHierarchy)
                {
                    ExitCalendarButton();
                }
                else
                {
                    MenuButton();
                }
                break;
        }
    }

    /// <summary>
    /// The mute value saved is read back from AudioManager after the toggle, so the saved value
    /// matches what the manager applied.
    /// </summary>
    public void ToggleSound()
    {
        AudioManager.instance.ToggleMuteSFXAudio(!AudioManager.instance.isSFXAudioMuted);
        SaveManager.instance.gameSaveData.ChangeSaveData(-1, -1, -1, null, _soundMute: AudioManager.instance.isSFXAudioMuted);
        AudioManager.instance.PlayAudioClip(SFXType.woo, 1.0f);
        UpdateOptions();
    }

    public void ToggleMusic()
    {
        AudioManager.instance.ToggleMuteBGMAudio(!AudioManager.instance.isBGMAudioMuted);
        SaveManager.instance.gameSaveData.ChangeSaveData(-1, -1, -1, null, _soundMute: null, _musicMute: AudioManager.instance.isBGMAudioMuted);
        UpdateOptions();
    }

    /// <summary>
    /// The saved flag is the only record of vibration state. UpdateOptions reads it back right
    /// after the change, then a short test vibration runs.
    /// </summary>
    public void ToggleVibration()
    {
        SaveManager.instance.gameSaveData.ChangeSaveData(-1, -1, -1, null, _soundMute: null, _musicMute: null, _vibrationMute: !SaveManager.instance.gameSaveData.vibrationMute);
        UpdateOptions();
        Vibration.Vibrate(100);
    }

    /// <summary>
    /// Recolours every icon from the current mute states on each call, so repeated calls give the
    /// same result. On is a light pink; off is darker and partly transparent.
    /// </summary>
    void UpdateOptions()
    {
        Color _on = new Color(1.0f, .53f, .53f);
        Color _off = new Color(.4f, .2f, .2f, .7f);

        if (AudioManager.instance.isSFXAudioMuted)
        {
            soundsEffectsImage.color = _off;
        }
        else
        {
            soundsEffectsImage.color = _on;
        }

        if (AudioManager.instance.isBGMAudioMuted)
        {
            musicImage.color = _off;
        }
        else
        {
            musicImage.color = _on;
        }

        // The vibration icon is forced active whenever the options refresh.
        vibrationImage.gameObject.SetActive(true);

        if (SaveManager.instance.gameSaveData.vibrationMute)
        {
            vibrationImage.color = _off;
        }
        else
        {
            vibrationImage.color = _on;
        }
    }

    /* --------------------- UI Updating --------------------- */

    void UpdateServed(int _amount)
    {
        // The label shows moneyEarned plus _amount times today's scoop price. For example, 120
        // earned plus 3 scoops at price 5 gives 135. The punch scale plays on every call,
        // including the initial call with 0.
        iTween.PunchScale(servedText.gameObject, Vector3.one * .8f, .25f);

        if (GameController.instance)
        {
            if (GameController.instance.moneyEarned + _amount * LevelValues.instance.GetScoopPrice(GameController.instance.currentDay) < 1000)
            {
                servedText.text = (GameController.instance.moneyEarned + _amount * LevelValues.instance.GetScoopPrice(GameController.instance.currentDay)).ToString("n0");
            }
            else
            {
                servedText.text = (GameController.instance.moneyEarned + _amount * LevelValues.instance.GetScoopPrice(GameController.instance.currentDay)).ToString("n0");
            }
        }
        else
        {
            // Without a GameController, the label falls back to 0.
            servedText.text = "0";
        }
    }

    /// <summary>
    /// The hand turns a full 360 degrees across the 0 to 1 range, so 0.25 is a quarter turn about
    /// z. Colour bands are green under .5, yellow from .5 to .75, and a red and white blink at .75
    /// and above.
    /// </summary>
    void UpdateTimer(float _percentage)
    {
        tallHand.transform.rotation = Quaternion.Euler(tallHand.transform.rotation.eulerAngles.x, tallHand.transform.rotation.eulerAngles.y, 360.0f * _percentage);
        timerFill.fillAmount = _percentage;

        if (_percentage < .5f && timerFill.canvasRenderer.GetColor() != timerGreen)
        {
            timerFill.CrossFadeColor(timerGreen, .3f, true, false);
        }
        else if (_percentage >= .5f && timerFill.fillAmount < .75f && timerFill.canvasRenderer.GetColor() != timerYellow)
        {
            timerFill.CrossFadeColor(timerYellow, .3f, true, false);
        }
        else if (timerFill.fillAmount >= .75f)
        {
            // The renderer colour equals red or white only once a fade has finished, so each frame
            // either starts the next half of the blink or lets the current fade run. Fade time is
            // 1 - fill with a floor of .12 s. At .8 each half takes .2 s, and from .88 upward it
            // takes .12 s.
            if (timerFill.canvasRenderer.GetColor() == timerRed)
            {
                if (1.0f - timerFill.fillAmount > .12f)
                {
                    timerFill.CrossFadeColor(Color.white, (1.0f - timerFill.fillAmount), true, false);
                }
                else
                {
                    timerFill.CrossFadeColor(Color.white, .12f, true, false);
                }

            }
            else if (timerFill.canvasRenderer.GetColor() == Color.white || timerFill.canvasRenderer.GetColor() == timerYellow)
            {
                // A click plays each time the blink turns red, except when the fill is .99 or
                // more.
                if (timerFill.fillAmount < .99f)
                {
                    AudioManager.instance.PlayAudioClip(SFXType.button, .30f);
                }
                if (1.0f - timerFill.fillAmount > .12f)
                {
                    timerFill.CrossFadeColor(timerRed, (1.0f - timerFill.fillAmount), true, false);
                }
                else
                {
                    timerFill.CrossFadeColor(timerRed, .12f, true, false);
                }
            }
        }

    }

    /// <summary>
    /// Snaps the label to its start, then raises it 230 units in local space over .25 s. The n0
    /// format rounds the amount, so 12.6 reads +13.
    /// </summary>
    void UpdateServedIncrementText(float _amount)
    {
        servedIncrementText.gameObject.GetComponent<RectTransform>().localPosition = servedIncrementStartPosition;
        servedIncrementText.text = "+" + _amount.ToString("n0");
        iTween.PunchScale(servedIncrementText.gameObject, new Vector3(1.2f, 1.2f, 0), .25f);

        iTween.MoveTo(servedIncrementText.gameObject,
            iTween.Hash(
                "position", servedIncrementFinishPosition,
                "islocal", true,
                "time", .25f,
                "easetype", iTween.EaseType.linear)
            );
    }

    /// <summary>
    /// Fills the slot's scoop images in queue order. Ids below 100 index scoopFlavors; 100 and up
    /// index scoopPowerUps after subtracting 100, so 102 picks scoopPowerUps[2]. The slot's Scoops
    /// array must have at least as many entries as the queue.
    /// </summary>
    void PutUpOrderBubble(int _location, Queue<int> _scoops, Sprite _image)
    {
        int _queueCount = 0;
        foreach (int i in _scoops)
        {
            //make the scoop vivbible
            orderIndicators[_location].GetComponent<OrderUIGroup>().Scoops[_queueCount].color = new Color(1, 1, 1, 1);
            //set it to the proper sprite
            if (i < 100)
            {
                orderIndicators[_location].GetComponent<OrderUIGroup>().Scoops[_queueCount].sprite = GameObject.FindGameObjectWithTag("DifficultyController").GetComponent<ScoopSprites>().scoopFlavors[i];
            }
            else
            {
                orderIndicators[_location].GetComponent<OrderUIGroup>().Scoops[_queueCount].sprite = GameObject.FindGameObjectWithTag("DifficultyController").GetComponent<ScoopSprites>().scoopPowerUps[i - 100];
            }

            //increase the queue
            _queueCount++;
        }

        // Hides unused slots from the top. A one-scoop order clears Scoops[2] and Scoops[1]; a
        // three-scoop order clears none.
        if (_scoops.Count < 3)
        {
            for (int i = 3; i > 0 + _scoops.Count; i--)
            {
                orderIndicators[_location].GetComponent<OrderUIGroup>().Scoops[i - 1].color = new Color(1, 1, 1, 0);
            }
        }

        //set the cone
        if (_image)
        {
            // A null sprite leaves the previous cone in place.
            orderIndicators[_location].GetComponent<OrderUIGroup>().Cone.sprite = _image;
        }
        //make it visible
        orderIndicators[_location].alpha = 1;

        //punch the scale up fast
        iTween.PunchScale(orderIndicators[_location].gameObject,
            iTween.Hash(
                "amount", new Vector3(1, 1, 0),
                "time", .4f,
                "easeType", iTween.EaseType.spring
                )
            );
    }

    /// <summary>
    /// Only hides the bubble. Its sprites stay until the next PutUpOrderBubble for that slot
    /// overwrites them.
    /// </summary>
    void RemoveCompletedOrder(int _location)
    {
        orderIndicators[_location].alpha = 0;
    }

    /// <summary>
    /// With no argument, the shown message is the default two-line text.
    /// </summary>
    void StatusMessageHelper(string _message = "Rush\nHour")
    {
        StartCoroutine(StatusMessageSlide(_message));
    }

    /// <summary>
    /// Runs for about 1.2 s: slide in from offscreenRightPosition to local (0, 200), punch, then
    /// slide out to offscreenLeftPosition. Every call animates the same statusText object.
    /// </summary>
    IEnumerator StatusMessageSlide(string _message)
    {
        statusText.transform.localPosition = offscreenRightPosition;
        statusText.canvasRenderer.SetAlpha(1.0f);
        statusText.text = _message;

        iTween.MoveTo(statusText.gameObject,
            iTween.Hash(
                "position", new Vector3(0, 200, 0),
                "islocal", true,
                "time", .4f,
                "easetype", iTween.EaseType.spring,
                "ignoretimescale", true)
            );
        yield return new WaitForSeconds(.4f);

        iTween.PunchScale(statusText.gameObject,
            iTween.Hash(
                "amount", new Vector3(.5f, .5f, 0),
                "time", .4f,
                "ignoretimescale", true
                )
            );
        yield return new WaitForSeconds(.4f);

        iTween.MoveTo(statusText.gameObject,
            iTween.Hash(
                "position", offscreenLeftPosition,
                "islocal", true,
                "time", .4f,
                "easetype", iTween.EaseType.spring,
                "ignoretimescale", true)
            );

        yield return new WaitForSeconds(.4f);

        statusText.canvasRenderer.SetAlpha(0.0f);

        // Restores the scale captured in Start in case the punch left it off, after alpha 0 has
        // hidden the label.
        statusText.transform.localScale = statusTextStartScale;
    }

    /// <summary>
    /// Resets position, rotation and scale to the values captured in Start, so back-to-back streaks
    /// start from the same pose.
    /// </summary>
    IEnumerator StatusMessageScoopStreak(int _scoops)
    {
        scoopStreakStatusText.gameObject.transform.position = streakTextStartPos;
        scoopStreakStatusText.gameObject.transform.rotation = streakTextStartRot;
        scoopStreakStatusText.gameObject.transform.localScale = streakTextStartScale;

        // Non-zero multiples of 100 add a second line, so 200 shows two lines and 75 shows one.
        if (_scoops != 0 && _scoops % 100 == 0)
        {
            scoopStreakStatusText.text = _scoops + " Scoop Streak!\nScooptacular!";
        }
        else
        {
            scoopStreakStatusText.text = _scoops + " Scoop Streak!";
        }
        scoopStreakStatusText.CrossFadeAlpha(1.0f, .2f, true);
        yield return new WaitForSeconds(.2f);

        // Punch strength grows with the streak. 25 scoops gives a scale punch of .75; 100 gives 3,
        // plus 12 degrees of rotation.
        iTween.PunchScale(scoopStreakStatusText.gameObject,
        iTween.Hash(
            "amount", new Vector3(_scoops * .03f, _scoops * .03f, 0),
             "time", .6f,
             "ignoretimescale", true
            )
        );
        iTween.PunchRotation(scoopStreakStatusText.gameObject,
            iTween.Hash(
                "amount", new Vector3(0, 0, _scoops * .12f),
                 "time", .6f,
                 "ignoretimescale", true
                )
            );
        yield return new WaitForSeconds(.6f);

        scoopStreakStatusText.CrossFadeAlpha(0.0f, .2f, true);
    }

    /// <summary>
    /// The page bounces to its end pose over _time, holds for .3 s, then returns to its start pose
    /// and hides, ready for the next day. The ripped-page crown set in OnDayAdvanced is cleared at
    /// the end.
    /// </summary>
    IEnumerator RipDay(float _time)
    {
        rippedPage.SetActive(true);
        
        iTween.MoveTo(rippedPage, iTween.Hash("position", endRippedPos, "time", _time, "easeType", iTween.EaseType.easeOutBounce));
        iTween.RotateTo(rippedPage, iTween.Hash("rotation", endRippedRot, "time", _time, "easeType", iTween.EaseType.easeOutBounce));

        yield return new WaitForSeconds(_time + .3f);

        rippedPage.transform.localPosition = rippedStartPos;
        rippedPage.transform.rotation = Quaternion.Euler(rippedStartRot);
        rippedPage.SetActive(false);

        rippedCalendarCrown.SetActive(false);
    }

    void GamePaused()
    {
        //grey out the back
        GreyOut(true, false);
        //show pause
        ShowPauseMenu();
    }
    void GameUnPaused()
    {
        Time.timeScale = 1.0f;
        //ungrey out the back
        GreyOut(false, false);
        //hide pause
        HidePauseMenu();
    }


    /// <summary>
    /// currentState decides the direction. Outside EndWeek the screen opens and freezes the game;
    /// in EndWeek it closes and resumes at a time scale of 1. Opening saves _finishedWeek as
    /// lastWeek, and closing uses it to pick the background, so week 8 gives backgroundSprites[1].
    /// </summary>
    void ToggleEndOfWeekMenu(int _finishedWeek, int _moneyEarned)
    {
        if (currentState != GameMenuState.EndWeek)
        {
            HeyzapHandler.instance.ShowBannerAd();
            //switch the line around
            //this is a hack to fix failing layout upate
            calendarButtons[0].SetActive(true);
            calendarButtons[1].SetActive(false);
            currentState = GameMenuState.EndWeek;

            //freeze the game
            Time.timeScale = 0.0f;

            endWeekGroup.SetActive(true);

            GreyOut();
            endOfWeekBestMoneyText.text = SaveManager.instance.gameSaveData.mostInOneRun.ToString("n0");
            endOfWeekMoneyEarnedText.text = _moneyEarned.ToString("n0");

            SaveManager.instance.gameSaveData.ChangeSaveData(-1, -1, -1, null, _lastWeek: _finishedWeek);
        }
        else
        {
            HeyzapHandler.instance.HideBannerAd();
            currentState = GameMenuState.Game;
            Time.timeScale = 1.0f;
            GreyOut(false, false);
            endWeekGroup.SetActive(false);
            backgroundImage.sprite = backgroundSprites[SaveManager.instance.gameSaveData.lastWeek % 7];
        }

        // Runs in both directions, setting the controller's secondChanceTimer to 1.5.
        GameController.instance.secondChanceTimer = 1.5f;
    }


    //overall method to show endgame data and animations

    void gameOverStart(int _moneyEarned, int _lastDay)
    {
        // Sets the Over state again so the screen stays consistent even when this is reached
        // without OnGameOver setting it first.
        currentState = GameMenuState.Over;

        gameOverMoneyEarnedText.text = _moneyEarned.ToString("n0");
        //check of this is a new high score

        bool wasHighScore = (SaveManager.instance.gameSaveData.mostInOneRun >= _moneyEarned) ? false : true;

        // Order matters: wasHighScore is computed before this call updates the saved best. With a
        // best of 500, earning 600 gives true and the best label then reads 600; earning exactly
        // 500 gives false.
        SaveManager.instance.CheckMostInOneRun(_moneyEarned);

        gameOverBestMoneyText.text = SaveManager.instance.gameSaveData.mostInOneRun.ToString("n0");

        // The bubble stays hidden until ShowGameOverMenu pops it in after the mascot lands.
        gameOverMascotBubbleGroup.SetActive(false);

        //calling overall showing member will call individual showings
        GreyOut();

        StartCoroutine(ShowGameOverMenu(wasHighScore));

        // gameResult reports the score, the best after the update, whether it was a new best, and
        // the controller's current day.
        DeltaDNA.EventBuilder gameResult = new EventBuilder()
            .AddParam("afAttrMediaSource", AnalyticsManager.instance.afAttrMediaSource)
            .AddParam("afAttrCampaign", AnalyticsManager.instance.afAttrCampaign)
            .AddParam("isReplay", SaveManager.instance.scoopSelectRestart)
            .AddParam("thumbUserDaysInGame", PlayerPrefs.GetInt("DaysSinceStart"))
            .AddParam("thumbAdvID", AnalyticsManager.instance.thumbAdvID)
            .AddParam("score", _moneyEarned)
            .AddParam("bestScore", SaveManager.instance.gameSaveData.mostInOneRun)
            .AddParam("isBestScore", wasHighScore)
            .AddParam("dayReached", GameController.instance.currentDay);
           
        DDNA.Instance.RecordEvent("gameResult", gameResult);
    }

    /// <summary>
    /// _toBlack takes priority over _toGrey and applies instantly. The grey paths fade over .25 s
    /// of unscaled time through GreyUpdate. Input blocking turns on at once when the overlay is
    /// shown, and turns off at once when the fade-out starts.
    /// </summary>
    void GreyOut(bool _toGrey = true, bool _toBlack = false)
    {
        if (_toBlack)
        {
            greyoutImage.color = Color.black;
            greyoutImage.GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
        else if (_toGrey)
        {
            iTween.ValueTo(greyoutImage.gameObject,
                iTween.Hash(
                    "from", new Color(.2f, .2f, .25f, 0),
                    "to", new Color(.2f, .2f, .25f, .85f),
                    "time", .25f,
                    "onupdatetarget", gameObject,
                    "onupdate", "GreyUpdate",
                    "ignoretimescale", true)
                );

            greyoutImage.GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
        else
        {
            iTween.ValueTo(greyoutImage.gameObject,
                iTween.Hash(
                    "from", new Color(.2f, .2f, .25f, .7f),
                    "to", new Color(.2f, .2f, .25f, 0),
                    "time", .25f,
                    "onupdatetarget", gameObject,
                    "onupdate", "GreyUpdate",
                    "ignoretimescale", true)
                );
            greyoutImage.GetComponent<CanvasGroup>().blocksRaycasts = false;
        }
    }

    /// <summary>
    /// iTween calls this by name from the onupdate strings in GreyOut, so renaming it needs those
    /// strings changed too.
    /// </summary>
    void GreyUpdate(Color _color)
    {
        greyoutImage.color = _color;
    }

    /// <summary>
    /// A lastWeek of 7 or more is pulled back to 6, and then the current scene is reloaded through
    /// AdvanceLevel.
    /// </summary>
    void GameRetry()
    {
        //keep the day on the same week you failed
        if (SaveManager.instance.gameSaveData.lastWeek >= 7)
        {
            SaveManager.instance.gameSaveData.lastWeek = 6;
        }

        StartCoroutine(AdvanceLevel(Application.loadedLevelName));
    }

    //shows the game over menu
    IEnumerator ShowGameOverMenu(bool _highScore)
    {
        // Every wait in this routine loops on realtimeSinceStartup, so the sequence runs even when
        // Time.timeScale is 0.
        isgameOver = true;

        //set the group to active
        gameOverGroup.SetActive(true);

        Vector3 mascotPos;

        // With ads off, the mascot sits 55 units below its base position; otherwise it sits 40
        // units above it.
        if (SaveManager.instance.gameSaveData.noAds || SaveManager.instance.forceNoAds)
        {
            mascotPos = gameOverMascotGroupPosition - new Vector3(0, 55, 0);
        }
        else
        {
            mascotPos = gameOverMascotGroupPosition + new Vector3(0, 40, 0);

        }
        //slide mascot doen
        iTween.MoveTo(gameOverMascotGroup, iTween.Hash("position", mascotPos, "islocal", true, "time", .52f, "easetype", iTween.EaseType.spring, "ignoretimescale", true));

        //wait the time for the mascot to appear
        float _time = .52f;
        float _startTime = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup < _startTime + _time)
        {
            yield return null;
        }


        //show the thought bubble
        _startTime = Time.realtimeSinceStartup;
        _time = .2f;

        gameOverMascotBubbleGroup.SetActive(true);
        iTween.PunchScale(gameOverMascotBubbleGroup.gameObject,
            iTween.Hash(
                "amount", new Vector3(.3f, .3f, 0),
                 "time", .6f,
                 "ignoretimescale", true
                )
            );

        while (Time.realtimeSinceStartup < _startTime + _time)
        {
            yield return null;
        }

        _startTime = Time.realtimeSinceStartup;
        _time = .25f;
        //move the sign back in view
        iTween.MoveTo(gameOverSign, iTween.Hash("position", gameOverSignPosition, "islocal", true, "time", .5f, "easetype", iTween.EaseType.spring, "ignoretimescale", true));

        // The sign's tween lasts .5 s but only .25 s is waited here, so this step overlaps the
        // next one.
        while (Time.realtimeSinceStartup < _startTime + _time)
        {
            yield return null;
        }

        _startTime = Time.realtimeSinceStartup;
        _time = .25f;
        AudioManager.instance.PlayAudioClip(SFXType.swish, 1.0f);

        if (_highScore)
        {
            while (Time.realtimeSinceStartup < _startTime + _time)
            {
                yield return null;
            }
            _startTime = Time.realtimeSinceStartup;
            _time = .06115f;

            // The high-score branch sets Time.timeScale to 1 for its effects and sets it back to 0
            // at the end.
            Time.timeScale = 1.0f;
            highScoreParticles.Play();
            AudioManager.instance.PlayAudioClip(SFXType.drumroll, 1.0f);
            // Twelve quick steps of .06115 s each (about .73 s in total) pulse the mask height up
            // to 20, 30, 35, 30, 40 and 50, returning to 0 between pulses, before the big reveal.
            iTween.ValueTo(highScoreMask.gameObject,
            iTween.Hash(
                "from", 0.0f,
                "to", 20.0f,
                "time", _time,
                "easetype", iTween.EaseType.spring,
                "onupdatetarget", gameObject,
                "onupdate", "HighScoreMaskUpdate",
                "ignoretimescale", true)
            );

            while (Time.realtimeSinceStartup < _startTime + _time)
            {
                yield return null;
            }

            _startTime = Time.realtimeSinceStartup;
            _time = .06115f;

            iTween.ValueTo(highScoreMask.gameObject,
        iTween.Hash(
            "from", 20.0f,
            "to", 0.0f,
            "time", _time,
            "onupdatetarget", gameObject,
            "onupdate", "HighScoreMaskUpdate",
            "ignoretimescale", true)
        );

            while (Time.realtimeSinceStartup < _startTime + _time)
            {
                yield return null;
            }

            _startTime = Time.realtimeSinceStartup;
            _time = .06115f;

            iTween.ValueTo(highScoreMask.gameObject,
        iTween.Hash(
            "from", 0.0f,
            "to", 30.0f,
            "time", _time,
            "onupdatetarget", gameObject,
            "onupdate", "HighScoreMaskUpdate",
            "ignoretimescale", true)
        );

            while (Time.realtimeSinceStartup < _startTime + _time)
            {
                yield return null;
            }

            _startTime = Time.realtimeSinceStartup;
            _time = .06115f;

            iTween.ValueTo(highScoreMask.gameObject,
        iTween.Hash(
            "from", 30.0f,
            "to", 0.0f,
            "time", _time,
            "onupdatetarget", gameObject,
            "onupdate", "HighScoreMaskUpdate",
            "ignoretimescale", true)
        );

            while (Time.realtimeSinceStartup < _startTime + _time)
            {
                yield return null;
            }

            _startTime = Time.realtimeSinceStartup;
            _time = .06115f;

            iTween.ValueTo(highScoreMask.gameObject,
        iTween.Hash(
            "from", 0.0f,
            "to", 35.0f,
            "time", _time,
            "onupdatetarget", gameObject,
            "onupdate", "HighScoreMaskUpdate",
            "ignoretimescale", true)
        );

            while (Time.realtimeSinceStartup < _startTime + _time)
            {
                yield return null;
            }

            _startTime = Time.realtimeSinceStartup;
            _time = .06115f;

            iTween.ValueTo(highScoreMask.gameObject,
        iTween.Hash(
            "from", 35.0f,
            "to", 0.0f,
            "time", _time,
            "onupdatetarget", gameObject,
            "onupdate", "HighScoreMaskUpdate",
            "ignoretimescale", true)
        );

            while (Time.realtimeSinceStartup < _startTime + _time)
            {
                yield return null;
            }


            _startTime = Time.realtimeSinceStartup;
            _time = .06115f;

            iTween.ValueTo(highScoreMask.gameObject,
        iTween.Hash(
            "from", 0.0f,
            "to", 30.0f,
            "time", _time,
            "easetype", iTween.EaseType.spring,
            "onupdatetarget", gameObject,
            "onupdate", "HighScoreMaskUpdate",
            "ignoretimescale", true)
        );

            while (Time.realtimeSinceStartup < _startTime + _time)
            {
                yield return null;
            }

            _startTime = Time.realtimeSinceStartup;
            _time = .06115f;

            iTween.ValueTo(highScoreMask.gameObject,
        iTween.Hash(
            "from", 30.0f,
            "to", 0.0f,
            "time", _time,
            "onupdatetarget", gameObject,
            "onupdate", "HighScoreMaskUpdate",
            "ignoretimescale", true)
        );

            while (Time.realtimeSinceStartup < _startTime + _time)
            {
                yield return null;
            }

            _startTime = Time.realtimeSinceStartup;
            _time = .06115f;

            iTween.ValueTo(highScoreMask.gameObject,
        iTween.Hash(
            "from", 0.0f,
            "to", 40.0f,
            "time", _time,
            "onupdatetarget", gameObject,
            "onupdate", "HighScoreMaskUpdate",
            "ignoretimescale", true)
        );

            while (Time.realtimeSinceStartup < _startTime + _time)
            {
                yield return null;
            }

            _startTime = Time.realtimeSinceStartup;
            _time = .06115f;

            iTween.ValueTo(highScoreMask.gameObject,
                iTween.Hash(
            "from", 40.0f,
            "to", 0.0f,
            "time", _time,
            "onupdatetarget", gameObject,
            "onupdate", "HighScoreMaskUpdate",
            "ignoretimescale", true)
        );

            while (Time.realtimeSinceStartup < _startTime + _time)
            {
                yield return null;
            }

            _startTime = Time.realtimeSinceStartup;
            _time = .06115f;

            iTween.ValueTo(highScoreMask.gameObject,
        iTween.Hash(
            "from", 0.0f,
            "to", 50.0f,
            "time", _time,
            "onupdatetarget", gameObject,
            "onupdate", "HighScoreMaskUpdate",
            "ignoretimescale", true)
        );

            while (Time.realtimeSinceStartup < _startTime + _time)
            {
                yield return null;
            }

            _startTime = Time.realtimeSinceStartup;
            _time = .06115f;

            iTween.ValueTo(highScoreMask.gameObject,
        iTween.Hash(
            "from", 50.0f,
            "to", 0.0f,
            "time", _time,
            "onupdatetarget", gameObject,
            "onupdate", "HighScoreMaskUpdate",
            "ignoretimescale", true)
        );

            while (Time.realtimeSinceStartup < _startTime + _time)
            {
                yield return null;
            }

            _startTime = Time.realtimeSinceStartup;
            _time = .25f;

            // The reveal starts from 30, not 0, so the mask jumps open slightly and then grows to
            // 350 over .25 s.
            iTween.ValueTo(highScoreMask.gameObject,
        iTween.Hash(
            "from", 30.0f,
            "to", 350.0f,
            "time", _time,
            "easetype", iTween.EaseType.spring,
            "onupdatetarget", gameObject,
            "onupdate", "HighScoreMaskUpdate",
            "ignoretimescale", true)
        );

            while (Time.realtimeSinceStartup < _startTime + _time)
            {
                yield return null;
            }

            _startTime = Time.realtimeSinceStartup;
            _time = 2.0f;


            // The action lines and crash sound hold at full height for two real seconds.
            actionLines.SetActive(true);

            AudioManager.instance.PlayAudioClip(SFXType.crash, 1.0f);
            AudioManager.instance.PlayAudioClip(SFXType.woo, 1.0f);


            while (Time.realtimeSinceStartup < _startTime + _time)
            {
                yield return null;
            }

            _startTime = Time.realtimeSinceStartup;
            _time = .05f;

            actionLines.SetActive(false);

            // The mask snaps shut from 350 in .05 s.
            iTween.ValueTo(highScoreMask.gameObject,
    iTween.Hash(
        "from", 350.0f,
        "to", 0.0f,
        "time", _time,
        "onupdatetarget", gameObject,
        "onupdate", "HighScoreMaskUpdate",
        "ignoretimescale", true)
    );

            while (Time.realtimeSinceStartup < _startTime + _time)
            {
                yield return null;
            }

            _startTime = Time.realtimeSinceStartup;
            _time = .05f;

            highScoreParticles.Stop();
            AudioManager.instance.PlayAudioClip(SFXType.flip, 1.0f);
            // Freezes the game again after the celebration.
            Time.timeScale = 0.0f;
        }
    }

    /// <summary>
    /// Width stays fixed at 1700 while iTween drives the height. Called by name from
    /// ShowGameOverMenu.
    /// </summary>
    void HighScoreMaskUpdate(float _value)
    {
        highScoreMask.sizeDelta = new Vector2(1700, _value);
    }



    /// <summary>
    /// Slides the game-over group to offscreenRightPosition over .5 s, ignoring the time scale.
    /// </summary>
    void HidegameOverMenu()
    {
        iTween.MoveTo(gameOverGroup, iTween.Hash("position", offscreenRightPosition, "islocal", true, "time", .5f, "easetype", iTween.EaseType.spring, "ignoretimescale", true));
    }

    void ShowPauseMenu()
    {
        UpdateOptions();

        if (!SaveManager.instance.gameSaveData.noAds && !SaveManager.instance.forceNoAds)
        {
            HeyzapHandler.instance.ShowBannerAd();
        }

        //make sure you can back button both menus back to back
        isgameOver = false;

        // Slides the pause group into view at local (0, -115); HidePauseMenu moves it back out to
        // x 1500 on the same y. Clearing isgameOver just before means GetIsGameOver reports false
        // while this menu is up.
        iTween.MoveTo(pauseGroup, iTween.Hash("position", new Vector3(0, -115, 0), "islocal", true, "time", .5f, "easetype", iTween.EaseType.spring, "ignoretimescale", true));
    }

    void HidePauseMenu()
    {
        // The banner is hidden here whether or not ads are on, while ShowPauseMenu shows it only
        // when they are.
        HeyzapHandler.instance.HideBannerAd();
        iTween.MoveTo(pauseGroup, iTween.Hash("position", new Vector3(1500, -115, 0), "islocal", true, "time", .5f, "easetype", iTween.EaseType.spring, "ignoretimescale", true));
    }
}
