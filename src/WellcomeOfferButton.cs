/*
 * Registers this welcome-offer button and its timer label with the shared controller at startup,
 * and on press plays a click sound and opens the welcome-offer board.
 */
using UnityEngine;
using UnityEngine.UI;

public class WellcomeOfferButton : MonoBehaviour
{
    [SerializeField]
    private Text timerText;

    private void Awake()
    {
        // WellcomeOfferController.Instance must already exist when this object wakes, or these
        // additions fail.
        WellcomeOfferController.Instance.objectsOfWellcomeOffer.Add(gameObject);
        WellcomeOfferController.Instance.timeOfWellcomeOffer.Add(timerText);
    }

    public void OnButtonOfferPressed()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        BoardManager.Instance.SwitchBoard(BoardManager.Board.wellcomeOffer);
    }
}
