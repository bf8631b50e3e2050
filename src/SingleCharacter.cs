using System;
using UnityEngine;

/// <summary>
/// One runner, filled in the Inspector: prices by level, the ability values by level, and the
/// progress (cards, unlocked, level) that Load and Save keep in PlayerPrefs.
/// </summary>
[Serializable]
public class SingleCharacter
{
    /// <summary>
    /// Equals the character's index in X.characters.
    /// </summary>
    public int ID;
    public string name;
    public PLAYER_ABIL mainAbil;

    /// <summary>
    /// Entry L is what level L costs to leave: L = 0 unlocks, L = 1 to 4 upgrade. Past the last
    /// entry (the top level) nothing is required.
    /// </summary>
    [Header("Prices by level")]
    public int[] unlockPriceCard;
    public int[] unlockPriceGold;
    public int[] unlockPriceGems;

    /// <summary>
    /// Entry L - 1 holds the value at level L; a locked character shows level 1, and an empty array
    /// reads as 0. Costs are coins that fill the meter; durations are metres.
    /// </summary>
    [Header("Ability by level")]
    public int[] abilityCost;
    public int[] coinsBonus;
    public int[] scoreBonus;
    public int[] luckBonus;
    public int[] idolReward;
    public int[] magnetDuration;
    public int[] magnetCoinBonus;
    public int[] invulnerabilityDuration;
    public int[] goldenCoinsDuration;
    public int[] reviveDuration;

    [Header("Progress")]
    public int currCards;
    public bool unlocked;
    public int upgLevel;

    public int RequiredCards { get { return Price(unlockPriceCard); } }
    public int RequiredCoins { get { return Price(unlockPriceGold); } }
    public int RequiredGems { get { return Price(unlockPriceGems); } }

    /// <summary>
    /// Enough cards for the next unlock or upgrade.
    /// </summary>
    public bool ReadyToUpgrade { get { return currCards >= RequiredCards; } }

    int Price(int[] prices)
    {
        return prices != null && upgLevel < prices.Length ? prices[upgLevel] : 0;
    }

    static int Value(int[] values, int level)
    {
        if (values == null || values.Length == 0) return 0;
        return values[Mathf.Clamp(level - 1, 0, values.Length - 1)];
    }

    /// <summary>
    /// In the order X.RefreshCharacterPowerUps reads: ability, ability cost, coin, score and luck
    /// bonuses, idol reward, magnet duration and coin bonus, invulnerability, golden coins and
    /// revive durations.
    /// </summary>
    public int[] GetPlayerBonuses()
    {
        return new int[]
        {
            (int)mainAbil,
            Value(abilityCost, upgLevel),
            Value(coinsBonus, upgLevel),
            Value(scoreBonus, upgLevel),
            Value(luckBonus, upgLevel),
            Value(idolReward, upgLevel),
            Value(magnetDuration, upgLevel),
            Value(magnetCoinBonus, upgLevel),
            Value(invulnerabilityDuration, upgLevel),
            Value(goldenCoinsDuration, upgLevel),
            Value(reviveDuration, upgLevel)
        };
    }

    /// <summary>
    /// The main ability's value at a level: coins for the idol, metres for the others.
    /// </summary>
    int AbilityValue(int level)
    {
        switch (mainAbil)
        {
            case PLAYER_ABIL.IDOL: return Value(idolReward, level);
            case PLAYER_ABIL.MAGNET: return Value(magnetDuration, level);
            case PLAYER_ABIL.INVULNERABILITY: return Value(invulnerabilityDuration, level);
            case PLAYER_ABIL.GOLDEN_COINS: return Value(goldenCoinsDuration, level);
            case PLAYER_ABIL.REVIVE: return Value(reviveDuration, level);
        }
        return 0;
    }

    /// <summary>
    /// The ability's name.
    /// </summary>
    public string GetShortAbilityText()
    {
        switch (mainAbil)
        {
            case PLAYER_ABIL.IDOL: return LocalizationManager.i.GetText(LString.CHR_IDOL);
            case PLAYER_ABIL.MAGNET: return LocalizationManager.i.GetText(LString.CHR_MAGNET);
            case PLAYER_ABIL.INVULNERABILITY: return LocalizationManager.i.GetText(LString.CHR_SHIELD);
            case PLAYER_ABIL.GOLDEN_COINS: return LocalizationManager.i.GetText(LString.CHR_COINS);
            case PLAYER_ABIL.REVIVE: return LocalizationManager.i.GetText(LString.CHR_REVIVE_SHORT);
        }
        return "";
    }

    /// <summary>
    /// One line per score, coin and luck bonus above 0 at the current level; empty when there is
    /// none.
    /// </summary>
    public string GetSpecialAbilityText()
    {
        string text = "";
        int score = Value(scoreBonus, upgLevel);
        int coins = Value(coinsBonus, upgLevel);
        int luck = Value(luckBonus, upgLevel);
        if (score > 0) text += string.Format(LocalizationManager.i.GetText(LString.CHR_BONUS_SCORE), score);
        if (coins > 0) text += (text == "" ? "" : "\n") + string.Format(LocalizationManager.i.GetText(LString.CHR_BONUS_COINS), coins);
        if (luck > 0) text += (text == "" ? "" : "\n") + string.Format(LocalizationManager.i.GetText(LString.CHR_BONUS_LUCK), luck);
        return text;
    }

    /// <summary>
    /// The coins that fill the ability meter: at this level (current) or the next one, or, for
    /// upgrade, how many fewer the next level needs.
    /// </summary>
    public string GetAbilityText(bool current, bool upgrade)
    {
        int level = current ? upgLevel : upgLevel + 1;
        if (upgrade)
            return string.Format(LocalizationManager.i.GetText(LString.CHR_UPGR_ACT_C), Value(abilityCost, upgLevel) - Value(abilityCost, level));
        return string.Format(LocalizationManager.i.GetText(LString.CHR_FILL_COINS), Value(abilityCost, level));
    }

    /// <summary>
    /// How far the ability lasts at this level, or for upgrade how much longer the next level lasts.
    /// The idol lasts no distance, so its text is the coins it gives.
    /// </summary>
    public string GetAbilityDistanceText(bool upgrade)
    {
        int level = upgrade ? upgLevel + 1 : upgLevel;
        if (mainAbil == PLAYER_ABIL.IDOL)
            return string.Format(LocalizationManager.i.GetText(LString.UPG_IDOL), AbilityValue(level));
        if (upgrade)
            return string.Format(LocalizationManager.i.GetText(LString.CHR_UPGR_ACT_M), AbilityValue(level) - AbilityValue(upgLevel));
        return string.Format(LocalizationManager.i.GetText(LString.CHR_FILL_METRES), GetShortAbilityText(), AbilityValue(level));
    }

    /// <summary>
    /// Reads unlocked, level and cards saved under this character's id; without a save the
    /// Inspector values stay.
    /// </summary>
    public void Load()
    {
        int[] data = PlayerPrefsX.GetIntArray("char_" + ID);
        if (data.Length < 3) return;
        unlocked = data[0] == 1;
        upgLevel = data[1];
        currCards = data[2];
    }

    public void Save()
    {
        PlayerPrefsX.SetIntArray("char_" + ID, new int[] { unlocked ? 1 : 0, upgLevel, currCards });
    }
}
