/*
 * Offers a crashed player a paid continue, with gems whose price rises with each mulligan already
 * used, or with an ad, before the crash goes through. ShowPopup sets which buttons show, counts
 * the race score and distance up from zero over half the auto-close delay, and drains a heart fill
 * over the full delay, whose iTween completion calls ForceCloseNCrash. OnShowPopup clears
 * playerUsingMulligan and forceClosed, which make CloseAndCrash do nothing once a respawn or crash
 * has started. A failed gem purchase sets triedToUseMulligan, which shows the skip button and
 * keeps the next ShowPopup from starting the countdown.
 */
using UnityEngine;
using UnityEngine.UI;

public class MulliganPopCont : BasePopView
{
	public	Text						mulliganCostInGemsTxt;

	public	Button						respawnWithGemsBtn;
	public	Button						respawnWithAdBtn;
	public	Button						skipBtn;
	public	RectTransform 				distCont;	
	public	Text						distTravelled;
	public	Text						topDist;
	public	RectTransform 				scoreCont;	
	public	Text						scoreNowTxt;
	public	Text						topScoreTxt;
	public	Text						smashMultiplierTxt;
	public	Text						dontLooseYourMulTxt;

	public	Image						heartMeltFill;

	bool								playerUsingMulligan;
	bool								forceClosed;
	bool								triedToUseMulligan;

	public override void ShowPopup()
	{
		base.ShowPopup();

		// Price grows linearly with mulligans used: with a _mulliganCost of 10, the first costs
		// (0+1)*10 = 10 and the second (1+1)*10 = 20.
		int mulliganCostInGems	=	(GameManager.Instance.mulligansUsed+1)*DBMgr._mulliganCost;
		respawnWithGemsBtn.gameObject.SetActive(true);
		// The ad option is hidden while offline; the gem option is always offered.
		respawnWithAdBtn.gameObject.SetActive(!Constants.IsOffline);

		mulliganCostInGemsTxt.text	=	mulliganCostInGems + string.Empty;
		
		// Skip only appears after an earlier gem attempt failed; otherwise the countdown decides.
		skipBtn.gameObject.SetActive(triedToUseMulligan);

		float							closeDelay		=	DBMgr._mulliganAutoCloseDelay;

		// iTween sends each tweened value to onUpdateScore by name, so the counter reaches the
		// final score at half the close delay.
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0,
		                                            "to", PlayerController.Instance.SmashScoreThisRace,
		                                            "onUpdate", "onUpdateScore",
		                                            "time", closeDelay*0.5f));

		topScoreTxt.text			=	"Top Score: "+DBMgr.RecordScore;

		if(distCont != null)
		{
			distCont.gameObject.SetActive(DBMgr._showDistanceStat);
		}
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0,
		                                            "to", LevelManager.Instance.DistanceThisRace,
		                                            "onUpdate", "onUpdateDist",
		                                            "time", closeDelay*0.5f));

		topDist.text	=	"Best: "+DBMgr.RecordDistance+"m";

		// After a failed gem attempt no countdown runs, so the popup stays open until the player
		// buys, watches, or skips.
		if(!triedToUseMulligan)
		{
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f,
			                                            "to", 1f,
			                                            "onUpdate", "onHeartMelt",
			                                            "oncomplete", "ForceCloseNCrash",
			                                            "time", closeDelay));
		}

		smashMultiplierTxt.text			=	"x "+PlayerController.Instance.SmashMultiplier;
		// Multiplier text and its warning show only when there is a multiplier above one to lose.
		smashMultiplierTxt.gameObject.SetActive(PlayerController.Instance.SmashMultiplier>1);
		dontLooseYourMulTxt.gameObject.SetActive(PlayerController.Instance.SmashMultiplier>1);

		WordChecker.Instance.ShowDontLooseYourWord(closeDelay);
	}

	public override void OnShowPopup()
	{
		base.OnShowPopup();

		// Reset on every show so the guards in CloseAndCrash start clear.
		playerUsingMulligan	=	false;
		forceClosed			=	false;

		SoundManager.Instance.PauseMusic();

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

	void onHeartMelt(float val)
	{
		heartMeltFill.fillAmount	=	val;
	}

	void onUpdateDist(int dist)
	{
		distTravelled.text	=	string.Empty+dist;
	}

	void onUpdateScore(int score)
	{
		scoreNowTxt.text	=	string.Empty+score;
	}

	void CloseMulliganAndRespawnPlayer()
	{		
		triedToUseMulligan=false;

		// The auto-close countdown ends here, so it cannot close a later show of the popup.
		iTween.Stop(gameObject);

		// RespawnPlayer is handed over as the callback for the timer rather than called here.
		MenuSystem.Instance.ShowTimerWithTime(3, 2, PlayerController.Instance.RespawnPlayer);

		ClosePopup();
	}

	void ShowSkipBtn()
	{
		skipBtn.gameObject.SetActive(true);
	}

	public void CloseAndCrash()
	{
		// Returns early if a respawn is under way or a crash already went through, so the crash is
		// not reported twice.
		if(playerUsingMulligan || forceClosed)
			return;

		ForceCloseNCrash();
	}

	public void ForceCloseNCrash()
	{
		// Set before ClosePopup so any CloseAndCrash reached while closing returns early.
		forceClosed				=	true;
		triedToUseMulligan		=	false;

		ClosePopup();

		PlayerController.Instance.CrashOccured(forceClosed);
	}

	public void OnUseMulliganByVideoBtn()
	{
		// The ad path passes false to UseMulligan where the gem path passes true.
		GameManager.Instance.UseMulligan(false);

		InfoPopup.Instance.ForceHideInfo();
		InfoPopup.Instance.PunchInfo("Keep smashing ...", Color.yellow, 1);

		MenuSystem.Instance.gameMenu.soloGameInfo.PulseShieldCont();

		playerUsingMulligan	=	true;

		CloseMulliganAndRespawnPlayer();

		SoundManager.Instance.ResumeMusic();
	}

	public void OnUseMulliganByGemsBtn()
	{
		// Same formula as ShowPopup, so the charge matches the price shown while mulligansUsed has
		// not changed.
		int mulliganCostInGems	=	(GameManager.Instance.mulligansUsed+1)*DBMgr._mulliganCost;

		InfoPopup.Instance.ForceHideInfo();

		MenuSystem.Instance.gameMenu.soloGameInfo.PulseShieldCont();


		if(DBMgr.TotalGems >= mulliganCostInGems)
		{
			InfoPopup.Instance.PunchInfo("Good Choice ...", Color.cyan, 1);

			playerUsingMulligan	=	true;

			GameManager.Instance.UseMulligan(true);

			CloseMulliganAndRespawnPlayer();

			SoundManager.Instance.ResumeMusic();
		}
		else
		{
			// Music stays paused here; only the success paths resume it.
			triedToUseMulligan	=	true;

			GameManager.ShowInsufficientFunds(DBMgr.CURRENCY.GEM);

			SoundManager.Instance.PlayElectronicClickSfx(Constants.SOUND_ERROR);

			skipBtn.gameObject.SetActive(true);
		}
	}
}
