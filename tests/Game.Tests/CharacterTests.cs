/*
 * Drives the characters screen by named clicks and checks the info panel, unlocking, upgrading,
 * selecting and the refund for removed characters. Each test boots a new save through OpenBruno,
 * which writes coins, gems and Bruno's card count, unlock flag and level into the fields after the
 * boot and before the screen opens. Costs are read from the coins left over and from the array
 * saved under "char_5".
 */
using UnityEngine;
using Xunit;

public class CharacterTests
{
    /// <summary>Boots a fresh save with these coins, gems and Bruno's (id 5, card 2) progress, and opens his info panel.</summary>
    static SingleCharacter OpenBruno(int coins, int gems, int cards, bool unlocked = false, int level = 0)
    {
        Boot.ToMenu(Boot.NewPrefs());
        SingleCharacter c = X.i.characters[5];
        X.i.currentCoinCount = coins;
        X.i.currentGemsCount = gems;
        c.currCards = cards; c.unlocked = unlocked; c.upgLevel = level;
        Program.Command("click UIManager.MenuOnBottomButtonClicked 4");
        Program.Command("click MenuSingleCharacter[2].OpenCharacterInfo");
        Program.Wait(2f);
        return c;
    }

    [Fact]
    public void ScreenShowsCardsAndInfoPanel()
    {
        OpenBruno(0, 0, 3);
        UIManager ui = UIManager.i;
        Assert.Equal(14, ui.menuShopCharacters.Count);
        // The card text is collected over needed: 3 of the 10 cards needed to unlock.
        Assert.Equal("3/10", ui.menuShopCharacters[2].txtCollectedCards.text);
        Assert.True(ui.menuShopCharacters[2].sprCharLocked.activeSelf);
        Assert.Equal("Bruno", ui.txtMenuCharInfoName.text);
        Assert.Equal("3/10", ui.txtMenuCharProgrCards.text);
        // The price is matched at its end only, so text before the 1000 does not fail it.
        Assert.EndsWith("1000", ui.txtMenuCharUnlockPrice.text);
        Program.Command("click UIManager.MenuCharHideInfo");
        Program.Wait(1f);
        Assert.False(ui.menuCharInfoPanel.visible);

        // A second card tapped while the first one is still opening: only the second stays open.
        Program.Command("click MenuSingleCharacter[2].OnCharacterClicked");
        Program.Wait(0.02f);
        Program.Command("click MenuSingleCharacter[3].OnCharacterClicked");
        Program.Wait(1f);
        // Card 2 is back at its resting scale 0.92 with its unlock button hidden, while card 3
        // stands at full scale 1; both are compared to 3 decimal places.
        Assert.Equal(0.92f, ui.menuShopCharacters[2].tr.localScale.x, 3);
        Assert.False(ui.menuShopCharacters[2].btnUnlock.gameObject.activeSelf);
        Assert.Equal(1f, ui.menuShopCharacters[3].tr.localScale.x, 3);
    }

    [Fact]
    public void UnlockTakesCoinsAndCardsAndIsSaved()
    {
        OpenBruno(5000, 0, 35);
        Assert.True(UIManager.i.btnMenuCharUnlock.interactable);
        int outfits = PlayerPrefs.GetInt("OutfitsUnlocked");
        Program.Command("click UIManager.MenuCharUnlockCharacter");
        // The unlock costs 1000 coins: 5000 → 4000.
        Assert.Equal(4000, X.i.currentCoinCount);
        Assert.Equal(outfits + 1, PlayerPrefs.GetInt("OutfitsUnlocked"));
        // The saved array after the unlock is {1, 1, 25}, where 25 is the 35 cards less the 10
        // needed.
        Assert.Equal(new[] { 1, 1, 25 }, PlayerPrefsX.GetIntArray("char_5"));
        Assert.False(UIManager.i.menuShopCharacters[2].sprCharLocked.activeSelf);
    }

    [Fact]
    public void UnlockRefusedForWantOfCards()
    {
        SingleCharacter c = OpenBruno(5000, 0, 4);
        Assert.False(UIManager.i.btnMenuCharUnlock.interactable);
        // The blocked button has its own click handler, which shows the popup; 6 is the 10 cards
        // needed less the 4 held.
        Program.Command("click UIManager.MenuCharUnlockBlocked");
        Assert.True(UIManager.i.menuNotEnoughPanel.isVisible);
        Assert.Equal("Collect 6 more cards", UIManager.i.menuNotEnoughPanel.txtInfo.text);
        Assert.Equal(5000, X.i.currentCoinCount);
        Assert.False(c.unlocked);
    }

    [Fact]
    public void UpgradeShortOfGemsShowsPopupAndTakesNothing()
    {
        // Coins and cards are set high, and the popup title confirms that gems are what is
        // missing.
        SingleCharacter c = OpenBruno(9000, 4, 60, true, 2);
        Assert.False(UIManager.i.btnMenuCharUpgrade.interactable);
        Program.Command("click UIManager.MenuCharUpgradeBlocked");
        Assert.Equal("Not enough gems", UIManager.i.menuNotEnoughPanel.txtTitle.text);
        Assert.Equal(4, X.i.currentGemsCount);
        Assert.Equal(2, c.upgLevel);
    }

    [Fact]
    public void UpgradeTakesCoinsAndCardsUpToTheTopLevel()
    {
        SingleCharacter c = OpenBruno(3000, 0, 25, true, 1);
        Assert.True(UIManager.i.btnMenuCharUpgrade.interactable);
        Program.Command("click UIManager.MenuCharUpgradeCharacter");
        // The upgrade from level 1 takes 2500 coins (3000 → 500) and 20 cards (25 → 5), and is
        // saved as {1, 2, 5}.
        Assert.Equal(500, X.i.currentCoinCount);
        Assert.Equal(new[] { 1, 2, 5 }, PlayerPrefsX.GetIntArray("char_5"));

        // The top level offers no further (free) upgrade.
        c.upgLevel = 5;
        Program.Command("click MenuSingleCharacter[2].OpenCharacterInfo");
        Program.Wait(2f);
        Assert.False(UIManager.i.btnMenuCharUpgrade.gameObject.activeSelf);
    }

    [Fact]
    public void SelectIsSavedAndGivesTheAbility()
    {
        OpenBruno(0, 0, 0, true, 2);
        Program.Command("click MenuSingleCharacter[2].OnSelectCharacterClicked");
        // Selecting saves id 5 under set_char and switches the ability to invulnerability with a
        // duration of 125.
        Assert.Equal(5, PlayerPrefs.GetInt("set_char"));
        Assert.Equal(PLAYER_ABIL.INVULNERABILITY, X.i.PLAYER_ABILITY);
        Assert.Equal(125, X.i.CHAR_INVULNERABILITY_DURATION);
    }

    [Fact]
    public void RemovedCharactersAreRefundedOnceAndTheRefundIsKept()
    {
        string prefs = Boot.NewPrefs();
        EngineHost.PrefsPath = prefs;
        PlayerPrefs.SetInt("stat_sess_cnt", 3);
        PlayerPrefsX.SetIntArray("char_0", new[] { 1, 2, 5 });
        PlayerPrefsX.SetIntArray("char_1", new[] { 0, 0, 0 });
        Boot.ToMenu(prefs);
        Assert.True(UIManager.i.menuCharPanel.visible);
        // The first start shows a refund of +4909 coins. After collecting it and starting again
        // there must be no panel and exactly 4909 coins and 28 gems, so the refund is paid once
        // and kept.
        Assert.Equal("+4909", UIManager.i.txtMenuRefundCoins.text);
        Program.Command("click UIManager.CharsRemovedCollectAll");

        Boot.ToMenu(prefs);
        Assert.False(UIManager.i.menuCharPanel.visible);
        Assert.Equal(4909, X.i.currentCoinCount);
        Assert.Equal(28, X.i.currentGemsCount);
        Assert.True(X.i.characters[1].unlocked);
    }
}
