/*
 * Plays through the shop: browsing balls and hats, buying crates with diamonds, and turning
 * duplicate rolls into dust and tickets. The remote crate rules given to the constructor put every
 * roll in the rare tier, so hat crates give Crown and ball crates give Ruby. The prices, dust and
 * diamond counts the tests expect follow from those numbers. Diamonds are read from the mission
 * board, and the AddMoney button in Settings tops them up.
 */
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    // Remote crate rules: every roll is rare (Ruby, Crown), hat crates cost 300, a rare duplicate gives 10 dust, 20 dust make a ticket for balls.
    public ShopTests() : base("LOOT_CRATE_PARAMS={\"ashTicketType\":\"ball\",\"ballCratePrice\":100,\"hatCratePrice\":300," +
        "\"dustForTicket\":20,\"dustForDuplicate\":[5,10,25,50],\"rarityChances\":[0,100,0,0]}\n", developmentBuild: true) { }

    static Shop Shop => Shop.Instance;
    static int Diamonds => MissionsManager.Instance.missionBoardController.Diamonds;

    void ToLevelSelect(bool withDiamonds)
    {
        LeaveFirstStartTutorial();
        // The tests never assume an amount; they compare against the balance read after AddMoney.
        if (withDiamonds) Cmd("press Settings", "press AddMoney", "press Back", "wait 1");
    }

    // Opens a crate, taps it open and waits for the item to show (or for a duplicate to burn to dust).
    static void OpenCrate(string crate)
    {
        Cmd("press " + crate, "wait 0.5", "press TapToOpen", "wait 3");
    }

    [Fact]
    public void ShopBrowsesBallsAndHatsAndTheChosenHatIsWornInPlay()
    {
        ToLevelSelect(false);
        Cmd("press Shop", "wait 1");
        Assert.Equal(BoardManager.Board.shop, Board);
        Assert.Contains("text BallName: Classic", Screen);
        // Classic is already worn, so it offers no Select button; Ruby at 0/2 parts is not owned,
        // so it has none either.
        Assert.DoesNotContain("button SelectBall", Screen);

        Cmd("press NextBall", "wait 1");
        Assert.Contains("text BallName: Ruby 0/2", Screen);
        Assert.DoesNotContain("button SelectBall", Screen);

        Cmd("press Hats", "wait 1");
        Assert.Contains("text HatName: No hat", Screen);
        Cmd("press NextHat", "wait 1");
        Assert.Contains("text HatName: Cap", Screen);
        Cmd("press PreviousHat", "wait 1");
        Assert.Contains("text HatName: No hat", Screen);
        Cmd("press NextHat", "wait 1", "press SelectHat", "wait 1");
        // Selecting Cap makes it the worn hat at index 0, and its Select button goes away.
        Assert.Equal(0, Shop.CurrentHatIndex);
        Assert.DoesNotContain("button SelectHat", Screen);

        Cmd("press Back", "wait 1", "press Play", "wait 3");
        Assert.Equal(BoardManager.Board.gameplay, Board);
        var player = Object.FindObjectOfType<PlayerMovingTowards>();
        Assert.Equal("Classic", player.parentToLookAt.GetChild(0).name);
        Assert.Equal("Cap", player.hatParent.GetChild(0).name);
    }

    [Fact]
    public void CrateSpendsDiamondsAndGivesPartsUntilTheItemIsUnlocked()
    {
        ToLevelSelect(true);
        Cmd("press Shop", "wait 1");
        int diamonds = Diamonds;

        Cmd("press HatCrate", "wait 0.5");
        Assert.Equal(diamonds - 300, Diamonds);
        Assert.Contains("button TapToOpen", Screen);
        Cmd("press TapToOpen", "wait 2");
        // One Crown part of two: while incomplete it cannot be selected, and the worn hat index
        // stays at -1.
        Assert.Contains("text RolledName: Crown 1/2", Screen);
        Assert.DoesNotContain("button UseBall", Screen);
        Cmd("press UseHat", "wait 2");
        Assert.Contains("text HatName: Crown 1/2", Screen);
        Assert.DoesNotContain("button SelectHat", Screen);
        Assert.Equal(-1, Shop.CurrentHatIndex);

        Cmd("press Lottery");
        OpenCrate("HatCrate");
        Assert.Contains("text RolledName: Crown", Screen);
        Cmd("press UseHat", "press Lottery");
        OpenCrate("BallCrate"); // rolled while the hat hides
        Assert.NotNull(GameObject.Find("BallRuby(Clone)"));
        // The second part completes Crown, which ends up worn at index 1; the spend is 300 + 300 +
        // 100 = 700.
        Assert.Equal(1, Shop.CurrentHatIndex);
        Assert.Equal("Crown", Shop.LastUnlockedHatName());
        Assert.Equal(diamonds - 700, Diamonds);
    }

    [Fact]
    public void DuplicatesGiveDustDustGivesATicketAndNoDiamondsLeadToTheDiamondShop()
    {
        ToLevelSelect(true);
        // With everything unlocked every roll is a duplicate, and a rare duplicate gives
        // dustForDuplicate[1] = 10 dust.
        Cmd("press Settings", "press UnlockAllBallsAndHats", "press Back", "wait 1", "press Shop", "wait 1");
        int diamonds = Diamonds;

        OpenCrate("HatCrate");
        Assert.Equal(BoardManager.Board.shop, Board);
        Assert.Contains("text Shop.dustText: 10/20", Screen);
        Assert.Contains("button HatCrate", Screen);
        OpenCrate("HatCrate");
        // Two duplicates make 20 dust, which turns into one ticket and resets dust to 0/20;
        // tickets are for balls, so only the ball crate shows Free.
        Assert.Contains("text Shop.dustText: 0/20", Screen);
        Assert.Contains("text Shop.ticketsText: 1", Screen);
        Assert.Contains("text BallCratePrice: Free", Screen);
        Assert.Contains("text HatCratePrice: 300", Screen);

        OpenCrate("BallCrate");
        // The ball crate used up the ticket, so only the two hat crates cost diamonds: 2 × 300 =
        // 600.
        Assert.Equal(diamonds - 600, Diamonds);
        Assert.Contains("text Shop.ticketsText: 0", Screen);
        Assert.Contains("text BallCratePrice: 100", Screen);

        MissionsManager.Instance.missionBoardController.Diamonds = 99;
        // 99 is one short of the ball crate price of 100, so the press opens the diamond shop and
        // spends nothing.
        Cmd("press BallCrate");
        Assert.Equal(BoardManager.Board.diamondShop, Board);
        Assert.Equal(99, Diamonds);
    }
}
