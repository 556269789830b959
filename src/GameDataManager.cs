/*
 * Stores game progress and player settings as key/value pairs. Every read and write goes through a
 * small set of static routines that use PM.CloudSave when its isAvailable flag is true and
 * ObscuredPrefs otherwise. Typed accessors take a PrefsType member and build the key from its
 * name, adding a level suffix for per-level values. Each accessor's switch lets only listed
 * members through and logs an error for the rest. Helper methods on the singleton combine stored
 * values with LevelManager lookups to decide unlocking and completion. Pausing the app calls Save,
 * and a logout erases all prefs and then raises DeletePrefsAfterLogOut.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

/// <summary>
/// Game data manager. Uses only for saving and loading prefs.
/// </summary>
public class GameDataManager : MonoBehaviour {
	/// <summary>
	/// Member names become storage keys through ToString, so renaming a member changes its key and
	/// leaves previously saved data unread; reordering members has no effect on keys. Per-level
	/// members get the level ID or suffix appended, for example crowns with level 12 gives the key
	/// "crowns12".
	/// </summary>
	public enum PrefsType{
		//per level prefs: 
		progress,
		bestBrickIndex ,
		crowns, 
		levelUnlocked,

		//per player prefs,
		energyInfinite,
		currentEnergy,
		nextEnergyIncreaseTime,
		noAds,
		temporaryUnlocked,
		tutorialWasShown,
		maxCombo,
		isPerfectCombo,

		UserTotalGamesPlayed,
		UserFT_LevelsFinished,
		UserGameWons,
		UserGameLosts,
		UserLastGamePlayedDate,
		UserFirstGamePlayedDate,
		UserLongestCombo,

		ABLevelTest,
		ShowRateMePopupWasShown,
		AppVersion,
		ABGameDesignTest,

		FirstLaunchDay,
		LastRetentionSendDay,
		SessionNumber,

		missionsData,
		lastUsedMissions,
		playerLevel,
		nextMissionsChangeTime,
		diamonds,
		chestToOpen,
		exp,
		missionChangeIntervalBrickIndex,

		progressExtreme,
		maxComboExtreme,
		crownsExtreme,
		isPerfectComboExtreme,

		levelIndexInMainMenu,
		energyInfinite24h,
		startEnergyInfinite24hTime,
		shownVideoClips,
		dust,
		freeTickets,
		energyFilling,
		revivals,
		lastReviveDailyBonusDateString,
	}

	private static GameDataManager instance = null;

	public enum ApplicationLaunchTypes{
		notDetermined,
		firstLaunch,
		firstLaunchAfterUpdate,
		normalLaunch
	} ;

	/// <summary>
	/// Starts as notDetermined and is filled in on the first read of ApplicationLaunchType; because
	/// the field is public, setting it to any other value skips that detection.
	/// </summary>
	public static ApplicationLaunchTypes applicationLaunchType;


	/// <summary>
	/// Lazy singleton: reuses a GameDataManager already in the scene, or creates a new GameObject
	/// carrying one if none exists.
	/// </summary>
	public static GameDataManager Instance
	{
		get
		{
			if (instance == null) 
			{
				// FindObjectOfType only finds active objects, so an inactive manager in the scene
				// still leads to a second one being created below.
				instance = FindObjectOfType(typeof(GameDataManager)) as GameDataManager;

				if (instance == null) 
				{
					var go = new GameObject("GameDataManager", typeof(GameDataManager));
					instance = go.GetComponent<GameDataManager>();
				}
			}
			
			return instance;
		}
	}

	/// <summary>
	/// Raised after local prefs have been erased on logout, so listeners see an empty store when
	/// they run.
	/// </summary>
	public static event Action DeletePrefsAfterLogOut;


	void Awake(){
		// The handler is added on every Awake and never removed, so each GameDataManager instance
		// that wakes adds one more subscription.
		PluginManager.LoggedOutGC += DeleteLocalPrefsAfterLogOut;
	}


	void DeleteLocalPrefsAfterLogOut(){
		if(PluginsBinding.Instance.galmelorDebug) Debug.Log("[GalmeLor] GameDataManager ::: DeleteLocalPrefsAfterLogOut");
		// The cloud reset is requested too, so both ObscuredPrefs and AndroidSave (when available)
		// are wiped before listeners are told.
		PlayerPrefsDeleteAll (true);
		if (DeletePrefsAfterLogOut!=null) {
			DeletePrefsAfterLogOut ();
		}
	}

	#region Per level prefs

	//======================================
	public void SetIntPerLevelPrefs(PrefsType type, int levelID, int val)
	{
		// Only per-level members are accepted; a per-player member such as currentEnergy is logged
		// as an error and nothing is written.
		switch (type)
		{
			case PrefsType.progress:
			case PrefsType.bestBrickIndex:
			case PrefsType.crowns:
			case PrefsType.levelUnlocked:
			case PrefsType.temporaryUnlocked:
			case PrefsType.maxCombo:
			case PrefsType.isPerfectCombo:

			case PrefsType.progressExtreme:
			case PrefsType.maxComboExtreme:
			case PrefsType.crownsExtreme:
			case PrefsType.isPerfectComboExtreme:
				// String concatenation of the enum and the number gives keys such as "progress3",
				// matching what the string-suffix overload produces for suffix "3".
				PlayerPrefsSetInt(type+levelID.ToString(),val);
				break;

			default:
				Debug.LogError("SetIntPrefs: PrefsType "+type+" missing in switch!");
				break;
		}
	}

	//======================================
	public int GetIntPerLevelPrefs(PrefsType type, int levelID, int defVal = 0)
	{
		switch (type)
		{
			case PrefsType.progress:
			case PrefsType.bestBrickIndex:
			case PrefsType.crowns:
			case PrefsType.levelUnlocked:
			case PrefsType.temporaryUnlocked:
			case PrefsType.maxCombo:
			case PrefsType.isPerfectCombo:

			case PrefsType.progressExtreme:
			case PrefsType.maxComboExtreme:
			case PrefsType.crownsExtreme:
			case PrefsType.isPerfectComboExtreme:
				return PlayerPrefsGetInt(type+levelID.ToString(), defVal);

			default:
				Debug.LogError("GetIntPrefs: PrefsType "+type+" missing in switch!");
				break;
		}
		// Reached only for unlisted members, which return 0 even when a different defVal was
		// passed.
		return 0;
	}

	//======================================
	public void SetIntPerLevelPrefs(PrefsType type, string prefsSuffix, int val)
	{
		switch (type)
		{
		case PrefsType.progress:
		case PrefsType.bestBrickIndex:
		case PrefsType.crowns:
		case PrefsType.levelUnlocked:
		case PrefsType.temporaryUnlocked:
		case PrefsType.maxCombo:
		case PrefsType.isPerfectCombo:

		case PrefsType.progressExtreme:
		case PrefsType.maxComboExtreme:
		case PrefsType.crownsExtreme:
		case PrefsType.isPerfectComboExtreme:
			// Uses the caller's suffix verbatim, so TemporaryUnlockLevel's levelID.ToString()
			// lands on the same key as the int overload reads.
			PlayerPrefsSetInt (type + prefsSuffix, val);
			break;

		default:
			Debug.LogError ("SetIntPrefs: PrefsType " + type + " missing in switch!");
			break;
		}
	}

	//======================================
	public int GetIntPerLevelPrefs(PrefsType type, string prefsSuffix, int defVal = 0)
	{
		switch (type)
		{
		case PrefsType.progress:
		case PrefsType.bestBrickIndex:
		case PrefsType.crowns:
		case PrefsType.levelUnlocked:
		case PrefsType.temporaryUnlocked:
		case PrefsType.maxCombo:
		case PrefsType.isPerfectCombo:

		case PrefsType.progressExtreme:
		case PrefsType.maxComboExtreme:
		case PrefsType.crownsExtreme:
		case PrefsType.isPerfectComboExtreme:
			return PlayerPrefsGetInt (type + prefsSuffix, defVal);

		default:
			Debug.LogError ("GetIntPrefs: PrefsType " + type + " missing in switch!");
			break;
		}
		return 0;
	}
	#endregion


	#region Per Player prefs

	//======================================
	public static void SetInt(PrefsType type, int val)
	{
		// Per-player values are keyed by the bare member name with no suffix.
		switch (type)
		{
		case PrefsType.energyInfinite:
		case PrefsType.currentEnergy:
		case PrefsType.nextEnergyIncreaseTime:
		case PrefsType.noAds:
		case PrefsType.tutorialWasShown:

		case PrefsType.UserTotalGamesPlayed:
		case PrefsType.UserGameWons:
		case PrefsType.UserGameLosts:
		case PrefsType.UserLastGamePlayedDate:
		case PrefsType.UserFirstGamePlayedDate:
		case PrefsType.UserLongestCombo:

		case PrefsType.ABGameDesignTest:

		case PrefsType.ABLevelTest:

		case PrefsType.ShowRateMePopupWasShown:

		case PrefsType.FirstLaunchDay:
		case PrefsType.LastRetentionSendDay:
		case PrefsType.SessionNumber:

		case PrefsType.playerLevel:
		case PrefsType.nextMissionsChangeTime:
		case PrefsType.diamonds:
		case PrefsType.chestToOpen:
		case PrefsType.exp:
		case PrefsType.missionChangeIntervalBrickIndex:

		case PrefsType.levelIndexInMainMenu:

		case PrefsType.energyInfinite24h:
		case PrefsType.startEnergyInfinite24hTime:

		case PrefsType.shownVideoClips:

		case PrefsType.dust:
		case PrefsType.freeTickets:
		case PrefsType.energyFilling:

		case PrefsType.revivals:

			PlayerPrefsSetInt(type.ToString(), val);
			break;

		default:
			Debug.LogError("SetInt: PrefsType "+type+" missing in switch!");
			break;
		}
	}

	//======================================
	public static int GetInt(PrefsType type, int defVal = 0)
	{
		// Unlike SetInt, isPerfectCombo and other per-level members are rejected here and yield 0
		// after logging.
		switch (type)
		{
		case PrefsType.energyInfinite:
		case PrefsType.currentEnergy:
		case PrefsType.noAds:
		case PrefsType.tutorialWasShown:

		case PrefsType.UserTotalGamesPlayed:
		case PrefsType.UserGameWons:
		case PrefsType.UserGameLosts:
		case PrefsType.UserLastGamePlayedDate:
		case PrefsType.UserFirstGamePlayedDate:
		case PrefsType.UserLongestCombo:

		case PrefsType.ABLevelTest:
		case PrefsType.ShowRateMePopupWasShown:
		case PrefsType.ABGameDesignTest:


		case PrefsType.FirstLaunchDay:
		case PrefsType.LastRetentionSendDay:
		case PrefsType.SessionNumber:

		case PrefsType.playerLevel:
		case PrefsType.diamonds:
		case PrefsType.chestToOpen:
		case PrefsType.exp:
		case PrefsType.missionChangeIntervalBrickIndex:

		case PrefsType.levelIndexInMainMenu:

		case PrefsType.energyInfinite24h:
		case PrefsType.startEnergyInfinite24hTime:

		case PrefsType.shownVideoClips:

		case PrefsType.dust:
		case PrefsType.freeTickets:
		case PrefsType.energyFilling:
						
			return PlayerPrefsGetInt(type.ToString(), defVal);

		// These three keys are read with mergeMax set to false, while every other member uses the
		// default of true.
		case PrefsType.revivals:
		case PrefsType.nextEnergyIncreaseTime:
		case PrefsType.nextMissionsChangeTime:
			return PlayerPrefsGetInt(type.ToString(), defVal,false);


		default:
			Debug.LogError("GetInt: PrefsType "+type+" missing in switch!");
			break;
		}
		return 0;
	}
 
	#endregion

	//======================================
	//=== Strings:
	//======================================

	#region String prefs
	public static void SetString(PrefsType type, string val)
	{
		
		// Only these four members are string-valued; any other member logs an error and nothing is
		// stored.
		switch (type)
		{
		case PrefsType.missionsData:
		case PrefsType.lastUsedMissions:
		case PrefsType.AppVersion:
		case PrefsType.lastReviveDailyBonusDateString:
			PlayerPrefsSetString(type.ToString(), val);
			break;

		default:
			Debug.LogError("SetString: PrefsType "+type+" missing in switch!");
			break;
		}
	}

	//======================================
	public static string GetString(PrefsType type, string defVal= "")
	{
		switch (type)
		{
		case PrefsType.missionsData:
		case PrefsType.lastUsedMissions:
		case PrefsType.AppVersion:
		case PrefsType.lastReviveDailyBonusDateString:

			return PlayerPrefsGetString(type.ToString(), defVal);

		default:
			Debug.LogError("SetString: PrefsType "+type+" missing in switch!");
			break;
		}
		// Returned only for unlisted members, regardless of defVal.
		return string.Empty;
	}

	#endregion

	//======================================
	//=== HELPER METHODS:
	//======================================

	#region Helper methods

	public bool IsLevelUnlocked(int levelID)
	{
		// The levels at positions 0 and 1 in LevelManager's order count as unlocked without any
		// stored flag.
		if (LevelManager.Instance.GetLevelIndexWithLevelID(levelID)==0 || LevelManager.Instance.GetLevelIndexWithLevelID(levelID)==1 ) {
			return true;
		}

		// Either a temporary unlock or a permanent unlock flag equal to 1 is enough; other stored
		// values such as 2 do not count.
		return 
			GetIntPerLevelPrefs(PrefsType.temporaryUnlocked,levelID)==1 
			|| GetIntPerLevelPrefs(PrefsType.levelUnlocked,levelID)==1;
	}

	public bool IsLevelUnlockedTemporary(int levelID)
	{
		return 
			GetIntPerLevelPrefs(PrefsType.temporaryUnlocked,levelID)==1 ;
	}

	public int GetLevelProgress(int levelID, bool extremeMode = false)
	{
		if (extremeMode) {
			return GetIntPerLevelPrefs(PrefsType.progressExtreme,levelID);
		} else {
			return GetIntPerLevelPrefs(PrefsType.progress,levelID);
		}
	}

	public int GetLevelMaxCombo(int levelID, bool extremeMode = false)
	{
		if (extremeMode) {
			return GetIntPerLevelPrefs(PrefsType.maxComboExtreme,levelID);
		} else {
			return GetIntPerLevelPrefs(PrefsType.maxCombo,levelID);
		}
	}

	public int GetLevelCrowns(int levelID, bool extremeMode = false)
	{
		if (extremeMode) {
			return GetIntPerLevelPrefs(PrefsType.crownsExtreme,levelID);
		} else {
			return GetIntPerLevelPrefs(PrefsType.crowns,levelID);
		}
	}

	public bool IsLevelPerfectCombo(int levelID, bool extremeMode = false)
	{
		if (extremeMode) {
			return GetIntPerLevelPrefs(PrefsType.isPerfectComboExtreme,levelID)==1;
		} else {
			return GetIntPerLevelPrefs(PrefsType.isPerfectCombo,levelID)==1;
		}
	}

	//======================================
	public void TemporaryUnlockLevel(int levelID)
	{
		// Goes through the string overload, which produces the same key the int overload reads in
		// IsLevelUnlockedTemporary.
		SetIntPerLevelPrefs(PrefsType.temporaryUnlocked,levelID.ToString(),1);
	}

	//======================================
	public void ClearTemporaryUnlocked(int levelID)
	{
		SetIntPerLevelPrefs(PrefsType.temporaryUnlocked,levelID.ToString(),0);
	}

	//======================================
	public void UnlockLevel(int levelID)
	{
		SetIntPerLevelPrefs(PrefsType.levelUnlocked,levelID,1);
	}

	//======================================
	public void UnlockAllLevels()
	{
		// Treats level IDs as 0 to GetLevelInfoLength−1, and also sets full crowns for each.
		for (int i = 0; i < LevelManager.Instance.GetLevelInfoLength; i++) {
			UnlockLevel(i);
			SetIntPerLevelPrefs(PrefsType.crowns,i,3);
		}
	}

	//======================================
	public void UpdateUnlockedLevels()
	{
		// With N levels at progress 100 or more, every level whose position is at most N+1 is
		// unlocked. For example, 3 completed levels unlock positions 0 through 4. Flags already
		// set are never cleared here.
		int batchLevelNumber = 0;

		batchLevelNumber = GetCompletedLevelsCount();
		
		for(int i = 0; i < LevelManager.Instance.GetLevelInfoLength; i++)
		{
			int levelIndex = LevelManager.Instance.GetLevelIndexWithLevelID(i);

			if (levelIndex<=(batchLevelNumber+1)) {
				UnlockLevel(i);
			}
		}
	}

	//======================================
	public int GetCompletedLevelsCount()
	{
		int count = 0;
		for(int i = 0; i < LevelManager.Instance.GetLevelInfoLength; i++)
		{
			// A level counts as completed once its normal-mode progress reaches 100; extreme
			// progress is not considered.
			if(GetIntPerLevelPrefs(PrefsType.progress,i)>=100)
				count++;
		}
		
		return count;
	}


	public bool AllLevelsCompleted()
	{
		// Returns true when there are zero levels, because the loop never runs.
		for(int i = 0; i < LevelManager.Instance.GetLevelInfoLength; i++)
		{
			if(GetIntPerLevelPrefs(PrefsType.progress,i)<100)
				return false;
		}
		
		return true;
	}

	//======================================
	public int GetUnlockedLevelsCount()
	{
		int count = 0;
		for(int i = 0; i < LevelManager.Instance.GetLevelInfoLength; i++)
		{
			if(IsLevelUnlocked(i))
				count++;
		}
		return count;
	}

	#endregion

	public static ApplicationLaunchTypes ApplicationLaunchType
	{
		get{
			// Detection runs once per process and the result is cached in the static field.
			if (applicationLaunchType == ApplicationLaunchTypes.notDetermined) {
				// "empty" is a sentinel for a missing key, which marks a first launch. A stored
				// version that differs from Application.version marks the first launch after an
				// update.
				string appVersion = GetString(PrefsType.AppVersion,"empty");
				if (appVersion=="empty") {
					applicationLaunchType = ApplicationLaunchTypes.firstLaunch;
				} else if (appVersion!=Application.version) {
					applicationLaunchType = ApplicationLaunchTypes.firstLaunchAfterUpdate;
				} else {
					//normal launch
					applicationLaunchType = ApplicationLaunchTypes.normalLaunch;
				}
				// Writing the current version means the next process start compares equal and
				// reports normalLaunch.
				SetString(PrefsType.AppVersion,Application.version);
			} 
			return applicationLaunchType;
		}

	}

	#region Methods for only PREFS:
	//==================================
	public static void PlayerPrefsDeleteAll(bool useCloud = true)
	{
		if(PluginsBinding.Instance.galmelorDebug) Debug.Log("PlayerPrefsDeleteAll ::: useCloud = "+useCloud);
		// Clears the local ObscuredPrefs store unconditionally, whatever useCloud is.
		ObscuredPrefs.DeleteAll();

		// The AndroidSave reset runs only when the caller asks for cloud clearing and the
		// isAvalible flag is true.
		if(useCloud && AndroidSave.isAvalible)
		{
			AndroidSave.ResetAllValues();
		}
	}

	//==================================
	public static void PlayerPrefsSetInt(string key, int val, bool useCloud = true)
	{

		// The useCloud argument is not read; the choice between stores depends only on
		// PM.CloudSave.isAvailable.
		if(!PM.CloudSave.isAvailable)
		{
			ObscuredPrefs.SetInt(key, val);
		}
		else
		{
			PM.CloudSave.SetInt(key, val);
		}
	}

	//==================================
	public static int PlayerPrefsGetInt(string key, int defVal = 0, bool mergeMax = true, bool useCloud = true)
	{
	
		// When PM.CloudSave is available, ObscuredPrefs is not consulted, so values written to it
		// earlier are not seen through this path.
		if(!PM.CloudSave.isAvailable)
		{
			return ObscuredPrefs.GetInt(key, defVal);
		}
		else
		{
			int prefsInt = PM.CloudSave.GetInt(key, defVal);
			// Diagnostic for the revivals key only; it calls PM.CloudSave.GetInt a second time
			// purely for the log text.
			if(PluginsBinding.Instance.galmelorDebug && key=="revivals")Debug.Log("prefsInt = "+prefsInt+", CloudSave.GetInt(key,val) = "+PM.CloudSave.GetInt(key, defVal)+", def val = "+defVal);
			return prefsInt;
		}
	}

	//==================================
	public static void PlayerPrefsSetString(string key, string val, bool useCloud = true)
	{
		// Same routing rule as PlayerPrefsSetInt: PM.CloudSave when available, otherwise
		// ObscuredPrefs.
		if(!PM.CloudSave.isAvailable)
		{
			ObscuredPrefs.SetString(key, val);
		}
		else
		{
			PM.CloudSave.SetString(key, val);		
		}
	}

	//==================================
	public static string PlayerPrefsGetString(string key, string defVal, bool useCloud = true)
	{
		// Reads from the same store that PlayerPrefsSetString would write to at this moment, so a
		// change in availability between a write and a read switches stores.
		if(!PM.CloudSave.isAvailable)
		{
			return ObscuredPrefs.GetString(key, defVal);
		}
		else
		{
			return PM.CloudSave.GetString(key, defVal);
		}
	}

	#endregion

	//=====================================

	void OnApplicationPause(bool pause)
	{
		if(PluginsBinding.Instance.galmelorDebug)
			Debug.Log("GameDataManager ::: OnApplicationPause: "+pause);
		// Saves only when the app goes to the background; resuming does not trigger a save.
		if(pause)
		{
			Save();
		}
	}

	//=====================================
	public void Save()
	{
		if(PluginsBinding.Instance.galmelorDebug) Debug.Log("GameDataManager ::: SSSSSave");
		// Flushes ObscuredPrefs first, then calls PM.CloudSave.Synchronize, whichever store the
		// setters used.
		ObscuredPrefs.Save();
		PM.CloudSave.Synchronize();
	}

}
