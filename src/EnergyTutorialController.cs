/*
 * Shows a one-time energy tutorial board, gated by a config flag and a stored preference; its OK
 * button refills energy and returns to either the checkpoint flow or gameplay.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnergyTutorialController : MonoBehaviour
{
	private bool CanShowEnergyTutorial
	{
		get
		{
			// The stored value defaults to 1, meaning showable; any other value, such as the 2
			// written below, hides it.
			return ParametersFromConfig.SHOW_THIS_TIME_ON_US && GameDataManager.PlayerPrefsGetInt("canShowEnergyTutorial", 1, true, true) == 1;
		}
		set
		{
			// Assigning true writes nothing, so a disabled tutorial stays off.
			if (!value)
			{
				GameDataManager.PlayerPrefsSetInt("canShowEnergyTutorial", 2, true);
			}
		}
	}

	public void DontShowNeverEnergyTutorial()
	{
		this.CanShowEnergyTutorial = false;
	}

	public bool CanShow()
	{
		return this.CanShowEnergyTutorial;
	}

	public void Show()
	{
		if (!this.CanShowEnergyTutorial)
		{
			return;
		}
		// Cleared before switching boards so the tutorial appears only once.
		this.CanShowEnergyTutorial = false;
		for (int i = 0; i < this.energyTxt.Length; i++)
		{
			this.energyTxt[i].text = EnergyManager.Instance.GetCurrentEnerdyCounterString();
		}
		BoardManager.Instance.SwitchBoard(BoardManager.Board.energyTutorial);
	}

	public void OkButton()
	{
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
		EnergyManager.Instance.Refill();
		if (ContinueFromCheckpointController.Instance.restartLeveAfterEnergyPanelClose)
		{
			BoardManager.Instance.SwitchBoard(BoardManager.Board.continueFromCheckpoint);
			ContinueFromCheckpointController.Instance.HideBoardAndContinueGame();
		}
		else
		{
			BoardManager.Instance.SwitchBoard(BoardManager.Board.gameplay);
		}
	}

	public Text[] energyTxt;
}
