/*
 * Popup for picking boosts before a run. Showing it hides the current menu screen, resets
 * difficulty through UpdateDifficulty(0), refreshes every BoostToggleBtn and redraws the cost.
 * Hiding it restores the screen and turns off WordChecker's letter UI. BoostToggleBtn calls
 * UpdateCostInfo through Instance after each toggle. The start button appears only when difficulty
 * is available and funds suffice.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoostSelectionPopup : BasePopView {

#region PUBLIC_PROPERTIES
public static BoostSelectionPopup Instance;

public BoostToggleBtn[] allBoosts;
public RectTransform totalCostCont;
public Text currentBoostInfoText;
public Text totalCostText;
[SerializeField] public Button startSmashingBtn;
#endregion

#region PRIVATE_MEMBERS
int shownCost;
#endregion

#region UNITY_CYCLE
void Awake()
{
	// The root persists across scene loads, and Instance points to the most recent Awake, which is
	// how BoostToggleBtn reaches this popup.
	DontDestroyOnLoad(transform.root.gameObject);
	Instance = this;
}

void OnEnable()
{
	// The handler is attached only while enabled, and OnDisable removes it, so a disabled popup
	// ignores difficulty changes.
	GameManager.DifficultyUpdateEvent += UpdateUI;
}

void OnDisable()
{
	GameManager.DifficultyUpdateEvent -= UpdateUI;
}

public override void OnShowPopup ()
{
	base.OnShowPopup ();
	if(MenuSystem.Instance.CurrentScreen != null)
		MenuSystem.Instance.CurrentScreen.Hide(1.0f, MenuScreen.TransitionDirection.Back);
	
	GameManager.Instance.UpdateDifficulty(0);

	foreach (var eachBoost in allBoosts) {
		eachBoost.UpdateUIInfo();
	}

	UpdateUI();
	
}
#endregion

#region PUBLIC_METHODS

public override void OnHidePopup ()
{
	base.OnHidePopup ();
	
	if(MenuSystem.Instance.CurrentScreen != null)
		MenuSystem.Instance.CurrentScreen.Show(1.0f, MenuScreen.TransitionDirection.Forward);

	// Hide the pick letter UI on cancelling
	WordChecker.Instance.Toggle(false);
}

public override void UpdateUI()
{
	bool showButton = GameManager.Instance.isDiffAvailable && GameManager.Instance.HasFundsToStart();
	
	if(startSmashingBtn != null)
		startSmashingBtn.gameObject.SetActive(showButton);
	
	if(totalCurrCont != null)
		totalCurrCont.UpdateCurrency();
	
	// Toggle the word cahllenge from the main menu section here.
	WordChecker.Instance.Toggle(true);
	
	UpdateCostInfo();
}

public void UpdateCostInfo(string lastBoostInfo = "")
{
	// The tween starts from shownCost, the figure last drawn by onUpdateCost, so a new total
	// animates from what is on screen. iTween invokes onUpdateCost by name on each update.
	iTween.ValueTo(gameObject, iTween.Hash("from", shownCost, "to", GameManager.Instance.TotalGameCost,
	                                       "onUpdate", "onUpdateCost", "time", 0.5f));
	
	currentBoostInfoText.text = lastBoostInfo;
	
	if(!GameManager.Instance.HasFundsToStart())
	{
		// Every refresh without enough funds repeats this message and punches both the cost box
		// and the shop button.
		InfoPopup.Instance.PunchInfo("Need more coins", Color.red, 2.0f);
		totalCostText.color = Color.red;
		
		iTween.PunchScale(totalCostCont.gameObject, Vector3.one, 1.0f);
		iTween.PunchScale(totalCurrCont.currecnyShopBtn.gameObject, Vector3.one, 1.0f);
	}
	else
		totalCostText.color = Color.white;
	
	if(startSmashingBtn != null)
		startSmashingBtn.gameObject.SetActive(GameManager.Instance.isDiffAvailable && GameManager.Instance.HasFundsToStart());
}
#endregion

#region CALLBACK_METHODS

public void OnStartGamePressed()
{
	// When the cost is above DBMgr.TotalCoins the press is ignored and the popup stays open. An
	// equal cost is allowed.
	if(GameManager.Instance.TotalGameCost > DBMgr.TotalCoins)
	{
		// The funds are insuffcient.
		return;
	}

	ClosePopup();
	GameManager.Instance.OnStartGamePressed();
	startSmashingBtn.gameObject.SetActive(false);
}

void onUpdateCost(int cost)
{
	totalCostText.text = "Total Cost: " + cost;
	shownCost = cost;
}
#endregion
}
