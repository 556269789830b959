/*
 * Static localization service. Init loads a key list and an English fallback from text assets
 * under Resources/Translator, then selects the saved or system language. GetString maps a key to
 * its line in the active dictionary. UseLanguage swaps that dictionary, saves the choice in
 * PlayerPrefs and notifies listeners. The ValidateText overloads keep a component's first-seen
 * font only if it covers the language and the text, otherwise switch to a rescaled default font,
 * and finally reorder the string through NBidi.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Translator
{
    /// <summary>
    /// Backing field, read directly by usedLanguageSL, so that property does not trigger Init.
    /// </summary>
    private static string _usedLanguage = "English";
    public static string usedLanguage
    {
        get
        {
            // Runs Init lazily, so callers get the saved or system choice rather than the initial
            // "English".
            if (!initiated)
            {
                Init();
            }
            return _usedLanguage;
        }
        private set
        {
            _usedLanguage = value;
        }
    }

    public static SystemLanguage? usedLanguageSL
    {
        get
        {
            try
            {
                // A stored name that is not a SystemLanguage member makes Enum.Parse throw, and
                // the property then yields null.
                return (SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), _usedLanguage);
            }
            catch
            {
                return null;
            }
        }
    }

    /// <summary>
    /// True only for Arabic or Hebrew, and only when that language's dictionary was found.
    /// </summary>
    public static bool rightToLeft { get; private set; }

    /// <summary>
    /// Keys are uppercase, and UseLanguage uppercases its input before lookup, so "pt-br" maps to
    /// "Portuguese". The values must match the suffix of the Localization_ asset names. Names not
    /// listed here pass through unchanged.
    /// </summary>
    public static Dictionary<string, string> IsoCodeToLanguageName = new Dictionary<string, string>()
    {
        { "EN","English" },
        { "US","English" },
        { "EN-GB","English" },
        { "EN-AU","English" },
        { "EN-CA","English" },
        { "EN-IN","English" },
        { "FR","French" },
        { "FR-CA","French" },
        { "ES","Spanish" },
        { "ES-MX","Spanish" },
        { "PT","Portuguese" },
        { "PT-BR","Portuguese" },
        { "IT","Italian" },
        { "DE","German" },
        { "ZH","ChineseSimplified" },
        { "ZH-HANS","ChineseSimplified" },
        { "ZH-HANT","ChineseTraditional" },
        { "ZH-HK","ChineseSimplified" },
        { "NL","Dutch" },
        { "JA","Japanese" },
        { "KO","Korean" },
        { "VI","Vietnamese" },
        { "RU","Russian" },
        { "SV","Swedish" },
        { "DA","Danish" },
        { "FI","Finnish" },
        { "NB","Norwegian" },
        { "TR","Turkish" },
        { "EL","Greek" },
        { "ID","Indonesian" },
        { "MS","Malay" },
        { "TH","Thai" },
        { "HI","Hindi" },
        { "HU","Hungarian" },
        { "PL","Polish" },
        { "CS","Czech" },
        { "SK","Slovak" },
        { "UK","Ukrainian" },
        { "HR","Croatian" },
        { "CA","Catalan" },
        { "RO","Romanian" },
        { "HE","Hebrew" },
        { "SA","Arabic" },
        { "AR","Arabic" },
    };

    /// <summary>
    /// dict, defaultDict and keys are parallel line arrays: the line where a key sits in Keys holds
    /// its text in each language file.
    /// </summary>
    private static string[] dict;
    private static string[] defaultDict;
    private static string[] keys;
    private static bool initiated = false;

    public static Action<string> LanguageWillChange;
    public static Action<string> LanguageChanged;

    private const string Translator_UsedLanguage = "Translator_UsedLanguage_DataName";

    private static Dictionary<Font, float> fontSpecificScales = new Dictionary<Font, float>();
    private static Dictionary<GameObject, Font> customFonts = new Dictionary<GameObject, Font>();
    /// <summary>
    /// Key type for fontOverride. Being a struct without overridden equality, it compares by both
    /// fields, so each font–language pair is cached separately.
    /// </summary>
    internal struct FontLanguagePair
    {
        private Font font;
        private string language;
        public FontLanguagePair(Font font, string language)
        {
            this.font = font;
            this.language = language;
        }
    }
    /// <summary>
    /// Per font and language: true when the font lacks some character of that language's
    /// dictionary.
    /// </summary>
    private static Dictionary<FontLanguagePair, bool> fontOverride = new Dictionary<FontLanguagePair, bool>();

    public static void Init()
    {
        if (initiated)
            return;

        // Set before loading because UseLanguage and the usedLanguage getter call Init; the flag
        // stops that recursion.
        initiated = true;
        keys = LoadDictionary("Keys");//Load keys names
        defaultDict = LoadDictionary("English");//Load default english language

        if (PlayerPrefs.HasKey(Translator_UsedLanguage))//Prefered language, selected by user
        {
            // UseLanguage always writes this pref, including for the system language, so every
            // Init after the first takes this branch.
            UseLanguage(PlayerPrefs.GetString(Translator_UsedLanguage));
            Debug.Log("Use prefs language: " + PlayerPrefs.GetString(Translator_UsedLanguage));
        }
        else//Default language, selected by system
        {
            UseLanguage(Application.systemLanguage);
            Debug.Log("Use system language: " + Application.systemLanguage);
        }
    }

    private static int GetKeyIndex(string key)
    {
        if (!initiated)
        {
            Init();
        }

        // Each line is compared exactly, and LoadDictionary splits only on '\n', so any '\r' stays
        // part of a line. Returns -1 when Keys is missing or lacks the key.
        if (keys != null)
            return Array.FindIndex(keys, x => x == key);
        return -1;
    }

    public static string GetString(string key, bool forceUppercase)
    {
        if (forceUppercase == true)
        {
            return GetString(key, TextFormatting.ForceUpperCase);
        }
        return GetString(key, TextFormatting.None);
    }

    public static string GetValidatedString(string key)
    {
        return ValidateText(GetString(key));
    }

    public static string GetString(string key, TextFormatting textFormatting = TextFormatting.None)
    {
        int index = GetKeyIndex(key);
        if (index == -1)
            return string.Empty;

        // An empty line in the active language falls back to the English line at the same index.
        var str = dict[index];
        if (string.IsNullOrEmpty(str))
            str = defaultDict[index];

        if (textFormatting == TextFormatting.ForceUpperCase)
        {
            return str.ToUpper();
        }
        else if (textFormatting == TextFormatting.ForceLowerCase)
        {
            return str.ToLower();
        }
        else if (textFormatting == TextFormatting.ForceTileCase)
        {
            // Lowercases first so that all-caps words are title-cased too: "HELLO world" becomes
            // "Hello World".
            return System.Globalization.CultureInfo.InvariantCulture.TextInfo.ToTitleCase(str.ToLower());
        }
        else
        {
            return str;
        }
    }

    public static string GetString(string key, string newVal, TextFormatting textFormatting = TextFormatting.None)
    {
        return InsertString(GetString(key, textFormatting), newVal);
    }

    /// <summary>
    /// Appends each value after a space, e.g. "Score" with {"10", "pts"} becomes "Score 10 pts".
    /// </summary>
    public static string GetString(string key, string[] newVals, TextFormatting textFormatting = TextFormatting.None)
    {
        string str = GetString(key, textFormatting);
        for (int i = 0; i < newVals.Length; i++)
        {
            str = InsertString(str, newVals[i]);
        }
        return str;
    }

    public static string GetString(string key, string[] oldVals, string[] newVals, TextFormatting textFormatting = TextFormatting.None)
    {
        string str = GetString(key, textFormatting);
        // First replaces each old value with the new value at the same index, then appends any new
        // values beyond the old count. Old {"#"} and new {"3","left"} turn "# lives" into "3 lives
        // left". Extra old values are left in the text.
        int min = Math.Min(oldVals.Length, newVals.Length);
        for (int i = 0; i < min; i++)
        {
            str = str.Replace(oldVals[i], newVals[i]);
        }
        for (int i = oldVals.Length; i < newVals.Length; i++)
        {
            str = InsertString(str, newVals[i]);
        }
        return str;
    }

    private static string InsertString(string orginalString, string stringToInsert)
    {
        return orginalString + " " + stringToInsert;
    }

    public static void UseLanguage(SystemLanguage language)
    {
        UseLanguage(language.ToString());
    }

    public static void UseLanguage(string language)
    {
        // ISO codes are mapped first, so both "fr-CA" and "French" load the French files.
        if (IsoCodeToLanguageName.ContainsKey(language.ToUpper()))
        {
            language = IsoCodeToLanguageName[language.ToUpper()];
        }

        if (!initiated)
        {
            Init();
        }

        var newLanguageDictionary = LoadDictionary(language);
        // SystemLanguage.Chinese turns into "Chinese"; if no asset ends with that suffix, the
        // simplified files are tried.
        if (newLanguageDictionary == null && language == "Chinese")
        {
            newLanguageDictionary = LoadDictionary("ChineseSimplified");
        }
        // Listeners get the requested name before any fallback to English; LanguageChanged gets
        // the final one.
        if (LanguageWillChange != null)
        {
            LanguageWillChange(language);
        }
        // A missing language uses the English dictionary and is recorded and saved as English.
        UseDictionary(newLanguageDictionary != null ? newLanguageDictionary : defaultDict);
        rightToLeft = ((language == "Arabic" || language == "Hebrew") && newLanguageDictionary != null);
        if (newLanguageDictionary == null)
        {
            language = "English";
        }
        usedLanguage = language;
        PlayerPrefs.SetString(Translator_UsedLanguage, language);

        if (LanguageChanged != null)
        {
            LanguageChanged(language);
        }
        TextTranslator.RefreshSizeForAllGroups();
    }

    private static void UseDictionary(string[] _dict)
    {
        dict = _dict;
    }

    private static string[] LoadDictionary(string name)
    {
        // Collects lines from every TextAsset whose name ends with "Localization_" plus the name,
        // in the order LoadAll returns them, so split files must line up with Keys. Returns null
        // when nothing matches.
        UnityEngine.Object[] allAssets = Resources.LoadAll("Translator");
        if (allAssets.Length == 0)
            return null;

        List<string> combinedList = new List<string>();
        for (int i = 0; i < allAssets.Length; i++)
        {
            var textAsset = allAssets[i] as TextAsset;
            if (textAsset.name.EndsWith("Localization_" + name))
            {
                combinedList.AddRange(textAsset.text.Split('\n'));
            }
        }

        if (combinedList.Count == 0)
            return null;

        return combinedList.ToArray();
    }

    /// <summary>
    /// For example, if chinese translation is diferent from normal text size.
    /// </summary>
    public static void SetFontSpecificScale(Font font, float scale = 1f)
    {
        if (fontSpecificScales.ContainsKey(font))
            fontSpecificScales[font] = scale;
        else
            fontSpecificScales.Add(font, scale);
    }

    private static float GetFontSpecificScale(Font font)
    {
        // An unknown font is registered with scale 1.
        if (!fontSpecificScales.ContainsKey(font))
            fontSpecificScales.Add(font, 1f);
        return fontSpecificScales[font];
    }
    
    private static bool ValidateFont(Font font, string language, string[] dictionary)
    {
        // With no dictionary loaded, the font counts as covering it, and this case is not cached.
        if (dictionary == null)
            return true;
        var key = new FontLanguagePair(font, language);
        if (!fontOverride.ContainsKey(key))
        {
            bool result = false;
            // Scans every character of every line for the pair, exempting the right single quote,
            // zero-width space and no-break space. The result is cached, so later calls for the
            // same pair do not rescan.
            for (int line = 0; line < dictionary.Length; line++)
            {
                for (int i = 0; i < dictionary[line].Length; i++)
                {
                    //Exception for some chars (apostrof)
                    if (font.HasCharacter(dictionary[line][i]) == false
                        && dictionary[line][i] != '\u2019' && dictionary[line][i] != '\u200B' && dictionary[line][i] != '\u00A0')
                    {
                        result = true;
                        break;
                    }
                }
            }
            fontOverride.Add(key, result);
        }
        return !fontOverride[key];
    }

    public static void ValidateText(TextMesh textMesh, float defaultFontScale = 1f, Font defaultFont = null)
    {
        if (defaultFont == null)
        {
            if (Translator.defaultFont == null)
            {
                Translator.defaultFont = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
            }
            defaultFont = Translator.defaultFont;
        }

        // Remembers the font the object had when first validated. This preferred font is restored
        // whenever a later language and text let it cover everything again.
        if (!customFonts.ContainsKey(textMesh.gameObject))
        {
            customFonts.Add(textMesh.gameObject, textMesh.font);
        }

        Font customFont = customFonts[textMesh.gameObject];
        float fontSpecificScale = 1f;
        fontSpecificScale = GetFontSpecificScale(customFont);

        // The preferred font must cover both the whole language dictionary and the current text.
        if (ValidateFont(customFont, usedLanguage.ToString(), dict)
            && textMesh.text.All(x => customFont.HasCharacter(x)))
        {
            // Sizes change only on an actual font swap, so repeated calls do not compound the
            // scaling.
            if (textMesh.font != customFont)
            {
                // A swap divides out one scale and multiplies in the other. With characterSize 1,
                // preferred scale 0.8 and default scale 1, going to default gives 1 × 1 / 0.8 =
                // 1.25, and going back gives 1.25 × 0.8 / 1 = 1.
                float newCharacterSize = textMesh.characterSize * fontSpecificScale / defaultFontScale;

                textMesh.font = customFont;
                textMesh.GetComponent<Renderer>().material = customFont.material;

                textMesh.characterSize = newCharacterSize;
            }
        }
        else
        {
            if (textMesh.font != defaultFont)
            {
                // fontSize is saved and restored, so only characterSize carries the rescale.
                int curFontSize = textMesh.font.fontSize;
                float newCharacterSize = textMesh.characterSize * defaultFontScale / fontSpecificScale;
                
                textMesh.font = defaultFont;
                textMesh.GetComponent<Renderer>().material = defaultFont.material;

                textMesh.characterSize = newCharacterSize;
                textMesh.fontSize = curFontSize;
            }
        }
        
        // A right-to-left or left-to-right mark sets the base direction before NBidi reorders the
        // logical string into display order.
        char textDirectionIndicator = rightToLeft ? '\u200F' : '\u200E';
        textMesh.text = NBidi.NBidi.LogicalToVisual(textDirectionIndicator + textMesh.text);
    }

    public static void ValidateText(Text text, float defaultFontScale = 1f, Font defaultFont = null)
    {
        if (defaultFont == null)
        {
            if (Translator.defaultFont == null)
            {
                Translator.defaultFont = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
            }
            defaultFont = Translator.defaultFont;
        }

        if (!customFonts.ContainsKey(text.gameObject))
        {
            customFonts.Add(text.gameObject, text.font);
        }

        Font customFont = customFonts[text.gameObject];

        // ForceFont, when set, replaces the remembered font for every Text component.
        if (ForceFont != null)
            customFont = ForceFont;

        float fontSpecificScale = 1f;

        fontSpecificScale = GetFontSpecificScale(customFont);

        
        if (ValidateFont(customFont, usedLanguage.ToString(), dict)
            && text.text.All(x => customFont.HasCharacter(x)))
        {
            if (text.font != customFont)
            {
                float newFontSize = text.fontSize * fontSpecificScale / defaultFontScale;

                text.font = customFont;
                text.fontSize = (int)newFontSize;
            }
        }
        else
        {
            if (text.font != defaultFont)
            {
                // The int cast truncates: fontSize 30 with default scale 1 and preferred scale 0.9
                // gives 33.3, stored as 33.
                float newFontSize = text.fontSize * defaultFontScale / fontSpecificScale;

                text.font = defaultFont;
                text.fontSize = (int)newFontSize;
            }
        }
        char textDirectionIndicator = rightToLeft ? '\u200F' : '\u200E';
        text.text = NBidi.NBidi.LogicalToVisual(textDirectionIndicator + text.text);
    }

    /// <summary>
    /// String-only variant with no font handling, just the direction mark and NBidi reordering.
    /// </summary>
    public static string ValidateText(string text)
    {
        char textDirectionIndicator = rightToLeft ? '\u200F' : '\u200E';
        return NBidi.NBidi.LogicalToVisual(textDirectionIndicator + text);
    }
    
    public enum TextFormatting
    {
        None,
        ForceLowerCase,
        ForceUpperCase,
        ForceTileCase
    }

    public static Font ForceFont;
    /// <summary>
    /// Built-in Arial, loaded the first time a ValidateText overload needs it and reused
    /// afterwards.
    /// </summary>
    static Font defaultFont = null;
}
