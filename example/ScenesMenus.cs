// Scene 1's menu half: one canvas holding MenuSystem with its three screens and PopupMgr with every popup, wired as
// the scene holds them. Where several objects hold one type, each is named so a `tap` can pick it.
using System.Reflection;
using PixelShip;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {
    /// <summary>
    /// Hands the work to MenuParts so its helper names stay apart from the gameplay half's.
    /// </summary>
    static void BuildMenus() { MenuParts.Build(); }

    // The menu half's own helpers, kept apart from the other scene files' names.
    static class MenuParts {
        /// <summary>
        /// The order is the three screens, then every popup, then the fade and the countdown, all
        /// under the one canvas holding MenuSystem.
        /// </summary>
        public static void Build() {
            var menus = Builder.Add<MenuSystem>("MenuCanvas");
            menus.gameObject.AddComponent<Canvas>();
            menus.homeMenu = HomeScreen(menus);
            menus.mainMenu = MainScreen(menus);
            menus.gameMenu = GameScreen(menus);
            Popups(menus);
            menus.screenFade = Builder.Add<CanvasGroup>("screenFade", menus);
            // timerCont must be nested here before the next line, because that line places the
            // count images inside it.
            Nest(menus, menus, "screenFadeFilter", "timerCont");
            Nest(menus, menus.timerCont, "countImage3", "countImage2", "countImage1");
            // Iterating a Transform visits its children, so the three count images are hidden, and
            // then their container is hidden too.
            foreach (Transform t in menus.timerCont) t.gameObject.SetActive(false);
            menus.timerCont.gameObject.SetActive(false);
        }

        /// <summary>
        /// Each screen gets a CanvasGroup on its own object and its own currency bar, which is
        /// built by Currencies.
        /// </summary>
        static T Menu<T>(string name, Component parent) where T : MenuScreen {
            var screen = Builder.Add<T>(name, parent);
            screen.gameObject.AddComponent<CanvasGroup>();
            screen.totalCurrCont = Currencies(screen);
            return screen;
        }

        static HomeMenu HomeScreen(Component parent) {
            var home = Menu<HomeMenu>("HomeMenu", parent);
            // Nest runs before Fill because Fill skips fields that are already set. The two score
            // texts therefore stay inside topScoreCont and are not remade as direct children of
            // the screen.
            Nest(home, home, "topScoreCont");
            Nest(home, home.topScoreCont, "allTimeTopScoreTxt", "thisWeekBestScoreTxt");
            return Builder.Fill(home);
        }

        static MainMenu MainScreen(Component parent) {
            var main = Menu<MainMenu>("MainMenu", parent);
            // The four panels are nested first, since each later Nest line places its fields
            // inside one of them.
            Nest(main, main, "TopBtnPanel", "bottomBtnPanel", "shipInfoCont", "unlockBtnPanel");
            Nest(main, main.TopBtnPanel, "backBtn");
            Nest(main, main.bottomBtnPanel, "startSmashingBtn");
            Nest(main, main.shipInfoCont, "shipNameTxt", "shipIndexTxt", "shipStartSpeedTxt", "shipMaxShieldTxt", "shipMaxThrustTxt", "shipMaxHeightTxt");
            Nest(main, main.unlockBtnPanel, "unlockCostInGemsTxt", "unlockCostInCoinTxt");
            // The evolve panel gets a link back to the main screen. Its three upgrade rows go
            // inside shipUpgradeBtns, which is nested just before them.
            var evolve = main.shipEvolvePanel = Builder.Add<ShipEvolvePanel>("shipEvolvePanel", main);
            evolve.mainMenu = main;
            Nest(evolve, evolve, "shipUpgradeBtns");
            evolve.speedCont = Upgrade("speedCont", DBMgr.ShipFeature.SMASH, evolve.shipUpgradeBtns);
            evolve.handlingCont = Upgrade("handlingCont", DBMgr.ShipFeature.HANDLING, evolve.shipUpgradeBtns);
            evolve.thrustCont = Upgrade("thrustCont", DBMgr.ShipFeature.THRUST, evolve.shipUpgradeBtns);
            return Builder.Fill(main);
        }

        static ShipUpgradeCont Upgrade(string name, DBMgr.ShipFeature feature, Component parent) {
            // The Button and the ShipUpgradeCont share one object.
            var row = Builder.Add<Button>(name, parent).gameObject.AddComponent<ShipUpgradeCont>();
            row.featureType = feature;
            // Both bars have MAX_SHIP_UPGRADE + 1 segments, named level0 through levelN, where N
            // is MAX_SHIP_UPGRADE.
            row.levelProgress = Bar("levelProgress", row, Constants.MAX_SHIP_UPGRADE + 1);
            row.levelShadow = Bar("levelShadow", row, Constants.MAX_SHIP_UPGRADE + 1);
            return Builder.Fill(row);
        }

        /// <summary>
        /// Each segment is its own Image child. The cast to RectTransform relies on an Image's
        /// object carrying a RectTransform.
        /// </summary>
        static ButtonedProgressBar Bar(string name, Component parent, int levels) {
            var bar = Builder.Add<ButtonedProgressBar>(name, parent);
            bar.numOfLevels = new RectTransform[levels];
            for (int i = 0; i < levels; i++) bar.numOfLevels[i] = (RectTransform)Builder.Add<Image>("level" + i, bar).transform;
            return bar;
        }

        // The run's HUD. The smash bar has a segment for each smash a multiplier step can take (at most 9, at smash
        // level 0); the height marker moves over a 230-high bar, as its -115 offset expects.
        static GameMenu GameScreen(Component parent) {
            var game = Menu<GameMenu>("GameMenu", parent);
            var info = game.soloGameInfo = Builder.Add<ShipInfoCanvas>("soloGameInfo", game);
            // All eight containers are nested before the lines that fill each of them.
            Nest(info, info, "distanceStatCont", "wordFoundCont", "thrustCont", "smashScoreCont", "heightCont", "shieldCont",
                "speedCont", "coinCollectCont");
            Nest(info, info.distanceStatCont, "currDistanceTxt", "recordDistanceTxt");
            Nest(info, info.wordFoundCont, "numWordsFoundTxt");
            Nest(info, info.thrustCont, "thrustFillImage", "thrustInfoTxt");
            Nest(info, info.smashScoreCont, "scoreTxt", "smashMulTxt", "smashPickInfoCont");
            info.smashBar = Bar("smashBar", info.smashScoreCont, 9);
            Nest(info, info.smashPickInfoCont, "smashPickInfoTxt");
            Nest(info, info.heightCont, "heightFillImage", "heightImage");
            info.heightCont.sizeDelta = new Vector2(40, 230);
            Nest(info, info.shieldCont, "shiledIconImage", "numShieldsTxt");
            Nest(info, info.speedCont, "speedIconImage", "speedinfoTxt");
            Nest(info, info.coinCollectCont, "coinImage", "coinCollectInfoTxt", "coinCollectMulTxt", "coinCollectMulbkTxt");
            // The info canvas is filled on its own, because Fill(game) skips soloGameInfo once it
            // is set and would never reach the canvas's own empty fields.
            Builder.Fill(info);
            return Builder.Fill(game);
        }

        static void Popups(Component parent) {
            // Every popup is a child of PopupMgr. The boost picker is built first, and each popup
            // is filled only after its hand-set fields.
            var mgr = Builder.Add<PopupMgr>("PopupMgr", parent);
            BoostPopup(mgr);

            var pause = Popup<PausePopCont>(mgr, Constants.PopupType.PAUSE_POPUP);
            Nest(pause, pause, "pausePanel", "ftueCont");
            Nest(pause, pause.ftueCont, "touchFTUEPanel", "tiltFTUECont", "vrFTUECont");
            // The pause panel's music and sound toggles are built by ToggleButton with their
            // toggle types, inside pausePanel.
            pause.musicBtn = ToggleButton("musicBtn", DBMgr.Toggle_Type.MUSIC, pause.pausePanel);
            pause.soundBtn = ToggleButton("soundBtn", DBMgr.Toggle_Type.SFX, pause.pausePanel);
            Nest(pause, pause.pausePanel, "resumeBtn", "startGameBtn", "settingsBtn", "howToPlayBtn");
            Builder.Fill(pause);

            var results = Popup<ResultsPopUp>(mgr, Constants.PopupType.RESULTS_POPUP);
            // Tab builds both leaderboard panels. The two lines that follow reuse objects from the
            // all-time panel, so allTimeTable and fbConnectPanel point at that tab's own table and
            // login container, not at new objects.
            results.weeklyTopScorePanel = Tab("weeklyTopScorePanel", DBMgr.LB_TABPANEL.WORLD, results);
            results.alltimeHighScorePanel = Tab("alltimeHighScorePanel", DBMgr.LB_TABPANEL.FRIENDS, results);
            results.allTimeTable = results.alltimeHighScorePanel.itemsTable;
            results.fbConnectPanel = results.alltimeHighScorePanel.loginCont;
            Nest(results, results, "distancePanel", "smashRecordPanel", "distanceRecordPanel", "bottomCont");
            Nest(results, results.distancePanel, "distanceNowTxt");
            Nest(results, results.bottomCont, "upgradeNotif");
            // getDoubleCoinBtn is not public, so it is set by reflection. If that name is missing,
            // GetField returns null and building the scene throws.
            results.GetType().GetField("getDoubleCoinBtn", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(results, Bundle("getDoubleCoinBtn", Constants.IAP_coin_doubler, true, results.bottomCont));
            Builder.Fill(results);

            // The distance and score texts are nested inside their two containers before Fill
            // runs.
            var mulligan = Popup<MulliganPopCont>(mgr, Constants.PopupType.MULLIGAN_POPUP);
            Nest(mulligan, mulligan, "distCont", "scoreCont");
            Nest(mulligan, mulligan.distCont, "distTravelled", "topDist");
            Nest(mulligan, mulligan.scoreCont, "scoreNowTxt", "topScoreTxt");
            Builder.Fill(mulligan);

            var settings = Popup<SettingsPopCont>(mgr, Constants.PopupType.SETTINGS_POPUP);
            Nest(settings, settings, "settingsPanel");
            // Each settings toggle is told its toggle type, and all of them sit in settingsPanel.
            settings.musicBtn = ToggleButton("musicBtn", DBMgr.Toggle_Type.MUSIC, settings.settingsPanel);
            settings.soundBtn = ToggleButton("soundBtn", DBMgr.Toggle_Type.SFX, settings.settingsPanel);
            settings.tiltBtn = ToggleButton("tiltBtn", DBMgr.Toggle_Type.TILT, settings.settingsPanel);
            // The zoom toggle is stored in no field. It exists only as a child named zoomBtn,
            // which a tap can still find by that name.
            ToggleButton("zoomBtn", DBMgr.Toggle_Type.FPV, settings.settingsPanel);
            // The VR toggle's object also receives a Button, and that Button is what
            // ToggleVRModeBtn holds.
            settings.ToggleVRModeBtn = ToggleButton("ToggleVRModeBtn", DBMgr.Toggle_Type.GVR, settings.settingsPanel)
                .gameObject.AddComponent<Button>();
            Builder.Fill(settings);

            var shop = Popup<ShopPopUp>(mgr, Constants.PopupType.SHOP_POPUP);
            var gems = Builder.Add<GemStoreView>("GemStoreView", shop);
            // Each bundle's object name equals its item ID, so a tap can name the bundle by its
            // ID. The six bundles under GemStoreView are IAP items.
            foreach (string id in new[] { "remove_ad", "coin_doubler", "starter_pack_bundle", "xlarge_gem_bundle", "ultra_gem_bundle",
                "ultimate_gem_bundle" })
                Bundle(id, id, true, gems);
            var coins = Builder.Obj("coinStore", shop).transform;
            // The three coin bundles under coinStore are not IAP items, so each one is marked as a
            // coin bundle instead.
            foreach (string id in new[] { "coin_bundle_small", "coin_bundle_medium", "coin_bundle_large" }) Bundle(id, id, false, coins);
            WatchButton("watchForCoins", DBMgr.CURRENCY.COIN, shop);
            WatchButton("watchForGems", DBMgr.CURRENCY.GEM, shop);
            Builder.Fill(shop);

            // These two popups need no hand wiring, so Fill creates all of their fields.
            Builder.Fill(Popup<PlayerStatsPopUp>(mgr, Constants.PopupType.STATS_POPUP));
            Builder.Fill(Popup<PlayerLeveledUp>(mgr, Constants.PopupType.LEVELUP_POPUP));
            // No PopupType names a cloud sync popup and nothing opens one by type: it takes the one type nothing asks for.
            Builder.Fill(Popup<CloudSyncPopup>(mgr, Constants.PopupType.DEBUG_POPUP));

            // The debug panel hangs under PopupMgr and starts hidden.
            mgr.panel = Builder.Fill(Builder.Add<DebugPanel>("DebugPanel", mgr));
            mgr.panel.gameObject.SetActive(false);
        }

        // The boost picker: a toggle per boost, named by its type, and the difficulty panel, whose panes hold their texts.
        static void BoostPopup(PopupMgr mgr) {
            var boost = Popup<BoostSelectionPopup>(mgr, Constants.PopupType.BOOST_PICK_POPUP);
            Nest(boost, boost, "totalCostCont");
            Nest(boost, boost.totalCostCont, "totalCostText");
            Transform list = Builder.Obj("boostList", boost).transform;
            // There is one toggle for each boost value below MAX_BOOST. Each toggle is named by
            // its enum name, so tap can pick a single one.
            boost.allBoosts = new BoostToggleBtn[(int)DBMgr.BOOST_TYPE.MAX_BOOST];
            for (int i = 0; i < boost.allBoosts.Length; i++) {
                var toggle = boost.allBoosts[i] = Builder.Add<BoostToggleBtn>(((DBMgr.BOOST_TYPE)i).ToString(), list);
                toggle.boostType = (DBMgr.BOOST_TYPE)i;
                Nest(toggle, toggle, "LockPane", "costCont");
                Nest(toggle, toggle.LockPane, "unlockTxt");
                // costCont is read back through Get, which also reaches non-public fields. The
                // Nest call just before this one created it.
                Nest(toggle, (Component)Get(toggle, "costCont"), "boostCostTxt");
                Builder.Fill(toggle);
            }
            var diff = Builder.Add<DifficultyChangePanel>("DifficultyChangePanel", boost);
            Nest(diff, diff, "diffPanelBkgImage", "infoPane", "lockPane", "costPane", "rewardPane");
            Nest(diff, diff.infoPane, "difficultyInfoTxt", "reviveInfoTxt");
            Nest(diff, diff.lockPane, "trophyForThisLevelTxt");
            Nest(diff, diff.costPane, "costForThisLevelTxt");
            Nest(diff, diff.rewardPane, "rewardPerWordCont");
            Nest(diff, diff.rewardPerWordCont, "coinRewardPerWordtxt", "trophyRewardPerWordtxt");
            diff.medalIcons = new Image[4];
            // The medal names come from the DIFFICULTY values 0 to 3 plus "Medal". All four medals
            // sit in infoPane.
            for (int i = 0; i < 4; i++) diff.medalIcons[i] = Builder.Add<Image>((DBMgr.DIFFICULTY)i + "Medal", diff.infoPane);
            // There is one colour per difficulty index, 0 to 3: green, cyan, orange (1, 0.5, 0)
            // and red.
            diff.diffPanelColor = new[] { Color.green, Color.cyan, new Color(1, 0.5f, 0), Color.red };
            Builder.Fill(diff);
            Builder.Fill(boost);
        }

        static T Popup<T>(PopupMgr mgr, Constants.PopupType type) where T : BasePopView {
            // The object is named after its type, so Find can match it either way. It starts
            // inactive, so Find, which lists active objects only, skips it until the popup is
            // shown.
            var popup = Builder.Add<T>(typeof(T).Name, mgr);
            popup.popType = type;
            popup.totalCurrCont = Currencies(popup);
            popup.gameObject.SetActive(false);
            return popup;
        }

        static TotalCurrencyCont Currencies(Component parent) {
            // The total is filled last. Its three currency fields are already set by then, so Fill
            // leaves them and fills only the rest.
            var total = Builder.Add<TotalCurrencyCont>("totalCurrCont", parent);
            total.gemCont = Currency("gemCont", DBMgr.CURRENCY.GEM, total);
            total.coinCont = Currency("coinCont", DBMgr.CURRENCY.COIN, total);
            total.trophyCont = Currency("trophyCont", DBMgr.CURRENCY.TROPHY, total);
            return Builder.Fill(total);
        }

        static CurrencyCont Currency(string name, DBMgr.CURRENCY type, Component parent) {
            var cont = Builder.Add<CurrencyCont>(name, parent);
            // The currency type is set before Fill. Fill only adds objects and leaves this value
            // as it is.
            cont.currencyType = type;
            return Builder.Fill(cont);
        }

        static ToggleBtn ToggleButton(string name, DBMgr.Toggle_Type type, Component parent) {
            // The toggle type is set before Fill, and the filled toggle is returned for its caller
            // to store.
            var toggle = Builder.Add<ToggleBtn>(name, parent);
            toggle.toggleType = type;
            return Builder.Fill(toggle);
        }

        // A leaderboard tab with a handful of cells in its table.
        static TabPanelCont Tab(string name, DBMgr.LB_TABPANEL type, Component parent) {
            var tab = Builder.Add<TabPanelCont>(name, parent);
            tab.tabType = type;
            // itemsTable must exist before the cells, because every cell is placed inside it.
            Nest(tab, tab, "itemsTable", "inviteCont", "loginCont");
            // There are five cells, named after the tab, for example alltimeHighScorePanelCell0 to
            // alltimeHighScorePanelCell4, and each one is filled.
            tab.tabbedCells = new LBItemCell[5];
            for (int i = 0; i < tab.tabbedCells.Length; i++)
                tab.tabbedCells[i] = Builder.Fill(Builder.Add<LBItemCell>(name + "Cell" + i, tab.itemsTable));
            return Builder.Fill(tab);
        }

        // A shop button for one catalog item: an IAP item bought with real money, or a coin bundle bought with gems. The
        // price panels start hidden; the bundle shows the ones its store item has.
        static ShopIAPBundle Bundle(string name, string itemID, bool iap, Component parent) {
            // The Button and the ShopIAPBundle share one object, so tapping the object reaches the
            // bundle.
            var bundle = Builder.Add<Button>(name, parent).gameObject.AddComponent<ShopIAPBundle>();
            bundle.itemID = itemID;
            // The two flags are always opposites: every bundle is either an IAP item or a coin
            // bundle.
            bundle.isIAPItem = iap;
            bundle.isCoinBundle = !iap;
            Nest(bundle, bundle, "priceInRMCont", "priceInGemsCont", "discountCont");
            Nest(bundle, bundle.priceInRMCont, "priceInRMTxt");
            Nest(bundle, bundle.priceInGemsCont, "priceInGemsTxt");
            Nest(bundle, bundle.discountCont, "discountTxt");
            bundle.priceInRMCont.gameObject.SetActive(false);
            bundle.priceInGemsCont.gameObject.SetActive(false);
            return Builder.Fill(bundle);
        }

        static void WatchButton(string name, DBMgr.CURRENCY currency, Component parent) {
            var watch = Builder.Add<Button>(name, parent).gameObject.AddComponent<WatchToEarnButton>();
            // earnCurrType is a non-public field, set by reflection. The enum value must match the
            // field's type, or SetValue throws.
            watch.GetType().GetField("earnCurrType", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(watch, currency);
            Builder.Fill(watch);
        }

        /// <summary>
        /// Covers instance fields, public or not, declared on the type or inherited from a base
        /// class.
        /// </summary>
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// If the name is missing, GetField returns null and the call throws.
        /// </summary>
        static object Get(Component c, string field) { return c.GetType().GetField(field, Fields).GetValue(c); }

        // Gives the named UI fields of c their objects inside panel, as the scene nests them, so a hidden panel hides them.
        static void Nest(Component c, Component panel, params string[] fields) {
            foreach (string name in fields) {
                // The field is looked up on c, but its object is placed under panel, so panel must
                // already be set. That is why each container is nested before its contents.
                FieldInfo f = c.GetType().GetField(name, Fields);
                GameObject g = Builder.Obj(name, panel);
                // A GameObject field gets the object itself. Any other field gets a new component
                // of the field's own type, for example a Text field gets a Text.
                f.SetValue(c, f.FieldType == typeof(GameObject) ? g : (object)g.AddComponent(f.FieldType));
            }
        }
    }
}
