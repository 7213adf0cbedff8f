/*
 * Shop popup that refreshes its purchase bundles, the currency display and the restore-purchases
 * button when it opens and on each inventory update while it is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopPopUp : BasePopView
{
	private ShopIAPBundle[] allIAPBundles;
	public Button restoreIAPBtn;
	
	void OnEnable()
	{
		PFMgr.UserInventoryUpdatedEvent += UpdateUI;
	}
	
	void OnDisable()
	{
		PFMgr.UserInventoryUpdatedEvent -= UpdateUI;
	}
	
    public override void OnShowPopup()
    {
        base.OnShowPopup();
        
        UpdateUI();
    }

    public override void OnHidePopup()
    {
        base.OnHidePopup();
    }

    public override void UpdateUI()
    {
        // Children are collected on each refresh, inactive ones included, so bundles that are
        // currently hidden are also set up.
        allIAPBundles = this.GetComponentsInChildren<ShopIAPBundle>(true);
        
        if (allIAPBundles != null)
        {
            foreach (ShopIAPBundle currIAPBundle in allIAPBundles)
            {
                currIAPBundle.Init();
            }
        }

        if (totalCurrCont != null) totalCurrCont.UpdateCurrency();
        

        if (restoreIAPBtn != null && IAPMgr.Instance != null)
        {
        	// The button's visibility follows the purchase manager. It is left as it is when that
        	// manager is absent.
        	restoreIAPBtn.gameObject.SetActive(IAPMgr.Instance.ShouldShowRestoreBtn());
    	}
        
    }
    
    public void RestoreIAPBtn()
    {
    	IAPMgr.Instance.OnRestorePurchases();
    }
}
