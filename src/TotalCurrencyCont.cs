/*
 * Shows the gem, coin and trophy counters and refreshes them whenever the database manager raises
 * its currency event while the panel is enabled. Toggle chooses which counters and the shop button
 * are visible. Shake gives feedback by jittering the panel and playing a click sound.
 */
using UnityEngine.UI;
using UnityEngine;
using PixelShip;

public class TotalCurrencyCont : MonoBehaviour {
	public CurrencyCont gemCont;
	public CurrencyCont coinCont;
	public CurrencyCont trophyCont;
	public Button currecnyShopBtn;

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable stops a hidden panel from getting updates
	/// and keeps handlers from piling up after repeated enables.
	/// </summary>
	private void OnEnable() {
		DBMgr.CurrencyUpdateEvent += UpdateCurrency;
	}

	private void OnDisable() {
		DBMgr.CurrencyUpdateEvent -= UpdateCurrency;
	}

	private void Show() {
		UpdateCurrency();
	}

	public void Shake() {
		// Shakes the panel 5.5 units along its local x axis for one second.
		iTween.ShakePosition(this.gameObject, iTween.Hash("x", 5.5f, "time", 1f, "local", true));
		SoundManager.Instance.PlayElectronicClickSfx("Click_Electronic_06");
	}

	public void UpdateCurrency() {
		if (gemCont != null)
			gemCont.UpdateCurrency();
		if (coinCont != null)
			coinCont.UpdateCurrency();
		if (trophyCont != null)
			trophyCont.UpdateCurrency();
	}

	public void Toggle(bool[] options, string screenID) {
		// options must hold at least five entries, in the order show, gems, coins, trophy, add
		// button.
		Toggle(options[0], options[1], options[2], options[3], options[4]);
	}

	public void Toggle(bool show = true, bool gems = true, bool coins = true, bool trophy = true, bool addBtn = true) {
		gemCont.gameObject.SetActive(gems);
		coinCont.gameObject.SetActive(coins);
		trophyCont.gameObject.SetActive(trophy);
		currecnyShopBtn.gameObject.SetActive(addBtn);
		gameObject.SetActive(show);
		// Refreshes after the visibility change, since the panel gets no currency events while it
		// is disabled.
		UpdateCurrency();
	}

	public void OnShowCurrencyStore() {
		PopupMgr.Instance.ShowPopupByType(Constants.PopupType.SHOP_POPUP);
		SoundManager.Instance.PlayElectronicClickSfx("Click_Electronic_05");
	}
}
