using UnityEngine;
using UnityEngine.UI;
using System.Collections;

//Main Menu Script
//Controls all the menu UI elements
//Handles leveling up new areas/weeks
public class MainMenu : GenericMenu
{
    //keep track of our current menu state
    private MainMenuState currentState;
    private enum MainMenuState
    {
        Main,
        Options,
        Credits
    }

    #region Menu UI References
    [Header("Level Select References")]
    public CanvasGroup levelSelectGroup;
    public UnityEngine.UI.ScrollRect levelSelectScrollRect;

    public LevelUIGroup[] levelGroups;

    [Header("Level Info References")]
    public Text levelNumberText;
    public GameObject levelBestGroup;
    public GameObject levelDayIndicator;
    public Text levelBestText;
    public Text levelNameText;

    [Header("Menu References")]
    //options group to slide in to view
    public GameObject optionsGroup;
    public GameObject creditsGroup;

    //Fade for the options and cutscene
    public Image greyoutImage;

    //Option Images
    [Header("Options References")]
    public Image soundsEffectsImage;
    public Image musicImage;
    public Image vibrationImage;
    public Image restoreImage;
    public Image googleServicesImage;

    public Button qualitySettingsButton;
    public Text qualitySetting;



    private string[] levelNames = new string[7] { "Stand", "Truck", "Parlor", "Factory", "City", "Satellite", "Planet" };

    #endregion

    #region Internal Use Variables
    //Volume information
    //sound effect within this class
    public float bellVolume = 1;
    #endregion

    #region Monobehaviour Cycle
    protected override void OnEnable()
    {
        base.OnEnable();

        EventManager.EnterLevelMenu += OnEnterLevelMenu;
        EventManager.LevelSelectedChanged += OnLevelSelectedChanged;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        EventManager.EnterLevelMenu -= OnEnterLevelMenu;
        EventManager.LevelSelectedChanged -= OnLevelSelectedChanged;
    }

    private void OnEnterLevelMenu(EventData data)
    {
        AudioManager.instance.PlayMenuMusic();
        CheckDeviceType();
        CheckUnlockedLevels();
    }

    /// <summary>
    /// A level group is named only if it is unlocked. Group n covers days 5n+1 to 5n+5, so with
    /// furthestDay 12, (12-1)/5 = 2 and groups 0 to 2 show names. The label is the group's first
    /// day, for example group 2 shows 11.
    /// </summary>
    private void OnLevelSelectedChanged(EventData data)
    {
        if ((SaveManager.instance.gameSaveData.furthestDay - 1) / 5 >= data.value)
        {
            levelNumberText.text = (data.value * 5 + 1).ToString();
            levelNameText.text = levelNames[data.value];
        }
        else
        {
            levelNumberText.text = (data.value * 5 + 1).ToString();
            levelNameText.text = "?????";
        }
    }

    //override the start function since we need to include some audio loading as well
    protected override void Start()
    {
        base.Start();

        //Trigger enter level menu
        EventManager.TriggerEnterLevelMenu(new EventData(0, 0, 0, 0f, 0f, "start"));

        //Display and load the current high score and scoop number
        levelDayIndicator.SetActive(true);
        // The "n0" format adds group separators with no decimals, for example 12345 becomes
        // 12,345.
        levelBestText.text = SaveManager.instance.gameSaveData.mostInOneRun.ToString("n0");

        Time.timeScale = 1;

        //show the banner unless ads have been removed
        if ((SaveManager.instance.gameSaveData.noAds == false) && (SaveManager.instance.forceNoAds == false))
        {
            HeyzapHandler.instance.ShowBannerAd();
        }

        // The label is only set for stored values 1 to 3. Otherwise it keeps whatever text it had
        // in the scene.
        switch (PlayerPrefs.GetInt("QualitySetting"))
        {
            case 1:
                qualitySetting.text = "Low";
                break;
            case 2:
                qualitySetting.text = "Med";
                break;
            case 3:
                qualitySetting.text = "High";
                break;
        }
    }
    #endregion

    #region Internal Use Functions
    // UI EVENT -- Main Menu Event Listener for user pressing the OPTIONS button
    public void OptionsButton()
    {
        UpdateOptions();

        // Options acts as a toggle. From Credits it hides Credits, which slides Options back in
        // and returns the state to Options.
        switch (currentState)
        {
            case MainMenuState.Main:
                ShowPopUp(MainMenuState.Options);
                break;
            case MainMenuState.Options:
                BackButton();
                break;
            case MainMenuState.Credits:
                HidePopUp(MainMenuState.Credits);
                break;
        }
    }

    //UI Event -- Sound & Music functionality buttons in options group
    public void ToggleSound()
    {
        // The save stores the state AudioManager reports after the toggle, not the requested
        // value. The effect sound plays after unmuting, so it is only heard when effects are on.
        AudioManager.instance.ToggleMuteSFXAudio(!AudioManager.instance.isSFXAudioMuted);
        SaveManager.instance.gameSaveData.ChangeSaveData(_soundMute: AudioManager.instance.isSFXAudioMuted);
        AudioManager.instance.PlayAudioClip(SFXType.woo);
        UpdateOptions();
    }

    //UI Event -- Sound & Music functionality buttons in options group
    public void ToggleMusic()
    {
        AudioManager.instance.ToggleMuteBGMAudio(!AudioManager.instance.isBGMAudioMuted);
        SaveManager.instance.gameSaveData.ChangeSaveData(_musicMute: AudioManager.instance.isBGMAudioMuted);
        UpdateOptions();
    }

    //UI Event -- Sound & Music functionality buttons in options group
    public void ToggleVibration()
    {
        SaveManager.instance.gameSaveData.ChangeSaveData(_vibrationMute: !SaveManager.instance.gameSaveData.vibrationMute);
        UpdateOptions();
        // The sample vibration fires after the new setting is saved, so the player feels the
        // result when vibration is on.
        Vibration.Vibrate(100);
    }

    //UI Event
    public void CreditsButton()
    {
        ShowPopUp(MainMenuState.Credits);
    }

    /// <summary>
    /// Quality cycles Low to Med to High and back to Low. Having the BadPhone key set skips High,
    /// so Med goes straight to Low. An unset or unknown value matches no case, so nothing changes.
    /// Levels 1, 2 and 3 map to quality index 0, 1 and 2, and Low also caps the frame rate at 45.
    /// </summary>
    public void QualitySettingsButton()
    {
        switch (PlayerPrefs.GetInt("QualitySetting"))
        {
            case 1:
                PlayerPrefs.SetInt("QualitySetting", 2);
                break;
            case 2:
                if (!PlayerPrefs.HasKey("BadPhone"))
                {
                    PlayerPrefs.SetInt("QualitySetting", 3);
                }
                else
                {
                    PlayerPrefs.SetInt("QualitySetting", 1);
                }
                break;
            case 3:
                PlayerPrefs.SetInt("QualitySetting", 1);
                break;
        }

        qualitySettingsButton.interactable = false;

        switch (PlayerPrefs.GetInt("QualitySetting"))
        {
            case 1:
                qualitySetting.text = "Low";
                Application.targetFrameRate = 45;
                QualitySettings.SetQualityLevel(0);
                break;
            case 2:
                qualitySetting.text = "Med";
                Application.targetFrameRate = 60;
                QualitySettings.SetQualityLevel(1);
                break;
            case 3:
                qualitySetting.text = "High";
                Application.targetFrameRate = 60;
                QualitySettings.SetQualityLevel(2);
                break;
        }

        qualitySettingsButton.interactable = true;
    }

    //UI Event
    public void TutorialButton()
    {
        StartCoroutine(AdvanceLevel(tutorialSceneString));
    }

    //UI Event -- Daily Level versus New Level
    public void NewLevelButton(int _week)
    {
        AudioManager.instance.PlayAudioClip(SFXType.bell);

        // The chosen week is saved before loading so the next scene can read it from the save
        // data.
        SaveManager.instance.gameSaveData.ChangeSaveData(_lastWeek: _week);

        StartCoroutine(AdvanceLevel(_week.ToString()));
    }

    public void HeyZapMediationTestButton()
    {
        HeyzapHandler.instance.ShowMediationSuite();
    }

    //Main-Menu Exclusive Back Function
    public override void BackButton()
    {
        // Back from the main state quits the app. From a pop-up it steps back one level, so
        // Credits goes to Options and Options goes to Main.
        switch (currentState)
        {
            case MainMenuState.Main:
                Application.Quit();
                break;
            case MainMenuState.Options:
                HidePopUp(MainMenuState.Options);
                break;
            case MainMenuState.Credits:
                HidePopUp(MainMenuState.Credits);
                break;
        }
    }

    /// Alert - This function checks whether or not the options buttons should be activated across platforms
    /// Alert - since this script actually controls/handles changing the options text, bool, and other options, I need to call it when I start the software
    /// Alert - in order to reset the buttons & text to the latest loaded version (since the options save between gameplays)
    private void CheckDeviceType()
    {
        vibrationImage.gameObject.SetActive(true);
        restoreImage.gameObject.SetActive(false);
        googleServicesImage.gameObject.SetActive(true);
    }

    //Called when the UI is called to check
    private void UpdateOptions()
    {
        // Enabled options use the pink tint. Disabled ones use a darker, partly transparent tint.
        Color color = new Color(1f, 0.53f, 0.53f);
        Color colorOff = new Color(0.4f, 0.2f, 0.2f, 0.7f);

        if (AudioManager.instance.isSFXAudioMuted)
        {
            soundsEffectsImage.color = colorOff;
        }
        else
        {
            soundsEffectsImage.color = color;
        }

        if (AudioManager.instance.isBGMAudioMuted)
        {
            musicImage.color = colorOff;
        }
        else
        {
            musicImage.color = color;
        }

        if (SaveManager.instance.gameSaveData.vibrationMute)
        {
            vibrationImage.color = colorOff;
        }
        else
        {
            vibrationImage.color = color;
        }

        CheckGoogleLogin();
    }

    //called to make sure the player can't playa  level they havent unlocked yet
    private void CheckUnlockedLevels()
    {

        int numberUnlocked = (SaveManager.instance.gameSaveData.furthestDay - 1) / 5;

        for (int i = 0; i < 7; i++)
        {
            if (i < (numberUnlocked + 1))
            {
                levelGroups[i].gameObject.SetActive(true);
                levelGroups[i].purchaseGroup.alpha = 0;
                levelGroups[i].purchaseGroup.interactable = false;
                levelGroups[i].purchaseGroup.blocksRaycasts = false;

                levelGroups[i].levelButton.interactable = true;
                levelGroups[i].levelImage.gameObject.SetActive(true);
            }
            else if (i == (numberUnlocked + 1))
            {
                levelGroups[i].gameObject.SetActive(true);
                levelGroups[i].purchaseGroup.alpha = 1;
                levelGroups[i].purchaseGroup.interactable = true;
                levelGroups[i].purchaseGroup.blocksRaycasts = true;

                levelGroups[i].levelButton.interactable = false;
                levelGroups[i].levelImage.gameObject.SetActive(false);

                //even tho this is a scrollRect, we wanna control the amount of times it swipes based on days
                levelSelectScrollRect.gameObject.GetComponent<UnityEngine.UI.Extensions.HorizontalScrollSnap>().numScreens = (i + 1);
            }
            else
            {
                levelGroups[i].gameObject.SetActive(false);
            }
        }
    }

    //Function will grey out screen while an info popup is open
    private void GreyOut(bool _togrey = true)
    {
        if (_togrey == true)
        {
            // iTween calls GreyUpdate by name on this object every frame. Renaming that method
            // breaks the fade without a compile error. "ignoretimescale" keeps the fade running
            // when timeScale is 0.
            iTween.ValueTo(greyoutImage.gameObject, iTween.Hash("from", new Color(.2f, .2f, .25f, 0f),
                                                               "to", new Color(.2f, .2f, .25f, .7f),
                                                               "time", .25f,
                                                               "onupdatetarget", gameObject,
                                                               "onupdate", "GreyUpdate",
                                                               "ignoretimescale", true));

            //need to be able to block raycast on background
            greyoutImage.GetComponent<CanvasGroup>().blocksRaycasts = true;

        }
        else
        {
            iTween.ValueTo(greyoutImage.gameObject, iTween.Hash("from", new Color(.2f, .2f, .25f, .7f),
                                                               "to", new Color(.2f, .2f, .25f, 0f),
                                                               "time", .25f,
                                                               "onupdatetarget", gameObject,
                                                               "onupdate", "GreyUpdate",
                                                               "ignoretimescale", true));

            //need to allow to block raycast on background
            greyoutImage.GetComponent<CanvasGroup>().blocksRaycasts = false;
        }
    }
    //Used by iTween (ValueTo) above to shift the grey-out color from transparent to colored
    private void GreyUpdate(Color _color)
    {
        greyoutImage.color = _color;
    }

    //Function that handles an info pop-up appearing on screen
    private void ShowPopUp(MainMenuState _popup)
    {
        switch (_popup)
        {
            case MainMenuState.Options:
                iTween.MoveTo(optionsGroup, iTween.Hash("position", centerScreenPosition, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.spring));
                currentState = MainMenuState.Options;
                GreyOut(true);
                break;
            case MainMenuState.Credits:
                iTween.MoveTo(optionsGroup, iTween.Hash("position", offscreenLeftPosition, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.spring));
                iTween.MoveTo(creditsGroup, iTween.Hash("position", centerScreenPosition, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.spring));
                currentState = MainMenuState.Credits;
                break;
        }
        // Level selection and scrolling are locked while any pop-up is up, and unlocked again on
        // any hide.
        levelSelectGroup.interactable = false;
        levelSelectScrollRect.enabled = false;
    }

    //Function that handles the current info pop-up closing off of the screen
    private void HidePopUp(MainMenuState _popup)
    {
        switch (_popup)
        {
            case MainMenuState.Options:
                iTween.MoveTo(optionsGroup, iTween.Hash("position", offscreenRightPosition, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.spring));
                currentState = MainMenuState.Main;
                GreyOut(false);
                break;
            case MainMenuState.Credits:
                iTween.MoveTo(optionsGroup, iTween.Hash("position", centerScreenPosition, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.spring));
                iTween.MoveTo(creditsGroup, iTween.Hash("position", offscreenRightPosition, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.spring));
                currentState = MainMenuState.Options;
                break;
        }
        // Hiding Credits also unlocks level selection even though Options is still showing.
        levelSelectGroup.interactable = true;
        levelSelectScrollRect.enabled = true;
    }

    //Called from UI below, plays a bell sound effect and shows the loading screen before the next level loads
    protected override IEnumerator AdvanceLevel(string _sceneName)
    {
        AudioManager.instance.PlayAudioClip(SFXType.bell, bellVolume);

        if (!isLoading)
        {
            isLoading = true;

            ShowLoadingScreen();

            if (_sceneName == tutorialSceneString)
            {
                async = Application.LoadLevelAsync(_sceneName);
            }
            else
            {
                async = Application.LoadLevelAsync("Scene_GameMenu");
            }

            yield return async;
        }
    }
    #endregion
}
