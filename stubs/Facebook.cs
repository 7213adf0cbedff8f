// Stand-in for the Facebook sign-in service (Facebook.Unity) and its JSON helper (Facebook.MiniJSON): an in-process
// fake. Init and login answer at once; the access token is made for this device. Events, purchases, invites, app links
// and graph calls are recorded in FB.Calls (stand-in only) and answered with a result holding a RawResult; app events
// and purchases are also logged as Debug.Log does.
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity {
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    /// <summary>
    /// The SDK's HttpMethod also has POST and DELETE; only GET exists here.
    /// </summary>
    public enum HttpMethod { GET }

    public interface IResult {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }
    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IAppInviteResult : IResult { }
    public interface IAppLinkResult : IResult { }
    public interface IGraphResult : IResult { Texture2D Texture { get; } }

    /// <summary>
    /// Error is always null, Cancelled false and Texture null, so, unlike the SDK, no call here
    /// fails, is cancelled or returns a picture.
    /// </summary>
    class Result : ILoginResult, IAppInviteResult, IAppLinkResult, IGraphResult {
        public string Error { get; }
        public bool Cancelled { get; }
        public string RawResult { get; set; }
        public AccessToken AccessToken { get; set; }
        public Texture2D Texture { get; }
    }

    /// <summary>
    /// The SDK's token also carries an expiry time and permissions; only the token string and user
    /// id are set here.
    /// </summary>
    public class AccessToken {
        public string TokenString { get; private set; }
        public string UserId { get; private set; }
        public static AccessToken CurrentAccessToken { get; private set; }

        internal static AccessToken ForDevice() {
            string id = SystemInfo.deviceUniqueIdentifier;
            CurrentAccessToken = new AccessToken { TokenString = "fbtoken-" + id, UserId = "fb" + id.Substring(0, Math.Min(12, id.Length)) };
            return CurrentAccessToken;
        }
        internal static void Clear() { CurrentAccessToken = null; }
    }

    public static class FB {
        public static readonly List<string> Calls = new List<string>();
        static readonly JsonSerializerOptions plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity) {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() { Record("ActivateApp"); }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) {
            LogIn("LogInWithReadPermissions", permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) {
            LogIn("LogInWithPublishPermissions", permissions, callback);
        }

        /// <summary>
        /// Unlike the SDK, which shows a sign-in dialog the user may cancel, this grants every
        /// requested permission without a prompt.
        /// </summary>
        static void LogIn(string call, IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) {
            AccessToken token = AccessToken.ForDevice();
            Record(call, string.Join(",", permissions));
            callback?.Invoke(new Result {
                AccessToken = token,
                RawResult = Raw(new Dictionary<string, object> { { "access_token", token.TokenString }, { "user_id", token.UserId }, { "permissions", string.Join(",", permissions) } })
            });
        }

        public static void LogOut() {
            AccessToken.Clear();
            Record("LogOut");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters) {
            Debug.Log("Facebook " + Record("LogAppEvent", logEvent, valueToSum, Raw(parameters)));
        }

        public static void LogPurchase(float logPurchase, string currency, Dictionary<string, object> parameters) {
            Debug.Log("Facebook " + Record("LogPurchase", logPurchase, currency, Raw(parameters)));
        }

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback) {
            Answer(callback, Record("GetAppLink"));
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback) {
            Answer(callback, Record("API", query, method));
        }

        public static class Mobile {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback) {
                Answer(callback, Record("AppInvite", appLinkUrl, previewImageUrl));
            }

            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback) {
                Answer(callback, Record("FetchDeferredAppLinkData"));
            }
        }

        static string Record(string call, params object[] args) {
            string entry = call + (args.Length > 0 ? " " + string.Join(" ", args) : "");
            Calls.Add(entry);
            return entry;
        }

        static void Answer<T>(FacebookDelegate<T> callback, string call) where T : IResult {
            callback?.Invoke((T)(IResult)new Result { RawResult = Raw(new Dictionary<string, object> { { "request", call } }) });
        }

        static string Raw(Dictionary<string, object> values) {
            return values == null ? "" : JsonSerializer.Serialize(values, plain);
        }
    }
}

namespace Facebook.MiniJSON {
    public static class Json {
        public static object Deserialize(string json) {
            try {
                using (JsonDocument doc = JsonDocument.Parse(json)) {
                    return Value(doc.RootElement);
                }
            } catch (Exception) {
                return null;
            }
        }

        static object Value(JsonElement e) {
            switch (e.ValueKind) {
                case JsonValueKind.Object:
                    var obj = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) obj[p.Name] = Value(p.Value);
                    return obj;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray()) list.Add(Value(item));
                    return list;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
