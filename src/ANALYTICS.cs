/*
 * Holds a set of public static strings, one per named event, and a static Log that takes a name,
 * an optional id and an optional level; Log's body is empty, so every call returns without any
 * effect.
 */
using UnityEngine;

public class ANALYTICS
{
    /// <summary>
    /// These are writable static fields, not constants, so any code can reassign one and every
    /// later caller then passes the new value.
    /// </summary>
    public static string SHP_OPN = "ShopOpen";
    public static string ABI_UPG = "AbilityUpgrade";
    public static string ABI_ADS = "AbilityUpgradeWithAd";
    public static string HEADSTR = "Headstart";
    public static string CHR_BUY = "CharacterUnlock";
    public static string CHR_UPG = "CharacterUpgrade";
    public static string SHP_COI = "CoinsForAd";
    public static string COI_DBL = "DoubleCoinsForAd";
    public static string OBJ_VID = "SkipAd";
    public static string OBJ_COI = "SkipCoins";
    public static string REV_NOT = "DontRevive";
    public static string REV_COI = "ReviveCoins";
    public static string REV_VID = "ReviveAd";
    public static string MULTIPL = "MultiplierReached";
    public static string CHS_VID = "ChestSpeedUp";
    public static string CHS_MAD = "ChestMenuVideo";
    public static string DAY_OFF = "DailyOfferCollect";
    public static string MEN_ADS = "MenuMainRewardAd";
    public static string CRS_CLI = "CrossPromoClicked";
    public static string CRS_CLO = "CrossPromoClosed";

    public static void Log(string name, string id = null, int level = -1)
    {
    }
}
