/*
 * Checks lives: Start spends one, with none left the energy board opens, and a timer, a video or
 * diamonds refill it, while the paid pro pack gives a day of infinite lives. The remote-config
 * text given to the base shows both refill offers and cuts the refill interval to 3 s, so a test
 * can wait it out with a real sleep. Each test saves lives and diamonds before Start so the new
 * run loads them, and the saved refill and infinite-lives times are moved against Now to fake
 * elapsed time across relaunches.
 */
using System;
using System.Threading;
using Xunit;
using P = GameDataManager.PrefsType;

public class EnergyTests : GameTest
{
    public EnergyTests() : base("_GAME_SHOW_REFILL_BY_VIDEO=true\n_GAME_SHOW_REFILL_BY_DIAMONDS=true\n" +
        "_GAME_ENERGY_INCREASE_INTERVAL_IN_SEC=3\n_GAME_ENERGY_INCREASE_INTERVAL_IN_SEC_IF_NO_VIDEO=3\n") { }

    static EnergyManager Energy => EnergyManager.Instance;
    static int Now => GameTimer.Instance.GetNowSeconds();

    // Frames until done: the time server (asked when infinite lives start) answers within its 2 s time-out, in real time.
    static void Until(Func<bool> done)
    {
        // At most 30 rounds of a 100 ms real sleep plus a 0.1 s frame step, about 3 s of real
        // time, which covers the 2 s time-out; it returns once done holds and never fails itself,
        // so the assertion after it does.
        for (int i = 0; i < 30 && !done(); i++)
        {
            Thread.Sleep(100);
            Cmd("wait 0.1");
        }
    }

    // A new run with these lives and diamonds saved, taken to level select.
    void Run(int lives, int diamonds = 0)
    {
        GameDataManager.SetInt(P.currentEnergy, lives);
        GameDataManager.SetInt(P.diamonds, diamonds);
        Start();
        LeaveFirstStartTutorial();
    }

    [Fact]
    public void StartSpendsALifeAndWithNoneLeftTheBoardRefillsByTheTimer()
    {
        Run(1);
        Cmd("press Play", "wait 3", "press Start");
        Assert.Equal(0, GameDataManager.GetInt(P.currentEnergy, -1));

        // After game over the restart finds no lives, so Start opens the energy board and no
        // level.
        Cmd("wait 6", "press Restart", "wait 3", "press Start", "wait 1");
        Assert.Equal(BoardManager.Board.energy, Board);
        Assert.Contains("energyCountTxt[0]: 0/10", Screen);
        Assert.Contains("text NextLifeTime: 00:0", Screen);

        Thread.Sleep(3600); // the wall-clock interval, shortened to 3 s by the remote config
        Cmd("wait 1");
        // One interval refills the count to full, 10/10, not one life at a time.
        Assert.Contains("energyCountTxt[0]: 10/10", Screen);
        Cmd("press Back", "wait 1", "press Start");
        Assert.Equal(9, Energy.CurrentEnergy);
    }

    [Fact]
    public void StartWithNoLivesOpensTheBoardWhereAVideoRefillsThem()
    {
        Run(0);
        Cmd("press Play", "wait 3", "press Start", "wait 1");
        Assert.Equal(BoardManager.Board.energy, Board);
        Assert.False(GameManager.Instance.IsPlaying);

        // The video refills to ten lives, is logged with source=get_lives and returns to the
        // gameplay board, where Start plays at once.
        Cmd("press LivesForVideo", "wait 1");
        Assert.Equal(10, Energy.CurrentEnergy);
        Assert.Contains("source=get_lives", EventsLog);
        Assert.Equal(BoardManager.Board.gameplay, Board);
        Cmd("press Start");
        Assert.True(GameManager.Instance.IsPlaying);
    }

    [Fact]
    public void DiamondsBuyFiveLivesOnlyWhenFiveAreMissingAndPaidFor()
    {
        Run(6, 150);
        Cmd("press Lives", "wait 1");
        // With 6 of 10 lives only four are missing, so no diamond offer is shown.
        Assert.DoesNotContain("button LivesForDiamonds", Screen);

        Run(0, 150);
        Cmd("press Lives", "wait 1", "press LivesForDiamonds", "wait 1");
        Assert.Equal(5, Energy.CurrentEnergy);
        Assert.Equal(50, GameDataManager.GetInt(P.diamonds));
        // 150 − 50 = 100 diamonds paid for five lives; with 50 left the offer is gone even though
        // five lives are again missing, so it must also be affordable.
        Assert.DoesNotContain("button LivesForDiamonds", Screen);
    }

    [Fact]
    public void InfiniteLivesComeOnlyWithThePaidProPack()
    {
        Run(1);
        Cmd("press WellcomeOffer", "wait 1", "press ProPack", "wait 1");
        // A press alone only records an unpaid purchase and sets no infinite lives.
        Assert.Contains("buy proPack (Pro Pack, wellcome_offer): not paid", PluginManager.Records);
        Assert.Equal(0, GameDataManager.GetInt(P.energyInfinite24h));

        PluginManager.SimulatePurchaseSuccessForTest("proPack");
        Cmd("wait 1", "press Lives", "wait 1");
        Until(() => Screen.Contains("InfiniteLivesTime"));
        Assert.Contains("text InfiniteLivesTime: 23:59:", Screen);
        // The level is played, lost and restarted, and with infinite lives the count stays at 1.
        Cmd("press Back", "wait 1", "press Play", "wait 3", "press Start", "wait 6", "press Restart", "wait 3", "press Start");
        Assert.True(GameManager.Instance.IsPlaying);
        Assert.Equal(1, Energy.CurrentEnergy);
    }

    [Fact]
    public void TheSavedRefillTimeHoldsAcrossRelaunches()
    {
        Run(0);
        Cmd("press Lives", "wait 1");
        // A refill 100 seconds ahead shows as 01:40, so after relaunch the timer must read "01:"
        // and no life is added.
        GameDataManager.SetInt(P.nextEnergyIncreaseTime, Now + 100);
        Start();
        Cmd("press Lives", "wait 1");
        Assert.Equal(0, Energy.CurrentEnergy);
        Assert.Contains("text NextLifeTime: 01:", Screen);

        // A refill time already passed refills all ten lives on launch.
        GameDataManager.SetInt(P.nextEnergyIncreaseTime, Now - 1);
        Start();
        Assert.Equal(10, Energy.CurrentEnergy);
    }

    [Fact]
    public void InfiniteLivesEndADayAfterThePurchase()
    {
        GameDataManager.SetInt(P.energyInfinite24h, 1);
        // Started 3570 s ago, 86400 − 3570 = 82830 s remain, shown as 23:00:30, and lives count as
        // present with zero saved.
        GameDataManager.SetInt(P.startEnergyInfinite24hTime, Now - 3570);
        Run(0);
        Cmd("press Lives", "wait 1");
        Until(() => Screen.Contains("InfiniteLivesTime"));
        Assert.Contains("text InfiniteLivesTime: 23:00:", Screen);
        Assert.True(Energy.HasEnergy());

        // A full day old on relaunch, infinite lives are switched off and the count is refilled to
        // ten.
        GameDataManager.SetInt(P.startEnergyInfinite24hTime, Now - 86400);
        Start();
        Until(() => GameDataManager.GetInt(P.energyInfinite24h) == 0);
        Assert.Equal(0, GameDataManager.GetInt(P.energyInfinite24h));
        Assert.Equal(10, Energy.CurrentEnergy);
    }
}
