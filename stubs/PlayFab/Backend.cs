// Stand-in for the back-end service itself (stand-in only, no SDK counterpart): accounts with their currencies,
// inventory, data and statistics, and the used receipts, kept in Backend.json in the device folder
// (Application.persistentDataPath): read at the first call on that folder, written after each call that changes them;
// the signed-in session, the written events (each also logged), the cloud script functions, and the catalog, stores
// and title data read from Data/catalog.json beside the program. Reset() clears all but the catalog and puts its
// title data back (for tests).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using PlayFab.ClientModels;

namespace PlayFab {
    public class Account {
        public string PlayFabId, DeviceId, FacebookToken, GameCenterId, Username, Password, Email, DisplayName;
        /// <summary>
        /// Every new account starts with these fixed balances, while the service uses the initial
        /// deposits set for each of the title's currencies.
        /// </summary>
        public Dictionary<string, int> Currency = new Dictionary<string, int> { { "GO", 1000 }, { "GE", 10 }, { "TR", 0 } };
        public List<ItemInstance> Inventory = new List<ItemInstance>();
        public Dictionary<string, string> Data = new Dictionary<string, string>();
        public Dictionary<string, int> Stats = new Dictionary<string, int>();
    }

    public class CatalogFile {
        public string CatalogVersion;
        public List<CatalogItem> Catalog;
        public Dictionary<string, List<string>> Stores;
        public Dictionary<string, string> TitleData;
    }

    public class SavedBackend {
        public List<Account> Accounts;
        public HashSet<string> UsedReceipts;
    }

    public class BackendException : Exception {
        public PlayFabError Error;
    }

    public static class Backend {
        static readonly JsonSerializerOptions fields = new JsonSerializerOptions { IncludeFields = true };
        public static readonly CatalogFile Data = JsonSerializer.Deserialize<CatalogFile>(
            File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "catalog.json")), fields);
        public static readonly List<Account> Accounts = new List<Account>();
        public static readonly Dictionary<string, string> TitleData = new Dictionary<string, string>(Data.TitleData);
        public static readonly List<WriteClientPlayerEventRequest> Events = new List<WriteClientPlayerEventRequest>();
        public static readonly HashSet<string> UsedReceipts = new HashSet<string>();
        public static Account Current;
        static string file, saved;

        public static void Reset() {
            Accounts.Clear(); TitleData.Clear(); Events.Clear(); UsedReceipts.Clear();
            foreach (var kv in Data.TitleData) TitleData[kv.Key] = kv.Value;
            Current = null; file = saved = null;
        }

        // Reads the device folder's accounts the first time a call is made on that folder.
        static void Open() {
            string f = Path.Combine(UnityEngine.Application.persistentDataPath, "Backend.json");
            if (f == file) return;
            file = f;
            saved = File.Exists(f) ? File.ReadAllText(f) : null;
            if (saved == null) return;
            var s = JsonSerializer.Deserialize<SavedBackend>(saved, fields);
            Accounts.Clear(); Accounts.AddRange(s.Accounts);
            UsedReceipts.Clear(); UsedReceipts.UnionWith(s.UsedReceipts);
            Current = null;
        }

        // Writes the accounts back when the call changed them.
        static void Save() {
            string text = JsonSerializer.Serialize(new SavedBackend { Accounts = Accounts, UsedReceipts = UsedReceipts }, fields);
            if (text == saved) return;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, saved = text);
        }

        public static BackendException Fail(PlayFabErrorCode code, string message) {
            return new BackendException { Error = new PlayFabError { Error = code, ErrorMessage = message } };
        }

        // Runs the call, then exactly one callback; errors raised by the callbacks themselves are not caught.
        public static void Call<T>(Func<T> work, Action<T> ok, Action<PlayFabError> fail, bool needsLogin = true) {
            T result;
            Open();
            try {
                if (needsLogin && Current == null) throw Fail(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
                result = work();
            } catch (BackendException e) {
                fail?.Invoke(e.Error);
                return;
            }
            Save();
            ok?.Invoke(result);
        }

        static string Hex() => Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();

        public static Account Other(Func<Account, bool> match) => Accounts.FirstOrDefault(a => a != Current && match(a));

        public static LoginResult Login(Func<Account, bool> match, bool create, Action<Account> init) {
            var a = Accounts.FirstOrDefault(match);
            if (a == null) {
                if (!create) throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
                a = new Account { PlayFabId = Hex() };
                init(a);
                Accounts.Add(a);
            }
            Current = a;
            return new LoginResult { PlayFabId = a.PlayFabId };
        }

        public static int Change(Account a, string currency, int delta) {
            if (currency == null || !a.Currency.TryGetValue(currency, out int balance)) throw Fail(PlayFabErrorCode.InvalidParams, "Unknown virtual currency " + currency);
            if (balance + delta < 0) throw Fail(PlayFabErrorCode.InsufficientFunds, "Insufficient " + currency + ": " + balance);
            return a.Currency[currency] = balance + delta;
        }

        public static CatalogItem Item(string itemId) => Data.Catalog.FirstOrDefault(c => c.ItemId == itemId);

        public static List<StoreItem> Store(string storeId) {
            if (storeId == null || !Data.Stores.TryGetValue(storeId, out var ids)) throw Fail(PlayFabErrorCode.StoreNotFound, "No store " + storeId);
            return ids.Select(id => new StoreItem { ItemId = id, VirtualCurrencyPrices = new Dictionary<string, uint>(Item(id).VirtualCurrencyPrices) }).ToList();
        }

        // Adds the item to the inventory, then its bundle's items and currencies.
        static void Grant(CatalogItem c, List<ItemInstance> granted) {
            var item = new ItemInstance { ItemId = c.ItemId, DisplayName = c.DisplayName };
            Current.Inventory.Add(item);
            granted.Add(item);
            if (c.Bundle == null) return;
            foreach (var id in c.Bundle.BundledItems ?? new List<string>()) Grant(Item(id), granted);
            foreach (var vc in c.Bundle.BundledVirtualCurrencies ?? new Dictionary<string, uint>()) {
                Current.Currency[vc.Key] = Current.Currency.GetValueOrDefault(vc.Key) + (int)vc.Value;
            }
        }

        public static PurchaseItemResult Purchase(PurchaseItemRequest r) {
            var c = Item(r.ItemId);
            if (c == null || (r.CatalogVersion ?? Data.CatalogVersion) != Data.CatalogVersion
                || r.StoreId != null && !Store(r.StoreId).Any(s => s.ItemId == c.ItemId)) {
                throw Fail(PlayFabErrorCode.ItemNotFound, "No item " + r.ItemId);
            }
            if (r.VirtualCurrency == null || !c.VirtualCurrencyPrices.TryGetValue(r.VirtualCurrency, out uint price)) {
                throw Fail(PlayFabErrorCode.WrongVirtualCurrency, r.ItemId + " is not sold for " + r.VirtualCurrency);
            }
            if (price != r.Price) throw Fail(PlayFabErrorCode.WrongPrice, r.ItemId + " costs " + price + " " + r.VirtualCurrency);
            if (Current.Currency.GetValueOrDefault(r.VirtualCurrency) < price) throw Fail(PlayFabErrorCode.InsufficientFunds, "Insufficient " + r.VirtualCurrency);
            Change(Current, r.VirtualCurrency, -(int)price);
            var granted = new List<ItemInstance>();
            Grant(c, granted);
            return new PurchaseItemResult { Items = granted };
        }

        /// <summary>
        /// Only the function names in the switch below exist here, written in C#, while the service
        /// runs the JavaScript the title uploaded; here the result is always the currency balances
        /// as JSON text.
        /// </summary>
        public static object RunScript(ExecuteCloudScriptRequest r) {
            var p = JsonSerializer.SerializeToElement(r.FunctionParameter ?? new Dictionary<string, object>());
            int I(string key) => p.ValueKind == JsonValueKind.Object && p.TryGetProperty(key, out var v) && v.TryGetInt32(out int n) ? n : 0;
            string S(string key) => p.ValueKind == JsonValueKind.Object && p.TryGetProperty(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
            void Max(string stat, int value) => Current.Stats[stat] = Math.Max(Current.Stats.GetValueOrDefault(stat), value);
            void Add(string stat, int value) => Current.Stats[stat] = Current.Stats.GetValueOrDefault(stat) + value;
            var saved = new Dictionary<string, int>(Current.Currency);
            try {
                switch (r.FunctionName) {
                    case "modGodVC":
                    case "yoloWatcher":
                        Change(Current, S("What"), I("Yolo"));
                        break;
                    case "modEvilVC":
                        Change(Current, S("What"), -I("Yolo"));
                        break;
                    case "updateSoloStats":
                        Change(Current, "GO", I("Smash"));
                        Change(Current, "GE", I("Till"));
                        Change(Current, "TR", I("You"));
                        Max("LB_RecordDistance", I("Surfed"));
                        Max("TopSurfer", I("Surfed"));
                        Max("LB_RecordSmashScore", I("Scored"));
                        Max("HighScore", I("Scored"));
                        Max("TopSmasher", I("Smashed"));
                        Max("WordMaker", I("Spelled"));
                        Add("TotalDistance", I("Surfed"));
                        Add("TotalSmashes", I("Smashed"));
                        Add("TotalWords", I("Spelled"));
                        Add("TotalCrashes", 1);
                        break;
                    case "fixNegativeCurrFromClient":
                        foreach (var key in Current.Currency.Keys.ToList()) Current.Currency[key] = Math.Max(0, Current.Currency[key]);
                        break;
                    default:
                        throw Fail(PlayFabErrorCode.CloudScriptNotFound, "No cloud script function " + r.FunctionName);
                }
            } catch (BackendException) {
                Current.Currency = saved;
                throw;
            }
            return JsonSerializer.Serialize(Current.Currency);
        }

        public static GetPlayerCombinedInfoResult Combined(GetPlayerCombinedInfoRequestParams q) {
            var a = Current;
            return new GetPlayerCombinedInfoResult { InfoResultPayload = new GetPlayerCombinedInfoResultPayload {
                AccountInfo = q.GetUserAccountInfo ? AccountInfo(a) : null,
                UserInventory = q.GetUserInventory ? a.Inventory.ToList() : null,
                UserVirtualCurrency = q.GetUserVirtualCurrency ? new Dictionary<string, int>(a.Currency) : null,
                UserData = q.GetUserData ? a.Data.ToDictionary(kv => kv.Key, kv => new UserDataRecord { Value = kv.Value }) : null,
                TitleData = q.GetTitleData ? new Dictionary<string, string>(TitleData) : null,
                PlayerStatistics = q.GetPlayerStatistics ? a.Stats.Select(kv => new StatisticValue { StatisticName = kv.Key, Value = kv.Value }).ToList() : null
            } };
        }

        public static UserAccountInfo AccountInfo(Account a) {
            // The Facebook id and name are made from the token here, while the service reads them
            // from Facebook for the token's user, so each new token gives another id.
            return new UserAccountInfo {
                PlayFabId = a.PlayFabId, Username = a.Username,
                TitleInfo = new UserTitleInfo { DisplayName = a.DisplayName },
                PrivateInfo = new UserPrivateAccountInfo { Email = a.Email },
                FacebookInfo = a.FacebookToken == null ? null : new UserFacebookInfo { FacebookId = FacebookId(a.FacebookToken), FullName = "FB User " + FacebookId(a.FacebookToken).Substring(12) }
            };
        }

        // A stable Facebook user id for a token: "1" and 15 digits of its FNV-1a hash.
        static string FacebookId(string token) {
            ulong h = 14695981039346656037;
            foreach (char ch in token) h = (h ^ ch) * 1099511628211;
            return "1" + (h % 1000000000000000).ToString("D15");
        }

        // The accounts holding the statistic (and the centre player) by value, descending, a window around the player.
        public static List<PlayerLeaderboardEntry> Board(bool friends, string playFabId, string stat, int? max) {
            var me = playFabId == null ? Current : Accounts.FirstOrDefault(a => a.PlayFabId == playFabId);
            if (me == null) throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
            // For the friend board every account with a linked Facebook token counts as a friend,
            // while the service ranks only the player's own friends.
            var list = Accounts.Where(a => a == me || a.Stats.ContainsKey(stat) && (!friends || a.FacebookToken != null))
                .OrderByDescending(a => a.Stats.GetValueOrDefault(stat)).ToList();
            int count = max ?? 10, start = Math.Max(0, Math.Min(list.IndexOf(me) - count / 2, list.Count - count));
            return list.Skip(start).Take(count).Select((a, i) => new PlayerLeaderboardEntry {
                Position = start + i, PlayFabId = a.PlayFabId, DisplayName = a.DisplayName, StatValue = a.Stats.GetValueOrDefault(stat)
            }).ToList();
        }

        // Grants the catalog item whose id the receipt's "productId" names (looked for in nested JSON texts too).
        public static void Validate(string receipt) {
            // Only the receipt's text is read: the service checks a receipt with the store that
            // issued it, and this stub never checks a price, currency or signature.
            string id = ProductId(receipt);
            if (id == null) throw Fail(PlayFabErrorCode.InvalidReceipt, "Receipt names no product");
            var c = Item(id);
            if (c == null) throw Fail(PlayFabErrorCode.NoMatchingCatalogItemForReceipt, "No catalog item " + id);
            if (!UsedReceipts.Add(receipt)) throw Fail(PlayFabErrorCode.ReceiptAlreadyUsed, "Receipt already used");
            Grant(c, new List<ItemInstance>());
        }

        static string ProductId(string text) {
            try {
                return ProductId(JsonDocument.Parse(text ?? "").RootElement);
            } catch (JsonException) {
                return null;
            }
        }

        static string ProductId(JsonElement e) {
            if (e.ValueKind != JsonValueKind.Object) return null;
            foreach (var p in e.EnumerateObject()) {
                if (p.Name == "productId" && p.Value.ValueKind == JsonValueKind.String) return p.Value.GetString();
                string id = p.Value.ValueKind == JsonValueKind.String ? ProductId(p.Value.GetString()) : ProductId(p.Value);
                if (id != null) return id;
            }
            return null;
        }
    }
}
