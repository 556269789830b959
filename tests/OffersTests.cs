/*
 * Checks the welcome offer, paid packs, the first energy refill and the shop's lottery tutorial,
 * and last the prelude tutorial pages. The constructor hands GameTest a remote config text and the
 * development flag, which GameTest sets before its first Start, so every test has the debug tools
 * and that config from its first frame.
 */
using System.Threading;
using UnityEngine;
using Xunit;

public class OffersTests : GameTest
{
    public OffersTests() : base("_GAME_SHOW_THIS_TIME_ON_US=true\n", developmentBuild: true) { }

    static int Diamonds => MissionsManager.Instance.missionBoardController.Diamonds;

    /// <summary>
    /// Uses activeInHierarchy, so an inactive parent also makes it read false.
    /// </summary>
    static bool LotteryTutorialShown => GameManager.Instance.shopTutorialController.lotteryTutorialObject.activeInHierarchy;

    [Fact]
    public void WelcomeOfferCountsDownOnTheWallClockAndHidesWhenItExpires()
    {
        // The end time is saved four seconds ahead of the game timer's now, so the button's timer
        // starts at 00:00:0x.
        GameDataManager.PlayerPrefsSetInt("wellcomeOfferEndTime", GameTimer.Instance.GetNowSeconds() + 4);
        LeaveFirstStartTutorial();
        Assert.Contains("button WellcomeOffer", Screen);
        Assert.Contains("text WellcomeOfferButton.timerText: 00:00:0", Screen);

        Cmd("press WellcomeOffer", "wait 1");
        Assert.Equal(BoardManager.Board.wellcomeOffer, Board);
        Assert.Contains("text OfferTime: 00:00:0", Screen);
        int diamonds = Diamonds;
        // Without a simulated purchase success, StarterPack leaves both the board and the diamond
        // count as they were.
        Cmd("press StarterPack", "wait 1");
        Assert.Equal(BoardManager.Board.wellcomeOffer, Board);
        Assert.Equal(diamonds, Diamonds);

        // The offer is timed on the wall clock, so four real seconds must pass before the next
        // frames close its board and remove the button; pressing it by name then changes nothing.
        Thread.Sleep(4000);
        Cmd("wait 1.1");
        Assert.Equal(BoardManager.Board.levelSelect, Board);
        Assert.DoesNotContain("button WellcomeOffer", Screen);
        Cmd("press WellcomeOffer");
        Assert.Equal(BoardManager.Board.levelSelect, Board);
    }

    [Fact]
    public void APaidOfferGivesItsPackOnceAndEndsTheOffer()
    {
        LeaveFirstStartTutorial();
        Assert.Contains("button WellcomeOffer", Screen);
        int diamonds = Diamonds, lives = EnergyManager.Instance.CurrentEnergy;

        // Starter and pro pack successes together add 2000 diamonds and 20 lives and end the
        // offer; the test does not split the amounts between the two.
        PluginManager.SimulatePurchaseSuccessForTest("starterPack");
        PluginManager.SimulatePurchaseSuccessForTest("proPack");
        Cmd("wait 0.1");
        Assert.Equal(diamonds + 2000, Diamonds);
        Assert.Equal(lives + 20, EnergyManager.Instance.CurrentEnergy);
        Assert.DoesNotContain("button WellcomeOffer", Screen);
    }

    [Fact]
    public void WhenLivesRunOutTheFirstRefillIsOnUsOnlyOnce()
    {
        // Energy is saved as 0 and the run restarted so the new run loads it.
        GameDataManager.SetInt(GameDataManager.PrefsType.currentEnergy, 0);
        Start();
        LeaveFirstStartTutorial();
        // Start with no energy opens the energy board, and a second later the energy tutorial
        // showing 0/10.
        Cmd("press Play", "wait 3", "press Start", "wait 0.5");
        Assert.Equal(BoardManager.Board.energy, Board);
        Cmd("wait 1");
        Assert.Equal(BoardManager.Board.energyTutorial, Board);
        Assert.Contains("text EnergyTutorialController.energyTxt[0]: 0/10", Screen);

        // After Ok the run can start; the refill to 10 less the one life the run takes leaves 9.
        Cmd("press Ok", "wait 1", "press Start");
        Assert.True(GameManager.Instance.IsPlaying);
        Assert.Equal(9, EnergyManager.Instance.CurrentEnergy);

        // With energy emptied again, the restarted run's Start opens the energy board and not the
        // tutorial, so the free refill came only once.
        EnergyManager.Instance.CurrentEnergy = 0;
        Cmd("wait 6", "press Restart", "wait 3", "press Start", "wait 2");
        Assert.Equal(BoardManager.Board.energy, Board);
    }

    [Fact]
    public void LotteryTutorialShowsWhileACrateCanBeOpenedUntilOneIsOpened()
    {
        LeaveFirstStartTutorial();
        Cmd("press Shop", "wait 1");
        Assert.Contains("button NextBall", Screen);
        Assert.False(LotteryTutorialShown);

        // AddMoney is the debug button of the development build's settings board; with that money
        // the shop offers BallCrate and the lottery tutorial.
        Cmd("press Back", "wait 1", "press Settings", "press AddMoney", "press Back", "wait 1", "press Shop", "wait 1");
        Assert.Contains("button BallCrate", Screen);
        Assert.True(LotteryTutorialShown);
        // The tutorial shows on the Lottery tab only: Balls hides it, Lottery shows it again.
        Cmd("press Balls");
        Assert.False(LotteryTutorialShown);
        Cmd("press Lottery");
        Assert.True(LotteryTutorialShown);

        // Opening a crate ends the tutorial, and it stays hidden after leaving and reopening the
        // shop.
        Cmd("press BallCrate", "wait 0.5");
        Assert.False(LotteryTutorialShown);
        Cmd("press Back", "wait 1", "press Shop", "wait 1", "press Lottery");
        Assert.False(LotteryTutorialShown);
    }

    [Fact]
    public void PreludePagesGoForwardAndBackAndAreNotShownAgain()
    {
        // This test does not leave the tutorial first, so it sees the prelude pages; Back on the
        // first page goes to level select and the next run opens there directly.
        Cmd("wait 1");
        Assert.Equal(BoardManager.Board.videoTutorial, Board);
        Assert.Contains("text TutorialText0: Tap on the beat to play.", Screen);
        Cmd("press Next", "wait 1");
        Assert.Contains("text TutorialText1: Tap to turn at every corner.", Screen);
        Assert.DoesNotContain("TutorialText0", Screen);
        Cmd("press Back", "wait 1");
        Assert.Contains("text TutorialText0: Tap on the beat to play.", Screen);
        Cmd("press Back", "wait 1");
        Assert.Equal(BoardManager.Board.levelSelect, Board);

        Start();
        Assert.Equal(BoardManager.Board.levelSelect, Board);
    }
}
