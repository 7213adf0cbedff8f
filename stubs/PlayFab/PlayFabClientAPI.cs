// Stand-in for the back-end service SDK's client side: settings, error codes and report, and the client calls the
// game makes, answered in-process by Backend. Every call runs its success or error callback before it returns;
// a written player event is also logged as Debug.Log does.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;

namespace PlayFab {
    public static class PlayFabSettings {
        /// <summary>
        /// No call here reads the title id, so calls work with it unset, while the SDK addresses
        /// each request to this title.
        /// </summary>
        public static string TitleId;
    }

    /// <summary>
    /// These codes take the default numbers 0, 1, 2 and so on, while the SDK gives each code its
    /// own fixed value, so casting one to int differs.
    /// </summary>
    public enum PlayFabErrorCode {
        AccountBanned, AccountNotFound, AccountNotLinked, CloudScriptNotFound, EmailAddressNotAvailable, FacebookAPIError,
        InsufficientFunds, InvalidFacebookToken, InvalidParams, InvalidReceipt, InvalidUsernameOrPassword, ItemNotFound,
        LinkedAccountAlreadyClaimed, NameNotAvailable, NoMatchingCatalogItemForReceipt, NotAuthenticated, ProfaneDisplayName, ReceiptAlreadyUsed,
        ReceiptCancelled, StoreNotFound, UsernameNotAvailable, WrongPrice, WrongVirtualCurrency
    }

    public class PlayFabError {
        public PlayFabErrorCode Error;
        public string ErrorMessage;

        public string GenerateErrorReport() => Error + ": " + ErrorMessage;
    }

    public static class PlayFabClientAPI {
        static BackendException Fail(PlayFabErrorCode code, string message) => Backend.Fail(code, message);

        public static bool IsClientLoggedIn() => Backend.Current != null;

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest r, Action<LoginResult> ok, Action<PlayFabError> fail) {
            Backend.Call(() => {
                if (string.IsNullOrEmpty(r.AndroidDeviceId)) throw Fail(PlayFabErrorCode.InvalidParams, "AndroidDeviceId is required");
                return Backend.Login(a => a.DeviceId == r.AndroidDeviceId, r.CreateAccount == true, a => a.DeviceId = r.AndroidDeviceId);
            }, ok, fail, false);
        }

        public static void LoginWithFacebook(LoginWithFacebookRequest r, Action<LoginResult> ok, Action<PlayFabError> fail) {
            Backend.Call(() => {
                if (string.IsNullOrEmpty(r.AccessToken)) throw Fail(PlayFabErrorCode.InvalidFacebookToken, "Invalid Facebook access token");
                // Accounts are matched by the access token itself, while the service matches by
                // the Facebook user the token belongs to, so a new token for that user finds no
                // account.
                return Backend.Login(a => a.FacebookToken == r.AccessToken, r.CreateAccount == true, a => a.FacebookToken = r.AccessToken);
            }, ok, fail, false);
        }

        public static void LoginWithPlayFab(LoginWithPlayFabRequest r, Action<LoginResult> ok, Action<PlayFabError> fail) {
            Backend.Call(() => {
                if (string.IsNullOrEmpty(r.Username) || string.IsNullOrEmpty(r.Password)) throw Fail(PlayFabErrorCode.InvalidParams, "Username and Password are required");
                var found = Backend.Accounts.FirstOrDefault(a => a.Username == r.Username);
                if (found == null) throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
                if (found.Password != r.Password) throw Fail(PlayFabErrorCode.InvalidUsernameOrPassword, "Invalid username or password");
                return Backend.Login(a => a == found, false, null);
            }, ok, fail, false);
        }

        public static void LinkFacebookAccount(LinkFacebookAccountRequest r, Action<LinkFacebookAccountResult> ok, Action<PlayFabError> fail) {
            Backend.Call(() => {
                if (string.IsNullOrEmpty(r.AccessToken)) throw Fail(PlayFabErrorCode.InvalidFacebookToken, "Invalid Facebook access token");
                var other = Backend.Other(a => a.FacebookToken == r.AccessToken);
                if (other != null && r.ForceLink != true) throw Fail(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "Facebook account linked to another user");
                if (other != null) other.FacebookToken = null;
                Backend.Current.FacebookToken = r.AccessToken;
                return new LinkFacebookAccountResult();
            }, ok, fail);
        }

        public static void UnlinkFacebookAccount(UnlinkFacebookAccountRequest r, Action<UnlinkFacebookAccountResult> ok, Action<PlayFabError> fail) {
            Backend.Call(() => {
                if (Backend.Current.FacebookToken == null) throw Fail(PlayFabErrorCode.AccountNotLinked, "No Facebook account linked");
                Backend.Current.FacebookToken = null;
                return new UnlinkFacebookAccountResult();
            }, ok, fail);
        }

        public static void LinkGameCenterAccount(LinkGameCenterAccountRequest r, Action<LinkGameCenterAccountResult> ok, Action<PlayFabError> fail) {
            Backend.Call(() => {
                if (string.IsNullOrEmpty(r.GameCenterId)) throw Fail(PlayFabErrorCode.InvalidParams, "GameCenterId is required");
                if (Backend.Other(a => a.GameCenterId == r.GameCenterId) != null) throw Fail(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "Game Center account linked to another user");
                Backend.Current.GameCenterId = r.GameCenterId;
                return new LinkGameCenterAccountResult();
            }, ok, fail);
        }

        public static void AddUsernamePassword(AddUsernamePasswordRequest r, Action<AddUsernamePasswordResult> ok, Action<PlayFabError> fail) {
            Backend.Call(() => {
                if (string.IsNullOrEmpty(r.Username) || string.IsNullOrEmpty(r.Password) || string.IsNullOrEmpty(r.Email)) {
                    throw Fail(PlayFabErrorCode.InvalidParams, "Username, Password and Email are required");
                }
                if (Backend.Other(a => a.Username == r.Username) != null) throw Fail(PlayFabErrorCode.UsernameNotAvailable, "Username not available");
                if (Backend.Other(a => a.Email == r.Email) != null) throw Fail(PlayFabErrorCode.EmailAddressNotAvailable, "Email address not available");
                var me = Backend.Current;
                me.Username = r.Username;
                me.Password = r.Password;
                me.Email = r.Email;
                return new AddUsernamePasswordResult { Username = r.Username };
            }, ok, fail);
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest r, Action<UpdateUserTitleDisplayNameResult> ok, Action<PlayFabError> fail) {
            Backend.Call(() => {
                // Only an empty or taken name is refused here, while the service also checks the
                // name's length and refuses profane ones.
                if (string.IsNullOrEmpty(r.DisplayName)) throw Fail(PlayFabErrorCode.InvalidParams, "DisplayName is required");
                if (Backend.Other(a => a.DisplayName == r.DisplayName) != null) throw Fail(PlayFabErrorCode.NameNotAvailable, "Display name not available");
                Backend.Current.DisplayName = r.DisplayName;
                return new UpdateUserTitleDisplayNameResult { DisplayName = r.DisplayName };
            }, ok, fail);
        }

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest r, Action<UpdatePlayerStatisticsResult> ok, Action<PlayFabError> fail) {
            Backend.Call(() => {
                // Each value overwrites the stored one, while the service applies the statistic's
                // aggregation method and refuses client updates unless the title allows them.
                foreach (var s in r.Statistics) Backend.Current.Stats[s.StatisticName] = s.Value;
                return new UpdatePlayerStatisticsResult();
            }, ok, fail);
        }

        public static void UpdateUserData(UpdateUserDataRequest r, Action<UpdateUserDataResult> ok, Action<PlayFabError> fail) {
            Backend.Call(() => {
                foreach (var kv in r.Data) {
                    if (kv.Value == null) Backend.Current.Data.Remove(kv.Key);
                    else Backend.Current.Data[kv.Key] = kv.Value;
                }
                return new UpdateUserDataResult();
            }, ok, fail);
        }

        public static void PurchaseItem(PurchaseItemRequest r, Action<PurchaseItemResult> ok, Action<PlayFabError> fail) {
            Backend.Call(() => Backend.Purchase(r), ok, fail);
        }

        public static void GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest r, Action<GetPlayerCombinedInfoResult> ok, Action<PlayFabError> fail) {
            Backend.Call(() => Backend.Combined(r.InfoRequestParameters), ok, fail);
        }

        public static void GetCatalogItems(GetCatalogItemsRequest r, Action<GetCatalogItemsResult> ok, Action<PlayFabError> fail) {
            Backend.Call(() => new GetCatalogItemsResult {
                Catalog = (r.CatalogVersion ?? Backend.Data.CatalogVersion) == Backend.Data.CatalogVersion ? Backend.Data.Catalog.ToList() : new List<CatalogItem>()
            }, ok, fail);
        }

        public static void GetStoreItems(GetStoreItemsRequest r, Action<GetStoreItemsResult> ok, Action<PlayFabError> fail) {
            Backend.Call(() => new GetStoreItemsResult { Store = Backend.Store(r.StoreId) }, ok, fail);
        }

        public static void ExecuteCloudScript(ExecuteCloudScriptRequest r, Action<ExecuteCloudScriptResult> ok, Action<PlayFabError> fail) {
            // RevisionSelection, SpecificRevision and GeneratePlayStreamEvent are ignored here,
            // while the service uses them to pick the script revision and to write an event.
            Backend.Call(() => new ExecuteCloudScriptResult { FunctionResult = Backend.RunScript(r) }, ok, fail);
        }

        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest r, Action<GetLeaderboardAroundPlayerResult> ok, Action<PlayFabError> fail) {
            Backend.Call(() => new GetLeaderboardAroundPlayerResult { Leaderboard = Backend.Board(false, r.PlayFabId, r.StatisticName, r.MaxResultsCount) }, ok, fail);
        }

        public static void GetFriendLeaderboardAroundPlayer(GetFriendLeaderboardAroundPlayerRequest r, Action<GetFriendLeaderboardAroundPlayerResult> ok, Action<PlayFabError> fail) {
            Backend.Call(() => new GetFriendLeaderboardAroundPlayerResult { Leaderboard = Backend.Board(true, r.PlayFabId, r.StatisticName, r.MaxResultsCount) }, ok, fail);
        }

        public static void AddUserVirtualCurrency(AddUserVirtualCurrencyRequest r, Action<ModifyUserVirtualCurrencyResult> ok, Action<PlayFabError> fail, object customData) {
            // customData is dropped here, while the SDK hands it back on the result; the service
            // also refuses client currency changes unless the title allows them.
            Backend.Call(() => new ModifyUserVirtualCurrencyResult { Balance = Backend.Change(Backend.Current, r.VirtualCurrency, r.Amount) }, ok, fail);
        }

        public static void SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest r, Action<ModifyUserVirtualCurrencyResult> ok, Action<PlayFabError> fail, object customData) {
            Backend.Call(() => new ModifyUserVirtualCurrencyResult { Balance = Backend.Change(Backend.Current, r.VirtualCurrency, -r.Amount) }, ok, fail);
        }

        public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest r, Action<ValidateGooglePlayPurchaseResult> ok, Action<PlayFabError> fail) {
            Backend.Call(() => { Backend.Validate(r.ReceiptJson); return new ValidateGooglePlayPurchaseResult(); }, ok, fail);
        }

        public static void ValidateIOSReceipt(ValidateIOSReceiptRequest r, Action<ValidateIOSReceiptResult> ok, Action<PlayFabError> fail) {
            Backend.Call(() => { Backend.Validate(r.ReceiptData); return new ValidateIOSReceiptResult(); }, ok, fail);
        }

        public static void ValidateAmazonIAPReceipt(ValidateAmazonReceiptRequest r, Action<ValidateAmazonReceiptResult> ok, Action<PlayFabError> fail) {
            Backend.Call(() => { Backend.Validate(r.ReceiptId); return new ValidateAmazonReceiptResult(); }, ok, fail);
        }

        public static void WritePlayerEvent(WriteClientPlayerEventRequest r, Action<WriteEventResponse> ok, Action<PlayFabError> fail) {
            Backend.Call(() => {
                Backend.Events.Add(r);
                UnityEngine.Debug.Log("WritePlayerEvent " + r.EventName + " " + System.Text.Json.JsonSerializer.Serialize(r.Body));
                return new WriteEventResponse();
            }, ok, fail);
        }
    }
}
