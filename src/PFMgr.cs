/*
 * Keeps a singleton that lasts across scenes and talks to PlayFab for login, account linking,
 * currency, inventory, store catalogs, statistics, leaderboards, cloud scripts and receipt
 * validation. Results arrive in asynchronous PlayFab callbacks and are copied into static fields
 * here and into DBMgr. Identity and title settings are also written to PlayerPrefs, so the next
 * Awake can restore them before any network call. Most requests return early unless the client
 * holds a PlayFab session, and GetUserCombinedData is the shared refresh step that logins,
 * purchases and cloud-script calls end in. Static events tell other components when each kind of
 * data arrives, and static in-progress flags stop purchases, saves and event writes from
 * overlapping.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Facebook.MiniJSON;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Awake publishes this component through Instance, but almost all state is static, so it belongs
/// to the type rather than to any one instance.
/// </summary>
public class PFMgr : MonoBehaviour
{
    /// <summary>
    /// Null until Awake runs; callers that reach PFMgr.Instance earlier get null.
    /// </summary>
    public static PFMgr Instance;

    /// <summary>
    /// Replaced as a whole on each inventory refresh and null until the first one, in which case
    /// InventoryItemCount reports 0 and every durable-pack flag reads false.
    /// </summary>
    private List< ItemInstance > userInventory;
    /// <summary>
    /// Each of these lists is replaced by its own fetch callback for one catalog version or
    /// StoreId; the lookup helpers return null while a list is still null.
    /// </summary>
    private List< CatalogItem > catalogItems;
    private List< StoreItem > shipStoreItems;
    private List< StoreItem > coinStoreItems;
    private List< StoreItem > IAPStoreItems;
    /// <summary>
    /// Each leaderboard list holds at most 10 entries around the player and stays null until its
    /// first response arrives.
    /// </summary>
    public List<PlayerLeaderboardEntry> WeeklyTopScoreLB;
    public List<PlayerLeaderboardEntry> AllTimeHighScoreLB;

    #region Static Vars

    /// <summary>
    /// Copied into PlayFabSettings.TitleId in Awake, and also passed explicitly in the email and
    /// Facebook login requests.
    /// </summary>
    public static ObscuredString PF_TitleId = "YOUR_TITLE_ID";    // Play fab title ID
    /// <summary>
    /// Overwritten by each successful login result and sent as PlayFabId in both leaderboard
    /// requests.
    /// </summary>
    public static ObscuredString PF_playFabID = string.Empty;     // Play Fab user id. Obtained on 1st login from playFab db and stored locally 
    public static ObscuredString PF_userName = string.Empty;      // Play fab user name. 
    /// <summary>
    /// Filled from account info or after a successful display-name change, and restored from
    /// PlayerPrefsX in Awake.
    /// </summary>
    public static ObscuredString PF_diplayName = string.Empty;
    public static ObscuredString PF_email = string.Empty;                       // player email id
    /// <summary>
    /// IsFBLinked and SocialName test whether this is non-empty; it is set only in
    /// ExtractUserAccountInfo.
    /// </summary>
    public static ObscuredString PF_FB_ID = string.Empty;                       // FB ID
    public static ObscuredString PF_FB_Name = string.Empty;                     // FB Name
    /// <summary>
    /// Restored in Awake and cleared to empty when a Facebook link fails with
    /// LinkedAccountAlreadyClaimed.
    /// </summary>
    public static ObscuredString FB_AuthToken = string.Empty;

    /// <summary>
    /// Starts as LOGIN_CHOOSE and is replaced by the stored int in Awake. The login paths set it to
    /// LOGIN_DEVICE or LOGIN_FACEBOOK, and OnLinkOrLoginWithFBAccount reads it to choose between
    /// linking and logging in.
    /// </summary>
    public static AUTH_TYPE PF_AuthType = AUTH_TYPE.LOGIN_CHOOSE;

    /// <summary>
    /// Each guard is set just before its request and cleared in both the success and error
    /// callbacks; a call that arrives while its flag is set returns without queueing anything.
    /// </summary>
    public static bool IsLogEventInProgress = false;
    /// <summary>
    /// Shared by PurchaseItem and ValidateAppleIAP, so a pending virtual-currency purchase blocks
    /// an Apple receipt validation and the reverse.
    /// </summary>
    public static bool IsPurchaseItemInProgress = false;
    public static bool IsSavePlayerDateInProgress = false;

    /// <summary>
    /// Stored in PlayerPrefsX as its int value, so the numbers are what persist; renumbering a
    /// member changes how a previously saved value is read back in Awake.
    /// </summary>
    public enum AUTH_TYPE
    {
        LOGIN_CHOOSE = -1, LOGIN_ZENVIDOR = 0, LOGIN_FACEBOOK = 1, LOGIN_GAMECENTER = 2, LOGIN_GOOGLE = 3, LOGIN_IOS = 4, LOGIN_ANDROID = 5, LOGIN_STEAM = 5, LOGIN_KONGREGATE = 6, LOGIN_CUSTOM = 7, LOGIN_DEVICE = 8
    }

    #endregion

    #region Public Events Callbacks

    /// <summary>
    /// All events are static and checked for null before they are raised, so having no subscribers
    /// is fine; each is raised only after its data has been written to the static fields or DBMgr.
    /// </summary>
    public delegate void FacebookLinkAccountSuccess();

    public static event FacebookLinkAccountSuccess FBLinkAccountSuccessEvent;

    public delegate void LoginSuccess();

    public static event LoginSuccess LoginSuccessEvent;

    public delegate void UseDataReceived();

    /// <summary>
    /// Raised after account info is extracted and after a display name is changed.
    /// </summary>
    public static event UseDataReceived UseDataRecievedEvent;

    public delegate void UserInventoryUpdated();

    public static event UserInventoryUpdated UserInventoryUpdatedEvent;

    public delegate void UserStatsUpdated();

    public static event UserStatsUpdated UserStatsUpdatedEvent;

    public delegate void CatalogUpdated();

    public static event CatalogUpdated CatalogItemsUpdatedEvent;

    public delegate void StoreItemsUpdated();

    /// <summary>
    /// Raised once per store list, so one storeData refresh fires it three times, and early
    /// listeners may still see the other lists null or stale.
    /// </summary>
    public static event StoreItemsUpdated StoreItemsUpdatedEvent;

    public delegate void PlayerDataSavedToCloud();

    public static event PlayerDataSavedToCloud PlayerDataSavedToCloudEvent;

    public delegate void PlayerDataSaveError();

    public static event PlayerDataSaveError PlayerDataSaveErrorEvent;



    public delegate void LBDataReceived();

    /// <summary>
    /// Raised separately by each leaderboard request, so GetUpdatedLeaderboard causes two raises in
    /// whatever order the replies land.
    /// </summary>
    public static event LBDataReceived LBDataReceivedEvent;

    #endregion

    #region Mono Behaviours

    /// <summary>
    /// Runs before any request is made. It marks the root object persistent, publishes Instance,
    /// sets the title id and restores cached identity values. Each PlayerPrefsX lookup falls back
    /// to the current static value when its key is missing.
    /// </summary>
    private void Awake()
    {
        // Applied to the root object, so the whole hierarchy this component sits in survives scene
        // loads.
        DontDestroyOnLoad( transform.root.gameObject );

        Instance = this;

        // Must be set before the first PlayFabClientAPI call so that requests address this title.
        PlayFabSettings.TitleId = PF_TitleId;

        PF_playFabID = PlayerPrefsX.GetString( Constants.PF_PlayFabID, PF_playFabID );
        PF_userName = PlayerPrefsX.GetString( Constants.PF_UserName, PF_userName );
        PF_diplayName = PlayerPrefsX.GetString( Constants.PF_DisplayName, PF_diplayName );
        PF_email = PlayerPrefsX.GetString( Constants.PF_EmailID, PF_email );
        // Read back as an int and cast; when the key is missing it keeps LOGIN_CHOOSE (-1).
        PF_AuthType = ( AUTH_TYPE ) PlayerPrefsX.GetInt( Constants.PF_AuthType, ( int ) PF_AuthType );
        FB_AuthToken = PlayerPrefsX.GetString( Constants.PF_FBAuthToken, FB_AuthToken );

    }

    #endregion

    #region Public Functions

    /// <summary>
    /// Reflects the PlayFab SDK's current session, not any value stored here, so it is false after
    /// a restart until a login call succeeds even though PF_playFabID was restored.
    /// </summary>
    public static bool IsLoggedIn
    {
        get { return PlayFabClientAPI.IsClientLoggedIn(); }
    }

    public string SocialName
    {
        // Adding an empty string turns the ObscuredString into a plain string so both branches
        // share one type; with no Facebook id the literal "You" is returned.
        get { return IsFBLinked?PF_FB_Name + "": "You"; }
    }

    public bool IsFBLinked
    {
        get { return !string.IsNullOrEmpty( PF_FB_ID ); }
    }

    /// <summary>
    /// Turns inventory counts into the three DBMgr ownership flags, where any count above zero
    /// means owned: two coin-doubler instances still give true. It runs after each inventory
    /// refresh and before UserInventoryUpdatedEvent, then persists the flags through
    /// SavePermanantIAP. With inventory still null, all three become false.
    /// </summary>
    public void UpdateDurableItemStatus()
    {
        DBMgr.hasNoAdsPack = InventoryItemCount( Constants.IAP_NOAds ) > 0;
        DBMgr.hasStarterPack = InventoryItemCount( Constants.IAP_starterPack ) > 0;
        DBMgr.hasCoinDoublerPack = InventoryItemCount( Constants.IAP_coin_doubler ) > 0;

        DBMgr.Log( ">>> Durable Pack Status >>" );
        DBMgr.Log( ">> No Ads pack: " + DBMgr.hasNoAdsPack );
        DBMgr.Log( ">> Starter Pack:  " + DBMgr.hasStarterPack );
        DBMgr.Log( ">> CoinDoubler Pack:  " + DBMgr.hasCoinDoublerPack );
        DBMgr.Log( ">> >> >> >> >> >> >> >> >> >>" );

        DBMgr.Instance.SavePermanantIAP();
    }

    /// <summary>
    /// Counts instances by exact, case-sensitive ItemId match, one per ItemInstance whatever its
    /// uses: an inventory holding A, B, A gives 2 for A. Returns 0 before the first inventory
    /// refresh.
    /// </summary>
    public int InventoryItemCount( string itemID )
    {
        int count = 0;

        if( userInventory != null )
        {
            foreach( ItemInstance item in userInventory )
            {
                count += string.Equals( item.ItemId, itemID ) ? 1 : 0;
            }
        }
        return count;
    }

    /// <summary>
    /// Linear scan of the ship store that returns the first item with this ItemId, or null when the
    /// list has not arrived yet or nothing matches.
    /// </summary>
    public StoreItem GetStoreItemForShipID( string itemID )
    {
        StoreItem tempItem = null;
        if( shipStoreItems != null )
        {
            foreach( StoreItem item in shipStoreItems )
            {
                if( string.Equals( itemID, item.ItemId ) )
                {
                    tempItem = item;
                    break;
                }
            }
        }

        return tempItem;
    }

    /// <summary>
    /// Same first-match lookup over the IAP store list.
    /// </summary>
    public StoreItem GetIAPItemForID( string itemID )
    {
        StoreItem tempItem = null;
        if( IAPStoreItems != null )
        {
            foreach( StoreItem item in IAPStoreItems )
            {
                if( string.Equals( itemID, item.ItemId ) )
                {
                    tempItem = item;
                    break;
                }
            }
        }

        return tempItem;
    }

    /// <summary>
    /// Same first-match lookup over the coin store list.
    /// </summary>
    public StoreItem GetCoinItemForID( string itemID )
    {
        StoreItem tempItem = null;
        if( coinStoreItems != null )
        {
            foreach( StoreItem item in coinStoreItems )
            {
                if( string.Equals( itemID, item.ItemId ) )
                {
                    tempItem = item;
                    break;
                }
            }
        }

        return tempItem;
    }

    /// <summary>
    /// Same first-match lookup over the full catalog from GetCatalogItems.
    /// </summary>
    public CatalogItem GetCatalogItemForID( string itemID )
    {
        CatalogItem tempItem = null;
        if( catalogItems != null )
        {
            foreach( CatalogItem item in catalogItems )
            {
                if( string.Equals( itemID, item.ItemId ) )
                {
                    tempItem = item;
                    break;
                }
            }
        }
        return tempItem;
    }

    
    /// <summary>
    /// Copies one server value into PlayerPrefsX under the same key. The plain dictionary is
    /// checked first, and the UserDataRecord map only when the key is absent there; title-data
    /// callers pass the first, player-data callers pass null and the second. A missing key leaves
    /// the stored pref untouched. An unparsable value stores 0, because int.TryParse sets its out
    /// value to 0 on failure, so "12a" becomes 0.
    /// </summary>
    private void UpdateIntFromDict( string key, Dictionary< string, string > data, Dictionary<string, UserDataRecord> rec = null)
    {
        string value = string.Empty;
        UserDataRecord userRec = null;
        int tempInt = 0;
        
        if( data != null && data.TryGetValue( key, out value ) )
        {
            int.TryParse(value, out tempInt);
            PlayerPrefsX.SetInt( key, tempInt );
        }
        else if (rec != null && rec.TryGetValue( key, out userRec ))
        {
            int.TryParse(userRec.Value, out tempInt);
            PlayerPrefsX.SetInt(key, tempInt);
        }
    }

    /// <summary>
    /// The raw comma-separated text is passed on without being parsed here, so its format must be
    /// whatever SetIntArrayCSV accepts.
    /// </summary>
    private void UpdateIntArrayFromDict( string key, Dictionary< string, string > data, Dictionary<string, UserDataRecord> rec = null)
    {
        string value = string.Empty;
        UserDataRecord userRec = null;
        if( data != null && data.TryGetValue( key, out value ) )
        {
            PlayerPrefsX.SetIntArrayCSV( key, value );
        }
        else if (rec != null && rec.TryGetValue( key, out userRec ))
        {
            PlayerPrefsX.SetIntArrayCSV( key, userRec.Value );
        }
    }

    /// <summary>
    /// Stored with Unity's PlayerPrefs.SetFloat rather than PlayerPrefsX; a value that fails to
    /// parse stores 0.0 in the same way the int helper stores 0.
    /// </summary>
    private void UpdateFloatFromDict( string key, Dictionary< string, string > data, Dictionary<string, UserDataRecord> rec = null)
    {
        string value = string.Empty;
        UserDataRecord userRec = null;
        float tempFloat = 0.0f;
        if( data != null && data.TryGetValue( key, out value ) )
        {
            float.TryParse(value, out tempFloat);
            PlayerPrefs.SetFloat( key, tempFloat );
        }
        else if (rec != null && rec.TryGetValue( key, out userRec ))
        {
            float.TryParse(userRec.Value, out tempFloat);
            PlayerPrefs.SetFloat(key, tempFloat);
        }
    }

    /// <summary>
    /// Like the int-array helper, this hands the raw text to PlayerPrefsX unparsed.
    /// </summary>
    private void UpdateFloatArrayFromDict( string key, Dictionary< string, string > data, Dictionary<string, UserDataRecord> rec = null)
    {
        string value = string.Empty;
        UserDataRecord userRec = null;

        if( data != null && data.TryGetValue( key, out value ) )
        {
            PlayerPrefsX.SetFloatArrayCSV( key, value );
        }
        else if (rec != null && rec.TryGetValue( key, out userRec ))
        {
            PlayerPrefsX.SetFloatArrayCSV( key, userRec.Value );
        }
    }

    /// <summary>
    /// Only the exact, case-sensitive text "True" gives true; "true", "1" or any other text stores
    /// false.
    /// </summary>
    private void UpdateBoolFromDict( string key, Dictionary< string, string > data, Dictionary<string, UserDataRecord> rec = null)
    {
        string value = string.Empty;
        UserDataRecord userRec = null;

        if( data != null && data.TryGetValue( key, out value ) )
        {
            bool tempVal = value.Equals( "True" );
            PlayerPrefsX.SetBool( key, tempVal );
        }
        else if (rec != null && rec.TryGetValue( key, out userRec ))
        {
            bool tempVal = userRec.Value.Equals( "True" );
            PlayerPrefsX.SetBool( key, tempVal );
        }

    }

    /// <summary>
    /// Stores the text verbatim, so an empty string from the server replaces the cached value.
    /// </summary>
    private void UpdateStringFromDict( string key, Dictionary< string, string > data, Dictionary<string, UserDataRecord> rec = null)
    {
        string value = string.Empty;
        UserDataRecord userRec = null;

        if( data != null && data.TryGetValue( key, out value ) )
            PlayerPrefsX.SetString( key, value );
        else if (rec != null && rec.TryGetValue( key, out userRec ))
            PlayerPrefsX.SetString( key, userRec.Value );
    }

    /// <summary>
    /// Forwards the raw text to SetStringArrayCSV, and a key missing from both sources leaves the
    /// pref as it was.
    /// </summary>
    private void UpdateStringArrayFromDict( string key, Dictionary< string, string > data, Dictionary<string, UserDataRecord> rec = null)
    {
        string value = string.Empty;
        UserDataRecord userRec = null;

        if( data != null && data.TryGetValue( key, out value ) )
        {
            PlayerPrefsX.SetStringArrayCSV( key, value );
        }
        else if (rec != null && rec.TryGetValue( key, out userRec ))
        {
            PlayerPrefsX.SetStringArrayCSV( key, userRec.Value );
        }
    }
    
    #endregion

    #region Private Functions

    /// <summary>
    /// Writes each known title-data key into PlayerPrefs, then flushes and asks DBMgr to reload, so
    /// DBMgr reads the updated set in one pass. Keys the server did not send keep the value cached
    /// earlier, so a partial response does not wipe settings.
    /// </summary>
    private void ExtractTitleData( Dictionary< string, string > data )
    {
        // update the PlayerPrefs for the Vars as read from server via PlayFab TitleData

        UpdateFloatArrayFromDict( Constants.TD_mulliganConstants, data );

        UpdateIntFromDict( Constants.TD_gemToCoinConversion, data );
        UpdateIntFromDict( Constants.TD_gemsPerAdView, data );

        UpdateIntFromDict( Constants.TD_cameraFOV, data );
        UpdateFloatArrayFromDict( Constants.TD_cameraZoomLevels, data );

        UpdateIntArrayFromDict( Constants.TD_boostCostInCoins, data );
        UpdateIntArrayFromDict( Constants.TD_boostUnlockLevel, data );
        UpdateStringArrayFromDict( Constants.TD_boostNames, data );
        UpdateStringArrayFromDict( Constants.TD_boostInfo, data );

        UpdateIntArrayFromDict( Constants.TD_gameDiffMinTrophy, data );
        UpdateIntArrayFromDict( Constants.TD_gameDiffEntryCost, data );
        UpdateIntArrayFromDict( Constants.TD_gameDiffRewardPerWord, data );

        UpdateIntFromDict( Constants.TD_MinTrophyForFTUESkip, data );
        UpdateIntFromDict( Constants.TD_ShowDistStat, data );

        // Update the social media strings
        UpdateStringFromDict( Constants.TD_facebookAppID, data);
        UpdateStringFromDict( Constants.TD_facebookPageURL, data );
        UpdateStringFromDict( Constants.TD_previewImageURL, data );
        UpdateStringFromDict( Constants.TD_facebookAppLinkURL, data );
        UpdateStringFromDict( Constants.TD_iTunesConnectURL, data );

        UpdateStringFromDict( Constants.TD_gameName, data );
        UpdateStringFromDict( Constants.TD_gameCaption, data );

        UpdateStringFromDict( Constants.TD_tweetAddress, data );

        //Update Credit texts
        UpdateStringFromDict( Constants.TD_gameCreditsText, data );
        UpdateStringFromDict( Constants.TD_copyRightText, data );
        UpdateStringFromDict( Constants.TD_termsOfService, data );
        UpdateStringFromDict( Constants.TD_getCardboardURL, data );

        // Flushed to disk before DBMgr reloads, so the cached title settings are on disk before
        // the next run's Awake and DBMgr load.
        PlayerPrefs.Save();
        // Called only after every key above is written, so DBMgr does not load a mix of old and
        // new title values.
        DBMgr.Instance.InitAndLoadLocalTitleData();

        Debug.Log( ">> Show Dist Stats: " + DBMgr._showDistanceStat );
    }

    // Update Player data saved on the server in either public or private part of data
    private void UpdatePlayerDataFromServer( Dictionary< string, UserDataRecord > data )
    {
        // Recieved Player Data ! could be from public or private data
        
        UpdateIntFromDict( Constants.PD_PlayerLevel, null, data );
        // Only the record map is passed, so each helper reads UserDataRecord.Value; keys absent
        // from the response leave their prefs unchanged.
        UpdateStringFromDict( Constants.PD_LastPlayedShipID, null, data);
        UpdateStringArrayFromDict( Constants.PD_PlayerShipInventory, null, data);
        UpdateStringArrayFromDict( Constants.PD_PlayerShipsUnlocked, null, data);
        UpdateIntArrayFromDict( Constants.PD_ShipSmashLevels, null, data);
        UpdateIntArrayFromDict( Constants.PD_ShipHandlingLevels, null, data);
        UpdateIntArrayFromDict( Constants.PD_ShipThrustLevels, null, data);

        // Saved and reloaded only after all seven keys are copied, so DBMgr loads from prefs in
        // which every key present in the response is already updated.
        PlayerPrefs.Save();
        DBMgr.Instance.InitAndLoadPlayerData();
    }

    /// <summary>
    /// Each field overwrites its static only when the server sent a non-null value, so partial info
    /// does not blank a known name or id. Listeners get UseDataRecievedEvent before SaveData
    /// persists the values. A null info throws on its first access; GetUserCombinedData catches
    /// that and logs it.
    /// </summary>
    public void ExtractUserAccountInfo( UserAccountInfo info )
    {
        if( info.Username != null )
        {
            PF_userName = info.Username;
        }
        if( info.TitleInfo != null && info.TitleInfo.DisplayName != null )
        {
            PF_diplayName = info.TitleInfo.DisplayName;
        }
        if( info.PrivateInfo != null && info.PrivateInfo.Email != null )
        {
            PF_email = info.PrivateInfo.Email;
        }
        if( info.PlayFabId != null )
        {
            PF_playFabID = info.PlayFabId;
        }


        if( info.FacebookInfo != null && info.FacebookInfo.FacebookId != null )
        {
            PF_FB_ID = info.FacebookInfo.FacebookId;
        }
        if( info.FacebookInfo != null && info.FacebookInfo.FullName != null )
        {
            PF_FB_Name = info.FacebookInfo.FullName;
        }

        if (UseDataRecievedEvent != null) UseDataRecievedEvent();
        
        DBMgr.Instance.SaveData( false );
    }

    /// <summary>
    /// Matches each statistic by name against ten Constants and copies its value into the matching
    /// DBMgr counter. Names not listed are ignored, and if a name repeats, the last value wins.
    /// UserStatsUpdatedEvent fires once after the loop, even when nothing matched.
    /// </summary>
    public void ExtractPlayerStats( List<StatisticValue> stats)
    {
        foreach( StatisticValue stat in stats )
        {
            if( stat.StatisticName == Constants.RecordDistanceLB )
            {
                DBMgr.RecordDistance = stat.Value;
            }
            if (stat.StatisticName == Constants.RecordSmashScoreLB )
            {
                DBMgr.RecordScore = stat.Value;
            }
            if (stat.StatisticName == Constants.TotalCrashes )
            {
                DBMgr.TotalCrashes = stat.Value;
            }
            if (stat.StatisticName == Constants.TotalDistance )
            {
                DBMgr.TotalDistance = stat.Value;
            }
            if (stat.StatisticName == Constants.TotalSmashes )
            {
                DBMgr.TotalSmashes = stat.Value;
            }
            if (stat.StatisticName == Constants.TotalWords )
            {
                DBMgr.TotalWords = stat.Value;
            }
            if (stat.StatisticName == Constants.HighScore )
            {
                DBMgr.TopScore = stat.Value;
            }
            if (stat.StatisticName == Constants.TopSmashed )
            {
                DBMgr.TopSmashed = stat.Value;
            }
            if (stat.StatisticName == Constants.TopSurfed )
            {
                DBMgr.TopSurfed = stat.Value;
            }
            if (stat.StatisticName == Constants.TopWords )
            {
                DBMgr.TopWords = stat.Value;
            }
        }

        if (UserStatsUpdatedEvent != null) UserStatsUpdatedEvent();

    }

    



    #endregion

    #region Login

    /// <summary>
    /// Records device auth and saves it before the request, so that choice persists even if this
    /// login fails. CreateAccount true makes the first run on a device create a PlayFab account
    /// instead of returning AccountNotFound.
    /// </summary>
    public void LogInWithDeviceID( )
    {
        PF_AuthType = AUTH_TYPE.LOGIN_DEVICE;
        DBMgr.Instance.SaveData( false );
        
        // Uses the Unity device unique identifier as the Android device id, plus the OS and model
        // strings the SDK request takes.
        PlayFabClientAPI.LoginWithAndroidDeviceID(
            new LoginWithAndroidDeviceIDRequest()
                { AndroidDeviceId = SystemInfo.deviceUniqueIdentifier, OS = SystemInfo.operatingSystem, AndroidDevice = SystemInfo.deviceModel, CreateAccount = true },
            OnLoginSuccess,
            OnDeviceLoginError
        );

    }

    /// <summary>
    /// Shared by device and Facebook login. It stores the returned PlayFab id and raises
    /// LoginSuccessEvent, then requests all seven data categories so every cache fills right after
    /// login; LoginSuccessEvent listeners therefore run before any of that data has arrived.
    /// </summary>
    private void OnLoginSuccess( LoginResult result )
    {
        PF_playFabID = result.PlayFabId;
        DBMgr.Instance.SaveData( false );

        if (LoginSuccessEvent!=null) LoginSuccessEvent();

        GetUserCombinedData(true, true, true,true,true,true,true);
    }

    #endregion

    #region Purchase and Validate

    /// <summary>
    /// Buys a catalog item with virtual currency through PlayFab. It refuses while offline or while
    /// another purchase or Apple validation is pending, and shows a progress popup. On a matched
    /// success it refreshes currency and inventory.
    /// </summary>
    public void PurchaseItem( string catalogID, string itemID, string currKey, int price, string storeID, string displayName = "" )
    {
        // Both conditions must hold for the offline message: no PlayFab session and
        // Constants.IsOffline set.
        if( !IsLoggedIn && Constants.IsOffline )
        {
            InfoPopup.Instance.ShowMessage( "You are Offline ...", 1.0f, 1.0f, Color.red, true );
            SoundManager.Instance.PlaySfx( "Click_Electronic_16" );
            return;
        }

        if( IsPurchaseItemInProgress )
        {
            InfoPopup.Instance.ShowMessage( "Purchase already in Progress", 2.0f, 1.0f, Color.red, false );
            SoundManager.Instance.PlaySfx( "Click_Electronic_16" );
            return;
        }
        
        // Set before the request, so a second tap during the round trip hits the guard above.
        IsPurchaseItemInProgress = true;
        InfoPopup.Instance.TogglePurchaseProgress( IsPurchaseItemInProgress, displayName, Color.yellow );
        
        PurchaseItemRequest request = new PurchaseItemRequest
        {
            ItemId = itemID,
            VirtualCurrency = currKey,      // must exist on back end
            Price = price,
            CatalogVersion = catalogID,
            StoreId = storeID
        };
        PlayFabClientAPI.PurchaseItem( request, result =>
        {
            // Success is recognised by the first returned instance whose ItemId equals the
            // requested one; the flag check inside keeps the popup, sound and refresh to a single
            // run even if several matching instances come back.
            foreach(ItemInstance item in result.Items)
            {
                if(string.Equals(item.ItemId, itemID) && IsPurchaseItemInProgress)
                {
                    IsPurchaseItemInProgress = false;
                    InfoPopup.Instance.TogglePurchaseProgress( IsPurchaseItemInProgress, item.DisplayName + " purchase successful ...", Color.white );
                    
                    SoundManager.Instance.PlaySfx( "Click_Electronic_08" );

                    // Re-reads only currency and inventory, which is enough to show the new
                    // balance and update the durable-pack flags.
                    GetUserCombinedData(true, true, false,false,false,false,false);
                    break;
                }
            }
        }, error =>
        {
            // Cleared before OnPurchaseItemError shows its message, so the player can retry as
            // soon as the error appears.
            IsPurchaseItemInProgress = false;
            InfoPopup.Instance.TogglePurchaseProgress( IsPurchaseItemInProgress, "Error ", Color.red );
            OnPurchaseItemError( error, storeID, itemID, price, currKey );
        } );
    }

    /// <summary>
    /// The central refresh: one GetPlayerCombinedInfo request whose payload parts follow the flags,
    /// with only virtual currency on by default. Results are applied in a fixed order: player data,
    /// currency, title data, inventory, store lists, stats, then account info. storeData is not a
    /// request flag; it starts four separate fetches instead. Nothing happens without a session.
    /// </summary>
    public void GetUserCombinedData( bool virtualCurr = true, bool userInv = false, bool userData = false, bool titleData = false, bool accountInfo = false, bool storeData = false,
                                     bool stats = false )
    {
        if( !IsLoggedIn )
            return;

        Debug.Log( "About to request Combined userData: VC" + virtualCurr + " Inv:" + userInv + " userData:" + userData + " titleData:" + titleData + " accountInfo:" + accountInfo + " storeData:" + storeData );

        GetPlayerCombinedInfoRequestParams param = new GetPlayerCombinedInfoRequestParams();
        param.GetUserVirtualCurrency = virtualCurr;
        param.GetUserInventory = userInv;
        param.GetUserAccountInfo = accountInfo;
        param.GetTitleData = titleData;
        param.GetUserData = userData;
        param.GetPlayerStatistics = stats;
        
        GetPlayerCombinedInfoRequest request = new GetPlayerCombinedInfoRequest { InfoRequestParameters = param };
        PlayFabClientAPI.GetPlayerCombinedInfo( request, ( GetPlayerCombinedInfoResult result ) =>
        {
            if( userData )
            {
                // Runs first, so the player-data reload into DBMgr finishes before the currency
                // and inventory steps below.
                UpdatePlayerDataFromServer(result.InfoResultPayload.UserData);
            }
            if( virtualCurr )
            {
                // The previous totals are read before being overwritten so gains can be shown: 120
                // coins before and 150 now punches "Coins +30", while an equal or lower balance
                // shows nothing. Trophy changes are stored but not announced here.
                int prevCoins = DBMgr.TotalCoins;
                int prevGems = DBMgr.TotalGems;
                int prevTrophy = DBMgr.TotalTrophy;

                Dictionary< string, int > vc = result.InfoResultPayload.UserVirtualCurrency;
                int coins = 0, gems = 0, trophy = 0;
                // TryGetValue sets its out value to 0 when a key is missing, so a currency absent
                // from the payload sets its DBMgr total to 0.
                vc.TryGetValue( Constants.GEM_KEY, out gems );
                vc.TryGetValue( Constants.COIN_KEY, out coins );
                vc.TryGetValue( Constants.TROPHY_KEY, out trophy );
                
                DBMgr.TotalGems = gems;
                DBMgr.TotalCoins = coins;
                DBMgr.TotalTrophy = trophy;

                if(coins > prevCoins)
                {
                    if( SoundManager.Instance != null )
                        SoundManager.Instance.PlayElectronicClickSfx( "Click_Electronic_08" );
                    InfoPopup.Instance.PunchInfo( "Coins +" + (coins - prevCoins), Color.yellow, 1.5f );
                }
                if(gems > prevGems)
                {
                    if( SoundManager.Instance != null )
                        SoundManager.Instance.PlayElectronicClickSfx( "Click_Electronic_08" );
                    InfoPopup.Instance.PunchInfo( "Gems +" + (gems - prevGems), Color.cyan, 1.5f );
                }
            }
            if( titleData )
            {
                DBMgr.Log( ">> Extracting Title Data >>" );
                ExtractTitleData(result.InfoResultPayload.TitleData);
                DBMgr.Log( ">> Title Data Extracted >>");
            }
            // UpdateDurableItemStatus runs before the event, so inventory listeners see the
            // ownership flags already updated.
            if( userInv )
            {
                userInventory = result.InfoResultPayload.UserInventory;
                UpdateDurableItemStatus();
                DBMgr.Log( ">> UserInventory  Recieved >> " + userInventory.Count );
                
                if (UserInventoryUpdatedEvent != null) UserInventoryUpdatedEvent();
            }
            // Each fetch is its own request, and their callbacks may complete in any order after
            // this callback has returned.
            if( storeData )
            {
                GetCatalogItems();
                GetCoinStoreItems();
                GetShipStoreItems();
                GetIAPStoreItems();
            }
            if( stats )
            {
                ExtractPlayerStats(result.InfoResultPayload.PlayerStatistics);
            }
            // Only account-info extraction is wrapped, so a failure there is logged after the
            // earlier steps have already been applied; exceptions in earlier steps are not caught
            // here.
            try
            {
                if( accountInfo )
                {
                    DBMgr.Log( ">> Extracting user Info >>" );
                    ExtractUserAccountInfo( result.InfoResultPayload.AccountInfo );
                    DBMgr.Log( ">> User Info Extracted >>");
                }
            }
            catch
            {
                Debug.LogError( "Error tryingh to extract the info" );
                DBMgr.Log( ">>>>> XXX  XX  XX  XX Error extracing Accont info  XX  X  X   X  XXXXXXX<<<<<<" );
            }
        }, OnPlayFabError );
    }

    

    /// <summary>
    /// Replaces the catalog cache for CATALOG_VER and notifies listeners, then calls
    /// IAPMgr.Instance.Init, so IAP setup starts only after catalog data is present.
    /// </summary>
    void GetCatalogItems()
    {
        if( !IsLoggedIn )
            return;

        GetCatalogItemsRequest request = new GetCatalogItemsRequest { CatalogVersion = Constants.CATALOG_VER };
        PlayFabClientAPI.GetCatalogItems( request, ( GetCatalogItemsResult result ) =>
        {
            catalogItems = result.Catalog;

            if(CatalogItemsUpdatedEvent != null)
                CatalogItemsUpdatedEvent();

            DBMgr.Log( ">>. CatalogItems  Recieved >> " + catalogItems.Count );
            IAPMgr.Instance.Init();
        }, OnPlayFabError );
    }

    /// <summary>
    /// Replaces the coin store list. It is one of three fetches that differ only in StoreId and in
    /// the field they fill.
    /// </summary>
    void GetCoinStoreItems()
    {
        if( !IsLoggedIn )
            return;

        GetStoreItemsRequest request = new GetStoreItemsRequest { CatalogVersion = Constants.CATALOG_VER, StoreId = Constants.STORE_COIN };
        PlayFabClientAPI.GetStoreItems( request, ( GetStoreItemsResult result ) =>
        {
            coinStoreItems = result.Store;

            if(StoreItemsUpdatedEvent != null)
                StoreItemsUpdatedEvent();
             
            DBMgr.Log( ">> CoinStore  Items  Recieved >> " + coinStoreItems.Count );
        }, OnPlayFabError );
    }

    /// <summary>
    /// Ship-store variant; GetStoreItemForShipID reads the list it fills.
    /// </summary>
    void GetShipStoreItems()
    {
        if( !IsLoggedIn )
            return;

        GetStoreItemsRequest request = new GetStoreItemsRequest { CatalogVersion = Constants.CATALOG_VER, StoreId = Constants.STORE_SHIP };
        PlayFabClientAPI.GetStoreItems( request, ( GetStoreItemsResult result ) =>
        {
            shipStoreItems = result.Store;

            if(StoreItemsUpdatedEvent != null)
                StoreItemsUpdatedEvent();

            DBMgr.Log( ">> ShipStore  Items  Recieved >> " + shipStoreItems.Count );
        }, OnPlayFabError );
    }

    /// <summary>
    /// IAP-store variant; GetIAPItemForID reads the list it fills.
    /// </summary>
    void GetIAPStoreItems()
    {
        if( !IsLoggedIn )
            return;

        GetStoreItemsRequest request = new GetStoreItemsRequest { CatalogVersion = Constants.CATALOG_VER, StoreId = Constants.STORE_IAP };
        PlayFabClientAPI.GetStoreItems( request, ( GetStoreItemsResult result ) =>
        {
            IAPStoreItems = result.Store;

            if(StoreItemsUpdatedEvent != null)
                StoreItemsUpdatedEvent();

            DBMgr.Log( ">> IAPStore  Items  Recieved >> " + IAPStoreItems.Count );
        }, OnPlayFabError );
    }



    #endregion

    #region Player Data Management

    /// <summary>
    /// Sends end-of-game totals to the stats cloud-script function under the parameter names that
    /// function reads, using the Live revision, whereas the other script calls pin
    /// CLOUD_SCRIPT_VER. gameStatsSubmitted is set only on success: a failed call can be retried
    /// for the same game, but a successful one blocks further submissions while the flag stays
    /// true.
    /// </summary>
    public void SubmitPlayerStatsWithScript(int coins, int gems, int trophy, int distance, int score, int smashes, int words, int mull)
    {
        if (!IsLoggedIn)
            return;

        if (GameManager.Instance.gameStatsSubmitted)
            return;

        // The "Crash" entry is a random int from 3 to 99, because the int overload of Random.Range
        // excludes its upper bound of 100.
        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
        {
            FunctionName = Constants.FUN_UpdateStats,
            FunctionParameter = new Dictionary<string,object>()
            {
                { "Smash", coins },
                { "Till", gems },
                { "You", trophy },
                { "Crash", UnityEngine.Random.Range(3,100) },
                { "Surfed", distance },
                { "Scored", score },
                { "Smashed", smashes },
                { "Spelled", words },
                { "Mull", mull }
            },
            RevisionSelection = CloudScriptRevisionOption.Live,
            GeneratePlayStreamEvent = true
        };

        // After the server accepts the stats, currency and statistics are re-read and both
        // leaderboards are fetched, so listeners see server-side values.
        PlayFabClientAPI.ExecuteCloudScript(request, result => {

            GetUserCombinedData(true, false, false, false, false, false, true);
            GetUpdatedLeaderboard();
            GameManager.Instance.gameStatsSubmitted = true;

        }, error => {
            Debug.Log(error.GenerateErrorReport());
        });

    }

    /// <summary>
    /// Calls any named cloud-script function at the pinned CLOUD_SCRIPT_VER with zeroed values and
    /// only logs the outcome; no local state changes.
    /// </summary>
    public void TestScript( string scriptName )
    {
        if( !IsLoggedIn )
            return;

        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
        {
            FunctionName = scriptName,
            FunctionParameter = new Dictionary<string,object>()
            {
                { "Smash", 0 },
                { "Till", 0 },
                { "You",  0 },
                { "Crash", UnityEngine.Random.Range(3,100) }
            },
            RevisionSelection = CloudScriptRevisionOption.Specific,
            SpecificRevision = Constants.CLOUD_SCRIPT_VER,
            GeneratePlayStreamEvent = true
        };

        PlayFabClientAPI.ExecuteCloudScript(request, result => {

            Debug.Log("Test Script called: " + scriptName );   
                       
        }, error => {
            Debug.Log(error.GenerateErrorReport());
        });

    }

    /// <summary>
    /// Sends the three given amounts to the FUN_NegCurr function at the pinned revision, then
    /// re-reads only virtual currency so the DBMgr totals take the server's result.
    /// </summary>
    public void FixNegativeCurrencyWithScript(int coins, int gems, int trophy)
    {
        if (!IsLoggedIn)
            return;

        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
        {
            FunctionName = Constants.FUN_NegCurr,
            FunctionParameter = new Dictionary<string,object>()
            {
                { "Smash", coins },
                { "Till", gems },
                { "You",  trophy },
                { "Crash", UnityEngine.Random.Range(3,100) }
            },
            RevisionSelection = CloudScriptRevisionOption.Specific,
            SpecificRevision = Constants.CLOUD_SCRIPT_VER,
            GeneratePlayStreamEvent = true
        };

        PlayFabClientAPI.ExecuteCloudScript(request, result => {

            Debug.Log("Player Stats updated");

            GetUserCombinedData(true, false, false, false, false, false, false);

        }, error => {
            Debug.Log(error.GenerateErrorReport());
        });

    }

    /// <summary>
    /// Starts two independent requests; LBDataReceivedEvent fires once for each as its reply lands.
    /// </summary>
    public void GetUpdatedLeaderboard()
    {
        GetAllTimeHighScoreLB();
        GetWeeklySmashScoreLB();
    }

    /// <summary>
    /// Friend leaderboard centred on the player for the HighScore statistic, capped at 10 entries.
    /// </summary>
    public void GetAllTimeHighScoreLB()
    {
        if (!IsLoggedIn)
            return;

        var request = new GetFriendLeaderboardAroundPlayerRequest
        {
            PlayFabId = PF_playFabID,
            StatisticName = Constants.HighScore,
            MaxResultsCount = 10
        };

        PlayFabClientAPI.GetFriendLeaderboardAroundPlayer(request, result =>
        {
            AllTimeHighScoreLB = result.Leaderboard;

            if (LBDataReceivedEvent != null) LBDataReceivedEvent();

        }, error =>
        {
            Debug.Log(error.GenerateErrorReport());
        });
    }

    /// <summary>
    /// Global leaderboard centred on the player for RecordSmashScoreLB, capped at 10 entries; any
    /// weekly reset comes from how the statistic is set up on the server, since this request sets
    /// no period.
    /// </summary>
    public void GetWeeklySmashScoreLB()
    {
        if (!IsLoggedIn)
            return;

        var request = new GetLeaderboardAroundPlayerRequest
        {
            PlayFabId = PF_playFabID,
            StatisticName = Constants.RecordSmashScoreLB,
            MaxResultsCount = 10
        };

        PlayFabClientAPI.GetLeaderboardAroundPlayer(request, result =>
        {
            WeeklyTopScoreLB = result.Leaderboard;

            if (LBDataReceivedEvent != null) LBDataReceivedEvent();

        }, error =>
        {
            Debug.Log(error.GenerateErrorReport());
        });
    }

    // This function will update the User data on the server, if able
    public void SaveUserData(Dictionary< string, string > userData)
    {
        if( !IsLoggedIn )
            return;

        // A save requested while another is in flight returns at once, and its data is neither
        // sent nor queued. A caller that needs it stored must call again after
        // PlayerDataSavedToCloudEvent or PlayerDataSaveErrorEvent.
        if (IsSavePlayerDateInProgress)
            return;

        var request = new UpdateUserDataRequest {
            Data = userData
        };

        // Set only after both early returns, so a rejected call does not touch the flag.
        IsSavePlayerDateInProgress = true;

        PlayFabClientAPI.UpdateUserData(request, result => {

            IsSavePlayerDateInProgress = false;
            // Clears the shared progress popup with an empty message before listeners are told the
            // save finished.
            InfoPopup.Instance.TogglePurchaseProgress(IsSavePlayerDateInProgress, string.Empty, Color.white);

            if (PlayerDataSavedToCloudEvent != null) PlayerDataSavedToCloudEvent();

        }, error => {
            IsSavePlayerDateInProgress = false;
            InfoPopup.Instance.TogglePurchaseProgress(IsSavePlayerDateInProgress, "Error saving player data...", Color.red);

            if (PlayerDataSaveErrorEvent != null) PlayerDataSaveErrorEvent();

        } );
    }


    #endregion

    #region Update VC

    /// <summary>
    /// Adds the delta on the server and copies the returned balance into the matching DBMgr total,
    /// so local totals follow the server rather than local arithmetic. Keys other than the three
    /// known ones change nothing locally, and currencyKey also goes to the SDK as custom data.
    /// </summary>
    public void AddUserVirtualCurrency(string currencyKey, int addDeltaAmt)
    {
        if (!IsLoggedIn)
            return;

        var request = new AddUserVirtualCurrencyRequest { VirtualCurrency = currencyKey, Amount = addDeltaAmt };
        PlayFabClientAPI.AddUserVirtualCurrency(request, result =>
        {

            if (currencyKey == Constants.GEM_KEY) DBMgr.TotalGems = result.Balance;
            if (currencyKey == Constants.COIN_KEY) DBMgr.TotalCoins = result.Balance;
            if (currencyKey == Constants.TROPHY_KEY) DBMgr.TotalTrophy = result.Balance;

        }, OnPlayFabError, currencyKey);
    }

    /// <summary>
    /// Mirror of AddUserVirtualCurrency for subtraction: the returned balance, not a local
    /// subtraction, becomes the DBMgr total.
    /// </summary>
    public void SubstractUserCurrency(string currencyKey, int deltaAmount)
    {
        if (!IsLoggedIn)
            return;

        var request = new SubtractUserVirtualCurrencyRequest { VirtualCurrency = currencyKey, Amount=deltaAmount };
        PlayFabClientAPI.SubtractUserVirtualCurrency(request, result => 
        {
            if (currencyKey == Constants.GEM_KEY) DBMgr.TotalGems = result.Balance;
            if (currencyKey == Constants.COIN_KEY) DBMgr.TotalCoins = result.Balance;
            if (currencyKey == Constants.TROPHY_KEY) DBMgr.TotalTrophy = result.Balance;

        }, OnPlayFabError, currencyKey);
    }
    

    /// <summary>
    /// Changes currency through a named cloud-script function at the pinned revision, passing
    /// amount, currency key and reason as "Yolo", "What" and "Why". On success only the ad-watched
    /// function shows a gain popup here. Every success logs an analytics event and re-reads virtual
    /// currency; errors are only logged.
    /// </summary>
    public void UpdateVC( DBMgr.CURRENCY curr, int amount, string functName, string reason = "" )
    {
        if( !IsLoggedIn )
            return;

        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
        {
            FunctionName = functName,
            FunctionParameter = new Dictionary<string, object>()
            {
                { "Yolo", amount },
                { "What", DBMgr.GetCurrencyKey( curr ) },
                { "Why", reason }
            },
            RevisionSelection = CloudScriptRevisionOption.Specific,
            SpecificRevision = Constants.CLOUD_SCRIPT_VER,
            GeneratePlayStreamEvent = true
        };

        PlayFabClientAPI.ExecuteCloudScript(request, result => 
        {
            Debug.Log("Result: " +  result.FunctionResult);

            if (functName == Constants.FUN_AdWatched)
            {
                if (curr == DBMgr.CURRENCY.COIN)
                {
                    InfoPopup.Instance.PunchInfo("Coins +" + amount, Color.yellow, 1.0f);
                }
                if (curr == DBMgr.CURRENCY.GEM)
                {
                    InfoPopup.Instance.PunchInfo("Gems +" + amount, Color.cyan, 1.0f);
                }

            }

            AnalyticsMgr.Instance.LogVCEvent(DBMgr.GetCurrencyKey(curr), amount, reason);

            // Only virtual currency is requested, so DBMgr totals update to whatever the script
            // left on the server.
            GetUserCombinedData(true, false, false, false, false, false, false);
        }, error =>
        {
            Debug.Log(error.GenerateErrorReport());
        });
        
    }

    #endregion

    #region IAP

    /// <summary>
    /// Unity IAP receipts are a JSON wrapper with Store and Payload; for Google Play the payload is
    /// itself JSON, and its json and signature fields are what PlayFab verifies. This returns
    /// quietly without a session or when the receipt does not parse to an object. On success
    /// currency and inventory are re-read, so granted items and durable flags show up.
    /// </summary>
    public void ValidateGoogleIAP( PurchaseEventArgs e )
    {
        if( !IsLoggedIn ) return;

        DBMgr.Log( ">> About to Validate IAP purchase: " + e.purchasedProduct.definition.id );

        Dictionary< string, object > wrapper = Json.Deserialize( e.purchasedProduct.receipt ) as Dictionary< string, object >;
        if( wrapper == null )
            return;

        string store = (string)wrapper[ "Store" ];
        string payload = (string)wrapper[ "Payload" ];

        Dictionary< string, object > gpDetails = Json.Deserialize( payload ) as Dictionary< string, object >;

        string gpJson = (string)gpDetails[ "json" ];
        string gpSig = (string)gpDetails[ "signature" ];

        // Decimal.ToUInt32 drops the fraction of the localized price, so 4.99 is sent as 4; the
        // currency code comes from the store metadata.
        ValidateGooglePlayPurchaseRequest request = new ValidateGooglePlayPurchaseRequest { ReceiptJson = gpJson, Signature = gpSig, CurrencyCode = e.purchasedProduct.metadata.isoCurrencyCode, PurchasePrice = Decimal.ToUInt32( e.purchasedProduct.metadata.localizedPrice ) };
        PlayFabClientAPI.ValidateGooglePlayPurchase( request, result =>
        {
            GetUserCombinedData( true, true, false, false, false, false, false );
        }, error =>
        {
            OnValidateIAPError( error, "Google IAP" );
        } );

    }

    /// <summary>
    /// Shares IsPurchaseItemInProgress with PurchaseItem, so only one of them runs at a time. The
    /// whole Payload string goes to PlayFab as the receipt data, and the flag is cleared on parse
    /// failure, on success and on error.
    /// </summary>
    public void ValidateAppleIAP( PurchaseEventArgs e )
    {
        if( IsPurchaseItemInProgress )
        {
            InfoPopup.Instance.ShowMessage( "Purchase already in Progress", 2.0f, 1.0f, Color.red, false );
            SoundManager.Instance.PlaySfx( "Click_Electronic_16" );
            return;
        }

        IsPurchaseItemInProgress = true;
        InfoPopup.Instance.TogglePurchaseProgress( IsPurchaseItemInProgress, "Validating Recipt", Color.white );

        Dictionary< string, object > wrapper = Json.Deserialize( e.purchasedProduct.receipt ) as Dictionary< string, object >;
        if( wrapper == null )
        {
            IsPurchaseItemInProgress = false;
            InfoPopup.Instance.TogglePurchaseProgress( IsPurchaseItemInProgress, "Recipt Validation Failed", Color.red );
            return;
        }

        string store = (string)wrapper[ "Store" ];
        string payload = (string)wrapper[ "Payload" ];

        // Decimal.ToInt32 also drops the fraction, so 0.99 is sent as 0.
        ValidateIOSReceiptRequest request = new ValidateIOSReceiptRequest { ReceiptData = payload, CurrencyCode = e.purchasedProduct.metadata.isoCurrencyCode, PurchasePrice = Decimal.ToInt32( e.purchasedProduct.metadata.localizedPrice ) };
        PlayFabClientAPI.ValidateIOSReceipt( request, result =>
        {
            IsPurchaseItemInProgress = false;
            
            InfoPopup.Instance.TogglePurchaseProgress( IsPurchaseItemInProgress, "Recipt Validation Success", Color.yellow );

            GetUserCombinedData( true, true, false, false, false, false, false );
        }, error =>
        {
            IsPurchaseItemInProgress = false;
            InfoPopup.Instance.TogglePurchaseProgress( IsPurchaseItemInProgress, "Recipt Validation Failed", Color.red );

            OnValidateIAPError( error, "Apple IAP" );
        } );

    }

    /// <summary>
    /// Sends the raw receipt as ReceiptId and the product's storeSpecificId as UserId; success
    /// re-reads currency and inventory, and errors go to the shared validation messages.
    /// </summary>
    public void ValidateAmazonIAP( PurchaseEventArgs e )
    {
        ValidateAmazonReceiptRequest request = new ValidateAmazonReceiptRequest { ReceiptId = e.purchasedProduct.receipt, UserId = e.purchasedProduct.definition.storeSpecificId, CurrencyCode = e.purchasedProduct.metadata.isoCurrencyCode, PurchasePrice = Decimal.ToInt32( e.purchasedProduct.metadata.localizedPrice ) };
        PlayFabClientAPI.ValidateAmazonIAPReceipt( request, result =>
        {
            GetUserCombinedData( true, true, false, false, false, false, false );
        }, error =>
        {
            OnValidateIAPError( error, "Amazon IAP" );
        } );
    }

    #endregion

    #region FB and Login

    /// <summary>
    /// Logs in with a PlayFab username and password, stores the returned id and requests every data
    /// category. Unlike the other logins it does not raise LoginSuccessEvent or change PF_AuthType.
    /// </summary>
    public void OnLoginWithEmailBtn( string userName, string pwd )
    {
        LoginWithPlayFabRequest request = new LoginWithPlayFabRequest { TitleId = PF_TitleId, Username = userName, Password = pwd };
        PlayFabClientAPI.LoginWithPlayFab( request, result =>
        {
            PF_playFabID = result.PlayFabId;
            DBMgr.Instance.SaveData( false );

            GetUserCombinedData( true, true, true, true, true, true, true );
        }, OnPlayFabError );
    }

    /// <summary>
    /// Chooses between linking and logging in. With a live session that is not already on Facebook
    /// auth, the token is linked to the current account; otherwise (no session, or already on
    /// Facebook auth) it logs in with CreateAccount true. ForceLink false means a Facebook account
    /// already claimed by another user fails with LinkedAccountAlreadyClaimed, which OnFBLoginError
    /// handles by reverting to device auth.
    /// </summary>
    public void OnLinkOrLoginWithFBAccount( string fbAccessTokenStr )
    {
        // IF LINK IS REQUEST...  ... CALL FB LINK.. 

        if( IsLoggedIn && PF_AuthType != AUTH_TYPE.LOGIN_FACEBOOK )
        {
            LinkFacebookAccountRequest request = new LinkFacebookAccountRequest { AccessToken = fbAccessTokenStr, ForceLink = false };
            PlayFabClientAPI.LinkFacebookAccount( request, result =>
            {
                // The fifth positional argument is accountInfo, so only account info is requested,
                // which fills PF_FB_ID and PF_FB_Name.
                GetUserCombinedData( false, false, false, false, true );

                if( FBLinkAccountSuccessEvent != null )
                    FBLinkAccountSuccessEvent();

                // Set after the event is raised, so FBLinkAccountSuccessEvent handlers still see
                // the previous PF_AuthType.
                PF_AuthType = AUTH_TYPE.LOGIN_FACEBOOK;
                DBMgr.Instance.SaveData( false );
            }, OnFBLoginError);
        }
        else
        {
            LoginWithFacebookRequest request = new LoginWithFacebookRequest { TitleId = PF_TitleId, AccessToken = fbAccessTokenStr, CreateAccount = true };
            PlayFabClientAPI.LoginWithFacebook( request, result =>
            {
                // OnLoginSuccess raises LoginSuccessEvent and starts the full refresh before the
                // auth type below is changed and saved.
                OnLoginSuccess( result );

                PF_AuthType = AUTH_TYPE.LOGIN_FACEBOOK;
                DBMgr.Instance.SaveData( false );
            }, OnFBLoginError );
        }
    }

    public void UnLinkFBAccount()
    {
        UnlinkFacebookAccountRequest request = new UnlinkFacebookAccountRequest();
        PlayFabClientAPI.UnlinkFacebookAccount( request, result =>
        {
        }, OnPlayFabError );
    }

    public void OnGameCenterLink()
    {
        LinkGameCenterAccountRequest request = new LinkGameCenterAccountRequest { GameCenterId = string.Empty };
        PlayFabClientAPI.LinkGameCenterAccount( request, result =>
        {
        }, OnPlayFabError );
    }

    public void OnLoginWithFacebook()
    {
        LoginWithFacebookRequest request = new LoginWithFacebookRequest { TitleId = PF_TitleId, AccessToken = string.Empty, CreateAccount = true };
        PlayFabClientAPI.LoginWithFacebook( request, result =>
        {
        }, OnPlayFabError );
    }
    
    #endregion

    #region Stats

    public void GetPlayerStats()
    {
        if( !IsLoggedIn) 
            return;
        
    }

    /// <summary>
    /// Sends client-side statistic updates; success is ignored and errors are only logged.
    /// </summary>
    public void UpdatePlayerStats(List<StatisticUpdate> stats)
    {
        if( !IsLoggedIn )
            return;
        
        var request = new UpdatePlayerStatisticsRequest() {
            Statistics = stats
        };

        PlayFabClientAPI.UpdatePlayerStatistics(request, result => {
        }, OnPlayFabError);

    }

    #endregion

    #region Account Management

    /// <summary>
    /// All three inputs must be non-empty before any request is made. On success the username
    /// returned by the server is stored and saved; the email is not kept locally here.
    /// </summary>
    public void OnAddUserNamePassword( string userName, string email, string password)
    {
        if( !IsLoggedIn )
            return;
        if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
        {
            GameManager.ShowInfo("Invalid Inputs");
            return;
        }

        var request = new AddUsernamePasswordRequest
        {
            Username = userName,
            Password = password,
            Email = email
        };
        PlayFabClientAPI.AddUsernamePassword( request, result =>
        {
            PF_userName = result.Username;
            DBMgr.Instance.SaveData( false );

        }, OnPlayFabError );
        
    }

    /// <summary>
    /// On success the server's display name is stored, saved and announced through
    /// UseDataRecievedEvent. NameNotAvailable gets its own message; InvalidParams,
    /// InsufficientFunds and ProfaneDisplayName share a generic one, and any other error is only
    /// logged.
    /// </summary>
    public void OnUpdateUserDisplayName( string displayName )
    {
        if( !IsLoggedIn )
            return;
        if (string.IsNullOrEmpty(displayName))
        {
            GameManager.ShowInfo("Invalid Inputs");
            return;
        }

        var request = new UpdateUserTitleDisplayNameRequest 
        {
            DisplayName = displayName
        };
        PlayFabClientAPI.UpdateUserTitleDisplayName( request, result =>
        {
            PF_diplayName = result.DisplayName;
            DBMgr.Instance.SaveData( false );

            if( UseDataRecievedEvent != null )
                UseDataRecievedEvent();
        }, error =>
        {
            switch( error.Error )
            {
                case PlayFabErrorCode.NameNotAvailable:
                    InfoPopup.Instance.ShowMessage( "Display name not available. \n Try new name", 1.0f, 2.0f, Color.red, true );
                    break;
                case PlayFabErrorCode.InvalidParams:
                case PlayFabErrorCode.InsufficientFunds:
                case PlayFabErrorCode.ProfaneDisplayName:
                    InfoPopup.Instance.ShowMessage( "Try again, invalid error", 3.0f, 1.0f, Color.red, true );
                    break;
                default:
                    Debug.Log( error.Error );
                    Debug.Log( error.GenerateErrorReport() );
                    break;
            }

        } );
    }

    #endregion

    /// <summary>
    /// Writes one PlayStream player event. Only one write is in flight at a time, and an event
    /// arriving meanwhile is dropped rather than queued: two calls in the same frame send only the
    /// first. The flag is cleared on both success and error.
    /// </summary>
    public void LogPFEvent(string eventName, Dictionary<string, object> eventBody, bool profileSet = false)
    {
        if (!IsLoggedIn || IsLogEventInProgress) return;

        var request = new WriteClientPlayerEventRequest {
            EventName = eventName,
            Body = eventBody
        };

        IsLogEventInProgress = true;
        PlayFabClientAPI.WritePlayerEvent(request, results => {
            IsLogEventInProgress = false;

        }, error => {
            IsLogEventInProgress = false;
         });
    }

    #region Error Handling

    /// <summary>
    /// Default error callback for most requests; any exception thrown while building or logging the
    /// report is swallowed.
    /// </summary>
    void OnPlayFabError( PlayFabError error )
    {
        try
        {
            Debug.Log( error.GenerateErrorReport() );
        }
        catch
        {

        }
    }

    /// <summary>
    /// Maps the purchase errors a player can act on to two-second popups; any other code is only
    /// logged.
    /// </summary>
    void OnPurchaseItemError( PlayFabError error, string storeID, string itemID, int price, string currKey )
    {
        switch( error.Error )
        {
            case PlayFabErrorCode.InvalidParams:
                InfoPopup.Instance.ShowMessage( "PurchaseIAP FAIL: Invalid Params", 2.0f, 2.0f, Color.red, true );
                break;
            case PlayFabErrorCode.ItemNotFound:
                InfoPopup.Instance.ShowMessage( "PurchaseIAP FAIL: Item not found", 2.0f, 2.0f, Color.red, true );
                break;
            case PlayFabErrorCode.WrongVirtualCurrency:
                InfoPopup.Instance.ShowMessage( "PurchaseIAP FAIL: Invalid Currency", 2.0f, 2.0f, Color.red, true );
                break;
            case PlayFabErrorCode.WrongPrice:
                InfoPopup.Instance.ShowMessage( "PurchaseIAP FAIL: Wrong price", 2.0f, 2.0f, Color.red, true );
                break;
            case PlayFabErrorCode.InsufficientFunds:
                InfoPopup.Instance.ShowMessage( "PurchaseIAP FAIL: Insufficient funds", 2.0f, 2.0f, Color.red, true );
                break;

            default:
                Debug.Log( error.GenerateErrorReport() );
                break;
        }
    }

    /// <summary>
    /// Same kind of mapping for receipt validation, naming the store in each message and keeping it
    /// up for five seconds.
    /// </summary>
    void OnValidateIAPError( PlayFabError error, string storeID )
    {
        switch( error.Error )
        {
            case PlayFabErrorCode.InvalidParams:
                InfoPopup.Instance.ShowMessage( "PurchaseIAP FAIL: Invalid Params - " + storeID, 5.0f, 5.0f, Color.red, true );
                break;
            case PlayFabErrorCode.InvalidReceipt:
                InfoPopup.Instance.ShowMessage( "PurchaseIAP FAIL: Invalid Recit - " + storeID, 5.0f, 5.0f, Color.red, true );
                break;
            case PlayFabErrorCode.ReceiptAlreadyUsed:
                InfoPopup.Instance.ShowMessage( "PurchaseIAP FAIL: Receipt already used - " + storeID, 5.0f, 5.0f, Color.red, true );
                break;
            case PlayFabErrorCode.ReceiptCancelled:
                InfoPopup.Instance.ShowMessage( "PurchaseIAP FAIL: Receipt Cancelled - " + storeID, 5.0f, 5.0f, Color.red, true );
                break;
            case PlayFabErrorCode.NoMatchingCatalogItemForReceipt:
                InfoPopup.Instance.ShowMessage( "PurchaseIAP FAIL: No matching Catalog Item for Receipt - " + storeID, 5.0f, 5.0f, Color.red, true );
                break;

            default:
                Debug.Log( error.GenerateErrorReport() );
                break;
        }
    }

    /// <summary>
    /// AccountNotFound does nothing, AccountBanned shows a non-reward video after a 3-second
    /// coroutine on this component, and any other code is logged.
    /// </summary>
    void OnDeviceLoginError( PlayFabError error )
    {
        switch( error.Error )
        {
            case PlayFabErrorCode.AccountNotFound:
                break;
            case PlayFabErrorCode.AccountBanned:
                StartCoroutine( Constants.DelayAction( 3.0f, () =>
                {
                    AdMgr.Instance.ShowNonRewardVideo();
                } ) );
                break;

            default:
                Debug.Log( error.GenerateErrorReport() );
                break;
        }
    }

    /// <summary>
    /// Turns Facebook link and login errors into messages or follow-up actions; codes not listed
    /// are logged with their error report.
    /// </summary>
    void OnFBLoginError( PlayFabError error )
    {
        switch( error.Error )
        {
            case PlayFabErrorCode.InvalidFacebookToken:
            {
                // An expired token shows a notice, then FBMgr starts a new Facebook login after
                // 2.5 seconds.
                InfoPopup.Instance.PunchInfo( "FB Token expired, re connecting now...", Color.red, 2.0f );
                StartCoroutine( Constants.DelayAction( 2.5f, () =>
                {
                    FBMgr.Instance.CallFBLogin();
                } ) );
                break;
            }
            case PlayFabErrorCode.FacebookAPIError:
            {
                InfoPopup.Instance.ShowMessage( "Facebook API Error, Try later", 1.0f, 1.0f, Color.red, true );
                break;
            }
            case PlayFabErrorCode.AccountNotFound:
            {
                InfoPopup.Instance.ShowMessage( "Facebook Account not Found", 1.0f, 1.0f, Color.red, true );
                break;
            }
            case PlayFabErrorCode.LinkedAccountAlreadyClaimed:
            {
                // Drops the cached token and sets the auth type back to device login, then saves,
                // so the stored auth type no longer points at the claimed Facebook account.
                FB_AuthToken = string.Empty;
                PF_AuthType = AUTH_TYPE.LOGIN_DEVICE;
                DBMgr.Instance.SaveData( false );
                InfoPopup.Instance.ShowMessage( "FB Account already claimed, by another userID", 3.0f, 1.0f, Color.red, true );
                break;
            }
            case PlayFabErrorCode.AccountBanned:
            {
                StartCoroutine( Constants.DelayAction( 3.0f, () =>
                {
                    AdMgr.Instance.ShowNonRewardVideo();
                } ) );
                break;
            }
            
            default:
            {
                Debug.Log( error.Error );
                Debug.Log( error.GenerateErrorReport() );
                break;
            }
        }
    }
    #endregion
}
