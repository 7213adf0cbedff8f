/*
 * Base behaviour for popup windows. ShowPopup activates the object and then runs OnShowPopup,
 * which plays a click and focuses defaultUIItem. OnHidePopup plays a click and deactivates the
 * object. ClosePopup does not hide anything itself but asks PopupMgr to go back, and UpdateUI
 * reruns on each difficulty update while the popup is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BasePopView : MonoBehaviour
{
	public Constants.PopupType popType;
	[Tooltip("this item (if not null) will be set as the focused ui item when this menu screen opens")]
	public GameObject defaultUIItem;

	public Text popTitleTxt;
	public Button backBtn;
	
	public bool isShowing;

	public TotalCurrencyCont totalCurrCont;

	[SerializeField]
	private GameObject decorations;
    
	/// <summary>
	/// Subscribed here and removed in OnDisable, so a hidden popup is not refreshed.
	/// </summary>
	void OnEnable()
	{
		GameManager.DifficultyUpdateEvent += UpdateUI;
	}

	void OnDisable()
	{
		GameManager.DifficultyUpdateEvent -= UpdateUI;
	}

	private void HandleCancel()
	{
		ClosePopup();
	}

	public virtual void UpdateUI()
	{
		
	}
	
	public virtual void OnShowPopup()
	{
		SoundManager.Instance.PlayElectronicClickSfx("Click_Electronic_02");
		EventSystem.current.SetSelectedGameObject(defaultUIItem);	
	}
	
	public virtual void OnHidePopup()
	{
		SoundManager.Instance.PlayElectronicClickSfx("Click_Electronic_03");
		isShowing = false;
		gameObject.SetActive(isShowing);
	}
	
	/// <summary>
	/// The object is activated before OnShowPopup so that the focus call targets an active
	/// hierarchy.
	/// </summary>
	public virtual void ShowPopup()
	{
		isShowing = true;
		gameObject.SetActive(isShowing);
		OnShowPopup();
	}
	
	public virtual void ClosePopup()
	{
		PopupMgr.Instance.GoBack();
	}
	
}
