/*
 * Drives the level select board with the start's commands and checks what each level card shows
 * against saved per-level progress and crowns. Finished writes those prefs before the tutorial is
 * left, and the assertions then read them back from the cards. The second test starts a new run on
 * the same data folder to check that the chosen card outlives the run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelSelectTests : GameTest
{
    /// <summary>
    /// Counts crown holders whose enabled crown object is active, so it reads what the card draws
    /// rather than the saved count.
    /// </summary>
    static int CrownsShown => Object.FindObjectsOfType<MenuCrownHolder>().Count(c => c.enabledCrown.activeSelf);

    /// <summary>
    /// Marks a level as finished without playing it by saving 100 progress and the given crowns
    /// under its ID; ID 0 is the Prelude card, two PreviousLevel presses back from Desert.
    /// </summary>
    static void Finished(int levelID, int crowns)
    {
        GameDataManager.Instance.SetIntPerLevelPrefs(GameDataManager.PrefsType.progress, levelID, 100);
        GameDataManager.Instance.SetIntPerLevelPrefs(GameDataManager.PrefsType.crowns, levelID, crowns);
    }

    [Fact]
    public void CardsShowNameProgressCrownsLockAndExtremeModeThenPlayLoadsTheLevel()
    {
        Finished(0, 3);
        LeaveFirstStartTutorial();
        Assert.Contains("text MenuLevelObject.levelName: Castle", Screen);
        Assert.Contains("text Progress: 0%", Screen);
        Assert.Equal(0, CrownsShown);
        Assert.Contains("text DarkModeSwitch.label: Extreme off", Screen);

        // Desert, after Castle, is locked: its card has no progress text, no StartLevel button and
        // no NextLevel button.
        Cmd("press NextLevel", "wait 1");
        Assert.Contains("text MenuLevelObject.levelName: Desert", Screen);
        Assert.DoesNotContain("Progress:", Screen);
        Assert.DoesNotContain("button StartLevel", Screen);
        Assert.DoesNotContain("button NextLevel", Screen);

        Cmd("press PreviousLevel", "wait 1", "press PreviousLevel", "wait 1.5");
        Assert.Contains("text MenuLevelObject.levelName: Prelude", Screen);
        Assert.Contains("text Progress: 100%", Screen);
        Assert.Equal(3, CrownsShown);
        // Extreme mode has its own progress and crowns, so the finished Prelude shows 0% and no
        // crowns once the switch is on.
        Cmd("press DarkMode", "wait 0.5");
        Assert.Contains("text DarkModeSwitch.label: Extreme on", Screen);
        Assert.Contains("text Progress: 0%", Screen);
        Assert.Equal(0, CrownsShown);

        // UseHardMode carries the extreme switch from the card into the loaded level.
        Cmd("press Play", "wait 1");
        Assert.Equal(BoardManager.Board.gameplay, Board);
        Assert.Contains("text GameplayBoardController.levelNameTxt: Prelude", Screen);
        Assert.Contains("button Start", Screen);
        Assert.True(LevelManager.Instance.isLevelLoaded);
        Assert.True(GameManager.Instance.UseHardMode);
    }

    [Fact]
    public void LockedLevelDoesNotPlayExtremeNeedsThreeCrownsAndTheSelectionIsKept()
    {
        Finished(0, 2);
        LeaveFirstStartTutorial();
        // Play on the locked Desert card leaves the board on level select and loads no level.
        Cmd("press NextLevel", "wait 1", "press Play", "wait 1");
        Assert.Equal(BoardManager.Board.levelSelect, Board);
        Assert.False(LevelManager.Instance.isLevelLoaded);

        // With only two crowns on Prelude, pressing DarkMode leaves Extreme off.
        Cmd("press PreviousLevel", "wait 1", "press PreviousLevel", "wait 1.5", "press DarkMode", "wait 0.5");
        Assert.Equal(2, CrownsShown);
        Assert.Contains("text DarkModeSwitch.label: Extreme off", Screen);

        // The new run opens on level select at Prelude, the card last selected.
        Start();
        Cmd("wait 1");
        Assert.Equal(BoardManager.Board.levelSelect, Board);
        Assert.Contains("text MenuLevelObject.levelName: Prelude", Screen);
    }
}
