/*
 * Drives the game through GameTest's scripted presses and waits and checks when a game over shows
 * an interstitial ad, counting the shows in the events log. Each play saves lives and the no-ads
 * value, starts a new run, spends one life on Start and runs into game over with no input. The
 * last test asks for a rewarded video while the plug-in manager is not ready.
 */
using System.Text.RegularExpressions;
using Xunit;
using B = BoardManager.Board;

public class AdsTests : GameTest
{
    /// <summary>
    /// The count covers every show logged so far, so it only grows across restarts in one run.
    /// </summary>
    int Interstitials => Regex.Matches(EventsLog, "af_inter_show").Count;

    // A new run with these lives saved (and the no-ads state), then one level played to game over.
    void PlayOnceWith(int lives, bool noAds = false)
    {
        // Written before Start so the new run loads them; noAds is stored as 1 or 0.
        GameDataManager.SetInt(GameDataManager.PrefsType.currentEnergy, lives);
        GameDataManager.SetInt(GameDataManager.PrefsType.noAds, noAds ? 1 : 0);
        Start();
        LeaveFirstStartTutorial();
        // Start spends one life, and seven seconds with no input end the level in game over.
        Cmd("press Play", "wait 3", "press Start", "wait 7");
        Assert.Equal(B.gameOver, Board);
    }

    [Fact]
    public void GameOverShowsTheInterstitialOnlyAtTheListedLivesCount()
    {
        // Lives go 9, 8, 7, 6 over three plays; only the game over reached with 7 left adds an
        // interstitial.
        PlayOnceWith(9);
        Assert.Equal(8, EnergyManager.Instance.CurrentEnergy);
        Assert.Equal(0, Interstitials);

        Cmd("press Restart", "wait 3", "press Start", "wait 7");
        Assert.Equal(7, EnergyManager.Instance.CurrentEnergy);
        Assert.Equal(1, Interstitials);
        // The show is also reported with ad_type=1 and action=3.
        Assert.Contains("ad_type=1 action=3", EventsLog);

        Cmd("press Restart", "wait 3", "press Start", "wait 7");
        Assert.Equal(6, EnergyManager.Instance.CurrentEnergy);
        Assert.Equal(1, Interstitials);
    }

    [Fact]
    public void NoAdsStateBlocksTheInterstitialAndHidesTheNoAdsObjects()
    {
        // Eight lives become seven, the count that showed an interstitial above, so here only the
        // no-ads state keeps the count at zero.
        PlayOnceWith(8, noAds: true);
        Assert.Equal(7, EnergyManager.Instance.CurrentEnergy);
        Assert.Equal(0, Interstitials);
        Assert.False(PluginsBinding.Instance.noAdsObjectsToDisableAfterRemovingAds[0].activeSelf);
    }

    [Fact]
    public void AVideoAskedForBeforeThePlugInManagerIsReadyLeavesNoWaitingScreen()
    {
        LeaveFirstStartTutorial();
        PluginManager.Reset(); // not ready, as before its first report
        // A second later level select must still be the open board, so the unanswered request
        // opened no waiting board.
        PluginsBinding.Instance.ShowVideo(PluginsBinding.BonusType.addDiamonds);
        Cmd("wait 1");
        Assert.Equal(B.levelSelect, Board);
    }
}
