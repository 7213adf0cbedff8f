/*
 * Drives the lifecycle of a run as a persistent singleton: menus, a paid start, a countdown, play,
 * pause, crash revives and game over. The static currGameState is the shared state that the Is*
 * properties read and most methods set. A start goes OnStartGamePressed, then a fade-in, then
 * OnEnterStateGame, then a timer or the pause popup, then StartGameAndShowStats. An end goes
 * OnGameOver, then a reward video or a fade, then OnEnterStateDeath. UpdateDifficulty recomputes
 * the mode cost and limits, and the run's cost (mode plus boost) is checked against DBMgr coins
 * before they are deducted.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {
    public List<GameObject> BrokenGlassGO;
    /// <summary>
    /// Assigned in Awake, so it points at whichever GameManager woke last.
    /// </summary>
    public static GameManager Instance = null;
    public static event DifficultyUpdated DifficultyUpdateEvent;
    public delegate void DifficultyUpdated();

    public enum GameState {
        InMenus,
        Playing,
        Paused,
        Mulligan,    // Player has crashed but hasn't decided to restart or die yet. 
        Dead,
    }
    /// <summary>
    /// Static, so it is shared across scenes and readable without an instance; every run begins
    /// from InMenus.
    /// </summary>
    public static GameState currGameState = GameState.InMenus;

    [Tooltip("How sensitive the turning is to changes in the device orientation")]
    [Range(1f, 10f)] public float accelerometerSensitivity = 4.0f;

    /// <summary>
    /// Revives taken this run; UseMulligan prices the next revive from it, and ResetGame zeroes it.
    /// </summary>
    public int mulligansUsed;
    public bool gameStatsSubmitted;
    /// <summary>
    /// Becomes true once a revive is taken without gems, which makes OnGameOver show a reward video
    /// before the results.
    /// </summary>
    public bool playVideoOnCrash;
    public int numSmashToShield = 10;
    public int coinpickMul = 1;

    public int[] boostSelected;
    public int totalModeCost;
    public int totalBoostCost;
    public int minTrophyForDiff;
    public int coinsRewardPerWord;
    public int diffModeCost;
    public bool isDiffAvailable;
    public DBMgr.DIFFICULTY gameDifficulty;

    public static bool IsPaused { get { return currGameState == GameState.Paused; } }
    public static bool IsPlaying { get { return currGameState == GameState.Playing; } }
    public static bool InMenus { get { return currGameState == GameState.InMenus; } }
    public static bool IsCrashed { get { return currGameState == GameState.Mulligan; } }
    public static bool IsDead { get { return currGameState == GameState.Dead; } }

    public int TotalGameCost { get { return totalModeCost + totalBoostCost; } }

    void Awake() {
        // Keeps the whole root object and its children alive across scene loads.
        DontDestroyOnLoad(transform.root.gameObject);

        Instance = this;
        // Runs at startup so boostSelected is never null before the menus read it.
        ResetBoost();
    }

    /// <summary>
    /// Starts at once if coins cover the cost; otherwise the player picks boosts first.
    /// OnStartGamePressed checks funds again before charging.
    /// </summary>
    public void OnRestartGame() {
        ResetGame();

        if (TotalGameCost <= DBMgr.TotalCoins) {
            OnStartGamePressed();
            return;
        }
        PopupMgr.Instance.ShowPopupByType(Constants.PopupType.BOOST_PICK_POPUP);
    }

    public void ResetGame() {
        LevelManager.Instance.Reset();
        mulligansUsed = 0;
        playVideoOnCrash = false;
        gameStatsSubmitted = false;
        PlayerController.Instance.Reset();
        PilotController.Instance.Reset();
        WordChecker.Instance.Reset();
        // The pickup multiplier is 2 with the coin doubler pack and 1 without, recomputed on every
        // reset.
        coinpickMul = DBMgr.hasCoinDoublerPack ? 2 : 1;
    }

    public void ResetBoost() {
        gameDifficulty = DBMgr.DIFFICULTY.ROOKIE;
        // One slot per boost, all cleared, so the boost cost starts at zero.
        boostSelected = new int[(int)DBMgr.BOOST_TYPE.MAX_BOOST];
        totalBoostCost = 0;
        totalModeCost = 0;
        diffModeCost = 0;
        minTrophyForDiff = 0;
        coinsRewardPerWord = 0;
        isDiffAvailable = false;
    }

    public bool HasFundsToStart() { return TotalGameCost <= DBMgr.TotalCoins; }

    public void OnEnterHomeMenus() {
        GameCamera.Instance.ResetCamera();
        ResetGame();

        currGameState = GameState.InMenus;

        SoundManager.Instance.PlayAmbient("Ambience_Space", 0.5f);
        PlayerController.Instance.LoadPlayerData();
        PilotController.Instance.LoadPilotData();
        MenuSystem.Instance.ScreenFaderFadeOut(1.0f);
    }

    /// <summary>
    /// The state is Playing from here on, even while the countdown or tutorial popup is shown.
    /// </summary>
    void OnEnterStateGame(DBMgr.DIFFICULTY diff) {
        ResetGame();
        currGameState = GameState.Playing;

        PlayerController.Instance.ResetPlayerRotation();
        GameCamera.Instance.ResetCamera();
        MenuSystem.Instance.ScreenFaderFadeOut(0.4f);

        gameDifficulty = diff;
        MenuSystem.Instance.ShowGameMenu();
        PilotController.Instance.OnGameStarted();
        // Players at or below the trophy threshold get the pause popup instead of the countdown,
        // so this branch does not call StartGameAndShowStats.
        if (DBMgr.TotalTrophy <= DBMgr._minTrophyForFTUESKIP) {
            PopupMgr.Instance.ShowPopupByType(Constants.PopupType.PAUSE_POPUP);
        } else {
            MenuSystem.Instance.ShowTimerWithTime(3, 2, Instance.StartGameAndShowStats);
        }
        PlayerController.Instance.GetPlayerReady();        
    }

    public void StartGameAndShowStats() {
        currGameState = GameState.Playing;

        string sound = "Call";
        // Music is picked per difficulty, and "Call" covers ROOKIE and any other value.
        switch (gameDifficulty) {
            case DBMgr.DIFFICULTY.AMATEUR:
                sound = "Drift";
                break;
            case DBMgr.DIFFICULTY.PROFESSIONAL:
                sound = "Precipice";
                break;
            case DBMgr.DIFFICULTY.SUPERSTAR:
                sound = "Wormhole";
                break;
        }

        SoundManager.Instance.PlayMusic(sound, 0.25f);
        PlayerController.Instance.OnGameStarted();

        WordChecker.Instance.Toggle(true);
        WordChecker.Instance.PickNextWord();
        LevelManager.Instance.StartGame();
    }

    void OnEnterStateDeath() {
        MenuSystem.Instance.ScreenFaderFadeOut();
        // Resets Time.timeScale to normal speed before the results popup opens.
        Time.timeScale = 1;
        PopupMgr.Instance.ShowPopupByType(Constants.PopupType.RESULTS_POPUP);
    }

    public void UpdateDifficulty(int delta) {
        // Mathf.Repeat wraps the index into 0..3, so 3 + 1 gives 0 and 0 - 1 gives 3; the index
        // must stay within the four entries of the DBMgr tables read below.
        gameDifficulty = (DBMgr.DIFFICULTY)Mathf.Repeat((int)gameDifficulty + delta, 4);
             SoundManager.Instance.PlaySlideSfx("Slide_Electronic_00");
        
        var diff = (int)gameDifficulty;
        diffModeCost = DBMgr._gameDiffEntryCost[diff];
        minTrophyForDiff = DBMgr._gameDiffMinTrophy[diff];
        coinsRewardPerWord = DBMgr._gameRewardPerWord.SafeGet(diff);
        // A difficulty is playable only once the trophy count reaches its minimum.
        isDiffAvailable = DBMgr.TotalTrophy >= minTrophyForDiff;
        // Only the mode cost is set here; totalBoostCost keeps its own value inside TotalGameCost.
        totalModeCost = diffModeCost;

        // The event is null when nothing is subscribed, so it is checked before raising.
        if (DifficultyUpdateEvent != null)
            DifficultyUpdateEvent();
    }

    public void OnStartGamePressed() {
        if (!HasFundsToStart()) {
            PopupMgr.Instance.ShowPopupByType(Constants.PopupType.SHOP_POPUP);
            return;
        }
        // Coins are deducted as a negative amount equal to the whole run cost, labelled with that
        // cost.
        DBMgr.Instance.UpdateVCS(DBMgr.CURRENCY.COIN, -TotalGameCost, "Boost Cost:" + TotalGameCost);
        PlayerController.Instance.ResetPlayerRotation();
             SoundManager.Instance.PlaySfx("ButtonPress");
        MenuSystem.Instance.ExitAll(0.5f);
        // OnEnterStateGame runs only once the fade-in has finished.
        MenuSystem.Instance.ScreenFaderFadeIn(0.5f, delegate {
            OnEnterStateGame(gameDifficulty);
        });
    }

    public void UseMulligan(bool isGems) {
        // The price is read before the count rises, so it grows linearly: with _mulliganCost 5,
        // the first revive costs 5 and the second 10. Gems are spent only when isGems is true.
        var mulligansCost = (Instance.mulligansUsed + 1) * DBMgr._mulliganCost;
        if (isGems) {

            DBMgr.Instance.UpdateVCS(DBMgr.CURRENCY.GEM, -mulligansCost, "Reducing Gems for Revive");
        }
        // Once set, the flag stays true for the rest of the run.
        if (!playVideoOnCrash) playVideoOnCrash = !isGems;
        mulligansUsed++;
    }


    public void OnGameOver() {
        PlayerController.Instance.OnGameOver();
        PowerupManager.CancelAllPowerups();
        currGameState = GameState.Dead;

        SoundManager.Instance.StopMusic();
        MenuSystem.Instance.ExitAll(0.5f);
        if ( playVideoOnCrash ) {
            // OnEnterStateDeath is passed in both callback positions, so the results popup follows
            // whichever one the ad manager calls.
            AdMgr.Instance.ShowRewardVideo(OnEnterStateDeath, DBMgr.WATCH_AD_REWARD.MULLIGAN_PLAY, OnEnterStateDeath);
        }
        else {
            MenuSystem.Instance.ScreenFaderFadeIn(0.8f, delegate {
                OnEnterStateDeath();
            });
        }
    }

    public void TogglePause() {
        // Pausing is ignored until the player has actually started.
        if (!PlayerController.Instance.GameStarted)  return;
        if (IsPaused) {
            // Resuming waits for a countdown, and the state stays Paused until ResumeGame runs.
            MenuSystem.Instance.ShowTimerWithTime(3, 2, ResumeGame);
        }
        else {
            PauseGame();
            PopupMgr.Instance.ShowPopupByType(Constants.PopupType.PAUSE_POPUP);
        }
    }

    public void PauseGame() {
        // Only a Playing run can pause, so this is a no-op when crashed, dead or in menus.
        if (currGameState != GameState.Playing) {
            return;
        }
        currGameState = GameState.Paused;

        SoundManager.Instance.PlaySfx("Pause");
        SoundManager.Instance.PauseMusic();
    }

    public void ResumeGame() {

        // Sets Playing with no check of the current state.
        currGameState = GameState.Playing;

        SoundManager.Instance.PlaySfx("Pause");
        SoundManager.Instance.ResumeMusic();
    }


    #region Showing Feedback Methods
    public static void ShowInfo(string msg) {
        InfoPopup.Instance.ShowMessage(msg, 2f, 0.3f, Color.white);
    }

    public static void ShowInsufficientFunds(DBMgr.CURRENCY curr) {
        // The currency is shown by its enum name, followed by the shop popup.
        InfoPopup.Instance.PunchInfo("Buy more\n" + curr.ToString(), Color.red, 1.5f);
        SoundManager.Instance.PlayElectronicClickSfx(Constants.SOUND_ERROR);
        PopupMgr.Instance.ShowPopupByType(Constants.PopupType.SHOP_POPUP);
    }

    public static void ShowCountdown(string msg, float duration, float fadeTime) {
        InfoPopup.Instance.ShowCountdown(msg, duration, fadeTime, Color.white);
    }
    #endregion
}
