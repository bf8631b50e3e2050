using UnityEngine;

/// <summary>
/// Ability meter of the run: coins fill it toward coinsRequired, and a full meter activates the
/// character's ability. A timed ability drains it over the ability's distance.
/// </summary>
public class GameUpperPanel : MonoBehaviour
{
    [Header("Objects")]
    public CustomAnimationProgressBar progressBar;

    [Header("Variables")]
    public int coinsRequired;
    public int coinsCollected;
    bool draining;
    float drainStart;
    int drainDistance;

    /// <summary>
    /// Adds collected coin value. When the meter fills, the ability is activated; an ability that
    /// does not stay active (the idol) starts the meter again from empty.
    /// </summary>
    public void UpdateProgress(int value)
    {
        coinsCollected += value;
        progressBar.percProgress = Mathf.Clamp01((float)coinsCollected / coinsRequired);
        progressBar.UpdateBar(false);
        if (coinsCollected < coinsRequired) return;

        UIManager.i.GameActivateSpecialAbility();
        if (!X.i.PLAYER_ABILITY_ACTIVE) ResetPanel();
    }

    /// <summary>
    /// The meter runs from full to empty while the player runs distance metres.
    /// </summary>
    public void ResetOverDistance(int distance)
    {
        draining = true;
        drainStart = UIManager.i.player.playerDistanceRan;
        drainDistance = distance;
        progressBar.percProgress = 1f;
        progressBar.UpdateBar(true);
    }

    /// <summary>
    /// Empty meter, count from zero, requirement taken from X.i.playerAbilityRequired.
    /// </summary>
    public void ResetPanel()
    {
        draining = false;
        coinsCollected = 0;
        coinsRequired = X.i.playerAbilityRequired;
        progressBar.percProgress = 0f;
        progressBar.UpdateBar(true);
    }

    void Update()
    {
        if (!draining) return;
        float ran = UIManager.i.player.playerDistanceRan - drainStart;
        progressBar.percProgress = drainDistance > 0 ? Mathf.Clamp01(1f - ran / drainDistance) : 0f;
        progressBar.UpdateBar(true);
        if (progressBar.percProgress <= 0f) draining = false;
    }
}
