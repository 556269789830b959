// Stand-in for Prime31's Etcetera Android plug-in (EtceteraAndroid, EtceteraAndroidManager, AlertDialogTheme): native dialogs and composers are printed
// ("[dialog] title: message [buttons]"); the open dialog is answered by the stand-in-only EtceteraAndroid.AnswerDialog(button) (the start's "dialog <button>").
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AlertDialogTheme
{
    Dark
}

public static class EtceteraAndroidManager
{
    public static event Action<string> alertButtonClickedEvent;
    public static event Action alertCancelledEvent;
    public static event Action<string> promptFinishedWithTextEvent;
    public static event Action<string, string> twoFieldPromptFinishedWithTextEvent;
    public static event Action promptCancelledEvent;

    internal static void Reset()
    {
        alertButtonClickedEvent = promptFinishedWithTextEvent = null;
        alertCancelledEvent = promptCancelledEvent = null;
        twoFieldPromptFinishedWithTextEvent = null;
    }

    internal static void AlertButtonClicked(string button) => alertButtonClickedEvent?.Invoke(button);

    internal static void AlertCancelled() => alertCancelledEvent?.Invoke();

    internal static void PromptFinished(string text) => promptFinishedWithTextEvent?.Invoke(text);

    internal static void TwoFieldPromptFinished(string text1, string text2) => twoFieldPromptFinishedWithTextEvent?.Invoke(text1, text2);

    internal static void PromptCancelled() => promptCancelledEvent?.Invoke();
}

public static class EtceteraAndroid
{
    class Dialog
    {
        public string[] buttons;
        public string[] fields;
    }

    static readonly List<Dialog> open = new List<Dialog>();

    internal static void Reset()
    {
        open.Clear();
        EtceteraAndroidManager.Reset();
    }

    // Stand-in only: presses a button of the top open dialog ("cancel" dismisses it). False when no dialog is open or it has no such button.
    public static bool AnswerDialog(string button)
    {
        if (open.Count == 0)
        {
            Debug.Log("[dialog] no dialog is open");
            return false;
        }
        Dialog dialog = open[open.Count - 1];
        int index = Array.FindIndex(dialog.buttons, b => string.Equals(b, button, StringComparison.OrdinalIgnoreCase));
        bool cancel = string.Equals(button, "cancel", StringComparison.OrdinalIgnoreCase);
        if (index < 0 && !cancel)
        {
            Debug.Log("[dialog] no button '" + button + "': [" + string.Join("] [", dialog.buttons) + "]");
            return false;
        }
        open.Remove(dialog);
        if (dialog.fields == null)
        {
            if (index < 0)
                EtceteraAndroidManager.AlertCancelled();
            else
                EtceteraAndroidManager.AlertButtonClicked(dialog.buttons[index]);
        }
        else if (index != 0)
        {
            EtceteraAndroidManager.PromptCancelled();
        }
        else if (dialog.fields.Length == 1)
        {
            EtceteraAndroidManager.PromptFinished(dialog.fields[0]);
        }
        else
        {
            EtceteraAndroidManager.TwoFieldPromptFinished(dialog.fields[0], dialog.fields[1]);
        }
        return true;
    }

    static void Open(string title, string message, string[] buttons, string[] fields)
    {
        open.Add(new Dialog { buttons = buttons, fields = fields });
        string shownFields = fields == null ? "" : " {" + string.Join("} {", fields) + "}";
        Debug.Log("[dialog] " + title + ": " + message + shownFields + " [" + string.Join("] [", buttons) + "]");
    }

    /// <summary>
    /// Empty here, while the plug-in starts Android's text-to-speech engine.
    /// </summary>
    public static void initTTS()
    {
    }

    /// <summary>
    /// The theme is ignored here, while the plug-in applies it to later native dialogs.
    /// </summary>
    public static void setAlertDialogTheme(AlertDialogTheme dialogTheme)
    {
    }

    public static void showAlert(string title, string message, string positiveButton)
    {
        Open(title, message, new string[] { positiveButton }, null);
    }

    public static void showAlert(string title, string message, string positiveButton, string negativeButton)
    {
        Open(title, message, new string[] { positiveButton, negativeButton }, null);
    }

    /// <summary>
    /// The hint is dropped here, and answering returns the starting text unchanged because nothing
    /// can be typed. The plug-in shows the hint in the field and returns what the user typed.
    /// </summary>
    public static void showAlertPrompt(string title, string message, string hint, string text, string positiveButton, string negativeButton)
    {
        Open(title, message, new string[] { positiveButton, negativeButton }, new string[] { text });
    }

    public static void showAlertPromptWithTwoFields(string title, string message, string hint1, string text1, string hint2, string text2, string positiveButton, string negativeButton)
    {
        Open(title, message, new string[] { positiveButton, negativeButton }, new string[] { text1, text2 });
    }

    public static void showEmailComposer(string toAddress, string subject, string body, bool isHTML)
    {
        Debug.Log("[dialog] e-mail to " + toAddress + ": " + subject + " (" + body.Length + " chars" + (isHTML ? ", html" : "") + ")");
    }

    public static void showEmailComposer(string toAddress, string subject, string body, bool isHTML, string attachmentFilePath)
    {
        // The attachment path is only printed here, while the plug-in attaches the file to the
        // mail.
        showEmailComposer(toAddress, subject, body, isHTML);
        Debug.Log("[dialog] e-mail attachment " + attachmentFilePath);
    }

    // This machine cannot send SMS.
    public static bool isSMSComposerAvailable()
    {
        return false;
    }

    public static void showSMSComposer(string body)
    {
        showSMSComposer(body, new string[0]);
    }

    public static void showSMSComposer(string body, string[] recipients)
    {
        Debug.Log("[dialog] SMS to " + string.Join(", ", recipients) + ": " + body);
    }
}
