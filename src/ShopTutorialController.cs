/*
 * Shows the lottery tutorial object while a stored flag allows it and the shop can open any crate.
 * NeverShowLotteryTutorial stores 2, so the flag no longer equals its default of 1 and the
 * tutorial stays hidden.
 */
using UnityEngine;

public class ShopTutorialController : MonoBehaviour
{
    public GameObject lotteryTutorialObject;

    private bool CanShowLotteryTutorial
    {
        get { return GameDataManager.PlayerPrefsGetInt("canShowLotteryTutorial", 1, true, true) == 1; }
    }

    public bool NeedToShowLotteryTutorial()
    {
        return CanShowLotteryTutorial && Shop.Instance.CanOpenAnyCrate();
    }

    public void ShowLotteryTutorial()
    {
        lotteryTutorialObject.SetActive(NeedToShowLotteryTutorial());
    }

    public void HideLotteryTutorial()
    {
        lotteryTutorialObject.SetActive(false);
    }

    public void NeverShowLotteryTutorial()
    {
        GameDataManager.PlayerPrefsSetInt("canShowLotteryTutorial", 2, true);
        HideLotteryTutorial();
    }
}
