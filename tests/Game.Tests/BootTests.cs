/*
 * Boots the game twice on one new save file and checks what each start loads: a first run and a
 * returning player both reach the home menu, and an old-format save is converted on its first
 * start only. The checks read fields through X.i, UIManager.i and ObjectivesController.i, and
 * match the start of the one-line Program.Status() summary.
 */
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void FirstRunAndReturningPlayerReachTheMainMenu()
    {
        string prefs = Boot.NewPrefs();
        Boot.ToMenu(prefs);
        Assert.True(X.i.isInitialized);
        Assert.Equal(1, X.i.gameSession);
        Assert.StartsWith("coins=0 gems=0 screen=home running=False", Program.Status());
        Assert.False(UIManager.i.menuClearOverlay.activeSelf);

        // The coins are set directly, with no save call here, yet the second start of the same
        // file must read 750 and count session 2.
        X.i.currentCoinCount = 750;
        Boot.ToMenu(prefs);
        Assert.Equal(2, X.i.gameSession);
        Assert.StartsWith("coins=750 gems=0 screen=home", Program.Status());
        Assert.True(X.i.characters[1].unlocked);
    }

    [Fact]
    public void OldFormatSaveIsMigratedOnce()
    {
        string prefs = Boot.NewPrefs();
        // The path is set before the writes so the old-format keys go into the same file that
        // Boot.ToMenu then starts with.
        EngineHost.PrefsPath = prefs;
        PlayerPrefs.SetInt("stat_sess_cnt", 4);
        PlayerPrefs.SetString("AndyTexture", "1");
        PlayerPrefs.SetInt("TotalCoins", 1234);
        PlayerPrefs.SetInt("IdolUpgrade", 2);
        PlayerPrefs.SetInt("HeadStartAvailable", 3);
        PlayerPrefs.SetFloat("BestDistance", 812f);
        PlayerPrefs.SetInt("MultiplierNEW", 3);
        PlayerPrefs.SetFloat("Objective2", 1f);

        Boot.ToMenu(prefs);
        Assert.Equal(1234, X.i.currentCoinCount);
        // IdolUpgrade 2 becomes level 2 of upgrade 0, while HeadStartAvailable 3 is expected to
        // give upgrade 4 only level 1.
        Assert.Equal(2, X.i.upgrades[0].upgLevel);
        Assert.Equal(1, X.i.upgrades[4].upgLevel);
        Assert.Equal(812f, X.i.statBestDistance);
        // The old texture key must be gone after the conversion.
        Assert.False(PlayerPrefs.HasKey("AndyTexture"));
        Assert.Equal(3, ObjectivesController.i.currentMultiplier);
        // Objective2 is expected at index 1 of the current objectives.
        Assert.Equal(1f, ObjectivesController.i.currentObjectives[1].current);

        // The second start must keep the 10 set here, not go back to the 1234 from the old keys.
        X.i.currentCoinCount = 10;
        Boot.ToMenu(prefs);
        Assert.Equal(10, X.i.currentCoinCount);
    }
}
