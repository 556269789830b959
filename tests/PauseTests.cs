/*
 * Checks pausing during a run, the countdown back to play, going to the background, and restarting
 * or leaving from the pause board. The constructor leaves the tutorial, loads the level and
 * presses Start, so each test begins with a run under way.
 */
using UnityEngine;
using Xunit;

public class PauseTests : GameTest
{
    static float BallZ => PlayerMovingTowards.Instance.transform.position.z;

    /// <summary>
    /// Asserts the pause flag and Time.timeScale together, 0 while paused and 1 otherwise, so
    /// either one out of step fails.
    /// </summary>
    static void Paused(bool paused)
    {
        Assert.Equal(paused, GameManager.Instance.paused);
        Assert.Equal(paused ? 0f : 1f, Time.timeScale);
    }

    public PauseTests()
    {
        LeaveFirstStartTutorial();
        Cmd("press Play", "wait 1", "press Start", "wait 1");
    }

    [Fact]
    public void PauseCountsDownBeforeResumingAndGoingToTheBackgroundPauses()
    {
        Cmd("press Pause", "wait 0.5");
        Assert.Equal(BoardManager.Board.pause, Board);
        Paused(true);
        // The ball's z stays the same over a second of paused frames.
        float z = BallZ;
        Cmd("wait 1");
        Assert.Equal(z, BallZ);
        Assert.Contains("button Resume", Screen);

        Cmd("press Resume");
        Assert.Contains("text CountdownMessage: Get ready", Screen);
        Assert.Contains("text CountdownNumber: 3", Screen);
        Cmd("wait 1");
        Assert.Contains("text CountdownNumber: 2", Screen);
        Cmd("wait 1");
        Assert.Contains("text CountdownNumber: 1", Screen);
        // At 1 the game is still paused; play resumes only with Go!, and 0.1 s later the ball has
        // moved on.
        Paused(true);
        Cmd("wait 1");
        Assert.Contains("text CountdownNumber: Go!", Screen);
        Assert.Equal(BoardManager.Board.gameplay, Board);
        Paused(false);
        Cmd("wait 0.1");
        Assert.True(BallZ > z);

        // Going to the background opens the pause board, and coming back keeps the game paused.
        Cmd("background");
        Assert.Equal(BoardManager.Board.pause, Board);
        Cmd("foreground", "wait 1");
        Paused(true);
        // Menu from pause unloads the level and puts time back to normal.
        Cmd("press Menu", "wait 1");
        Assert.Equal(BoardManager.Board.levelSelect, Board);
        Assert.False(LevelManager.Instance.isLevelLoaded);
        Paused(false);
    }

    [Fact]
    public void RestartFromPauseWaitsForStartAndMenuIsIgnoredDuringTheCountdown()
    {
        // Restart from pause reloads the run waiting for Start, not paused.
        Cmd("press Pause", "wait 0.5", "press Restart", "wait 1.5");
        Assert.Equal(BoardManager.Board.gameplay, Board);
        Assert.Contains("button Start", Screen);
        Paused(false);

        // Menu and the back key are ignored during the countdown: the run goes on, the countdown
        // keeps running and the level stays loaded.
        Cmd("press Start", "wait 1", "press Pause", "press Resume", "press Menu", "back", "wait 0.5");
        Assert.True(GameManager.Instance.IsPlaying);
        Assert.True(GameManager.Instance.pauseBoardController.countdownIsRunning);
        Assert.True(LevelManager.Instance.isLevelLoaded);
    }
}
