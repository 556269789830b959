/*
 * Grants diamond rewards for level events, each at most once per level and per normal or hard
 * mode. Start sets up four on-path diamonds, one per progress reward, and hooks level load and
 * unload on LevelManager so the diamonds are shown while unclaimed and hidden afterwards.
 * AddDiamondsRewardIfNeed checks a PlayerPrefs flag, plays the particle effect, adds diamonds to
 * the mission board, logs analytics for the reward's category and then sets the flag.
 */
using UnityEngine;

public class SceneDiamondsRewardManager : MonoBehaviour {

	/// <summary>
	/// Values serve as indices into diamondsRewardsValues and as reward IDs in the saved keys, so
	/// order matters; path diamond i stands for progress_(i+1).
	/// </summary>
	public enum LevelDiamondRewardType {
		progress_1, // 0
		progress_2,
		progress_3,
		progress_4, // 3
		crown_1, // 4
		crown_2,
		crown_3, // 6
		perfectCombo // 7
	}

	public DiamondOnPath diamond;

	private DiamondOnPath[] diamonds;

	/// <summary>
	/// Diamonds per reward type in enum order: crown_2 is index 5 and pays 30, and perfectCombo
	/// pays 100.
	/// </summary>
	private int[] diamondsRewardsValues = new int[] {25, 25, 25, 25, 20, 30, 50, 100};
	/// <summary>
	/// One path diamond is created per entry, each initialized with this number and its index.
	/// </summary>
	private int[] diamondsOnPercent = new int[] { 20, 40, 60, 80 };

	private static SceneDiamondsRewardManager instance = null;

	public static SceneDiamondsRewardManager Instance
	{
		get
		{
			// Found lazily in the scene on first use; returns null when none exists.
			if (instance == null )  
			{
				instance = FindObjectOfType(typeof(SceneDiamondsRewardManager)) as SceneDiamondsRewardManager;

				if(instance == null)
				{
					return null;
				}

			}		

			return instance;
		}
	}

	void Start () {
		diamonds = new DiamondOnPath[diamondsOnPercent.Length];
		for(int i = 0; i < diamonds.Length; i++)
		{
			// The serialized diamond is reused as the first; the others are clones parented under
			// this object with their local transform kept.
			if(i == 0)
				diamonds[i] = diamond;
			else
			{
				diamonds[i] = Instantiate(diamond);
				diamonds[i].transform.SetParent(transform, false);
			}


		}


		for(int i = 0; i < diamonds.Length; i++)
		{
			diamonds[i].Init(diamondsOnPercent[i], i);
			diamonds[i].Hide();
		}

		LevelManager.Instance.OnLevelLoadIsDone += HandleLevelLoadIsDone;

		LevelManager.Instance.OnLevelUnload += HandleLevelUnload;

	}

	void HandleLevelLoadIsDone (int levelID)
	{
		// Path diamonds appear only when Settings enables effects.
		if(!Settings.Instance.debugEnabledEffects)
			return;
        for (int i = 0; i < diamonds.Length; i++)
        {
			// Index i is checked as reward ID i, so a diamond already collected on this level and
			// mode is not shown again.
			if(!RewardWasUsed(i, GameManager.Instance.UseHardMode))
            	diamonds[i].ShowOnPath();
        }
	}

	void HandleLevelUnload ()
	{
		for(int i = 0; i < diamonds.Length; i++)
		{
			diamonds[i].Hide();
		}
	}


	public void AddDiamondOnPath(int sceneDiamondID, Vector3 particlesPosition, bool darkMode)
	{
		// The incoming ID is cast straight to the enum, so it must lie within 0 to 7 to index the
		// value table.
		AddDiamondsRewardIfNeed((LevelDiamondRewardType)sceneDiamondID, particlesPosition, darkMode);
	}

	public void AddDiamondsRewardIfNeed(LevelDiamondRewardType type, Vector3 particlesPosition, bool darkMode)
	{		
		if(RewardWasUsed((int)type, GameManager.Instance.UseHardMode))
			return;

		var value = diamondsRewardsValues[(int)type];

		// The last argument tells the particle effect whether the game-over board is currently up.
		ParticlesManager.Instance.ShowDiamondsAnim(particlesPosition, value, BoardManager.Instance.currentBoard == BoardManager.Board.gameOver);

		MissionsManager.Instance.missionBoardController.Diamonds += value;

		switch(type)
		{
		case LevelDiamondRewardType.crown_1:
		case LevelDiamondRewardType.crown_2:
		case LevelDiamondRewardType.crown_3:
			EventManager.LogResourcessEvent(EventManager.GACurrencyDef.diamonds, GAResourceFlowType.Source, 
				EventManager.ResourceItemType.progression, EventManager.ResourceItemID.crown_bonus, value);
			ExponeaManager.Instance.TrackRewardEvent(ExponeaManager.RewardName.diamonds, ExponeaManager.RewardCauseType.level_crown, value);
			BELNERENInfocCalls.CurrencyCirculation(BELNERENInfocCalls.CurrencyCirculationAction.produce, value,
			                                 BELNERENInfocCalls.CurrencyCirculationProduceSource.level_achievement,
			                                 BELNERENInfocCalls.CurrencyCirculationConsumeSource.none);			
			break;
		case LevelDiamondRewardType.perfectCombo:
			EventManager.LogResourcessEvent(EventManager.GACurrencyDef.diamonds, GAResourceFlowType.Source, 
				EventManager.ResourceItemType.progression, EventManager.ResourceItemID.perfect_bonus, value);
			ExponeaManager.Instance.TrackRewardEvent(ExponeaManager.RewardName.diamonds, ExponeaManager.RewardCauseType.level_perfect_combo, value);
			BELNERENInfocCalls.CurrencyCirculation(BELNERENInfocCalls.CurrencyCirculationAction.produce, value,
                                             BELNERENInfocCalls.CurrencyCirculationProduceSource.level_achievement,
                                             BELNERENInfocCalls.CurrencyCirculationConsumeSource.none);
			break;
		case LevelDiamondRewardType.progress_1:
		case LevelDiamondRewardType.progress_2:
		case LevelDiamondRewardType.progress_3:
		case LevelDiamondRewardType.progress_4:
			EventManager.LogResourcessEvent(EventManager.GACurrencyDef.diamonds, GAResourceFlowType.Source,
                                             EventManager.ResourceItemType.progression, EventManager.ResourceItemID.in_game_diamond_collect, value);
			ExponeaManager.Instance.TrackRewardEvent(ExponeaManager.RewardName.diamonds, ExponeaManager.RewardCauseType.level_progression, value);
            BELNERENInfocCalls.CurrencyCirculation(BELNERENInfocCalls.CurrencyCirculationAction.produce, value,
			                                 BELNERENInfocCalls.CurrencyCirculationProduceSource.diamond_in_level,
			                                 BELNERENInfocCalls.CurrencyCirculationConsumeSource.none);
			break;
		}

		// The flag is set only after the payout and logging, and the key uses the current hard
		// mode setting.
		SetRewardAsUsed((int)type, GameManager.Instance.UseHardMode);
	}

    private bool RewardWasUsed(int rewardID, bool darkMode)
    {
		if(darkMode)
        	return GameDataManager.PlayerPrefsGetInt("rev" + rewardID + "-" + GameManager.Instance.currentLevelID + "_dark", 0, true, true) == 1;
		return GameDataManager.PlayerPrefsGetInt("rev" + rewardID + "-" + GameManager.Instance.currentLevelID, 0, true, true) == 1;
    }

    private void SetRewardAsUsed(int rewardID, bool darkMode)
    {
		if(darkMode)
        	GameDataManager.PlayerPrefsSetInt("rev" + rewardID + "-" + GameManager.Instance.currentLevelID + "_dark", 1, true);
		else
			GameDataManager.PlayerPrefsSetInt("rev" + rewardID + "-" + GameManager.Instance.currentLevelID, 1, true);
    }
}
