// Jobs 8-15 and 20: a run from the home menu (flying, level, word, glass, powerups, crash and revive, pause, results) and
// the currency displays. Collisions are made exact by moving a scene object onto the drone; the engine's trigger check
// and the game's own code take it from there.
using System;
using System.Linq;
using Object = UnityEngine.Object;
using PixelShip;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Gameplay tests start a run through shared helpers: Play for a guest's starting drone, PlayHornet
/// for a gem-bought Hornet, and Begin for the boosts, start, how-to-play dismissal and countdown.
/// They then act through held keys, touches, taps and Reach, and check PlayerController,
/// GameManager, LevelManager, WordChecker and DBMgr state, the rendered screen and the
/// PlayFab.Backend account. Take, SmashPanels and Crash each pick a target with Find and hand it to
/// Reach, and EndRun returns the results screen. P and G are shorthands for the player and game
/// singletons that most checks read.
/// </summary>
public class RunJobsTests {
    static PlayerController P => PlayerController.Instance;
    static GameManager G => GameManager.Instance;

    // A new guest's run with the named boosts, past the how-to-play popup and the countdown.
    static void Play(params string[] boosts) {
        World.Boot();
        World.Run("tap HomeMenu.OnStartEndlessGameBtn false");
        Begin(boosts);
    }

    static void Begin(params string[] boosts) {
        foreach (string boost in boosts) World.Run("tap " + boost + ".OnToggleChanged");
        // The 2.1 s after the resume outlasts the countdown, which Job14 shows still running 1 s
        // after a resume and finished 1.1 s later.
        World.Run("tap BoostSelectionPopup.OnStartGamePressed", "wait 2", "tap PausePopCont.OnResumeOrStartGameBtn", "wait 2.1");
    }

    // The same with the Hornet (two shields), bought for 8 of the 10 gems.
    static void PlayHornet() {
        World.Boot();
        World.Run("tap HomeMenu.OnUpdgradBtn", "wait 1", "tap PlayerController.UpdateShipIndex 1", "tap MainMenu.OnBuyShipWithGems",
            "tap MainMenu.OnStartEndlessGameBtn false");
        Begin();
    }

    /// <summary>
    /// Returns the first live component of type T that match accepts, or the first of any when
    /// match is null; First throws when nothing qualifies, failing the test.
    /// </summary>
    static T Find<T>(Func<T, bool> match = null) where T : Component => Object.FindObjectsOfType<T>().First(c => match == null || match(c));

    // Puts a scene object on the drone; the next frame's trigger check fires.
    static void Reach(Component c) {
        // The target is moved to the transform holding the drone's first BoxCollider found among
        // its children.
        c.transform.position = P.Ship.GetComponentInChildren<BoxCollider>().transform.position;
        World.Run("wait 0.05");
    }

    /// <summary>
    /// Pickups whose parent is named CoinPiles are passed over, so T is taken from the remaining
    /// ones.
    /// </summary>
    static void ReachPickup<T>() where T : Powerup { Reach(Find<T>(p => p.transform.parent.name != "CoinPiles")); }

    // Flies into a blocker once the drone's invincibility (after the start, a hit or a respawn) is over.
    static void Crash() {
        while (P.isInvincible) World.Run("wait 0.1");
        Reach(Find<PlayerBlocker>());
    }

    [Fact]
    public void Job08_FlyingClimbsSteersAndTheHudAndCameraFollow() {
        World.Boot();
        World.Run("tap HomeMenu.OnStartEndlessGameBtn false", "tap BoostSelectionPopup.OnStartGamePressed", "wait 2", "hold LeftArrow 0.5");
        // Held before the how-to-play panel is dismissed, LeftArrow leaves the drone at x = 0.
        Assert.Equal(0, P.transform.position.x);
        World.Run("tap PausePopCont.OnResumeOrStartGameBtn", "wait 2.1");
        float height = P.Height;
        string hud = World.Run("hold UpArrow 1", "show");
        // A second of UpArrow climbs more than one unit and draws on thrust; the HUD's percent and
        // height fill follow ThrustPer and HeightPer.
        Assert.True(P.Height > height + 1 && P.thrustLeft < P.Ship.MaxThrust);
        Assert.Contains("thrustInfoTxt: " + Mathf.Round(P.ThrustPer * 100) + " %", hud);
        Assert.Equal(P.HeightPer, MenuSystem.Instance.gameMenu.soloGameInfo.heightFillImage.fillAmount);
        Assert.Contains("speedinfoTxt: 50", hud);
        Assert.Contains("currDistanceTxt: " + Mathf.RoundToInt(LevelManager.Instance.DistanceThisRace) + " m", hud);
        World.Run("hold LeftArrow 0.5");
        float x = P.transform.position.x;
        Assert.True(x < -1);
        // The camera matches the drone's x exactly, and a later check puts it 0.75 above the
        // drone's height.
        Assert.Equal(x, GameCamera.Instance.transform.position.x);
        // A touch at screen point (900, 500) held for 0.5 s steers back toward positive x by more
        // than one unit.
        World.Run("touch 900 500 0.5");
        Assert.True(P.transform.position.x > x + 1);
        Assert.Equal(P.Height + 0.75f, GameCamera.Instance.transform.position.y, 3);
        World.Clean();
    }

    [Fact]
    public void Job08_BackPausesARunAndNotTheMenus() {
        World.Boot();
        World.Run("hold Escape 0.1");
        Assert.Equal((GameManager.GameState.InMenus, "none"), (GameManager.currGameState, Popup()));
        World.Run("tap HomeMenu.OnStartEndlessGameBtn false");
        Begin();
        World.Run("hold Escape 0.1");
        Assert.Equal((GameManager.GameState.Paused, "PausePopCont"), (GameManager.currGameState, Popup()));
        World.Clean();
    }

    [Fact]
    public void Job09_SectionsGiveWayWithMessageSpeedUpAndDifficulty() {
        Play();
        var blocks = Object.FindObjectsOfType<BlockWithCieling>();
        Assert.Equal(25, blocks.Length);
        Assert.All(blocks, b => Assert.StartsWith("Block_Start", b.name));
        string seen = "";
        // Thirty half-second samples concatenate fifteen seconds of screens, so a message counts
        // if it was shown at any sample.
        for (int i = 0; i < 30; i++) seen += World.Run("wait 0.5", "show");
        Assert.Contains("infoTxt: Refuel Zone", seen);
        Assert.Contains("infoTxt: Speed Up !", seen);
        Assert.Contains("infoTxt: Harder !", seen);
        // By then the speed is 55 and the difficulty AMATEUR, and each block's bottom part sits at
        // local y 0.25.
        Assert.Equal((55f, DBMgr.DIFFICULTY.AMATEUR), (P.currentSpeed, G.gameDifficulty));
        Assert.All(Object.FindObjectsOfType<BlockWithCieling>(), b => Assert.Equal(0.25f, b.bottomBlock.transform.localPosition.y, 3));
        Assert.True(LevelManager.Instance.DistanceThisRace > 700);
        Assert.Contains("currDistanceTxt: " + Mathf.RoundToInt(LevelManager.Instance.DistanceThisRace) + " m", World.Show());
        World.Clean();
    }

    // Flies into a spawned letter (upper case) not taken before.
    static void Take(char letter) {
        Reach(Find<GlassAlphabet>(g => g.alphabetID == letter.ToString().ToUpper() && g.GetComponent<Rigidbody>().velocity == Vector3.zero));
    }

    [Fact]
    public void Job10_LettersFillTheWordAndItPays() {
        Play();
        string word = WordChecker.Instance.nextWordToPick;
        // Each spawned glass letter belongs to the three-letter word, and the hint starts as three
        // blanks.
        Assert.Equal(3, word.Length);
        Assert.All(Object.FindObjectsOfType<GlassAlphabet>(), g => Assert.Contains(g.alphabetID.ToLower(), word));
        Assert.Contains("currPickupWordHintTxt: _ _ _", World.Show());
        int coins = P.CoinThisRace;
        foreach (char c in word) Take(c);
        Assert.Equal(new[] { word.ToUpper() }, P.wordsThisRace);
        // Completing the word pays 150 coins, records it upper-cased, resets pickupWordLen to 0
        // and draws a different three-letter word.
        Assert.Equal(coins + 150, P.CoinThisRace);
        Assert.Contains("wordPickInfoTxt: Coins +150", World.Show());
        Assert.True(WordChecker.Instance.nextWordToPick != word && WordChecker.Instance.nextWordToPick.Length == 3);
        Assert.Equal(0, WordChecker.Instance.pickupWordLen);
        World.Clean();
    }

    // The last letter first: "Invalid" in order, taken with the any-order boost; the hint boost shows first and last.
    [Theory]
    [InlineData("", false)]
    [InlineData("WORD_RAND", true)]
    [InlineData("WORD_HINT", false)]
    public void Rule_LetterOrderAndBoosts(string boost, bool anyOrder) {
        Play(boost == "" ? new string[0] : new[] { boost });
        string word = WordChecker.Instance.nextWordToPick;
        // The first and last letters differ, so taking the last cannot also count as the first.
        Assert.NotEqual(word[0], word[2]);
        Assert.Contains("currPickupWordHintTxt: " + (boost == "WORD_HINT" ? word[0] + "_ " + word[2] : "_ _ _"), World.Show());
        Take(word[2]);
        string shown = World.Show();
        // Without WORD_RAND the last letter is refused with Invalid and nothing is kept; with it,
        // that letter becomes the first picked.
        Assert.Equal(anyOrder ? 1 : 0, WordChecker.Instance.pickupWordLen);
        Assert.Contains(anyOrder ? "currPickupWordTxt:     " + char.ToUpper(word[2]) : "wordPickInfoTxt: Invalid", shown);
        Take(word[0]);
        Take(word[1]);
        // Without WORD_RAND the first two letters then leave 2 picked and no word; with it, all
        // three complete one word and the count resets.
        Assert.Equal(anyOrder ? (1, 0) : (0, 2), (P.NumWordsThisRace, WordChecker.Instance.pickupWordLen));
        World.Clean();
    }

    // Flies into glass panels not hit before until the run has that many smashes.
    static void SmashPanels(int smashes) {
        // hit keeps Find from choosing the same panel again while it is still in the scene after
        // being flown into.
        var hit = new System.Collections.Generic.HashSet<BreakGlass>();
        while (P.SmashesThisRace < smashes) {
            BreakGlass panel = Find<BreakGlass>(b => b.isGlassPanel && !hit.Contains(b) && b.transform.position.z > 40);
            hit.Add(panel);
            Reach(panel);
        }
    }

    [Fact]
    public void Job11_GlassScoresAndShatters() {
        Play();
        // A crate from SmashPiles is destroyed on contact, so the Unity object compares false, and
        // it leaves a BrokenGlass object whose shards are tagged as glass shards and are moving.
        BreakGlass crate = Find<BreakGlass>(b => b.transform.parent.name == "SmashPiles");
        Reach(crate);
        Assert.False(crate);
        Transform broken = Find<Transform>(t => t.name.StartsWith("BrokenGlass"));
        Assert.All(broken.Cast<Transform>(), s => Assert.True(s.tag == Constants.TAG_GLASSSHARDS && s.GetComponent<Rigidbody>().velocity != Vector3.zero));
        int coins = P.CoinThisRace, score = P.SmashScoreThisRace, smashes = P.SmashesThisRace;
        SmashPanels(smashes + 1);
        // One more panel pays 5 coins and 10 points; this drone's SmashMul is 9.
        Assert.Equal((coins + 5, score + 10, 9), (P.CoinThisRace, P.SmashScoreThisRace, P.Ship.SmashMul));
        SmashPanels(9);
        // At nine smashes the multiplier is 2 and the score is 8 × 10 + 2 × 10 = 100, which the
        // HUD shows beside x 2.
        Assert.Equal((2, 8 * 10 + 2 * 10), (P.SmashMultiplier, P.SmashScoreThisRace));
        Assert.Contains("scoreTxt: 100\n  smashScoreCont/smashMulTxt: x 2", World.Show());
        World.Clean();
    }

    // The drone climbs above the (low) pickups while the next sections come.
    [Fact]
    public void Job12_PickupsApplyEndAndAreCancelled() {
        PlayHornet();
        // As checked here: CoinCredit adds 25 coins, ShieldCredit 10 shields, FuelCredit refills
        // thrust to MaxThrust, SlowMotion holds Acceleration at 0.4 for a time, ThrustCredit adds
        // at least 20 thrust, BonusCredits 500 coins and InvinsibleCredit 4 to 8 shields.
        int coins = P.CoinThisRace;
        ReachPickup<CoinCredit>();
        Assert.Equal(coins + 25, P.CoinThisRace);
        Crash();
        Assert.Equal(1, P.shieldsLeft);
        ReachPickup<ShieldCredit>();
        Assert.Equal(11, P.shieldsLeft);
        // Holding UpArrow first spends some thrust, so FuelCredit's refill to MaxThrust can be
        // seen.
        World.Run("hold UpArrow 1");
        Assert.True(P.thrustLeft < P.Ship.MaxThrust);
        ReachPickup<FuelCredit>();
        Assert.Equal(P.Ship.MaxThrust, P.thrustLeft);
        World.Run("hold UpArrow 6");
        ReachPickup<SlowMotion>();
        World.Run("wait 0.35");
        Assert.Equal(0.4f, P.Acceleration, 3);
        World.Run("hold UpArrow 2.6");
        Assert.Equal(1f, P.Acceleration, 3);
        float thrust = P.thrustLeft;
        ReachPickup<ThrustCredit>();
        Assert.True(P.thrustLeft >= thrust + 20);
        coins = P.CoinThisRace;
        ReachPickup<BonusCredits>();
        Assert.Contains("infoTxt: Bonus +500", World.Show());
        Assert.Equal(coins + 500, P.CoinThisRace);
        World.Run("hold UpArrow 5");
        float shields = P.shieldsLeft;
        Crash();
        Assert.Equal(shields - 1, P.shieldsLeft);
        ReachPickup<InvinsibleCredit>();
        Assert.InRange(P.shieldsLeft, shields + 4, shields + 8);
        ReachPickup<SlowMotion>();
        // A second SlowMotion is still running when the run is ended; 1.6 s later the run is Dead
        // and Acceleration is back to 1, so ending the run cancels it.
        World.Run("tap GameMenu.EndGame", "wait 1.6");
        Assert.Equal((GameManager.GameState.Dead, 1f), (GameManager.currGameState, P.Acceleration));
        World.Clean();
    }

    static string Popup() => PopupMgr.Instance.CurrentPopup ? PopupMgr.Instance.CurrentPopup.name : "none";

    [Fact]
    public void Job13_ShieldCrashReviveRespawnFinished() {
        PlayHornet();
        Crash();
        // The first crash spends one of the Hornet's two shields, and play goes on with the Hit
        // message.
        Assert.Equal((1f, GameManager.GameState.Playing), (P.shieldsLeft, GameManager.currGameState));
        Assert.Contains("smashPickInfoTxt: Hit ..", World.Show());
        Crash();
        // The second crash, with one shield left, puts the game in Mulligan; a second later the
        // revive popup asks 1 gem.
        Assert.Equal(GameManager.GameState.Mulligan, GameManager.currGameState);
        Assert.Contains("infoTxt: Crashed", World.Show());
        string popup = World.Run("wait 1.1", "show");
        Assert.Contains("popup: MulliganPopCont", popup);
        Assert.Contains("mulliganCostInGemsTxt: 1", popup);
        World.Run("tap MulliganPopCont.OnUseMulliganByVideoBtn", "wait 2.1");
        // The video revive leaves the 2 gems that remain after buying the Hornet, and the drone
        // comes back invincible, shieldless and already moving.
        Assert.Equal((2, GameManager.GameState.Playing), (DBMgr.TotalGems, GameManager.currGameState));
        Assert.True(P.isInvincible && !P.GameCrashed && P.shieldsLeft == 0 && P.Speed > 0);
        Crash();
        // At ROOKIE one revive is allowed, so the next crash ends the run and the results popup
        // follows.
        Assert.Contains("infoTxt: You are Finished!", World.Show());
        World.Run("wait 3");
        Assert.Equal((GameManager.GameState.Dead, "ResultsPopUp", 1), (GameManager.currGameState, Popup(), G.mulligansUsed));
        World.Clean();
    }

    [Fact]
    public void Job13_RevivePopupAutoCloseEndsTheRun() {
        Play();
        // Two panels give a nonzero score for the popup's scoreNowTxt to show.
        SmashPanels(2);
        Crash();
        string counted = World.Run("wait 3.6", "show");
        Assert.Contains("popup: MulliganPopCont", counted);
        Assert.Contains("scoreNowTxt: " + P.SmashScoreThisRace, counted);
        // Without a tap the popup's countdown runs out: the run ends, then the results show, and
        // no gem is spent.
        World.Run("wait 2.6");
        Assert.True(P.GameEnded);
        World.Run("wait 2.5");
        Assert.Equal((GameManager.GameState.Dead, "ResultsPopUp", 10), (GameManager.currGameState, Popup(), DBMgr.TotalGems));
        World.Clean();
    }

    // At AMATEUR (the level's "Harder" section) a run allows two revives: the first costs 1 gem, the second 2.
    [Fact]
    public void Rule_ReviveCostRisesAndTooFewGems() {
        PlayHornet();
        while (G.gameDifficulty == DBMgr.DIFFICULTY.ROOKIE) World.Run("hold UpArrow 1");
        while (!GameManager.IsCrashed) Crash();
        Assert.Contains("mulliganCostInGemsTxt: 1", World.Run("wait 1.1", "show"));
        // Paying 1 gem revives; 2 gems were left after the Hornet, so 1 remains.
        World.Run("wait 2", "tap MulliganPopCont.OnUseMulliganByGemsBtn", "wait 2.1");
        Assert.Equal(1, DBMgr.TotalGems);
        Crash();
        string second = World.Run("wait 1.1", "show");
        Assert.Contains("mulliganCostInGemsTxt: 2", second);
        Assert.False(Find<MulliganPopCont>().skipBtn.gameObject.activeSelf);
        // The first show's countdown ended with the respawn: the second counts its own 5 s.
        World.Run("wait 3.2");
        Assert.Equal("MulliganPopCont", Popup());
        // The second revive asks 2 gems against the 1 held: the shop opens and no gem is taken,
        // and closing it returns to the revive popup, now with its skip button.
        string refused = World.Run("tap MulliganPopCont.OnUseMulliganByGemsBtn", "show");
        Assert.Contains("popup: ShopPopUp", refused);
        Assert.Contains("infoTxt: Buy more | GEM", refused);
        Assert.Equal(1, DBMgr.TotalGems);
        World.Run("tap ShopPopUp.ClosePopup");
        Assert.Equal("MulliganPopCont", Popup());
        Assert.True(Find<MulliganPopCont>().skipBtn.gameObject.activeSelf);
        // Skipping ends the run with only the first revive counted.
        World.Run("tap MulliganPopCont.CloseAndCrash", "wait 3");
        Assert.Equal((GameManager.GameState.Dead, 1), (GameManager.currGameState, G.mulligansUsed));
        World.Clean();
    }

    [Fact]
    public void Job14_PauseResumeRestartHome() {
        World.Boot();
        // WORD_CLEAR is ticked, so the run costs 100, as the 900 coins checked later show.
        World.Run("tap HomeMenu.OnStartEndlessGameBtn false", "tap WORD_CLEAR.OnToggleChanged", "tap BoostSelectionPopup.OnStartGamePressed", "wait 2");
        var pause = Find<PausePopCont>();
        // Toggling pause while the how-to-play panel is up changes nothing: the state stays
        // Playing and the panel stays shown.
        World.Run("tap GameManager.TogglePause");
        Assert.True(pause.ftueCont.gameObject.activeSelf && !pause.pausePanel.gameObject.activeSelf);
        Assert.Equal(GameManager.GameState.Playing, GameManager.currGameState);
        World.Run("tap PausePopCont.OnResumeOrStartGameBtn", "wait 2.1");
        float distance = LevelManager.Instance.DistanceThisRace;
        // While paused, a second of LeftArrow neither advances the distance nor moves the drone
        // from x = 0.
        World.Run("tap GameManager.TogglePause", "hold LeftArrow 1");
        Assert.Equal((GameManager.GameState.Paused, "PausePopCont"), (GameManager.currGameState, Popup()));
        Assert.True(pause.pausePanel.gameObject.activeSelf && !pause.ftueCont.gameObject.activeSelf);
        Assert.Equal((distance, 0f), (LevelManager.Instance.DistanceThisRace, P.transform.position.x));
        World.Run("tap PausePopCont.OnResumeOrStartGameBtn", "wait 1");
        // A second after resuming, the countdown is still showing and the game still counts as
        // paused; 1.1 s later it is playing again.
        Assert.True(GameManager.IsPaused && MenuSystem.Instance.timerCont.gameObject.activeSelf);
        Assert.Equal("none", Popup());
        World.Run("wait 1.1");
        Assert.True(GameManager.IsPlaying && LevelManager.Instance.DistanceThisRace > distance);
        Assert.Equal(900, DBMgr.TotalCoins);
        // Restarting from the pause popup charges the run cost again, 900 to 800, and the distance
        // starts over.
        World.Run("tap GameManager.TogglePause", "tap PausePopCont.OnRestartBtn", "wait 2", "tap PausePopCont.OnResumeOrStartGameBtn", "wait 2.1");
        Assert.Equal((800, "none"), (DBMgr.TotalCoins, Popup()));
        Assert.True(GameManager.IsPlaying && LevelManager.Instance.DistanceThisRace < 10);
        World.Run("tap GameManager.TogglePause", "tap PausePopCont.OnHomeBtn", "wait 2");
        Assert.Equal((GameManager.GameState.InMenus, "HomeMenu", "none"), (GameManager.currGameState, MenuSystem.Instance.CurrentScreen.name, Popup()));
        World.Clean();
    }

    // Ends the run from the HUD and waits out the fade and the results' count-ups.
    static string EndRun() => World.Run("tap GameMenu.EndGame", "wait 4.5", "show");

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Job15_ResultsTotalsRecordsStatsBoards(bool facebook) {
        World.New();
        // Guest and Facebook sign-ins play the same run: one word, three smashes, then an end from
        // the HUD.
        World.Run("wait 6", "tap AsyncSceneLoader." + (facebook ? "LognWithFB" : "PlayAsGuest"), "wait 3", "tap HomeMenu.OnStartEndlessGameBtn false");
        Begin();
        foreach (char c in WordChecker.Instance.nextWordToPick) Take(c);
        SmashPanels(3);
        string results = EndRun();
        int score = P.SmashScoreThisRace, coins = P.CoinThisRace, distance = (int)LevelManager.Instance.DistanceThisRace;
        Assert.Contains("smashNow1Txt: " + score, results);
        Assert.Contains("distanceNowTxt: " + distance + " m", results);
        Assert.Contains("wordsNowTxt: 1", results);
        Assert.Contains("coinTotalTxt:  +" + coins, results);
        Assert.Contains("coinCont/currencyCountTxt: " + (1000 + coins), results);
        // After a first run each record equals the run's own value, and the totals count one word,
        // one crash and one trophy.
        Assert.Equal(new[] { score, distance, P.SmashesThisRace, distance, 1, 1, 1 }, new[] { DBMgr.RecordScore, DBMgr.RecordDistance,
            DBMgr.TotalSmashes, DBMgr.TotalDistance, DBMgr.TotalWords, DBMgr.TotalCrashes, DBMgr.TotalTrophy });
        var stats = PlayFab.Backend.Current.Stats;
        // The back end's leaderboard stats and coin balance carry the same values.
        Assert.Equal(new[] { score, distance, 1, 1000 + coins }, new[] { stats["LB_RecordSmashScore"], stats["LB_RecordDistance"],
            stats["TotalWords"], PlayFab.Backend.Current.Currency["GO"] });
        var popup = Find<ResultsPopUp>();
        Assert.True(popup.smashRecordPanel.gameObject.activeSelf && popup.distanceRecordPanel.gameObject.activeSelf && popup.bottomCont.gameObject.activeSelf);
        Assert.Contains("loadingText: All Time high score with your friends..", results);
        // Only the Facebook player sees the friends' all-time table; the guest gets the Facebook
        // connect panel instead.
        Assert.Equal((facebook, !facebook), (popup.allTimeTable.gameObject.activeInHierarchy, popup.fbConnectPanel.gameObject.activeInHierarchy));
        if (facebook) Assert.Contains("alltimeHighScorePanelCell0/bestSmashScoreTxt: " + score, results);
        popup.weeklyTopScorePanel.tabbedCells[1] = null; // an empty slot in the table is passed over
        string weekly = World.Run("tap ResultsPopUp.OnWeeklyWorldScoreTabBtn", "show");
        // With the table's second slot emptied, the weekly tab still fills cell 0 with rank 1 and
        // this run's score.
        Assert.Contains("weeklyTopScorePanelCell0/rankTxt: 1", weekly);
        Assert.Contains("weeklyTopScorePanelCell0/bestSmashScoreTxt: " + score, weekly);
        Assert.Contains("loadingText: This week global top score ..", weekly);
        World.Clean();
    }

    [Theory]
    [InlineData("OnGoHomeBtn", "HomeMenu", "none")]
    [InlineData("OnUpgradeBtn", "MainMenu", "none")]
    [InlineData("OnBoostPopBtn", "HomeMenu", "BoostSelectionPopup")]
    [InlineData("OnSettingsBtn", "HomeMenu", "SettingsPopCont")]
    [InlineData("OnRestartBtn", "GameMenu", "PausePopCont")]
    public void Job15_ResultsButtonsLeadOn(string button, string screen, string popup) {
        Play();
        EndRun();
        // Each results button is tapped, and 1.5 s later the screen and the popup on top are
        // compared with the row's values.
        string shown = World.Run("tap ResultsPopUp." + button, "wait 1.5", "show");
        Assert.Contains("screen: " + screen + "\npopup: " + popup, shown);
        World.Clean();
    }

    // A shorter second run with a lower score leaves the records alone; the totals add up.
    [Fact]
    public void Rule_RecordsChangeOnlyWhenBeaten() {
        Play();
        SmashPanels(3);
        // Two more seconds of flying push the first run's distance past 100; its three smashes
        // give a score of at least 30.
        World.Run("wait 2");
        EndRun();
        int score = DBMgr.RecordScore, distance = DBMgr.RecordDistance, smashes = DBMgr.TotalSmashes;
        Assert.True(score >= 30 && distance > 100);
        World.Run("tap ResultsPopUp.OnRestartBtn", "wait 2.5");
        Begin();
        // The second run ends right after starting, so its score and distance stay below the
        // first's; the records keep the first values while TotalSmashes and TotalCrashes add up.
        string results = EndRun();
        Assert.True(P.SmashScoreThisRace < score && LevelManager.Instance.DistanceThisRace < distance);
        Assert.Contains("smashNow1Txt: " + P.SmashScoreThisRace, results);
        Assert.Equal(new[] { score, distance, smashes + P.SmashesThisRace, 2 },
            new[] { DBMgr.RecordScore, DBMgr.RecordDistance, DBMgr.TotalSmashes, DBMgr.TotalCrashes });
        var popup = Find<ResultsPopUp>();
        Assert.False(popup.newSmashScoreRecord || popup.smashRecordPanel.gameObject.activeSelf || popup.distanceRecordPanel.gameObject.activeSelf);
        World.Clean();
    }

    // The results' coin-doubler offer: unpaid nothing changes; paid, the pack counts once the inventory comes again (with
    // the next purchase), and the next run's glass pays 10 coins a smash.
    [Fact]
    public void Rule_TheCoinDoublerDoublesSmashCoins() {
        Play();
        Assert.Contains("getDoubleCoinBtn/packageNameTxt: Coin Doubler", EndRun());
        Assert.Contains("infoTxt: Purchase failed: PaymentDeclined", World.Run("tap getDoubleCoinBtn.PurchaseProduct", "show"));
        StandInStore.PayNextPurchase = true;
        World.Run("tap getDoubleCoinBtn.PurchaseProduct", "tap ResultsPopUp.OnGoHomeBtn", "wait 1.5", "tap HomeMenu.OnStoreBtn",
            "tap coin_bundle_small.PurchaseProduct", "tap ShopPopUp.ClosePopup", "tap HomeMenu.OnStartEndlessGameBtn false");
        Assert.True(DBMgr.hasCoinDoublerPack);
        Begin();
        int coins = P.CoinThisRace;
        SmashPanels(P.SmashesThisRace + 1);
        // A smash now pays 10 coins, twice Job11's 5, with coinpickMul at 2.
        Assert.Equal((2, coins + 10), (G.coinpickMul, P.CoinThisRace));
        Assert.Contains("coinCollectMulTxt: x 2", World.Show());
        World.Clean();
    }

    // Every active display follows a balance change.
    [Fact]
    public void Job20_CurrencyDisplaysRefresh() {
        World.Boot();
        TotalCurrencyCont home = MenuSystem.Instance.homeMenu.totalCurrCont;
        Func<TotalCurrencyCont, string> shown = t => t.coinCont.currencyCountTxt.text + "/" + t.gemCont.currencyCountTxt.text;
        // The coin bundle takes the balances from 1000 coins and 10 gems to 1500 and 5, and both
        // the shop's display and the home menu's behind it show the new values.
        World.Run("tap HomeMenu.OnStoreBtn", "tap coin_bundle_small.PurchaseProduct");
        TotalCurrencyCont shop = Find<ShopPopUp>().totalCurrCont;
        Assert.Equal(("1500/5", "1500/5"), (shown(shop), shown(home)));
        World.Clean();
    }
}
