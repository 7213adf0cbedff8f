/*
 * Toggle for a single boost type. UpdateUIInfo loads the cost, unlock level, name and info text
 * from DBMgr arrays indexed by boostType. OnToggleChanged records the choice in
 * GameManager.boostSelected, adjusts totalBoostCost, and asks BoostSelectionPopup to redraw the
 * total.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoostToggleBtn : MonoBehaviour 
{
	#region PUBLIC_PROPERTIES
	public DBMgr.BOOST_TYPE boostType;
	
	[SerializeField] public Text boostTitleTxt;

	[SerializeField] public RectTransform LockPane;
	[SerializeField] public Text unlockTxt;
	
	[SerializeField] Toggle toggelBtn;
	[SerializeField] Image checkedImage;
	
	[SerializeField] RectTransform costCont;
	[SerializeField] public Text boostCostTxt;
	
	[SerializeField] public string onSelectMessage = string.Empty;
	#endregion
	
	#region PRIVATE_MEMBERS
	bool isAvailable;
	int boostCost;
	int unlockLevel;
	#endregion
	
	#region UNITY_CYCLE
	void Start () 
	{
		UpdateUIInfo();
	}
	#endregion
	
	#region CALLBACK_METHODS
	public void OnToggleChanged()
	{
		if(toggelBtn.isOn)
		{
			SoundManager.Instance.PlayElectronicClickSfx("Click_Electronic_06");
			
			costCont.gameObject.SetActive(false);
			checkedImage.gameObject.SetActive(true);
			
			GameManager.Instance.boostSelected[(int)boostType] = 1;
			// The running total is kept by adding on check and subtracting on uncheck. With costs
			// 50 and 30 both checked it is 80, and unchecking the 30 brings it back to 50.
			GameManager.Instance.totalBoostCost += boostCost;
			
			BoostSelectionPopup.Instance.UpdateCostInfo(onSelectMessage);
		}
		else
		{
			SoundManager.Instance.PlayElectronicClickSfx("Click_Electronic_05");
			
			costCont.gameObject.SetActive(true);
			checkedImage.gameObject.SetActive(false);
			
			GameManager.Instance.boostSelected[(int)boostType] = 0;
			GameManager.Instance.totalBoostCost -= boostCost;
			
			BoostSelectionPopup.Instance.UpdateCostInfo(string.Empty);
		}
	}
	#endregion
	
	#region PUBLIC_METHODS
	public void UpdateUIInfo()
	{
		// Because isAvailable is forced true, the lock pane is always hidden and the real name
		// always shown. The unlock level text is still filled in.
		isAvailable = true;

		boostCost = DBMgr._boostCostInCoins[(int)boostType];
		unlockLevel = DBMgr._boostUnlockLevel[(int)boostType];
		
		onSelectMessage = DBMgr._boostInfo[(int)boostType];
		
		boostTitleTxt.text = isAvailable ? DBMgr._boostNames[(int)boostType] : "???";
		
		LockPane.gameObject.SetActive(!isAvailable);
		
		costCont.gameObject.SetActive(isAvailable);
		
		if(boostCostTxt != null)
		{
			// A cost of zero or less shows FREE in yellow, and any positive cost shows its number
			// in white.
			boostCostTxt.text = boostCost > 0 ? "" + boostCost : "FREE";
			boostCostTxt.color = boostCost <= 0 ? Color.yellow : Color.white;
		}
		
		if(unlockTxt != null)
		{
			unlockTxt.text = "Lvl: " + unlockLevel;
		}
		
		Debug.Log(">>> Updating Boost Info for Boost: " + boostType);
	}
	#endregion
}
