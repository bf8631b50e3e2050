/*
 * Covers the chest slots: timed unlocking one chest at a time, paying gems to open at once, chests
 * from a run, the tutorial and a deal, the opening panel that credits the rewards, and artifacts
 * shuffled into chests and sold. Slot reads the main menu's chest slot n, and TapOpeningThrough
 * taps the opening panel until it closes. Most tests boot again on the same save file afterwards,
 * so each check after a restart shows what was saved rather than what is held in memory.
 * Clock-based timers are made due by editing the saved start time instead of waiting.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class ChestsTests
{
    static MenuSingleChest Slot(int n) => UIManager.i.menuMainSingleChest[n];

    /// <summary>Taps the opening panel until it closes: open, one tap per card, close.</summary>
    static void TapOpeningThrough()
    {
        // At most seven taps, one second apart. The loop stops as soon as the panel closes, and
        // the assert fails if seven are not enough.
        for (int n = 0; n < 7 && UIManager.i.menuMainChestOpening.gameObject.activeSelf; n++)
        {
            Program.Command("click MenuChestOpening.Tap");
            Program.Wait(1);
        }
        Assert.False(UIManager.i.menuMainChestOpening.gameObject.activeSelf);
    }

    [Fact]
    public void TimedUnlockOneAtATimeThenOpeningCreditsTheCardsAndSaves()
    {
        string prefs = Boot.NewPrefs();
        Boot.ToMenu(prefs);
        Program.Command("click UIManager.MenuMainGenerateFreeChest");
        Program.Command("click UIManager.MenuMainGenerateFreeChest");
        Program.Command("click UIManager.MenuMainOnChestClicked 0");
        Program.Wait(1);
        Program.Command("click MenuChestPopup.OnUnlockClicked");
        Program.Wait(1);
        Assert.True(Slot(0).counting);
        Program.Command("click UIManager.MenuMainOnChestClicked 1");
        // Slot 0 is already counting, so the popup for slot 1 has its unlock button disabled.
        Assert.False(UIManager.i.menuMainChestPopup.btnUnlock.interactable);
        Program.Command("click UIManager.MenuOnOverlayClicked");

        // The timer reads the real clock: the saved start is moved back by the chest's whole time.
        SingleChest chest = Slot(0).chest;
        chest.timeStarted -= chest.timeToUnlock;
        X.i.SaveChests();
        // Its time is saved as an earlier build did, in the device's own culture, on a day that reads as a month too.
        CultureInfo thai = new CultureInfo("th-TH");
        DateTime started = new DateTime(2026, 12, 5, 10, 0, 0);
        // The key is the chest's ID plus "_3", and the pair holds the start as th-TH text, whose
        // default calendar counts Buddhist-era years, followed by the unlock time.
        PlayerPrefsX.SetStringArray(chest.chestID + "_3", new[] { started.ToString(thai), chest.timeToUnlock.ToString() });
        // The next start runs under another region's dates and calendar.
        CultureInfo.CurrentCulture = thai;
        // The culture is restored in finally, so a failed boot cannot leave th-TH set for later
        // tests.
        try { Boot.ToMenu(prefs); } finally { CultureInfo.CurrentCulture = CultureInfo.InvariantCulture; }
        chest = Slot(0).chest;
        // An exact match means the start was read back in the culture it was written in, with day
        // 5 and month 12 kept apart and the year converted back.
        Assert.Equal(started, chest.timeStarted);
        Assert.True(chest.isUnlocked);
        // Slot 1's chest was never started, so it still has time left and is not unlocking.
        Assert.True(Slot(1).chest.timeToUnlock.TotalHours > 0 && !Slot(1).chest.isUnlocking);

        int coins = X.i.currentCoinCount, gems = X.i.currentGemsCount;
        Card runner = chest.cards.FirstOrDefault(c => c.type == CARD_TYPE.RUNNER);
        // The expected runner cards are the character's current cards plus every runner stack in
        // the chest with the first runner's ID; by the next test, the stacks in one chest have
        // distinct IDs.
        int runnerCards = runner == null ? 0 : X.i.characters[runner.cardID].currCards + chest.cards.Where(c => c.type == CARD_TYPE.RUNNER && c.cardID == runner.cardID).Sum(c => c.cardAmmount);
        // On a new save these pieces should be the only artifacts collected, which the sum over
        // X.i.artifacts checks after the restart.
        int pieces = chest.cards.Where(c => c.type == CARD_TYPE.ARTIFACT).Sum(c => c.cardAmmount);
        Program.Command("click UIManager.MenuMainOnChestClicked 0");
        Program.Wait(1);
        TapOpeningThrough();
        Assert.Null(Slot(0).chest);

        Boot.ToMenu(prefs);
        // After the restart, coins and gems have grown by exactly the chest's amounts, and only
        // slot 1's chest remains.
        Assert.Equal(coins + chest.coinAmm, X.i.currentCoinCount);
        Assert.Equal(gems + chest.gemsAmm, X.i.currentGemsCount);
        if (runner != null) Assert.Equal(runnerCards, X.i.characters[runner.cardID].currCards);
        Assert.Equal(pieces, X.i.artifacts.Sum(a => a.collected));
        Assert.Single(X.i.chests);
        Assert.Null(Slot(0).chest);
    }

    /// <summary>With the seeded Random, 300 rolls of each tier pick the first stack's runner again.</summary>
    [Fact]
    public void RunnerStacksOfOneChestAreDifferentCharacters()
    {
        Boot.ToMenu(Boot.NewPrefs());
        for (int n = 0; n < 300; n++)
            foreach (CHEST_LEVEL level in new[] { CHEST_LEVEL.SILVER, CHEST_LEVEL.GOLD })
            {
                // Each chest is built directly, outside any slot, and only its RUNNER card IDs are
                // compared for duplicates.
                var runners = new SingleChest(level).cards.Where(c => c.type == CARD_TYPE.RUNNER).Select(c => c.cardID).ToList();
                Assert.Equal(runners.Distinct().Count(), runners.Count);
            }
    }

    [Fact]
    public void OpenNowIsRefusedWithoutGemsAndPaidWithThem()
    {
        string prefs = Boot.NewPrefs();
        Boot.ToMenu(prefs);
        Program.Command("click UIManager.MenuMainGenerateFreeChest");
        Program.Command("click UIManager.MenuMainOnChestClicked 0");
        int price = Slot(0).currPriceInDiamonds;
        Assert.Equal(price.ToString(), UIManager.i.menuMainChestPopup.txtPrice.text);
        // A new save has 0 gems, so this first Open Now is refused and the chest stays locked.
        Program.Command("click MenuChestPopup.OnOpenNowClicked");
        Assert.True(UIManager.i.menuNotEnoughPanel.gameObject.activeSelf);
        Assert.False(Slot(0).chest.isUnlocked);

        // With three gems over the price, the restart must leave exactly 3, so the price alone was
        // taken and saved.
        X.i.currentGemsCount = price + 3;
        Program.Command("click MenuChestPopup.OnOpenNowClicked");
        Program.Wait(1);
        Assert.False(UIManager.i.menuMainChestPopup.gameObject.activeSelf);
        Boot.ToMenu(prefs);
        Assert.Equal(3, X.i.currentGemsCount);
        Assert.True(Slot(0).chest.isUnlocked);
    }

    [Fact]
    public void ChestFromARunAndTheTutorialChestLandInFreeSlots()
    {
        string prefs = Boot.NewPrefs();
        Boot.ToMenu(prefs);
        UIManager.i.GAME_GIVE_CHEST = true;
        // With the flag set, returning to the menu with SILVER must put a silver chest in slot 0
        // and clear the flag.
        Program.Command("click UIManager.GameResultToMenu SILVER");
        Program.Wait(2);
        Assert.Equal(CHEST_LEVEL.SILVER, Slot(0).chest.level);
        Assert.False(UIManager.i.GAME_GIVE_CHEST);

        // With the first-run tutorial flags set, the BRONZE result still yields a GOLD chest with
        // 2876 coins in slot 1, beside the silver one.
        X.i.tutorialOn = X.i.TUTORIAL_GAME_1 = X.i.TUTORIAL_GAME_2 = true;
        X.i.tutorialAbsolved = false;
        UIManager.i.GAME_GIVE_CHEST = true;
        Program.Command("click UIManager.GameResultToMenu BRONZE");
        Program.Wait(2);
        Assert.True(X.i.TUTORIAL_MENU_1);
        Boot.ToMenu(prefs);
        Assert.Equal(CHEST_LEVEL.GOLD, Slot(1).chest.level);
        Assert.Equal(2876, Slot(1).chest.coinAmm);
        Assert.Equal(2, X.i.chests.Count);
    }

    [Fact]
    public void ChestFromADealOpensDirectlyAndIsCredited()
    {
        string prefs = Boot.NewPrefs();
        Boot.ToMenu(prefs);
        MenuSingleSpecialDeal gift = UIManager.i.menuDealsSpecialGifts[2];
        Assert.Equal(SPECIAL_GIFT.CHEST, gift.type);
        // Setting IS_FINISHED by hand skips waiting for the gift's timer.
        gift.IS_FINISHED = true;
        gift.TapOnSpecial();
        Assert.True(UIManager.i.menuMainChestOpening.gameObject.activeSelf);
        Program.Wait(1);
        TapOpeningThrough();
        Assert.True(X.i.currentCoinCount >= 850);
        // A deal's chest opens at once and is stored in no slot, so X.i.chests stays empty; only a
        // floor of 850 coins is checked.
        Assert.Empty(X.i.chests);
    }

    [Fact]
    public void FirstRunShufflesEveryArtifactOnceIntoTheSavedChestOrder()
    {
        string prefs = Boot.NewPrefs();
        Boot.ToMenu(prefs);
        var order = X.i.possibleArtifacts.ToList();
        // Sorted, the order must be 0 to 10: all 11 artifacts, each exactly once.
        Assert.Equal(Enumerable.Range(0, 11), order.OrderBy(a => a));

        Boot.ToMenu(prefs);
        // The second start must load the same order rather than shuffle again.
        Assert.Equal(order, X.i.possibleArtifacts);
    }

    [Fact]
    public void CompleteArtifactIsShownAndSoldForItsGems()
    {
        string prefs = Boot.NewPrefs();
        EngineHost.PrefsPath = prefs;
        PlayerPrefsX.SetIntArray("artifacts_Orig", new[] { 2, 14 });
        PlayerPrefsX.SetIntArray("artifacts_Chest", new[] { 2, 14 });
        Boot.ToMenu(prefs);
        Program.Command("click UIManager.MenuOnBottomButtonClicked 1");
        Program.Wait(4);
        // The artifacts screen is bottom button 1. The pre-written save must show artifact 0
        // complete at 14/14 with selling allowed.
        Assert.Equal("14/14", UIManager.i.menuArtifactsList[0].txtArtifactProgress.text);
        Assert.True(UIManager.i.menuArtifactsList[0].btnSell.interactable);
        Program.Command("click MenuSingleArtifact[0].SellThisArtifact");

        Boot.ToMenu(prefs);
        // Selling gives 7 gems on a new save and empties both artifact lists, as read after a
        // restart.
        Assert.Equal(7, X.i.currentGemsCount);
        Assert.Empty(X.i.artifacts);
        Assert.Empty(X.i.artifactsInChests);
    }
}
