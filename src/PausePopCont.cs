/*
 * Pauses the game in one of two modes: during a race it shows the pause panel with settings and
 * help buttons, and before the race starts it shows a tutorial panel matching the control scheme.
 * The shared showFTUE flag picks the mode in OnShowPopup, and ToggleFTUE flips it later to swap
 * between the tutorial and the pause panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PausePopCont : BasePopView
{
	public	ToggleBtn					musicBtn;
	public	ToggleBtn					soundBtn;

	public	Button						resumeBtn;
	public	Button						startGameBtn;
	public	Button						settingsBtn;
	public	Button						howToPlayBtn;
	public	RectTransform 				pausePanel;
	public	RectTransform 				ftueCont;
	public	RectTransform 				touchFTUEPanel;
	public	RectTransform 				vrFTUECont;
	public	RectTransform 				tiltFTUECont;

	bool								showFTUE;

	public override void OnShowPopup()
	{
		base.OnShowPopup();

		musicBtn.InitDisplay();
		soundBtn.InitDisplay();

		// A started race gets the pause panel; otherwise the tutorial is shown first.
		if(PlayerController.Instance.GameStarted)
		{
			showFTUE	=	false;
			ftueCont.gameObject.SetActive(showFTUE);
			touchFTUEPanel.gameObject.SetActive(showFTUE && !DBMgr.tiltEnabled);
			tiltFTUECont.gameObject.SetActive(showFTUE && DBMgr.tiltEnabled);
			// The VR container follows VR mode alone, whichever mode is shown.
			vrFTUECont.gameObject.SetActive(GameCamera.VRModeEnabled);

			pausePanel.gameObject.SetActive(!showFTUE);
			settingsBtn.gameObject.SetActive(!showFTUE);
			howToPlayBtn.gameObject.SetActive(!showFTUE);

			// Gives the resume button focus so controller or keyboard input can act on it at once.
			EventSystem.current.SetSelectedGameObject(resumeBtn.gameObject);
		}
		else
		{
			showFTUE	=	true;
			ftueCont.gameObject.SetActive(showFTUE);
			// WordChecker is toggled only in the tutorial branch, not when opening the pause
			// panel.
			WordChecker.Instance.Toggle(showFTUE);
			touchFTUEPanel.gameObject.SetActive(showFTUE && !DBMgr.tiltEnabled);
			tiltFTUECont.gameObject.SetActive(showFTUE && DBMgr.tiltEnabled);
			vrFTUECont.gameObject.SetActive(GameCamera.VRModeEnabled);

			pausePanel.gameObject.SetActive(!showFTUE);
			settingsBtn.gameObject.SetActive(!showFTUE);
			howToPlayBtn.gameObject.SetActive(!showFTUE);

			// Focus goes to the touch tutorial panel even when tilt control hides it.
			EventSystem.current.SetSelectedGameObject(touchFTUEPanel.gameObject);
		}

		UpdateUI();
	}

	public override void OnHidePopup()
	{
		base.OnHidePopup();
	}

	public override void UpdateUI()
	{
		base.UpdateUI();

		if(totalCurrCont != null)
		{
			totalCurrCont.UpdateCurrency();
		}
	}

	public void OnHomeBtn()
	{
		ClosePopup();
		SoundManager.Instance.PlaySfx("Button_Click");
		GameManager.Instance.ResetGame();
		MenuSystem.Instance.ShowHomeMenu();
	}

	public void OnRestartBtn()
	{
		// Closes every popup, not just this one, before the restart.
		PopupMgr.Instance.CloseAllPopups();
		GameManager.Instance.OnRestartGame();
	}
	
	public void ToggleFTUE()
	{
		// Flipped before the null checks, so the flag changes even if the containers are missing.
		showFTUE	=	!showFTUE;

		if(ftueCont != null)
		{
			ftueCont.gameObject.SetActive(showFTUE);
			WordChecker.Instance.Toggle(showFTUE);
			touchFTUEPanel.gameObject.SetActive(showFTUE && !DBMgr.tiltEnabled);
			tiltFTUECont.gameObject.SetActive(showFTUE && DBMgr.tiltEnabled);
			vrFTUECont.gameObject.SetActive(GameCamera.VRModeEnabled);
		}

		if(pausePanel != null)
		{
			pausePanel.gameObject.SetActive(!showFTUE);
		}
	}

	/// <summary>
	/// Closes first, then leaves MenuSystem to decide between resuming and starting.
	/// </summary>
	public void OnResumeOrStartGameBtn()
	{
		ClosePopup();
		MenuSystem.Instance.OnResumeOrStartGameBtn();
	}
}
