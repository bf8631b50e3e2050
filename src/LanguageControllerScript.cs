using UnityEngine;

/// <summary>
/// The older front end's texts, each taken from LocalizationManager in its current language.
/// </summary>
public class LanguageControllerScript : MonoBehaviour
{
    public static LanguageControllerScript Instance;

    void Awake()
    {
        Instance = this;
    }

    string Text(string key)
    {
        return LocalizationManager.i.GetText(key);
    }

    public string GetSelect() { return Text(LString.CMN_SELECT); }
    public string GetBuy() { return Text(LString.CMN_BUY); }
    public string GetClaim() { return Text(LString.CMN_COLLECT); }
    public string GetDailyBonus() { return Text(LString.SHP_DAILY); }
    public string GetRevive() { return Text(LString.GAM_REVIVE); }
    public string GetHavingFun() { return Text(LString.CMN_RATE_1); }
    public string GetGiveUsStars() { return Text(LString.CMN_RATE_2); }
    public string GetFullyUpgradedText() { return Text(LString.UPG_FULL); }
    /// <summary>
    /// LString has no keys for these two; the XML holds them under these names.
    /// </summary>
    public string GetThanks() { return Text("CMN_THANKS"); }
    public string GetTutorialFailMessage() { return Text("TUT_FAIL"); }

    public string GetMultiplierInfo(int multiplier)
    {
        return Text(LString.GAM_MULT) + " x" + multiplier;
    }

    /// <summary>
    /// The idol's coins after the next purchase.
    /// </summary>
    public string GetIdolUpgradeText(int value)
    {
        return string.Format(Text(LString.UPG_IDOL), value);
    }

    /// <summary>
    /// What the next magnet level brings, by the current level: 0 unlocks it, 1 and 3 add 50 m,
    /// 2 doubles and 4 triples the coins.
    /// </summary>
    public string GetMagnetUpgradeText(int level)
    {
        if (level == 0) return Text(LString.UPG_MAGN_1);
        if (level == 1 || level == 3) return string.Format(Text(LString.UPG_MAGN_2), 50);
        if (level == 2) return Text(LString.UPG_MAGN_3);
        return Text(LString.UPG_MAGN_4);
    }

    /// <summary>
    /// Level 0 unlocks the shield; later levels add 50 m to the current distance.
    /// </summary>
    public string GetInvulnerabilityUpgradeText(int level, int distance)
    {
        if (level == 0) return Text(LString.UPG_SHIELD_1);
        return string.Format(Text(LString.UPG_SHIELD_2), distance + 50);
    }

    /// <summary>
    /// Levels 0 and 1 tell where silver coins start, later levels where golden coins start.
    /// </summary>
    public string GetCoinsUpgradeText(int level, int distance)
    {
        return string.Format(Text(level <= 1 ? LString.UPG_COIN_1 : LString.UPG_COIN_2), distance);
    }

    /// <summary>
    /// The skin's ability: 0 idol, 1 golden coins, 2 magnet, 3 invulnerability, 4 revive.
    /// </summary>
    public string GetCurrentSkinsUpgrade(int skin)
    {
        string[] keys = { LString.CHR_IDOL, LString.CHR_COINS, LString.CHR_MAGNET, LString.CHR_SHIELD, LString.CHR_REVIVE };
        if (skin < 0 || skin >= keys.Length) return "";
        return Text(LString.CHR_ABILITY) + ": " + Text(keys[skin]);
    }

    /// <summary>
    /// The accessory's bonus as UIController.ScoreMenuIn applies it: 1 +10% score, 2 +10% coins,
    /// 4, 5 and 6 +5%, +10% and +15% of both; 0 and 3 give none.
    /// </summary>
    public string GetCurrentAssetsUpgrade(int asset)
    {
        switch (asset)
        {
            case 1: return string.Format(Text(LString.CHR_BONUS_SCORE), 10);
            case 2: return string.Format(Text(LString.CHR_BONUS_COINS), 10);
            case 4: return Both(5);
            case 5: return Both(10);
            case 6: return Both(15);
        }
        return "";
    }

    string Both(int percent)
    {
        return string.Format(Text(LString.CHR_BONUS_SCORE), percent) + "\n" + string.Format(Text(LString.CHR_BONUS_COINS), percent);
    }
}
