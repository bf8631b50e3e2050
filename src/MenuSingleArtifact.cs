/*
 * Drives one relic slot of the artifacts menu: Init fills it from a SingleArtifact or, for null,
 * an empty placeholder, and Show then plays its animations. Show queues a chain: entry animation,
 * then the progress bar with a counting label, then for a finished relic a swap from the progress
 * panel to the sell panel whose scrambled text enables the sell button. HAS_ARTIF is checked again
 * inside the queued callbacks, since a sale or a new Init can change it while they wait. Init must
 * come before Show, which reads the counts and flag it sets.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuSingleArtifact : MonoBehaviour
{
    #region NATURE

	[Header("Objects")]
    public TextMeshProUGUI txtArtifactName;
    public TextMeshProUGUI txtArtifactInfo;
    public TextMeshProUGUI txtArtifactProgress;
    public TextMeshProUGUI txtArtifactReward;
    public CustomAnimationProgressBar progProgress;
    public CustomAnimation thisAnim;
    public CustomAnimation animArtProg; 
    public CustomAnimation animArtSell;
    public CustomAnimation animPriceSell;
    public Button btnSell;
    public Image sprIcon;

    [Header("Variables")]
    public int countCurrCollected;
    public int countCollected;
    public int countNeeded;
    public int reward;
    public int artID;
    string artNameID;
    string artDescID;
    bool HAS_ARTIF;
    SingleArtifact artZaloha;

    public void Init(SingleArtifact art)
    {   
        if (art == null)
        {
            InitHidden();
            HAS_ARTIF = false;
            artNameID = artDescID = null;
            return;
        }
        gameObject.SetActive(true);
        HAS_ARTIF = true;
        artNameID = art.strName;
        artDescID = art.strDescr;
        txtArtifactName.text = LocalizationManager.i.GetText(art.strName);
        txtArtifactInfo.text = LocalizationManager.i.GetText(art.strDescr);
        countCollected = art.collected;
        countNeeded = art.requierd;
        reward = art.reward;
        txtArtifactReward.text = "<sprite index=0> " + reward;
        sprIcon.sprite = X.i.sprArtifacts[art.sprID];
        sprIcon.SetNativeSize();
        sprIcon.color = Color.white;
        sprIcon.transform.localScale = Vector2.one * 0.65f;
        artID = art.sprID;


        animArtProg.ShowImmediate();
        animArtSell.HideImmediate();


        // When the count changed while the slot is off screen, the label restarts at 0 so Show
        // counts up from zero; a visible slot keeps its old value and counts only the difference,
        // e.g. 3 to 5.
        if (countCollected != countCurrCollected)
        {
            if (!thisAnim.visible)
            {
                countCurrCollected = 0;
            }
        }
        // The text and bar are set for every relic, also one whose count equals the old counter.
        txtArtifactProgress.text = countCurrCollected + "/" + countNeeded;
        // Float division: 4 of 10 gives 0.4; with countNeeded 0 it yields Infinity or NaN instead
        // of throwing.
        progProgress.percProgress = (float)countCollected / countNeeded;

        thisAnim.ResetEvents();
        progProgress.ResetEvents();
        animArtProg.ResetEvents();
        animArtSell.ResetEvents();
        btnSell.interactable = false;

    }

    /// <summary>
    /// Empty-slot state: placeholder name and icon, bar drawn at 0 at once and all counts 0; the
    /// description text is not touched.
    /// </summary>
    void InitHidden()
    {
        gameObject.SetActive(true);
        txtArtifactName.text = LocalizationManager.i.GetText(LString.ART_NONE);
        animArtProg.ShowImmediate();
        animArtSell.HideImmediate();
        sprIcon.sprite = X.i.sprNoArtifact;
        sprIcon.SetNativeSize();
        sprIcon.color = Color.HSVToRGB(0.0916666707f, 0.439999998f, 0.75f);
        sprIcon.transform.localScale = Vector2.one;
        btnSell.interactable = false;
        progProgress.percProgress = 0;
        progProgress.UpdateBar(true);
        countCollected = 0;
        countCurrCollected = 0;
        countNeeded = 0;
        txtArtifactProgress.text = "0";
    }

    public void Show(float delay = 0f)
    {
        if (HAS_ARTIF && countCollected < countNeeded)
        { 
            animArtProg.ShowImmediate();
            animArtSell.HideImmediate(); 
        }
        btnSell.interactable = false;
        // Operators group as A || B || (C && D): the bar restarts from empty when the slot is
        // hidden, the label is ahead of the count, or the bar sits above a lower target, e.g. bar
        // 0.8 and target 0.5; a higher target keeps the bar so it grows from its current fill.
        if (!thisAnim.visible || countCollected < countCurrCollected || !Mathf.Approximately(progProgress.percProgress, ((float)countCollected / countNeeded)) && !(((float)countCollected / countNeeded) > progProgress.percProgress))
        {
            // Draws the bar at 0 immediately, then restores the target so the later
            // progProgress.Show animates up to it.
            var zaloha = progProgress.percProgress;
            progProgress.percProgress = 0;
            progProgress.UpdateBar(true);
            progProgress.percProgress = zaloha;
            countCurrCollected = 0;
            btnSell.interactable = false;
        }
        
        thisAnim.onShowAnimationEnd = () =>
        {
            if (HAS_ARTIF){
                progProgress.Show(0.2f);

                if (countCurrCollected != countCollected){
                    // Counts the label to countCollected with the bar's duration, ease and the
                    // same 0.2 s delay, so number and bar move together; OnUpdate rewrites the
                    // text at each step.
                    DOTween.To(() => countCurrCollected, x => countCurrCollected = x, countCollected, progProgress.showTime)
                       .SetDelay(0.2f)
                       .SetEase(progProgress.showEase)
                       .OnUpdate(() =>
                       {
                           txtArtifactProgress.text = countCurrCollected + "/" + countNeeded;
                       });
                }

                if (countCollected >= countNeeded && HAS_ARTIF){
                    // Runs only after the bar finishes filling: the progress panel is hidden, and
                    // the end of that hide shows the sell panel.
                    progProgress.onShowAnimationEnd = () =>
                    {
                        if (HAS_ARTIF){
                            animArtProg.onHideAnimationEnd = () =>
                            {
                                animArtSell.Show(0);
                                animArtProg.onHideAnimationEnd = null;
                            };
                        }

                        animArtSell.onShowAnimation = () =>
                        {
                            if (HAS_ARTIF){
                                // The sell button becomes interactable only in the completion
                                // callback of this scramble.
                                CustomTween.Scramble(txtArtifactInfo, txtArtifactInfo.text, 0.6f, animArtSell.showTime - 0.1f, () =>
                                {
                                    btnSell.interactable = true;
                                });

                                // The price appears 0.7 s after the sell panel's own show time.
                                animPriceSell.Show(animArtSell.showTime + 0.7f);
                                animArtSell.onShowAnimation = null;
                            }
                        };
                        if (animArtProg.visible && HAS_ARTIF){ 
                            animArtProg.Hide(0);
                        }

                    };
                }
            }
            // Cleared after one run so a later thisAnim.Show replays the chain only if Show queues
            // it again.
            thisAnim.onShowAnimationEnd = null;
        };

        thisAnim.Show(delay); 

        // For an empty slot the placeholder is applied again after thisAnim.Show starts, and the
        // price is hidden.
        if (!HAS_ARTIF)
        {
            animArtProg.ShowImmediate(); 
            animPriceSell.Hide(0);
            btnSell.interactable = false;
            InitHidden();
        }
    }
    public void SellThisArtifact()
    {
        btnSell.interactable = false;
        // Gems are added and the slot marked empty only when ArtifactSold returns true; the page
        // is rebuilt and artifacts saved in either case.
        if (X.i.ArtifactSold(artID))
        {
            HAS_ARTIF = false;
            X.i.currentGemsCount += reward;
            UIManager.i.MenuUpdateGemsCount(1f);
            AudioManager.i.PlaySound(SND_UI.ART_SELL, 1);
        }
        UIManager.i.InitArtifactsPage();
        X.i.SaveArtifacts();
    }

    public void RefreshTexts()
    {
        // Skips empty slots, whose keys Init set to null, and objects not active in the hierarchy.
        if (artNameID == null || artDescID == null || artNameID == "" || artDescID == "" || !gameObject.activeInHierarchy) return;

        txtArtifactName.text = LocalizationManager.i.GetText(artNameID);
        txtArtifactInfo.text = LocalizationManager.i.GetText(artDescID);
    }

    #endregion NATURE
}
