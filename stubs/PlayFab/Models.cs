// Stand-in for the back-end service SDK's client models: the request and result classes of the calls the game
// makes, with only the fields the game sets or reads (public fields, as in the SDK; the catalog file maps onto them).
using System.Collections.Generic;

namespace PlayFab.ClientModels {
    /// <summary>
    /// The SDK's enum also has Latest, which is not defined here.
    /// </summary>
    public enum CloudScriptRevisionOption { Live, Specific }

    public class ItemInstance {
        public string ItemId, DisplayName;
    }

    public class CatalogItemBundleInfo {
        public List<string> BundledItems;
        public Dictionary<string, uint> BundledVirtualCurrencies;
    }

    public class CatalogItem {
        public string ItemId, DisplayName, CustomData;
        public Dictionary<string, uint> VirtualCurrencyPrices;
        public CatalogItemBundleInfo Bundle;
    }

    public class StoreItem {
        public string ItemId;
        public Dictionary<string, uint> VirtualCurrencyPrices;
    }

    public class StatisticValue {
        public string StatisticName;
        public int Value;
    }

    public class StatisticUpdate {
        public string StatisticName;
        public int Value;
    }

    public class PlayerLeaderboardEntry {
        public string DisplayName, PlayFabId;
        public int Position, StatValue;
    }

    public class UserDataRecord {
        public string Value;
    }

    public class UserTitleInfo { public string DisplayName; }
    public class UserPrivateAccountInfo { public string Email; }
    public class UserFacebookInfo { public string FacebookId, FullName; }

    public class UserAccountInfo {
        public string PlayFabId, Username;
        public UserTitleInfo TitleInfo;
        public UserPrivateAccountInfo PrivateInfo;
        public UserFacebookInfo FacebookInfo;
    }

    public class LoginWithAndroidDeviceIDRequest {
        public string AndroidDeviceId, OS, AndroidDevice;
        public bool? CreateAccount;
    }

    public class LoginWithFacebookRequest {
        public string TitleId, AccessToken;
        public bool? CreateAccount;
    }

    public class LoginWithPlayFabRequest { public string TitleId, Username, Password; }

    public class LoginResult { public string PlayFabId; }

    public class LinkFacebookAccountRequest {
        public string AccessToken;
        public bool? ForceLink;
    }

    public class LinkFacebookAccountResult { }
    public class UnlinkFacebookAccountRequest { }
    public class UnlinkFacebookAccountResult { }
    public class LinkGameCenterAccountRequest { public string GameCenterId; }
    public class LinkGameCenterAccountResult { }
    public class AddUsernamePasswordRequest { public string Username, Password, Email; }
    public class AddUsernamePasswordResult { public string Username; }
    public class UpdateUserTitleDisplayNameRequest { public string DisplayName; }
    public class UpdateUserTitleDisplayNameResult { public string DisplayName; }
    public class UpdatePlayerStatisticsRequest { public List<StatisticUpdate> Statistics; }
    public class UpdatePlayerStatisticsResult { }
    public class UpdateUserDataRequest { public Dictionary<string, string> Data; }
    public class UpdateUserDataResult { }

    public class PurchaseItemRequest {
        public string ItemId, VirtualCurrency, CatalogVersion, StoreId;
        public int Price;
    }

    public class PurchaseItemResult { public List<ItemInstance> Items; }

    public class GetPlayerCombinedInfoRequestParams {
        public bool GetUserAccountInfo, GetUserInventory, GetUserVirtualCurrency, GetUserData, GetTitleData, GetPlayerStatistics;
    }

    public class GetPlayerCombinedInfoRequest { public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }

    public class GetPlayerCombinedInfoResultPayload {
        public UserAccountInfo AccountInfo;
        public List<ItemInstance> UserInventory;
        public Dictionary<string, int> UserVirtualCurrency;
        public Dictionary<string, UserDataRecord> UserData;
        public Dictionary<string, string> TitleData;
        public List<StatisticValue> PlayerStatistics;
    }

    public class GetPlayerCombinedInfoResult { public GetPlayerCombinedInfoResultPayload InfoResultPayload; }

    public class GetCatalogItemsRequest { public string CatalogVersion; }
    public class GetCatalogItemsResult { public List<CatalogItem> Catalog; }
    public class GetStoreItemsRequest { public string CatalogVersion, StoreId; }
    public class GetStoreItemsResult { public List<StoreItem> Store; }

    public class ExecuteCloudScriptRequest {
        public string FunctionName;
        public object FunctionParameter;
        public CloudScriptRevisionOption? RevisionSelection;
        public int? SpecificRevision;
        public bool? GeneratePlayStreamEvent;
    }

    public class ExecuteCloudScriptResult { public object FunctionResult; }

    public class GetLeaderboardAroundPlayerRequest {
        public string PlayFabId, StatisticName;
        public int? MaxResultsCount;
    }

    public class GetFriendLeaderboardAroundPlayerRequest {
        public string PlayFabId, StatisticName;
        public int? MaxResultsCount;
    }

    public class GetLeaderboardAroundPlayerResult { public List<PlayerLeaderboardEntry> Leaderboard; }
    public class GetFriendLeaderboardAroundPlayerResult { public List<PlayerLeaderboardEntry> Leaderboard; }

    public class AddUserVirtualCurrencyRequest {
        public string VirtualCurrency;
        public int Amount;
    }

    public class SubtractUserVirtualCurrencyRequest {
        public string VirtualCurrency;
        public int Amount;
    }

    public class ModifyUserVirtualCurrencyResult { public int Balance; }

    public class ValidateGooglePlayPurchaseRequest {
        public string ReceiptJson, Signature, CurrencyCode;
        public uint? PurchasePrice;
    }

    public class ValidateIOSReceiptRequest {
        public string ReceiptData, CurrencyCode;
        public int PurchasePrice;
    }

    public class ValidateAmazonReceiptRequest {
        public string ReceiptId, UserId, CurrencyCode;
        public int PurchasePrice;
    }

    public class ValidateGooglePlayPurchaseResult { }
    public class ValidateIOSReceiptResult { }
    public class ValidateAmazonReceiptResult { }

    public class WriteClientPlayerEventRequest {
        public string EventName;
        public Dictionary<string, object> Body;
    }

    public class WriteEventResponse { }
}
