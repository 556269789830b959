/*
 * Checks the daily revive bonus, paid revive packs and the once-a-day revive video. Days are moved
 * by saving yesterday's date into the prefs and starting a new run on the same data. ToShop takes
 * the first daily bonus of three revives, so the later tests count from 3.
 */
using System;
using System.IO;
using Xunit;

public class RevivesTests : GameTest
{
    static ReviveManager Revives => ReviveManager.Instance;
    /// <summary>
    /// Yesterday in the local calendar, as a yyyy-MM-dd string written into the date prefs.
    /// </summary>
    static string Yesterday => DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");

    // From the start to the revive shop, the day's free revives taken on the way.
    static void ToShop()
    {
        LeaveFirstStartTutorial();
        // The first Revives press opens the daily bonus; Ok takes it and returns to level select,
        // so a second press is needed to reach the shop.
        Cmd("press Revives", "wait 1", "press Ok", "wait 1", "press Revives", "wait 1");
    }

    [Fact]
    public void TheDailyBonusGivesFreeRevivesOnceADay()
    {
        LeaveFirstStartTutorial();
        Cmd("press Revives", "wait 1");
        Assert.Equal(BoardManager.Board.dailyBonusRevive, Board);
        Assert.Contains("text DailyBonusAmount: +3", Screen);

        Cmd("press Ok", "wait 1");
        Assert.Equal(BoardManager.Board.levelSelect, Board);
        Assert.Equal(3, Revives.Revives);
        Cmd("press Revives", "wait 1");
        Assert.Equal(BoardManager.Board.reviveShop, Board);
        Assert.Contains("revivesCountTexts[0]: 3", Screen);
    }

    [Fact]
    public void RevivePacksNeedAPaidPurchase()
    {
        ToShop();
        Assert.Contains("RevivePackAmount2: +50", Screen);
        // Console output is captured while the pack is pressed, and the old writer is put back in
        // finally even if the commands throw.
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { Cmd("press RevivePack2", "wait 1"); }
        finally { Console.SetOut(console); }
        // Without a simulated paid purchase the buy is logged as not paid, a failure dialog
        // follows and the count stays at 3.
        Assert.Contains("buy revivePack3 (Revive Pack 3, revive_store): not paid", log.ToString());
        Assert.Contains("[dialog] Purchase failed: Please try again later.", log.ToString());
        Assert.Equal(BoardManager.Board.reviveShop, Board);
        Assert.Equal(3, Revives.Revives);

        // A simulated success adds the pack's 50 to the 3 held: 53.
        PluginManager.SimulatePurchaseSuccessForTest("revivePack3");
        Assert.Equal(53, Revives.Revives);
        Assert.Contains("revivesCountTexts[0]: 53", Screen);
    }

    [Fact]
    public void TheDailyBonusComesBackNextDayAndBackAlsoTakesIt()
    {
        ToShop();
        // With the bonus date set to yesterday and a restart, the bonus is due again; back takes
        // it as Ok does, 3 + 3 = 6.
        GameDataManager.SetString(GameDataManager.PrefsType.lastReviveDailyBonusDateString, Yesterday);
        Start();
        Cmd("press Revives", "wait 1");
        Assert.Equal(BoardManager.Board.dailyBonusRevive, Board);
        Cmd("back", "wait 1");
        Assert.Equal(BoardManager.Board.levelSelect, Board);
        Assert.Equal(6, Revives.Revives);
    }

    [Fact]
    public void OneReviveVideoADay()
    {
        ToShop();
        // After one video the button is gone, also after a restart on the same day.
        Cmd("press RevivesForVideo", "wait 1");
        Assert.DoesNotContain("button RevivesForVideo", Screen);
        Start();
        Cmd("press Revives", "wait 1");
        Assert.DoesNotContain("button RevivesForVideo", Screen);

        // With the video day moved to yesterday the button comes back; 9 is the count after the
        // daily bonus and both video presses.
        GameDataManager.PlayerPrefsSetString("revivesVideoDay", Yesterday);
        Start();
        Cmd("press Revives", "wait 1", "press RevivesForVideo", "wait 1");
        Assert.Equal(9, Revives.Revives);
    }
}
