/*
 * Checks the settings board: no debug tools in a release start, sound and music switches kept
 * across runs, the language choice, platform services, and the translator's fallbacks. The
 * translator is static and keeps its language beyond a test, so the language tests end in
 * BackToEnglish; GameTest.Start also clears its loaded state on each new run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsTests : GameTest
{
    static void BackToEnglish()
    {
        // Subscribers are cleared first, so switching back calls none of the finished test's board
        // handlers.
        Translator.LanguageChanged = null;
        Translator.UseLanguage("English");
    }

    static void OpenSettings(bool firstRun = true)
    {
        if (firstRun) LeaveFirstStartTutorial();
        Cmd("press Settings", "wait 1");
        Assert.Equal(BoardManager.Board.settings, Board);
    }

    /// <summary>
    /// True while any sound effect source is playing the buttonDown clip.
    /// </summary>
    static bool ClickPlays => SoundManager.Instance.sfxSources.Any(s => s.isPlaying && s.clip.name == "buttonDown");

    static bool MenuMusicPlays => LevelSelectBoardController.Instance.menuMusic.isPlaying;

    [Fact]
    public void AReleaseStartOffersNoDebugTool()
    {
        OpenSettings();
        // A release start keeps the debug popup inactive and AddMoney off screen; pressing it by
        // name returns false and adds no diamonds.
        Assert.False(Settings.Instance.settDeb.popupObj.activeInHierarchy);
        Assert.DoesNotContain("button AddMoney", Screen);
        Assert.False(Commands.Press("AddMoney"));
        Assert.Equal(0, MissionsManager.Instance.missionBoardController.Diamonds);
    }

    [Fact]
    public void SoundsAndMusicSwitchOffAndStayOffInTheNextRun()
    {
        LeaveFirstStartTutorial();
        Assert.True(MenuMusicPlays);
        OpenSettings(false);
        Assert.Contains("text SoundsLabel: Sounds on", Screen);
        Cmd("press Music");
        // The Music press clicks while sounds are on; with sounds off the next presses make no
        // click, and Music pressed twice more ends off.
        Assert.True(ClickPlays);
        Cmd("press Sounds", "press Music", "press Music");
        Assert.False(ClickPlays);
        Assert.Contains("text SoundsLabel: Sounds off", Screen);
        Assert.Contains("text MusicLabel: Music off", Screen);
        Cmd("back", "wait 1");
        Assert.Equal(BoardManager.Board.levelSelect, Board);
        Assert.False(MenuMusicPlays);

        // The new run loads both switches off from the prefs; turning music on saves music_on as 1
        // and the menu music plays again on level select.
        Start();
        Assert.False(SoundManager.Instance.sfx_on);
        Assert.False(SoundManager.Instance.music_on);
        OpenSettings(false);
        Assert.Contains("text MusicLabel: Music off", Screen);
        Cmd("press Music");
        Assert.Contains("text MusicLabel: Music on", Screen);
        Assert.Equal(1, GameDataManager.PlayerPrefsGetInt("music_on", 0));
        Cmd("back", "wait 1");
        Assert.True(MenuMusicPlays);
    }

    [Fact]
    public void ChoosingALanguageTranslatesTheBoardsAndIsKept()
    {
        try
        {
            OpenSettings();
            Cmd("press Languages", "wait 1");
            Assert.Equal(BoardManager.Board.languages, Board);
            // The language in use is shown in brackets.
            Assert.Contains("text LanguageLabel: [English]", Screen);
            Assert.Contains("button French", Screen);

            // French relabels the open board at once and, after going back, the level select cards
            // too.
            Cmd("press French", "wait 0.5");
            Assert.Equal("French", Translator.usedLanguage);
            Assert.Contains("text LanguageLabel: [French]", Screen);
            Assert.Contains("text SoundsLabel: Sons : oui", Screen);
            Cmd("back", "wait 1", "back", "wait 1");
            Assert.Equal(BoardManager.Board.levelSelect, Board);
            Assert.Contains(": Château", Screen);

            // The choice is saved in PlayerPrefs, so the new run starts in French.
            Start();
            Assert.Equal("French", PlayerPrefs.GetString("Translator_UsedLanguage_DataName"));
            OpenSettings(false);
            Assert.Contains("text SignInLabel: Se connecter", Screen);
        }
        finally
        {
            BackToEnglish();
        }
    }

    [Fact]
    public void SignInIsRefusedRestoreFindsNothingLeaderboardIsShown()
    {
        OpenSettings();
        // Press returns true for a shown button; the label shows signing in until PluginManager
        // records the refusal, within 0.1 s, and it goes back to Sign in.
        Assert.True(Commands.Press("SignIn"));
        Assert.Contains("text SignInLabel: Signing in...", Screen);
        Cmd("wait 0.1");
        Assert.Contains("sign-in refused", PluginManager.Records);
        Assert.Contains("text SignInLabel: Sign in", Screen);

        // The Android build hides the restore button (Settings.Start); GameManager.RestoreIAppButton is what it calls.
        Assert.DoesNotContain("button Restore", Screen);
        // Called directly, the restore records that nothing was found and leaves the settings
        // board open.
        GameManager.Instance.RestoreIAppButton();
        Cmd("wait 0.1");
        Assert.Contains("restore: nothing to restore", PluginManager.Records);
        Assert.Equal(BoardManager.Board.settings, Board);

        Cmd("press Leaderboard");
        // The leaderboard press is checked only by a PluginManager record starting with
        // "leaderboard ".
        Assert.Contains(PluginManager.Records, r => r.StartsWith("leaderboard "));
        Cmd("press About", "wait 1");
        Assert.Equal(BoardManager.Board.about, Board);
        Cmd("back", "wait 1");
        Assert.Equal(BoardManager.Board.settings, Board);
    }

    [Fact]
    public void LanguagesWithoutTranslationFallBackToEnglishAndIsoCodesAreNamed()
    {
        Translator.LanguageChanged = null; // the settings board is closed: its labels are not looked for
        try
        {
            // German has no translation, so English stays in use; the ISO code "fr" selects French
            // by name.
            Translator.UseLanguage("German");
            Assert.Equal("English", Translator.usedLanguage);
            Assert.Equal("Sounds", Translator.GetString("sounds"));
            Translator.UseLanguage("fr");
            Assert.Equal("French", Translator.usedLanguage);
            Assert.Equal("Couronne", Translator.GetString("Crown"));
            // GetString leaves _VALUE_ and _LEVEL_NAME_ in the text for the caller to replace.
            Assert.Equal("Obtenez 3 couronnes dans « Castle »", Translator.GetString("GetCrownsIn").Replace("_VALUE_", "3").Replace("_LEVEL_NAME_", "Castle"));
            Assert.Equal(string.Empty, Translator.GetString("NoSuchKey"));
        }
        finally
        {
            BackToEnglish();
        }
    }
}
