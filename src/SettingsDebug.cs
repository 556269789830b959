/*
 * Guards a debug-only popup that clears all stored prefs. The component starts disabled; showing
 * the popup disables it and hiding re-enables it, so Update, which watches for a four-finger hold,
 * runs only between popups. Each popup action returns early unless the flag read in Start allows
 * debug.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsDebug : MonoBehaviour {

	public GameObject popupObj;
	public GameObject prefsClearedObj;

	private bool allowDebug;

	private float startCheckTime;
	
	public Text enableDisableGUIButtonText;
	
	public static bool disableGUI = false;

	public GameObject detectLeaks;
	public Text detectLeaksButtonText;

	void Start()
	{
		allowDebug = PluginsBinding.Instance.galmelorDebug;
		
		if(PluginsBinding.Instance.galmelorDebug)
			Debug.Log("[GalmeLor] deviceName = " + SystemInfo.deviceName);

		popupObj.SetActive (false);
		prefsClearedObj.SetActive (false);
		enabled = false;
	}

	public void StartCheckingPrefsClear(){
		if(Debug.isDebugBuild)
			ShowPopup ();
	}

	public void StopCheckingPrefsClear(){
		enabled = false;
	}
	
	void Update () 
	{
		if(!allowDebug)
			return;

		// Four or more touches held past 3.5 s open the popup; startCheckTime keeps the last frame
		// with fewer touches, so a hold from 10 s opens it after 13.5 s.
		if(Input.touchCount >= 4)
		{
			float endCheckTime = Time.time;

			if(startCheckTime + 3.5f < endCheckTime)
			{
				ShowPopup();
			}
		}
		else
		{
			startCheckTime = Time.time;
		}
	}

	void ShowPopup()
	{
		if(!allowDebug)
			return;

		enabled = false;

		popupObj.SetActive (true);
	}

	void HidePopup()
	{
		if(!allowDebug)
			return;

		enabled = true;

		popupObj.SetActive (false);
	}

	public void PopupOk()
	{
		if(!allowDebug)
			return;

		GameDataManager.PlayerPrefsDeleteAll();

		HidePopup ();

		prefsClearedObj.SetActive (true);
		// Invoke finds the method by name, so renaming HidePrefsCleared breaks it.
		Invoke ("HidePrefsCleared", 3f);
	}

	void HidePrefsCleared()
	{
		if(!allowDebug)
			return;

		prefsClearedObj.SetActive (false);
	}

	public void PopupNo()
	{
		if(!allowDebug)
			return;

		HidePopup ();
	}

	public void EnableDisableGUI()
	{
		disableGUI = !disableGUI;

		if(disableGUI)
		{
			enableDisableGUIButtonText.text = "GUI: off";
		}
		else
		{
			enableDisableGUIButtonText.text 	= "GUI: on";
		}
	}

	public void EnableDisableDetectLeaks()
	{
		detectLeaks.SetActive (!detectLeaks.activeSelf);

		if(detectLeaks.activeSelf)
		{
			detectLeaksButtonText.text = "DISABLE DetectLeaks";
		}
		else
		{
			detectLeaksButtonText.text = "ENABLE DetectLeaks";
		}
	}
}
