/*
 * Home screen menu. Showing it refreshes the UI, tells GameManager that the home menus were
 * entered, and focuses the start button. While enabled, it listens to PlayFab, ship and pilot
 * change events and reruns UpdateUI, which fills in scores, currency, the display name and
 * notification badges. Button handlers route to popups, the main menu, game start or a rewarded
 * video.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HomeMenu : MenuScreen
{

		public Button StartSmashingBtn;
		public Button mistryGifyBtn;
		public RectTransform shipSelectCont;

		/// <summary>
		/// Tracks whether the ship picker is visible; ToggleShipSelect flips this flag and mirrors
		/// it onto shipSelectCont.
		/// </summary>
		private bool isShipSelectVisible;

		public RectTransform topScoreCont;
		public Text allTimeTopScoreTxt;
		public Text thisWeekBestScoreTxt;

		public GameObject settingsNotifObj;

		public InputField userDisplayNameInput;
		public GameObject userNameNotifObj;

		public override
		void Show (float fade, MenuScreen.TransitionDirection direction, SimpleTween.Callback callback)
		{
				base.Show (fade, direction, callback);
		
				UpdateUI ();
				GameManager.Instance.OnEnterHomeMenus ();

				// Selecting the start button gives controller or keyboard navigation a starting
				// focus on the home screen.
				EventSystem.current.SetSelectedGameObject (StartSmashingBtn.gameObject);
		}
	
		void OnEnable ()
		{
				// Each handler added here is removed in OnDisable; without that pairing, a
				// disabled menu would keep rebuilding its UI on these events.
				PFMgr.FBLinkAccountSuccessEvent += UpdateUI;
				PFMgr.UseDataRecievedEvent += UpdateUI;
				PFMgr.UserInventoryUpdatedEvent += UpdateUI;
				PFMgr.UserStatsUpdatedEvent += UpdateUI;

				PlayerController.ShipChangedEvent += UpdateUI;
				PilotController.PilotChangedEvent += UpdateUI;
		}
	
		void OnDisable ()
		{
				PFMgr.FBLinkAccountSuccessEvent -= UpdateUI;
				PFMgr.UseDataRecievedEvent -= UpdateUI;
				PFMgr.UserInventoryUpdatedEvent -= UpdateUI;
				PFMgr.UserStatsUpdatedEvent -= UpdateUI;

				PlayerController.ShipChangedEvent -= UpdateUI;
				PilotController.PilotChangedEvent -= UpdateUI;
		}


		//#############################################################
		//			UPDATE UI METHODS
		//#############################################################
		public override void UpdateUI ()
		{
				
				base.UpdateUI ();

				if (PlayerController.Instance.Ship != null) {
						PlayerController.Instance.Ship.UpdateWobble ();
				}
			
				if (allTimeTopScoreTxt) {
						allTimeTopScoreTxt.text = "All Time Best: " + DBMgr.TopScore;
				}
		
				if (thisWeekBestScoreTxt) {
						thisWeekBestScoreTxt.text = "This Week: " + DBMgr.RecordScore;	
				}

				if (mistryGifyBtn != null) {
						mistryGifyBtn.gameObject.SetActive (!Constants.IsOffline);
				}

				if (totalCurrCont != null) {
						totalCurrCont.UpdateCurrency ();	
				}

				// This badge and the username badge are both shown while the player has no display
				// name.
				if (settingsNotifObj != null) {
						settingsNotifObj.SetActive (string.IsNullOrEmpty (PFMgr.PF_diplayName));
				}

				if (userDisplayNameInput != null) {
						userDisplayNameInput.gameObject.SetActive (true);
						// A null or empty name shows the placeholder.
						userDisplayNameInput.text = string.IsNullOrEmpty (PFMgr.PF_diplayName) ? "username ?" : PFMgr.PF_diplayName.ToString ();
				}

				if (userNameNotifObj != null) {
						userNameNotifObj.SetActive (string.IsNullOrEmpty (PFMgr.PF_diplayName));
				}
		}

		public void ToggleShipSelect ()
		{
				isShipSelectVisible = !isShipSelectVisible;

				if (shipSelectCont != null) {
						shipSelectCont.gameObject.SetActive (isShipSelectVisible);
				}
		}

		public void OnEndDisplayNameEdit ()
		{
				// The "username ?" placeholder, left unedited, is not sent as a name.
				if (userDisplayNameInput.text == "username ?")
						return;
				// Any other text, including an empty string, is sent to PFMgr as the new display
				// name.
				PFMgr.Instance.OnUpdateUserDisplayName (userDisplayNameInput.text);
		}

		public void OnBoostBtn ()
		{
				PopupMgr.Instance.ShowPopupByType (Constants.PopupType.BOOST_PICK_POPUP);
		}

		public void OnUpdgradBtn ()
		{
				MenuSystem.Instance.ShowMainMenu ();	
		}

		public void OnStartEndlessGameBtn (bool isQuickStart)
		{
				// An unowned ship sends the player to the main menu instead of starting. An owned
				// ship either starts at once on quick start or opens the boost picker first.
				if (PlayerController.Instance.Ship.IsOwned) {
						if (isQuickStart) {
								GameManager.Instance.OnStartGamePressed ();
						} else {
								PopupMgr.Instance.ShowPopupByType (Constants.PopupType.BOOST_PICK_POPUP);
						}
				} else {
						MenuSystem.Instance.ShowMainMenu ();
				}
		}

		public void OnSettingsBtn ()
		{
				PopupMgr.Instance.ShowPopupByType (Constants.PopupType.SETTINGS_POPUP);
		}

		public void OnStoreBtn ()
		{
				PopupMgr.Instance.ShowPopupByType (Constants.PopupType.SHOP_POPUP);
		}

		public void OnMistryGiftBtn ()
		{
				// The rewarded video is offered only when AdMgr reports that one can be shown;
				// otherwise the tap does nothing.
				if (AdMgr.Instance.CanShowRewardedVideo) {
						AdMgr.Instance.ShowRewardVideo (DBMgr.Instance.RewardCoinsForAdView, DBMgr.WATCH_AD_REWARD.EARN_COIN, null);
				}
		}
}
