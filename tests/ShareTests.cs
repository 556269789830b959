/*
 * Drives the game through scripted button presses to check the share button, the rate-me popup and
 * the update popup. Each test starts from the first-start tutorial. Helpers leave the tutorial,
 * can switch on autoplay so runs are won, and play a level until its end board shows. Store links
 * are checked two ways: in the share text kept in the plugin records, and in the store address
 * that Yes or Update Now prints to the console, caught by swapping Console.Out.
 */
using System;
using System.IO;
using Xunit;
using B = BoardManager.Board;

public class ShareTests : GameTest
{
    /// <summary>
    /// Both flags go into the starting config so the Share button and the rate-me popup are able to
    /// appear.
    /// </summary>
    public ShareTests() : base("_GAME_SHOW_SHARE_BUTTON=true\n_GAME_SHOW_RATE_ME_POPUP=true\n", developmentBuild: true) { }

    const string StoreUrl = "[url] market://details?id=com.example.game";

    static void ToLevelSelect(bool autoplay)
    {
        LeaveFirstStartTutorial();
        // Autoplay is toggled in Settings so the following runs end as wins, which the rate-me
        // popup waits for.
        if (autoplay) Cmd("press Settings", "wait 1", "press Autoplay", "back", "wait 1.5");
    }

    static void PlayTo(B board, string level = "Castle")
    {
        // Prelude is reached by stepping back one level from the selection that level select opens
        // on.
        if (level == "Prelude") Cmd("press PreviousLevel", "wait 1");
        // The 25-second wait lets the run reach its end board before it is compared.
        Cmd("press Play", "wait 2", "press Start", "wait 25");
        Assert.Equal(board, Board);
    }

    // Runs the commands and returns what they printed.
    static string Printed(params string[] lines)
    {
        var printed = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(printed);
        // The finally puts the console back even when a command throws, so output from later tests
        // still reaches the console.
        try { Cmd(lines); } finally { Console.SetOut(console); }
        return printed.ToString();
    }

    [Fact]
    public void ShareOnTheGameOverBoardSendsTheScreenshotAndTheStoreLink()
    {
        ToLevelSelect(false);
        PlayTo(B.gameOver);
        Assert.Contains("button Share", Screen);
        string screenshot = ScreenshotController.Instance.ScreenshotPath;
        Assert.True(File.Exists(screenshot));

        Cmd("press Share", "wait 1");
        Assert.Equal(B.share, Board);
        // The first press only opens the share board; the second sends, and exactly one plugin
        // record may start with share.
        Cmd("press Share", "wait 1");
        Assert.Equal("share " + screenshot + " | Download this game for free at: https://play.google.com/store/apps/details?id=com.example.game",
            Assert.Single(PluginManager.Records, r => r.StartsWith("share")));
        Assert.Equal(B.gameOver, Board);
    }

    [Fact]
    public void RateMeShowsAfterTheSecondCompletedLevelAndYesOpensTheStore()
    {
        ToLevelSelect(true);
        PlayTo(B.gameOver);
        Assert.True(GameManager.Instance.levelWin);
        Cmd("press Menu", "wait 2");
        PlayTo(B.rateMe, "Prelude");
        Assert.Contains("button Yes", Screen);

        Assert.Contains(StoreUrl, Printed("press Yes", "wait 1"));
        Assert.Equal(B.gameOver, Board);
    }

    [Fact]
    public void UpdatePopupUpdateNowOpensTheStoreAndFinishes()
    {
        // The remote file is written before Start so the restarted game reads the update flag and
        // app id from it.
        File.WriteAllText(Path.Combine(dataDir, "remote.txt"), "UPDATE_POPUP_ON=TRUE\nappId=com.example.game\n");
        Start();
        var etcetera = UnityEngine.Object.FindObjectOfType<AndroidEtceteraProvider>();
        bool finished = false;
        etcetera.UpdatePopupFinnishedEvent += () => finished = true;
        etcetera.ShowUpdatePopup("2.0", "New levels");
        Assert.Contains(StoreUrl, Printed("dialog Update Now"));
        Assert.True(finished);
    }

    [Fact]
    public void RateMeNeedsAWinShowsOnceNoJustClosesAndShareFollowsTheRemoteConfig()
    {
        GameDataManager.Instance.SetIntPerLevelPrefs(GameDataManager.PrefsType.progress, (int)LevelManager.LevelID.Prelude, 100); // done in an earlier run
        ToLevelSelect(false);
        PlayTo(B.gameOver); // a failed run
        Cmd("press Menu", "wait 2", "press Settings", "wait 1", "press Autoplay", "back", "wait 1.5");
        PlayTo(B.rateMe);
        Assert.DoesNotContain(StoreUrl, Printed("press No", "wait 1"));
        Assert.Equal(B.gameOver, Board);
        Cmd("press Restart", "wait 2", "press Start", "wait 25");
        Assert.Equal(B.gameOver, Board);

        File.WriteAllText(Path.Combine(dataDir, "remote.txt"), "_GAME_SHOW_RATE_ME_POPUP=true\n");
        Start();
        Cmd("wait 1");
        PlayTo(B.gameOver);
        Assert.DoesNotContain("button Share", Screen);
    }
}
