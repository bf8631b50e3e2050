using System;
using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// Results of a run: score, distance and coins with the character's bonuses, the multiplier and
/// the three objectives. The run's coins are banked when the results are set. A tap runs
/// onComplete and returns to the menu with the chest found in the run.
/// </summary>
public class GameEndlessGameOver : MonoBehaviour
{
    [Header("Objects")]
    public CustomAnimation thisAnim;
    public TextMeshProUGUI txtScore;
    public TextMeshProUGUI txtDistance;
    public TextMeshProUGUI txtCoins;
    public TextMeshProUGUI txtMultiplier;

    [Header("Variables")]
    public Action onComplete;

    private Sequence objectivesSequence;
    private bool canClick;

    /// <summary>
    /// Bonuses are applied as in UIManager.GameSaveProgress: 200 coins with COINS_BONUS 15 give
    /// 200 + ceil(30) = 230, which are added to the balance here.
    /// </summary>
    public void SetPanel()
    {
        UIManager ui = UIManager.i;
        int score = ui.gameScoreCount + Mathf.CeilToInt(ui.gameScoreCount * (X.i.SCORE_BONUS / 100f));
        int coins = ui.gameCoinsCount + Mathf.CeilToInt(ui.gameCoinsCount * (X.i.COINS_BONUS / 100f));
        txtScore.text = score.ToString();
        txtDistance.text = Mathf.FloorToInt(ui.gamePlayerDistanceRan) + " m";
        txtCoins.text = coins.ToString();
        txtMultiplier.text = "x" + ObjectivesController.i.currentMultiplier;

        X.i.currentCoinCount += coins;

        // Each objective's result animation plays in turn once the panel has shown.
        objectivesSequence = DOTween.Sequence();
        objectivesSequence.Pause();
        foreach (ObjectiveData objective in ObjectivesController.i.currentObjectives)
        {
            Tween result = objective.ShowOnResult();
            objectivesSequence.AppendCallback(() => { result.Play(); });
            objectivesSequence.AppendInterval(0.35f);
        }
        // All three objectives done raise the multiplier; the next run start brings the next set.
        ObjectivesController.i.StartCoroutine(ObjectivesController.i.UpdateProgreeBar());
    }

    public void Show()
    {
        canClick = true;
        thisAnim.onShowAnimationEnd = () =>
        {
            thisAnim.onShowAnimationEnd = null;
            objectivesSequence.Play();
        };
        thisAnim.Show(0);
    }

    public void Hide(Action onHidden)
    {
        thisAnim.onHideAnimationEnd = () =>
        {
            thisAnim.onHideAnimationEnd = null;
            if (onHidden != null) onHidden();
        };
        thisAnim.Hide(0);
    }

    /// <summary>
    /// Acts once per Show. The chest is read before onComplete, whose reset clears it.
    /// </summary>
    public void Clicked()
    {
        if (!canClick) return;
        canClick = false;
        AudioManager.i.PlaySound(SND_UI.BTN);
        CHEST_LEVEL chest = UIManager.i.player.playerFoundChest;
        if (onComplete != null) onComplete();
        UIManager.i.GameResultToMenu(chest);
    }
}
