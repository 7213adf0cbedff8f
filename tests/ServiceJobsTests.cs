// Jobs 16-19, 21-23, 28, 29: settings, shop, ads, stats, sound, analytics, account calls, scene loaders and effects.
using System.Collections.Generic;
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ServiceJobsTests {
    /// <summary>
    /// The first step of every run started from the home menu here; PlayToResults and both sound
    /// tests begin with it.
    /// </summary>
    const string Run1 = "tap HomeMenu.OnStartEndlessGameBtn true";

    // A run from the home menu to the results: the how-to-play pause for new players, the countdown, a flight, then the
    // run ended from the HUD.
    static string PlayToResults() {
        return World.Run(Run1, "wait 2", "tap PausePopCont.OnResumeOrStartGameBtn", "wait 4", "hold UpArrow 2", "hold LeftArrow 1",
            "tap GameMenu.EndGame", "wait 4.5");
    }

    // The same device started again, past the loader's delay.
    static void Restart() {
        World.Restart();
        // These are the same two waits of 6 and 3 seconds that the sign-in test puts around its
        // guest sign-in. After them the restarted device has left the loader, which is why callers
        // can assert scene 1 at once.
        World.Run("wait 6", "wait 3");
    }

    /// <summary>
    /// Passing true includes inactive children, so this can find objects the code has hidden, such
    /// as the bought starter pack. First throws if no name matches, and with duplicate names the
    /// first in hierarchy order wins.
    /// </summary>
    static GameObject Child(Component c, string name) => c.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;

    // Job 16.
    [Fact]
    public void SettingsTogglesSaveAtOnceLinksOpenAndTheSeventhDebugTapOpensThePanel() {
        World.Boot();
        // Each of the five toggles is tapped exactly once, so every setting ends at the opposite
        // of its default.
        World.Run("tap HomeMenu.OnSettingsBtn", "tap musicBtn.OnToggleBtn", "tap soundBtn.OnToggleBtn", "tap tiltBtn.OnToggleBtn",
            "tap zoomBtn.OnToggleBtn", "tap ToggleVRModeBtn.OnToggleBtn");
        string shown = World.Show();
        Assert.Contains("musicBtn/OnOffText: OFF", shown);
        Assert.Contains("tiltBtn/OnOffText: ON", shown);
        // Each GetBool fallback is the opposite of the expected value. So each assert passes only
        // if the toggle really wrote its key, and never because the key is missing.
        Assert.False(PlayerPrefsX.GetBool(Constants.D_MusicEnabled, true));
        Assert.False(PlayerPrefsX.GetBool(Constants.D_SoundEnabled, true));
        Assert.True(PlayerPrefsX.GetBool(Constants.D_TiltEnabled, false));
        Assert.True(PlayerPrefsX.GetBool(Constants.D_FPVEnabled, false));
        Assert.True(GameCamera.VRModeEnabled);

        // Application.lastURL is read straight after each tap, so the array pairs each button with
        // the URL it opened, in tap order. ToArray forces the taps to run here rather than lazily
        // inside Assert.Equal.
        string[] urls = new[] { "OnAboutZenviDorBtn", "OnFollowOnFacebook", "OnFollowOnTwitter", "OnGetVRCardboardBtn" }
            .Select(m => { World.Run("tap SettingsPopCont." + m); return Application.lastURL; }).ToArray();
        Assert.Equal(new[] { DBMgr._termsOfServiceURL, DBMgr._facebookPageURL, DBMgr._tweetAddress, DBMgr._getCardboardURL }, urls);

        // Ending the edit is what sends the typed name to the back end; typing alone is not
        // asserted.
        World.Run("type SettingsPopCont.UserDisplayNameInput Ace", "tap SettingsPopCont.OnEndDisplayNameEdit");
        Assert.Equal("Ace", Backend.Current.DisplayName);
        // Six taps must leave the panel hidden and the seventh must open it. The count is checked
        // on both sides of the threshold.
        for (int i = 0; i < 6; i++) World.Run("tap SettingsPopCont.OnDebugInfo");
        Assert.False(DebugPanel.Instance.gameObject.activeSelf);
        World.Run("tap SettingsPopCont.OnDebugInfo");
        Assert.True(DebugPanel.Instance.gameObject.activeSelf);
        Assert.Contains("Ln:1: ", DebugPanel.Instance.debugText.text);
        World.Clean();
    }

    [Fact]
    public void SettingsAndTheFacebookLinkOutliveARestartAndLogoutWipesTheDevice() {
        World.Boot();
        // Music and tilt are changed before linking Facebook, so the restart below checks both
        // saved settings and the saved login type.
        World.Run("tap HomeMenu.OnSettingsBtn", "tap musicBtn.OnToggleBtn", "tap tiltBtn.OnToggleBtn", "tap SettingsPopCont.OnFBConnect");
        var settings = World.Get<SettingsPopCont>();
        Assert.NotNull(Backend.Current.FacebookToken);
        Assert.True(settings.FBLogoutBtn.gameObject.activeSelf);
        Assert.False(settings.FBLoginBtn.gameObject.activeSelf);

        // After the restart the device must come back signed in through Facebook, not as a guest,
        // and with the same toggle texts.
        Restart();
        Assert.Equal(1, Engine.ActiveScene);
        Assert.Equal(PFMgr.AUTH_TYPE.LOGIN_FACEBOOK, PFMgr.PF_AuthType);
        World.Run("tap HomeMenu.OnSettingsBtn");
        settings = World.Get<SettingsPopCont>();
        string shown = World.Show();
        Assert.Contains("musicBtn/OnOffText: OFF", shown);
        Assert.Contains("tiltBtn/OnOffText: ON", shown);
        Assert.True(settings.FBLogoutBtn.gameObject.activeSelf);
        Assert.False(settings.FBLoginBtn.gameObject.activeSelf);

        // Logging out must end the Facebook session, ask the app to quit and delete the saved
        // preferences. The music key is the probe for the wipe.
        World.Run("tap SettingsPopCont.OnFBLogout");
        Assert.False(Facebook.Unity.FB.IsLoggedIn);
        Assert.True(Application.QuitRequested);
        Assert.False(PlayerPrefs.HasKey(Constants.D_MusicEnabled));
        World.Clean();
    }

    // Job 17.
    [Fact]
    public void ShopSellsCoinsForGemsAndGrantsAPaidBundleAfterValidation() {
        World.Boot();
        World.Run("tap HomeMenu.OnStoreBtn", "tap coin_bundle_small.PurchaseProduct");
        // The start is 10 gems and 1000 coins (see AFailedPurchaseChangesNothing). So the small
        // coin bundle costs 5 gems and adds 500 coins, and the back-end GO currency mirrors the
        // new 1500.
        Assert.Equal((5, 1500), (DBMgr.TotalGems, DBMgr.TotalCoins));
        Assert.Equal(1500, Backend.Current.Currency["GO"]);

        // Without this flag a real-money purchase is declined, as the remove_ad case below shows.
        StandInStore.PayNextPurchase = true;
        World.Run("tap starter_pack_bundle.PurchaseProduct");
        // From 5 gems and 1500 coins, the starter pack adds 50 gems and 5000 coins. It is a
        // one-time pack, so its offer must then be hidden.
        Assert.Equal((55, 6500), (DBMgr.TotalGems, DBMgr.TotalCoins));
        Assert.True(DBMgr.hasStarterPack);
        ShopPopUp shop = World.Get<ShopPopUp>();
        Assert.False(Child(shop, "starter_pack_bundle").activeSelf);
        Assert.Contains("xlarge_gem_bundle/packageNameTxt: Sack of Gems", World.Show());

        Assert.True(shop.restoreIAPBtn.gameObject.activeSelf); // Google Play restores
        // Restoring purchases must keep the starter pack that was already granted.
        World.Run("tap ShopPopUp.RestoreIAPBtn");
        Assert.True(DBMgr.hasStarterPack);
        World.Clean();
    }

    /// <summary>
    /// There are two kinds of failure. coin_bundle_large is priced in gems the player lacks, and
    /// remove_ad is a paid product whose payment is declined because the pay flag is unset.
    /// </summary>
    [Theory]
    [InlineData("coin_bundle_large", "PurchaseIAP FAIL: Insufficient funds")]
    [InlineData("remove_ad", "Purchase failed: PaymentDeclined")]
    public void AFailedPurchaseChangesNothing(string bundle, string message) {
        World.Boot();
        string shown = World.Run("tap HomeMenu.OnStoreBtn", "tap " + bundle + ".PurchaseProduct", "show");
        Assert.Contains(message, shown);
        // Balances stay at the starting 10 gems and 1000 coins, and the back-end inventory stays
        // empty.
        Assert.Equal((10, 1000), (DBMgr.TotalGems, DBMgr.TotalCoins));
        Assert.Empty(Backend.Current.Inventory);
        // The in-progress flag must be cleared after a failure too, not only after success.
        Assert.False(PFMgr.IsPurchaseItemInProgress);
        World.Clean();
    }

    [Fact]
    public void DurablePacksHideTheirOffersInTheShopAndTheResults() {
        World.Boot();
        World.Run("tap HomeMenu.OnStoreBtn");
        // The flag is set again before the second purchase because one setting covers a single
        // purchase. CustomCurrencyAndPurchaseEventsReachAnalyticsBackEndAndFacebook shows that
        // only one of two purchases is paid after a single setting.
        StandInStore.PayNextPurchase = true;
        World.Run("tap coin_doubler.PurchaseProduct");
        StandInStore.PayNextPurchase = true;
        World.Run("tap remove_ad.PurchaseProduct");
        // Restarting proves the durable packs are loaded back from saved state, not just held in
        // memory.
        Restart();
        Assert.True(DBMgr.hasCoinDoublerPack && DBMgr.hasNoAdsPack);
        string shop = World.Run("tap HomeMenu.OnStoreBtn", "show");
        Assert.DoesNotContain("Coin Doubler", shop);
        Assert.DoesNotContain("No Ads", shop);

        World.Run("tap ShopPopUp.ClosePopup");
        PlayToResults();
        // Owning the doubler sets the coin pickup multiplier to 2. The results screen then shows
        // the info text instead of offering the double-coins button.
        Assert.Equal(2, GameManager.Instance.coinpickMul);
        var results = World.Get<ResultsPopUp>();
        Assert.False(Child(results, "getDoubleCoinBtn").activeSelf);
        Assert.True(Child(results, "doubleCoinInfo").activeSelf);
        World.Clean();
    }

    // Job 18.
    [Fact]
    public void TheGiftAndWatchButtonsPayForAFinishedAd() {
        World.Boot();
        // Cleared first so the count below counts only this test's ads.
        UnityEngine.Advertisements.Advertisement.Shown.Clear();
        Assert.Contains("Coins +100", World.Run("tap HomeMenu.OnMistryGiftBtn", "show"));
        World.Run("tap HomeMenu.OnStoreBtn", "tap watchForCoins.OnWatchToEarn", "tap watchForGems.OnWatchToEarn");
        // The gift and the coins ad add 100 coins each (1000 to 1200), and the gems ad adds 1 gem
        // (10 to 11). That is three finished ads in all.
        Assert.Equal((11, 1200), (DBMgr.TotalGems, DBMgr.TotalCoins));
        Assert.Equal(1200, Backend.Current.Currency["GO"]);
        Assert.Equal(3, UnityEngine.Advertisements.Advertisement.Shown.Count);
        World.Clean();
    }

    [Fact]
    public void OfflineTheGiftHidesAndNoAdPays() {
        World.Boot();
        UnityEngine.Advertisements.Advertisement.Shown.Clear();
        // Visiting the upgrade menu and coming back refreshes the home menu while offline, which
        // is when the gift button is hidden.
        World.Run("offline", "tap HomeMenu.OnUpdgradBtn", "wait 1", "tap MainMenu.OnBackBtn", "wait 1");
        Assert.False(World.Get<HomeMenu>().mistryGifyBtn.gameObject.activeSelf);
        // The gift and an ad are tapped anyway, to show that neither pays nor shows an ad while
        // offline.
        World.Run("tap HomeMenu.OnMistryGiftBtn", "tap HomeMenu.OnStoreBtn", "tap watchForGems.OnWatchToEarn");
        Assert.Equal((10, 1000), (DBMgr.TotalGems, DBMgr.TotalCoins));
        Assert.Empty(UnityEngine.Advertisements.Advertisement.Shown);
        World.Clean();
    }

    // Job 19.
    [Fact]
    public void StatsPopupShowsRecordsAndTotalsOfTheRuns() {
        World.Boot();
        PlayToResults();
        World.Run("tap ResultsPopUp.OnGoHomeBtn", "wait 2");
        PlayToResults();
        // Two full runs each end in one crash, so the total is 2.
        string shown = World.Run("tap ResultsPopUp.OnGoHomeBtn", "wait 2", "tap PopupMgr.ShowPopupByType STATS_POPUP", "show");
        Assert.Contains("popup: PlayerStatsPopUp", shown);
        Assert.Equal(2, DBMgr.TotalCrashes);
        Assert.Contains("PlayerStatsPopUp/totalCrashesTxt: 2", shown);
        // Each record text must match the value the back end holds for that statistic, whatever
        // the runs scored.
        Assert.Contains("PlayerStatsPopUp/recordScoreTxt: " + Backend.Current.Stats["LB_RecordSmashScore"], shown);
        Assert.Contains("PlayerStatsPopUp/totaldDistanceTxt: " + Backend.Current.Stats["TotalDistance"], shown);
        Assert.Contains("PlayerStatsPopUp/recordDistanceTxt: " + Backend.Current.Stats["LB_RecordDistance"], shown);
        Assert.Contains("PlayerStatsPopUp/recordSmashesTxt: " + Backend.Current.Stats["TopSmasher"], shown);
        Assert.Contains("PlayerStatsPopUp/recordWordsTxt: " + Backend.Current.Stats["WordMaker"], shown);
        // Both runs fly, so the distance over two runs is more than the longer of them, which is
        // the record.
        Assert.True(DBMgr.TotalDistance > DBMgr.RecordDistance);
        World.Clean();
    }

    // Job 21.
    [Fact]
    public void ChannelsPlayTheirNamedClipsAndPauseWithTheGame() {
        World.Boot();
        SoundManager s = SoundManager.Instance;
        Assert.Equal(("Ambience_Space", 0.5f), (s.ambiantChannel.clip.name, s.ambiantChannel.volume));
        Assert.True(s.ambiantChannel.isPlaying);
        // Starting the engine sound must not change the ambience volume of 0.5.
        s.PlayEngine("AlienHive_Simple", 0.01f); // as a run's start does; the ambience keeps its volume
        Assert.Equal((0.01f, 0.5f), (s.engineChannel.volume, s.ambiantChannel.volume));
        World.Run(Run1, "wait 2", "tap PausePopCont.OnResumeOrStartGameBtn", "wait 4");
        Assert.Equal(("Call", true), (s.musicChannel.clip.name, s.musicChannel.isPlaying));
        Assert.Equal("AlienHive_Simple", s.engineChannel.clip.name);
        // Pausing must stop both the music and the engine. Resuming with 3 seconds for the
        // countdown must start both again and return the state to Playing.
        World.Run("tap GameManager.TogglePause");
        Assert.False(s.musicChannel.isPlaying || s.engineChannel.isPlaying);
        World.Run("tap PausePopCont.OnResumeOrStartGameBtn", "wait 3");
        Assert.True(s.musicChannel.isPlaying && s.engineChannel.isPlaying);
        Assert.Equal(GameManager.GameState.Playing, GameManager.currGameState);
        World.Clean();
    }

    [Theory]
    [InlineData("musicBtn")]
    [InlineData("soundBtn")]
    public void TheSoundSettingsSilenceTheirChannels(string toggle) {
        World.Boot();
        SoundManager s = SoundManager.Instance;
        // The chosen toggle is switched off before the run starts, so its channel should never
        // start.
        World.Run("tap HomeMenu.OnSettingsBtn", "tap " + toggle + ".OnToggleBtn", "tap SettingsPopCont.ClosePopup", Run1);
        // With sound off, the start tap must not have loaded the button-press clip into the
        // effects channel.
        if (toggle == "soundBtn") Assert.NotEqual("ButtonPress", s.sfxChannel.clip.name);
        World.Run("wait 2", "tap PausePopCont.OnResumeOrStartGameBtn", "wait 4");
        // Each toggle silences only its own channel. With music off the engine still plays, and
        // with sound off the music still plays.
        Assert.Equal(toggle != "musicBtn", s.musicChannel.isPlaying);
        Assert.Equal(toggle != "soundBtn", s.engineChannel.isPlaying);
        World.Clean();
    }

    // Job 22.
    [Fact]
    public void CustomCurrencyAndPurchaseEventsReachAnalyticsBackEndAndFacebook() {
        World.Boot();
        var calls = UnityEngine.Analytics.Analytics.Calls;
        calls.Clear(); // the analytics record is not part of the world's reset
        PlayToResults();
        var fb = Facebook.Unity.FB.Calls;
        // The results event must reach all three sinks: Unity Analytics, the back-end event list
        // and the Facebook app events.
        Assert.Contains(calls, c => c.StartsWith("CustomEvent GameResults: "));
        Assert.Contains(Backend.Events, e => e.EventName == "GameResults: ");
        Assert.Contains(fb, c => c.StartsWith("LogAppEvent GameResults: "));

        World.Run("tap ResultsPopUp.OnGoHomeBtn", "wait 2", "tap HomeMenu.OnMistryGiftBtn");
        // The whole payload is compared. A gift from the home menu is recorded as an ad watched
        // for coins with GO as the currency, and Facebook gets 100 spent credits.
        Assert.Contains("CustomEvent VCUpdated {\"EventName\":\"VCUpdated\",\"VC_Type\":\"GO\",\"VC_Cource\":\"Ad Watched for Coins\"}", calls);
        Assert.Equal("VCUpdated", Backend.Events.Last().EventName);
        Assert.StartsWith("LogAppEvent fb_mobile_spent_credits 100 ", fb.Last());

        World.Run("tap HomeMenu.OnStoreBtn");
        StandInStore.PayNextPurchase = true;
        // The flag is set once for two purchases, so only the starter pack is paid. Exactly one
        // Transaction reaches analytics, and Facebook's last call is that pack's purchase.
        World.Run("tap starter_pack_bundle.PurchaseProduct", "tap remove_ad.PurchaseProduct");
        Assert.Single(calls, c => c.StartsWith("Transaction "));
        Assert.Contains(calls, c => c.StartsWith("Transaction starter_pack_bundle "));
        Assert.StartsWith("LogPurchase ", fb.Last());
        Assert.Contains("{\"productID\":\"starter_pack_bundle\"", fb.Last());
        World.Clean();
    }

    // Job 23.
    [Fact]
    public void AccountCallsChangeTheAccountOnTheBackEnd() {
        World.Boot();
        PFMgr pf = PFMgr.Instance;
        Account me = Backend.Current;
        pf.OnAddUserNamePassword("ace", "ace@example.com", "secret");
        pf.UpdatePlayerStats(new List<StatisticUpdate> { new StatisticUpdate { StatisticName = Constants.HighScore, Value = 500 } });
        pf.AddUserVirtualCurrency(Constants.GEM_KEY, 5);
        pf.SubstractUserCurrency(Constants.COIN_KEY, 300);
        pf.OnLinkOrLoginWithFBAccount("fb-token-ace");
        // PF_userName is cast to string for the comparison, as PF_playFabID is below.
        Assert.Equal(("ace", "ace", "secret"), ((string)PFMgr.PF_userName, me.Username, me.Password));
        Assert.Equal(500, me.Stats[Constants.HighScore]);
        // Gems go from 10 to 15 and coins from 1000 to 700. Local totals must follow the back-end
        // calls.
        Assert.Equal((15, 700), (DBMgr.TotalGems, DBMgr.TotalCoins));
        Assert.Equal("fb-token-ace", me.FacebookToken);
        pf.UnLinkFBAccount();
        Assert.Null(me.FacebookToken);

        // Running the stats script on an account with no crashes must leave TotalCrashes at 1.
        pf.TestScript(Constants.FUN_UpdateStats);
        Assert.Equal(1, me.Stats[Constants.TotalCrashes]);
        // A negative balance is written straight to the account. Fixing it must zero both the
        // back-end GO value and the local coin total.
        me.Currency["GO"] = -40;
        pf.FixNegativeCurrencyWithScript(0, 0, 0);
        Assert.Equal((0, 0), (me.Currency["GO"], DBMgr.TotalCoins));

        // The new world starts with no accounts, so the old one is added back for the email login
        // to find. Its 15 gems must then load into the local total.
        World.New();
        Backend.Accounts.Add(me);
        pf = PFMgr.Instance;
        pf.OnLoginWithEmailBtn("ace", "secret");
        Assert.Equal(me.PlayFabId, (string)PFMgr.PF_playFabID);
        Assert.Equal(15, DBMgr.TotalGems);
        World.Clean();
    }

    // Job 28. These loaders belong to scenes outside the two the start builds: the test registers scenes of their names.
    [Fact]
    public void LoaderButtonsAndKeysLoadTheirScenes() {
        World.Boot();
        string[] names = { "0_Scenes/SmashWars", "Aarti/_Scenes/Aarti_AR", "Aarti/Aarti_Loading" };
        // The three scene names are registered as scenes 2, 3 and 4, in order.
        for (int i = 0; i < names.Length; i++) Engine.RegisterScene(2 + i, names[i], () => { });
        // Fill sets the screen's fields. After a short wait the mode menu must be showing.
        var loading = Builder.Fill(Builder.Add<LoadingScreen>("LoadingScreen"));
        World.Run("wait 0.1");
        Assert.True(loading.modeMenuItems.gameObject.activeSelf);
        World.Run("tap LoadingScreen.LoadNextSceneAsync");
        Assert.Equal(2, Engine.ActiveScene);
        // Each scene load replaces the current objects, so a fresh LoadingScreen is added before
        // every tap.
        Builder.Add<LoadingScreen>("LoadingScreen");
        World.Run("tap LoadingScreen.OnStartGameBtn");
        Assert.Equal(3, Engine.ActiveScene);
        Builder.Add<LoadingScreen>("LoadingScreen");
        World.Run("tap LoadingScreen.OnSettingsBtn");
        Assert.Equal(2, Engine.ActiveScene);

        // Return and KeypadEnter must each load scene 4 from a fresh AboutScreen.
        foreach (string key in new[] { "Return", "KeypadEnter" }) {
            Builder.Add<AboutScreen>("AboutScreen");
            World.Run("hold " + key + " 0.1");
            Assert.Equal(4, Engine.ActiveScene);
            Engine.RegisterScene(4, names[2], () => { });
        }
        Builder.Add<AboutScreen>("AboutScreen");
        // Escape quits instead of loading a scene.
        World.Run("hold Escape 0.1");
        Assert.True(Application.QuitRequested);
        World.Clean();
    }

    [Fact]
    public void TheLoadingPageShowsTheTitleDatasCopyrightFromTheStartAfterASignIn() {
        World.New();
        string first = World.Run("tap LoadingPage.UpdateUI", "show");
        Assert.Contains("LoadingPage/copyRightInfoTxt: " + DBMgr._copyRightText, first);
        World.Run("wait 6", "tap AsyncSceneLoader.PlayAsGuest", "wait 3");
        World.Restart();
        string title = Backend.TitleData[Constants.TD_copyRightText];
        // The title text must differ from the built-in text, otherwise the final assert could pass
        // without the title data ever being loaded.
        Assert.DoesNotContain(title, first);
        Assert.Contains("LoadingPage/copyRightInfoTxt: " + title, World.Run("tap LoadingPage.UpdateUI", "show"));
        World.Clean();
    }

    // Job 29.
    [Fact]
    public void EffectsRunOnTheObjectsThatCarryThem() {
        World.Boot();
        var spin = Builder.Add<CFX_AutoRotate>("Spin");
        spin.rotation = new Vector3(0, 90, 0);
        var spin2 = Builder.Add<CFX2_AutoRotate>("Spin2");
        var slides = new Transform[] { Builder.Add<SimpleSlideMotion>("Slide").transform,
            Builder.Add<SimpleSlideMotionAndRotation>("SlideTurn").transform, Builder.Add<SlideMotion>("SlideMenu").transform };
        var uv = Builder.Add<MeshRenderer>("Water").gameObject.AddComponent<UVScroller>();
        uv.xSpeed = 0.5f;
        var layers = Builder.Add<MeshRenderer>("Clouds");
        // ScrollingUVs_Layers is checked through the shared material, so one must be assigned. The
        // UVScroller is instead checked through its own material.
        layers.sharedMaterial = new Material();
        layers.gameObject.AddComponent<ScrollingUVs_Layers>().uvAnimationRate = new Vector2(0.25f, 0.5f);
        var turned = Builder.Add<RandomRotate>("Crate").transform;
        var scaled = Builder.Add<RandomScalar>("Rock");
        scaled.minScale = new Vector3(2, 2, 2);
        scaled.maxScale = new Vector3(3, 3, 3);
        GameObject typed = Builder.Obj("Pile");
        // The pile is inactive while RandomType is added and its objects are set. Per Unity, its
        // Awake therefore runs only on activation, when the three kinds already exist.
        typed.SetActive(false);
        var kinds = typed.AddComponent<RandomType>();
        kinds.objects = Enumerable.Range(0, 3).Select(i => Builder.Obj("Kind" + i, kinds)).ToArray();
        typed.SetActive(true);

        World.Run("wait 1");
        // After one second, the 90 degrees per second set above gives 90. CFX2_AutoRotate with no
        // settings must reach 40.
        Assert.Equal(90f, spin.transform.eulerAngles.y, 1);
        Assert.Equal(40f, spin2.transform.eulerAngles.y, 1);
        // A scroll rate of 0.5 per second on each axis gives an offset of 0.5 after one second.
        Assert.Equal(0.5f, uv.GetComponent<Renderer>().material.mainTextureOffset.x, 2);
        Assert.Equal(0.5f, layers.sharedMaterial.mainTextureOffset.y, 2);
        var heights = new List<float>[3] { new List<float>(), new List<float>(), new List<float>() };
        // Forty samples 0.1 seconds apart cover four seconds of sliding. That is enough to catch
        // the top and the bottom of each motion.
        for (int f = 0; f < 40; f++) {
            World.Run("wait 0.1");
            for (int i = 0; i < 3; i++) heights[i].Add(slides[i].localPosition.y);
        }
        // The plain slide must move between about 0 and 1. The other two are only checked for a
        // swing of about 1 in height.
        Assert.InRange(heights[0].Max(), 0.95f, 1f);
        Assert.InRange(heights[0].Min(), 0f, 0.05f);
        Assert.InRange(heights[1].Max() - heights[1].Min(), 0.95f, 1f);
        Assert.InRange(heights[2].Max() - heights[2].Min(), 0.95f, 1f);
        // RandomRotate must turn the crate to 270 degrees on x and to a multiple of 90 on y.
        Assert.Equal(270f, turned.localEulerAngles.x, 1);
        Assert.Equal(0f, turned.localEulerAngles.y % 90, 1);
        Assert.All(new[] { scaled.transform.localScale.x, scaled.transform.localScale.y, scaled.transform.localScale.z }, v => Assert.InRange(v, 2f, 3f));
        // Exactly one of the three kinds stays active.
        Assert.Single(kinds.objects, o => o.activeSelf);
        World.Clean();
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ParticleEffectsEndWhenTheirParticlesDie(bool onlyDeactivate) {
        World.Boot();
        var ps = Builder.Add<ParticleSystem>("Burst");
        ps.gameObject.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = onlyDeactivate;
        var fix = Builder.Obj("Sparks");
        // The holder is inactive while the child system and the fix are added, so the fix's Awake
        // runs on activation with the child in place. The child must not be playing at once but
        // must be playing half a second later.
        fix.SetActive(false);
        var spark = Builder.Add<ParticleSystem>("Spark", fix.transform);
        fix.AddComponent<CFX_ShurikenThreadFix>();
        fix.SetActive(true);
        Assert.False(spark.isPlaying);
        var holder = Builder.Obj("Holder").AddComponent<CFX_AutodestructWhenNoChildren>();
        Builder.Obj("Child", holder);
        World.Run("wait 0.5");
        Assert.True(spark.isPlaying);
        Assert.True(ps.gameObject.activeSelf);
        Assert.True(holder);
        // Destroying the only child must destroy the holder within the next 1.1 seconds. Unity's
        // bool conversion of a destroyed object is false.
        Object.Destroy(holder.transform.GetChild(0).gameObject);
        World.Run("wait 1.1");
        Assert.False(holder);
        // With OnlyDeactivate the burst survives but is inactive; without it the burst is
        // destroyed. Either way it is no longer active.
        Assert.Equal(onlyDeactivate, (bool)ps);
        Assert.False(ps && ps.gameObject.activeSelf);
        World.Clean();
    }
}
