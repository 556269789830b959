using System;
using UnityEngine;

#if (UNITY_ANDROID && !UNITY_EDITOR)
public class AndroidEtceteraProvider : MonoBehaviour
#endif
#if (UNITY_EDITOR || !UNITY_ANDROID)
public class AndroidEtceteraProvider : MonoBehaviour
#endif
{

  public event AdAction FalseBackFromBackgroundEvent;
  void OnFalseBackFromBackground()
  {
    if (FalseBackFromBackgroundEvent != null)
    {
      FalseBackFromBackgroundEvent();
    }
  }

  public event AdActionString PopupButtonClickEvent;
  public event AdAction PopupCancelledEvent;

  public event AdActionString PromptWithOneFieldFinishedEvent;
  public event AdActionDoubleString PromptWithTwoFieldFinishedEvent;
  public event AdAction PromptCancelledEvent;
  public event AdAction UpdatePopupFinnishedEvent;

  public void OnUpdatePopupFinnished()
  {
    if (UpdatePopupFinnishedEvent != null)
    {
      UpdatePopupFinnishedEvent();
    }
  }
 
  public void OnPopupClick(string button) {
    if (button == "Wait" || button == "Update Now")
    {
      if (button == "Update Now")
      {
        Application.OpenURL("market://details?id="+ PluginManager.GetLocalParameter("appId"));
      }

      OnUpdatePopupFinnished();
    }
    else
    {
      if (PopupButtonClickEvent != null)
      {
        PopupButtonClickEvent(button);
      }
    }
  }

  public void OnPopupCancelled(){
    if (PopupCancelledEvent != null) {
      PopupCancelledEvent();
    }
  }

  public void OnPomptFinished(string text){
    if (PromptWithOneFieldFinishedEvent != null) {
      PromptWithOneFieldFinishedEvent(text);
    }
  }

  public void OnPomptFinished(string text1, string test2){
    if (PromptWithTwoFieldFinishedEvent != null) {
      PromptWithTwoFieldFinishedEvent(text1, test2);
    }
  }

  public void OnPomptCancelled(){
    if (PromptCancelledEvent != null) {
      PromptCancelledEvent();
    }
  }

  public void MailComposerFinnished(string text){
    if (PM.Utils.PMLogger.DEBUG) PM.Utils.PMLogger.Log("MailComposerFinnished with text=" + text);
  }



  public void Initialize(Transform parent)
  {
    if (parent != null)
    {
      transform.parent = parent;
    }

    EtceteraAndroidManager.alertButtonClickedEvent   += OnPopupClick;
    EtceteraAndroidManager.promptFinishedWithTextEvent += OnPomptFinished;
    EtceteraAndroidManager.twoFieldPromptFinishedWithTextEvent += OnPomptFinished;
    EtceteraAndroidManager.promptCancelledEvent += OnPomptCancelled;
    EtceteraAndroidManager.alertCancelledEvent += OnPopupCancelled;

    EtceteraAndroid.initTTS();

    EtceteraAndroid.setAlertDialogTheme(AlertDialogTheme.Dark);
  }

  public void Initialize()
  {
    Initialize(null);
  }

  public void ShowPopup(string title, string message, string[] buttons)
  {
    OnFalseBackFromBackground();
    if (buttons.Length >=2 )
    {
      EtceteraAndroid.showAlert(title, message, buttons[0], buttons[1]);
    }
    else
    {
      EtceteraAndroid.showAlert(title, message, buttons[0]);
    }

  }

  public void ShowPrompt(string title, string message, string[] placeHolders, bool autocomplete)
  {
    if (placeHolders.Length == 1)
    {
      OnFalseBackFromBackground();
      EtceteraAndroid.showAlertPrompt(title, message, string.Empty, placeHolders[0], "OK", "NO");
    }
    else if (placeHolders.Length == 2)
    {
      OnFalseBackFromBackground();
      EtceteraAndroid.showAlertPromptWithTwoFields(title, message, string.Empty, placeHolders[0], string.Empty, placeHolders[1], "OK", "NO");
    }
  }

  public void ShowUpdatePopup(string actualVersion, string updateDescription)
  {
    Debug.Log("[PM] updatePopupOn=" + PluginManager.GetLocalParameter("updatePopupOn"));
    if (PluginManager.GetRemoteParameter("UPDATE_POPUP_ON").ToUpper() != "TRUE" || PlayerPrefs.GetInt("updatePopupCounter", 0) > 0)
    {
      if (PM.Utils.PMLogger.DEBUG) PM.Utils.PMLogger.Log("NOT SHOW UPDATE POPUP with updatePopupOn=" + PluginManager.GetRemoteParameter("UPDATE_POPUP_ON") + " and popup counter=" + PlayerPrefs.GetInt("updatePopupCounter", 0));
      OnUpdatePopupFinnished();
    }
    else
    {
      Debug.Log("[PM] Try To Show UpdatePopup");
      OnFalseBackFromBackground();
      PlayerPrefs.SetInt("updatePopupCounter", 1);
      EtceteraAndroid.showAlert("What's new in " + actualVersion, updateDescription, "Wait", "Update Now");
    }
  }

  public bool ShowMailComposer(string toAddress, string subject, string text, bool isHTML)
  {
    OnFalseBackFromBackground();
    if (PM.Utils.PMLogger.DEBUG) PM.Utils.PMLogger.Log("showMailComposer");
    EtceteraAndroid.showEmailComposer(toAddress, subject, text, isHTML);
    return true;
  }

  public bool ShowMailComposer(string toAddress, string subject, string text, string imageUrl) {
    OnFalseBackFromBackground();
    if (PM.Utils.PMLogger.DEBUG) PM.Utils.PMLogger.Log("showMailComposer");
    EtceteraAndroid.showEmailComposer(toAddress, subject, String.Concat(text, "<br /><br /><img src='" + imageUrl + "' alt='' />"), true);
    return true;
  }

  public bool ShowMailComposerWithAttachment(string filePathToAttachment, string attachmentMimeType, string toAddress, string subject, string body, bool isHTML)
  {
    OnFalseBackFromBackground();
    if (PM.Utils.PMLogger.DEBUG) PM.Utils.PMLogger.Log("ShowMailComposerWithAttachment: '" + filePathToAttachment + "'", PM.Utils.PMLogLevel.LOW, this);
    EtceteraAndroid.showEmailComposer(toAddress, subject, body, isHTML, filePathToAttachment);
    return true;
  }

  public bool ShowSMSComposer(string body)
  {
    if (EtceteraAndroid.isSMSComposerAvailable()) {
      OnFalseBackFromBackground();
      EtceteraAndroid.showSMSComposer(body);
      return true;
    }
    return false;
  }


  public bool ShowSMSComposer(string[] recipients, string body)
  {
    if (EtceteraAndroid.isSMSComposerAvailable()) {
      OnFalseBackFromBackground();
      EtceteraAndroid.showSMSComposer(body, recipients);
      return true;
    }
    return false;
  }

  public bool IsSMSAvailable() {
    return EtceteraAndroid.isSMSComposerAvailable();
  }

  public bool IsEmailAvaileable() {
    return true;
  }
}
