/*
 * Drives one upgrade button for a single ship feature. UpdateInfo reads the current ship's level,
 * cost and full flag and passes them to SetLevelTo, which draws the bar and animates the cost. A
 * click in OnUpgradeThisFeature checks the coins, raises the matching level, deducts the coins and
 * starts a save with a full-screen cover. The panel's save-finished handler then calls UpdateInfo
 * again to show the new state.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (Button))]
public class ShipUpgradeCont : MonoBehaviour
{
	/// <summary>
	/// Selects which ship level this control reads and raises; the same value also appears as the
	/// feature label and in the coin log text.
	/// </summary>
	public DBMgr.ShipFeature featureType;
	
	public ButtonedProgressBar levelProgress;
	public ButtonedProgressBar levelShadow;
	
	public Text featureLblTxt;
	public Text featureFillPercentTxt;
	
	public Image coinImage;
	public Text upgradeCostTxt;
	
	public void Start()
	{
		Button btn = this.GetComponent<Button>();
		if (btn)
		{
			btn.onClick.AddListener(() => OnUpgradeThisFeature());
		}
	}

	public void SetLevelTo(int level, int upgradeCost, bool isFull,  string featureName)
	{
		levelProgress.SetLevel(level);
		
		coinImage.gameObject.SetActive(!isFull);
		
		featureLblTxt.text = featureName;
		// At full level the text reads "MAX" and the coin icon is hidden; otherwise the number set
		// here is overwritten by the tween below.
		upgradeCostTxt.text = (isFull)? "MAX": "" + upgradeCost;
		
		if (!isFull)
		{
			// iTween calls the onupdate method by its name on this GameObject, so the string must
			// stay equal to onUpdateCost; the cost counts up from 0 over half a second.
			iTween.ValueTo(this.gameObject,iTween.Hash("from", 0, 
													   "to", upgradeCost, 
													   "onupdate", "onUpdateCost", 
													   "time", 0.5f
													  ));
		}
	}
	
	/// <summary>
	/// Receives each tweened float and truncates it toward zero, so the label climbs in whole
	/// coins.
	/// </summary>
	private void onUpdateCost(float cost)
	{
		upgradeCostTxt.text = "" + (int)cost;
	}
	
	public void UpdateInfo()
	{
		// Outside the menus this does nothing, so the labels keep their last values.
		if (GameManager.currGameState == GameManager.GameState.InMenus)
        {
        	// Stored levels start at 0, so both sides get 1 added: a stored level of 2 with a
        	// maximum of 5 shows "3/6".
        	int maxLevel = Constants.MAX_SHIP_UPGRADE + 1;
        	
        	PlayerModel currShip = PlayerController.Instance.Ship;
        	if (currShip != null)
        	{
        		int currFeatLevel = currShip.FeatureLevel(this.featureType) + 1;
				int upgradeCost = currShip.UpgradeCost(this.featureType);
				bool isFull = currShip.IsFeatureFull(this.featureType);

				featureFillPercentTxt.text = "" + currFeatLevel + "/" + maxLevel;
				SetLevelTo(currFeatLevel, upgradeCost, isFull, this.featureType.ToString());
        	}
        }
	}
	
	public void OnUpgradeThisFeature()
	{
		// Taps are rejected while a player-data save is running, so a second upgrade does not
		// start on top of the pending one.
		if (PFMgr.IsSavePlayerDateInProgress)
		{
			InfoPopup.Instance.ShowMessage("Upgrading in progress ...", 1f, 0.5f, Color.red);
			return;
		}
		
		SoundManager.Instance.PlayElectronicClickSfx("Click_Electronic_07");
		
		PlayerModel currShip = PlayerController.Instance.Ship;
        int upgradeCost = currShip.UpgradeCost(this.featureType);

        // The upgrade only goes ahead when the feature is below its maximum and the cost is at
        // most the coin total. Failures are then split into "Max" or insufficient funds.
        if (!currShip.IsFeatureFull(this.featureType) && (upgradeCost <= DBMgr.TotalCoins))
        {
            PlayerController.Instance.ShowShipUpgradeParticles(3f);
            
            int oldLevel = 0;
			int newLevel = 0;
            if (this.featureType == DBMgr.ShipFeature.SMASH)
			{
				oldLevel = currShip.SmashLevel;
				// Mathf.Clamp works on floats, so the result is cast back to int. Clamping keeps
				// the level within 0 to MAX_SHIP_UPGRADE.
				currShip.SmashLevel = (int)Mathf.Clamp(currShip.SmashLevel + 1, 0f, Constants.MAX_SHIP_UPGRADE);
				newLevel = currShip.SmashLevel;
			}

			if (this.featureType == DBMgr.ShipFeature.HANDLING)
			{
				oldLevel = currShip.HandlingLevel;
				currShip.HandlingLevel = (int)Mathf.Clamp(currShip.HandlingLevel + 1, 0f, Constants.MAX_SHIP_UPGRADE);
				newLevel = currShip.HandlingLevel;
			}

			if (this.featureType == DBMgr.ShipFeature.THRUST)
			{
				oldLevel = currShip.ThrustLevel;
				currShip.ThrustLevel = (int)Mathf.Clamp(currShip.ThrustLevel + 1, 0f, Constants.MAX_SHIP_UPGRADE);
				newLevel = currShip.ThrustLevel;
			}
            
            bool showFullScreenCover = true;
			InfoPopup.Instance.TogglePurchaseProgress(showFullScreenCover, " upgrade ..", Color.yellow);

			// Coins are taken off by passing the cost as a negative amount. The text records the
			// feature, the ship's item id and the old and new levels.
			DBMgr.Instance.UpdateVCS(DBMgr.CURRENCY.COIN, -upgradeCost,
			                         "Upgrded: " + this.featureType.ToString() + "for: +" + currShip.itemID + " OldLvl: " + oldLevel + " NewLvl: " + newLevel);
			                         
			// The same full-screen flag goes to the save, matching the cover shown just above.
			// When the save ends, the panel's save events trigger the refresh.
			DBMgr.Instance.SaveData(showFullScreenCover);
            
            PilotController.Instance.AnimatePilot();
        }
        else if(currShip.IsFeatureFull(this.featureType))
        {
        	InfoPopup.Instance.PunchInfo("Max " + this.featureType ,Color.cyan, 2f);
        }
        else
        {
            GameManager.ShowInsufficientFunds(DBMgr.CURRENCY.COIN);
        }
	}
	
}
