/*
 * Shop button for one catalog item, which is either a real-money IAP or a coin bundle bought with
 * gems. While enabled, an IAP item registers with IAPMgr, and every bundle subscribes Init to the
 * PFMgr store-update event. Init reads prices, bundled currencies, a discount and proxy purchase
 * data from the PlayFab store and catalog, and fills the UI pieces that are assigned. Clicking the
 * Button on the same object calls PurchaseProduct, which either starts an IAP through IAPMgr or
 * buys the bundle through PFMgr using the cached gem price and display name. ProcessPurchase
 * handles a finished IAP: it logs analytics, then validates or proxies the purchase for the
 * selected store.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using PlayFab;
using PlayFab.ClientModels;

public class ShopIAPBundle : MonoBehaviour 
	{
		public delegate void StoreItemsUpdated();
		
		[SerializeField]	public	string	itemID;
		[Tooltip("Consume the product immediately after a successful purchase")]
		public		bool consumePurchase = true;
		public		bool	isIAPItem = true;
		public		bool	isCoinBundle;
		public		Text	packageNameTxt;

		public		Text	qtyGemsRecieveTxt;
		public		Text	qtyCoinsRecieveTxt;
		public		Text	qtyTrophyRecieveTxt;
		
		public	RectTransform priceInRMCont;
		public	Text	priceInRMTxt;
		public	RectTransform priceInGemsCont;
		public	Text	priceInGemsTxt;
		
		public	RectTransform discountCont;
		public	Text	discountTxt;

		StoreItem storeItem;
		CatalogItem	IAPCatalogItem;
		/// <summary>
		/// Init fills these from the store item. Before Init runs they stay 0, and PurchaseProduct
		/// sends priceInGems as the coin bundle price.
		/// </summary>
		uint priceInGems, priceInRM;
		uint	qtyOfCoins;
		uint	qtyOfTrophy;
		uint	qtyOfGems;
		uint	discountPer;

		string displayName = string.Empty;
		/// <summary>
		/// The proxy values come from the catalog item's CustomData and are used only on the
		/// isSamsungAppsStoreSelected path of ProcessPurchase.
		/// </summary>
		string	proxyCatalogID = string.Empty;
		string	proxyItemID = string.Empty;
		int	proxyPriceInHE;

	
		void OnEnable()
		{
			if ((IAPMgr.Instance != null) && isIAPItem)
			{
				IAPMgr.Instance.AddButton(this);
			}
			// This subscription is paired with the removal in OnDisable, so a disabled button gets
			// no store updates; the two must stay balanced.
			PFMgr.StoreItemsUpdatedEvent += Init;
		}
		
		void OnDisable()
		{
			if ((IAPMgr.Instance != null) && isIAPItem)
			{
				IAPMgr.Instance.RemoveButton(this);
			}
			PFMgr.StoreItemsUpdatedEvent -= Init;
		}

	   void  Start ()
	    {
	        var button = GetComponent<Button>();
	        if (button)
	        {
	            // Without a Button on this object, the component only displays data and never
	            // starts a purchase.
	            button.onClick.AddListener(PurchaseProduct);
	        }
	    } //! Start().
	
	public void UpdateUI()
	{
		// One-time packs hide once they are owned, while the three large gem bundles appear only
		// after the starter pack is owned.
		if(itemID == Constants.IAP_coin_doubler)
		{
			gameObject.SetActive(!DBMgr.hasCoinDoublerPack);
		}

		if(itemID == Constants.IAP_NOAds)
		{
			gameObject.SetActive(!DBMgr.hasNoAdsPack);
		}

		if(itemID == "starter_pack_bundle")
		{
			gameObject.SetActive(!DBMgr.hasStarterPack);
		}

		if (itemID == "xlarge_gem_bundle" || itemID == "ultra_gem_bundle" || itemID == "ultimate_gem_bundle")
		{
			gameObject.SetActive(DBMgr.hasStarterPack);
		}		

		// A product missing from the catalog or an empty ID is only logged, and the visibility set
		// above stays as it is.
		if (isIAPItem && !IAPMgr.Instance.HasProductInCatalog(itemID))
		{
			Debug.LogWarning("The product catalog has no product with the ID \"" + itemID + "\"");
		}

		if (string.IsNullOrEmpty(itemID))
		{
			Debug.LogError("IAPButton productId is empty");
		}
	} //! UpdateUI().

		private	void	PurchaseProduct()
		{
			// When both flags are set, isIAPItem takes precedence over isCoinBundle.
			if (isIAPItem)
			{
				IAPMgr.Instance.InitiateIAPPurchase(itemID);
			}
			else if (isCoinBundle)
			{
				PFMgr.Instance.PurchaseItem(Constants.CATALOG_VER, itemID, Constants.GEM_KEY, (int)this.priceInGems, Constants.STORE_COIN, this.displayName);
			}
			else
			{
				Debug.Log("Invalid Item Purchase");
			}
		} //! PurchaseProduct().

		public		void	Init()
		{
			// UpdateUI runs first, so the visibility rules still apply when no store item is found
			// and the method returns early.
			UpdateUI ();

			//Get Store item of the bundle.
			if (isIAPItem)
				this.storeItem = PFMgr.Instance.GetIAPItemForID(itemID);
			else if (isCoinBundle)
				this.storeItem = PFMgr.Instance.GetCoinItemForID(itemID);

			if (storeItem == null)
				return;

			//Get price details of bundle.
			storeItem.VirtualCurrencyPrices.TryGetValue(Constants.GEM_KEY, out priceInGems);
			storeItem.VirtualCurrencyPrices.TryGetValue(Constants.REAL_MONEY_KEY, out priceInRM);

			// TryGetValue leaves a price at 0 when its currency key is absent, so that price
			// container is not turned on here.
			if (priceInRMCont != null && priceInRM > 0)
			{
				priceInRMCont.gameObject.SetActive(true);
				// The real-money price is divided by 100, so 199 shows as "$ 1.99".
				this.priceInRMTxt.text = "$ " + (priceInRM / 100f).ToString("F2");
			}

			if(priceInGemsCont != null && priceInGems > 0)
			{
				priceInGemsCont.gameObject.SetActive(true);
				this.priceInGemsTxt.text = "x " + priceInGems;
			}

			// The quantity labels are hidden first and shown again below only for currencies the
			// bundle contains with a count above 0.
			if (qtyGemsRecieveTxt != null)
				qtyGemsRecieveTxt.gameObject.SetActive(false);
			if (qtyCoinsRecieveTxt != null)
				qtyCoinsRecieveTxt.gameObject.SetActive(false);

			if (qtyTrophyRecieveTxt != null)
				qtyTrophyRecieveTxt.gameObject.SetActive(false);

			//Find the IAP catalog item for this ID and grab some more details fromit.
			this.IAPCatalogItem = PFMgr.Instance.GetCatalogItemForID(itemID);
			if (IAPCatalogItem != null)
			{
				//Get display name.
				if (packageNameTxt!= null)
				{
					// displayName is set only when packageNameTxt is assigned, and it is the name
					// that both purchase paths send to PFMgr.
					this.displayName = IAPCatalogItem.DisplayName;
					this.packageNameTxt.text = displayName;
				}

				//qty of virtual currency going to get.
				if (IAPCatalogItem.Bundle != null && IAPCatalogItem.Bundle.BundledVirtualCurrencies != null)
				{											
					// If the bundle has no currency table, these quantities keep whatever values
					// an earlier Init left.
					IAPCatalogItem.Bundle.BundledVirtualCurrencies.TryGetValue(Constants.TROPHY_KEY, out this.qtyOfTrophy);
					IAPCatalogItem.Bundle.BundledVirtualCurrencies.TryGetValue(Constants.COIN_KEY, out qtyOfCoins);
					IAPCatalogItem.Bundle.BundledVirtualCurrencies.TryGetValue(Constants.GEM_KEY, out qtyOfGems);
				}
				if (qtyGemsRecieveTxt!= null && qtyOfGems > 0)
                {
                    this.qtyGemsRecieveTxt.gameObject.SetActive(true);
					this.qtyGemsRecieveTxt.text = "x " + this.qtyOfGems;
                }                

			    if (qtyCoinsRecieveTxt!= null && qtyOfCoins > 0)
                {
                    this.qtyCoinsRecieveTxt.gameObject.SetActive(true);
				    this.qtyCoinsRecieveTxt.text = "x " + this.qtyOfCoins;
                }

			    if (qtyTrophyRecieveTxt!= null && qtyOfTrophy > 0)
                {
                    this.qtyTrophyRecieveTxt.gameObject.SetActive(true);
					this.qtyTrophyRecieveTxt.text = "x " + this.qtyOfTrophy;
                }

				//Show discount amount.				
				if (IAPCatalogItem.CustomData != null)
				{
					// A missing Discount key gives 0, which hides the container; a value of 20
					// shows "+20%".
					discountPer = (uint)Constants.IntFromJSONString (IAPCatalogItem.CustomData, "Discount", 0);
					if (discountCont != null)
					{
						discountCont.gameObject.SetActive(discountPer!=0);
						if (discountTxt != null)
						discountTxt.text = "+" + discountPer + "%";
					}
				}

				//parse proxy details.
				if (IAPCatalogItem.CustomData != null)
				{
					// On a parse error the exception is dropped, so values read before the failure
					// are kept and the rest stay unchanged.
					try
					{
						proxyCatalogID = Constants.StringFromJSONString(IAPCatalogItem.CustomData, "ProxyCatalog", proxyCatalogID);
						proxyItemID = Constants.StringFromJSONString(IAPCatalogItem.CustomData, "ProxyItem", proxyItemID);
						proxyPriceInHE = Constants.IntFromJSONString(IAPCatalogItem.CustomData, "ProxyPriceInHE", proxyPriceInHE);
					}
					catch {}
				}

			}
		}
		
		public		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			DBMgr.Log("IAP Bundle Successful >> purchase ID: " + e.purchasedProduct.definition.id +" StoreSpecificID: " + e.purchasedProduct.definition.storeSpecificId + " ItemID: " + itemID);

			// A product with a different ID is only logged, but it still gets the Complete or
			// Pending result below.
			if (e.purchasedProduct.definition.id == itemID)
			{
				//Log event in Analytics mgr.
				if (e.purchasedProduct.hasReceipt)
				{
					AnalyticsMgr.Instance.LogIAPPurchaseEvent(e.purchasedProduct.definition.id, e.purchasedProduct.metadata.localizedPrice,
						                                      e.purchasedProduct.metadata.isoCurrencyCode, e.purchasedProduct.receipt);
				}
				else
				{
					AnalyticsMgr.Instance.LogIAPPurchaseEvent(e.purchasedProduct.definition.id, e.purchasedProduct.metadata.localizedPrice,
                                                              e.purchasedProduct.metadata.isoCurrencyCode, e.purchasedProduct.transactionID);
				}

				//Actual purchase event at PFMgr.
				if (IAPMgr.Instance.isSamsungAppsStoreSelected)
				{
					PFMgr.Instance.PurchaseItem(proxyCatalogID, proxyItemID, Constants.HEARTS_KEY, proxyPriceInHE, Constants.STORE_IAP, displayName);
				} else if (IAPMgr.Instance.isGooglePlayStoreSelected)
				{
					PFMgr.Instance.ValidateGoogleIAP (e);
				} else if (IAPMgr.Instance.isAmazonAppsStoreSelected)
				{
					PFMgr.Instance.ValidateAmazonIAP(e);
				} else if (Application.platform == RuntimePlatform.IPhonePlayer)
				{
					PFMgr.Instance.ValidateAppleIAP (e);
				}
			}

			// Pending leaves the transaction open in Unity IAP until it is confirmed elsewhere.
			return consumePurchase ? PurchaseProcessingResult.Complete : PurchaseProcessingResult.Pending;
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
		{
			// A failure is only logged, and no UI state changes.
			var message = string.Format("ShopIAP Buton.OnPurchaseFailed(Product {0}, PurchaseFailureReason {1})", product, reason);
			DBMgr.Log(message);			
		}

		public	void	OnBuyThisIAP()
		{
		} //! OnBuyThisIAP().
	} //! class.
