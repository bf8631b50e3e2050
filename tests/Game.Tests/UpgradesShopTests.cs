/*
 * Checks the upgrades screen: buying with coins up to the top level, refusal when coins fall
 * short, an upgrade granted by a watched ad, and a head start spent by the next run. Each test
 * boots a fresh save through ToUpgrades, clicks through Program.Command, then checks the coins,
 * the saved levels and the effects on spawning and objectives.
 */
using UnityEngine;
using Xunit;

public class UpgradesShopTests
{
    /// <summary>Menu up with these coins (tutorial off) and the upgrades screen open.</summary>
    static void ToUpgrades(int coins)
    {
        Boot.ToMenu(Boot.NewPrefs());
        X.i.currentCoinCount = coins;
        X.i.tutorialOn = false;
        // The wait lets the screen opened by this click appear before the tests' purchase clicks.
        Program.Command("click UIManager.MenuOnBottomButtonClicked 3");
        Program.Wait(2);
    }

    [Fact]
    public void UpgradesBoughtWithCoinsUpToTheTop()
    {
        ToUpgrades(20000);
        Program.Command("click UIManager.MenuShopIdolUpgrade");
        Program.Command("click UIManager.MenuShopMagnetUpgrade");
        for (int n = 0; n < 5; n++) Program.Command("click UIManager.MenuShopCoinsUpgrade");

        // The seven purchases spend exactly the 20000 coins.
        Assert.Equal(0, X.i.currentCoinCount);
        // The string holds one level per upgrade in list order: idol, magnet, shield, coins, head
        // start.
        Assert.Equal("1,1,0,5,0", PlayerPrefs.GetString("upg_levels"));
        Assert.Equal(100, X.i.IDOL_REWARD);
        Assert.Equal("Idol gives 150 coins", UIManager.i.menuUpgradesList[0].txtUpgradeDescription.text);
        Assert.Contains(SpawningController.i.magnetSpawned, SpawningController.i.availablePowerUps);
        Assert.Equal(1, ObjectivesController.i.unlockedAbilities);
        // After five coin upgrades, that row's buy button is hidden.
        Assert.False(UIManager.i.menuUpgradesList[3].btnUpgrade.gameObject.activeSelf);
    }

    [Fact]
    public void PurchaseRefusedForWantOfCoins()
    {
        ToUpgrades(400);
        Program.Command("click UIManager.MenuShopIdolUpgrade");
        // A refused purchase leaves the coins and the level unchanged.
        Assert.Equal(400, X.i.currentCoinCount);
        Assert.Equal(0, X.i.upgrades[0].upgLevel);
    }

    [Fact]
    public void WatchedAdGivesTheUpgrade()
    {
        ToUpgrades(0);
        Program.Command("click UIManager.MenuShopShieldUpgradeAd");
        Assert.Equal("0,0,1,0,0", PlayerPrefs.GetString("upg_levels"));
        Assert.Equal(100, X.i.INVULNERABILITY_DURATION);
        Assert.Contains(SpawningController.i.invulnerabilitySpawned, SpawningController.i.availablePowerUps);
    }

    [Fact]
    public void HeadStartBoughtThenSpentByTheNextRun()
    {
        ToUpgrades(2000);
        Program.Command("click UIManager.MenuShopBuyHeadStart");
        Assert.Equal(0, X.i.currentCoinCount);
        Assert.Equal(1, X.i.upgrades[4].upgLevel);

        Program.Command("click UIManager.MenuOnPlayClicked");
        Program.Wait(3);
        // Starting the run spends the head start: its level drops back to 0 and one use is
        // counted.
        Assert.Equal(0, X.i.upgrades[4].upgLevel);
        Assert.Equal(1, ObjectivesController.i.headStartUse);
    }
}
