/*
 * Extends MenuScreen's show and refresh to update a ship info panel, and can open the mulligan
 * popup or end the run as a crash.
 */
using UnityEngine;

public class GameMenu : MenuScreen {

    public ShipInfoCanvas soloGameInfo;

    public override void Show(float fade, MenuScreen.TransitionDirection direction, SimpleTween.Callback callback)
    {
        base.Show(fade, direction, callback);
        soloGameInfo.OnShow();
    }

    public override void UpdateUI()
    {
        base.UpdateUI();
        soloGameInfo.UpdateStats();
        // Skips the currency refresh when no currency container is assigned.
        if (totalCurrCont != null) { totalCurrCont.UpdateCurrency(); }
    }

    public override void OnCardBoardToggle()
    {
        base.OnCardBoardToggle();
    }

    public void OfferMulligan()
    {
        PopupMgr.Instance.ShowPopupByType(Constants.PopupType.MULLIGAN_POPUP);
    }

    public void EndGame() { PlayerController.Instance.CrashOccured(true); }


}
