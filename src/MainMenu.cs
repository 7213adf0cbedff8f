/*
 * Ship-selection menu screen that shows the current ship's name, position in the list and stats,
 * and switches between an evolve panel, an unlock panel and a trophy requirement based on whether
 * the ship is owned and available. UpdateUI rebuilds all of this each time the screen is shown and
 * on every account, inventory, cloud-save or ship-change event while enabled. The buy handlers
 * check affordability before attempting a purchase. Starting a game is allowed only for an owned
 * ship, which is saved before the boost pick popup opens.
 */
using UnityEngine;
using SimpleTween;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(CanvasGroup))]
public class MainMenu : MenuScreen
{
	public RectTransform TopBtnPanel;
	public ShipEvolvePanel shipEvolvePanel;
	public GameObject upgradeNotif;
	public RectTransform bottomBtnPanel;
	public Button backBtn;
	public Button startSmashingBtn;

	public RectTransform shipInfoCont;
	public Text shipNameTxt;
	public Text shipIndexTxt;
	public Text shipStartSpeedTxt;
	public Text shipMaxShieldTxt;
	public Text shipMaxThrustTxt;
	public Text shipMaxHeightTxt;

	public RectTransform unlockBtnPanel;
	public Text unlockCostInGemsTxt;
	public Text unlockCostInCoinTxt;

	
	public Text minTrophyNeededTxt;
	public Image lockedImage;
	public Image trophyImage;
	
	/// <summary>
	/// Each subscription is paired with a removal in OnDisable.
	/// </summary>
	void OnEnable()
	{
		PFMgr.FBLinkAccountSuccessEvent += UpdateUI; 
		
		PFMgr.UserInventoryUpdatedEvent += UpdateUI;

		PFMgr.PlayerDataSavedToCloudEvent += UpdateUI;
		PlayerController.ShipChangedEvent += UpdateUI;
	}

	void OnDisable()
	{
		PFMgr.FBLinkAccountSuccessEvent -= UpdateUI;
		PFMgr.UserInventoryUpdatedEvent -= UpdateUI;
		PFMgr.PlayerDataSavedToCloudEvent -= UpdateUI; 
		PlayerController.ShipChangedEvent -= UpdateUI;
	}

	public override void Show(float fade, TransitionDirection direction, Callback callback)
	{
		base.Show(fade, direction, callback);
		UpdateUI();
	}

	public void OnBackBtn()
	{
		MenuSystem.Instance.ShowHomeMenu();
	}

	public override void UpdateUI()
	{
		base.UpdateUI();
		// The top panel is only switched on here, never off, so it stays visible if it was already
		// active outside the menus.
		if(GameManager.currGameState == GameManager.GameState.InMenus){
			TopBtnPanel.gameObject.SetActive(true);	
		}
		UpdateUIForCurrentShip();	

		if(totalCurrCont != null) totalCurrCont.UpdateCurrency();
	}

	/// <summary>
	/// Affordability is checked first; on a shortfall only the insufficient-funds message is shown
	/// and no purchase is attempted.
	/// </summary>
	public void OnBuyShipWithCoins()
	{
		PlayerModel ship = PlayerController.Instance.Ship;
		if(ship.CanAfford(DBMgr.CURRENCY.COIN))
			ship.TryPurchase(DBMgr.CURRENCY.COIN);
		else
			GameManager.ShowInsufficientFunds(DBMgr.CURRENCY.COIN);
	}
    
    public void OnBuyShipWithGems()
	{
		PlayerModel ship = PlayerController.Instance.Ship;
		if(ship.CanAfford(DBMgr.CURRENCY.GEM))
			ship.TryPurchase(DBMgr.CURRENCY.GEM);
		else
			GameManager.ShowInsufficientFunds(DBMgr.CURRENCY.GEM);
	}

    public void UpdateUIForCurrentShip()
    {
        PlayerModel ship = PlayerController.Instance.Ship;
		if(ship != null){
			shipNameTxt.text = ship.displayName;
            // IndexID is zero-based: the first of 5 ships reads "1/5".
            shipIndexTxt.text = (ship.IndexID+1) + "/" + PlayerController.Instance.allShips.Length;
			shipStartSpeedTxt.text = " " + ship.StartSpeed;
			shipMaxShieldTxt.text = ship.MaxShield+ "";
			shipMaxThrustTxt.text = ship.MaxThrust+ "";
			shipMaxHeightTxt.text = ship.MaxHeight+ "";

			if(startSmashingBtn != null)
				startSmashingBtn.gameObject.SetActive(ship.IsOwned);
			if(upgradeNotif != null)
				upgradeNotif.gameObject.SetActive(!ship.IsFullyUpgraded());	

			// The punch plays on every refresh, including event-driven ones.
			if(shipInfoCont != null){
                iTween.PunchScale(shipInfoCont.gameObject, new Vector3(0.25f,0.25f,0.25f), 1.0f);
            }

			// An available but unowned ship shows the lock and unlock panel; an unowned,
			// unavailable ship shows the trophy image and requirement; an owned and available ship
			// gets the evolve panel.
			lockedImage.gameObject.SetActive(ship.IsAvailable && !ship.IsOwned);
			trophyImage.gameObject.SetActive(!ship.IsOwned && !ship.IsAvailable);

			if(minTrophyNeededTxt != null){
				minTrophyNeededTxt.gameObject.SetActive(!ship.IsOwned && !ship.IsAvailable);	
				minTrophyNeededTxt.text = string.Empty + ship.MinTrophy;
			}
			
			shipEvolvePanel.ToggleEvolveShipUI(ship.IsOwned && ship.IsAvailable);
			unlockBtnPanel.gameObject.SetActive(ship.IsAvailable && !ship.IsOwned);
			// Runs for every ship that is not both owned and available. An available ship gets the
			// unlock message, otherwise trophy progress such as "Need more Trophy 12/20". The
			// costs are written even when the unlock panel is hidden.
			if(!ship.IsAvailable || !ship.IsOwned){
				string str = ship.IsAvailable ? "Drone needs to be \nUnlocked" : "Need more Trophy " + DBMgr.TotalTrophy + "/" + ship.MinTrophy;
				InfoPopup.Instance.PunchInfo(str, Color.red, 3.0f);
				unlockCostInGemsTxt.text = ship.buyCostInGems + "";
				unlockCostInCoinTxt.text = ship.buyCostInCoins + "";				
			}
		}	
    }

	/// <summary>
	/// Unowned ships do nothing here.
	/// </summary>
	public void OnStartEndlessGameBtn(bool isQuickStart)
	{
        if(PlayerController.Instance.Ship.IsOwned){
            PlayerController.Instance.SaveCurrentShipModel();
            PopupMgr.Instance.ShowPopupByType(Constants.PopupType.BOOST_PICK_POPUP);
        }

	}	
	
}
