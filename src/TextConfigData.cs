/*
 * Stores localized strings in a ScriptableObject asset and names the numbers used to look them up.
 * allTexts holds ListWrapper rows, each a string array, because Unity cannot serialize a nested
 * array directly. The language fields run 0–5 and the text fields 0–179, so a lookup combines one
 * of each. All of these are public serialized ints, so values saved in the asset take precedence
 * over the initializers shown here.
 */
using UnityEngine;

[System.Serializable]
public class TextConfigData : ScriptableObject
{
    /// <summary>
    /// Has no initializer, so its value comes from the asset; with text numbers 0–179, a full set
    /// holds 180 entries.
    /// </summary>
    public int _iTotalTexts;
    /// <summary>
    /// Six, matching the language numbers EN through IT (0–5).
    /// </summary>
    public int _iTotalSupportLanguages = 6;

    /// <summary>
    /// Language numbers run contiguously from 0, so each can serve directly as an array index.
    /// </summary>
    public int EN = 0;
    public int DE = 1;
    public int FR = 2;
    public int PT = 3;
    public int ES = 4;
    public int IT = 5;

    /// <summary>
    /// Text numbers run contiguously from 0 to 179 across all the blocks below, with no gaps or
    /// repeats. Each must equal the position of its string in the stored data, so adding a text in
    /// the middle means renumbering everything after it.
    /// </summary>
    public int Tutorial = 0;
    public int Welcome = 1;
    public int Nice = 2;
    public int PrepareToJumpOverObstacle = 3;
    public int Great = 4;
    public int PrepareToSlideUnderObstacle = 5;
    public int Excellent = 6;
    public int OneLastThing = 7;
    public int Good = 8;
    public int NeverMind = 9;
    public int WellDone = 10;
    /// <summary>
    /// HeadStart (11) and iHeadStartObj (131) point at different strings.
    /// </summary>
    public int HeadStart = 11;
    /// <summary>
    /// Revive (12) and iRevive (179) are separate entries, as are Tutorial (0) and iTutorial (154),
    /// so changing one leaves the other's string untouched.
    /// </summary>
    public int Revive = 12;
    public int SilverCoinsStart = 13;
    public int GoldenCoinStart = 14;
    public int UnlockCoinMagnet = 15;
    public int IncreaseMagnetDuration = 16;
    public int CoinMagnetDoubles = 17;
    public int CoinMagnetTriples = 18;
    public int UnlockInvulnerability = 19;
    public int IncreaseInvulnerabilityDuration = 20;
    public int IncreaseIdolValue = 21;
    public int BonusIdol = 22;
    public int BonusMagnet = 23;
    public int BonusInvulnerability = 24;
    public int BonusRevive = 25;
    public int AllCoinsGolden = 26;
    public int ScoreBonus = 27;
    public int CoinBonus = 28;
    /// <summary>
    /// From here on the field names carry an i prefix; the numbering continues without a break.
    /// </summary>
    public int iHigherLuck = 29;
    public int i5ScoreAndCoinsBonus = 30;
    public int i10ScoreAndCoinsBonus = 31;
    public int i15ScoreAndCoinsAndLuckBonus = 32;
    public int iObjectives = 33;
    public int iObjectiveComplete = 34;
    public int iObjectiveReward = 35;
    public int iNextObjective = 36;
    public int iNextObjectives = 37;
    public int iAllObjectivesComplete = 38;
    public int iMultiplier = 39;
    public int iAllowDisablingMagnet = 40;
    public int iAllowDisablingIdol = 41;
    public int iAllowDisablingInvulnerability = 42;
    public int iShop = 43;
    public int iDisabled = 44;
    public int iFullyUpgraded = 45;
    public int iWeather = 46;
    public int iDay = 47;
    public int iRain = 48;
    public int iNight = 49;

    //ACHVIVEMENTS
    public int iWarmUp = 50;
    public int iRunXMeters = 51;
    public int iMorningRun = 52;
    public int iJogger = 53;
    public int iSprinter = 54;
    public int iSpartan = 55;
    public int iMarathoner = 56;
    public int i100kRunner = 57;
    public int iXLifetimeMeters = 58;
    public int i250kRunner = 59;
    public int i500kRunner = 60;
    public int i750kRunner = 61;
    public int iMilionRunner = 62;
    public int iSmallChange = 63;
    public int iCollectedXCoins = 64;
    public int iPocketMoney = 65;
    public int iLittleRich = 66;
    public int iFullBag = 67;
    public int iWellPaid = 68;
    public int iGoldRush = 69;
    public int iNumismatist = 70;
    public int iXLifetimeCoins = 71;
    public int iCollector = 72;
    public int iGreedy = 73;
    public int iBanker = 74;
    public int iTreasureHunter = 75;
    public int iFirstOne = 76;
    public int iFullyUpgrade1 = 77;
    public int iMaxedOut = 78;
    public int iFullyUpgradeAll = 79;
    public int iAttractive = 80;
    public int i2MagnetsInGame = 81;
    public int iMagneticField = 82;
    public int i10MagnetsInGame = 83;
    public int iInvincible = 84;
    public int i7InvulnerabilitiesInGame = 85;
    public int iAdventurer = 86;
    public int i15IdolsInGame = 87;
    public int iFashionista = 88;
    public int iUnlocked1skin = 89;
    public int iGearingUp = 90;
    public int iUnlocked2Outfits = 91;
    public int iEquipped = 92;
    public int iUnlockAllOutfits = 93;
    public int iSpecialist = 94;
    public int iUsedAbility7timesInGame = 95;
    public int iExpert = 96;
    public int iUsedAbility15TimesInGame = 97;
    public int iSkilled = 98;
    public int i1000LifeTimeAbilityUsed = 99;
    public int iNovice = 100;
    public int iScoreXPoints = 101;
    public int iExperienced = 102;
    public int iMaster = 103;
    public int iGrandMaster = 104;
    public int iInterested = 105;
    public int iPlayedXGames = 106;
    public int iHooked = 107;
    public int iEngaged = 108;
    public int iDedicated = 109;
    public int iAddicted = 110;
    public int iOutOfLuck = 111;
    public int iRan1000bWithoutPowerUp = 112;
    public int iBarefist = 113;
    public int iRan2000bWithoutPowerUp = 114;
    public int iPurist = 115;
    public int iRan5000bWithoutPowerUp = 116;
    public int iMagneticFail = 117;
    public int iGameOverWithActiveMagnet = 118;
    public int iMissedIt = 119;
    public int iMissed3PowerUpInGame = 120;
    public int iMIA = 121;
    public int iMissed7PowerUpsInGame = 122;
    public int iSwimmer = 123;
    public int iFallenIntoWater5Times = 124;
    public int iGetAway = 125;
    public int i5CloseUpsWithTheChaser = 126;
    public int iAnarchist = 127;
    public int iRan1500mWithoutCollectingAnyCoins = 128;
    public int iFlawless = 129;
    public int iRan1750mWithoutTripping = 130;
    public int iHeadStartObj = 131;
    public int iUsedHeadStart = 132;
    public int iImpatient = 133;
    public int iUsedHeadStart20Times = 134;
    public int iSecondChance = 135;
    public int iUsedRessurection = 136;
    public int iNecromancer = 137;
    public int iUsedResuurection15Times = 138;

    /// <summary>
    /// Numbers 139–142 follow directly after the last achievement entry, 138.
    /// </summary>
    public int iAbout = 139;
    public int iBuy = 140;
    public int iStats = 141;
    public int iMultiplierInfo = 142;

    /// <summary>
    /// This block ends at 179, the highest number any field uses.
    /// </summary>
    public int iInAGame = 143;
    public int iBestScore = 144;
    public int iMeters = 145;
    public int iCoins = 146;
    public int iLifeTime = 147;
    public int iPlayedGames = 148;
    public int iInstructions = 149;
    public int iControls = 150;
    public int iUpgrade = 151;
    public int iSettings = 152;
    public int iMusic = 153;
    public int iTutorial = 154;
    public int iDistance = 155;
    public int iPause = 156;
    public int iInstructionsText = 157;
    public int iSound = 158;
    public int iOn = 159;
    public int iOff = 160;
    public int iStore = 161;
    public int iSelect = 162;
    public int iDailyBonus = 163;
    public int iDailyNotificationTitle = 164;
    public int iDailyNotificationBody = 165;
    public int iClaim = 166;
    public int iBestDistance = 167;
    public int iNewBestDistance = 168;
    public int iNewBestScore = 169;
    public int iAreYouSure = 170;
    public int iScore = 171;
    public int iQuit = 172;
    public int iAbilityUsed = 173;
    public int iHeadstartsUsed = 174;
    public int iRessurecitonUsed = 175;
    public int iHavingFun = 176;
    public int iGiveUsStars = 177;
    public int iThankYou = 178;
    public int iRevive = 179;


    /// <summary>
    /// One ListWrapper per outer index; its contents come entirely from the serialized asset, not
    /// from code here.
    /// </summary>
    public ListWrapper[] allTexts;
}

/// <summary>
/// Wrapper row, so the table can be serialized as an array of objects holding string arrays.
/// </summary>
[System.Serializable]
public class ListWrapper
{
    /// <summary>
    /// One row of strings; its length is not checked against _iTotalSupportLanguages or
    /// _iTotalTexts here.
    /// </summary>
    public string[] texts;
}
