/*
 * Checks global missions from their saved form through play, collection, the chest and the timed
 * change to new missions. StartWith writes the missions prefs and then calls Start, so a new run
 * loads them before the tutorial is left. Each test reads diamonds, experience and player level
 * from MissionsManager and the board text.
 */
using UnityEngine;
using Xunit;
using B = BoardManager.Board;

public class MissionsTests : GameTest
{
    static MissionsManager Missions => MissionsManager.Instance;
    static int Diamonds => Missions.missionBoardController.Diamonds;

    // A new run with these global missions saved ("type;trigger;done"), taken to level select.
    void StartWith(params string[] missions)
    {
        string data = "";
        // Each mission's three given fields get the same fixed tail and a '|' separator, one saved
        // record per mission.
        foreach (string m in missions) data += m + ";False;-1;0;1;1;False|";
        // With no missions given the saved data is left as it is, so StartWith() only restarts and
        // leaves the tutorial.
        if (data != "") GameDataManager.SetString(GameDataManager.PrefsType.missionsData, data);
        Start();
        LeaveFirstStartTutorial();
    }

    [Fact]
    public void PlayCountsTilesUntilTheMissionIsDoneThenItsRewardIsCollectedOnGameOver()
    {
        StartWith("5;3;False", "4;60;False", "6;5;False", "7;5;False");
        Cmd("press Play", "wait 3", "press Start", "wait 2");
        Assert.Contains("text MissionNotificationText: Travel 3 tiles", Screen);

        // Five more seconds end the run: the 3-tile mission is done, the 60 one stays at 0/60, so
        // only slot 0 offers Collect.
        Cmd("wait 5");
        Assert.Equal(B.gameOver, Board);
        Assert.True(Missions.currentActiveMissions[0].isDone);
        Assert.Equal("0/60", Missions.currentActiveMissions[1].GetMissionProgressString());
        Assert.Contains("button Collect0", Screen);
        Assert.DoesNotContain("button Collect1", Screen);

        int diamonds = Diamonds;
        Cmd("press Collect0", "wait 1");
        // Collecting one mission pays 25 diamonds and 100 experience points.
        Assert.Equal(diamonds + 25, Diamonds);
        Assert.Equal(100, Missions.ExperiencePoints);
        Assert.DoesNotContain("button Collect0", Screen);
    }

    [Fact]
    public void AllMissionsDoneOpenTheChestWhichCollectsTheRestAndLevelsThePlayerUp()
    {
        // chestToOpen is saved before StartWith's restart, so the new run finds the chest pending
        // with all four missions done.
        GameDataManager.SetInt(GameDataManager.PrefsType.chestToOpen, 1);
        StartWith("5;3;True", "4;60;True", "6;5;True", "7;5;True");
        Cmd("press Missions", "wait 1");
        Assert.Contains("button OpenChest", Screen);
        Assert.Contains("button Collect3", Screen);

        // Collect0 pays 25 at once; the chest then pays the other three at 25 each plus 100, 25 +
        // 75 + 100 = 200, and raises the level to 2.
        Cmd("press Collect0");
        Assert.Equal(25, Diamonds);
        Cmd("press OpenChest", "wait 2");

        Assert.Equal(25 + 3 * 25 + 100, Diamonds);
        Assert.Equal(2, Missions.PlayerLevel);
        Assert.Contains("text MissionsBoardController.playerLevelTexts[0]: 2", Screen);
        Assert.Contains("text MissionsBoardController.expText: 100/400", Screen);
        Assert.Contains("text Diamonds: 200", Screen);
        Assert.DoesNotContain("button OpenChest", Screen);
        Assert.Equal(0, Missions.DoneMissionsCount);
    }

    [Fact]
    public void SkipByVideoOncePerIntervalThenNewMissionsPayTheUncollectedReward()
    {
        StartWith("5;3;True", "4;60;False", "6;5;False", "7;5;False");
        Cmd("press Missions", "wait 1");
        // A done mission offers no skip.
        Assert.DoesNotContain("button Skip0", Screen);

        // The video skip marks mission 1 skipped, stays on the missions board, pays nothing and
        // hides every Skip button for the rest of the interval.
        Cmd("press Skip1", "wait 2");
        Assert.Equal(B.missions, Board);
        Assert.True(Missions.currentActiveMissions[1].isSkipped);
        Assert.DoesNotContain("button Skip", Screen);
        Assert.Equal(0, Diamonds);

        // the interval is over: the time the game saved for the next missions has passed
        GameDataManager.SetInt(GameDataManager.PrefsType.nextMissionsChangeTime, GameTimer.Instance.GetNowSeconds() - 1);
        // With the change time one second in the past, the new run replaces the missions and pays
        // the 25 of the done but uncollected mission 0.
        StartWith();
        Cmd("press Missions", "wait 1");
        Assert.Equal(25, Diamonds);
        Assert.Equal(0, Missions.DoneMissionsCount);
        Assert.Contains("button Skip0", Screen);
        // The regex accepts the timer from 03:59:50 to 04:00:00, allowing for seconds passed since
        // the missions changed.
        Assert.Matches(@"timeToNewMissionsTexts\[0\]: (03:59:5\d|04:00:00)", Screen);
    }
}
