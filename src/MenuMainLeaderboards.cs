using UnityEngine;

/// <summary>
/// Leaderboard panel of the main menu.
/// </summary>
public class MenuMainLeaderboards : MonoBehaviour
{
    [Header("Objects")]
    public CustomAnimation thisAnim;

    public void Hide()
    {
        thisAnim.Hide(0);
    }
}
