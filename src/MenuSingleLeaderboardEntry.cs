using UnityEngine;
using TMPro;

/// <summary>
/// Script attached to a gameobject used for displaying one leaderboard entry in a menu.
/// Requires: LeaderboardEntry.cs
/// </summary>
public class MenuSingleLeaderboardEntry : MonoBehaviour
{

    [Header("Objects")]
    public TextMeshProUGUI txtPlayerName;
    public TextMeshProUGUI txtPlayerScore;
    public GameObject[] objIsPlayer;

    [Header("Variables")]
    public LeaderboardEntry entry;

    /// <summary>
    /// Initializes component for UI display with information from newEntry variable.
    /// </summary>
    public void Init(LeaderboardEntry newEntry = null, bool changeName = false)
    {
        // Sets entry
        if (newEntry == null)
        {
            // If no new entry and class variable is not set, display error
            if (entry == null)
            {
                // With no stored entry there is nothing to show, so an error line is displayed and
                // later fields are not read.
                txtPlayerName.text = "Error getting entry";
                txtPlayerScore.text = "";

                return;
            }
            // Otherwise don't do anything
        }
        else
        {
            // If a new entry is provided, set class variables and start init
            entry = newEntry;
        }

        // Check if entry is a loading place entry
        if (entry.rank == -1)
        {
            // Only a loading placeholder, not shown in game
            txtPlayerName.text = "...";
            txtPlayerScore.text = "";

            return;
        }

        // Rank 0 leaves the row blank.
        if (entry.rank == 0)
        {
            txtPlayerName.text = "";
            txtPlayerScore.text = "";

            return;
        }


        // Init text
        txtPlayerName.text =
            entry.rank + ". " +
            ((entry.isPlayer && changeName) ? "You" : entry.name);

        // A positive score is shown; otherwise distance in metres is used.
        if (entry.score > 0)
        {
            txtPlayerScore.text = "" + entry.score;
        }
        else
        {
            txtPlayerScore.text = "" + entry.distance + " m";
        }
        // Init visual mark if entry is player
        if(!gameObject.activeInHierarchy) 
            gameObject.SetActive(true);

        // Player markers need a real rank, so a player's placeholder never shows them.
        foreach(GameObject o in objIsPlayer)
            o.SetActive(entry.isPlayer && entry.rank > 0);
    }
}
