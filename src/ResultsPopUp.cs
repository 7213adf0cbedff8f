/*
 * Shows the end-of-race results and leaderboard tabs. OnShowPopup clears the per-race fields, then
 * fills them from PlayerController and LevelManager and raises the stored records where beaten. It
 * starts iTween value tweens that count the coin, smash and distance labels up from zero, and a
 * final tween reveals the bottom buttons when it completes. Race totals are submitted and saved
 * once per race unless GameManager already marks them submitted. Platform events hooked in
 * OnEnable re-run UpdateUI, the leaderboard tab choice and the tab panels whenever login,
 * inventory or leaderboard data arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using PixelShip;

public class ResultsPopUp : BasePopView
{

    //Custom text
    public Text smashNow1Txt, smashNow2Txt, smashNow3Txt, distanceNowTxt, wordsNowTxt, coinTotalTxt;

    public RectTransform bottomCont;

    public Button allTimeHighScoreTabBtn, weeklyTopScoreTabBtn;

    public TabPanelCont alltimeHighScorePanel, weeklyTopScorePanel;

    public RectTransform fbConnectPanel;

    public RectTransform allTimeTable, offlinePanel, smashRecordPanel, 
        distancePanel, distanceRecordPanel;

    public Text loadingText;

    public GameObject upgradeNotif;

    [SerializeField]
    private ShopIAPBundle getDoubleCoinBtn;

    [SerializeField]
    private GameObject doubleCoinInfo;


    /// <summary>
    /// Per-race values, valid only after Reset and CalculateGameStats have run in OnShowPopup.
    /// </summary>
    private int coinThisRace, gemsThisRace, smashScoreThisRace, distanceThisRace, wordsThisrace, trophyThisRace, coinThroughPickup;
    /// <summary>
    /// Set by CalculateGameStats and read by ShowNextUIElements to show the record banners.
    /// </summary>
    public bool newSmashScoreRecord, newDistanceRecord;

    void OnEnable()
    {
        // Subscribed while enabled and removed in OnDisable, so a hidden popup gets no callbacks
        // and no handler is added twice.
        PFMgr.FBLinkAccountSuccessEvent += OnFBLoginSuccess;
        PFMgr.UserInventoryUpdatedEvent += UpdateUI;
        PFMgr.LBDataReceivedEvent += UpdateLeaderBoardUI;
    }

    void OnDisable()
    {
        PFMgr.FBLinkAccountSuccessEvent -= OnFBLoginSuccess;
        PFMgr.UserInventoryUpdatedEvent -= UpdateUI;
        PFMgr.LBDataReceivedEvent -= UpdateLeaderBoardUI;
    }

    public override void OnShowPopup()
    {
        base.OnShowPopup();

        // Reset must run before CalculateGameStats so record flags from an earlier showing do not
        // carry over.
        Reset();

        bottomCont.gameObject.SetActive(false);

        CalculateGameStats();

        SoundManager.Instance.PlaySfx("InvinsibleBoost");

        if (distancePanel != null)
        {
            distancePanel.gameObject.SetActive(DBMgr._showDistanceStat);
        }

        float duration = 2f;
        // iTween calls onUpdateCoinTotal by name on this GameObject each frame with the current
        // value, counting 0 up to the coin total over two seconds.
        iTween.ValueTo(
            gameObject, iTween.Hash(
                "from", 0,
                "to", coinThisRace,
                "onUpdate", "onUpdateCoinTotal",
                "time", duration
            ));

        duration = 0.5f;

        iTween.ValueTo(
            gameObject, iTween.Hash(
                "from", 0,
                "to", smashScoreThisRace,
                "onUpdate", "onUpdateSmashTotal",
                "time", duration
            ));

        duration = 2f;

        iTween.ValueTo(
            gameObject, iTween.Hash(
                "from", 0,
                "to", distanceThisRace,
                "onUpdate", "onUpdateDistanceTotal",
                "time", duration
            ));


        if (wordsNowTxt != null)
        {
            wordsNowTxt.text = string.Empty + wordsThisrace;
        }

        // Guards against adding the same race to the lifetime totals twice; SubmitCurrencyAndStats
        // does not change this flag itself.
        if (!GameManager.Instance.gameStatsSubmitted)
        {
            SubmitCurrencyAndStats();
        }

        // Saves after the records and totals are updated, so both persist.
        DBMgr.Instance.SaveData(true);

        // duration is still 2 from the distance tween, so the bottom panel appears when the
        // two-second counters finish.
        iTween.ValueTo(
            gameObject, iTween.Hash(
                "from", 0,
                "to", 1f,
                "onUpdate", "ShowNextUIElements",
                "time", duration
            ));

        // Fills the leaderboard and currency UI at once instead of waiting for a platform event.
        UpdateUI();
    }

    public override void UpdateUI()
    {
        UpdateDoubleCoinInfo();
        UpdateLeaderBoardUI();
        UpdateTabbedUI();

		if (totalCurrCont != null)
		{
			totalCurrCont.UpdateCurrency();
		}
    }

    private void UpdateLeaderBoardUI()
    {
        // With FB support the friends all-time tab opens, otherwise the weekly world tab.
        if (FBMgr.Instance.Supported)
        {
            OnAllTimeHighScoreTabBtn();
        }
        else
        {
            OnWeeklyWorldScoreTabBtn();
        }
    }

    private void OnFBLoginSuccess()
    {
        UpdateTabbedUI();
    }


    public override void OnHidePopup()
    {
        base.OnHidePopup();
    }


    private void CalculateGameStats()
    {
		// Example: record 120 and a race score of 150 stores 150 and flags a new record; a tie of
		// 120 leaves both unchanged.
		if (PlayerController.Instance.SmashScoreThisRace > DBMgr.RecordScore)
        {
			DBMgr.RecordScore = PlayerController.Instance.SmashScoreThisRace;
            newSmashScoreRecord = true;
        }

        if (LevelManager.Instance.DistanceThisRace > DBMgr.RecordDistance)
        {
            // Distance is a float; a run of 523.8 stores 523 as the record, matching the floored
            // distanceThisRace below.
            DBMgr.RecordDistance = (int)LevelManager.Instance.DistanceThisRace;
            newDistanceRecord = true;
        }

        distanceThisRace = Mathf.FloorToInt(LevelManager.Instance.DistanceThisRace);
        smashScoreThisRace = PlayerController.Instance.SmashScoreThisRace;
        wordsThisrace = PlayerController.Instance.wordsThisRace.Count;
        // Trophies scale with difficulty: 4 words at an enum value of 2 gives 4 × 3 = 12.
        trophyThisRace = wordsThisrace * ((int)GameManager.Instance.gameDifficulty + 1);
        gemsThisRace = PlayerController.Instance.GemsThisRace;
        coinThroughPickup = PlayerController.Instance.CoinThisRace;

        coinThisRace = coinThroughPickup;
    }

    public void SubmitCurrencyAndStats()
    {
        // Lifetime totals grow by this race's values; each call counts as one crash.
        DBMgr.TotalSmashes += PlayerController.Instance.SmashesThisRace;
        DBMgr.TotalDistance += distanceThisRace;
        DBMgr.TotalWords += wordsThisrace;
        DBMgr.TotalCrashes += 1;

        PFMgr.Instance.SubmitPlayerStatsWithScript(
            coinThisRace,
            gemsThisRace,
            trophyThisRace,

            distanceThisRace,
            PlayerController.Instance.SmashScoreThisRace,
            PlayerController.Instance.SmashesThisRace,
            PlayerController.Instance.NumWordsThisRace,
            GameManager.Instance.mulligansUsed
        );

        string boostsSelected = string.Empty;
        // Builds a comma list with a trailing comma, e.g. boosts 1 and 3 give "1,3,".
        foreach (int i in GameManager.Instance.boostSelected)
        {
            boostsSelected = boostsSelected + i + ",";
        }

        AnalyticsMgr.Instance.LogCustomEvent("GameResults: ",
            new Dictionary<string, object>
        {
                {"gemsCollected: ", gemsThisRace.ToString()},
                {"coinsCollected: ", coinThisRace.ToString()},
                {"smashScore: ", smashScoreThisRace.ToString()},
                {"trophy: ", trophyThisRace.ToString()},

                {"distance: ", distanceThisRace.ToString()},
                {"wordsFound: ", wordsThisrace.ToString()},
                {"boostSelected: ", boostsSelected}
        },
            false
        );
    }

    private void Reset()
    {
        coinThisRace = 0;
        trophyThisRace = 0;
        gemsThisRace = 0;
        smashScoreThisRace = 0;

        distanceThisRace = 0;
        wordsThisrace = 0;
        coinThroughPickup = 0;
        newSmashScoreRecord = false;
        newDistanceRecord = false;
    }

    private void onUpdateCoinTotal(int Coin)
    {
        coinTotalTxt.text = " +" + Coin;
    }

    private void onUpdateSmashTotal(int Smash)
    {
        smashNow1Txt.text = string.Empty + Smash;
        smashNow2Txt.text = string.Empty + Smash;
        smashNow3Txt.text = string.Empty + Smash;
    }

    private void onUpdateDistanceTotal(int distance)
    {
        distanceNowTxt.text = distance + " m";
    }

    /// <summary>
    /// Called on every frame of the 0-to-1 tween; only the final value of 1 reveals the buttons and
    /// the record and upgrade notices.
    /// </summary>
    public void ShowNextUIElements(float val)
    {
        if (val >= 1)
        {
            bottomCont.gameObject.SetActive(true);

            if (upgradeNotif != null)
            {
                // The upgrade notice shows only while the ship still has upgrades left.
                upgradeNotif.gameObject.SetActive(!PlayerController.Instance.Ship.IsFullyUpgraded());
            }

            if (smashRecordPanel != null)
            {
                smashRecordPanel.gameObject.SetActive(newSmashScoreRecord);
            }

            if (distanceRecordPanel != null)
            {
                distanceRecordPanel.gameObject.SetActive(newDistanceRecord);
            }
        }
    }

    public void OnGoHomeBtn()
    {
        ClosePopup();
        MenuSystem.Instance.ShowHomeMenu();
    }

    public void OnUpgradeBtn()
    {
        ClosePopup();
        // Resets the game state before the main menu opens.
        GameManager.Instance.ResetGame();
        MenuSystem.Instance.ShowMainMenu();
    }

    public void OnRestartBtn()
    {
        ClosePopup();
        GameManager.Instance.OnRestartGame();
    }

    public void OnBoostPopBtn()
    {
        ClosePopup();
        // The home menu opens first so the boost popup sits over it.
        MenuSystem.Instance.ShowHomeMenu();
        PopupMgr.Instance.ShowPopupByType(Constants.PopupType.BOOST_PICK_POPUP);
    }

    public void OnSettingsBtn()
    {
        ClosePopup();
        MenuSystem.Instance.ShowHomeMenu();
        PopupMgr.Instance.ShowPopupByType(Constants.PopupType.SETTINGS_POPUP);
    }


    /// <summary>
    /// Rating
    /// </summary>

    public void OnRateGameBtn()
    {
        SoundManager.Instance.PlaySfx("ButtonPress");
    }

    //====Leaderboard tabbed====
    public void OnAllTimeHighScoreTabBtn()
    {
        if (weeklyTopScorePanel != null)
        {
            weeklyTopScorePanel.CloseTab();
        }

        if (loadingText != null)
        {
            // A null leaderboard means its data has not arrived yet; LBDataReceivedEvent later
            // re-runs this tab choice with the filled text.
            loadingText.text = (PFMgr.Instance.AllTimeHighScoreLB == null) ? "Loading ..." : 
                "All Time high score with your friends..";
        }

        // Offline, the tab stays closed and UpdateTabbedUI shows the offline panel instead.
        if (Constants.IsOffline)
        {
            return;
        }

        alltimeHighScorePanel.OpenTab();

        // The friends table needs both a linked FB account and a current session that logged in
        // through Facebook.
        bool fbAccountLinked = PFMgr.Instance.IsFBLinked 
            && PFMgr.PF_AuthType == PFMgr.AUTH_TYPE.LOGIN_FACEBOOK;

        if (fbAccountLinked && alltimeHighScorePanel != null)
        {
            allTimeTable.gameObject.SetActive(true);
            fbConnectPanel.gameObject.SetActive(false);

            alltimeHighScorePanel.UpdateStatsTables(PFMgr.Instance.AllTimeHighScoreLB, true);
        }
        else
        {
            allTimeTable.gameObject.SetActive(false);
            fbConnectPanel.gameObject.SetActive(true);
            // This later call decides the panel's final state: shown whenever the account is not
            // linked.
            fbConnectPanel.gameObject.SetActive(!fbAccountLinked);
        }
    }

    public void OnWeeklyWorldScoreTabBtn()
    {
        if (alltimeHighScorePanel != null)
        {
            alltimeHighScorePanel.CloseTab();
        }

        if (loadingText != null)
        {
            loadingText.text = (PFMgr.Instance.WeeklyTopScoreLB == null) ? "Loading ..." : 
                "This week global top score ..";
        }

        if (weeklyTopScorePanel != null)
        {
            weeklyTopScorePanel.OpenTab();
            // Passing a null leaderboard leaves it to the panel to handle missing data.
            weeklyTopScorePanel.UpdateStatsTables(PFMgr.Instance.WeeklyTopScoreLB, true);
        }
    }

    private void UpdateTabbedUI()
    {
        if (offlinePanel != null)
        {
            offlinePanel.gameObject.SetActive(Constants.IsOffline);
        }

        if (loadingText != null)
        {
            loadingText.gameObject.SetActive(true);
        }
    }


    public void OnFBConnectBtn()
    {
        FBMgr.Instance.CallFBLogin();
    }

    public void OnFBInviteBtn()
    {
        FBMgr.Instance.SendAppInvite();
    }

    private void UpdateDoubleCoinInfo()
    {
        if (getDoubleCoinBtn != null)
        {
            getDoubleCoinBtn.Init();
            // Exactly one of the purchase button and the doubler info is shown, chosen by whether
            // the coin doubler pack is owned.
            getDoubleCoinBtn.gameObject.SetActive(!DBMgr.hasCoinDoublerPack);
        }

        if (doubleCoinInfo != null)
        {
            doubleCoinInfo.gameObject.SetActive(DBMgr.hasCoinDoublerPack);
        }
    }
}
