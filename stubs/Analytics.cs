// Stand-in for the Unity analytics service (UnityEngine.Analytics): nothing is sent; each call is recorded in
// Analytics.Calls (stand-in only).
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine.Analytics {
    public enum Gender { Unknown }

    public static class Analytics {
        public static readonly List<string> Calls = new List<string>();
        static readonly JsonSerializerOptions plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) {
            Calls.Add("CustomEvent " + customEventName + " " + JsonSerializer.Serialize(eventData, plain));
        }

        public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature) {
            Calls.Add("Transaction " + productId + " " + amount + " " + currency + " " + receiptPurchaseData + " " + signature);
        }

        public static void SetUserGender(Gender gender) { Calls.Add("SetUserGender " + gender); }

        public static void SetUserBirthYear(int birthYear) { Calls.Add("SetUserBirthYear " + birthYear); }
    }
}
