// Jobs 2-7 and 24-27: home menu, drone browsing, buying and upgrading, boosts and difficulty, starting a run, saving,
// the pilot, VR mode and the countdown timers.
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

/// <summary>
/// Menu-side tests boot a signed-in guest, then drive the home menu, upgrade screen, boost popup,
/// pause popup and countdown through scripted taps and waits. Each checks the rendered text,
/// DBMgr's static balances, the back end's currency, stats and data, and PlayerPrefs. Balances
/// seeds trophies and coins on the back end before a screen whose locks and costs depend on them is
/// opened. Digits samples the countdown images and is shared by the pause-resume and CountdownTimer
/// tests. The restart tests separate values read back from PlayerPrefs offline from those the back
/// end replaces once signed in.
/// </summary>
public class MenuJobsTests {
    // Gives the signed-in account these trophies and coins on the back end, then fetches its balances as the game does.
    static void Balances(int trophies, int coins = 1000) {
        Backend.Current.Currency["TR"] = trophies;
        Backend.Current.Currency["GO"] = coins;
        PFMgr.Instance.GetUserCombinedData();
    }

    [Fact]
    public void HomeMenuShowsScoresAndBalancesAndSetsTheDisplayName() {
        World.Boot();
        Backend.Current.Stats["HighScore"] = 420;
        Backend.Current.Stats["LB_RecordSmashScore"] = 300;
        // The call fetches the account again, so the stats set just above reach the home menu's
        // score texts.
        PFMgr.Instance.GetUserCombinedData(true, false, false, false, false, false, true);
        string home = World.Show();
        Assert.Contains("allTimeTopScoreTxt: All Time Best: 420", home);
        Assert.Contains("thisWeekBestScoreTxt: This Week: 300", home);
        Assert.Contains("gemCont/currencyCountTxt: 10", home);
        HomeMenu menu = World.Get<HomeMenu>();
        // A new account has no display name: the input shows the placeholder and the notification
        // stays on until a name is saved.
        Assert.Equal("username ?", menu.userDisplayNameInput.text);
        Assert.True(menu.userNameNotifObj.activeSelf);
        // Ending the edit sends the typed name to the back end; once it is accepted it also lands
        // in the input and PlayerPrefs, and the notification goes off.
        World.Run("type HomeMenu.userDisplayNameInput Ace", "tap HomeMenu.OnEndDisplayNameEdit");
        Assert.Equal("Ace", Backend.Current.DisplayName);
        Assert.Equal("Ace", menu.userDisplayNameInput.text);
        Assert.False(menu.userNameNotifObj.activeSelf);
        Assert.Equal("Ace", PlayerPrefs.GetString(Constants.PF_DisplayName));
        World.Clean();
    }

    [Fact]
    public void AnEmptyOrTakenDisplayNameShowsTheErrorAndKeepsNone() {
        World.New();
        // A second account, signed in through the client API before the game's own login, claims
        // the name Ace, so the guest's later attempt collides with it.
        PlayFabClientAPI.LoginWithFacebook(new LoginWithFacebookRequest { AccessToken = "other-player", CreateAccount = true }, null, null);
        PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = "Ace" }, null, null);
        World.Run("wait 6", "tap AsyncSceneLoader.PlayAsGuest", "wait 3");
        Assert.Contains("Invalid Inputs", World.Run("type HomeMenu.userDisplayNameInput", "tap HomeMenu.OnEndDisplayNameEdit", "show"));
        string taken = World.Run("wait 3", "type HomeMenu.userDisplayNameInput Ace", "tap HomeMenu.OnEndDisplayNameEdit", "show");
        Assert.Contains("Display name not available.", taken);
        // Neither failure saves anything: the back end keeps no name and the cached display name
        // stays empty.
        Assert.Null(Backend.Current.DisplayName);
        Assert.Equal("", (string)PFMgr.PF_diplayName);
        World.Clean();
    }

    [Fact]
    public void DroneBrowsingWrapsAndShowsStatsLockTrophyNeedAndPrices() {
        World.Boot();
        World.Run("tap HomeMenu.OnUpdgradBtn", "wait 2");
        // Ship indexes count from zero while shipIndexTxt counts from one: a step of 1 from index
        // 0 shows the Hornet as 2/5, locked, with its coin and gem prices.
        string hornet = World.Run("tap PlayerController.UpdateShipIndex 1", "show");
        Assert.Contains("shipNameTxt: Hornet", hornet);
        Assert.Contains("shipIndexTxt: 2/5", hornet);
        Assert.Contains("Drone needs to be  | Unlocked", hornet);
        Assert.Contains("unlockCostInCoinTxt: 750", hornet);
        Assert.Contains("unlockCostInGemsTxt: 8", hornet);
        // Stepping -2 from index 1 gives -1, which wraps to the fifth drone, the Titan; a new
        // account's 0 trophies are below its 75, so no unlock buttons are rendered.
        string titan = World.Run("wait 3", "tap PlayerController.UpdateShipIndex -2", "show");
        Assert.Contains("shipNameTxt: Titan", titan);
        Assert.Contains("minTrophyNeededTxt: 75", titan);
        Assert.Contains("Need more Trophy 0/75", titan);
        Assert.DoesNotContain("unlockBtnPanel/", titan);
        string scout = World.Run("tap PlayerController.UpdateShipIndex 1", "show");
        Assert.Contains("shipIndexTxt: 1/5", scout);
        Assert.Contains("speedCont/featureFillPercentTxt: 1/5", scout);
        Assert.Equal(0, PlayerController.Instance.ShipIndex);
        World.Clean();
    }

    [Fact]
    public void BuyingADroneWithCoinsDebitsOwnsAndActivatesIt() {
        World.Boot();
        World.Run("tap HomeMenu.OnUpdgradBtn", "wait 2", "tap PlayerController.UpdateShipIndex 1", "wait 3");
        // The Hornet's 750-coin price takes the starting 1000 down to 250, and the drone is added
        // to the back-end inventory as drone_1.
        string bought = World.Run("tap MainMenu.OnBuyShipWithCoins", "show");
        Assert.Contains("Hornet .. Unlocked ..", bought);
        Assert.Contains("coinCont/currencyCountTxt: 250", bought);
        Assert.DoesNotContain("unlockBtnPanel/", bought);
        Assert.Equal(250, DBMgr.TotalCoins);
        Assert.Contains(Backend.Current.Inventory, i => i.ItemId == "drone_1");
        Assert.True(PlayerController.Instance.Ship.IsOwned);
        Assert.False(PlayerController.Instance.Ship.setShipForPurchase);
        World.Clean();
    }

    [Fact]
    public void ADroneIsRefusedWithTooFewCoinsOrGemsOrOffline() {
        World.Boot();
        // Both buy buttons for the drone at index 2 are refused at the new account's 1000 coins
        // and 10 gems, and each opens the shop popup.
        World.Run("tap HomeMenu.OnUpdgradBtn", "wait 2", "tap PlayerController.UpdateShipIndex 2");
        Assert.Contains("Buy more | COIN", World.Run("tap MainMenu.OnBuyShipWithCoins", "show"));
        Assert.Equal(Constants.PopupType.SHOP_POPUP, PopupMgr.Instance.CurrentPopup.popType);
        Assert.Contains("Buy more | GEM", World.Run("tap ShopPopUp.ClosePopup", "wait 1", "tap MainMenu.OnBuyShipWithGems", "show"));
        Assert.Equal(Constants.PopupType.SHOP_POPUP, PopupMgr.Instance.CurrentPopup.popType);
        // Back on the Hornet, going offline makes the coin purchase fail; the checks below show no
        // debit, no ownership and no inventory item after all three attempts.
        World.Run("tap ShopPopUp.ClosePopup", "wait 3", "tap PlayerController.UpdateShipIndex -1", "offline");
        Assert.Contains("You are Offline ...", World.Run("tap MainMenu.OnBuyShipWithCoins", "show"));
        Assert.Equal((1000, 10), (DBMgr.TotalCoins, DBMgr.TotalGems));
        Assert.False(PlayerController.Instance.Ship.IsOwned);
        Assert.Empty(Backend.Current.Inventory);
        World.Clean();
    }

    [Fact]
    public void UpgradingEachFeatureRaisesItsLevelAndDebitsItsCost() {
        World.Boot();
        World.Run("tap HomeMenu.OnUpdgradBtn", "wait 2");
        // Three first-level upgrades cost 300 together, taking 1000 to 700; shown is captured
        // here, before the shop purchases below change the balances.
        string shown = World.Run("tap speedCont.OnUpgradeThisFeature", "wait 1", "tap handlingCont.OnUpgradeThisFeature", "wait 1",
            "tap thrustCont.OnUpgradeThisFeature", "wait 1", "show");
        PlayerModel ship = PlayerController.Instance.Ship;
        Assert.Equal((1, 1, 1), (ship.SmashLevel, ship.HandlingLevel, ship.ThrustLevel));
        Assert.Equal(700, DBMgr.TotalCoins);
        // Each inventory refresh (here after two shop purchases) sets the stats again: one level's bonus each.
        World.Run("tap PopupMgr.ShowPopupByType SHOP_POPUP", "tap coin_bundle_small.PurchaseProduct", "tap coin_bundle_small.PurchaseProduct");
        Assert.Equal(new[] { 3.25, 0.3625, 0.9875 },
            new[] { ship.TiltSpeed, ship.SteerBuildUp, ship.Acceleration }.Select(v => System.Math.Round(v, 4)));
        // Level 1 fills two of five segments and quotes 150 for the next level on each row.
        foreach (string row in new[] { "speedCont", "handlingCont", "thrustCont" }) {
            Assert.Contains(row + "/featureFillPercentTxt: 2/5", shown);
            Assert.Contains(row + "/upgradeCostTxt: 150", shown);
        }
        World.Clean();
    }

    [Fact]
    public void UpgradesStopAtMaxAndAreRefusedWithoutCoins() {
        World.Boot();
        World.Run("tap HomeMenu.OnUpdgradBtn", "wait 2");
        // The loop's upgrades of the speed row spend 700 of the 1000 coins, leaving 300.
        for (int i = 0; i < Constants.MAX_SHIP_UPGRADE; i++) World.Run("tap speedCont.OnUpgradeThisFeature", "wait 1");
        Assert.Equal(300, DBMgr.TotalCoins);
        // One tap past the cap is refused with the Max message and spends nothing; the speed row's
        // level is SmashLevel, which stays at 4.
        string max = World.Run("tap speedCont.OnUpgradeThisFeature", "show");
        Assert.Contains("Max SMASH", max);
        Assert.Contains("speedCont/upgradeCostTxt: MAX", max);
        Assert.Equal((4, 300), (PlayerController.Instance.Ship.SmashLevel, DBMgr.TotalCoins));
        // Two handling levels cost 250 together and leave 50, which the thrust row's first price
        // exceeds, so that tap opens the shop and ThrustLevel stays 0.
        World.Run("wait 2", "tap handlingCont.OnUpgradeThisFeature", "wait 1", "tap handlingCont.OnUpgradeThisFeature", "wait 1");
        Assert.Contains("Buy more | COIN", World.Run("tap thrustCont.OnUpgradeThisFeature", "show"));
        Assert.Equal((0, 50), (PlayerController.Instance.Ship.ThrustLevel, DBMgr.TotalCoins));
        Assert.Equal(Constants.PopupType.SHOP_POPUP, PopupMgr.Instance.CurrentPopup.popType);
        World.Clean();
    }

    [Fact]
    public void BoostTogglesAddAndRemoveTheirCostInTheTotal() {
        World.Boot();
        // With false the boost popup opens (with true the pause popup opens instead, as two tests
        // below show); it starts at ROOKIE with no entry cost.
        string rookie = World.Run("tap HomeMenu.OnStartEndlessGameBtn false", "wait 1", "show");
        Assert.Contains("difficultyInfoTxt: ROOKIE", rookie);
        Assert.Contains("costForThisLevelTxt: FREE", rookie);
        // With the free difficulty the two boosts make the 200 total, so each adds 100; unticking
        // the word hint leaves 100 and clears its boostSelected slot.
        Assert.Contains("Total Cost: 200", World.Run("tap WORD_HINT.OnToggleChanged", "tap AUTO_FUEL.OnToggleChanged", "wait 1", "show"));
        Assert.Equal(1, GameManager.Instance.boostSelected[(int)DBMgr.BOOST_TYPE.WORD_HINT]);
        Assert.Contains("Total Cost: 100", World.Run("tap WORD_HINT.OnToggleChanged", "wait 1", "show"));
        Assert.Equal(0, GameManager.Instance.boostSelected[(int)DBMgr.BOOST_TYPE.WORD_HINT]);
        Assert.True(World.Get<BoostSelectionPopup>().startSmashingBtn.gameObject.activeSelf);
        World.Clean();
    }

    [Fact]
    public void DifficultyStepsCycleThroughFourWithTheirCostTrophiesAndRewards() {
        World.Boot();
        // 100 trophies meet every difficulty's need, the highest being 75, so each step below is
        // unlocked and shows its cost.
        Balances(100);
        World.Run("tap HomeMenu.OnStartEndlessGameBtn false", "wait 1");
        // Each row is delta, name, entry cost, trophies needed, coin reward per word and revive
        // text: four steps up from ROOKIE return to it, and -1 from ROOKIE wraps back to
        // SUPERSTAR.
        var steps = new[] { (1, "AMATEUR", "- 150", 25, "+ 300", "Two Revives"), (1, "PROFESSIONAL", "- 250", 50, "+ 450", "Three Revives"),
            (1, "SUPERSTAR", "- 300", 75, "+ 600", "Four Revives"), (1, "ROOKIE", "FREE", 0, "+ 150", "One Revive Only"),
            (-1, "SUPERSTAR", "- 300", 75, "+ 600", "Four Revives") };
        foreach (var (delta, name, cost, trophies, reward, revives) in steps) {
            string shown = World.Run("tap GameManager.UpdateDifficulty " + delta, "wait 1", "show");
            Assert.Contains("difficultyInfoTxt: " + name, shown);
            Assert.Contains("costForThisLevelTxt: " + cost, shown);
            Assert.Contains("coinRewardPerWordtxt: " + reward, shown);
            Assert.Contains("reviveInfoTxt: " + revives, shown);
            Assert.Equal(trophies, GameManager.Instance.minTrophyForDiff);
            Assert.Contains("Total Cost: " + GameManager.Instance.TotalGameCost, shown);
        }
        Assert.Contains("trophyRewardPerWordtxt: + 4", World.Show());
        World.Clean();
    }

    [Fact]
    public void ALockedDifficultyShowsItsTrophyNeedAndTooFewCoinsHideTheStart() {
        World.Boot();
        // 0 trophies lock AMATEUR, which needs 25; 150 coins cover ROOKIE alone but not the two
        // boosts at 100 each.
        Balances(0, 150);
        World.Run("tap HomeMenu.OnStartEndlessGameBtn false", "wait 1");
        var popup = World.Get<BoostSelectionPopup>();
        string locked = World.Run("tap GameManager.UpdateDifficulty 1", "wait 1", "show");
        Assert.Contains("25 Trophy Needed to Unlock !", locked);
        Assert.DoesNotContain("costForThisLevelTxt", locked);
        Assert.False(GameManager.Instance.isDiffAvailable);
        // Back at ROOKIE the boosts total 200 against 150 coins, so the start button hides and the
        // total turns red.
        string poor = World.Run("tap GameManager.UpdateDifficulty -1", "tap WORD_HINT.OnToggleChanged", "tap AUTO_FUEL.OnToggleChanged", "show");
        Assert.Contains("Need more coins", poor);
        Assert.False(popup.startSmashingBtn.gameObject.activeSelf);
        Assert.Equal(Color.red, popup.totalCostText.color);
        // The handler is tapped although its button is hidden, so the refusal must come from the
        // handler itself and not only from the button being off.
        World.Run("tap BoostSelectionPopup.OnStartGamePressed", "wait 1");
        Assert.Equal((GameManager.GameState.InMenus, 150), (GameManager.currGameState, DBMgr.TotalCoins));
        Assert.Equal(Constants.PopupType.BOOST_PICK_POPUP, PopupMgr.Instance.CurrentPopup.popType);
        World.Clean();
    }

    [Fact]
    public void StartingARunDebitsTheCostFadesAndCountsDownToTheDifficultysMusic() {
        World.Boot();
        // 30 trophies pass AMATEUR's 25; its 150 entry plus the 100 word hint take 1000 coins to
        // 750, both locally and on the back end.
        Balances(30);
        World.Run("tap HomeMenu.OnStartEndlessGameBtn false", "wait 1", "tap GameManager.UpdateDifficulty 1", "tap WORD_HINT.OnToggleChanged",
            "tap BoostSelectionPopup.OnStartGamePressed");
        Assert.Equal(750, DBMgr.TotalCoins);
        Assert.Equal(750, Backend.Current.Currency["GO"]);
        CanvasGroup fade = MenuSystem.Instance.screenFade;
        Assert.True(fade.gameObject.activeSelf && fade.alpha > 0 && fade.alpha < 1);
        Assert.Contains("screen: GameMenu", World.Run("wait 1", "show"));
        Assert.True(MenuSystem.Instance.timerCont.gameObject.activeSelf);
        Assert.False(PlayerController.Instance.GameStarted);
        // Three seconds after the start the countdown is gone, the drone is flying and the AMATEUR
        // run's music clip is playing.
        World.Run("wait 2");
        Assert.False(MenuSystem.Instance.timerCont.gameObject.activeSelf);
        Assert.True(PlayerController.Instance.GameStarted);
        Assert.Equal("Drift", SoundManager.Instance.musicChannel.clip.name);
        World.Clean();
    }

    [Fact]
    public void ANewPlayersRunOpensTheHowToPlayPauseBeforeTheCountdown() {
        World.Boot();
        // With true the pause popup opens on its how-to-play panel, and no countdown runs until
        // that panel is dismissed.
        World.Run("tap HomeMenu.OnStartEndlessGameBtn true", "wait 1");
        var pause = World.Get<PausePopCont>();
        Assert.Equal(Constants.PopupType.PAUSE_POPUP, PopupMgr.Instance.CurrentPopup.popType);
        Assert.True(pause.ftueCont.gameObject.activeSelf);
        Assert.False(pause.pausePanel.gameObject.activeSelf);
        Assert.False(MenuSystem.Instance.timerCont.gameObject.activeSelf);
        World.Run("wait 3");
        Assert.False(PlayerController.Instance.GameStarted);
        World.Run("tap PausePopCont.OnResumeOrStartGameBtn", "wait 2.5");
        Assert.True(PlayerController.Instance.GameStarted);
        Assert.Equal("Call", SoundManager.Instance.musicChannel.clip.name);
        World.Clean();
    }

    [Fact]
    public void SettingsDroneDataAndRecordsStayInPlayerPrefsAcrossStarts() {
        World.Boot();
        Backend.Current.Stats["HighScore"] = 420;
        PFMgr.Instance.GetUserCombinedData(false, false, false, false, false, false, true);
        // Turns music off, buys a speed level on drone 0, buys the Hornet and starts from the
        // upgrade screen, which records drone_1 as the last played ship.
        World.Run("tap HomeMenu.OnSettingsBtn", "tap musicBtn.OnToggleBtn", "tap SettingsPopCont.ClosePopup", "wait 1",
            "tap HomeMenu.OnUpdgradBtn", "wait 2", "tap speedCont.OnUpgradeThisFeature", "wait 1",
            "tap PlayerController.UpdateShipIndex 1", "tap MainMenu.OnBuyShipWithCoins", "wait 1", "tap MainMenu.OnStartEndlessGameBtn false");
        // The speed row's levels are stored under PD_ShipSmashLevels: drone 0 at 1, drone 1 at 0.
        Assert.StartsWith("1,0,", Backend.Current.Data[Constants.PD_ShipSmashLevels]);
        // Offline, the picker stays hidden and no sign-in happens, so each value checked next
        // comes from PlayerPrefs; the auth type still reads as the device login.
        World.Restart(online: false);
        string offline = World.Run("wait 6", "show");
        Assert.Contains("You seem to be Offline..", offline);
        Assert.False(DBMgr.musicEnabled);
        Assert.Equal(1, DBMgr.Instance.shipSpeedLevels[0]);
        Assert.Equal("drone_1", DBMgr.lastPlayedShipID);
        Assert.Equal(420, DBMgr.TopScore);
        Assert.Equal(PFMgr.AUTH_TYPE.LOGIN_DEVICE, PFMgr.PF_AuthType);
        World.Clean();
    }

    [Fact]
    public void TitleAndPlayerDataFromTheBackEndReplaceTheLocalValues() {
        World.Boot();
        World.Run("tap HomeMenu.OnUpdgradBtn", "wait 2", "tap speedCont.OnUpgradeThisFeature", "wait 1");
        // The back end's copy of the levels is changed directly, so the local speed level of 1
        // from the upgrade above must give way to it after the restart.
        Backend.Current.Data[Constants.PD_ShipSmashLevels] = "3,2";
        PFMgr.Instance.GetUserCombinedData(); // the back end keeps its accounts after a call
        // The title data set in keep replaces the default difficulty entry costs by the time the
        // signed-in menu is shown.
        World.Restart(keep: () => Backend.TitleData[Constants.TD_gameDiffEntryCost] = "0,50,60,70");
        string main = World.Run("wait 6", "wait 3", "tap HomeMenu.OnUpdgradBtn", "wait 2", "show");
        // Drone 0's level 3 from the back end shows as 4/5 and is written over the PlayerPrefs
        // value.
        Assert.Contains("speedCont/featureFillPercentTxt: 4/5", main);
        Assert.Equal(new[] { 3, 2 }, DBMgr.Instance.shipSpeedLevels);
        Assert.Equal("3,2", PlayerPrefs.GetString(Constants.PD_ShipSmashLevels));
        Assert.Equal(new[] { 0, 50, 60, 70 }, DBMgr._gameDiffEntryCost);
        World.Clean();
    }

    [Fact]
    public void ThePilotShowsInTheMenusAndHidesInARun() {
        World.Boot();
        GameObject holder = PilotController.Instance.pilotHolder;
        Assert.True(holder.activeInHierarchy);
        Assert.Same(holder.transform, PilotController.Instance.Pilot.transform.parent);
        World.Run("tap HomeMenu.OnStartEndlessGameBtn true", "wait 1");
        Assert.False(holder.activeSelf);
        World.Run("tap PausePopCont.OnHomeBtn", "wait 2");
        Assert.True(holder.activeSelf);
        World.Clean();
    }

    [Fact]
    public void TheVRToggleSwitchesTheCanvasAndTheCameraMode() {
        World.Boot();
        MenuSystem menus = MenuSystem.Instance;
        Camera flat = GameCamera.Instance.GetComponentInChildren<Camera>(true);
        // Turning VR on puts the menu canvas in world space under the game camera at a 0.004 scale
        // and switches off the fade filter and the flat camera; the second toggle undoes each
        // change.
        World.Run("tap MenuSystem.OnGvrToggle");
        Assert.True(GameCamera.VRModeEnabled);
        Assert.Equal(RenderMode.WorldSpace, menus.GetComponent<Canvas>().renderMode);
        Assert.Same(GameCamera.Instance.transform, menus.transform.parent);
        Assert.Equal(new Vector3(0.004f, 0.004f, 0.004f), menus.transform.localScale);
        Assert.False(menus.screenFadeFilter.activeSelf || flat.gameObject.activeSelf);
        World.Run("tap MenuSystem.OnGvrToggle");
        Assert.False(GameCamera.VRModeEnabled);
        Assert.Equal(RenderMode.ScreenSpaceOverlay, menus.GetComponent<Canvas>().renderMode);
        Assert.Null(menus.transform.parent);
        Assert.True(menus.screenFadeFilter.activeSelf && flat.gameObject.activeSelf);
        World.Clean();
    }

    // The digits the countdown showed, in order, over the next three seconds.
    static string Digits(GameObject three, GameObject two, GameObject one) {
        // seen adds a digit only when it differs from the last one added, so a digit held over
        // several samples is written once and an empty sample adds nothing.
        string seen = "";
        for (int i = 0; i < 30; i++) {
            World.Run("wait 0.1");
            string now = three.activeSelf ? "3" : two.activeSelf ? "2" : one.activeSelf ? "1" : "";
            if (now != "" && !seen.EndsWith(now)) seen += now;
        }
        return seen;
    }

    [Fact]
    public void ResumingFromPauseCountsDownThreeTwoOne() {
        World.Boot();
        // The first resume dismisses the how-to-play panel; the second, after pausing the running
        // game, has to count down again.
        World.Run("tap HomeMenu.OnStartEndlessGameBtn true", "wait 1", "tap PausePopCont.OnResumeOrStartGameBtn", "wait 3",
            "tap GameManager.TogglePause", "tap PausePopCont.OnResumeOrStartGameBtn");
        MenuSystem m = MenuSystem.Instance;
        Assert.Equal("321", Digits(m.countImage3, m.countImage2, m.countImage1));
        World.Clean();
    }

    [Fact]
    public void TheCountdownTimerShowsThreeTwoOneThenCallsBackAndHides() {
        World.Boot();
        var timer = Builder.Fill(Builder.Add<CountdownTimer>("CountdownTimer"));
        int calls = 0;
        // The callback must run exactly once, and the timer deactivates itself afterwards.
        timer.ShowTimerWithTime(3, 2, () => calls++);
        Assert.Equal("321", Digits(timer.countImage3, timer.countImage2, timer.countImage1));
        Assert.Equal(1, calls);
        Assert.False(timer.gameObject.activeSelf);
        World.Clean();
    }
}
