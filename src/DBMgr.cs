/*
 * Keeps game tuning values and player progress in PlayerPrefs, exposed through static properties
 * and one shared instance. On Awake the object survives scene loads, becomes Instance, may wipe
 * all prefs, then loads tuning values into static fields followed by settings, ship data and
 * purchase flags. Currency and stat properties read and write PlayerPrefsX keys directly and floor
 * negative writes at zero, and the currency setters raise CurrencyUpdateEvent. Server-side
 * currency changes go through UpdateVCS or the ad rewards to PFMgr, and SaveData writes fields
 * back locally before optionally sending a snapshot to the cloud.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;


public class DBMgr : MonoBehaviour
{
    public enum DIFFICULTY {
        ROOKIE, AMATEUR, PROFESSIONAL, SUPERSTAR, INVALID
    }
    public enum GAME_MODE {
        LOCAL, CARDBOARD, WITH_FRIENDS, BATTLES, TOURNAMENTS, INVALID
    }
    public enum CURRENCY {
        COIN, GEM, TROPHY, HEART
    }
    public enum ShipFeature {
        SMASH, HANDLING, THRUST
    }
    public enum Toggle_Type { MUSIC, SFX, FPV, GVR, TILT }
    public enum CAMERA_TYPE { GEAR_VR, CARDBOARD, SCREEN_2D, TV, MAX_PLATFROM }

    public enum PanelType { HomePanel, DronePanel, LevelPanel }
    public enum WATCH_AD_REWARD { REWARD_GEM, MULLIGAN_PLAY, EARN_GEM, EARN_COIN, TRY_SHIP, DOUBLE_GOLD }
    /// <summary>
    /// Gem and coin members share the values 0 to 5, so GEM_SMALL equals COIN_SMALL and the numeric
    /// value alone can't tell a gem pack from a coin pack.
    /// </summary>
    public enum IAP_TYPE { GEM_SMALL = 0, GEM_MED = 1, GEM_LARGE = 2, GEM_XLARGE = 3, GEM_XXLARGE = 4, GEM_XXXLARGE = 5,
            COIN_SMALL = 0, COIN_MED = 1, COIN_LARGE = 2, COIN_XLARGE = 3, COIN_XXLARGE = 4, Coin_XXXLARGE = 5 };
    /// <summary>
    /// MAX_BOOST follows the six boosts, so its value 6 equals their count.
    /// </summary>
    public enum BOOST_TYPE { WORD_RAND, WORD_CLEAR, WORD_HINT, AUTO_FUEL, AUTO_SHIELD, MORE_COIN, MAX_BOOST }
    public enum LB_TABPANEL { WORLD, FRIENDS, MAX_PLATFROM };

    /// <summary>
    /// Purchase flags mirrored to PlayerPrefs by SavePermanantIAP and LoadPermanantIAP; plain bools
    /// convert to ObscuredBool when assigned.
    /// </summary>
    public static ObscuredBool hasNoAdsPack = false;
    public static ObscuredBool hasCoinDoublerPack = false;
    public static ObscuredBool hasStarterPack = false;
    public static ObscuredBool _showDistanceStat = false;
    public static ObscuredInt _minTrophyForFTUESKIP = 5;
    /// <summary>
    /// Set on every Awake, so the most recently awakened DBMgr is the one callers reach.
    /// </summary>
    public static DBMgr Instance;
    public static float[] _mulliganConstant;
    public static float _mulliganAutoCloseDelay, _mulliganShowAfterDelay, _mulliganRespawnDelay;
    public static int _mulliganMaxPerGame, _mulliganCost;
    public static int _gemsPerAdView, _gemToCoinConversion;
    public static int _cameraFOV;
    public static string _gameCreditsText, _copyRightText, _termsOfServiceURL;
    public static float[ ] _cameraZoomLevels;
    public static int[ ] _boostCostInCoins, _boostUnlockLevel;
    public static string[] _boostNames, _boostInfo;
    public static string[] _smashyTips;
    public static int[ ] _gameDiffMinTrophy, _gameDiffEntryCost, _gameRewardPerWord;
    public static int coinPerAdView, gemPerAdView;
    public static string _facebookAppID;
    public static string _iTunesConnectURL, _gamePostImageURL;
    public static string _gameName, _gameCaption, _tweetAddress, _facebookPageURL, _previewImageURL, _facebookAppLinkURL, _getCardboardURL;
    public static bool[] toggleSettings;
    /// <summary>
    /// zoomEnabled is stored under the FPV key and selects which camera zoom level PlayerZoomLevel
    /// returns.
    /// </summary>
    public static bool zoomEnabled, musicEnabled, sfxEnabled, tiltEnabled;
    public static string lastPlayedShipID, lastPilotID;
    public static string debugInfo = string.Empty;
    public static int numLines = 0;
    /// <summary>
    /// Instance arrays filled by InitAndLoadPlayerData and written back by SaveLocalPlayerData.
    /// </summary>
    public string[ ] ownedShips;
    public string[ ] unlockedShips;
    public int[ ] shipHandlingLevels, shipThrustLevels, shipSpeedLevels;
    public int[ ] shipTotalCrashes, shipTotalSmashes, shipTotalDistance;
    public int[ ] shipRecordDistance, shipRecordSmashes;

    public delegate void CurrencuyUpdated();
    /// <summary>
    /// Raised after every write through the TotalGems, TotalCoins or TotalTrophy setters; the null
    /// check covers the case where nothing has subscribed.
    /// </summary>
    public static event CurrencuyUpdated CurrencyUpdateEvent;

    void Awake()
    {
        // Keeps the whole root hierarchy alive across scene loads, not just this component's
        // object.
        DontDestroyOnLoad(transform.root.gameObject);
        Instance = this;
        // When this key is present every stored pref is deleted first, so both loads below fall
        // back to their built-in defaults.
        if (PlayerPrefs.HasKey("PlayerClientVersion"))
        {
            PlayerPrefs.DeleteAll();
        }
        InitAndLoadLocalTitleData();    //Local Title Data same as PlayFab's TitleData
        InitAndLoadPlayerData();        //Player Data that includes settings and Player Inventory
    }

    void Start()
    {
    }

    /// <summary>
    /// Clears both plain and obscured prefs; static and instance fields keep their in-memory values
    /// until they are loaded again.
    /// </summary>
    public void ResetLocalData()
    {
        PlayerPrefs.DeleteAll();
        ObscuredPrefs.DeleteAll();
    }

    /// <summary>
    /// Keeps a rolling log string: when a call pushes numLines past 150, the buffer is cleared and
    /// the counter reset before appending, so the 151st call starts a fresh buffer with its line
    /// numbered Ln:0.
    /// </summary>
    public static void Log(string text)
    {
        Debug.Log(text);
        numLines++;
        if (numLines > 150) { debugInfo = string.Empty; numLines = 0; }
        debugInfo += "Ln:" + numLines + ": " + text + "\n";
    }


    #region *Currency

    /// <summary>
    /// Defaults to 10 when nothing is stored. The setter floors at zero: Mathf.Clamp(-5, 0, -5)
    /// returns 0 because the below-minimum check runs first, while positive values pass through
    /// unchanged.
    /// </summary>
    public static int TotalGems
    {
        get
        {
            return PlayerPrefsX.GetInt(Constants.VC_TotalGems, 10);
        }

        set
        {
            PlayerPrefsX.SetInt(Constants.VC_TotalGems,
                Mathf.Clamp(value, 0, value));
            if (CurrencyUpdateEvent != null) CurrencyUpdateEvent();
        }
    }

    /// <summary>
    /// Defaults to 1000 coins; the setter floors at zero and raises CurrencyUpdateEvent the same
    /// way as TotalGems.
    /// </summary>
    public static int TotalCoins
    {
        get
        {
            return PlayerPrefsX.GetInt(Constants.VC_TotalCoins, 1000);
        }

        set
        {
            PlayerPrefsX.SetInt(Constants.VC_TotalCoins,
                Mathf.Clamp(value, 0, value));
            if (CurrencyUpdateEvent != null) CurrencyUpdateEvent();
        }
    }

    /// <summary>
    /// Trophies default to 0 and follow the same clamp-and-notify setter.
    /// </summary>
    public static int TotalTrophy
    {
        get
        {
            return PlayerPrefsX.GetInt(Constants.VC_TotalTrophy, 0);
        }

        set
        {
            PlayerPrefsX.SetInt(Constants.VC_TotalTrophy,
                Mathf.Clamp(value, 0, value));
            if (CurrencyUpdateEvent != null) CurrencyUpdateEvent();
        }
    }

    /***************************************************************************
    *	Function	: GetCurrency, SetCurrency, GetCurrencyKey
    *  Type		: Static Function
    *  Parameter	: CURRENCY
    *  Return		: int, void, string
    *  Description	: Generic access to Currency Amount
    ***************************************************************************/
    public static int GetCurrency(CURRENCY curr) {
        // HEART, and any value not listed, yields 0.
        if (curr == CURRENCY.COIN) return TotalCoins;
        else if (curr == CURRENCY.GEM) return TotalGems;
        else if (curr == CURRENCY.TROPHY) return TotalTrophy;
        return 0;
    }

    /// <summary>
    /// HEART is ignored; a matching currency goes through its property setter, which clamps and
    /// raises CurrencyUpdateEvent.
    /// </summary>
    public static void SetCurrency(CURRENCY curr, int newVal) {
        if (curr == CURRENCY.COIN) TotalCoins = newVal;
        if (curr == CURRENCY.GEM) TotalGems = newVal;
        if (curr == CURRENCY.TROPHY) TotalTrophy = newVal;
    }

    /// <summary>
    /// Returns null for HEART, so callers must handle a missing key.
    /// </summary>
    public static string GetCurrencyKey(CURRENCY curr) {
        if (curr == CURRENCY.COIN) { return Constants.COIN_KEY; }
        if (curr == CURRENCY.GEM) { return Constants.GEM_KEY; }
        if (curr == CURRENCY.TROPHY) { return Constants.TROPHY_KEY; }
        return null;
    }

    #endregion

    #region *DBMgr Class

    #region *PlayerPrefsMembers
    /// <summary>
    /// Each stat property here reads its own key with default 0 and floors writes at zero like the
    /// currency setters, but raises no event.
    /// </summary>
    public static int PlayerLevel
    {
        get {
            return PlayerPrefsX.GetInt(Constants.PD_PlayerLevel, 0);
        }

        set {
            PlayerPrefsX.SetInt(Constants.PD_PlayerLevel, Mathf.Clamp(value, 0, value));
        }
    }

    public static int RecordScore
    {
        get {
            return PlayerPrefsX.GetInt(Constants.RecordSmashScoreLB, 0);
        }
        set {
            PlayerPrefsX.SetInt(Constants.RecordSmashScoreLB, Mathf.Clamp(value, 0, value));
        }
    }

    public static int RecordDistance
    {
        get {
            return PlayerPrefsX.GetInt(Constants.RecordDistanceLB, 0);
        }

        set {
            PlayerPrefsX.SetInt(Constants.RecordDistanceLB, Mathf.Clamp(value, 0, value));
        }
    }

    public static int TotalSmashes
    {
        get {
            return PlayerPrefsX.GetInt(Constants.TotalSmashes, 0);
        }
        set {
            PlayerPrefsX.SetInt(Constants.TotalSmashes, Mathf.Clamp(value, 0, value));
        }
    }

    public static int TotalDistance
    {
        get {
            return PlayerPrefsX.GetInt(Constants.TotalDistance, 0);
        }
        set {
            PlayerPrefsX.SetInt(Constants.TotalDistance, Mathf.Clamp(value, 0, value));
        }
    }

    public static int TotalCrashes
    {
        get {
            return PlayerPrefsX.GetInt(Constants.TotalCrashes, 0);
        }
        set {
            PlayerPrefsX.SetInt(Constants.TotalCrashes, Mathf.Clamp(value, 0, value));
        }
    }

    public static int TotalWords
    {
        get {
            return PlayerPrefsX.GetInt(Constants.TotalWords, 0);
        }
        set {
            PlayerPrefsX.SetInt(Constants.TotalWords, Mathf.Clamp(value, 0, value));
        }
    }

    public static int TopSmashed
    {
        get {
            return PlayerPrefsX.GetInt(Constants.TopSmashed, 0);
        }
        set {
            PlayerPrefsX.SetInt(Constants.TopSmashed, Mathf.Clamp(value, 0, value));
        }
    }

    public static int TopScore
    {
        get {
            return PlayerPrefsX.GetInt(Constants.HighScore, 0);
        }
        set {
            PlayerPrefsX.SetInt(Constants.HighScore, Mathf.Clamp(value, 0, value));
        }
    }

    public static int TopSurfed
    {
        get {
            return PlayerPrefsX.GetInt(Constants.TopSurfed, 0);
        }
        set {
            PlayerPrefsX.SetInt(Constants.TopSurfed, Mathf.Clamp(value, 0, value));
        }
    }

    public static int TopWords
    {
        get {
            return PlayerPrefsX.GetInt(Constants.TopWords, 0);
        }
        set {
            PlayerPrefsX.SetInt(Constants.TopWords, Mathf.Clamp(value, 0, value));
        }
    }
    #endregion

    #region *InitAndLoadLocalTitleData
    /// <summary>
    /// Reads each tuning value from PlayerPrefs, using the literal default when the key is absent,
    /// then derives the per-ad rewards and saves.
    /// </summary>
    public void InitAndLoadLocalTitleData()
    {
        // Positional array: entries 0 to 2 feed the three mulligan delays and entries 3 and 4 are
        // rounded to the per-game limit and cost (1.0f becomes 1), so a stored array with fewer
        // than five entries throws here.
        _mulliganConstant = PlayerPrefsX.GetFloatArray(Constants.TD_mulliganConstants,
            new float[] { 5.0f, 1.0f, 2.0f, 1.0f, 1.0f, 2500.0f });
        _mulliganAutoCloseDelay = _mulliganConstant[0];
        _mulliganShowAfterDelay = _mulliganConstant[1];
        _mulliganRespawnDelay = _mulliganConstant[2];
        _mulliganMaxPerGame = Mathf.RoundToInt(_mulliganConstant[3]);
        _mulliganCost = Mathf.RoundToInt(_mulliganConstant[4]);

        _gemToCoinConversion = PlayerPrefsX.GetInt(Constants.TD_gemToCoinConversion, 100);
        _gemsPerAdView = PlayerPrefsX.GetInt(Constants.TD_gemsPerAdView, 1);
        _cameraFOV = PlayerPrefsX.GetInt(Constants.TD_cameraFOV, 75);
        // Not read from prefs; PlayerZoomLevel picks index 0 when zoom is off and index 1 when it
        // is on.
        _cameraZoomLevels = new float[] { 3.5f, 0.75f };
        _boostCostInCoins = PlayerPrefsX.GetIntArray(Constants.TD_boostCostInCoins, new int[] { 0, 100, 100, 100, 100, 100, 150, 200, 100 });
        _boostUnlockLevel = PlayerPrefsX.GetIntArray(Constants.TD_boostUnlockLevel, new int[] { 0, 1, 2, 3, 5, 6, 7, 5, 5 });
        _boostNames = PlayerPrefsX.GetStringArray(Constants.TD_boostNames, new string[] { "Any\nOrder", "Clear\nFound", "Word\nHint", "Fast Recharge", "Fast Repair", "Smash Coins" });
        _boostInfo = PlayerPrefsX.GetStringArray(Constants.TD_boostInfo, new string[] { "Pick letters in any order", "Remove found letters", "Word hints shown", "2x recharge on low", "2x shield repair on smash", "Earn Coin on smash" });

        _gameDiffMinTrophy = PlayerPrefsX.GetIntArray(Constants.TD_gameDiffMinTrophy, new int[] { 0, 25, 50, 75 });
        _gameDiffEntryCost = PlayerPrefsX.GetIntArray(Constants.TD_gameDiffEntryCost, new int[] { 0, 150, 250, 300 });
        _gameRewardPerWord = PlayerPrefsX.GetIntArray(Constants.TD_gameDiffRewardPerWord, new int[] { 150, 300, 450, 600 });
        // Stored as an int flag: only a stored 1 turns the stat on, and any other value turns it
        // off.
        _showDistanceStat = PlayerPrefsX.GetInt(Constants.TD_ShowDistStat, 1) == 1;
        _minTrophyForFTUESKIP = PlayerPrefsX.GetInt(Constants.TD_MinTrophyForFTUESkip, 5);

        // Text and link defaults used when no title data has been stored under these keys.
        _facebookAppID = PlayerPrefsX.GetString(Constants.TD_facebookAppID, "YOUR_FACEBOOK_APP_ID");
        _facebookPageURL = PlayerPrefsX.GetString(Constants.TD_facebookPageURL, "https://bluefinstudio.example/smashwarsgame");
        _facebookAppLinkURL = PlayerPrefsX.GetString(Constants.TD_facebookAppLinkURL, "https://applink.bluefinstudio.example/smashwars");
        _previewImageURL = PlayerPrefsX.GetString(Constants.TD_previewImageURL, "https://bluefinstudio.example/smashwarsgame");
        _iTunesConnectURL = PlayerPrefsX.GetString(Constants.TD_iTunesConnectURL, "https://itunesconnect.apple.com/WebObjects/iTunesConnect.woa/ra/ng/app/YOUR_APP_ID");
        _gameName = PlayerPrefsX.GetString(Constants.TD_gameName, "Smash Wars");
        _gameCaption = PlayerPrefsX.GetString(Constants.TD_gameCaption, "Smash Till You Crash!");
        _tweetAddress = PlayerPrefsX.GetString(Constants.TD_tweetAddress, "http://twitter.com/intent/tweet");
        _gameCreditsText = PlayerPrefsX.GetString(Constants.TD_gameCreditsText, ">> Development/Design <<\nJordan Ellis\n\n\n>> Art <<\nUnity AssetStore\n\n\n>> Sound <<\nKestrel Vale  -  SoundCloud (Free)\n\n\n>>Tools<<\nUnity3D, Photoshop, CloudOnce, LeanPlum, GameAnalytics\n\n>>Testing<<\nThanks to all my Beta testers");
        _copyRightText = PlayerPrefsX.GetString(Constants.TD_copyRightText, "2016 Copyright - Bluefin Studio, Inc");
        _termsOfServiceURL = PlayerPrefsX.GetString(Constants.TD_termsOfService, "http://bluefinstudio.example/privacy.html");
        _getCardboardURL = PlayerPrefsX.GetString(Constants.TD_getCardboardURL, "https://play.google.com/store/apps/details?id=com.bluefinstudio.smashwars.cardboard");

        // Coins per ad are gems per ad times the conversion rate; with defaults 1 × 100 gives 100
        // coins.
        coinPerAdView = _gemsPerAdView * _gemToCoinConversion;
        gemPerAdView = _gemsPerAdView;
        PlayerPrefs.Save();
    }
    #endregion

    #region *InitAndLoadPlayerData
    /// <summary>
    /// Loads settings and inventory into fields with defaults of music and sound on, zoom and tilt
    /// off, and one starter ship owned and unlocked, then loads the purchase flags.
    /// </summary>
    public void InitAndLoadPlayerData()
    {
        // Each upgrade array defaults to 20 zeros.
        int upgradeArrayLength = 20;
        zoomEnabled = PlayerPrefsX.GetBool(Constants.D_FPVEnabled, false);
        musicEnabled = PlayerPrefsX.GetBool(Constants.D_MusicEnabled, true);
        sfxEnabled = PlayerPrefsX.GetBool(Constants.D_SoundEnabled, true);
        tiltEnabled = PlayerPrefsX.GetBool(Constants.D_TiltEnabled, false);
        lastPlayedShipID = PlayerPrefsX.GetString(Constants.PD_LastPlayedShipID, "drone_0");
        ownedShips = PlayerPrefsX.GetStringArray(Constants.PD_PlayerShipInventory, new string[] { "drone_0" });
        unlockedShips = PlayerPrefsX.GetStringArray(Constants.PD_PlayerShipsUnlocked, new string[] { "drone_0" });
        shipHandlingLevels = PlayerPrefsX.GetIntArray(Constants.PD_ShipHandlingLevels, new int[upgradeArrayLength]);
        shipThrustLevels = PlayerPrefsX.GetIntArray(Constants.PD_ShipThrustLevels, new int[upgradeArrayLength]);
        // shipSpeedLevels is read from, and saved to, the smash-levels key.
        shipSpeedLevels = PlayerPrefsX.GetIntArray(Constants.PD_ShipSmashLevels, new int[upgradeArrayLength]);
        LoadPermanantIAP();
    }
    #endregion

    #region *PlayerInventory
    #region *Saving Local and to Cloud
    /// <summary>
    /// The count comes from PFMgr's inventory, not from ownedShips.
    /// </summary>
    public int OwnedItemCount(string shipID)
    {
        return PFMgr.Instance.InventoryItemCount(shipID);
    }

    /// <summary>
    /// Returns 1 when the ID is in unlockedShips and 0 when it isn't or the array is null; Contains
    /// is the LINQ extension on arrays.
    /// </summary>
    public int UnlockedItemCount(string shipID)
    {
        return ((unlockedShips != null) && unlockedShips.Contains(shipID)) ? 1 : 0;
    }

    /// <summary>
    /// Grants gemPerAdView gems through PFMgr, tagged with the ad-watched function name and a
    /// reason string.
    /// </summary>
    public void RewardGemsForAdView()
    {
        PFMgr.Instance.UpdateVC(CURRENCY.GEM, gemPerAdView, Constants.FUN_AdWatched, "Ad Watched for Gems");
    }


    /// <summary>
    /// Grants coinPerAdView coins, 100 with default title data.
    /// </summary>
    public void RewardCoinsForAdView()
    {
        PFMgr.Instance.UpdateVC(CURRENCY.COIN, coinPerAdView, Constants.FUN_AdWatched, "Ad Watched for Coins");
    }

    #endregion
    #region *Misc
    /// <summary>
    /// With default levels this is 3.5 when zoom is off and 0.75 when it is on.
    /// </summary>
    public float PlayerZoomLevel { get { return (!zoomEnabled) ? _cameraZoomLevels[0] : _cameraZoomLevels[1]; } }
    /// <summary>
    /// Checks a signed currency change against the local balance before handing it to PFMgr. Zero
    /// does nothing; with 50 coins, a delta of -80 gives -30, which is logged as an error and
    /// dropped, while -30 gives 20 and goes ahead.
    /// </summary>
    public void UpdateVCS(CURRENCY curr, int deltaAmount, string reason)
    {
        if (deltaAmount == 0) return;
        int newTotal = GetCurrency(curr) + deltaAmount;
        if (newTotal < 0)
        {    
            Debug.LogError("We cannot have negative balances: " + curr + "  Amt: " + deltaAmount + " Total: " + newTotal);
            return;    
        }
        // PFMgr receives the magnitude and the function name carries the sign, so -30 is sent as
        // 30 with FUN_SubVC; the local balance isn't written here.
        if (deltaAmount > 0) { PFMgr.Instance.UpdateVC(curr, Mathf.Abs(deltaAmount), Constants.FUN_AddVC, reason); }
        else { PFMgr.Instance.UpdateVC(curr, Mathf.Abs(deltaAmount), Constants.FUN_SubVC, reason); }
    }

    /// <summary>
    /// Returns a copy of featureDict where only the entry keyed by the current ship's itemID
    /// becomes currLevel + 1 as text, so currLevel 3 stores "4". The input dictionary is left as it
    /// was, and if the ship's ID is absent the copy matches the input.
    /// </summary>
    private Dictionary<string, string> UpdateLevelInDict(Dictionary<string, string> featureDict, int currLevel)
    {
        PlayerModel currShip = PlayerController.Instance.Ship;
        Dictionary<string, string> newDict = new Dictionary<string, string>();
        foreach (KeyValuePair<string, string> kvp in featureDict)
        {
            string key = kvp.Key;
            string value = kvp.Value;
            if (key == currShip.itemID) { currLevel++; newDict.Add(key, currLevel + string.Empty); }
            else { newDict.Add(key, value); }
        }
        return newDict;
    }

    /// <summary>
    /// The local save must run first because PlayerDataToDict reads its values back from
    /// PlayerPrefs, not from the fields.
    /// </summary>
    public void SaveData(bool toCloud = false) { SaveLocalPlayerData(); if (toCloud) PFMgr.Instance.SaveUserData(PlayerDataToDict()); }

    /// <summary>
    /// Copies the account fields held by PFMgr, the settings toggles and the ship data into
    /// PlayerPrefs, then flushes with PlayerPrefs.Save.
    /// </summary>
    private void SaveLocalPlayerData()
    {
        PlayerPrefsX.SetString(Constants.PF_PlayFabID, PFMgr.PF_playFabID);
        PlayerPrefsX.SetString(Constants.PF_UserName, PFMgr.PF_userName);
        PlayerPrefsX.SetString(Constants.PF_DisplayName, PFMgr.PF_diplayName);
        PlayerPrefsX.SetString(Constants.PF_EmailID, PFMgr.PF_email);
        PlayerPrefsX.SetInt(Constants.PF_AuthType, PFMgr.PF_AuthType);
        PlayerPrefsX.SetString(Constants.PF_FBAuthToken, PFMgr.FB_AuthToken);

        PlayerPrefsX.SetBool(Constants.D_SoundEnabled, sfxEnabled);
        PlayerPrefsX.SetBool(Constants.D_MusicEnabled, musicEnabled);
        PlayerPrefsX.SetBool(Constants.D_FPVEnabled, zoomEnabled);
        PlayerPrefsX.SetBool(Constants.D_TiltEnabled, tiltEnabled);

        // Writes back the value just read from the same key.
        PlayerPrefsX.SetInt(Constants.PD_PlayerLevel, PlayerLevel);
        PlayerPrefsX.SetString(Constants.PD_LastPlayedShipID, lastPlayedShipID);
        PlayerPrefsX.SetStringArray(Constants.PD_PlayerShipInventory, ownedShips);
        PlayerPrefsX.SetStringArray(Constants.PD_PlayerShipsUnlocked, unlockedShips);
        PlayerPrefsX.SetIntArray(Constants.PD_ShipThrustLevels, shipThrustLevels);
        PlayerPrefsX.SetIntArray(Constants.PD_ShipSmashLevels, shipSpeedLevels);
        PlayerPrefsX.SetIntArray(Constants.PD_ShipHandlingLevels, shipHandlingLevels);
        PlayerPrefsX.SetString(Constants.PD_LastPlayedShipID, lastPlayedShipID);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// No PlayerPrefs.Save here; the flags reach disk at the next Save, such as the one in
    /// SaveLocalPlayerData.
    /// </summary>
    public void SavePermanantIAP() {
        PlayerPrefsX.SetBool(Constants.IAP_NOAds, hasNoAdsPack);
        PlayerPrefsX.SetBool(Constants.IAP_starterPack, hasStarterPack);
        PlayerPrefsX.SetBool(Constants.IAP_coin_doubler, hasCoinDoublerPack);
    }

    /// <summary>
    /// Called at the end of InitAndLoadPlayerData; any flag that was never saved reads as false.
    /// </summary>
    public void LoadPermanantIAP() {
        hasNoAdsPack = PlayerPrefsX.GetBool(Constants.IAP_NOAds, false);
        hasStarterPack = PlayerPrefsX.GetBool(Constants.IAP_starterPack, false);
        hasCoinDoublerPack = PlayerPrefsX.GetBool(Constants.IAP_coin_doubler, false);
    }


    /// <summary>
    /// Builds the cloud snapshot from values already stored in PlayerPrefs, with the three upgrade
    /// arrays as CSV text plus the client version and bundle identifier.
    /// </summary>
    private Dictionary<string, string> PlayerDataToDict()
    {
        Dictionary<string, string> newDict = new Dictionary<string, string>()
        {
            {Constants.PD_LastPlayedShipID,          PlayerPrefsX.GetString(Constants.PD_LastPlayedShipID, null) },
            {Constants.PD_ClientVersionUsed,        Application.version},
            {Constants.PD_ClientBundleID,           Application.bundleIdentifier},
            {Constants.PD_ShipThrustLevels,          PlayerPrefsX.GetIntArrayCSV(Constants.PD_ShipThrustLevels)},
            {Constants.PD_ShipSmashLevels,          PlayerPrefsX.GetIntArrayCSV(Constants.PD_ShipSmashLevels)},
            {Constants.PD_ShipHandlingLevels,       PlayerPrefsX.GetIntArrayCSV(Constants.PD_ShipHandlingLevels)}
        };
        return newDict;
    }
    #endregion

    #region *Static Getters/Setters
    /// <summary>
    /// Deletes all local data through the singleton and quits; Application.Quit is ignored in the
    /// Editor, so there the app keeps running with its in-memory values.
    /// </summary>
    public void OnResetAllData()
    {
        Instance.ResetLocalData();
        Application.Quit();
    }
    #endregion
    #endregion
    #endregion
}
