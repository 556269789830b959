/*
 * Plays Castle with taps timed against GameTimer's step interval and checks tap quality, the
 * results saved at the end, checkpoint offers and causes of death. TapAt turns a step into seconds
 * of frames to run from the timer's game time and the engine's frame time. TapBricks reads the
 * depths that take a tap from the level's input table, so the first test can play the whole level
 * without a miss. StartCastle leaves the tutorial, checks the loaded level is Castle and presses
 * Start.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Death = ExponeaManager.EndLevelParameters.DeathCause;

public class PlayTests : GameTest
{
    static GameTimer Timer => GameTimer.Instance;
    static Brick BallBrick => PlayerMovingTowards.Instance.currentPlayerBrick;
    static Vector3 BallPos => PlayerMovingTowards.Instance.transform.position;
    static ExponeaManager.EndLevelParameters Run => ExponeaManager.Instance.endLevelParameters;
    /// <summary>
    /// Counts board lines ending in ': crown', the crowns on screen rather than the saved value.
    /// </summary>
    static int Crowns => Screen.Split('\n').Count(l => l.EndsWith(": crown"));

    // GameTimer.CorrectTime measures a tap on brick d against step d + 0.5 (the ball on the centre of brick d):
    // runs the frames before it, so that the tap lands on that step.
    // Returns the brick the ball is on at the tap.
    static Brick TapAt(float step)
    {
        // Step times interval is the target time, less the game time already run and one frame so
        // the tap lands on the frame that reaches it; with an interval of 0.5 s, step 7.5 at game
        // time 2 and frame time 0.02 gives 3.75 - 2 - 0.02 = 1.73 s.
        float seconds = step * Timer.currentStepInterval - Timer.GameTime - Engine.FrameTime;
        // When the step is due or past, no frames run and the tap goes out at once.
        if (seconds > 0) Engine.Run(seconds);
        // The brick is read before the tap, since the tap can move the ball on.
        Brick on = BallBrick;
        Cmd("tap");
        return on;
    }

    // The bricks that take a tap: each '1' of the level's input file but a stop-and-wait's.
    static List<int> TapBricks()
    {
        var bricks = new List<int>();
        // Each index of the input table is a brick depth; true means the level expects a tap
        // there.
        for (int i = 0; i < Timer.currentInputTab.Length; i++)
            if (Timer.currentInputTab[i] && SceneLookManager.Instance.GetBrickWithDepth(i).myBehaviourType != Brick.BehaviourType.stopAndWait)
                bricks.Add(i);
        return bricks;
    }

    static void StartCastle()
    {
        LeaveFirstStartTutorial();
        Cmd("press Play", "wait 1");
        Assert.Contains("text GameplayBoardController.levelNameTxt: Castle", Screen);
        Cmd("press Start");
    }

    [Fact]
    public void CastleTappedOnTheBeatEndsWithTheResultSavedAndTheNextLevelUnlocked()
    {
        StartCastle();
        int diamonds = MissionsManager.Instance.missionBoardController.Diamonds;
        var done = new List<string>();
        foreach (int brick in TapBricks())
        {
            if (brick > 20) // Castle's stop-and-wait brick is 20 (host/Levels.cs): the ball stands there for its two wait steps
            {
                // At step 22 the ball must still be on the stop-and-wait brick, and 0.25 s more
                // must leave its position unchanged.
                Engine.Run(22 * Timer.currentStepInterval - Timer.GameTime);
                Assert.Equal(Brick.BehaviourType.stopAndWait, BallBrick.myBehaviourType);
                Vector3 waiting = BallPos;
                Engine.Run(0.25f);
                Assert.Equal(waiting, BallPos);
            }
            // Each tap goes to the centre of its brick; afterwards the ball must be past that
            // brick or on its teleport target.
            Brick tapped = TapAt(brick + 0.5f);
            Assert.Equal(brick, tapped.arrayDepth);
            Assert.True(BallBrick.arrayDepth > brick || BallBrick == tapped.teleportNextBrick);
            // Records what the tap did: teleport, turn, or else the type of the next brick, such
            // as jump.
            done.Add(tapped.myBehaviourType == Brick.BehaviourType.teleport ? "teleport" : tapped.turnBrick ? "turn" : tapped.nextBrick.myBehaviourType.ToString());
            // A teleport leaves the ball more than 9 units from the tapped brick's centre.
            if (tapped.teleportNextBrick) Assert.True(Vector3.Distance(tapped.posCenter, BallPos) > 9);
        }
        Assert.Equal("turn jump turn teleport turn", string.Join(" ", done));
        Assert.Contains("text HudCombo: Combo 5", Screen);

        // Three seconds more finish the level: five perfect taps give a combo of 5 and three
        // crowns.
        Cmd("wait 3");
        Assert.True(GameManager.Instance.levelWin);
        Assert.Equal(5, Run.perfectTaps);
        Assert.Equal(3, PerfectTimeManager.Instance.CrownsCount);
        Assert.Equal(diamonds + 4 * 25 + 20 + 30 + 50 + 100, MissionsManager.Instance.missionBoardController.Diamonds); // path, crowns, perfect combo
        Assert.Equal(BoardManager.Board.gameOver, Board);
        foreach (string line in new[] { "resultTxt: Level complete!", "progressTxt: 100%", "bestProgressTxt: Best 100%", "comboTxt: Combo x 5" })
            Assert.Contains("text GameOverBoard." + line, Screen);
        Assert.Equal(3, Crowns);

        Cmd("press NextLevel", "wait 1");
        Assert.Equal(BoardManager.Board.levelSelect, Board);
        Assert.Contains("text MenuLevelObject.levelName: Desert", Screen);
        // The new run reads Castle, level 1, back from the saved data: 100%, 3 crowns, max combo
        // 5, and level 2 unlocked.
        Start();
        Assert.Equal(100, GameDataManager.Instance.GetLevelProgress(1));
        Assert.Equal(3, GameDataManager.Instance.GetLevelCrowns(1));
        Assert.Equal(5, GameDataManager.Instance.GetLevelMaxCombo(1));
        Assert.True(GameDataManager.Instance.IsLevelUnlocked(2));
        Cmd("wait 1", "press PreviousLevel", "wait 1.5");
        Assert.Contains("text MenuLevelObject.levelName: Castle", Screen);
        Assert.Equal(3, Crowns);
    }

    [Fact]
    public void AMissedTapEndsTheRunWithTheCheckpointOfferOrTheGameOverBoard()
    {
        StartCastle();
        // One tap at step 7.5 and no other: the run ends by a missed jump at 27%, past a
        // checkpoint, so the continue offer appears.
        TapAt(7.5f);
        Cmd("wait 2");
        Assert.Equal(Death.missed_jump, Run.deathCause);
        Assert.Equal(BoardManager.Board.continueFromCheckpoint, Board);
        Assert.Contains("text ContinueFromCheckpointController.checkpointTxt: Continue from checkpoint 27%", Screen);
        Assert.Contains("text GameOverCauseText: Tap to jump over the gap!", Screen);

        Cmd("press Continue", "wait 0.5", "press Ok", "wait 0.5", "press Continue", "wait 1"); // no revive yet: the daily one
        Assert.Equal(BoardManager.Board.gameplay, Board);
        // The continued run restarts on brick 8.
        Assert.Equal(8, BallBrick.arrayDepth);
        Cmd("press Start", "wait 2");
        Assert.Equal(Death.missed_jump, Run.deathCause);
        Assert.Equal(BoardManager.Board.continueFromCheckpoint, Board);
        // Back on the second offer goes to the game-over board at 34%, which is also saved as the
        // level's progress.
        Cmd("press Back", "wait 1.5");
        Assert.Equal(BoardManager.Board.gameOver, Board);
        Assert.Contains("text GameOverBoard.resultTxt: Game over", Screen);
        Assert.Contains("text GameOverBoard.progressTxt: 34%", Screen);
        Assert.DoesNotContain("button NextLevel", Screen);
        Assert.Equal(34, GameDataManager.Instance.GetLevelProgress(1));

        Cmd("press Restart", "wait 1");
        Assert.Equal(BoardManager.Board.gameplay, Board);
        Assert.DoesNotContain("GameOverCauseText", Screen);
        // With no taps after Restart the run dies by a missed turn.
        Cmd("press Start", "wait 3.5");
        Assert.Equal(Death.missed_turn, Run.deathCause);
        Assert.Equal(BoardManager.Board.gameOver, Board); // before the first checkpoint: no offer
        Assert.Contains("text GameOverBoard.bestProgressTxt: Best 34%", Screen);
        Cmd("press Menu", "wait 1");
        Assert.Equal(BoardManager.Board.levelSelect, Board);
        Assert.False(LevelManager.Instance.isLevelLoaded);
    }

    [Fact]
    public void TapQualityFollowsTheDistanceFromTheBeatAndATapWhereNoneIsNeededEndsTheRunAfterTheTutorial()
    {
        StartCastle();
        // The first tap at the turn's centre brings the tutorial's protection message.
        TapAt(3.5f);
        Assert.Contains("text ProtectionMessageText: Tap when the ball reaches a turn!", Screen);
        // One tap 0.3 steps early and one 0.45 steps late; with the on-time taps the counts come
        // out one perfect, one good, one bad, and the late tap still carries the ball to brick 11.
        TapAt(7.5f - 0.3f);
        TapAt(10.5f + 0.45f);
        Assert.Equal(11, BallBrick.arrayDepth);
        TapAt(14.5f);
        Assert.Equal(new[] { 1, 1, 1 }, new[] { Run.perfectTaps, Run.goodTaps, Run.badTaps });
        Assert.Equal(1, PerfectTimeManager.Instance.currentMaxCombo);
        Assert.Equal(1, PerfectTimeManager.Instance.CrownsCount); // 4 of 10 notes
        Assert.True(GameManager.Instance.IsPlaying);

        TapAt(15.5f); // the three protected taps of the tutorial are used up
        Cmd("wait 1");
        // The needless tap ends the run as unnecessary_tap and stops play.
        Assert.Equal(Death.unnecessary_tap, Run.deathCause);
        Assert.False(GameManager.Instance.IsPlaying);
    }
}
