/*
 * Builds the language picker from the localization assets under Resources/Translator, one button
 * per language, and switches the translator's language when a button is clicked. UpdateBoard runs
 * again after every choice, rebuilding labels and handlers so the bracketed marker follows the
 * active language.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LanguageManager : MonoBehaviour
{
    private static LanguageManager instance;
    public static LanguageManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(LanguageManager)) as LanguageManager;
                if (instance == null)
                    return null;
            }
            return instance;
        }
    }

    public Button[] languageButtons;

    private const string fileMark = "Localization_";

    List<string> GetAvailableLanguages()
    {
        List<string> languages = new List<string>();
        Object[] assets = Resources.LoadAll("Translator");
        for (int i = 0; i < assets.Length; i++)
        {
            // The language is the suffix after the last "Localization_" in the asset name, so
            // "Localization_German" yields "German". Assets without the mark are skipped, the
            // "Keys" suffix is excluded, and duplicates are dropped.
            int index = assets[i].name.LastIndexOf(fileMark);
            if (index < 0)
                continue;
            string language = assets[i].name.Substring(index + fileMark.Length);
            if (language != "Keys" && !languages.Contains(language))
                languages.Add(language);
        }
        return languages;
    }

    public void UpdateBoard()
    {
        List<string> languages = GetAvailableLanguages();

        // Extra buttons are cloned from the first one into its parent, and only when at least one
        // template exists. With four languages and two buttons, two copies fill slots 2 and 3.
        // Surplus buttons are hidden below.
        if (languageButtons.Length > 0 && languageButtons.Length < languages.Count)
        {
            int oldLength = languageButtons.Length;
            System.Array.Resize(ref languageButtons, languages.Count);
            for (int i = oldLength; i < languageButtons.Length; i++)
            {
                GameObject copy = Instantiate(languageButtons[0].gameObject);
                copy.transform.SetParent(languageButtons[0].transform.parent, false);
                languageButtons[i] = copy.GetComponent<Button>();
            }
        }

        string used = Translator.usedLanguage;
        for (int i = 0; i < languageButtons.Length; i++)
        {
            Button button = languageButtons[i];
            bool active = i < languages.Count;
            button.gameObject.SetActive(active);
            if (!active)
                continue;

            string language = languages[i];
            button.gameObject.name = language;
            button.GetComponentInChildren<Text>().text = language == used ? "[" + language + "]" : language;
            // Listeners are cleared first because UpdateBoard runs again after each choice and
            // would otherwise stack handlers.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => ChooseLanguage(language));
        }
    }

    void ChooseLanguage(string language)
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        if (language != Translator.usedLanguage)
            Translator.UseLanguage(language);
        UpdateBoard();
    }
}
