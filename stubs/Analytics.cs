// Stand-in for the Unity analytics service (UnityEngine.Analytics): nothing is sent; each call is recorded in
// Analytics.Calls (stand-in only) and logged as Debug.Log does.
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine.Analytics {
    public enum Gender { Unknown }

    public static class Analytics {
        public static readonly List<string> Calls = new List<string>();
        static readonly JsonSerializerOptions plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        static void Record(string call) {
            Calls.Add(call);
            Debug.Log("Analytics " + call);
        }

        /// <summary>
        /// Unlike Unity, which returns an AnalyticsResult for each call, this stub returns nothing
        /// and accepts any event data.
        /// </summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) {
            Record("CustomEvent " + customEventName + " " + JsonSerializer.Serialize(eventData, plain));
        }

        public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature) {
            Record("Transaction " + productId + " " + amount + " " + currency + " " + receiptPurchaseData + " " + signature);
        }

        public static void SetUserGender(Gender gender) { Record("SetUserGender " + gender); }

        public static void SetUserBirthYear(int birthYear) { Record("SetUserBirthYear " + birthYear); }
    }
}
