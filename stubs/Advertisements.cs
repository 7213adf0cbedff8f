// Stand-in for the Unity ads service (UnityEngine.Advertisements): supported, ready once initialized, and every ad
// shown plays to the end (the result callback gets Finished). Stand-in only: Advertisement.Shown records the
// placements shown.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements {
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement {
        public static readonly List<string> Shown = new List<string>();
        static bool initialized;

        public static bool isSupported { get { return true; } }

        public static void Initialize(string gameId, bool testMode) { initialized = true; }

        public static bool IsReady(string placementId = null) { return initialized; }

        public static void Show(string placementId = null, ShowOptions options = null) {
            Shown.Add(placementId ?? "");
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
