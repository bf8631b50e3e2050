/*
 * Drives the older front end's scene through UIController commands, covering panels, sliders, the
 * store, the daily reward, rate and promo, a full run and saving. Start writes a new save with the
 * given coins and the tutorial off, then Restart launches the old scene on it with seed 1 and
 * waits a second for it to settle. Tests that check persistence quit and call Restart on the same
 * prefs path, then compare the values loaded on the new start. UI reaches the UIController
 * singleton that holds the labels, bars and animator the assertions read.
 */
using LocalNotifications;
using UnityEngine;
using Xunit;

/// <summary>The older front end's scene (`--scene old`), driven as the player would.</summary>
public class OldSceneTests
{
    static UIController UI => UIController.Instance;

    /// <summary>A new save with these coins, past the tutorial.</summary>
    static string Start(int coins)
    {
        // The prefs path is set before writing, so the coins and the tutorial flag land in the
        // store that Restart then loads.
        string prefs = Boot.NewPrefs();
        EngineHost.PrefsPath = prefs;
        PlayerPrefs.SetInt("TotalCoins", coins);
        PlayerPrefs.SetInt("Tutorial", 0);
        Restart(prefs);
        return prefs;
    }

    static void Restart(string prefs)
    {
        // Seed 1 keeps the scene the same on every start, so later reloads see the same layout.
        Program.Start("old", prefs, 1);
        Program.Wait(1f);
    }

    [Fact]
    public void PanelsOpenOverTheMenuAndSlideOut()
    {
        Start(0);
        Program.Command("click UIController.CloseCrossPromo");
        Program.Wait(1f);
        Assert.False(UI.crossPromoWindow.activeSelf);
        // The coin bar builds a pool of exactly 100 coins at start.
        Assert.Equal(100, CoinBarController.Instance.poolOfCoins.Length);
        foreach (string panel in new[] { "Options", "Achievements", "Stats", "Informations", "About" })
        {
            // Each panel's On command switches the status to that panel's name in lower case
            // followed by "Menu ", and the trailing space keeps one name from matching the start
            // of another.
            Program.Command("click UIController." + panel + "On");
            Assert.Contains("screen=" + panel.ToLower() + "Menu ", Program.Status());
            // The trigger is cleared first, so MenuOut reading true afterwards can only come from
            // the Off command.
            UI._uiAnimator.ResetTrigger("MenuOut");
            Program.Command("click UIController." + panel + "Off");
            Assert.True(UI._uiAnimator.GetBool("MenuOut"));
        }
        Assert.Equal("Multiplier x1", UI.multiplierInStats.text);
    }

    [Fact]
    public void SlidersFollowTheDragAndKeepTheVolume()
    {
        string prefs = Start(0);
        // Dragging slider 0 left drives the music to 0, and dragging slider 1 right drives the
        // sounds to about 0.999, compared to three decimals.
        Program.Command("click SliderScript[0].SliderDown");
        Program.Command("swipe left");
        Program.Command("click SliderScript[0].SliderUp");
        Program.Command("click SliderScript[1].SliderDown");
        Program.Command("swipe right");
        Program.Command("click SliderScript[1].SliderUp");
        Program.Wait(0.1f);
        Assert.Equal(0f, AudioControllerScript.Instance.mainMusicsource.volume, 3);
        Assert.Equal(0.999f, AudioControllerScript.Instance.soundssource.volume, 3);
        // Quitting stores the volumes, and the reloaded sliders must report the same ranges.
        Program.Command("app quit");
        Restart(prefs);
        Assert.Equal(0f, AudioControllerScript.Instance.musicVolume.range, 3);
        Assert.Equal(0.999f, AudioControllerScript.Instance.soundVolume.range, 3);
    }

    [Fact]
    public void StoreSellsUpgradesOutfitsCharacterAndWeatherAndRefusesShortCoins()
    {
        Start(40000);
        foreach (string buy in new[] { "StoreOn", "UpgradeIdol", "UpgradeMagnet", "UpgradeInvulnerability", "UpgradeCoins", "BuyHeadstart", "BuyRessurection",
            "SkinsMenu", "NextSkin", "BuySkin", "NextAsset", "BuyAsset", "SelectManCharater", "WeatherMenu", "SelectNightWeather" })
            Program.Command("click UIController." + buy);
        // The subtracted prices come to 30550, so 40000 coins end at 9450.
        Assert.Equal(40000 - 250 - 350 - 450 - 500 - 5000 - 1500 - 7500 - 5000 - 10000, UI.totalCoins);
        Assert.Equal("1000", UI.idolUpgradeCost.text);
        Assert.Equal(200, GameController.DISTANCE_WITH_MAGNET_STARTER);
        Assert.Equal(150, GameController.DISTANCE_WITH_INVULNERABILITY_STARTER);
        Assert.True(GameController.HEADSTART_AVAILABLE && UI.ressurecionBoughtIcon.activeSelf);
        Assert.False(UI.skinsBar.activeSelf || UI.assetsBar.activeSelf);
        Assert.Equal(PLAYER_ABIL.GOLDEN_COINS, GameController.PLAYER_ABILITY);
        Assert.True(UI.manSelected.activeSelf && UI.nightWeaterActivated.activeSelf);

        // Night weather has already taken most of the coins, so rainy is refused, the 9450 stays,
        // and its cost flashes red until the next second turns it white again.
        Program.Command("click UIController.SelectRainyWeather");
        Assert.Equal(9450, UI.totalCoins);
        Assert.Equal(Color.red, UI.rainyCost.GetComponentInChildren<TMPro.TextMeshPro>().color);
        Program.Wait(1f);
        Assert.Equal(Color.white, UI.rainyCost.GetComponentInChildren<TMPro.TextMeshPro>().color);
    }

    [Fact]
    public void DailyRewardRateUsCrossPromoAndQuit()
    {
        string prefs = Start(0);
        // Clearing every notification first lets the single entry checked below come only from the
        // daily reward.
        NotificationCenter.CancelAll();
        Program.Command("click UIController.InstallButtonCrossPromo");
        Program.Wait(1f);
        Assert.False(UI.crossPromoWindow.activeSelf || UI.canShowCrossPromo);
        Program.Command("click UIController.DailyIn");
        // A second DailyOut pays nothing more, so the coins stay at 500.
        Program.Command("click UIController.DailyOut");
        Program.Command("click UIController.DailyOut");
        Assert.Equal(500, UI.totalCoins);
        Assert.Single(NotificationCenter.scheduled);
        Assert.Equal("Daily bonus", NotificationCenter.scheduled[0].title);
        Program.Command("click UIController.OpenRateUs");
        Program.Command("click UIController.OpenGPlay");
        Assert.Equal(1, PlayerPrefs.GetInt("WasRated"));
        bool quit = false;
        System.Action onQuit = () => quit = true;
        EngineHost.QuitRequested += onQuit;
        // QuitGame must raise QuitRequested, and the handler is removed before the assertion so it
        // doesn't outlive this test.
        Program.Command("click UIController.QuitGame");
        EngineHost.QuitRequested -= onQuit;
        Assert.True(quit);
        Restart(prefs);
        // The daily reward's 500 coins are still there after a restart.
        Assert.Equal(500, UI.totalCoins);
    }

    [Fact]
    public void PlayPauseTheApeKillsReviveRefusedResultsBackToMenuAndStatsKept()
    {
        string prefs = Start(1000);
        // The first pack's third goal, play three games, one game short.
        for (int n = 0; n < 3; n++) PlayerPrefs.SetInt("Objective" + (n + 1) + "Type", n);
        PlayerPrefs.SetFloat("Objective3", 2);
        // Owning asset 1 is set before the restart so the new start loads it.
        PlayerPrefs.SetInt("AndyAsset", 1);
        Restart(prefs);
        Program.Command("click UIController.CloseCrossPromo");
        Program.Wait(1f);
        // A disabled collider must be switched back on when the game starts.
        UI.playerController.collidersInChildren[0].enabled = false;
        Program.Command("click UIController.PlayGame");
        Assert.True(UI.playerController.collidersInChildren[0].enabled);
        // Starting the game counts as the third game, so the third objective is completed at once.
        Assert.True(ObjectivesController.i.currentObjectives[2].isCompleted);
        Program.Wait(1f);
        Assert.False(UI.cameraMovementScript.animator.enabled);
        // Eleven single steps fill the coin bar and send the idol toward the player, and it is
        // gone again a second later.
        for (int n = 0; n < 11; n++) Program.Command("click CoinBarController.IncreaseCoinBar 1");
        Assert.True(CoinBarController.Instance.idolForMovingFromBarToPlayer.activeSelf);
        Program.Wait(1f);
        Assert.False(CoinBarController.Instance.idolForMovingFromBarToPlayer.activeSelf);

        Program.Command("click UIController.PauseMenuIn");
        // Pausing stops time, and resuming brings it back to 1 only after a countdown shorter than
        // the 3.5 seconds waited.
        Assert.Equal(0f, Time.timeScale);
        Program.Command("click UIController.PauseMenuOut");
        Program.Wait(3.5f);
        Assert.Equal(1f, Time.timeScale);
        Program.Command("click UIController.PauseMenuIn");
        Program.Command("click UIController.AreYouSureInNewGame");
        Program.Command("click UIController.YesIAmSure");
        Assert.Contains("player=TRIPPED", Program.Status());
        // The jump clip's end event lands the jump.
        Program.Command("click PlayerController_1.SwipeManager UP");
        // The swipe starts a jump, and the clip's end event is invoked directly to return the
        // player state to NONE.
        Program.Command("click PlayerController_1.JumpEndedEvent");
        Assert.Equal(PLAYER_STATE.NONE, UI.playerController.playerState);
        UI.distanceRun = 100; // this front end counts no distance itself

        Program.Command("click PlayerController_1.SwipeManager LEFT");
        // Two turns with no corner leave the player dead, and the revive screen then shows the
        // coins still at 1000.
        Program.Command("click PlayerController_1.SwipeManager RIGHT");
        Program.Wait(2f);
        Assert.StartsWith("coins=1000 screen=reviveScreen player=DEAD", Program.Status());
        // A 1500-coin revive is more than the 1000 coins held, so the purchase is refused and the
        // coin count turns red.
        Assert.Equal("1500", UI.reviveCostText.text);
        Program.Command("click UIController.RevivePlayerCoins");
        Assert.Equal(Color.red, UI.totalCoinsInRevive.color);
        Program.Command("click UIController.ReviveScreenOff");
        // Declining the revive leads to the score screen within five seconds, showing the 100 m
        // set by hand.
        Program.Wait(5f);
        Assert.StartsWith("coins=1000 screen=scoreMenu", Program.Status());
        Assert.Equal("100 m", UI.distanceInScore.text);
        Assert.Equal("110", UI.scoreInScore.text);
        Assert.Equal(2, PlayerPrefs.GetInt("numberOfGames"));

        // Leaving the score menu and returning to the main menu sets the player to IDLE and hands
        // the camera back to its animator.
        Program.Command("click UIController.ScoreMenuOut");
        Program.Command("click UIController.ReturnToMainMenu");
        Program.Wait(1f);
        Assert.Contains("player=IDLE", Program.Status());
        Assert.True(UI.cameraMovementScript.animator.enabled && UI._uiAnimator.GetBool("MainMenuIn"));

        Restart(prefs);
        Program.Command("click UIController.StatsOn");
        // The restart reads the stored game count and the third objective's completed flag.
        Assert.Equal("2", UI.totalGamesInStats.text);
        Assert.Equal(1, PlayerPrefs.GetInt("Objective3Completed"));
    }

    [Fact]
    public void FireDuringTheTripRecoveryLeavesThePlayerBurned()
    {
        Start(0);
        Program.Command("click UIController.CloseCrossPromo");
        Program.Wait(1f);
        Program.Command("click UIController.PlayGame");
        Program.Wait(1f);
        Program.Command("click UIController.PauseMenuIn");
        Program.Command("click UIController.AreYouSureInNewGame");
        Program.Command("click UIController.YesIAmSure");
        // Burning the player while the trip is still playing out must end in BURNED within five
        // seconds, not in the trip's own outcome.
        Program.Command("click PlayerController_1.PlayerBurn");
        Program.Wait(5f);
        Assert.Contains("player=BURNED", Program.Status());
    }

    [Fact]
    public void ProgressIsSavedAndLoadedOnTheNextStart()
    {
        // Buys several items, quits so they are saved, and checks that a restart loads every
        // purchase.
        string prefs = Start(31500);
        foreach (string buy in new[] { "StoreOn", "UpgradeMagnet", "BuyRessurection", "NextSkin", "BuySkin", "NextAsset", "BuyAsset", "SelectManCharater", "SelectNightWeather", "StoreOff" })
            Program.Command("click UIController." + buy);
        Program.Command("app quit");

        Restart(prefs);
        // The expression comes to 7150, which is 31500 less the 24350 spent.
        Assert.Equal(30000 - 350 - 7500 - 5000 - 10000, UI.totalCoins);
        Assert.Equal(1, UI.CurrentAndyAsset);
        Assert.Equal(PLAYER_ABIL.GOLDEN_COINS, GameController.PLAYER_ABILITY);
        Assert.Equal(0, GameController.CURRENT_PLAYER);
        Assert.True(UI.nightWeaterActivated.activeSelf && UI.manSelected.activeSelf);
        Assert.Equal(200, GameController.DISTANCE_WITH_MAGNET_STARTER);
        Assert.True(UI.ressurecionBoughtIcon.activeSelf);
    }
}
