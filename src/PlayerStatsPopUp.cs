/*
 * Shows the player's record and lifetime totals, read fresh from DBMgr each time the popup opens,
 * so values saved since the last view appear without further calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerStatsPopUp : BasePopView 
{
	public Text recordScoreTxt;
    public Text recordDistanceTxt;

    public Text recordSmashesTxt;
    public Text recordWordsTxt;

    public Text totalCrashesTxt;
    public Text totaldDistanceTxt;
    public Text totalSmashesTxt;
    public Text totalWordsTxt;

	public override void OnShowPopup()
	{
		base.OnShowPopup();

		UpdateStatsUI();
	}

	public override void OnHidePopup()
	{
		base.OnHidePopup();
	}


	public void UpdateStatsUI()
	{
		// Concatenating with string.Empty turns each number into its plain decimal text with no
		// units or separators.
		recordScoreTxt.text			=	string.Empty+DBMgr.RecordScore;
        recordDistanceTxt.text      =   string.Empty + DBMgr.RecordDistance;
        recordSmashesTxt.text       =   string.Empty + DBMgr.TopSmashed;
        recordWordsTxt.text         =   string.Empty + DBMgr.TopWords;
		totalCrashesTxt.text		=	string.Empty+DBMgr.TotalCrashes;
        totaldDistanceTxt.text      =   string.Empty + DBMgr.TotalDistance;
        totalSmashesTxt.text        =   string.Empty + DBMgr.TotalSmashes;
        totalWordsTxt.text          =   string.Empty + DBMgr.TotalWords;
    }
}
