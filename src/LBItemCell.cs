/*
 * Fills one leaderboard row button from a PlayFab leaderboard entry or blanks it. UpdateToDefault
 * hides the picture, clears the texts and disables clicks. UpdateData shows the entry's stat as
 * either a distance or a plain score, shows its name and one-based rank, and tints the local
 * player's row yellow. Each UI field is optional and is skipped when unassigned.
 */
using UnityEngine;
using UnityEngine.UI;
using PlayFab.ClientModels;


/// <summary>
/// This class is attached to leaderboard prefab.
/// </summary>
public class LBItemCell : Button
{
    public Image profilePic;
    public Text rankTxt;
    public Text nameTxt;
    public Text bestSmashScoreTxt;
    public Text bestDistanceTxt;
    public Text isYouTxt;

    /// <summary>
    /// sets all UI attributes to default.
    /// </summary>
    public void UpdateToDefault()
    {

        if (profilePic != null)
        {
            profilePic.gameObject.SetActive(false);
        }

        if (rankTxt != null)
            rankTxt.text = string.Empty;

        if (nameTxt != null)
            nameTxt.text = string.Empty;

        if (bestSmashScoreTxt != null)
            bestSmashScoreTxt.text = string.Empty;

        if (bestDistanceTxt != null)
            bestDistanceTxt.text = string.Empty;

        if (isYouTxt != null)
            isYouTxt.text = string.Empty;

        // An empty cell cannot be clicked; UpdateData turns this back on.
        interactable = false;
    }

    /// <summary>
    /// Update the cell for given player
    /// </summary>
    /// <param name="entry">Player leaderboard entry for this cell</param>
    public void UpdateData(PlayerLeaderboardEntry entry, bool isScore = false)
    {
        
        // The local player is matched by display name alone, so any entry with the same display
        // name is also highlighted.
        bool isYou = (PFMgr.PF_diplayName == entry.DisplayName);

        interactable = true;

        if (profilePic != null)
        {
            profilePic.gameObject.SetActive(true);
        }

        if (bestDistanceTxt != null)
        {
            
            // Both stat texts receive the same StatValue, and isScore picks which one is visible:
            // the distance text when false, the score text when true.
            bestDistanceTxt.text = "Distance: " + entry.StatValue + " m";
            bestDistanceTxt.gameObject.SetActive(!isScore);

            // 내 점수는 노란색 강조
            bestDistanceTxt.color = isYou ? Color.yellow : Color.white;
        }

        if (bestSmashScoreTxt != null)
        {
            bestSmashScoreTxt.text = string.Empty + entry.StatValue;
            bestSmashScoreTxt.gameObject.SetActive(isScore);

            // 내 점수는 노란색 강조
            bestSmashScoreTxt.color = isYou ? Color.yellow : Color.white;
        }


        if (nameTxt != null)
        {
            if (string.IsNullOrEmpty(entry.DisplayName))
            {
                // With no display name, the row shows Player_ plus the last eight characters of
                // the PlayFab ID, in font size 12 instead of 18.
                nameTxt.text = "Player_" + entry.PlayFabId.Substring(entry.PlayFabId.Length - 8, 8);
                nameTxt.fontSize = 12;
            }
            else
            {
                nameTxt.text = entry.DisplayName;
                nameTxt.fontSize = 18;
            }

            // 내 점수는 노란색 강조
            nameTxt.color = isYou ? Color.yellow : Color.white;
        }


        if (rankTxt != null)
        {
            
            // Position is zero-based, so position 0 is shown as rank 1.
            rankTxt.text = string.Empty + (entry.Position + 1);

            // 내 점수는 노란색 강조
            rankTxt.color = isYou ? Color.yellow : Color.white;
        }      
    }

}
