/*
 * Plays runs in the game's own loop and checks what happens when the player dies, pauses or
 * restarts, mostly through the Program.Status() text and fields of UIManager.i.player. StartRun
 * boots a new save, clicks ShowTutorialPhase ten times to get past the menu tutorial, sets the
 * coins and the selected character, then presses Play. DieOnTheSpike then waits 8 seconds, so the
 * run ends at the first spike. A distance over 60 after a revive shows the run went on past that
 * 50 m spike, and a status pattern of distance=1\d matches 10 to 19, the start of a new run.
 */
using UnityEngine;
using Xunit;

/// <summary>The end of a run: the revive offer, the results, pause and the first run's tutorial.</summary>
public class EndOfRunTests
{
    static UIManager UI => UIManager.i;

    /// <summary>A run past the menu tutorial, with these coins and this character.</summary>
    static string StartRun(int coins = 0, int character = 1)
    {
        string prefs = Boot.NewPrefs();
        Boot.ToMenu(prefs);
        for (int n = 0; n < 10; n++) Program.Command("click UIManager.ShowTutorialPhase");
        X.i.currentCoinCount = coins;
        X.i.selectedCharacter = character;
        Program.Command("click UIManager.MenuOnPlayClicked");
        return prefs;
    }

    /// <summary>Without a jump the player dies on the first pattern's spike at 50 m.</summary>
    static string DieOnTheSpike(int coins = 0)
    {
        string prefs = StartRun(coins);
        Program.Wait(8f);
        return prefs;
    }

    [Fact]
    public void PaidReviveRunsOnAfterTheCountdownAndLeavesNoOfferBehind()
    {
        DieOnTheSpike(2000);
        Assert.True(UI.gameReviveBtnPay.interactable);
        Program.Command("click UIManager.GameRevivePay");
        // The revive costs 1500 coins: 2000 → 500.
        Assert.Equal(500, X.i.currentCoinCount);
        Program.Wait(5f);
        Assert.Contains("running=True", Program.Status());
        Assert.True(UI.player.playerDistanceRan > 60f);
        Program.Command("click UIManager.GamePauseGame");
        Program.Wait(1f);
        Program.Command("click UIManager.GamePauseToMenu");
        Program.Command("click UIManager.GamePauseSure");
        Program.Wait(2f);
        // Escape after quitting must not bring back the results panel, and the coins stay at 500.
        Program.Command("key escape");
        Program.Wait(1f);
        Assert.False(UI.gameOverPanel.thisAnim.visible);
        Assert.Equal(500, X.i.currentCoinCount);
    }

    [Fact]
    public void PaidReviveIsRefusedForWantOfCoins()
    {
        DieOnTheSpike(1499);
        // 1499 is one coin short of the 1500 price, so the pay button is disabled.
        Assert.Equal("1500", UI.gameRevivePrice.text);
        Assert.False(UI.gameReviveBtnPay.interactable);
    }

    [Fact]
    public void ReviveAfterAMissedTurnDoesNotCountTheMoveBack()
    {
        StartRun();
        Program.Wait(4f);
        Program.Command("swipe up");
        Program.Wait(4f);
        // After the swipe at 4 seconds, this run ends in a ROTATION_DEATH.
        Assert.True(UI.player.ROTATION_DEATH);
        float died = UI.player.playerDistanceRan;
        Program.Command("click UIManager.GameReviveAd");
        // The position taken right after the ad revive is the point the player was moved back to.
        Vector3 back = UI.player.trParent.position;
        Program.Wait(3.6f);
        float ran = Vector3.Distance(back, UI.player.trParent.position);
        // Over 3.6 seconds the distance counter must grow by the ground actually covered, within
        // 0.5, so the move back adds nothing to it.
        Assert.InRange(UI.player.playerDistanceRan - died, ran - 0.5f, ran + 0.5f);
    }

    [Fact]
    public void AdReviveRunsOn()
    {
        DieOnTheSpike();
        // The played counter of Ads.RewardedAds must rise by one for the ad revive.
        int played = Ads.RewardedAds.played;
        Program.Command("click UIManager.GameReviveAd");
        Program.Wait(5f);
        Assert.Equal(played + 1, Ads.RewardedAds.played);
        Assert.Contains("running=True", Program.Status());
        Assert.True(UI.player.playerDistanceRan > 60f);
    }

    [Fact]
    public void DecliningShowsTheResultsAndTheTapSavesThemAndBanksTheCoins()
    {
        string prefs = DieOnTheSpike();
        // Escape declines the revive and brings up the results.
        Program.Command("key escape");
        Program.Wait(2f);
        // The results are exact for this run: 70 points, 50 m and 5 coins.
        Assert.Equal("70", UI.gameOverPanel.txtScore.text);
        Assert.Equal("50 m", UI.gameOverPanel.txtDistance.text);
        Assert.Equal("5", UI.gameOverPanel.txtCoins.text);
        Program.Command("click UIManager.GameOnOverlayClicked");
        Program.Wait(2f);
        // The overlay tap returns home with the 5 coins credited, and the restart shows that
        // coins, best score and lifetime coins were saved.
        Assert.StartsWith("coins=5 gems=0 screen=home running=False", Program.Status());
        Boot.ToMenu(prefs);
        Assert.Equal(5, X.i.currentCoinCount);
        Assert.Equal(70, X.i.statBestScore);
        Assert.Equal(5, X.i.statLifeCoins);
    }

    [Fact]
    public void RestartFromTheResultsSavesAndRunsAgain()
    {
        DieOnTheSpike();
        // GameReviveHide declines the offer and leads to the results, as escape does.
        Program.Command("click UIManager.GameReviveHide");
        Program.Wait(2f);
        Program.Command("click UIManager.GameResultOnRestartClicked");
        Program.Wait(2f);
        Assert.False(UI.gameOverPanel.thisAnim.visible);
        Assert.Equal(70, X.i.statBestScore);
        // The restart has saved the best score, and a new run is going with a distance of 10 to
        // 19.
        Assert.Matches("running=True score=\\d+ distance=1\\d ", Program.Status());
    }

    [Fact]
    public void RestartFromTheResultsKeepsTheFoundChest()
    {
        DieOnTheSpike();
        // A found GOLD chest is set by hand; restarting must still store it and clear the flag.
        UI.player.playerFoundChest = CHEST_LEVEL.GOLD;
        UI.GAME_GIVE_CHEST = true;
        Program.Command("click UIManager.GameReviveHide");
        Program.Wait(2f);
        Program.Command("click UIManager.GameResultOnRestartClicked");
        Program.Wait(2f);
        Assert.False(UI.GAME_GIVE_CHEST);
        Assert.Equal(CHEST_LEVEL.GOLD, Assert.Single(X.i.chests).level);
    }

    [Fact]
    public void TheReviveAbilityRevivesByItself()
    {
        StartRun(0, 8);
        Program.Wait(3f);
        // Character 8's ability, used at 3 seconds, must revive the player at the spike with no
        // click: one death, still running, past 70.
        Program.Command("click UIManager.GameActivateSpecialAbility");
        Program.Wait(6f);
        Assert.Equal(1, UI.player.playerDeathCount);
        Assert.Contains("running=True", Program.Status());
        Assert.True(UI.player.playerDistanceRan > 70f);
    }

    [Fact]
    public void PauseResumesAfterTheCountdownRestartsAndQuitsToTheMenu()
    {
        StartRun();
        Program.Wait(3f);
        Program.Command("key escape");
        Program.Wait(1f);
        Assert.Contains("running=False", Program.Status());
        Program.Command("click UIManager.GameUnpauseGame");
        float paused = UI.player.playerDistanceRan;
        Program.Wait(1.5f);
        // After 1.5 seconds the countdown reads 2 and the distance has not moved, so the run stays
        // stopped during the countdown.
        Assert.Equal("2", UI.txtGameCountdown.text);
        Assert.Equal(paused, UI.player.playerDistanceRan);
        Program.Wait(2f);
        // Two seconds later the run has moved on.
        Assert.True(UI.player.playerDistanceRan > paused);
        Program.Command("click UIManager.GamePauseGame");
        Program.Wait(1f);
        Program.Command("click UIManager.GamePauseRestartGame");
        // Restart asks for confirmation first, with the GAM_SURE text.
        Assert.Equal(LocalizationManager.i.GetText(LString.GAM_SURE), UI.gamePauseQuitToMenuTxt.text);
        Program.Command("click UIManager.GamePauseSure");
        Program.Wait(2f);
        Assert.Matches("running=True score=\\d+ distance=1\\d ", Program.Status());
        Program.Command("click UIManager.GamePauseGame");
        Program.Wait(1f);
        Program.Command("click UIManager.GamePauseToMenu");
        Program.Command("click UIManager.GamePauseNotSure");
        // Not sure brings back the pause menu's bottom buttons, and the second try with Sure
        // leaves for the home screen.
        Assert.True(UI.gamePauseBottomButtons.visible);
        Program.Command("click UIManager.GamePauseToMenu");
        Program.Command("click UIManager.GamePauseSure");
        Program.Wait(2f);
        Assert.Contains("screen=home running=False", Program.Status());
    }
}
