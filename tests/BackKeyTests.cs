using UnityEngine;
using Xunit;
using B = BoardManager.Board;

public class BackKeyTests : GameTest
{
    /// <summary>
    /// Each step waits 1.1 s, longer than the one-second gap within which a second back is ignored.
    /// The assert names the command so a failure points at its step.
    /// </summary>
    static void Walk(params (string cmd, B board)[] steps)
    {
        foreach (var (cmd, board) in steps)
        {
            Cmd(cmd, "wait 1.1");
            Assert.Equal(board + " after " + cmd, Board + " after " + cmd);
        }
    }

    [Fact]
    public void BackKeyLeavesEveryBoardAndTheExitBoardQuits()
    {
        // The first Revives press opens the daily bonus board and the second the shop. Back on
        // pause stays on pause, and only the wait returns to gameplay.
        Walk(("wait 1", B.videoTutorial), ("press Next", B.videoTutorial), ("back", B.videoTutorial), ("back", B.levelSelect),
             ("press Settings", B.settings), ("back", B.levelSelect), ("press Missions", B.missions), ("back", B.levelSelect),
             ("press Shop", B.shop), ("press GetDiamonds", B.diamondShop), ("back", B.shop), ("back", B.levelSelect),
             ("press Revives", B.dailyBonusRevive), ("back", B.levelSelect), ("press Revives", B.reviveShop), ("back", B.levelSelect),
             ("press Lives", B.energy), ("back", B.levelSelect),
             ("press Settings", B.settings), ("press Languages", B.languages), ("back", B.settings),
             ("press About", B.about), ("back", B.settings), ("back", B.levelSelect),
             ("press Play", B.gameplay), ("back", B.levelSelect),
             ("press Play", B.gameplay), ("press Start", B.gameplay), ("back", B.pause), ("back", B.pause), ("wait 2", B.gameplay),
             ("wait 2", B.gameOver), ("back", B.levelSelect),
             ("back", B.exit), ("back", B.levelSelect), ("back", B.exit), ("press No", B.levelSelect), ("back", B.exit));
        Assert.False(Engine.QuitRequested);
        Cmd("press Yes");
        Assert.True(Engine.QuitRequested);
        Assert.Contains("dancingball_games_gameshow", EventsLog);
        Assert.Contains("type1=2", EventsLog);
    }

    [Fact]
    public void BackWithinASecondOfTheLastIsIgnoredAndBackBeforeTheStartUnloadsTheLevel()
    {
        LeaveFirstStartTutorial();
        // The second back comes 0.5 s after the first, so it is ignored and the board stays on
        // settings.
        Cmd("press Settings", "wait 1", "press Languages", "wait 1", "back", "wait 0.5", "back", "wait 0.2");
        Assert.Equal(B.settings, Board);
        // This back comes 1.2 s after the last accepted one, so it is taken.
        Cmd("wait 0.5", "back", "wait 0.2");
        Assert.Equal(B.levelSelect, Board);

        // Back before Start leaves gameplay and must also unload the level.
        Cmd("press Play", "wait 1", "back", "wait 0.5");
        Assert.Equal(B.levelSelect, Board);
        Assert.False(LevelManager.Instance.isLevelLoaded);
    }
}
