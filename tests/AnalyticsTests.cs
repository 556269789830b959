/*
 * Plays the game with scripted presses and waits, then reads the "[analytics] <sdk> <event> k=v"
 * lines of the events log to check what each SDK was told. A launch, a failed run, a won run
 * played by autoplay, a retry and a quit through the pause menu are each traced to the fields of
 * their start and end events. The base is built as a development build so the settings board
 * offers the Autoplay switch.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class AnalyticsTests : GameTest
{
    public AnalyticsTests() : base(null, developmentBuild: true) { } // autoplay is a development build's tool
    // The k=v pairs of each "[analytics] <sdk> <event>" line of events.log, in order.
    List<Dictionary<string, string>> Events(string sdkEvent) => EventsLog.Split('\n')
        .Where(l => l.TrimEnd().StartsWith("[analytics] " + sdkEvent + " ") || l.TrimEnd() == "[analytics] " + sdkEvent)
        .Select(l => Regex.Matches(l, "(\\w+)=(\"[^\"]*\"|\\S*)").ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value.Trim('"')))
        .ToList();

    /// <summary>
    /// Linq's Last throws if no such line was logged. Events keeps either a quoted value without
    /// its quotes or the text up to the next space, so level_name="Castle" level_number=2 gives
    /// Castle and 2.
    /// </summary>
    Dictionary<string, string> Last(string sdkEvent) => Events(sdkEvent).Last();

    /// <summary>
    /// One string split on '|' into Cmd steps: two Next presses lead to level select.
    /// </summary>
    const string ToLevelSelect = "wait 1|press Next|wait 1|press Next|wait 1";

    [Fact]
    public void TheInstallTimeIsAUnixTimeKeptByTheNextLaunch()
    {
        // After this relaunch the log must hold two install times, one per launch, equal to each
        // other and within the last minute in Unix seconds.
        Start();
        var installTimes = Events("BELNEREN dancingball_games_public").Select(e => long.Parse(e["installtime"])).ToList();
        Assert.Equal(2, installTimes.Count);
        Assert.Equal(installTimes[0], installTimes[1]);
        long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        Assert.InRange(installTimes[0], now - 60, now);
    }

    [Fact]
    public void AFailedRunAndTheBoardsOpenedOnTheWayAreReported()
    {
        // Settings is opened and left on the way, then the level runs eight seconds with no taps,
        // so it ends in a loss.
        Cmd((ToLevelSelect + "|press Settings|wait 1|back|wait 1.5|press Play|wait 2|press Start|wait 8").Split('|'));
        Assert.Equal(BoardManager.Board.gameOver, Board);

        Assert.Single(Events("BELNEREN init"));
        Assert.Contains(Events("BELNEREN dancingball_games_mainmenu"), e => e["action"] == "6"); // settings opened
        // Every mission event carries the first game version, 1.0.
        Assert.All(Events("Exponea mission_interaction"), e => Assert.Equal("1.0", e["first_game_version"]));

        var start = Last("Exponea level_start");
        // The start of this first attempt counts zero attempts before it; the end below counts
        // one.
        foreach (var (key, value) in new[] { ("level_name", "Castle"), ("level_number", "2"), ("start_cause", "menu"), ("level_type", "normal"),
                 ("life_balance", "9"), ("level_turns", "3"), ("level_jumps", "1"), ("level_teleports", "1"), ("attempts_total", "0") })
            Assert.Equal(value, start[key]);
        // Only the Last_unlocked fields may be empty.
        Assert.All(start.Where(kv => !kv.Key.StartsWith("Last_unlocked")), kv => Assert.NotEqual("", kv.Value));

        var end = Last("Exponea level_end");
        foreach (var (key, value) in new[] { ("level_result", "loss"), ("death_cause", "missed_turn"), ("total_fails", "1"), ("total_wins", "0"),
                 ("attempts_total", "1"), ("taps_total", "0"), ("previous_highscore_percent", "0") })
            Assert.Equal(value, end[key]);
        // The percent is truncated to an int, e.g. 37.5 gives 37, which must match both the
        // board's "37%" and the new high score.
        int percent = (int)float.Parse(end["level_result_percent"], CultureInfo.InvariantCulture);
        Assert.Contains("text GameOverBoard.progressTxt: " + percent + "%", Screen);
        Assert.Equal(percent.ToString(), end["highscore_percent"]);
        var belated = Last("BELNEREN dancingball_games_ads");
        Assert.Equal(("1", "6"), (belated["scene"], belated["action"])); // the game-over board: end_of_level
    }

    [Fact]
    public void AWinARetryAndAQuitReportTheirResultCauseAndCounts()
    {
        // Autoplay is switched on before play, and 25 seconds let it finish the level as a win.
        Cmd((ToLevelSelect + "|press Settings|wait 1|press Autoplay|back|wait 1.5|press Play|wait 2|press Start|wait 25").Split('|'));
        Assert.True(GameManager.Instance.levelWin);
        var win = Last("Exponea level_end");
        Assert.Equal(("win", "", "1", "0"), (win["level_result"], win["death_cause"], win["total_wins"], win["total_fails"]));
        // All five taps were perfect, and the win earned three crowns.
        Assert.Equal(("5", "5", "3"), (win["perfect_taps"], win["taps_total"], win["level_result_crowns"]));
        Assert.Equal(("True", "one level completed"), (Last("AppsFlyer tutorial")["completed"], Last("AppsFlyer tutorial")["description"]));

        // Counted before the retry, to compare once it is done.
        int started = Events("AppsFlyer af_levels_started_per_sessions").Count;
        // The restart starts the same level, then Pause and Menu leave it after one second, which
        // is reported as a quit.
        Cmd("press Restart", "wait 2", "press Start", "wait 1", "press Pause", "wait 1", "press Menu", "wait 1");
        Assert.Equal(BoardManager.Board.levelSelect, Board);
        var retry = Last("Exponea level_start");
        // The retry sees the one win, one consecutive attempt and the 100 percent high score from
        // that win.
        Assert.Equal(("retry", "1", "1", "100"), (retry["start_cause"], retry["wins_before"], retry["consecutive_attempts"], retry["highscore_percent"]));
        var quit = Last("Exponea level_end");
        Assert.Equal(("quit", "quit", "1"), (quit["level_result"], quit["death_cause"], quit["total_fails"]));
        // The tutorial completion is reported once, not again after the second attempt.
        Assert.Single(Events("AppsFlyer tutorial"));
        Assert.Equal(started, Events("AppsFlyer af_levels_started_per_sessions").Count); // the same level again is not a new one
    }
}
