/*
 * Keeps the player's revive count and the ways to gain it: a once-per-day bonus, a capped number
 * of rewarded videos per day, and bought packs. The count is cached in an ObscuredInt backed by
 * GameDataManager, with -1 meaning not yet loaded, so the Revives getter reads storage lazily
 * while the setter clamps at zero, persists and refreshes every count label. When either
 * subscribed event fires, the cache is reset so the next read reloads. Day limits compare stored
 * "yyyy-MM-dd" strings with today's local date, so they roll over at local midnight.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class ReviveManager : MonoBehaviour
{
    private static ReviveManager instance;
    public static ReviveManager Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(ReviveManager)) as ReviveManager;
            return instance;
        }
    }

    public Text[] revivesCountTexts;
    public Text[] packAmountTexts;
    public Text revivesForVideoAmountText;
    public GameObject revivesForVideoButtonObject;
    public Text dailyBonusAmountText;
    /// <summary>
    /// Pack sizes by index; AddRevivesPack and BuyRevivesPack use the same index, and labels are
    /// filled only up to the shorter of this array and packAmountTexts.
    /// </summary>
    public int[] packValues = { 5, 15, 50 };

    private const string videoDayKey = "revivesVideoDay";
    private const string videoCountKey = "revivesVideoCount";

    /// <summary>
    /// -1 marks the value as unloaded; the setter never stores anything below zero.
    /// </summary>
    private ObscuredInt revives = -1;

    public int Revives
    {
        get
        {
            if (revives == -1)
                revives = GameDataManager.GetInt(GameDataManager.PrefsType.revivals, 0);
            return revives;
        }
        set
        {
            revives = Mathf.Max(0, value);
            GameDataManager.SetInt(GameDataManager.PrefsType.revivals, revives);
            UpdateRevivesTexts();
        }
    }

    void UpdateRevivesTexts()
    {
        for (int i = 0; i < revivesCountTexts.Length; i++)
        {
            revivesCountTexts[i].text = Revives.ToString();
        }
    }

    static string Today
    {
        get { return DateTime.Now.ToString("yyyy-MM-dd"); }
    }

    int VideosWatchedToday
    {
        // The stored count only applies while the stored day string equals today; after the date
        // changes it reads as 0 without the keys being cleared.
        get { return GameDataManager.PlayerPrefsGetString(videoDayKey, string.Empty) == Today ? GameDataManager.PlayerPrefsGetInt(videoCountKey, 0, false) : 0; }
    }

    void Awake()
    {
        PM.CloudSave.LoadCompleteHandler += AllPlayerPrefsChanged;
        GameDataManager.DeletePrefsAfterLogOut += AllPlayerPrefsChanged;
    }

    void Start()
    {
        UpdateRevivesTexts();
    }

    void AllPlayerPrefsChanged()
    {
        // Resetting to -1 makes UpdateRevivesTexts read the newly stored value through the getter.
        revives = -1;
        UpdateRevivesTexts();
    }

    public bool UseRevive()
    {
        if (Revives <= 0)
            return false;
        // Goes through the setter, so the decrement is written and labels refresh before the
        // explicit Save.
        Revives--;
        GameDataManager.Instance.Save();
        return true;
    }

    public bool CheckIfNeedToShowDailyBonus()
    {
        // The bonus is off whenever DAILY_FREE_HEARTS is 0 or less; otherwise it is due whenever
        // the stored date string is not today, including when none is stored yet.
        return ParametersFromConfig.DAILY_FREE_HEARTS > 0 && GameDataManager.GetString(GameDataManager.PrefsType.lastReviveDailyBonusDateString, string.Empty) != Today;
    }

    public void ShowDailyBonusRevive()
    {
        dailyBonusAmountText.text = "+" + ParametersFromConfig.DAILY_FREE_HEARTS;
        BoardManager.Instance.SwitchBoard(BoardManager.Board.dailyBonusRevive);
    }

    public void ReviveDailyBonusButtonOk()
    {
        // Re-checking the date keeps a second press on the same day from granting the bonus twice.
        if (!CheckIfNeedToShowDailyBonus())
            return;
        GameDataManager.SetString(GameDataManager.PrefsType.lastReviveDailyBonusDateString, Today);
        Revives += ParametersFromConfig.DAILY_FREE_HEARTS;
        GameDataManager.Instance.Save();
        UpdateShopBoard();
    }

    public void DailyBonusOkButton()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        ReviveDailyBonusButtonOk();
        GameManager.Instance.BackButton();
    }

    public void UpdateShopBoard()
    {
        UpdateRevivesTexts();
        for (int i = 0; i < packAmountTexts.Length && i < packValues.Length; i++)
        {
            packAmountTexts[i].text = "+" + packValues[i];
        }
        revivesForVideoAmountText.text = "+" + ParametersFromConfig.HEARTS_AMOUNT_FOR_VIDEO_WATCH;
        revivesForVideoButtonObject.SetActive(CanShowVideoButton());
        PluginsBinding.Instance.UpdatePricesForEmpty();
    }

    bool CanShowVideoButton()
    {
        return VideosWatchedToday < ParametersFromConfig.VIDEO_ADS_FOR_REVIVALS_AVAILABLE_DURING_ONE_DAY
            && PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.addRevives);
    }

    public void ShowVideoForRevives()
    {
        if (!CanShowVideoButton())
            return;
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        PluginsBinding.Instance.ShowVideo(PluginsBinding.BonusType.addRevives);
    }

    public void AddRevivesForVideoAd()
    {
        // Uses the count before this video: 2 watched today writes 3; on a new day
        // VideosWatchedToday is 0, so this writes 1 alongside today's date.
        GameDataManager.PlayerPrefsSetInt(videoCountKey, VideosWatchedToday + 1);
        GameDataManager.PlayerPrefsSetString(videoDayKey, Today);
        Revives += ParametersFromConfig.HEARTS_AMOUNT_FOR_VIDEO_WATCH;
        GameDataManager.Instance.Save();
        UpdateShopBoard();
    }

    public void VideoAdClosed()
    {
        StopCoroutine("HiddingVideoButtonFix");
        StartCoroutine("HiddingVideoButtonFix");
    }

    /// <summary>
    /// Polls every 0.33 seconds of real time, at least once, showing or hiding the video button,
    /// and stops once it is visible, the shop board is no longer current, or today's video limit is
    /// reached.
    /// </summary>
    IEnumerator HiddingVideoButtonFix()
    {
        bool canShow = false;
        do
        {
            yield return new WaitForSecondsRealtime(0.33f);
            canShow = CanShowVideoButton();
            revivesForVideoButtonObject.SetActive(canShow);
        }
        while (BoardManager.Instance.currentBoard == BoardManager.Board.reviveShop && !canShow
            && VideosWatchedToday < ParametersFromConfig.VIDEO_ADS_FOR_REVIVALS_AVAILABLE_DURING_ONE_DAY);
    }

    public void AddRevivesPack(int packIndex)
    {
        Revives += packValues[packIndex];
        UpdateShopBoard();
    }

    public void BuyRevivesPack(int packIndex)
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        // Adding packIndex to the first enum member selects consecutive members, so index 1 maps
        // to the member right after small_hearts_box and revivePack1.
        BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.small_hearts_box + packIndex, BELNERENInfocCalls.PurchaseAction.click, string.Empty, 0, string.Empty, string.Empty);
        PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.revivePack1 + packIndex);
    }
}
