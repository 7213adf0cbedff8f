/*
 * Shared helpers and string keys for the game. It provides a coroutine timer, a
 * network-reachability check, a linear remap extension, clamped array getters, and JSON getters
 * that fall back to defaults. It also names popup and client enums, store, currency and
 * server-function strings, PlayerPrefs and tunable-data keys, and GameObject tags. The keys are
 * static fields rather than const, so any code can reassign them at runtime.
 */
using UnityEngine;
using System;


using Facebook.MiniJSON;
using System.Collections;
using System.Collections.Generic;

public static class Constants
{
	//Timer Handling-Start
	public delegate void OnTimerFinishEvent();
	private static OnTimerFinishEvent CallBackFunction;
	
	/// <summary>
	/// Must be run with StartCoroutine. WaitForSeconds counts scaled time, so while Time.timeScale
	/// is 0 the callback does not fire.
	/// </summary>
	public static IEnumerator DelayAction(float dTime, OnTimerFinishEvent callBackFunction)
	{
		CallBackFunction = callBackFunction;
		yield return new WaitForSeconds(dTime);
		callBackFunction();
	}
	//Timer Handling-End


	public static bool IsOffline
	{
		// True only when Unity reports no reachability at all; it does not test a live connection.
		get{ return Application.internetReachability == NetworkReachability.NotReachable; }
	}

	public static float Remap(this float value, float from1, float to1, float from2, float to2)
	{
		// Maps value linearly from one range to another: 5 in 0..10 to 100..200 gives 0.5 * 100 +
		// 100 = 150. Values outside the source range map outside the target range.
		return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
	}

	#region Generic Helpers

	// Helper Funcs to get Player Prefs as arrays from SERVER data

	public static float SafeGet(float[] array, int indexVal)
	{
		// A null array gives 0. An index past the end returns the last element: for {5, 10, 15},
		// index 7 returns 15.
		if(array == null)
			return 0;

		if(indexVal <= array.Length - 1)
			return array[indexVal];
		else
			return array[array.Length - 1];
	}

	/// <summary>
	/// Same clamping as the float version. The this modifier also allows calls written as
	/// values.SafeGet(i).
	/// </summary>
	public static int SafeGet(this int[] array, int indexVal)
	{
		if(array == null)
			return 0;

		if(indexVal <= array.Length - 1)
			return array[indexVal];
		else
			return array[array.Length - 1];
	}

	public static string SafeGet(string[] array, int indexVal)
	{
		// A null array gives N/A instead of 0. The index < Length test here is the same as the <=
		// Length - 1 tests above.
		if(array == null)
			return "N/A";

		if(indexVal < array.Length)
			return array[indexVal];
		else
			return array[array.Length - 1];
	}
	#endregion

	#region JSON String Parsers

	/// <summary>
	/// A missing key, invalid JSON or an unparsable value returns defaultVal.
	/// </summary>
	public static int IntFromJSONString(string jsonStr, string key, int defaultVal)
	{
		int ret = defaultVal;
		var result = Json.Deserialize(jsonStr) as Dictionary<string, object>;

		if(result != null)
		{
			object valObj = null;
			result.TryGetValue(key, out valObj);

			if(valObj != null)
			{
				// TryParse sets ret to 0 on failure, so defaultVal is restored. A JSON value like
				// 3.5 fails int parsing and also yields the default.
				if(!int.TryParse(valObj.ToString(), out ret))
					ret = defaultVal;
			}
		}

		return ret;
	}

	/// <summary>
	/// As with the int version, a present but unparsable value gives defaultVal.
	/// </summary>
	public static float FloatFromJSONString(string jsonStr, string key, float defaultVal)
	{
		float ret = defaultVal;
		var result = Json.Deserialize(jsonStr) as Dictionary<string, object>;

		if(result != null)
		{
			object valObj = null;
			result.TryGetValue(key, out valObj);

			if(valObj != null)
			{
				// The value is parsed from its text form, so numeric JSON values and numeric
				// strings both work.
				if(!float.TryParse(valObj.ToString(), out ret))
					ret = defaultVal;
			}
		}

		return ret;
	}

	public static string StringFromJSONString(string jsonStr, string key, string defaultVal)
	{
		string ret = defaultVal;
		var result = Json.Deserialize(jsonStr) as Dictionary<string, object>;

		if(result != null)
		{
			object valObj = null;
			result.TryGetValue(key, out valObj);

			// A JSON null arrives as null and keeps defaultVal. Any other non-null value, numbers
			// included, is returned as its ToString text.
			if(valObj != null)
			{
				ret = valObj.ToString();
			}
		}

		return ret;
	}

	#endregion

	#region CLOUDBASE CONSTANTS

	public enum PopupType
	{
		/// <summary>
		/// SHOP_POPUP is 0 and the rest count up in order to DEBUG_POPUP at 9, so inserting a
		/// member shifts every later number.
		/// </summary>
		SHOP_POPUP = 0,
		RESULTS_POPUP,
		MULLIGAN_POPUP,
		PAUSE_POPUP,
		BOOST_PICK_POPUP,
		SETTINGS_POPUP,
		VERSUS_PICK_POPUP,
		LEVELUP_POPUP,
		STATS_POPUP,
		DEBUG_POPUP
	}

	public static string CATALOG_VER = "catalog_0";
	public static string STORE_SHIP = "ship_store";
	public static string STORE_IAP = "iap_store";
	public static string STORE_COIN = "coin_store";

	public static int CLOUD_SCRIPT_VER = 38;

	public static string FUN_UpdateStats = "updateSoloStats";
	public static string FUN_AdWatched = "yoloWatcher";
	public static string FUN_AddVC = "modGodVC";
	public static string FUN_SubVC = "modEvilVC";

	public static string FUN_NegCurr = "fixNegativeCurrFromClient";


	public enum ClientType
	{
		/// <summary>
		/// Members take implicit values 0 to 6 in order, so reordering changes the number of each
		/// member wherever it is cast to int.
		/// </summary>
		GALAXY_STORE,
		PLAYSTORE,
		APPSTORE,
		AMAZONAPPS,
		UNDERGROUND,
		APPLETV,
		SHIELDHUB
	}

	//These Internal names should match the ones in SMASH.PF > Catalog###
	public static string IAP_NOAds = "remove_ad";
	public static string IAP_coin_doubler = "coin_doubler";
	public static string IAP_starterPack = "starter_pack";

	/// <summary>
	/// Two-letter currency codes kept exactly as given; changing one changes the code every user of
	/// this field sends or compares.
	/// </summary>
	public static string COIN_KEY = "GO";
	public static string GEM_KEY = "GE";
	public static string REAL_MONEY_KEY = "RM";
	public static string HEARTS_KEY = "HE";
	public static string TROPHY_KEY = "TR";

	public static string SAMSUNG_IAP = "SamsungApps";
	public static string GOOGLE_IAP = "GooglePlay";

	public static string APPLE_IAP = "AppleAppStore";
	public static string AMAZON_IAP = "AmazonApps";
	public static string MAC_IAP = "MacAppStore";
	public static string TIZEN_IAP = "TizenStore";
	public static string WINRT_IAP = "WinRT";

	public static int MAX_SHIP_UPGRADE = 4;

	public static string DELIMITER = ",";

	/// <summary>
	/// Uses the same Click_Electronic naming as the click sounds passed to PlayElectronicClickSfx
	/// in BoostToggleBtn.
	/// </summary>
	public static string SOUND_ERROR = "Click_Electronic_07";
	#endregion

	#region PLAYER_PREFS

	//PlayerPrefs strings
	public static string PF_PlayFabID = "PF_ID";
	/// <summary>
	/// These strings work as storage keys, so editing one makes earlier saved values under the old
	/// key unreachable through it.
	/// </summary>
	public static string PF_AuthType = "PF_AuthType";

	public static string PF_UserName = "PF_Username";
	public static string PF_DisplayName  = "PF_DisplayName";
	public static string PF_EmailID = "PF_Email";
	public static string PF_FBAuthToken = "PF_FB_AuthToken";

	// LEADERBOARD STRINGS
	public static string RecordDistanceLB = "LB_RecordDistance";
	public static string RecordSmashScoreLB = "LB_RecordSmashScore";

	//Stats Strings
	public static string TotalCrashes = "TotalCrashes";
	public static string TotalSmashes = "TotalSmashes";
	public static string TotalDistance = "TotalDistance";
	public static string TotalWords = "TotalWords";
	public static string HighScore = "HighScore";

	public static string TopSmashed = "TopSmasher";
	public static string TopSurfed = "TopSurfer";
	public static string TopWords = "WordMaker";

	//Tunable Data Strings
	
	//mulligan
	public static string TD_mulliganConstants = "TD_Mulligan.Constants";
	
	//Economy
	public static string TD_gemToCoinConversion = "TD_Economy_GemsToCoinConversion";
	public static string TD_gemsPerAdView = "TD_Economy.GemsPerAdView";
	
	//Camera Settings
	public static string TD_cameraFOV = "TD_Camera.FOV";
	public static string TD_cameraZoomLevels = "TD_Camera.zoomLevels";
	
	//Boosts
	public static string TD_boostCostInCoins = "TD_Boost.Cost.Gold";
	public static string TD_boostUnlockLevel = "TD_Boost.UnlockLvl";
	public static string TD_boostNames = "TD_Boost.Names";
	public static string TD_boostInfo = "TD_Boost.Info";

	//GameDifficulty
	public static string TD_gameDiffMinTrophy = "TD_GameDifficulty.minTrophy";
	public static string TD_gameDiffEntryCost = "TD_GameDifficulty.entryCost";
	public static string TD_gameDiffRewardPerWord = "TD_GameDifficulty.rewardPerWord";

	//GamePlay
	public static string TD_ShowDistStat = "TD_GamePlay.showDistStat";
	public static string TD_MinTrophyForFTUESkip = "TD_GamePlay.trophyFTUESkip";
	
	//Social
	public static string TD_facebookAppID = "TD_Social.facebookAppID";
	public static string TD_facebookPageURL = "TD_Social.facebookPageURL";
	public static string TD_previewImageURL = "TD_Social.previewImageURL";
	public static string TD_facebookAppLinkURL = "TD_Social.facebookAppLinkURL";
	public static string TD_iTunesConnectURL = "TD_Social.iTunesConnectURL";
	public static string TD_gameName = "TD_Social.gameName";
	public static string TD_gameCaption = "TD_Social.gameCaption";	
	public static string TD_tweetAddress = "TD_Social.twitterAddress";
	public static string TD_getCardboardURL = "TD_Social.getCardboardgame";

	//Legal
	public static string TD_gameCreditsText = "TD_Legal.CreditsInfo";
	public static string TD_copyRightText = "TD_Legal.CopyRightInfo";
	public static string TD_termsOfService = "TD_Legal.TermsOfServiceUrl";
	
	//Player Preferences
	//---------------------------
	public static string D_SoundEnabled = "D_SoundEnabled";
	public static string D_MusicEnabled = "D_MusicEnabled";
	
	public static string D_FPVEnabled = "D_FPVEnabled";
	public static string D_TiltEnabled = "D_TiltEnabled";
	public static string D_CardboardEnabled = "D_CardboardEnabled";
	
	//---------------------------

	// VC Strings
	public static string VC_TotalGems = "VC_TotalGems";
	public static string VC_TotalCoins = "VC_TotalGold";
	public static string VC_TotalTrophy = "VC_TotalTrophy";

	public static string PD_PlayerLevel = "PD_PlayerLevel";
	public static string PD_LastPlayedShipID = "PD_LastPlayedShipID";

	//PlayerData Tree Slots
	public static string PD_PlayerShipInventory = "PD_PlayerShipInventory";
	public static string PD_PlayerShipsUnlocked = "PD_PlayerShipsUnlocked";

	public static string PD_ShipThrustLevels = "PD_ShipThrustLevels";
	/// <summary>
	/// The stored key text differs from the field name. Code using this field reads and writes
	/// under PD_ShipSpeedLevels as written.
	/// </summary>
	public static string PD_ShipSmashLevels = "PD_ShipSpeedLevels";
	public static string PD_ShipHandlingLevels = "PD_ShipHandlingLevels";
	public static string PD_ClientVersionUsed = "PD_PlayerClientVersion";
	public static string PD_ClientType = "PD_ClientType";
	public static string PD_ClientBundleID = "PD_ClientBundleID";
	public static string PD_LastPilotID = "PD_LastPilotID";

	#endregion

	#region GAME PLAY PREFERENCE
	/// <summary>
	/// BreakGlass compares other.tag directly with these strings, so they must match the tag names
	/// assigned to objects exactly.
	/// </summary>
	public static string TAG_GLASS = "Tag_Glass";
	public static string TAG_GLASSSHARDS = "Tag_GlassShards";

	public static string TAG_PLAYER = "Tag_Player";
	public static string TAG_SMASHER = "Tag_Smasher";


	public static string TAG_PLAYERCONTROLLER = "Tag_PlayerController";
	public static string TAG_PLAYERSHOT = "Tag_PlayerShot";

	public static string TAG_BOUNDRY = "Tag_Boundry";

	public static string TAG_FLOOR = "Tag_Floor";
	public static string TAG_ROOF = "Tag_Roof";
	public static string TAG_BLOCKER = "Tag_Blocker";
	#endregion
}
