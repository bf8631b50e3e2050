/*
 * Drives one upgrade row in the menu: a description line, five level pips, a price label and a buy
 * button, plus an optional watch button. Init loads the level and price list for an upgrade id
 * from X.i.upgrades and sets the text and buttons. Show plays the row's entrance and then lights
 * the earned pips one by one. PlusOne redraws the row after the level has risen, and
 * RefreshEverything and RefreshBtn resync it with the current coin count. Every pip loop assumes
 * activeUpgradeLevels holds at least five entries, and level 5 counts as maxed throughout.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuSingleUpgrade : MonoBehaviour
{
    /// <summary>
    /// Sprite tag that TextMeshPro swaps for the coin icon, placed in front of the price.
    /// </summary>
    private string strCoins = "<sprite index=1>";
    [Header("Objects")]
    public TextMeshProUGUI txtUpgradeDescription;
    public RectTransform[] activeUpgradeLevels;
    public Button btnUpgrade;
    public Button btnWatchUpgrade;
    public TextMeshProUGUI txtUpgradePrice;
    public CustomAnimation thisAnim;

    [Header("Variables")]
    public int[] upgradePrices;    
    public int upgradeLevel;
    /// <summary>
    /// Stays -1 until Init runs, so RefreshText falls into the default case and leaves the text
    /// alone.
    /// </summary>
    private int myId = -1;

    #region START
    private void Start()
    {
        // Hides all five pips so none shows before Show or RefreshEverything lights them.
        for (int i = 0; i < 5; i++)
        {
            activeUpgradeLevels[i].gameObject.SetActive(false);
        }
    }
    #endregion

    public void Init(int id)
    {
        // Hides the pips again because the same row can be re-initialised for another id after it
        // has been shown.
        for (int i = 0; i < 5; i++)
        {
            activeUpgradeLevels[i].gameObject.SetActive(false);
        }

        myId = id;
        // Level and prices are read fresh on each Init; later calls use these cached copies until
        // Init runs again.
        upgradeLevel = X.i.upgrades[myId].upgLevel;
        upgradePrices = X.i.upgrades[myId].prices;

        RefreshText();

        // At level 5 there is no next price, so the price, buy button and optional watch button
        // are hidden rather than indexed.
        if(upgradeLevel == 5)
        {
            txtUpgradePrice.gameObject.SetActive(false);
            btnUpgrade.gameObject.SetActive(false);
            if (btnWatchUpgrade != null)
            {
                btnWatchUpgrade.gameObject.SetActive(false);
            }
        }
        else
        {
            txtUpgradePrice.gameObject.SetActive(true);
            btnUpgrade.gameObject.SetActive(true);            
            // The price of the next level sits at index upgradeLevel, so level 2 shows
            // upgradePrices[2].
            txtUpgradePrice.text = strCoins + " " + upgradePrices[upgradeLevel];
            // Leaves the button visible but disabled when coins fall short.
            btnUpgrade.interactable = X.i.currentCoinCount >= upgradePrices[upgradeLevel];
        }
    }

    /// <summary>
    /// Builds the description from the localized template for this id and level, filling in numbers
    /// computed here.
    /// </summary>
    public void RefreshText()
    {
        // Id 4 skips the maxed text and keeps showing its own description even at level 5.
        if(myId != 4 && upgradeLevel == 5)
        {
            txtUpgradeDescription.text = LocalizationManager.i.GetText(LString.UPG_FULL);
        }
        else
        {
            switch (myId)
            {
                case 0:
                    {
                        // Shows the value for the next level: at level 2 it gives 50 + 50 * 3 =
                        // 200.
                        txtUpgradeDescription.text = string.Format(LocalizationManager.i.GetText(LString.UPG_IDOL), 50 + 50 * (upgradeLevel + 1));                                 
                        break;
                    }
                case 1:
                    {
                        // Levels 1 and 3 share a template filled with 50, and level 4 uses the
                        // fourth template.
                        if (upgradeLevel == 0)
                        {
                            txtUpgradeDescription.text = LocalizationManager.i.GetText(LString.UPG_MAGN_1);
                        }
                        else if (upgradeLevel == 1 || upgradeLevel == 3)
                        {
                            txtUpgradeDescription.text = string.Format(LocalizationManager.i.GetText(LString.UPG_MAGN_2), 50);
                        }
                        else if (upgradeLevel == 2)
                        {
                            txtUpgradeDescription.text = LocalizationManager.i.GetText(LString.UPG_MAGN_3);
                        }
                        else
                        {
                            txtUpgradeDescription.text = LocalizationManager.i.GetText(LString.UPG_MAGN_4);
                        }                        
                        break;
                    }
                case 2:
                    {
                        if (upgradeLevel == 0)
                        {
                            txtUpgradeDescription.text = LocalizationManager.i.GetText(LString.UPG_SHIELD_1);
                        }
                        else
                        {
                            // From level 1 on the value grows by 50 per level: level 1 gives 100 +
                            // 50 * 2 = 200.
                            txtUpgradeDescription.text = string.Format(LocalizationManager.i.GetText(LString.UPG_SHIELD_2), 100 + 50 * (upgradeLevel + 1));
                    }                        
                        break;
                    }
                case 3:
                    {
                        // Each level has a fixed number, and levels 0–1 and 2–4 use two different
                        // templates; level 5 never arrives here because it takes the maxed branch.
                        switch (upgradeLevel)
                        {
                            case 0:
                                {
                                    txtUpgradeDescription.text = string.Format(LocalizationManager.i.GetText(LString.UPG_COIN_1), 1500);
                                    break;
                                }
                            case 1:
                                {
                                    txtUpgradeDescription.text = string.Format(LocalizationManager.i.GetText(LString.UPG_COIN_1), 1000);                                    
                                    break;
                                }
                            case 2:
                                {
                                    txtUpgradeDescription.text = string.Format(LocalizationManager.i.GetText(LString.UPG_COIN_2), 3000);
                                    break;
                                }
                            case 3:
                                {
                                    txtUpgradeDescription.text = string.Format(LocalizationManager.i.GetText(LString.UPG_COIN_2), 2500);                                    
                                    break;
                                }
                            case 4:
                                {
                                    txtUpgradeDescription.text = string.Format(LocalizationManager.i.GetText(LString.UPG_COIN_2), 2000);
                                    break;
                                }
                        }
                        break;
                    }
                case 4:
                    {
                        txtUpgradeDescription.text = LocalizationManager.i.GetText(LString.UPG_HEAD_START);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Does nothing if the row is already visible. The pip animation runs from the show-end
    /// callback, so it starts only after the row has finished appearing.
    /// </summary>
    public void Show(float delay = 0, System.Action onComplete = null)
    {
        if (thisAnim.visible) return;

        // The callback is assigned before thisAnim.Show so it is in place when that animation
        // ends.
        thisAnim.onShowAnimationEnd = delegate {

            if(onComplete != null)
            {
                onComplete();
            }            

            // Staggers each earned pip by 0.15 s times its index: at level 3, pips fade from clear
            // to white and bounce at 0, 0.15 and 0.30 s.
            for (int i = 0; i < upgradeLevel; i++)
            {
                activeUpgradeLevels[i].GetComponent<Image>().color = Color.clear;
                activeUpgradeLevels[i].gameObject.SetActive(true);
                activeUpgradeLevels[i].GetComponent<Image>().DOColor(Color.white, .15f).SetDelay(i*.15f);                
                activeUpgradeLevels[i].DOPunchAnchorPos(Vector2.up * 5f, .25f, 10, 1f).SetDelay(i * .15f);
            }
        };            
        thisAnim.Show(delay);
    }

    /// <summary>
    /// Hides the pips and the row at once, with no animation, so a later Show starts from an empty
    /// row.
    /// </summary>
    public void Disable()
    {
        for (int i = 0; i < 5; i++)
        {
            activeUpgradeLevels[i].gameObject.SetActive(false);
        }
        thisAnim.HideImmediate();
    }

    /// <summary>
    /// Expects upgradeLevel to already hold the new level, since the pip at upgradeLevel - 1 is
    /// treated as the one just earned. Earlier pips are simply turned white.
    /// </summary>
    public void PlusOne()
    {
        for(int i = 0; i < upgradeLevel - 1; i++)
        {
            activeUpgradeLevels[i].gameObject.SetActive(true);
            activeUpgradeLevels[i].GetComponent<Image>().DOColor(Color.white, .15f);
        }

        // Only the newest pip is reset to clear, so it fades in and bounces while the others stay
        // lit.
        activeUpgradeLevels[upgradeLevel - 1].GetComponent<Image>().color = Color.clear;
        activeUpgradeLevels[upgradeLevel - 1].gameObject.SetActive(true);
        activeUpgradeLevels[upgradeLevel - 1].GetComponent<Image>().DOColor(Color.white, .15f);
        activeUpgradeLevels[upgradeLevel - 1].DOPunchAnchorPos(Vector2.up * 5f, .25f, 10, 1f);

        // Same maxed check as Init: level 5 hides the purchase controls, and other levels show the
        // next price.
        if(upgradeLevel == 5)
        {
            txtUpgradePrice.gameObject.SetActive(false);
            btnUpgrade.gameObject.SetActive(false);
            if (btnWatchUpgrade != null)
            {
                btnWatchUpgrade.gameObject.SetActive(false);
            }
        }
        else
        {
            txtUpgradePrice.gameObject.SetActive(true);
            btnUpgrade.gameObject.SetActive(true);
            txtUpgradePrice.text = strCoins + " " + upgradePrices[upgradeLevel];
            btnUpgrade.interactable = X.i.currentCoinCount >= upgradePrices[upgradeLevel];
        }

        // Text is refreshed last, so it reflects the new level and the maxed state.
        RefreshText();
    }

    /// <summary>
    /// Redraws the pips at once, with no fade, then updates the text and button to match the
    /// current level and coins.
    /// </summary>
    public void RefreshEverything()
    {
        for (int i = 0; i < upgradeLevel; i++)
        {
            activeUpgradeLevels[i].gameObject.SetActive(true);
            activeUpgradeLevels[i].GetComponent<Image>().color = Color.white;
        }

        RefreshText();
        RefreshBtn();
    }

    public void RefreshBtn()
    {
        // Skips the check when the button is hidden, as at level 5, so no price is read at
        // upgradeLevel.
        if (btnUpgrade.gameObject.activeInHierarchy)
        {
            btnUpgrade.interactable = X.i.currentCoinCount >= upgradePrices[upgradeLevel];
        }
    }
}
