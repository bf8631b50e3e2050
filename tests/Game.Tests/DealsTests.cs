/*
 * Checks the deals screen: the three special gifts that open in turn, the rewarded-ad ladder and
 * the special offer. ClaimWhenDue saves an end time one hour back under "gift" + n + "_t",
 * switches the bottom bar away from the deals screen and back, then taps the gift. Saved dates are
 * read back under th-TH to check that they do not depend on the current culture.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

public class DealsTests
{
    static MenuSingleSpecialDeal Gift(int n) => UIManager.i.menuDealsSpecialGifts[n];

    /// <summary>The timers read the real clock, so a gift is made due by moving its saved end into the past.</summary>
    static void ClaimWhenDue(int n)
    {
        // The end is written with DateTime's default ToString, whose format follows the current
        // culture.
        PlayerPrefs.SetString("gift" + n + "_t", DateTime.Now.AddHours(-1).ToString());
        Program.Command("click UIManager.MenuOnBottomButtonClicked 2");
        Program.Command("click UIManager.MenuOnBottomButtonClicked 0");
        Program.Command("click MenuSingleSpecialDeal[" + n + "].TapOnSpecial");
    }

    [Fact]
    public void SpecialGiftsUnlockInTurnAreSavedAndResetWhenAllOpen()
    {
        string prefs = Boot.NewPrefs();
        Boot.ToMenu(prefs);
        Program.Command("click UIManager.MenuOnBottomButtonClicked 0");
        Program.Command("click MenuSingleSpecialDeal[0].TapOnSpecial");
        // Tapping gift 0 before it is due gives nothing and stays on the deals screen.
        Assert.StartsWith("coins=0 gems=0 screen=deals", Program.Status());

        ClaimWhenDue(0);
        // Gift 0 pays 1500 coins, and gift 1 starts its timer.
        Assert.StartsWith("coins=1500 gems=0", Program.Status());
        Assert.True(Gift(1).OPENING);
        DateTime due = Gift(1).timeFinished;

        // The next start runs under another region's dates and calendar.
        CultureInfo.CurrentCulture = new CultureInfo("th-TH");
        try { Boot.ToMenu(prefs); } finally { CultureInfo.CurrentCulture = CultureInfo.InvariantCulture; }
        // The times are compared in the sortable "s" form, to the second and independent of
        // culture, after a start under th-TH.
        Assert.Equal(due.ToString("s"), Gift(1).timeFinished.ToString("s"));
        Assert.True(Gift(0).OPEN);
        Assert.True(Gift(1).OPENING);
        Assert.True(Gift(2).LOCKED);
        ClaimWhenDue(1);
        // Gift 1 pays 10 gems.
        Assert.StartsWith("coins=1500 gems=10", Program.Status());

        ClaimWhenDue(2);
        // Gift 2 is the chest gift, so claiming it opens the chest-opening panel.
        Assert.True(UIManager.i.menuMainChestOpening.gameObject.activeSelf);
        Program.Wait(2);
        // Once all three are open the row starts over: gift 0 is timing again, gifts 1 and 2 are
        // locked, and gift 0 gets a type other than coins, gem or chest.
        Assert.True(Gift(0).OPENING);
        Assert.True(Gift(1).LOCKED && Gift(2).LOCKED);
        Assert.DoesNotContain(Gift(0).type, new[] { SPECIAL_GIFT.COINS, SPECIAL_GIFT.GEM, SPECIAL_GIFT.CHEST });
        Assert.Equal("010", PlayerPrefs.GetString("saojjdcniw0"));
    }

    [Fact]
    public void WatchedAdsGrantEachStepAndTheLadderStartsOverAfterTheFinalPrize()
    {
        string prefs = Boot.NewPrefs();
        Boot.ToMenu(prefs);
        MenuVideoRewardPanel panel = (MenuVideoRewardPanel)SceneBuilder.FindAll(typeof(MenuVideoRewardPanel))[0];
        VideoReward first = panel.currentRewards[0];
        Assert.Equal(VidReward.GEMS, first._reward);

        Program.Command("click MenuVideoRewardPanel.PlayRewardedAd");
        // Gems start at 0 on a new save, so the count equals the first reward's amount.
        Assert.Equal(first.ammount, X.i.currentGemsCount);
        Assert.True(panel.checks[0].activeSelf);

        Boot.ToMenu(prefs);
        panel = (MenuVideoRewardPanel)SceneBuilder.FindAll(typeof(MenuVideoRewardPanel))[0];
        // The one watched ad survives the restart.
        Assert.Equal(1, panel.watchedAds);
        // Five more plays make six in all, after which the count is back to 0 both in the panel
        // and under VdoRwrdsCnt.
        for (int n = 1; n < 6; n++) Program.Command("click MenuVideoRewardPanel.PlayRewardedAd");
        Assert.Equal(0, panel.watchedAds);
        Assert.Equal(0, PlayerPrefs.GetInt("VdoRwrdsCnt"));
    }

    [Fact]
    public void SpecialOfferShowsAfterTheIntroOfALaterSessionAndBuyingGrantsNothing()
    {
        string prefs = Boot.NewPrefs();
        Boot.ToMenu(prefs);
        // The offer is not shown in the first session; the second start of the same save shows it.
        Assert.False(UIManager.i.menuSpecialOfferPanel.visible);

        Boot.ToMenu(prefs);
        Assert.True(UIManager.i.menuSpecialOfferPanel.visible);
        Program.Command("click UIManager.SpecialOfferBuyClicked");
        // Buying the offer leaves coins and gems at 0.
        Assert.StartsWith("coins=0 gems=0", Program.Status());
        Program.Command("click UIManager.HideSpecialOfferPanel");
        Program.Wait(1);
        Assert.False(UIManager.i.menuSpecialOfferPanel.gameObject.activeSelf);
    }
}
