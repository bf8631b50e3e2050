/*
 * Plays short runs to the results screen and checks objectives, multipliers, skips, challenges,
 * leaderboards and the rate, promo, quit and deals panels. Each test boots a fresh preference
 * store with Boot.ToMenu, and some set PlayerPrefs beforehand or boot again to check what was
 * kept. RunToResults ends a run through the game-over panel and waits until the results have
 * shown. UI and OC reach the singleton menu and objectives controller that the assertions read.
 */
using UnityEngine;
using Xunit;

public class ObjectivesTests
{
    static UIManager UI => UIManager.i;
    static ObjectivesController OC => ObjectivesController.i;

    /// <summary>Ends the run as the revive panel's "no" does and shows the results.</summary>
    static void RunToResults()
    {
        // The two-second wait lets the run get going, and the three-second wait lets the results
        // finish animating before anything is checked.
        Program.Command("click UIManager.MenuOnPlayClicked");
        Program.Wait(2f);
        Program.Command("click UIManager.GameOverShow");
        Program.Wait(3f);
    }

    [Fact]
    public void ThreeDoneObjectivesRaiseTheMultiplierAndBringTheNextSet()
    {
        string prefs = Boot.NewPrefs();
        Boot.ToMenu(prefs);
        Program.Command("click UIManager.MenuOnPlayClicked");
        // These amounts complete all three current objectives in one run, so both the pause copy
        // and the in-game copy show the third one done.
        OC.AddValue(ObjectiveType.RUN, 500);
        OC.AddValue(ObjectiveType.COLLECT_COIN, 100);
        OC.AddValue(ObjectiveType.PLAY_GAME, 2);
        Assert.True(OC.objectivesInPause[2].isCompleted && OC.objectivesInObjectivesInGameWindow[2].isCompleted);
        Program.Command("click UIManager.GameOverShow");
        Program.Wait(3f);
        Assert.True(OC.currentObjectives[2].completedSprite.gameObject.activeSelf);
        // Three completed objectives raise the multiplier from 1 to 2 once the results are shown.
        Assert.Equal(2, OC.currentMultiplier);
        Program.Command("click UIManager.GameOnOverlayClicked");

        Boot.ToMenu(prefs);
        // The raised multiplier survives a reboot, and the next set starts with an open SCORE
        // objective.
        Assert.Equal(2, OC.currentMultiplier);
        Program.Command("click UIManager.MenuOnPlayClicked");
        Assert.Equal(ObjectiveType.SCORE, OC.currentObjectives[0].currentObjective);
        Assert.False(OC.currentObjectives[0].isCompleted);
    }

    [Fact]
    public void SkipOnTheResultsIsPaidWithCoins()
    {
        string prefs = Boot.NewPrefs();
        EngineHost.PrefsPath = prefs;
        // Objectives 1 and 3 are already done, so only objective 2 stands between the player and
        // the next multiplier.
        PlayerPrefs.SetInt("Objective1Completed", 1);
        PlayerPrefs.SetInt("Objective3Completed", 1);
        Boot.ToMenu(prefs);
        X.i.currentCoinCount = 6000;
        // The skip button for objective 2 appears only after several runs, and the fourth run is
        // left on the results screen so the skip can be pressed there.
        for (int n = 0; n < 4; n++)
        {
            RunToResults();
            if (n < 3) Program.Command("click UIManager.GameOnOverlayClicked");
        }
        Assert.True(OC.currentObjectives[1].skipButton.activeSelf);
        Program.Command("click ObjectivesController.SkipObjective2");
        Program.Wait(1f);
        // Starting from 6000 coins, the skip costs 5000 and leaves 1000, and the third completion
        // raises the multiplier to 2.
        Assert.Equal(1000, X.i.currentCoinCount);
        // After the one-second wait the completed mark has finished scaling up to full size.
        Assert.Equal(Vector3.one, OC.currentObjectives[1].completedSprite.localScale);
        Assert.Equal(2, OC.currentMultiplier);
    }

    [Fact]
    public void ChallengesAndTheMapOpenAndClose()
    {
        Boot.ToMenu(Boot.NewPrefs());
        Program.Command("click UIManager.MenuOnChallengesClicked");
        Program.Wait(1f);
        // The first challenge shows hours without a day count, the second at most six days, and
        // the third any number of days.
        Assert.Matches(@"^\d+:\d\d:\d\d$", UI.menuMainSingleChallenge[0].txtRemainingTime.text);
        Assert.Matches(@"^[0-6]d:\d\d:\d\d$", UI.menuMainSingleChallenge[1].txtRemainingTime.text);
        Assert.Matches(@"^\d+d:\d\d:\d\d$", UI.menuMainSingleChallenge[2].txtRemainingTime.text);
        Program.Command("click UIManager.MenuOnChallengesClosedClicked");
        Program.Wait(1f);
        Assert.False(UI.menuMainChallengesAnim.gameObject.activeSelf);

        Program.Command("click UIManager.MenuMapOnLevelClicked 1");
        // Level 1 on the map opens the popup named with the localized MP_FROZEN text.
        Assert.Equal(LocalizationManager.i.GetText(LString.MP_FROZEN), UI.menuLevelsPopup.txtLevelName.text);
        Program.Command("click UIManager.MenuMapOnLevelClosedClicked");
        Program.Wait(1f);
        Assert.False(UI.menuLevelsPopupAnim.gameObject.activeSelf);
    }

    [Fact]
    public void AchievementsSignInAndTheRevivePanelShowsThePostedDistance()
    {
        Boot.ToMenu(Boot.NewPrefs());
        Program.Command("click UIManager.MenuMainOnAchievementsClicked");
        Assert.True(GPServices.i.signedIn);
        Program.Command("click UIManager.MenuMainOnLeaderboardsClicked");
        Assert.True(UI.menuMainLeaderboardPanel.thisAnim.visible);
        Program.Command("click UIManager.MenuMainOnLeaderboardsClosedClicked");
        Assert.False(UI.menuMainLeaderboardPanel.thisAnim.visible);

        RunToResults();
        // The distance of the finished run is rounded to whole metres and must then appear as the
        // top entry on the revive panel's leaderboard.
        int metres = Mathf.RoundToInt(UI.player.playerDistanceRan);
        Program.Command("click UIManager.GameOnOverlayClicked");
        Program.Wait(2f);
        Program.Command("click UIManager.MenuOnPlayClicked");
        Program.Command("click UIManager.GameReviveShow");
        Assert.Equal("1. Player", UI.gameReviveLeadEntries[0].txtPlayerName.text);
        Assert.Equal(metres + " m", UI.gameReviveLeadEntries[0].txtPlayerScore.text);
        // Logging out keeps the shared services singleton from carrying a signed-in state into
        // later tests.
        GPServices.i.Logout();
    }

    [Fact]
    public void RateUsAfterARunInTheSecondSession()
    {
        string prefs = Boot.NewPrefs();
        Boot.ToMenu(prefs);
        // Booting the same prefs twice makes this the second session, which is when the rate panel
        // appears after a run.
        Boot.ToMenu(prefs);
        RunToResults();
        Program.Command("click UIManager.GameOnOverlayClicked");
        Program.Wait(2f);
        Assert.True(UI.menuRatePanel.visible);
        Program.Command("click UIManager.OnRateClicked");
        Program.Command("click UIManager.HideRateUsPanel true");
        Program.Wait(1f);
        Assert.False(UI.menuRatePanel.gameObject.activeSelf);
        // Rating and then hiding with true leaves the stored rate value at 2.
        Assert.Equal(2, PlayerPrefs.GetInt("rtaUskshwLtR002"));
    }

    [Fact]
    public void CrossPromoStaysOffAfterTheIntro()
    {
        Boot.ToMenu(Boot.NewPrefs());
        Assert.False(UI.menuPromoPanel.visible);
        Program.Command("click UIManager.CrossPromoInstallClicked");
        Program.Command("click UIManager.HideCrossPromo");
        // Installing from the promo is still recorded, even though the panel was not showing after
        // the intro.
        Assert.Equal(1, PlayerPrefs.GetInt("CrossClicked"));
    }

    [Fact]
    public void BackKeyOnHomeAsksToQuitAndYesQuits()
    {
        bool quit = false;
        EngineHost.QuitRequested += () => quit = true;
        Boot.ToMenu(Boot.NewPrefs());
        // Escape on the home screen opens the quit panel, and "no" closes it without raising
        // QuitRequested.
        Program.Command("key escape");
        Assert.True(UI.menuQuitPanel.visible);
        Program.Command("click UIManager.QuitNo");
        Assert.False(UI.menuQuitPanel.visible);
        Program.Command("key escape");
        Program.Command("click UIManager.QuitYes");
        Assert.True(quit);
    }

    [Fact]
    public void AppPauseRefreshesTheDealsAndFocusLossPausesARun()
    {
        Boot.ToMenu(Boot.NewPrefs());
        // The gift is unlocked by hand so that relocking it proves the pause and resume refreshed
        // the deals.
        UI.menuDealsSpecialGifts[1].LOCKED = false;
        Program.Command("app pause");
        Program.Command("app resume");
        Assert.True(UI.menuDealsSpecialGifts[1].LOCKED);
        X.i.tutorialOn = false;
        Program.Command("click UIManager.MenuOnPlayClicked");
        Program.Wait(2f);
        Program.Command("app pause");
        // With the tutorial off, losing focus two seconds into a run stops it.
        Assert.Contains("running=False", Program.Status());
    }
}
