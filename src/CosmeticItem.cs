/*
 * Describes a ball or hat cosmetic that unlocks by collecting parts, with the count saved per item
 * in player prefs. Rarity sets both the number of parts needed and the display colour. Names go
 * through the translator and fall back to the raw name when the translation is empty.
 */
using UnityEngine;

[System.Serializable]
public class CosmeticItem
{
    public enum ItemType { Ball, Hat }

    public enum Rarity { Common, Rare, Epic, Legendary }

    public static class Colors
    {
        private static readonly Color[] rarityColors =
        {
            new Color(0.6f, 0.75f, 0.85f, 1),
            new Color(0.2f, 0.55f, 1f, 1),
            new Color(0.7f, 0.3f, 0.95f, 1),
            new Color(1f, 0.7f, 0.1f, 1)
        };

        public static Color GetRarityColor(Rarity rarity, bool light)
        {
            Color color = rarityColors[(int)rarity];
            if (!light)
            {
                // Multiplying scales alpha too, so alpha is put back to 1. For example, Common's
                // (0.6, 0.75, 0.85) becomes (0.27, 0.3375, 0.3825).
                color = color * 0.45f;
                color.a = 1;
            }
            return color;
        }
    }

    /// <summary>
    /// Indexed in Rarity order, so Common needs 1 part and Legendary needs 4.
    /// </summary>
    private static readonly int[] partsForRarity = { 1, 2, 3, 4 };

    public string itemName;
    public Rarity rarity;
    public GameObject prefab;
    public bool unlockedByDefault;

    public ItemType itemType;

    public static int PartsForRarity(Rarity rarity)
    {
        return partsForRarity[(int)rarity];
    }

    public static string RarityName(Rarity rarity)
    {
        string name = Translator.GetValidatedString(rarity.ToString());
        return string.IsNullOrEmpty(name) ? rarity.ToString() : name;
    }

    public int NeededParts
    {
        get { return PartsForRarity(rarity); }
    }

    private string PartsPrefsKey
    {
        get { return "cosmeticParts_" + itemType + "_" + itemName; }
    }

    public int unlockedParts
    {
        // Items unlocked by default read as complete until a value is saved. Stored values are
        // clamped, so setting 5 on a Rare item saves 2.
        get { return GameDataManager.PlayerPrefsGetInt(PartsPrefsKey, unlockedByDefault ? NeededParts : 0); }
        set { GameDataManager.PlayerPrefsSetInt(PartsPrefsKey, Mathf.Clamp(value, 0, NeededParts)); }
    }

    public bool IsUnlocked
    {
        get { return unlockedParts >= NeededParts; }
    }

    public string ItemName
    {
        get
        {
            string name = Translator.GetValidatedString(itemName);
            return string.IsNullOrEmpty(name) ? itemName : name;
        }
    }

    public string ItemNameWithProgress
    {
        get { return ItemName + " " + unlockedParts + "/" + NeededParts; }
    }
}
