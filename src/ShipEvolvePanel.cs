/*
 * Shows the ship upgrade panel and keeps its three upgrade controls current: opening the panel
 * makes them re-read the ship, and so does each later player-data save, whether it succeeds or
 * fails, while the panel is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShipEvolvePanel : MonoBehaviour
{
    public RectTransform shipUpgradeBtns;
    
    public ShipUpgradeCont speedCont;
    public ShipUpgradeCont handlingCont;
    public ShipUpgradeCont thrustCont;
    
    public bool isShowing;
    
    public MainMenu mainMenu;
    
    void OnEnable()
	{
		// The error event is also handled, so the controls redraw from the ship's current levels
		// when a save fails as well as when it succeeds.
		PFMgr.PlayerDataSavedToCloudEvent += UpdateShipInfo;
		PFMgr.PlayerDataSaveErrorEvent += UpdateShipInfo;
	}
	
	void OnDisable()
	{
		PFMgr.PlayerDataSavedToCloudEvent -= UpdateShipInfo;
		PFMgr.PlayerDataSaveErrorEvent -= UpdateShipInfo;
	}

    public void ToggleEvolveShipUI(bool show)
    {
        isShowing = show;
        
        if (isShowing)
        {
            this.gameObject.SetActive(true);
            UpdateShipInfo();
        }
        else
        {
            this.gameObject.SetActive(false);    
        }
    }
    
    void UpdateShipInfo()
    {
        speedCont.UpdateInfo();
        handlingCont.UpdateInfo();
        thrustCont.UpdateInfo();
    }
}
