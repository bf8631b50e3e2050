/*
 * Models a reward chest: it rolls random contents for a level, runs a timed unlock and stores the
 * chest through PlayerPrefsX. Runner IDs come from GetChestPossibleCards, which weights them by
 * the player's characters in the shared X.i state. Artifacts come from GetArtifact, which also
 * raises X.i's artifact tallies and saves them, so building a chest changes global state on its
 * own. Save writes four keys prefixed by chestID, and SaveAll adds the ID list that LoadAll reads
 * back. Load rebuilds each chest and moves even runner IDs onto odd ones.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class SingleChest
{
    public CHEST_LEVEL level;
    /// <summary>
    /// The level constructors roll these with Unity's integer Range, which excludes its top bound,
    /// so bronze coins run from 500 to 750.
    /// </summary>
    public int coinAmm, gemsAmm;
    public List<Card> cards;
    /// <summary>
    /// The unlock ends at timeStarted plus timeToUnlock; StartUnlocking and CheckIfUnlocked both
    /// work out that sum from the local clock.
    /// </summary>
    public TimeSpan timeToUnlock;
    public DateTime timeStarted;
    /// <summary>
    /// No method here sets isUnlocked to true; CheckIfUnlocked reports the end of the timer only
    /// through its return value and by clearing isUnlocking.
    /// </summary>
    public bool isUnlocking, isUnlocked;
    /// <summary>
    /// Holds a hex tick count from the generating constructors, or "not_generated" from the default
    /// one until Load overwrites it. Save and Load use it as the prefix of every key.
    /// </summary>
    public string chestID;
    public int menuChestPlace;
    /// <summary>
    /// Static, so every chest built in this run shares it; it is held only in memory.
    /// </summary>
    static long lastIDTicks;

    /// <summary>
    /// Blank chest with no generated ID; Load starts from it and overwrites every saved field.
    /// </summary>
    public SingleChest()
    {
        level = CHEST_LEVEL.NONE;
        coinAmm = 0;
        gemsAmm = 0;
        cards = new List<Card>();
        timeToUnlock = TimeSpan.FromHours(0);
        timeStarted = DateTime.MinValue;
        isUnlocking = false;
        isUnlocked = false;
        chestID = "not_generated";
        menuChestPlace = 0;
    }

    /// <summary>
    /// Builds a fixed gold chest of two runner cards and one artifact; the bool's value is never
    /// read. The artifact still goes through GetArtifact, so it raises and saves the shared
    /// artifact tallies like a random chest would. timeStarted keeps its default value.
    /// </summary>
    public SingleChest(bool tutorial)
    {
        level = CHEST_LEVEL.GOLD;
        coinAmm = 2876;
        gemsAmm = 8;
        cards = new List<Card>();
        cards.Add(new Card(CARD_TYPE.RUNNER, 3, 16));
        int artifactAmmount;
        cards.Add(GetArtifact(4, 8, out artifactAmmount, -1));
        cards.Add(new Card(CARD_TYPE.RUNNER, 7, 18));
        timeToUnlock = TimeSpan.FromHours(3);
        // Ticks in hex make the ID, which also prefixes every preference key this chest writes; a
        // chest made in the same tick as the last one takes the next tick, so IDs stay unique.
        chestID = (lastIDTicks = Math.Max(DateTime.Now.Ticks, lastIDTicks + 1)).ToString("x");
    }

    /// <summary>
    /// Rolls contents for the given level: bronze, silver and gold split a rolled card total across
    /// two or three cards. Other levels only call Log.Error, whose body is empty. They therefore
    /// give a chest with no cards, no coins or gems and a zero unlock time, but still a new ID.
    /// </summary>
    public SingleChest(CHEST_LEVEL chestLevel)
    {
        List<int> tempArr;
        cards = new List<Card>();

        int totalCardAmmount = -1;
        int cardAmmount = -1;
        int exclude = -1;

        level = chestLevel;

        switch (level)
        {
            case CHEST_LEVEL.NONE:
                Log.Error("Chest level is set to NONE, please set real chest level");
                break;
            case CHEST_LEVEL.WOOD:
                Log.Error("WOODEN not implemented yet");
                break;
            case CHEST_LEVEL.BRONZE:
                coinAmm = UnityEngine.Random.Range(500, 751);
                gemsAmm = UnityEngine.Random.Range(0, 6);

                // Seven to fifteen cards in all, since the top bound is excluded.
                totalCardAmmount = UnityEngine.Random.Range(7, 16);

                // With no gems the chest holds two cards: first an artifact of 2 up to the total
                // minus 3, whose real amount comes back through cardAmmount, then a runner with
                // the rest. For example, a total of 12 and an artifact of 5 give a runner of 7.
                if (gemsAmm == 0)
                {
                    cards.Add(GetArtifact(2, (totalCardAmmount - 2), out cardAmmount));
                    totalCardAmmount -= cardAmmount;

                    tempArr = GetChestPossibleCards(CHEST_LEVEL.BRONZE);
                    cards.Add(new Card(CARD_TYPE.RUNNER, tempArr[UnityEngine.Random.Range(0, tempArr.Count)], totalCardAmmount));
                }
                else
                {
                    // With gems there is only one card: 60% of the time a runner carrying the
                    // whole total, otherwise an artifact asked for exactly that total, which
                    // GetArtifact may lower.
                    if (UnityEngine.Random.value <= .6f)
                    {
                        tempArr = GetChestPossibleCards(CHEST_LEVEL.BRONZE);
                        cards.Add(new Card(CARD_TYPE.RUNNER, tempArr[UnityEngine.Random.Range(0, tempArr.Count)], totalCardAmmount));
                    }
                    else
                    {
                        cards.Add(GetArtifact(totalCardAmmount, totalCardAmmount, out cardAmmount));
                    }
                }

                timeToUnlock = TimeSpan.FromHours(1);
                break;
            case CHEST_LEVEL.SILVER:
                coinAmm = UnityEngine.Random.Range(850, 1601);
                gemsAmm = UnityEngine.Random.Range(3, 8);

                totalCardAmmount = UnityEngine.Random.Range(10, 26);

                // The first share runs from 2 up to the total minus 3, so a total of 10 gives 2 to
                // 7.
                cardAmmount = UnityEngine.Random.Range(2, totalCardAmmount - 2);


                List<int> tempArrSilver = GetChestPossibleCards(CHEST_LEVEL.SILVER);
                exclude = -1;
                if (UnityEngine.Random.value <= .7f)
                {
                    int cardIndex = UnityEngine.Random.Range(0, tempArrSilver.Count);
                    cards.Add(new Card(CARD_TYPE.RUNNER, tempArrSilver[cardIndex], cardAmmount));
                    // Removing every copy of the drawn ID stops the second runner card from
                    // repeating it.
                    tempArrSilver.RemoveAll(id => id == cards[cards.Count - 1].cardID);
                }    
                else
                {
                    // The out argument replaces the rolled share with the artifact's real amount.
                    // The artifact's ID goes into exclude so that a second artifact differs.
                    cards.Add(GetArtifact(2, (totalCardAmmount - 2), out cardAmmount));
                    exclude = cards[cards.Count - 1].cardID;
                }
                
                // The second card gets whatever the first one left.
                totalCardAmmount -= cardAmmount;


                if (UnityEngine.Random.value <= .7f)
                {
                    int cardIndex = UnityEngine.Random.Range(0, tempArrSilver.Count);
                    cards.Add(new Card(CARD_TYPE.RUNNER, tempArrSilver[cardIndex], totalCardAmmount));
                }
                else
                {
                    cards.Add(GetArtifact(totalCardAmmount, totalCardAmmount, out cardAmmount, exclude));
                }

                timeToUnlock = TimeSpan.FromHours(2);
                break;
            case CHEST_LEVEL.GOLD:
                coinAmm = UnityEngine.Random.Range(1750, 3001);
                gemsAmm = UnityEngine.Random.Range(4, 11);

                // Thirty to thirty-nine cards. The first share runs from 5 up to half the total
                // (rounded down) minus one, so a total of 35 gives 5 to 16.
                totalCardAmmount = UnityEngine.Random.Range(30, 40);

                exclude = -1;
                bool artifactFoundAlready = false;

                cardAmmount = UnityEngine.Random.Range(5, (int)(totalCardAmmount / 2f));


                tempArr = GetChestPossibleCards(CHEST_LEVEL.GOLD);


                if (UnityEngine.Random.value <= .8f)
                {
                    int cardIndex = UnityEngine.Random.Range(0, tempArr.Count);
                    cards.Add(new Card(CARD_TYPE.RUNNER, tempArr[cardIndex], cardAmmount));
                    tempArr.RemoveAll(id => id == cards[cards.Count - 1].cardID);
                }
                else
                {
                    cards.Add(GetArtifact(5, (int)(totalCardAmmount / 2f), out cardAmmount));
                    exclude = cards[cards.Count - 1].cardID;
                    artifactFoundAlready = true;
                }
                totalCardAmmount -= cardAmmount;


                // The second share runs from 5 up to the remainder minus 3, so a remainder of 20
                // gives 5 to 17.
                cardAmmount = UnityEngine.Random.Range(5, totalCardAmmount - 2);

                if (UnityEngine.Random.value <= .8f)
                {
                    int cardIndex = UnityEngine.Random.Range(0, tempArr.Count);
                    cards.Add(new Card(CARD_TYPE.RUNNER, tempArr[cardIndex], cardAmmount));
                    tempArr.RemoveAll(id => id == cards[cards.Count - 1].cardID);
                }
                else
                {
                    cards.Add(GetArtifact(5, (totalCardAmmount - 2), out cardAmmount, exclude));
                    exclude = cards[cards.Count - 1].cardID;
                    artifactFoundAlready = true;
                }
                totalCardAmmount -= cardAmmount;


                // If neither earlier card was an artifact, the third is forced to be one and takes
                // the remainder, so every gold chest holds at least one artifact card. GetArtifact
                // can change the amounts it is asked for, so the cards need not add up to the
                // rolled total.
                if (!artifactFoundAlready)
                {
                    cards.Add(GetArtifact(totalCardAmmount, totalCardAmmount, out cardAmmount, exclude));
                    exclude = cards[cards.Count - 1].cardID;
                }
                else
                {
                    if (UnityEngine.Random.value <= .8f)
                    {
                        int cardIndex = UnityEngine.Random.Range(0, tempArr.Count);
                        cards.Add(new Card(CARD_TYPE.RUNNER, tempArr[cardIndex], totalCardAmmount));
                    }
                    else
                    {
                        // exclude holds only the ID of the most recently drawn artifact, so only
                        // that artifact is ruled out here.
                        cards.Add(GetArtifact(totalCardAmmount, totalCardAmmount, out cardAmmount, exclude));
                        artifactFoundAlready = true;
                    }
                }


                timeToUnlock = TimeSpan.FromHours(3);
                break;
            case CHEST_LEVEL.PLATINUM:
                Log.Error("PLATINUM not implemented yet");
                break;
            case CHEST_LEVEL.VIBRANIUM:
                Log.Error("It's fucking VIBRANIUM, it doesn't exist");
                break;
        }
        chestID = (lastIDTicks = Math.Max(DateTime.Now.Ticks, lastIDTicks + 1)).ToString("x");
    }

    /// <summary>
    /// Returns a new weighted pool of runner IDs for a level. Each listed ID appears once, plus
    /// three more copies for each listed character that is neither unlocked nor ReadyToUpgrade, so
    /// such an ID is four times as likely. In bronze, if only character 3 qualifies, the pool has 9
    /// entries and 3 is drawn with chance 4/9. X.i.characters is indexed directly by ID, up to 27
    /// for gold. Levels without a list get an empty pool.
    /// </summary>
    private List<int> GetChestPossibleCards(CHEST_LEVEL chestLevel)
    {
        List<int> tempArr = new List<int>();
        switch (chestLevel)
        {
            case CHEST_LEVEL.NONE:
                break;
            case CHEST_LEVEL.WOOD:
                break;
            case CHEST_LEVEL.BRONZE:
                tempArr.Add(1);
                tempArr.Add(3);
                tempArr.Add(5);
                tempArr.Add(17);
                tempArr.Add(19);
                tempArr.Add(21);

                if (!X.i.characters[1].unlocked && !X.i.characters[1].ReadyToUpgrade)
                {
                    tempArr.Add(1);
                    tempArr.Add(1);
                    tempArr.Add(1);
                }
                if (!X.i.characters[3].unlocked && !X.i.characters[3].ReadyToUpgrade)
                {
                    tempArr.Add(3);
                    tempArr.Add(3);
                    tempArr.Add(3);
                }
                if (!X.i.characters[5].unlocked && !X.i.characters[5].ReadyToUpgrade)
                {
                    tempArr.Add(5);
                    tempArr.Add(5);
                    tempArr.Add(5);
                }
                if (!X.i.characters[17].unlocked && !X.i.characters[17].ReadyToUpgrade)
                {
                    tempArr.Add(17);
                    tempArr.Add(17);
                    tempArr.Add(17);
                }
                if (!X.i.characters[19].unlocked && !X.i.characters[19].ReadyToUpgrade)
                {
                    tempArr.Add(19);
                    tempArr.Add(19);
                    tempArr.Add(19);
                }
                if (!X.i.characters[21].unlocked && !X.i.characters[21].ReadyToUpgrade)
                {
                    tempArr.Add(21);
                    tempArr.Add(21);
                    tempArr.Add(21);
                }
                break;
            case CHEST_LEVEL.SILVER:
                tempArr.Add(7);
                tempArr.Add(9);
                tempArr.Add(11);

                tempArr.Add(1);
                tempArr.Add(3);
                tempArr.Add(5);
                tempArr.Add(17);
                tempArr.Add(19);
                tempArr.Add(21);
                tempArr.Add(23);
                tempArr.Add(25);
                

                if (!X.i.characters[1].unlocked && !X.i.characters[1].ReadyToUpgrade)
                {
                    tempArr.Add(1);
                    tempArr.Add(1);
                    tempArr.Add(1);
                }
                if (!X.i.characters[3].unlocked && !X.i.characters[3].ReadyToUpgrade)
                {
                    tempArr.Add(3);
                    tempArr.Add(3);
                    tempArr.Add(3);
                }
                if (!X.i.characters[5].unlocked && !X.i.characters[5].ReadyToUpgrade)
                {
                    tempArr.Add(5);
                    tempArr.Add(5);
                    tempArr.Add(5);
                }
                if (!X.i.characters[7].unlocked && !X.i.characters[7].ReadyToUpgrade)
                {
                    tempArr.Add(7);
                    tempArr.Add(7);
                    tempArr.Add(7);
                }
                if (!X.i.characters[9].unlocked && !X.i.characters[9].ReadyToUpgrade)
                {
                    tempArr.Add(9);
                    tempArr.Add(9);
                    tempArr.Add(9);
                }
                if (!X.i.characters[11].unlocked && !X.i.characters[11].ReadyToUpgrade)
                {
                    tempArr.Add(11);
                    tempArr.Add(11);
                    tempArr.Add(11);
                }
                if (!X.i.characters[17].unlocked && !X.i.characters[17].ReadyToUpgrade)
                {
                    tempArr.Add(17);
                    tempArr.Add(17);
                    tempArr.Add(17);
                }
                if (!X.i.characters[19].unlocked && !X.i.characters[19].ReadyToUpgrade)
                {
                    tempArr.Add(19);
                    tempArr.Add(19);
                    tempArr.Add(19);
                }
                if (!X.i.characters[21].unlocked && !X.i.characters[21].ReadyToUpgrade)
                {
                    tempArr.Add(21);
                    tempArr.Add(21);
                    tempArr.Add(21);
                }
                if (!X.i.characters[23].unlocked && !X.i.characters[23].ReadyToUpgrade)
                {
                    tempArr.Add(23);
                    tempArr.Add(23);
                    tempArr.Add(23);
                }
                if (!X.i.characters[25].unlocked && !X.i.characters[25].ReadyToUpgrade)
                {
                    tempArr.Add(25);
                    tempArr.Add(25);
                    tempArr.Add(25);
                }
                break;
            case CHEST_LEVEL.GOLD:
                tempArr.Add(11);
                tempArr.Add(13);
                tempArr.Add(15);
                tempArr.Add(7);
                tempArr.Add(9);
                tempArr.Add(23);
                tempArr.Add(25);
                tempArr.Add(27);

                if (!X.i.characters[7].unlocked && !X.i.characters[7].ReadyToUpgrade)
                {
                    tempArr.Add(7);
                    tempArr.Add(7);
                    tempArr.Add(7);
                }
                if (!X.i.characters[9].unlocked && !X.i.characters[9].ReadyToUpgrade)
                {
                    tempArr.Add(9);
                    tempArr.Add(9);
                    tempArr.Add(9);
                }
                if (!X.i.characters[11].unlocked && !X.i.characters[11].ReadyToUpgrade)
                {
                    tempArr.Add(11);
                    tempArr.Add(11);
                    tempArr.Add(11);
                }
                if (!X.i.characters[13].unlocked && !X.i.characters[13].ReadyToUpgrade)
                {
                    tempArr.Add(13);
                    tempArr.Add(13);
                    tempArr.Add(13);
                }
                if (!X.i.characters[15].unlocked && !X.i.characters[15].ReadyToUpgrade)
                {
                    tempArr.Add(15);
                    tempArr.Add(15);
                    tempArr.Add(15);
                }
                if (!X.i.characters[23].unlocked && !X.i.characters[23].ReadyToUpgrade)
                {
                    tempArr.Add(23);
                    tempArr.Add(23);
                    tempArr.Add(23);
                }
                if (!X.i.characters[25].unlocked && !X.i.characters[25].ReadyToUpgrade)
                {
                    tempArr.Add(25);
                    tempArr.Add(25);
                    tempArr.Add(25);
                }
                if (!X.i.characters[27].unlocked && !X.i.characters[27].ReadyToUpgrade)
                {
                    tempArr.Add(27);
                    tempArr.Add(27);
                    tempArr.Add(27);
                }
                break;
            case CHEST_LEVEL.PLATINUM:
                break;
            case CHEST_LEVEL.VIBRANIUM:
                break;
        }
        return tempArr;
    }

    /// <summary>
    /// Draws one artifact card and records it in the shared X.i tallies. The ID comes from the
    /// first three entries of X.i.possibleArtifacts with chances of 50%, 35% and 15%, and is
    /// redrawn while it equals exclude. The amount is fitted to what the artifact still requires,
    /// and the tally for that ID is raised. An artifact that reaches its requirement moves behind
    /// every other entry in possibleArtifacts. X.i.SaveArtifacts runs on every call, so the tally
    /// persists even if the chest is never saved.
    /// </summary>
    public Card GetArtifact(int minAmmount, int maxAmmount, out int ammount, int exclude = -1)
    {
        Card c = new Card();
        c.type = CARD_TYPE.ARTIFACT;
        int artID;
        do
        {
            float roll = UnityEngine.Random.value;
            if (roll <= .5f)
                artID = X.i.possibleArtifacts[0];
            else if (roll <= .85f)
                artID = X.i.possibleArtifacts[1];
            else
                artID = X.i.possibleArtifacts[2];
            c.cardID = artID;
        } while (artID == exclude);

        SingleArtifact sa = new SingleArtifact(artID);

        int[] inChestCount = X.i.GetArtifactInChestCount(artID);

        // inChestCount[0] is treated as the count already gathered. When both counts are zero, max
        // is capped at the artifact's requierd value and min is lowered to match; Range with equal
        // bounds returns that bound.
        if (inChestCount[0] == 0 && inChestCount[1] == 0)
        {
            maxAmmount = (sa.requierd < maxAmmount) ? sa.requierd : maxAmmount;
            minAmmount = (minAmmount > maxAmmount) ? maxAmmount : minAmmount;
            ammount = UnityEngine.Random.Range(minAmmount, maxAmmount);
        }
        else
        {
            // Otherwise the amount follows what remains. At most 5 remaining gives exactly that
            // many. For 6 or 7, max is capped at remaining minus 3; for 8 to 10, at remaining
            // minus 5; above 10, at remaining. For example, requierd 20 with 12 gathered leaves 8,
            // so max becomes 3, min 5 drops to 3, and the amount is 3.
            int remainingArtifacts = sa.requierd - inChestCount[0];
            if (remainingArtifacts <= 5)
            {
                ammount = remainingArtifacts;
            }
            else
            {
                if (remainingArtifacts <= 7)
                    maxAmmount = (remainingArtifacts - 3) > maxAmmount ? maxAmmount : (remainingArtifacts - 3);
                else if (remainingArtifacts <= 10)
                    maxAmmount = (remainingArtifacts - 5) > maxAmmount ? maxAmmount : (remainingArtifacts - 5);
                else
                    maxAmmount = (remainingArtifacts) < maxAmmount ? remainingArtifacts : maxAmmount;

                minAmmount = (minAmmount > maxAmmount) ? maxAmmount : minAmmount;
                ammount = UnityEngine.Random.Range(minAmmount, maxAmmount);
            }
        }

        // This value is only used when the artifact is added below as a new tally entry.
        sa.collected = inChestCount[0] + ammount;

        bool addNew = true;
        // An existing tally for this ID absorbs the amount, and reaching its requirement moves the
        // ID to the end of possibleArtifacts.
        for (int i = 0; i < X.i.artifactsInChests.Count; i++)
        {
            if (X.i.artifactsInChests[i].sprID == artID)
            {
                addNew = false;
                X.i.artifactsInChests[i].collected += ammount;

                if (X.i.artifactsInChests[i].collected >= X.i.artifactsInChests[i].requierd)
                {
                    X.i.possibleArtifacts.Remove(artID);
                    X.i.possibleArtifacts.Add(artID);
                }
                break;
            }
        }

        if (addNew)
        {
            X.i.artifactsInChests.Add(sa);
            // This finds the entry just added, since no earlier entry matched, and applies the
            // same completion check to it.
            for (int i = 0; i < X.i.artifactsInChests.Count; i++)
            {
                if (X.i.artifactsInChests[i].sprID == artID)
                {
                    if (X.i.artifactsInChests[i].collected >= X.i.artifactsInChests[i].requierd)
                    {
                        X.i.possibleArtifacts.Remove(artID);
                        X.i.possibleArtifacts.Add(artID);
                    }
                    break;
                }
            }
        }
        c.cardAmmount = ammount;
        X.i.SaveArtifacts();
        return c;
    }

    /// <summary>
    /// Records the menu slot and returns the ID, so the caller can file the chest under that slot.
    /// </summary>
    public string PlaceChestIntoPlace(int chestPlace)
    {
        this.menuChestPlace = chestPlace; menuChestPlace = chestPlace;
        return this.chestID;
    }

    /// <summary>
    /// Each call restarts the timer from the local clock and returns the moment the unlock ends.
    /// </summary>
    public DateTime StartUnlocking()
    {
        this.isUnlocking = true;
        this.timeStarted = DateTime.Now;
        return (timeStarted + timeToUnlock);
    }

    /// <summary>
    /// Returns true once, when the timer has run out, and clears isUnlocking, so later calls fall
    /// back to isUnlocked. Before that moment, or if the timer never started, it also returns
    /// isUnlocked.
    /// </summary>
    public bool CheckIfUnlocked()
    {
        if (this.isUnlocking)
        {
            if (DateTime.Now >= (this.timeStarted + this.timeToUnlock))
            {
                this.isUnlocking = false;
                return true;
            }
        }
        return this.isUnlocked;
    }

    /// <summary>
    /// Writes four keys under the chest ID: _1 holds level, coins and gems; _2 one text entry per
    /// card; _3 the start time and duration; _4 the two flags as 1 or 0 plus the menu slot. Load
    /// reads them back by the same indexes, so their order must match.
    /// </summary>
    public void Save()
    {
        int[] tempArr = new int[3];
        tempArr[0] = (int)level;
        tempArr[1] = coinAmm;
        tempArr[2] = gemsAmm;
        PlayerPrefsX.SetIntArray(chestID + "_1", tempArr);
        List<string> strArr = new List<string>();
        foreach (Card c in this.cards)
        {
            strArr.Add(c.GetData());
        }
        PlayerPrefsX.SetStringArray(chestID + "_2", strArr.ToArray());
        List<string> strArr2 = new List<string>();
        // Written in the invariant round-trip format, which Load parses, so a change of the
        // device's language or region does not break the load.
        strArr2.Add(this.timeStarted.ToString("o", CultureInfo.InvariantCulture));
        // TimeSpan's default text form does not depend on culture, and TimeSpan.Parse in Load
        // reads it back.
        strArr2.Add(this.timeToUnlock.ToString());
        PlayerPrefsX.SetStringArray(chestID + "_3", strArr2.ToArray());
        List<int> intArr = new List<int>();
        intArr.Add(this.isUnlocking ? 1 : 0);
        intArr.Add(this.isUnlocked ? 1 : 0);
        intArr.Add(this.menuChestPlace);
        PlayerPrefsX.SetIntArray(chestID + "_4", intArr.ToArray());
    }

    /// <summary>
    /// Rebuilds a chest from the four keys Save wrote and keeps the given ID, then moves each
    /// runner card with an even ID onto an odd one. The new ID is the next odd number. If another
    /// card already has that ID, a random unused odd ID from 1 to 15 is chosen instead: card 4
    /// becomes 5, or a reroll if 5 is taken. Artifacts and odd IDs stay as loaded, and nothing is
    /// re-saved here.
    /// </summary>
    public static SingleChest Load(string chestID)
    {
        SingleChest chest = new SingleChest();
        int[] tempArr = PlayerPrefsX.GetIntArray(chestID + "_1");
        chest.level = (CHEST_LEVEL)tempArr[0];
        chest.coinAmm = tempArr[1];
        chest.gemsAmm = tempArr[2];
        string[] strArr = PlayerPrefsX.GetStringArray(chestID + "_2");
        foreach (string s in strArr)
        {
            chest.cards.Add(new Card(s));
        }
        string[] strArr2 = PlayerPrefsX.GetStringArray(chestID + "_3");
        // A time saved before in the device's own culture is still read with that culture.
        if (!DateTime.TryParseExact(strArr2[0], "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out chest.timeStarted))
            chest.timeStarted = DateTime.Parse(strArr2[0]);
        chest.timeToUnlock = TimeSpan.Parse(strArr2[1]);
        int[] intArr = PlayerPrefsX.GetIntArray(chestID + "_4");
        chest.isUnlocking = intArr[0] == 1 ? true : false;
        chest.isUnlocked = intArr[1] == 1 ? true : false;
        chest.menuChestPlace = intArr[2];
        chest.chestID = chestID;
        List<int> idList = new List<int>();
        for (int i = 0; i < chest.cards.Count; i++)
        {
            idList.Add(chest.cards[i].cardID);
        }
        for (int i = 0; i < chest.cards.Count; i++)
        {
            if(chest.cards[i].type == CARD_TYPE.RUNNER)
            {
                int val = chest.cards[i].cardID;
                if (val % 2 == 0)
                {
                    val++;
                    if (idList.Contains(val))
                    {
                        while (idList.Contains(val))
                        {
                            val = UnityEngine.Random.Range(0, 8) * 2 + 1;
                        }
                    }
                    // Updating idList lets later cards see this ID as taken.
                    idList[i] = val;
                    chest.cards[i].cardID = val;
                }
            }
        }

        return chest;
    }

    /// <summary>
    /// Saves each chest, then stores their IDs in the given order; LoadAll reads back only the
    /// chests named in this list.
    /// </summary>
    public static void SaveAll(List<SingleChest> chests)
    {
        string[] IDs = new string[chests.Count];
        for (int i = 0; i < IDs.Length; i++)
        {
            chests[i].Save();
            IDs[i] = chests[i].chestID;
        }
        PlayerPrefsX.SetStringArray("active_chests_ids", IDs);
    }

    /// <summary>
    /// Loads the chests in stored order, so the list matches the order passed to SaveAll.
    /// </summary>
    public static List<SingleChest> LoadAll()
    {
        List<SingleChest> list = new List<SingleChest>();
        string[] strArr = PlayerPrefsX.GetStringArray("active_chests_ids");
        for (int i = 0; i < strArr.Length; i++)
        {
            list.Add(Load(strArr[i]));
        }
        return list;
    }
}

[Serializable]
public class Card
{
    public CARD_TYPE type;
    public int cardID;
    public int cardAmmount;

    public Card()
    {
        type = CARD_TYPE.NONE;
        cardID = 0;
        cardAmmount = 0;
    }

    public Card(CARD_TYPE type, int id, int amm)
    {
        this.type = type;
        this.cardID = id;
        this.cardAmmount = amm;
    }

    /// <summary>
    /// Parses the comma-separated type, ID and amount that GetData writes; int.Parse accepts the
    /// zero padding.
    /// </summary>
    public Card(string data)
    {
        string[] strArr = data.Split(new char[] { ',' });
        type = (CARD_TYPE)int.Parse(strArr[0]);
        cardID = int.Parse(strArr[1]);
        cardAmmount = int.Parse(strArr[2]);
    }

    /// <summary>
    /// Pads each number to at least six digits, so ID 17 and amount 9 are written as 000017 and
    /// 000009. A negative value is written as -000001 and still parses back.
    /// </summary>
    public string GetData()
    {
        List<string> strArr = new List<string>();
        strArr.Add(((int)this.type).ToString("000000"));
        strArr.Add(this.cardID.ToString("000000"));
        strArr.Add(this.cardAmmount.ToString("000000"));
        return string.Join(",", strArr.ToArray());
    }
}
