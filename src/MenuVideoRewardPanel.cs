/*
 * Runs a panel of six rewards for watching ads, one per tier list; the sixth is the big prize.
 * Start restores the chosen indices and watch count from PlayerPrefs, or rolls new ones, and Init
 * draws them. PlayRewardedAd shows an ad, and only a completed view grants the next reward in
 * order through PlusOneAdWatched. That method advances the count, rolls a fresh set after the
 * sixth reward, saves the count and redraws. The keys "VdoRwrds" (six indices) and "VdoRwrdsCnt"
 * (count) hold the state across sessions.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuVideoRewardPanel : MonoBehaviour
{
    [Header("Objects")]
    public GameObject[] activeObjs;
    public GameObject[] checks;
    public TextMeshProUGUI[] txtPrizes;

    public TextMeshProUGUI[] txtCardPrizes;
    public Image[] sprCardPrizes;

    public Image sprBigPrizeChest;
    public Image sprBigPrizeCards;
    public TextMeshProUGUI txtBigPrize;
    public TextMeshProUGUI txtBigPrizeCards;
    public GameObject objBigPrizeGlow;

    [Header("Variables")]
    public int watchedAds = 0;    
    public List<VideoReward> rewards1;
    public List<VideoReward> rewards2;
    public List<VideoReward> rewards3;
    public List<VideoReward> rewards4;
    public List<VideoReward> rewards5;
    public List<VideoReward> rewardsFinal;

    /// <summary>
    /// The six rewards in play, in claim order; index 5 is the big prize.
    /// </summary>
    public List<VideoReward> currentRewards;
    /// <summary>
    /// Indices into the tier lists that were picked for the current set. Start only fills this list
    /// when it rolls a new set.
    /// </summary>
    public List<int> currentRewardIds;

    private const string strGems = "<sprite index=0>";
    private const string strCoins = "<sprite index=1>";    

    #region START
    private void Start()
    {
        // A saved set means the player is mid-cycle, so the same six rewards come back in the same
        // slots.
        if (PlayerPrefs.HasKey("VdoRwrds"))
        {
            currentRewards.Clear();
            // indx[k] picks from the k-th tier list, so its order must match the order the lists
            // were saved in.
            int[] indx = PlayerPrefsX.GetIntArray("VdoRwrds");
            currentRewards.Add(rewards1[indx[0]]);
            currentRewards.Add(rewards2[indx[1]]);
            currentRewards.Add(rewards3[indx[2]]);
            currentRewards.Add(rewards4[indx[3]]);
            currentRewards.Add(rewards5[indx[4]]);
            currentRewards.Add(rewardsFinal[indx[5]]);
            watchedAds = PlayerPrefs.GetInt("VdoRwrdsCnt");
        }
        else
        {
            currentRewardIds.Clear();
            currentRewards.Clear();
            // Random.Range with int bounds excludes the upper bound, so each index is valid for
            // its list.
            currentRewardIds.Add(Random.Range(0, rewards1.Count));
            currentRewardIds.Add(Random.Range(0, rewards2.Count));
            currentRewardIds.Add(Random.Range(0, rewards3.Count));
            currentRewardIds.Add(Random.Range(0, rewards4.Count));
            currentRewardIds.Add(Random.Range(0, rewards5.Count));
            currentRewardIds.Add(Random.Range(0, rewardsFinal.Count));
            // The indices are saved before building currentRewards, so the set survives a restart.
            PlayerPrefsX.SetIntArray("VdoRwrds", currentRewardIds.ToArray());
            currentRewards.Add(rewards1[currentRewardIds[0]]);
            currentRewards.Add(rewards2[currentRewardIds[1]]);
            currentRewards.Add(rewards3[currentRewardIds[2]]);
            currentRewards.Add(rewards4[currentRewardIds[3]]);
            currentRewards.Add(rewards5[currentRewardIds[4]]);
            currentRewards.Add(rewardsFinal[currentRewardIds[5]]);
            watchedAds = 0;
            PlayerPrefs.SetInt("VdoRwrdsCnt", watchedAds);
        }

        Init();
    }
    #endregion

    /// <summary>
    /// Rolls a new set of six rewards and saves the indices with a count of 0; it repeats Start's
    /// fresh-roll branch.
    /// </summary>
    private void Reset()
    {
        currentRewardIds.Clear();
        currentRewards.Clear();
        currentRewardIds.Add(Random.Range(0, rewards1.Count));
        currentRewardIds.Add(Random.Range(0, rewards2.Count));
        currentRewardIds.Add(Random.Range(0, rewards3.Count));
        currentRewardIds.Add(Random.Range(0, rewards4.Count));
        currentRewardIds.Add(Random.Range(0, rewards5.Count));
        currentRewardIds.Add(Random.Range(0, rewardsFinal.Count));
        PlayerPrefsX.SetIntArray("VdoRwrds", currentRewardIds.ToArray());
        currentRewards.Add(rewards1[currentRewardIds[0]]);
        currentRewards.Add(rewards2[currentRewardIds[1]]);
        currentRewards.Add(rewards3[currentRewardIds[2]]);
        currentRewards.Add(rewards4[currentRewardIds[3]]);
        currentRewards.Add(rewards5[currentRewardIds[4]]);
        currentRewards.Add(rewardsFinal[currentRewardIds[5]]);
        watchedAds = 0;
        PlayerPrefs.SetInt("VdoRwrdsCnt", watchedAds);
    }

    private void Init()
    {
        // Draws the five small slots: slots below watchedAds show as claimed with a check, and the
        // rest show their prize.
        for(int i = 0; i < 5; i++)
        {
            if(i < watchedAds)
            {
                activeObjs[i].SetActive(true);
                checks[i].SetActive(true);
                txtPrizes[i].gameObject.SetActive(false);
                sprCardPrizes[i].gameObject.SetActive(false);
            }
            else
            {
                activeObjs[i].SetActive(false);
                checks[i].SetActive(false);
                VidReward reward = currentRewards[i]._reward;
                // Gem and coin prizes show as text with their icon. Any other reward is treated as
                // cards and tinted with a character colour.
                if (reward == VidReward.GEMS || reward == VidReward.COINS)
                {
                    sprCardPrizes[i].gameObject.SetActive(false);
                    txtPrizes[i].gameObject.SetActive(true);
                    txtPrizes[i].text = (reward == VidReward.GEMS ? strGems : strCoins) + " " + currentRewards[i].ammount;                   
                }
                else //CARDS                
                {
                    txtPrizes[i].gameObject.SetActive(false);
                    sprCardPrizes[i].gameObject.SetActive(true);
                    // The colour index is the reward's enum value minus 3.
                    sprCardPrizes[i].color = X.i.characterColors[(int)reward - 3];
                    txtCardPrizes[i].text = currentRewards[i].ammount + "x";
                    txtCardPrizes[i].color = X.i.characterColors[(int)reward - 3];
                }                                
            }
        }

        // The big prize has three looks: icon text for gems or coins, the chest sprite for a gold
        // chest, or tinted cards with a count.
        if (currentRewards[5]._reward == VidReward.GEMS || currentRewards[5]._reward == VidReward.COINS)
        {
            sprBigPrizeChest.gameObject.SetActive(false);
            sprBigPrizeCards.gameObject.SetActive(false);
            txtBigPrize.gameObject.SetActive(true);
            txtBigPrize.text = (currentRewards[5]._reward == VidReward.GEMS ? strGems : strCoins) + " " + currentRewards[5].ammount;
            // Gems use hue 176° and coins hue 34°, each with fixed saturation and value.
            txtBigPrize.color = (currentRewards[5]._reward == VidReward.GEMS ? Color.HSVToRGB(176f / 360, 0.68f, .66f) : Color.HSVToRGB(34f / 360, 0.81f, .92f));
        }
        else if(currentRewards[5]._reward == VidReward.CHEST_GOLD)
        {
            sprBigPrizeChest.gameObject.SetActive(true);
            sprBigPrizeCards.gameObject.SetActive(false);
            txtBigPrize.gameObject.SetActive(false);
        }
        else
        {
            sprBigPrizeCards.gameObject.SetActive(true);
            sprBigPrizeChest.gameObject.SetActive(false);
            txtBigPrize.gameObject.SetActive(false);
            sprBigPrizeCards.color = X.i.characterColors[(int)currentRewards[5]._reward - 3];
            txtBigPrizeCards.color = X.i.characterColors[(int)currentRewards[5]._reward - 3];
            txtBigPrizeCards.text = currentRewards[5].ammount + "x";
        }

        // With duration 0 these tweens set alpha at once: full plus glow once all five small
        // rewards are claimed, otherwise half to show the big prize is still locked.
        if(watchedAds == 5)
        {
            DOTween.ToAlpha(() => txtBigPrize.color, x => txtBigPrize.color = x, 1, 0);
            DOTween.ToAlpha(() => sprBigPrizeChest.color, x => sprBigPrizeChest.color = x, 1, 0);
            DOTween.ToAlpha(() => sprBigPrizeCards.color, x => sprBigPrizeCards.color = x, 1, 0);
            objBigPrizeGlow.SetActive(true);
        }
        else
        {
            DOTween.ToAlpha(() => txtBigPrize.color, x => txtBigPrize.color = x, 0.5f, 0);
            DOTween.ToAlpha(() => sprBigPrizeChest.color, x => sprBigPrizeChest.color = x, 0.5f, 0);
            DOTween.ToAlpha(() => sprBigPrizeCards.color, x => sprBigPrizeCards.color = x, 0.5f, 0);
            objBigPrizeGlow.SetActive(false);
        }
    }    

    public void PlayRewardedAd()
    {
        // The callback adds progress only when the ad was watched to the end; a skipped or failed
        // ad changes nothing.
        Ads.RewardedAds.Show("videoReward", watched => { if (watched) PlusOneAdWatched(); });
    }

    /// <summary>
    /// Grants the reward at index watchedAds, so the first five views give the small prizes and the
    /// sixth gives the big prize.
    /// </summary>
    private void PlusOneAdWatched()
    {
        int cardToAdd = -1; 
        switch (currentRewards[watchedAds]._reward)
        {
            case VidReward.COINS:
                {
                    X.i.currentCoinCount += currentRewards[watchedAds].ammount;
                    UIManager.i.MenuUpdateCoinCount();
                    break;
                }
            case VidReward.GEMS:
                {
                    X.i.currentGemsCount += currentRewards[watchedAds].ammount;                    
                    UIManager.i.MenuUpdateGemsCount();
                    break;
                }
            case VidReward.CARD_CMN:
                {
                    // Card rewards pick a random character from that rarity's list, add the amount
                    // to its card count and save. The UI coroutine is then told whether that
                    // character can now upgrade.
                    cardToAdd = X.i.commonCharacters[Random.Range(0, X.i.commonCharacters.Count)];
                    X.i.characters[cardToAdd].currCards += currentRewards[watchedAds].ammount;
                    X.i.SaveCharacters();
                    StartCoroutine(UIManager.i.enMenuUpdateCards(false, true, false, true, false, X.i.characters[cardToAdd].ReadyToUpgrade));
                    break;
                }
            case VidReward.CARD_RAR:
                {
                    cardToAdd = X.i.rareCharacters[Random.Range(0, X.i.rareCharacters.Count)];
                    X.i.characters[cardToAdd].currCards += currentRewards[watchedAds].ammount;
                    X.i.SaveCharacters();
                    StartCoroutine(UIManager.i.enMenuUpdateCards(false, true, false, true, false, X.i.characters[cardToAdd].ReadyToUpgrade));
                    break;
                }
            case VidReward.CARD_EPI:
                {
                    cardToAdd = X.i.epicCharacters[Random.Range(0, X.i.epicCharacters.Count)];
                    X.i.characters[cardToAdd].currCards += currentRewards[watchedAds].ammount;
                    X.i.SaveCharacters();
                    StartCoroutine(UIManager.i.enMenuUpdateCards(false, true, false, true, false, X.i.characters[cardToAdd].ReadyToUpgrade));
                    break;
                }
            case VidReward.CARD_LEG:
                {
                    cardToAdd = X.i.legendaryCharacters[Random.Range(0, X.i.legendaryCharacters.Count)];
                    X.i.characters[cardToAdd].currCards += currentRewards[watchedAds].ammount;
                    X.i.SaveCharacters();
                    StartCoroutine(UIManager.i.enMenuUpdateCards(false, true, false, true, false, X.i.characters[cardToAdd].ReadyToUpgrade));
                    break;
                }
            case VidReward.CHEST_GOLD:
                {
                    
                    // The chest-opening screen starts from the big prize sprite's rect.
                    UIManager.i.menuMainChestOpening.Init(new SingleChest(CHEST_LEVEL.GOLD), sprBigPrizeChest.rectTransform);
                    UIManager.i.menuMainChestOpening.Show();
                    break;
                }
        }

        watchedAds++;
        // After the sixth reward the count reaches 6, so Reset rolls a new set and watchedAds
        // drops back to 0 before it is saved.
        if(watchedAds > 5)
        {
            Reset();
        }
        PlayerPrefs.SetInt("VdoRwrdsCnt", watchedAds);
        // Redraws so the claimed slot shows its check, or the new set appears after a reset.
        Init();
    }
}

/// <summary>
/// One reward entry: its kind and amount, serializable so the tier lists can be set in the
/// Inspector.
/// </summary>
[System.Serializable]
public class VideoReward
{
    [SerializeField]
    public VidReward _reward;
    public int ammount;
    /// <summary>
    /// A default entry has kind NONE and amount 0.
    /// </summary>
    public VideoReward()
    {
        _reward = VidReward.NONE;
        ammount = 0;
    }
    public VideoReward(VidReward reward, int ammount)
    {
        this._reward = reward;
        this.ammount = ammount;
    }
}
