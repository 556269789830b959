/*
 * Fills a UI Text from a translation key and refreshes it on enable, on SetKey and whenever the
 * language changes. All instances sit in a static list. Instances that share a nonempty group all
 * get one font size, the smallest of their estimated fitting sizes, so the texts in a group match.
 * Init is lazy: it can be reached from Awake, OnEnable or SetKey but runs once, so the list entry
 * and event subscription are added once, and OnDestroy removes both.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextTranslator : MonoBehaviour
{
    private static List<TextTranslator> all = new List<TextTranslator>();

    public string key;
    public bool upperCase;
    public string group;
    public float charWidthFactor = 0.55f;

    private string suffix = string.Empty;
    private Text text;
    private int baseFontSize;
    private bool initialized;

    void Init()
    {
        if (initialized)
            return;

        initialized = true;
        text = GetComponent<Text>();
        baseFontSize = text.fontSize;
        all.Add(this);
        Translator.LanguageChanged += HandleLanguageChanged;
    }

    void Awake()
    {
        Init();
    }

    void OnEnable()
    {
        Init();
        Refresh();
    }

    void OnDestroy()
    {
        all.Remove(this);
        Translator.LanguageChanged -= HandleLanguageChanged;
    }

    void HandleLanguageChanged(string language)
    {
        Refresh();
    }

    public void SetKey(string key)
    {
        SetKey(key, string.Empty);
    }

    public void SetKey(string key, string suffix)
    {
        Init();
        this.key = key;
        this.suffix = suffix;
        Refresh();
    }

    void Refresh()
    {
        if (string.IsNullOrEmpty(key))
            return;

        text.text = Translator.ValidateText(Translator.GetString(key, upperCase) + suffix);
        if (!string.IsNullOrEmpty(group))
            RefreshSizeForGroup(group);
    }

    int FittingFontSize()
    {
        float width = text.rectTransform.rect.width;
        int longestLine = 0;
        foreach (string line in text.text.Split('\n'))
            longestLine = System.Math.Max(longestLine, line.Length);

        if (width <= 0 || longestLine == 0)
            return baseFontSize;
        // Width is estimated from the character count. A 200-wide rect whose longest line has 10
        // characters, at factor 0.55, gives 200 / 5.5 = 36, which is then capped at the base size
        // and never goes below 1.
        return System.Math.Max(1, System.Math.Min(baseFontSize, (int)(width / (longestLine * charWidthFactor))));
    }

    static void RefreshSizeForGroup(string group)
    {
        // Starting at int.MaxValue lets the first member's size win. The Unity null checks below
        // skip destroyed entries still in the list.
        int size = int.MaxValue;
        for (int i = 0; i < all.Count; i++)
        {
            if (all[i] && all[i].group == group)
                size = System.Math.Min(size, all[i].FittingFontSize());
        }
        for (int i = 0; i < all.Count; i++)
        {
            if (all[i] && all[i].group == group)
                all[i].text.fontSize = size;
        }
    }

    public static void RefreshSizeForAllGroups()
    {
        List<string> groups = new List<string>();
        for (int i = 0; i < all.Count; i++)
        {
            if (all[i] && !string.IsNullOrEmpty(all[i].group) && !groups.Contains(all[i].group))
                groups.Add(all[i].group);
        }
        for (int i = 0; i < groups.Count; i++)
            RefreshSizeForGroup(groups[i]);
    }
}
