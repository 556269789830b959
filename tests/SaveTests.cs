using System.Linq;
using Xunit;

public class SaveTests : GameTest
{
    public SaveTests() : base(null, developmentBuild: true) { } // autoplay is a development build's tool
    static GameDataManager Data => GameDataManager.Instance;
    static int Diamonds => MissionsManager.Instance.missionBoardController.Diamonds;
    static int Lives => EnergyManager.Instance.CurrentEnergy;

    // The missions board's frames and their Skip/Collect buttons (a done mission shows Collect).
    static string MissionLines => string.Join("\n", Screen.Split('\n').Where(l => l.Contains("MissionFrame.") || l.Contains("button Skip") || l.Contains("button Collect")));

    [Fact]
    public void ProgressDiamondsLivesSettingsAndMissionsSurviveANewRun()
    {
        LeaveFirstStartTutorial();
        // No tap is made during the 8 s, so the run has ended before Menu is pressed.
        Cmd("press Play", "wait 2", "press Start", "wait 8", "press Menu", "wait 1.5", "press Settings", "wait 1", "press Music", "back", "wait 1.5",
            "press Missions", "wait 1");
        Assert.Equal(BoardManager.Board.missions, Board);
        string missions = MissionLines;
        Assert.Equal(4, missions.Split('\n').Count(l => l.Contains("descriptionText")));
        Assert.Contains("text Diamonds: 25", Screen);
        Assert.Equal((24, 9), (Data.GetLevelProgress(1), Lives));

        // A new start: everything checked from here on has to come from storage.
        Start();
        Cmd("wait 1.5");
        Assert.Equal(BoardManager.Board.levelSelect, Board);
        Assert.Contains("text MenuLevelObject.levelName: Castle", Screen);
        Assert.Contains("text Progress: 24%", Screen);
        Assert.Equal((24, 25, 9), (Data.GetLevelProgress(1), Diamonds, Lives));
        Assert.False(SoundManager.Instance.music_on);
        Cmd("press Missions", "wait 1");
        Assert.Equal(missions, MissionLines);
        Cmd("back", "wait 1.5", "press Settings", "wait 1");
        Assert.Contains("text MusicLabel: Music off", Screen);
    }

    [Fact]
    public void OnlyAFinishedRunSavesItsProgressWhileTheLifeSpentOnAQuitOrCutRunIsKept()
    {
        LeaveFirstStartTutorial();
        Cmd("press Settings", "wait 1", "press Autoplay", "back", "wait 1.5", "press Play", "wait 2", "press Start", "wait 6");
        // Autoplay gets past 30%, yet leaving from the pause board saves no progress.
        Assert.True(GameplayProgressController.Instance.currentProgress > 30);
        Cmd("press Pause", "wait 1", "press Menu", "wait 1.5");
        Assert.Equal(BoardManager.Board.levelSelect, Board);
        // Lives are 9 after the quit run.
        Assert.Equal((0, 9), (Data.GetLevelProgress(1), Lives));
        Assert.Contains("text Progress: 0%", Screen);

        Cmd("press Play", "wait 2", "press Start", "wait 6");
        Assert.True(GameManager.Instance.IsPlaying, Screen);
        // The life spent on the run is kept (9 to 8) even though progress stays at 0.
        Start(); // the app is closed mid-run
        Assert.Equal((0, 8), (Data.GetLevelProgress(1), Lives));
        Assert.False(LevelManager.Instance.isLevelLoaded);
        Assert.Equal(BoardManager.Board.levelSelect, Board);
    }
}
