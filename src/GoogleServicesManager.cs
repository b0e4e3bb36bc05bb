using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

#region FORMAT
/*
 * google play achievement IDs and Leaderboard IDs are stored as constants here and are called from elsewhere in the game with these variable names.
 * when the ID or the Achievement name is changed on play console, only change the constant not the achievement itself
 */
/// <summary>
/// Singleton class to handle all the google play games services and actions
/// </summary>
#endregion
public class GoogleServicesManager : MonoBehaviour
{
    #region Variables
    #region Achievement Strings
    /// <summary>
    /// Callers use these names instead of raw IDs, so an ID change on the console is made only
    /// here.
    /// </summary>
    public const string skillRookie = "ACHIEVEMENT_ID_SKILL_ROOKIE";
    public const string skillExpert = "ACHIEVEMENT_ID_SKILL_EXPERT";
    public const string skillMaster = "ACHIEVEMENT_ID_SKILL_MASTER";
    public const string skillLegend = "ACHIEVEMENT_ID_SKILL_LEGEND";
    public const string playBeginning = "ACHIEVEMENT_ID_PLAY_BEGINNING";
    public const string playPersistence = "ACHIEVEMENT_ID_PLAY_PERSISTENCE";
    public const string playPerseverence = "ACHIEVEMENT_ID_PLAY_PERSEVERENCE";
    public const string shareAchievement = "ACHIEVEMENT_ID_SHARE";
    public const string sundaeMorning = "ACHIEVEMENT_ID_SUNDAE_MORNING";
    public const string mindTheCones = "ACHIEVEMENT_ID_MIND_THE_CONES";
    public const string pileOn = "ACHIEVEMENT_ID_PILE_ON";
    public const string startedFromTheBottom = "ACHIEVEMENT_ID_STARTED_FROM_THE_BOTTOM";
    public const string roughDay = "ACHIEVEMENT_ID_ROUGH_DAY";
    public const string aLaMode = "ACHIEVEMENT_ID_A_LA_MODE";
    public const string worldClass = "ACHIEVEMENT_ID_WORLD_CLASS";
    #endregion
    #region Leaderboard Strings
    public const string baseLeaderboard = "LEADERBOARD_ID_BASE";
    #endregion
    #region Singleton
    public static GoogleServicesManager instance;
    #endregion

    private bool checkLogin = false;
    #endregion

    #region Unity Setup
    /// <summary>
    /// Used for early setup of Google Services
    /// </summary>
    private void Awake()
    {
        // Same duplicate guard as SaveManager, so only the first instance survives scene loads.
        if(instance)
        {
            Destroy(gameObject);
            return;
        }
        
        PlayGamesPlatform.DebugLogEnabled = true;
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
    /// <summary>
    /// On resume only, a player no longer signed in has autoLogin cleared, which also writes the
    /// save file.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if(!pause)
            if(!PlayGamesPlatform.Instance.IsAuthenticated())
                SaveManager.instance.gameSaveData.ChangeSaveData(_autoLogin:false); //set autologin to false if not authenticated after pause
    }
	#endregion

	#region Core

	#region Login/Toggle-In/Out
	/// <summary>
	/// Called to initalise google play games
	/// </summary>
	public void GSInit()
    {
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();

        // Because this toggles, calling GSInit while already signed in signs the player out.
        GSToggleLogin();
    }

    /// <summary>
    /// Called by the user, this will toggle login status
    /// </summary>
    public void GSToggleLogin()
    {
        if (!PlayGamesPlatform.Instance.IsAuthenticated())
        {
            GSLogin();
        }
        else
        {
            GSLogout();
        }
    }

    /// <summary>
    /// Login to google play games
    /// </summary>
    private void GSLogin()
    {
        // Cleared before the attempt, so autoLogin stays false if authentication fails or no
        // callback arrives. Only success sets it back.
        SaveManager.instance.gameSaveData.ChangeSaveData(_autoLogin: false);

        PlayGamesPlatform.Instance.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Debug.Log("Sucessfully Logged in.");
                SaveManager.instance.gameSaveData.ChangeSaveData(_autoLogin: true);

                //on successful login, register to player exit/sign out
                PlayGamesPlatform.Instance.RegisterForSignOut(() =>
                {
                    SaveManager.instance.gameSaveData.ChangeSaveData(_autoLogin: false);
                });
            }
            else
            {
                Debug.LogWarning("Failed to Log in Succesfully.");
            }

            //call authentication change on menus if a menu exists
            if(GameObject.FindGameObjectWithTag("GameMenu") != null)
                GameObject.FindGameObjectWithTag("GameMenu").GetComponent<GenericMenu>().CheckGoogleLogin();
        });
    }

    /// <summary>
    /// Logout of google play games
    /// </summary>
    private void GSLogout()
    {
        // Cleared before SignOut, so a player who chose to sign out is not signed in automatically
        // next launch.
        SaveManager.instance.gameSaveData.ChangeSaveData(_autoLogin: false);

        PlayGamesPlatform.Instance.SignOut();

        //call authentication change on menu
        if(GameObject.FindGameObjectWithTag("GameMenu") != null)
            GameObject.FindGameObjectWithTag("GameMenu").GetComponent<GenericMenu>().CheckGoogleLogin();
    }
    #endregion

    #region Social

    #region Leaderboards
    /// <summary>
    /// Post score to a Google LeaderBoard
    /// </summary>
    /// <param name="_score">Score to post</param>
    /// <param name="_leaderboard">Leaderboard to post to</param>
    public void GSPostScore(int _score, string _leaderboard)
    {
        // No sign-in check here. The outcome is seen only in the callback's log.
        PlayGamesPlatform.Instance.ReportScore(_score, _leaderboard, (bool success) =>
        {
            if (success)
            {
                Debug.Log("Sucessfully Posted Score of " + _score + " to " + _leaderboard + " leaderboard.");
            }
            else
            {
                Debug.LogWarning("Failed to Post Score Successfully.");
            }
        });
    }

    /// <summary>
    /// Show a Google LeaderBoard to the user
    /// </summary>
    public void GSShowLeaderboard()
    {
        // When signed out, this starts sign-in instead. The board is not shown once sign-in
        // completes.
        if (PlayGamesPlatform.Instance.IsAuthenticated())
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
        else
            GSLogin();
    }

    public void GSShowLeaderboard(string _leaderboard)
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
            PlayGamesPlatform.Instance.ShowLeaderboardUI(_leaderboard);
        else
            GSLogin();
    }
    #endregion

    #region Achievements
    /// <summary>
    /// Unlock a Google Achievement
    /// </summary>
    /// <param name="_achievement">Achievement to unlock</param>
    public void GSUnlockAchievement(string _achievement)
    {
        // Does nothing while signed out; the unlock is not kept for later.
        if(PlayGamesPlatform.Instance.IsAuthenticated())
            PlayGamesPlatform.Instance.ReportProgress(_achievement, 100f, (bool success) => {
                if(success)
                    Debug.Log("Sucessfully Unlocked " + _achievement + " achievement.");
                else
                {
                    Debug.LogWarning("Failed to Unlock Achievement Successfully.");
                }
            });
    }

    /// <summary>
    /// Unlock a Google Achievement
    /// </summary>
    /// <param name="_achievement">Achievement to unlock</param>
    /// <param name="_incrementValue">Amount to increment the achievement by if incremental (0-100)</param>
    public void GSUnlockAchievement(string _achievement, float _incrementValue)
    {
        // Progress is a percentage: 100 unlocks, as the single-argument overload does.
        if (PlayGamesPlatform.Instance.IsAuthenticated())
            PlayGamesPlatform.Instance.ReportProgress(_achievement, _incrementValue, (bool success) => {
                if (success)
                    Debug.Log("Sucessfully Unlocked " + _achievement + " achievement.");
                else
                {
                    Debug.LogWarning("Failed to Unlock Achievement Successfully.");
                }
            });
    }

    /// <summary>
    /// Reveal a Google Achievement
    /// </summary>
    /// <param name="_achievement">Achievement to reveal</param>
    public void GSRevealAchievement(string _achievement)
    {
        // Progress 0 reveals a hidden achievement without unlocking it.
        if (PlayGamesPlatform.Instance.IsAuthenticated())
            PlayGamesPlatform.Instance.ReportProgress(_achievement, 0f, (bool success) => {
                if (success)
                    Debug.Log("Sucessfully Revealed " + _achievement + " achievement.");
                else
                {
                    Debug.LogWarning("Failed to Reveal Achievement Successfully.");
                }
            });
    }

    /// <summary>
    /// Shows achievements to the user
    /// </summary>
    public void GSShowAchievements() 
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
            PlayGamesPlatform.Instance.ShowAchievementsUI();
        else
            GSLogin();
    }
	#endregion
	#endregion
	#endregion
}
