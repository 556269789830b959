/*
 * Checks the debug tools of the settings board in a development build: cheat buttons that unlock
 * levels and add lives, revives, items and diamonds, a prefs wipe that makes the next launch a
 * first start, the autoplay switch, and a four-finger hold that opens the clear-prefs popup. Each
 * test first leaves the first-start tutorial and opens settings through OpenSettings.
 */
using UnityEngine;
using Xunit;

public class DebugTests : GameTest
{
    public DebugTests() : base(null, developmentBuild: true) { }

    static void OpenSettings()
    {
        // Static so every test reaches the settings board by the same path; the assert stops a
        // test early if it does not open.
        LeaveFirstStartTutorial();
        Cmd("press Settings", "wait 1");
        Assert.Equal(BoardManager.Board.settings, Board);
    }

    [Fact]
    public void CheatsUnlockAndAddThenClearPrefsStartsOverOnTheNextRun()
    {
        OpenSettings();
        int energy = EnergyManager.Instance.CurrentEnergy, revives = ReviveManager.Instance.Revives;
        Assert.False(GameDataManager.Instance.IsLevelUnlocked(2));
        // All five cheats run in one frame with no wait between presses.
        Cmd("press UnlockAllLevels", "press AddHearts", "press AddBalls", "press UnlockAllBallsAndHats", "press AddMoney");
        Assert.True(GameDataManager.Instance.IsLevelUnlocked(2));
        // Unlocking also gives level 2 all three crowns.
        Assert.Equal(3, GameDataManager.Instance.GetLevelCrowns(2));
        Assert.Equal(revives + 50, ReviveManager.Instance.Revives);
        Assert.Equal(energy + 50, EnergyManager.Instance.CurrentEnergy);
        Assert.All(Shop.Instance.hats, hat => Assert.True(hat.IsUnlocked));
        Assert.Equal(48000, MissionsManager.Instance.missionBoardController.Diamonds);

        // The "prefs cleared" notice appears at once and is hidden between three and 3.1 seconds
        // later.
        Cmd("press ClearPrefs");
        GameObject cleared = Settings.Instance.settDeb.prefsClearedObj;
        Assert.True(cleared.activeSelf);
        Cmd("wait 3.1");
        Assert.False(cleared.activeSelf);

        // The relaunch must start over: the video tutorial board, level 2 locked, and no revives,
        // hats or diamonds left from the cheats.
        Start();
        Assert.Equal(BoardManager.Board.videoTutorial, Board);
        Assert.False(GameDataManager.Instance.IsLevelUnlocked(2));
        Assert.Equal(0, ReviveManager.Instance.Revives);
        Assert.False(Shop.Instance.hats[1].IsUnlocked);
        Assert.Equal(0, MissionsManager.Instance.missionBoardController.Diamonds);
    }

    [Fact]
    public void AutoplayPlaysALevelToTheEnd()
    {
        OpenSettings();
        Cmd("press Autoplay");
        Assert.Contains("text AutoplayLabel: Silent autoplay: ON", Screen);
        Assert.True(Settings.Instance.autoplayerObject.activeSelf);

        // Forty seconds with autoplay on are enough for the level to end in a win shown at 100%.
        Cmd("back", "wait 1", "press Play", "wait 3", "press Start", "wait 40");
        Assert.Equal(BoardManager.Board.gameOver, Board);
        Assert.True(GameManager.Instance.levelWin);
        Assert.Contains("text GameOverBoard.resultTxt: Level complete!", Screen);
        Assert.Contains("text GameOverBoard.progressTxt: 100%", Screen);
    }

    [Fact]
    public void FourFingersHeldOver3_5SecondsOpenTheClearPrefsPopup()
    {
        OpenSettings();
        SettingsDebug debug = Settings.Instance.settDeb;
        Assert.True(debug.popupObj.activeSelf); // a debug build opens it with the board
        Cmd("press No");
        Assert.False(debug.popupObj.activeSelf);

        // Three seconds with four touches, then one fewer for half a second: the hold is broken
        // before 3.5 seconds, so the popup stays shut.
        Engine.SetTouchCount(4);
        Cmd("wait 3");
        Engine.SetTouchCount(3);
        Cmd("wait 0.5");
        Assert.False(debug.popupObj.activeSelf);

        // An unbroken 3.7-second hold passes 3.5 seconds, and the popup is still open after the
        // fingers lift.
        Engine.SetTouchCount(4);
        Cmd("wait 3.7");
        Engine.SetTouchCount(0);
        Assert.True(debug.popupObj.activeSelf);
    }
}
