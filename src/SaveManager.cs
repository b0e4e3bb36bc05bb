/*
 * Keeps one SaveData record for the game and writes it as a binary file in the app's persistent
 * data folder. On the first Awake the manager picks a quality tier from device memory and applies
 * it. It then optionally wipes the save and loads it, creating a default save when no file exists.
 * Other code reads and changes gameSaveData through the static instance, and ChangeSaveData and
 * the unlock and record helpers write the whole record back to disk after each change. Loading
 * goes through a type binder, and a file that fails to deserialize is replaced by a default save.
 */
using System;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine.SceneManagement;

public class SaveManager : MonoBehaviour
{
    #region Variables
    #region Singleton
    /// <summary>
    /// Set by the first SaveManager to wake. Later copies destroy themselves, so this keeps
    /// pointing at the first one for the whole run.
    /// </summary>
    public static SaveManager instance;
    #endregion

    [Header("Save Data")]
    public SaveData gameSaveData;
    [SerializeField]
    private string gameSaveDataPath;

    public bool scoopSelectRestart;

    [Header("Delete?")]
    [Tooltip("Delete the save on awake? (true deletes)")]
    public bool deleteSaveOnAwake;
    public bool forceNoAds;
    #endregion

    #region Unity Setup
    private void Awake()
    {
        // A second manager removes itself here, before it can reset the path or reload the save
        // over the live record.
        if(instance)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);

        gameSaveDataPath = Application.persistentDataPath + "/gameData.dat";

        #region PlayerPrefs set on first run
        //Quality setting, if first run quality setting doesnt exist then create it after device check
        if (!PlayerPrefs.HasKey("QualitySetting"))
        {
            // systemMemorySize is in megabytes: 3000 gives tier 3, 1500 gives tier 2, and 512
            // gives tier 1 and also sets the BadPhone flag. The tier is stored, so this choice is
            // made only on the first run.
            if (SystemInfo.systemMemorySize > 2000)
                PlayerPrefs.SetInt("QualitySetting", 3); //high
            else if (SystemInfo.systemMemorySize > 600)
                PlayerPrefs.SetInt("QualitySetting", 2); //medium
            else
            {
                PlayerPrefs.SetInt("BadPhone", 1);
                PlayerPrefs.SetInt("QualitySetting", 1); //low
            }
        }
        #endregion
        #region Settings Quality Setting Load/Save
        // A stored value other than 1 or 3, such as 0, falls to the default branch and gets the
        // medium settings.
        switch(PlayerPrefs.GetInt("QualitySetting"))
        {
            case 1: //low
            Application.targetFrameRate = 45;
            QualitySettings.SetQualityLevel(0);
            break;
            
            case 2: //medium
            default:
            Application.targetFrameRate = 60;
            QualitySettings.SetQualityLevel(1);
            break;

            case 3: //high
            Application.targetFrameRate = 60;
            QualitySettings.SetQualityLevel(2);
            break;
        }
        #endregion

        // Delete runs before Load, so with the flag set the game starts from a fresh default save.
        // Both depend on gameSaveDataPath being set above.
        if(deleteSaveOnAwake)
            DeleteGameData();

        LoadGameData();
    }
    #endregion

    #region Core
    public void SaveGameData()
    {
        //For Binary file formatting
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create truncates any existing save, so the whole record is written again on every
        // save.
        FileStream file = File.Create(gameSaveDataPath);

        bf.Serialize(file, gameSaveData);
        file.Close();
    }

    public void LoadGameData()
    {
        if(File.Exists(gameSaveDataPath))
        {
            BinaryFormatter bf = new BinaryFormatter();
            // The binder allows only SaveData and its bool and int arrays. Any other type makes
            // Deserialize throw SerializationException, as a cut-off or damaged file does; such a
            // file is replaced with a default save.
            bf.Binder = new SaveDataBinder();
            try
            {
                using (FileStream file = File.Open(gameSaveDataPath, FileMode.Open))
                    gameSaveData = (SaveData)bf.Deserialize(file);
            }
            catch (SerializationException)
            {
                // A file rejected by the binder or cut short lands here. DeleteGameData overwrites
                // it with a default record and also sets gameSaveData to that record.
                DeleteGameData();
            }

            // Runs for both loaded and replaced data, to fill null arrays and zero currency with
            // defaults.
            gameSaveData.CheckSaveData();
        }
        else //create new save data
        {
            gameSaveData = new SaveData();
            gameSaveData.CheckSaveData();
            SaveGameData();
        }
    }

    public void DeleteGameData()
    {
        // When no file exists nothing happens, and gameSaveData keeps its current value.
        if(File.Exists(gameSaveDataPath))
        {
            BinaryFormatter bf = new BinaryFormatter();

            File.Delete(gameSaveDataPath);
            FileStream file = File.Create(gameSaveDataPath);

            gameSaveData = new SaveData();

            bf.Serialize(file, gameSaveData);
            file.Close();
        }
    }

    #region Level Unlock
    /// <summary>
    /// _level is an index into levelsUnlocked, 0 to 6 for the default array. The file is written
    /// only when that level was still locked.
    /// </summary>
    public void UnlockLevel(int _level)
    {
        if(!CheckUnlockedLevel(_level))
        {
            gameSaveData.levelsUnlocked[_level] = true;
            instance.SaveGameData();
        }
    }
    public bool CheckUnlockedLevel(int _level)
    {
        return gameSaveData.levelsUnlocked[_level];
    }
    #endregion

	#region Achievements
    /// <summary>
    /// Only a hidden entry (-1) becomes achieved (1); an entry at 0 or 1 is left alone and nothing
    /// is saved. Example: index 2 at -1 becomes 1 and the file is rewritten.
    /// </summary>
    public void SaveAchievements(int _index)
    {
        if(gameSaveData.achievements[_index] == -1)
        {
            gameSaveData.achievements[_index] = 1; //1 = acheived, 0 = revealed, -1 = hidden
            instance.SaveGameData();
        }
    }
    
    /// <summary>
    /// Keeps the highest day seen: with furthestDay at 5, passing 3 leaves 5 and passing 8 stores
    /// 8. The file is written in both cases.
    /// </summary>
    public void CheckFurthestDay(int _day)
    {
        if(_day > gameSaveData.furthestDay)
            gameSaveData.furthestDay = _day;
        instance.SaveGameData();
    }

    /// <summary>
    /// The high score event fires only when the amount beats the stored record; an equal amount
    /// does not count. The save below runs either way.
    /// </summary>
    public void CheckMostInOneRun(int _money)
    {
        if(_money > gameSaveData.mostInOneRun)
        {
            gameSaveData.mostInOneRun = _money;
            #region Event Call
            EventManager.TriggerNewHighScore(new EventData(_money, 0, 0, 0.0f, 0.0f, string.Empty, null, null, null, null));
            #endregion
        }

        instance.SaveGameData();
    }
	#endregion
    #endregion

    #region Save Binder
    //Only allows the save data type to be read back from the save file
    private sealed class SaveDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Returning null lets the formatter resolve these three names the usual way. Any other
            // type name stops the read with the exception below.
            if (typeName == typeof(SaveData).FullName || typeName == "System.Boolean[]" || typeName == "System.Int32[]")
                return null;
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }
    #endregion
}

/// <summary>
/// Serialized as a whole by BinaryFormatter, so its field types must be ones that SaveDataBinder
/// lets through.
/// </summary>
[Serializable]
public class SaveData
{
    #region Variables
    #region State Related
    public int lastScreen; //last screen user was on
    #endregion
    #region Currency Related
    public int currentCurrency, totalCurrency; //current amount of coins they have, total amount they have ever got
    #endregion
    #region Levels
    public bool[] levelsUnlocked; //list of all unlocked levels
    #endregion
    #region Mutes
    public bool soundMute, musicMute, vibrationMute; //boolean values to hold whether things are muted or not
    #endregion
    #region Google
    public bool autoLogin; //automatically login to google play games on launch?
    #endregion
    #region Achievements
    public bool tutorialComplete, tutorialLevelComplete;
    public bool boughtAds;
    public int lastWeek;
    public int furthestDay;
    /// <summary>
    /// One entry per tracked achievement: -1 hidden, 0 revealed, 1 achieved. There are nine entries
    /// by default.
    /// </summary>
    public int[] achievements;
    public bool noAds;
    public int mostInOneRun;
    public int gamesPlayed;
    #endregion
    #endregion

    #region Methods
    #region Initalisation
    //Sets Savedata to default values
    public SaveData()
    {
        // Defaults for a new player: 30 coins with the total equal to that, seven locked levels,
        // vibration muted, auto login on and all nine achievements hidden.
        lastScreen = 0;
        currentCurrency = 30;
        totalCurrency = currentCurrency;
        levelsUnlocked = new bool[7];
        soundMute = false;
        musicMute = false;
        vibrationMute = true;
        autoLogin = true;
        tutorialComplete = false;
        tutorialLevelComplete = false;
        boughtAds = false;
        lastWeek = 0;
        furthestDay = 0;
        achievements = new int[9] //-1 is locked, 0 is revealed, 1 is acheived
            { -1, -1, -1, -1, -1, -1, -1, -1, -1 };
        noAds = false;
        mostInOneRun = 0;
        gamesPlayed = 0;
    }

    //Sets savedata to set value
    public SaveData(int _lastScreen, int _currentCurrency, int _totalCurrency, bool[] _levelsUnlocked, bool _soundMute, bool _musicMute, bool _vibrationMute, bool _autoLogin, bool _tutorialComplete, bool _tutorialLevelComplete, bool _boughtAds, int _lastWeek, int _furthestDay, int[] _achievements, bool _noAds, int _mostInOneRun, int _gamesPlayed)
    {
        // The arrays passed in are stored as references, not copied, so later changes the caller
        // makes to them show in this record.
        lastScreen = _lastScreen;
        currentCurrency = _currentCurrency;
        totalCurrency = _totalCurrency;
        levelsUnlocked = _levelsUnlocked;
        soundMute = _soundMute;
        musicMute = _musicMute;
        vibrationMute = _vibrationMute;
        autoLogin = _autoLogin;
        tutorialComplete = _tutorialComplete;
        tutorialLevelComplete = _tutorialLevelComplete;
        boughtAds = _boughtAds;
        lastWeek = _lastWeek;
        furthestDay = _furthestDay;
        achievements = _achievements;
        noAds = _noAds;
        mostInOneRun = _mostInOneRun;
        gamesPlayed = _gamesPlayed;
    }
    #endregion

    /// <summary>
    /// An argument left at its default means no change: -1 for most ints and null for arrays and
    /// bools, but 0 for _furthestDay. So furthestDay cannot be set to 0 here, and the other ints
    /// cannot be set to -1. Example: ChangeSaveData(_autoLogin: false) changes only autoLogin.
    /// </summary>
    public void ChangeSaveData(int _lastScreen = -1, int _currentCurrency = -1, int _totalCurrency = -1, bool[] _levelsUnlocked = null, bool? _soundMute = null, bool? _musicMute = null, bool? _vibrationMute = null, bool? _autoLogin = null, bool? _tutorialComplete = null, bool? _tutorialLevelComplete = null, bool? _boughtAds = null, int _lastWeek = -1, int _furthestDay = 0, int[] _achievements = null, bool? _noAds = null, int _mostInOneRun = -1, int _gamesPlayed = -1)
    {
        if(_lastScreen != -1)
            lastScreen = _lastScreen;
        if(_currentCurrency != -1)
            currentCurrency = _currentCurrency;
        if(_totalCurrency != -1)
            totalCurrency = _totalCurrency;
        if(_levelsUnlocked != null)
            levelsUnlocked = _levelsUnlocked;
        if(_soundMute != null)
            soundMute = (bool)_soundMute;
        if(_musicMute != null)
            musicMute = (bool)_musicMute;
        if(_vibrationMute != null)
            vibrationMute = (bool)_vibrationMute;
        if(_autoLogin != null)
            autoLogin = (bool)_autoLogin;
        if(_tutorialComplete != null)
            tutorialComplete = (bool)_tutorialComplete;
        if(_tutorialLevelComplete != null)
            tutorialLevelComplete = (bool)_tutorialLevelComplete;
        if(_boughtAds != null)
            boughtAds = (bool)_boughtAds;
        if(_lastWeek != -1)
            lastWeek = _lastWeek;
        if(_furthestDay != 0)
            furthestDay = _furthestDay;
        if(_achievements != null)
            achievements = _achievements;
        if(_noAds != null)
            noAds = (bool)_noAds;
        if(_mostInOneRun != -1)
            mostInOneRun = _mostInOneRun;
        if(_gamesPlayed != -1)
            gamesPlayed = _gamesPlayed;

        // Every call writes the file, even when no argument changed anything, and it needs
        // SaveManager.instance to exist.
        SaveManager.instance.SaveGameData();
    }

    public void CheckSaveData()
    {
        // A saved balance of 0 is read back as 30, and a zero total is then set to that current
        // balance.
        if(currentCurrency == 0)
            currentCurrency = 30;
        if(totalCurrency == 0)
            totalCurrency = currentCurrency;
        if(levelsUnlocked == null)
            levelsUnlocked = new bool[7];
        if(achievements == null)
            achievements = new int[9] { -1, -1, -1, -1, -1, -1, -1, -1, -1 };
    }

    /// <summary>
    /// Reads levelsUnlocked indexes 0 to 6 directly, so an array shorter than seven throws here.
    /// achievements must not be null.
    /// </summary>
    public override string ToString()
    {
        string _output = string.Empty;
        int _intCounter;

        _output += "SaveData: {\n";
        _output += ", lastScreen: " + lastScreen + "\n";
        _output += ", soundMute: " + soundMute + ", musicMute: " + musicMute + ", vibrationMute" + vibrationMute + "\n";
        _output += ", currentCurrency: " + currentCurrency + "\n";
        _output += ", totalCurrency: " + totalCurrency + "\n";
        _output += ", levelsUnlocked: 1 " + levelsUnlocked[0] + ", 2 " + levelsUnlocked[1] + ", 3 " + levelsUnlocked[2] + ", 4 " + levelsUnlocked[3] + ", 5 " + levelsUnlocked[4] + ", 6 " + levelsUnlocked[5] + ", 7 " + levelsUnlocked[6] + "\n";
        _output += ", autoLogin: " + autoLogin + "\n";
        _output += ", tutorialComplete: " + tutorialComplete + ", tutorialLevelComplete: " + tutorialLevelComplete;
        _output += ", boughtADs: " + boughtAds + "\n";
        _output += ", lastWeek: " + lastWeek + "\n";
        _output += ", furthestDay: " + furthestDay + "\n}";
        _output += ", achievements : ";
        for(_intCounter = 0; _intCounter < achievements.Length; _intCounter++)
        {
            _output += _intCounter + " " + achievements[_intCounter] + ", ";
        }

        return _output;
    }
	#endregion
}
