/*
 * Runs a time-limited welcome offer of two in-app packs. Once the purchase plugin is ready, Init
 * stores an end time of now plus defaultOfferDurationInSec, but only if none is stored yet. It
 * then fills in prices and starts a once-a-second refresh that shows or hides the offer objects
 * and writes the time left as hours:minutes:seconds. The offer ends when that time passes or when
 * WellcomeOfferSuccess stores the bought flag. Purchase results grant packs only while that flag
 * is unset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WellcomeOfferController : MonoBehaviour
{
    private static WellcomeOfferController instance;
    public static WellcomeOfferController Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(WellcomeOfferController)) as WellcomeOfferController;
            return instance;
        }
    }

    public List<GameObject> objectsOfWellcomeOffer = new List<GameObject>();
    public List<Text> timeOfWellcomeOffer = new List<Text>();
    public Text starterPackPriceText;
    public Text proPackPriceText;
    /// <summary>
    /// 172800 seconds is 48 hours.
    /// </summary>
    public int defaultOfferDurationInSec = 172800;

    private const string starterPackId = "starterPack";
    private const string proPackId = "proPack";
    private const string offerEndTimeKey = "wellcomeOfferEndTime";
    private const string offerBoughtKey = "wellcomeOfferBought";

    private bool initialized;
    private float nextRefreshTime;

    void Start()
    {
        PluginManager.PurchaseInappSucesfullEvent += HandlePurchaseSuccessful;
        // Init runs now or later from the ready event, and it unsubscribes itself so the event
        // triggers it only once.
        if (PluginManager.IsPluginManagerReady)
            Init();
        else
            PluginManager.PluginManagerIsReadyEvent += Init;
    }

    void Init()
    {
        PluginManager.PluginManagerIsReadyEvent -= Init;
        if (GameDataManager.PlayerPrefsGetInt(offerEndTimeKey, 0) == 0)
        {
            GameDataManager.PlayerPrefsSetInt(offerEndTimeKey, GameTimer.Instance.GetNowSeconds() + defaultOfferDurationInSec);
        }
        initialized = true;
        UpdatePrices();
        Refresh();
    }

    int SecondsLeft
    {
        get
        {
            if (GameDataManager.PlayerPrefsGetInt(offerBoughtKey, 0) == 1)
                return 0;
            // The result goes negative after the end time, and callers treat any value of 0 or
            // less as ended.
            return GameDataManager.PlayerPrefsGetInt(offerEndTimeKey, 0) - GameTimer.Instance.GetNowSeconds();
        }
    }

    void Update()
    {
        if (initialized && Time.unscaledTime >= nextRefreshTime)
            Refresh();
    }

    void Refresh()
    {
        // Setting the next time first makes Update refresh again one unscaled second later,
        // whatever the time scale is.
        nextRefreshTime = Time.unscaledTime + 1f;
        int secondsLeft = SecondsLeft;
        bool active = secondsLeft > 0;
        for (int i = 0; i < objectsOfWellcomeOffer.Count; i++)
        {
            if (objectsOfWellcomeOffer[i].activeSelf != active)
                objectsOfWellcomeOffer[i].SetActive(active);
        }
        // Hours are not wrapped at 24, so 90061 seconds left shows as 25:01:01.
        string timeString = active ? (secondsLeft / 3600).ToString("00") + ":" + (secondsLeft / 60 % 60).ToString("00") + ":" + (secondsLeft % 60).ToString("00") : string.Empty;
        for (int i = 0; i < timeOfWellcomeOffer.Count; i++)
        {
            timeOfWellcomeOffer[i].text = timeString;
        }
        // If the offer ends while its board is open, the player is sent back.
        if (!active && BoardManager.Instance.currentBoard == BoardManager.Board.wellcomeOffer)
            BoardManager.Instance.BackBoard();
    }

    public void UpdatePrices()
    {
        // Prices keep their current text until the plugin is ready.
        if (!PluginManager.IsPluginManagerReady)
            return;
        starterPackPriceText.text = PluginManager.GetInappFormattedPrice(starterPackId);
        proPackPriceText.text = PluginManager.GetInappFormattedPrice(proPackId);
    }

    public void BuyStarterPack()
    {
        Buy(starterPackId, "Starter Pack");
    }

    public void BuyProPack()
    {
        Buy(proPackId, "Pro Pack");
    }

    void Buy(string productId, string itemName)
    {
        // Buying is refused once the offer has expired or been bought.
        if (SecondsLeft <= 0)
            return;
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        BoardManager.Instance.SwitchBoard(BoardManager.Board.waitingForIAP);
        PluginManager.BuyInapp(productId, ExponeaManager.CauseOfResourcesSpend.wellcome_offer.ToString(), itemName);
    }

    void HandlePurchaseSuccessful(string productId, bool isRestored)
    {
        // After the bought flag is set, later purchase events, including restores, grant nothing
        // here. The flag itself is stored by WellcomeOfferSuccess.
        if (GameDataManager.PlayerPrefsGetInt(offerBoughtKey, 0) == 1)
            return;
        if (productId == starterPackId)
            MissionsManager.Instance.AddStarterPack();
        else if (productId == proPackId)
            MissionsManager.Instance.AddProPack();
    }

    public void WellcomeOfferSuccess()
    {
        GameDataManager.PlayerPrefsSetInt(offerBoughtKey, 1);
        GameDataManager.Instance.Save();
        Refresh();
    }
}
