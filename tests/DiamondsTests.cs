using System;
using System.IO;
using Xunit;
using B = BoardManager.Board;

public class DiamondsTests : GameTest
{
    /// <summary>
    /// Turns on the video diamonds and the diamond refill for these tests.
    /// </summary>
    public DiamondsTests() : base("_GAME_SHOW_ADD_DIAMONDS_BY_VIDEO=true\n_GAME_SHOW_REFILL_BY_DIAMONDS=true\n") { }

    static int Diamonds => MissionsManager.Instance.missionBoardController.Diamonds;

    void StartWith(int diamonds, int lives)
    {
        GameDataManager.SetInt(GameDataManager.PrefsType.diamonds, diamonds);
        GameDataManager.SetInt(GameDataManager.PrefsType.currentEnergy, lives);
        Start();
        LeaveFirstStartTutorial();
    }

    // What the commands print (native dialogs are printed, not on the board).
    static string Printed(params string[] lines)
    {
        TextWriter console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        // Console.Out is restored even if a command throws, so later output is not captured.
        try { Cmd(lines); }
        finally { Console.SetOut(console); }
        return printed.ToString();
    }

    [Fact]
    public void DiamondShopShowsThePacksAndAVideoAddsTenDiamonds()
    {
        LeaveFirstStartTutorial();
        Cmd("press Diamonds", "wait 1");
        Assert.Equal(B.diamondShop, Board);
        Assert.Contains("text SmallPackAmount: 6,000", Screen);
        Assert.Contains("text BigPackAmount: 48,000", Screen);
        Assert.Contains("text Diamonds: 0", Screen);

        Cmd("press DiamondsForVideo", "wait 2");
        Assert.Equal(B.diamondShop, Board);
        Assert.Equal(10, Diamonds);
        Assert.Contains("text Diamonds: 10", Screen);
    }

    [Fact]
    public void PackPurchaseIsNotPaidAndShowsPurchaseFailedOnlyATestPurchaseGrantsIt()
    {
        StartWith(5, 10);
        Cmd("press Diamonds", "wait 1");
        string printed = Printed("press SmallPack", "wait 1");
        Assert.Contains("[dialog] Purchase failed: Please try again later. [OK]", printed);
        Assert.Equal(B.diamondShop, Board);
        Assert.Equal(5, Diamonds);
        Assert.Contains("dancingball_games_purchase", EventsLog);
        Assert.True(EtceteraAndroid.AnswerDialog("OK"));

        PluginManager.SimulatePurchaseSuccessForTest("mediumDiamondsPack");
        // The medium pack adds 12000 to the 5 saved: 12005, shown without a group separator.
        Assert.Equal(5 + 12000, Diamonds);
        Assert.Contains("text Diamonds: 12005", Screen);
    }
}
