// Plain stand-in for the Unity engine's ads and analytics services, written for this game's
// scripts: no ad is fetched and no event is sent; both print what the game asks of them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        static double showingUntil = double.MinValue;

        /// <summary>True for 5 s of unscaled frame time after Show.</summary>
        public static bool isShowing => EngineLoop.unscaledTime < showingUntil;

        /// <summary>Ads load during the scene's first frame and are ready from its second.</summary>
        public static bool IsReady() => EngineLoop.frames > 1;

        /// <summary>Only the "StartGame" placement is ready.</summary>
        public static bool IsReady(string placementId) => placementId == "StartGame" && IsReady();

        public static void Show(string placementId)
        {
            Console.WriteLine("Ad shown: " + placementId);
            showingUntil = EngineLoop.unscaledTime + 5.0;
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class AnalyticsEvent
    {
        public static void Custom(string customEventName, IDictionary<string, object> eventData = null)
        {
            Console.WriteLine("Analytics event: " + customEventName + " " + string.Join(", ", (eventData ?? new Dictionary<string, object>()).Select(p => p.Key + "=" + p.Value)));
        }
    }
}
