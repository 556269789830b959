/*
 * Fills the diamond shop board with the three pack amounts and starts the purchase for the pack a
 * button names. UpdateBoard reads the amounts from MissionsManager. It shows the video offer only
 * when configuration allows it and a video is available. BuyDiamondsPack reports the click and
 * asks the plugin binding to buy the matching product.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiamondShopController : MonoBehaviour
{
    private static DiamondShopController instance;
    public static DiamondShopController Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(DiamondShopController)) as DiamondShopController;
            return instance;
        }
    }

    public Text[] packAmountTexts;
    public GameObject diamondsForVideoButtonObject;

    public void UpdateBoard()
    {
        MissionsManager.DiamondsShopValues values = MissionsManager.Instance.diamondsShopValues;
        // packAmountTexts needs at least three entries in small, medium, big order. "N0" adds
        // group separators, so 12000 reads 12,000 in an English culture.
        packAmountTexts[0].text = values.smallAmount.ToString("N0");
        packAmountTexts[1].text = values.mediumAmount.ToString("N0");
        packAmountTexts[2].text = values.bigAmount.ToString("N0");

        diamondsForVideoButtonObject.SetActive(ParametersFromConfig.SHOW_ADD_DIAMONDS_BY_VIDEO
            && PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.addDiamonds));
        PluginsBinding.Instance.UpdatePricesForEmpty();
    }

    public void BuyDiamondsPack(int packIndex)
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        // packIndex 0, 1 or 2 is added to each enum's small-pack value, so the medium and big
        // entries must follow small in that order.
        BELNERENInfocCalls.GetDiamonds((int)LevelManager.Instance.currentLevelInfo.levelID, LevelManager.Instance.currentLevelInfo.levelName, MissionsManager.Instance.PlayerLevel, 0,
            BELNERENInfocCalls.getDiamondsSource, BELNERENInfocCalls.GetDiamondsAction.small_diamond_box_click + packIndex);
        BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.small_diamond_pack + packIndex, BELNERENInfocCalls.PurchaseAction.click, string.Empty, 0, string.Empty, string.Empty);
        PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.smallDiamondsPack + packIndex);
    }

    public void BuyDiamondsForVideo()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        MissionsManager.Instance.BuyDiamondsForVideo();
    }
}
