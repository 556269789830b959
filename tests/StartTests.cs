/*
 * Checks the first start: the prelude video tutorial, then level select. A second start must count
 * one more session and go straight to level select.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartCountsTheSessionAndShowsThePreludeTutorialThenLevelSelect()
    {
        Assert.Equal(BoardManager.Board.videoTutorial, Board);
        Assert.Equal("  button Back", string.Join("|", Screen.Split('\n').Where(l => l.StartsWith("  button")))); // no other board's
        int sessions = GameDataManager.GetInt(GameDataManager.PrefsType.SessionNumber, 0);

        Cmd("wait 1", "press Next", "wait 1", "press Next", "wait 1");
        Assert.Equal(BoardManager.Board.levelSelect, Board);
        Assert.Contains("button Play", Screen);

        Start();
        Assert.Equal(sessions + 1, GameDataManager.GetInt(GameDataManager.PrefsType.SessionNumber, 0));
        // One second after the restart the game is still on level select and has not replayed the
        // tutorial.
        Engine.Run(1);
        Assert.Equal(BoardManager.Board.levelSelect, Board);
    }
}
