/*
 * Drives the settings screen: sound effect and music toggles kept in SoundManager and stored
 * through GameDataManager prefs, a sign-in button, and a set of debug switches and cheat buttons.
 * Each toggle handler flips a value and then calls UpdateTxts, which rebuilds every label and icon
 * from current state, so a new toggle should end the same way. The sound, music and fps getters
 * reload from prefs each time they are read, and the sound and music getters also push the value
 * into SoundManager. HandleShow and HandleHide pair the background animation with SettingsDebug's
 * prefs-clear check.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class Settings : MonoBehaviour {
	
	private static Settings mInstance = null;
	/// <summary>
	/// Returns the cached instance, searching the scene on first use; when none is found it returns
	/// null without caching, so the next call searches again.
	/// </summary>
	public static Settings Instance {
		get {
			if (mInstance == null) {
				mInstance = FindObjectOfType(typeof(Settings)) as Settings;
				if (mInstance == null) {
					return null;
				}
			}
			return mInstance;
		}
	}

	public SettingsDebug settDeb;

	/// <summary>
	/// Values are ordinal positions, not frame counts: _5 is 2, and the frame interval appears only
	/// in the label UpdateTxts picks. LENGTH must stay last because SwitchGCCollect wraps at it.
	/// </summary>
	public enum GCCollectOption
	{
		off = 0,
		_1 = 1,
		_5 = 2,
		_15 = 3,
		_30 = 4,
		_45 = 5,
		_60 = 6,
		_120 = 7,
		_240 = 8,
		LENGTH,
	}
	
	/// <summary>
	/// Reading reloads the stored flag (default 1, on) and writes it into SoundManager, so a read
	/// can change live state. Setting acts only when the value differs, flips SoundManager, then
	/// stores what SoundManager reports after the switch.
	/// </summary>
	private bool Sounds {
		get {
			SoundManager.Instance.sfx_on = 1 == GameDataManager.PlayerPrefsGetInt("sfx_on", 1);
			return SoundManager.Instance.sfx_on;
		}
		set
		{
			if (SoundManager.Instance.sfx_on != value)
			{
				SoundManager.Instance.SwitchSfxState();
				if(SoundManager.Instance.sfx_on)
				{
					GameDataManager.PlayerPrefsSetInt("sfx_on", 1);
				}
				else
				{
					GameDataManager.PlayerPrefsSetInt("sfx_on", 0);
				}
			}
		}
	}
	
	/// <summary>
	/// Same pattern as Sounds, plus telling LevelSelectBoardController to enable or disable its
	/// music after the stored flag changes.
	/// </summary>
	private bool Music {
		get {
			SoundManager.Instance.music_on = 1 == GameDataManager.PlayerPrefsGetInt("music_on", 1);
			return SoundManager.Instance.music_on;
		}
		set
		{
			if (SoundManager.Instance.music_on != value)
			{
				SoundManager.Instance.SwitchMusicState();
				if(SoundManager.Instance.music_on)
				{
					GameDataManager.PlayerPrefsSetInt("music_on", 1);
					LevelSelectBoardController.Instance.EnableMusic();
				}
				else
				{
					GameDataManager.PlayerPrefsSetInt("music_on", 0);
					LevelSelectBoardController.Instance.DisableMusic();
				}
			}
		}
	}

	public UnityEngine.UI.Text soundsButtonTxt;
	public UnityEngine.UI.Text musicButtonTxt;


	public GuiImageAnim settingsBg;
	public GameObject soundsIconOn;
	public GameObject soundsIconOff;
	public GameObject musicIconOn;
	public GameObject musicIconOff;

	private bool showFps;

	public GameObject autoplayerObject;

	/// <summary>
	/// Static, so every Settings instance shares it; it defaults to true and this class never
	/// writes it to prefs.
	/// </summary>
	public static bool hideDebugOn = true;

	public UnityEngine.UI.Text hideDebugButtonTxt;
	public UnityEngine.UI.Text showFpsButtonTxt;
	public UnityEngine.UI.Text silentAutoplayButtonTxt;
	public UnityEngine.UI.Text gcCollectButtonTxt;

	public bool disableRestoreButton = true;

	public GameObject gpgsLoginButton;
	public GameObject restoreButton;

	public GCCollectOption currentGCCollectOption;

	private bool silentAutoplay;

	private bool HideDebugOn {
		get {
			return hideDebugOn;
		}
		set 
		{
			hideDebugOn = value;
		}
	}

	/// <summary>
	/// The getter re-reads prefs (default 0, off) on every call, overwriting the field; the setter
	/// stores 1 or 0.
	/// </summary>
	private bool ShowFps {
		get {
			showFps = GameDataManager.PlayerPrefsGetInt("showFps", 0) == 1;
			return showFps;
		}
		set 
		{
			showFps = value;
			if(showFps)
				GameDataManager.PlayerPrefsSetInt("showFps", 1);
			else
				GameDataManager.PlayerPrefsSetInt("showFps", 0);
		}
	}

	/// <summary>
	/// Held only in this field; setting it activates or deactivates autoplayerObject to match.
	/// </summary>
	private bool SilentAutoplay {
		get {
			return silentAutoplay;
		}
		set
		{
			silentAutoplay = value;
			autoplayerObject.SetActive(silentAutoplay);
		}
	}

	public GameObject[] fpsObjects;

	public Text debugGUIButtonText;
	public GameObject[] parentsOfGUIInGame;

	public Image startGameplayButton;

	public Text debugEffectsButtonText;

	public Text settingsTutorialButtonText;

	/// <summary>
	/// Runs before Start, so SoundManager holds the stored flags before UpdateTxts draws the
	/// buttons.
	/// </summary>
	void Awake()
	{
		SoundManager.Instance.sfx_on = Sounds;
		SoundManager.Instance.music_on = Music;
	}

	// Use this for initialization
	void Start () 
	{
		// The restore button ends hidden here whatever disableRestoreButton holds.
		gpgsLoginButton.SetActive(true);
		restoreButton.SetActive(false);

		if(disableRestoreButton)
			restoreButton.SetActive(false);

        UpdateTxts();

        // Labels built from Translator strings are redrawn on each language change; OnDestroy
        // detaches this handler.
        Translator.LanguageChanged += HandleLanguageChanged;
    }

    void OnDestroy()
    {
        Translator.LanguageChanged -= HandleLanguageChanged;
    }

    void HandleLanguageChanged(string lang)
    {
        UpdateTxts();
    }

    public bool debugEnabledGUI = true;
	public bool debugEnabledEffects = true;

	/// <summary>
	/// In debug builds SettingsDebug shows its prefs-clear popup at this point; labels are
	/// refreshed in case state changed while hidden.
	/// </summary>
	public void HandleShow(){
		settingsBg.Show ();
		settDeb.StartCheckingPrefsClear ();
		UpdateTxts ();
	}

	public void HandleHide(){
		settingsBg.Hide();
		settDeb.StopCheckingPrefsClear ();
	}

	public void SwitchHideDebugOn()
	{
		HideDebugOn = !HideDebugOn;
		UpdateTxts ();
	}

	public void SwitchShowFps()
	{
		ShowFps = !ShowFps;
		UpdateTxts ();
	}

	/// <summary>
	/// Cheat buttons share one shape: play the button sound, then hand off to a manager; AddHearts
	/// and AddBalls each pass 2.
	/// </summary>
	public void UnlockAllLevels()
	{
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		GameDataManager.Instance.UnlockAllLevels ();
	}

	public void AddHearts(){
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		ReviveManager.Instance.AddRevivesPack (2);
	}

	public void AddBalls()
	{
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		EnergyManager.Instance.AddEnergyIAppBuy (2);
	}

	public void UnlockAllBallsAndHats()
	{
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		Shop.Instance.UnlockAllBallsAndHats ();
	}

	public void AddMoney(){
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		MissionsManager.Instance.AddBigDiamondsPack ();
	}

	public void SwitchMusic()
	{
		// The tracked value is the state after the toggle: music currently on records false.
		BELNERENInfocCalls.InterfaceClickMusic();

		if(SoundManager.Instance.music_on)
			EventManager.TrackGAEvent(EventManager.GAEventType.ScrSettings_SMMusic, false);
		else
			EventManager.TrackGAEvent(EventManager.GAEventType.ScrSettings_SMMusic, true);

		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);

		// Assigning through Music flips SoundManager, stores the flag and updates
		// LevelSelectBoardController; the custom dimension below then reads the new state.
		Music = !SoundManager.Instance.music_on;
		UpdateTxts ();

		EventManager.SetCustomDimensionMusicSettings(SoundManager.Instance.music_on);
	}

	public void SwitchSounds()
	{
		BELNERENInfocCalls.InterfaceClickSounds();

		if(SoundManager.Instance.sfx_on)
			EventManager.TrackGAEvent(EventManager.GAEventType.ScrSettings_SMSounds, false);
		else
			EventManager.TrackGAEvent(EventManager.GAEventType.ScrSettings_SMSounds, true);

		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);

		// Mirrors SwitchMusic without the custom dimension.
		Sounds = !SoundManager.Instance.sfx_on;
		UpdateTxts ();
	}

	public void SwitchSilentAutoplay()
	{
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);

		SilentAutoplay = !SilentAutoplay;
		UpdateTxts ();
	}

	public void SwitchGCCollect()
	{
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		// Steps to the next option and wraps to off: from _240 (8), 8 + 1 = 9 equals LENGTH, so it
		// becomes 0.
		int newVal = (int) currentGCCollectOption + 1;
		if(newVal >= (int) GCCollectOption.LENGTH)
			newVal = 0;
		currentGCCollectOption = (GCCollectOption) newVal;
		UpdateTxts ();
	}

	public void SwitchGpgsLogin()
	{
		// Signed in: log out and redraw at once. Otherwise login completes later, so the label
		// shows the LoggingIn key until GameCenterLoginFinished redraws it.
		if(PluginsBinding.Instance.GameCenterIsSignedIn ())
		{
			PluginsBinding.Instance.GameCenterLogOut();
			this.UpdateTxts ();
		}
		else
		{
			PluginsBinding.Instance.GameCenterLogIn ();
			
			// One handler on both the success and fail events, so either outcome restores the
			// label.
			PluginManager.LoginInGCSuccessfullEvent+= GameCenterLoginFinished;
			PluginManager.LoginInGCFailEvent+= GameCenterLoginFinished;
			
			gpgsLoginButton.GetComponentInChildren<TextTranslator>().SetKey("LoggingIn");
		}
	}
	
	void GameCenterLoginFinished()
	{
		// Detaches from both events so this attempt's subscription cannot fire again on a later
		// login.
		PluginManager.LoginInGCSuccessfullEvent -= GameCenterLoginFinished;
		PluginManager.LoginInGCFailEvent-= GameCenterLoginFinished;
		
		UpdateTxts();
	}

	/// <summary>
	/// Redraws all controls in order: sign-in key, debug and fps labels with fpsObjects, silent
	/// autoplay, GC option, the GameTimer debug text, then sound and music buttons.
	/// </summary>
	void UpdateTxts () {
		
		if(PluginsBinding.Instance.GameCenterIsSignedIn ())
		{
			gpgsLoginButton.GetComponentInChildren<TextTranslator>().SetKey("LogOut");
		}
		else
		{
			gpgsLoginButton.GetComponentInChildren<TextTranslator>().SetKey ("LogIn");
		}

			// Only the debug label depends on HideDebugOn; both branches set the fps label and
			// fpsObjects from ShowFps, which reloads prefs here.
			if(HideDebugOn)
			{
				hideDebugButtonTxt.text = "Show debug: OFF";
				
				if(ShowFps)
				{
					showFpsButtonTxt.text = "Show fps: ON";
					for(int i = 0; i < fpsObjects.Length; i++)
					{
						fpsObjects[i].SetActive(true);
					}
				}
				else
				{
					showFpsButtonTxt.text = "Show fps: OFF";
					for(int i = 0; i < fpsObjects.Length; i++)
					{
						fpsObjects[i].SetActive(false);
					}
				}
			}
			else
			{
				hideDebugButtonTxt.text = "Show debug: ON";

				if(ShowFps)
				{
					showFpsButtonTxt.text = "Show fps: ON";
					for(int i = 0; i < fpsObjects.Length; i++)
					{
						fpsObjects[i].SetActive(true);
					}
				}
				else
				{
					showFpsButtonTxt.text = "Show fps: OFF";
					for(int i = 0; i < fpsObjects.Length; i++)
					{
						fpsObjects[i].SetActive(false);
					}
				}
			}
			
			if(SilentAutoplay)
				silentAutoplayButtonTxt.text = "Silent autoplay: ON";
			else
				silentAutoplayButtonTxt.text = "Silent autoplay: OFF";

		switch (currentGCCollectOption) {
			case GCCollectOption.off:
				gcCollectButtonTxt.text 	= "GC.Collect: OFF";
				break;

			case GCCollectOption._1:
				gcCollectButtonTxt.text 	= "GC.Collect: every 1 frame";
				break;

			case GCCollectOption._5:
				gcCollectButtonTxt.text 	= "GC.Collect: every 5 frames";
				break;

			case GCCollectOption._15:
				gcCollectButtonTxt.text 	= "GC.Collect: every 15 frames";
				break;

			case GCCollectOption._30:
				gcCollectButtonTxt.text 	= "GC.Collect: every 30 frames";
				break;

			case GCCollectOption._45:
				gcCollectButtonTxt.text 	= "GC.Collect: every 45 frames";
				break;

			case GCCollectOption._60:
				gcCollectButtonTxt.text 	= "GC.Collect: every 60 frames";
				break;

			case GCCollectOption._120:
				gcCollectButtonTxt.text 	= "GC.Collect: every 120 frames";
				break;

			case GCCollectOption._240:
				gcCollectButtonTxt.text 	= "GC.Collect: every 240 frames";
				break;
		}

		// The timer's debug text is visible only while debug is not hidden.
		GameTimer.Instance.debTextMesh.gameObject.SetActive(!HideDebugOn);
		UpdateMusicSoundsButtons ();
	}

	/// <summary>
	/// Each label joins two translated strings with a space, such as the "sounds" and "on" values,
	/// and each on icon is active exactly when its off icon is not.
	/// </summary>
	void UpdateMusicSoundsButtons()
	{
		if (SoundManager.Instance.sfx_on)
		{
			soundsButtonTxt.text = Translator.GetValidatedString ("sounds") + " " + Translator.GetValidatedString ("on");
		}
		else
		{
			soundsButtonTxt.text = Translator.GetValidatedString ("sounds") + " " + Translator.GetValidatedString ("off");
		}

		if (SoundManager.Instance.music_on)
		{
			musicButtonTxt.text = Translator.GetValidatedString ("music") + " " + Translator.GetValidatedString ("on");
		}
		else
		{
			musicButtonTxt.text = Translator.GetValidatedString ("music") + " " + Translator.GetValidatedString ("off");
		}

		soundsIconOn.SetActive (SoundManager.Instance.sfx_on);
		soundsIconOff.SetActive (!SoundManager.Instance.sfx_on);
		musicIconOn.SetActive (SoundManager.Instance.music_on);
		musicIconOff.SetActive (!SoundManager.Instance.music_on);
	}

	/// <summary>
	/// Toggles the enabled flag of every Image and Text under each listed parent, inactive children
	/// included because of the true argument, leaving GameObjects themselves active.
	/// </summary>
	public void SwitchInGameGUI_Debug()
	{
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);

		debugEnabledGUI = !debugEnabledGUI;

		if(debugEnabledGUI)
		{
			debugGUIButtonText.text = "GUI: on";
			for(int i = 0; i < parentsOfGUIInGame.Length; i++)
			{
				Image[] images = parentsOfGUIInGame[i].GetComponentsInChildren<Image>(true);
				
				foreach( Image r in images )
				{
					r.enabled = true;
				}
				
				Text[] texts = parentsOfGUIInGame[i].GetComponentsInChildren<Text>(true);
				
				foreach( Text r in texts )
				{
					r.enabled = true;
				}
			}
		}
		else
		{
			debugGUIButtonText.text 	= "GUI: off";
			for(int i = 0; i < parentsOfGUIInGame.Length; i++)
			{
				Image[] images = parentsOfGUIInGame[i].GetComponentsInChildren<Image>(true);
				
				foreach( Image r in images )
				{
					r.enabled = false;
				}

				Text[] texts = parentsOfGUIInGame[i].GetComponentsInChildren<Text>(true);
				
				foreach( Text r in texts )
				{
					r.enabled = false;
				}
			}
		}

		// Re-enabled after the loops so the start button stays usable even when it sits under a
		// parent whose GUI was switched off.
		startGameplayButton.enabled = true;
	}

	public void SwitchInGameEffects_Debug()
	{
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		
		debugEnabledEffects = !debugEnabledEffects;
		
		if(debugEnabledEffects)
		{
			debugEffectsButtonText.text = "Effects: on";
		}
		else
		{
			debugEffectsButtonText.text 	= "Effects: off";
		}
	}

	/// <summary>
	/// Switches BoardManager to the tutorial board, then tracks the hints event.
	/// </summary>
	public void SwitchSettingsTutorialShowHide(){
		BELNERENInfocCalls.InterfaceClickTutorial();
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		BoardManager.Instance.SwitchBoard (BoardManager.Board.tutorial);
		EventManager.TrackGAEvent(EventManager.GAEventType.ScrSettings_SMHints);
	}

	public void ShowLanguages(){
		BELNERENInfocCalls.InterfaceClickLanguage();
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		BoardManager.Instance.SwitchBoard (BoardManager.Board.languages);
	}

	public void ShowAbout()
	{
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		BoardManager.Instance.SwitchBoard (BoardManager.Board.about);
	}
}
