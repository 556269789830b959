/*
 * Runs the cosmetics shop: it lists balls and hats in two scrollers, stores the chosen ball and
 * hat, and sells loot crates that roll a random item by rarity. Opening a crate spends a free
 * ticket or diamonds. The roll then either adds one unlocked part to a locked item or turns a
 * duplicate into dust, and every dustForTicket dust becomes another ticket. The hat scroller has
 * an extra leading "NoHat" slot, so scroller index i maps to hats[i - 1] and index 0 means no hat.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Shop : MonoBehaviour
{
    private static Shop instance;
    public static Shop Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(Shop)) as Shop;
            return instance;
        }
    }

    [System.Serializable]
    public class LootCrateParams
    {
        /// <summary>
        /// "ball" or "hat" restricts free tickets to that crate type; any other value lets tickets
        /// open either crate.
        /// </summary>
        public string ashTicketType;
        public int ballCratePrice;
        public int hatCratePrice;
        public int dustForTicket;
        public int[] dustForDuplicate;
        public int[] rarityChances;
    }

    private const string TICKET_FOR_BALLS = "ball";
    private const string TICKET_FOR_HATS = "hat";

    public static LootCrateParams DefaultLootCrateParams
    {
        get
        {
            // A new instance is built on each read, so callers can change it without altering the
            // defaults.
            LootCrateParams toReturn = new LootCrateParams();
            toReturn.ashTicketType = "any";
            toReturn.ballCratePrice = 250;
            toReturn.hatCratePrice = 250;
            toReturn.dustForTicket = 100;
            toReturn.dustForDuplicate = new int[] { 5, 10, 25, 50 };
            // Relative weights per rarity, summing to 100 here, so the rarest tier comes up 3
            // times in 100 when all tiers are present.
            toReturn.rarityChances = new int[] { 60, 25, 12, 3 };
            return toReturn;
        }
    }

    private enum View { balls, hats, lottery }

    public CosmeticItem[] balls;
    public CosmeticItem[] hats;

    public CosmeticItem[] Balls { get { return balls; } }
    public CosmeticItem[] Hats { get { return hats; } }

    public Material previewPartMaterial;
    public Material previewUnlitMaterial;

    public GameObject ballsView, hatsView, lotteryView;
    public RolledItemPanel rolledItemPanel;
    public PlayerPreviewObject playerPreview;

    public Text diamondsText;
    public Text ballNameText, hatNameText;
    public GameObject selectBallButton, selectHatButton;
    public Text ballCratePriceText, hatCratePriceText;
    public Text dustText, ticketsText;
    public Image dustBar;

    private LootCrateParams lootCrateParams;
    /// <summary>
    /// Scroller index whose details are on screen; -1 makes the next UpdateItemInfo redraw.
    /// </summary>
    private int shownItemIndex = -1;

    private const string CURRENT_BALL_KEY = "currentBall";
    private const string CURRENT_HAT_KEY = "currentHat";
    private const string LAST_UNLOCKED_BALL_KEY = "lastUnlockedBall";
    private const string LAST_UNLOCKED_HAT_KEY = "lastUnlockedHat";
    private const string SPEND_FOR_BALLS_KEY = "totalSpendForBalls";
    private const string SPEND_FOR_HATS_KEY = "totalSpendForHats";

    #region Core

    void Awake()
    {
        lootCrateParams = DefaultLootCrateParams;

        // Item types are set from the array that holds each item, since crate and selection code
        // branch on itemType.
        for (int i = 0; i < balls.Length; i++)
            balls[i].itemType = CosmeticItem.ItemType.Ball;
        for (int i = 0; i < hats.Length; i++)
            hats[i].itemType = CosmeticItem.ItemType.Hat;

        Scroller ballsScroller = GameManager.Instance.shopBallsScroller;
        if (ballsScroller != null)
        {
            InstantiateCosmeticItems(ballsScroller.transform, balls);
            ballsScroller.Initialize();
        }

        Scroller hatsScroller = GameManager.Instance.shopHatsScroller;
        if (hatsScroller != null)
        {
            // An empty placeholder goes first in the hat scroller, so scroller index 0 stands for
            // wearing no hat.
            var noHat = new GameObject("NoHat").transform;
            noHat.SetParent(hatsScroller.transform, false);
            noHat.gameObject.layer = hatsScroller.gameObject.layer;
            InstantiateCosmeticItems(hatsScroller.transform, hats);
            hatsScroller.Initialize();
        }
    }

    IEnumerator Start()
    {
        // Waits one frame, then shows the stored ball and hat on the preview.
        yield return null;
        UpdatePlayerPreview();
    }

    void Update()
    {
        // Polled each frame so the name and select button follow the scroller as the player
        // swipes; UpdateItemInfo returns early while the centered index is unchanged.
        if (ballsView.activeInHierarchy)
            UpdateItemInfo(View.balls, false);
        else if (hatsView.activeInHierarchy)
            UpdateItemInfo(View.hats, false);
    }

    #endregion

    #region Board

    public void Show()
    {
        UpdateDiamonds();
        UpdateDustBar();

        // The lottery tab opens first while its tutorial is still pending.
        if (GameManager.Instance.shopTutorialController.NeedToShowLotteryTutorial())
            ShowLottery();
        else
            SetView(View.balls);
    }

    public void Hide()
    {
        rolledItemPanel.Hide();
        GameManager.Instance.shopTutorialController.HideLotteryTutorial();

        var levelInfo = LevelManager.Instance.currentLevelInfo;
        // Reports the level, player level and the equipped ball and hat, with 1-based indices so
        // that no hat is sent as "0".
        BELNERENInfocCalls.SkinInterfaceData((int)levelInfo.levelID, levelInfo.levelName, MissionsManager.Instance.PlayerLevel,
            CurrentBallName(), CurrentHatName(), (CurrentBallIndex + 1).ToString(), (CurrentHatIndex + 1).ToString());
    }

    public void ShowBalls()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        SetView(View.balls);
    }

    public void ShowHats()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        SetView(View.hats);
    }

    public void ShowLottery()
    {
        SetView(View.lottery);
        GameManager.Instance.shopTutorialController.ShowLotteryTutorial();
    }

    private void SetView(View view)
    {
        rolledItemPanel.Hide();
        if (view != View.lottery)
            GameManager.Instance.shopTutorialController.HideLotteryTutorial();

        ballsView.SetActive(view == View.balls);
        hatsView.SetActive(view == View.hats);
        lotteryView.SetActive(view == View.lottery);

        if (view == View.balls)
            GameManager.Instance.shopBallsScroller.ScrollTo(CurrentBallIndex, true);
        else if (view == View.hats)
            GameManager.Instance.shopHatsScroller.ScrollTo(CurrentHatIndex + 1, true);

        if (view != View.lottery)
            UpdateItemInfo(view, true);

        UpdateDustBar();
    }

    private void UpdateItemInfo(View view, bool force)
    {
        bool isBall = view == View.balls;
        Scroller scroller = isBall ? GameManager.Instance.shopBallsScroller : GameManager.Instance.shopHatsScroller;
        int index = scroller.GetSceneTargetIndex();
        // Without force, the method redraws only when the centered index changes, which keeps the
        // per-frame call cheap.
        if (index == shownItemIndex && !force)
            return;
        shownItemIndex = index;

        if (isBall)
        {
            // Indices past the array leave the previous texts unchanged.
            if (index >= balls.Length)
                return;
            CosmeticItem item = balls[index];
            ballNameText.text = item.IsUnlocked ? item.ItemName : item.ItemNameWithProgress;
            selectBallButton.SetActive(item.IsUnlocked && index != CurrentBallIndex);
        }
        else
        {
            // Scroller index 0 is the "NoHat" slot, so hatIndex -1 shows the no-hat label.
            int hatIndex = index - 1;
            if (hatIndex >= hats.Length)
                return;
            if (hatIndex < 0)
            {
                string noHat = Translator.GetValidatedString("NoHat");
                hatNameText.text = string.IsNullOrEmpty(noHat) ? "No hat" : noHat;
                // The select button shows only while a hat is worn, since only then does choosing
                // no hat change anything.
                selectHatButton.SetActive(CurrentHatIndex != -1);
            }
            else
            {
                CosmeticItem item = hats[hatIndex];
                hatNameText.text = item.IsUnlocked ? item.ItemName : item.ItemNameWithProgress;
                selectHatButton.SetActive(item.IsUnlocked && hatIndex != CurrentHatIndex);
            }
        }
    }

    private void UpdateDiamonds()
    {
        diamondsText.text = MissionsManager.Instance.missionBoardController.Diamonds.ToString();
    }

    public void UpdateDustBar()
    {
        int dust = GameDataManager.GetInt(GameDataManager.PrefsType.dust);
        // Fraction of a ticket earned so far: 40 dust with dustForTicket 100 fills 0.4 and reads
        // "40/100".
        dustBar.fillAmount = Mathf.Clamp01(dust / (float)lootCrateParams.dustForTicket);
        dustText.text = dust + "/" + lootCrateParams.dustForTicket;
        ticketsText.text = GameDataManager.GetInt(GameDataManager.PrefsType.freeTickets).ToString();
        ballCratePriceText.text = CratePriceText(CosmeticItem.ItemType.Ball);
        hatCratePriceText.text = CratePriceText(CosmeticItem.ItemType.Hat);
    }

    private string CratePriceText(CosmeticItem.ItemType type)
    {
        // A usable ticket makes the crate free, so its price label reads "Free", translated when a
        // translation exists.
        if (CanUseTicket(type))
        {
            string free = Translator.GetValidatedString("Free");
            return string.IsNullOrEmpty(free) ? "FREE" : free;
        }
        return CratePrice(type).ToString();
    }

    #endregion

    #region Choosing current ball and hat

    public int CurrentBallIndex
    {
        get
        {
            int index = GameDataManager.PlayerPrefsGetInt(CURRENT_BALL_KEY, 0);
            // Stored indices that are out of range or point to a locked ball fall back to ball 0,
            // so the result is a valid index whenever balls is not empty.
            if (index < 0 || index >= balls.Length || !balls[index].IsUnlocked)
                return 0;
            return index;
        }
        private set { GameDataManager.PlayerPrefsSetInt(CURRENT_BALL_KEY, value); }
    }

    public int CurrentHatIndex
    {
        get
        {
            // Defaults to -1, meaning no hat; an invalid or locked stored hat also reads as none.
            int index = GameDataManager.PlayerPrefsGetInt(CURRENT_HAT_KEY, -1);
            if (index < 0 || index >= hats.Length || !hats[index].IsUnlocked)
                return -1;
            return index;
        }
        private set { GameDataManager.PlayerPrefsSetInt(CURRENT_HAT_KEY, value); }
    }

    public void SelectBall()
    {
        int index = GameManager.Instance.shopBallsScroller.GetSceneTargetIndex();
        // Out-of-range indices and locked balls are ignored without a sound.
        if (index >= balls.Length || !balls[index].IsUnlocked)
            return;

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        CurrentBallIndex = index;
        UpdateItemInfo(View.balls, true);
        UpdatePlayerPreview();
    }

    public void SelectHat()
    {
        // Subtracting one maps the "NoHat" slot to -1, which is always selectable; real hats must
        // be unlocked.
        int index = GameManager.Instance.shopHatsScroller.GetSceneTargetIndex() - 1;
        if (index >= hats.Length || (index >= 0 && !hats[index].IsUnlocked))
            return;

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        CurrentHatIndex = index;
        UpdateItemInfo(View.hats, true);
        UpdatePlayerPreview();
    }

    public void UseRolledItem()
    {
        CosmeticItem item = rolledItemPanel.RolledItem;
        bool isBall = item.itemType == CosmeticItem.ItemType.Ball;
        // The rolled item is found by reference in its own array to get the index to equip or
        // scroll to.
        int index = System.Array.IndexOf(isBall ? balls : hats, item);

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);

        // A fully unlocked roll is equipped at once; a partly unlocked one is only scrolled to
        // below, so its progress is shown.
        if (item.IsUnlocked)
        {
            if (isBall)
                CurrentBallIndex = index;
            else
                CurrentHatIndex = index;
            UpdatePlayerPreview();
        }

        // Switching view also scrolls to the equipped item, so an unlocked roll ends up centered.
        SetView(isBall ? View.balls : View.hats);

        if (!item.IsUnlocked)
        {
            if (isBall)
                GameManager.Instance.shopBallsScroller.ScrollTo(index, true);
            else
                GameManager.Instance.shopHatsScroller.ScrollTo(index + 1, true);
            UpdateItemInfo(isBall ? View.balls : View.hats, true);
        }
    }

    private void UpdatePlayerPreview()
    {
        // Skipped when there is no preview or it has no ball children yet.
        if (playerPreview == null || playerPreview.ballPreviewParent.childCount == 0)
            return;
        playerPreview.SetBallPreview(CurrentBallIndex);
        playerPreview.SetHatPreview(CurrentHatIndex);
    }

    public static void InstantiateCosmeticItems(Transform parent, CosmeticItem[] items)
    {
        for (int i = 0; i < items.Length; i++)
        {
            Transform item = InstantiateItem(items[i]);
            item.SetParent(parent, false);
            Utils.ResetTransform(item);
            Utils.SetLayerRecursive(item, parent.gameObject.layer);
        }
    }

    private static Transform InstantiateItem(CosmeticItem item)
    {
        // Clones are named after the item and activated whether or not the prefab was active.
        var go = Instantiate(item.prefab);
        go.name = item.itemName;
        go.SetActive(true);
        return go.transform;
    }

    public Transform InstantiateCurrentBall()
    {
        return InstantiateItem(balls[CurrentBallIndex]);
    }

    public Transform InstantiateCurrentHat()
    {
        int index = CurrentHatIndex;
        return index < 0 ? null : InstantiateItem(hats[index]);
    }

    public void UnlockAllBallsAndHats()
    {
        for (int i = 0; i < balls.Length; i++)
            balls[i].unlockedParts = balls[i].NeededParts;
        for (int i = 0; i < hats.Length; i++)
            hats[i].unlockedParts = hats[i].NeededParts;
        // Resets the shown index so the next UpdateItemInfo redraws names without progress.
        shownItemIndex = -1;
    }

    #endregion

    #region Loot crate

    public void UpdateLootCrateParams(LootCrateParams newParams)
    {
        lootCrateParams = newParams;
        UpdateDustBar();
    }

    private int CratePrice(CosmeticItem.ItemType type)
    {
        return type == CosmeticItem.ItemType.Ball ? lootCrateParams.ballCratePrice : lootCrateParams.hatCratePrice;
    }

    /// <summary>
    /// Any positive ticket count is enough; ashTicketType then limits which crate type a ticket
    /// opens.
    /// </summary>
    private bool CanUseTicket(CosmeticItem.ItemType type)
    {
        if (GameDataManager.GetInt(GameDataManager.PrefsType.freeTickets) <= 0)
            return false;
        if (lootCrateParams.ashTicketType == TICKET_FOR_BALLS)
            return type == CosmeticItem.ItemType.Ball;
        if (lootCrateParams.ashTicketType == TICKET_FOR_HATS)
            return type == CosmeticItem.ItemType.Hat;
        return true;
    }

    private bool CanOpenCrate(CosmeticItem.ItemType type)
    {
        CosmeticItem[] items = type == CosmeticItem.ItemType.Ball ? balls : hats;
        // A crate type with no items can never open, even with tickets or enough diamonds.
        return items.Length > 0 && (CanUseTicket(type) || MissionsManager.Instance.HasMoney(CratePrice(type)));
    }

    public bool CanOpenAnyCrate()
    {
        return CanOpenCrate(CosmeticItem.ItemType.Ball) || CanOpenCrate(CosmeticItem.ItemType.Hat);
    }

    public void OpenBallCrate()
    {
        OpenCrate(CosmeticItem.ItemType.Ball);
    }

    public void OpenHatCrate()
    {
        OpenCrate(CosmeticItem.ItemType.Hat);
    }

    private void OpenCrate(CosmeticItem.ItemType type)
    {
        // Ignored while a previous roll is still displayed, so a second crate is not opened over
        // the shown result.
        if (rolledItemPanel.IsVisible)
            return;

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);

        // When neither a ticket nor enough diamonds is available, the diamond shop opens instead.
        if (!CanOpenCrate(type))
        {
            GameManager.Instance.ShowDiamondShop();
            return;
        }

        bool isBall = type == CosmeticItem.ItemType.Ball;

        // A ticket is used instead of diamonds whenever one applies to this crate type.
        if (CanUseTicket(type))
        {
            GameDataManager.SetInt(GameDataManager.PrefsType.freeTickets, GameDataManager.GetInt(GameDataManager.PrefsType.freeTickets) - 1);
        }
        else
        {
            int price = CratePrice(type);
            MissionsManager.Instance.SpendMoney(price);

            string spendKey = isBall ? SPEND_FOR_BALLS_KEY : SPEND_FOR_HATS_KEY;
            // Running diamond totals per crate type, read back by TotalSpendForBalls and
            // TotalSpendForHats.
            GameDataManager.PlayerPrefsSetInt(spendKey, GameDataManager.PlayerPrefsGetInt(spendKey, 0) + price);

            BELNERENInfocCalls.CurrencyCirculation(BELNERENInfocCalls.CurrencyCirculationAction.consume, price, BELNERENInfocCalls.CurrencyCirculationProduceSource.none,
                isBall ? BELNERENInfocCalls.CurrencyCirculationConsumeSource.purchase_ball : BELNERENInfocCalls.CurrencyCirculationConsumeSource.purchase_hat);
            ExponeaManager.Instance.TrackVirtualPaymentEvent(isBall ? "ball_crate" : "hat_crate",
                isBall ? ExponeaManager.CauseOfResourcesSpend.ball_store : ExponeaManager.CauseOfResourcesSpend.hat_store, price, ExponeaManager.TypeOfResourcesSpend.diamonds);
        }

        GameManager.Instance.shopTutorialController.NeverShowLotteryTutorial();

        CosmeticItem item = RollItem(isBall ? balls : hats);
        // isNew is taken before the part is added, so an item one part from completion counts as
        // new and becomes unlocked by this roll.
        bool isNew = !item.IsUnlocked;

        if (isNew)
        {
            item.unlockedParts++;
            if (item.IsUnlocked)
                GameDataManager.PlayerPrefsSetString(isBall ? LAST_UNLOCKED_BALL_KEY : LAST_UNLOCKED_HAT_KEY, item.itemName);
        }
        else
        {
            // Duplicates of an already unlocked item give dust by rarity: 5 to 50 with the
            // defaults.
            AddDust(lootCrateParams.dustForDuplicate[(int)item.rarity]);
        }

        UpdateDiamonds();

        rolledItemPanel.SetObject(item, isNew);
        rolledItemPanel.ShowClosedBall();
    }

    private void AddDust(int amount)
    {
        int dust = GameDataManager.GetInt(GameDataManager.PrefsType.dust) + amount;
        int tickets = GameDataManager.GetInt(GameDataManager.PrefsType.freeTickets);
        // Converts every full ticket's worth: 30 stored dust plus 180 gained, with dustForTicket
        // 100, yields 2 tickets and leaves 10 dust.
        while (dust >= lootCrateParams.dustForTicket)
        {
            dust -= lootCrateParams.dustForTicket;
            tickets++;
        }
        GameDataManager.SetInt(GameDataManager.PrefsType.dust, dust);
        GameDataManager.SetInt(GameDataManager.PrefsType.freeTickets, tickets);
    }

    private CosmeticItem RollItem(CosmeticItem[] allItems)
    {
        // Items unlocked by default are left out of crates, unless every item is unlocked by
        // default, in which case all items are eligible.
        CosmeticItem[] items = System.Array.FindAll(allItems, x => !x.unlockedByDefault);
        if (items.Length == 0)
            items = allItems;

        int[] chances = lootCrateParams.rarityChances;
        int[] weights = new int[chances.Length];
        int sum = 0;
        // Only rarities present among the eligible items get weight, and negative chances count as
        // zero. With the defaults and only tiers 0 and 3 present, sum is 63 and tier 3 wins 3
        // times in 63.
        for (int i = 0; i < items.Length; i++)
        {
            int r = (int)items[i].rarity;
            if (weights[r] == 0)
            {
                weights[r] = Mathf.Max(0, chances[r]);
                sum += weights[r];
            }
        }

        // Falls back to the rarity of a uniformly random item when every present tier has zero
        // weight.
        CosmeticItem.Rarity rarity = items[Random.Range(0, items.Length)].rarity;
        if (sum > 0)
        {
            // Weighted pick: the roll in [0, sum) walks the weights. With 60, 25, 12, 3, a roll of
            // 70 skips tier 0 (70 ≥ 60), becomes 10 and lands in tier 1.
            int roll = Random.Range(0, sum);
            for (int r = 0; r < weights.Length; r++)
            {
                if (roll < weights[r])
                {
                    rarity = (CosmeticItem.Rarity)r;
                    break;
                }
                roll -= weights[r];
            }
        }

        int count = 0;
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].rarity == rarity)
                count++;
        }
        // Uniform choice among items of the chosen rarity: pick counts down until the matching
        // item is reached.
        int pick = Random.Range(0, count);
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].rarity == rarity && pick-- == 0)
                return items[i];
        }
        return items[0];
    }

    #endregion

    #region Statistics

    private int GetUnlockedCount(CosmeticItem[] items)
    {
        int count = 0;
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].IsUnlocked)
                count++;
        }
        return count;
    }

    public int GetUnlockedBallsCount()
    {
        return GetUnlockedCount(balls);
    }

    public int GetUnlockedHatsCount()
    {
        return GetUnlockedCount(hats);
    }

    public string LastUnlockedBallName()
    {
        return GameDataManager.PlayerPrefsGetString(LAST_UNLOCKED_BALL_KEY, string.Empty);
    }

    public string LastUnlockedHatName()
    {
        return GameDataManager.PlayerPrefsGetString(LAST_UNLOCKED_HAT_KEY, string.Empty);
    }

    public int TotalSpendForBalls()
    {
        return GameDataManager.PlayerPrefsGetInt(SPEND_FOR_BALLS_KEY, 0);
    }

    public int TotalSpendForHats()
    {
        return GameDataManager.PlayerPrefsGetInt(SPEND_FOR_HATS_KEY, 0);
    }

    public string CurrentBallName()
    {
        return balls.Length == 0 ? string.Empty : balls[CurrentBallIndex].itemName;
    }

    public string CurrentHatName()
    {
        int index = CurrentHatIndex;
        return index < 0 ? "none" : hats[index].itemName;
    }

    #endregion
}
