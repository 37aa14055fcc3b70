// Stands in for Unity Ads: ready once initialized; Show plays nothing and reports Finished.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        // For tests: the placement ids shown, in order.
        public static readonly List<string> Shown = new List<string>();

        static bool _initialized;

        public static void Initialize(string gameId) { _initialized = true; }

        public static bool IsReady(string placementId) { return _initialized; }

        public static void Show(string placementId, ShowOptions options)
        {
            Shown.Add(placementId);
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
        }
    }
}
