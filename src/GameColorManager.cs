/*
 * Supplies the color set for the current level, falling back to the inspector defaults, and raises
 * OnColorChanged whenever a level load begins so listeners can re-read colors.
 */
using System;
using UnityEngine;

public class GameColorManager : MonoBehaviour
{
    private static GameColorManager instance;
    public static GameColorManager Instance
    {
        get
        {
            if (instance == null)
            {
                // Lazily finds the scene instance on first access; if none exists the getter
                // returns null and searches again on the next access.
                instance = FindObjectOfType(typeof(GameColorManager)) as GameColorManager;
                if (instance == null)
                    return null;
            }
            return instance;
        }
    }

    public Color highlightTextGUIColor = new Color(1f, 0.82f, 0.1f);
    public LevelInfoData.LevelColorInfo defaultColors = new LevelInfoData.LevelColorInfo();

    public Action OnColorChanged;

    public LevelInfoData.LevelColorInfo currentLevelColorsDescription
    {
        get
        {
            LevelManager.LevelInfo info = LevelManager.Instance.currentLevelInfo;
            // Any missing link in the chain (no current level, no level data, no color info) falls
            // back to defaultColors.
            if (info != null && info.LevelInfoDataRef != null && info.LevelInfoDataRef.levelColorInfo != null)
                return info.LevelInfoDataRef.levelColorInfo;
            return defaultColors;
        }
    }

    void Start()
    {
        LevelManager.Instance.OnLevelLoadStarts += HandleLevelLoadStarts;
    }

    void HandleLevelLoadStarts(int levelID)
    {
        if (OnColorChanged != null)
            OnColorChanged();
    }

    public Color[] GetBgColor()
    {
        LevelInfoData.LevelColorInfo colors = currentLevelColorsDescription;
        return new Color[] { colors.gradientLevelList0, colors.gradientLevelList1 };
    }
}
