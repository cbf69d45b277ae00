// Stand-in for the Heyzap ad network plug-in: ads are fetched, shown and stay on screen until the host ends them.
using System;
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        internal static readonly AdSlot Interstitial = new AdSlot("interstitial");
        internal static readonly AdSlot Incentivized = new AdSlot("incentivized");
        internal static bool BannerShowing;

        static HeyzapAds()
        {
            EngineLoop.Restarting += () =>
            {
                AdOnScreen = null;
                BannerShowing = false;
                Interstitial.Reset();
                Incentivized.Reset();
            };
        }

        /// <summary>Host: kind of the ad on screen ("interstitial", "incentivized") or null.</summary>
        public static string AdOnScreen { get; internal set; }

        public static void Start(string publisherId, int options)
        {
            // Only logs: the SDK is not started and the options are ignored.
            Debug.Log("[Heyzap] started, publisher id '" + publisherId + "'");
        }

        public static void ShowMediationTestSuite()
        {
            // Logs where the SDK opens its test screen.
            Debug.Log("[Heyzap] mediation test suite");
        }

        /// <summary>Host: the player closes the ad on screen.</summary>
        public static void EndAd(bool watched)
        {
            AdSlot slot = AdOnScreen == Incentivized.Kind ? Incentivized : AdOnScreen == Interstitial.Kind ? Interstitial : null;
            if (slot == null)
            {
                return;
            }
            AdOnScreen = null;
            Debug.Log("[Heyzap] " + slot.Kind + " ad " + (watched ? "watched" : "closed early"));
            if (slot == Incentivized)
            {
                slot.Tell(watched ? "incentivized_result_complete" : "incentivized_result_incomplete");
            }
            slot.Tell("hide");
        }
    }

    internal sealed class AdSlot
    {
        public readonly string Kind;
        public bool Ready;
        public Action<string, string> Listener;

        public AdSlot(string kind)
        {
            Kind = kind;
        }

        public void Reset()
        {
            Ready = false;
            Listener = null;
        }

        public void Tell(string state)
        {
            Listener?.Invoke(state, "default");
        }

        public void Show()
        {
            if (!Ready || HeyzapAds.AdOnScreen != null)
            {
                Tell("failed");
                return;
            }
            Ready = false;
            HeyzapAds.AdOnScreen = Kind;
            Debug.Log("[Heyzap] " + Kind + " ad on screen");
            Tell("show");
        }
    }

    public class HZBannerShowOptions
    {
        public string Position;
    }

    public static class HZBannerAd
    {
        /// <summary>Host: whether a banner is on screen.</summary>
        public static bool IsShowing => HeyzapAds.BannerShowing;

        public static void ShowWithOptions(HZBannerShowOptions options)
        {
            // No banner is drawn; the flag and a log line are all that record it.
            HeyzapAds.BannerShowing = true;
            Debug.Log("[Heyzap] banner shown at " + options.Position);
        }

        public static void Destroy()
        {
            if (HeyzapAds.BannerShowing)
            {
                HeyzapAds.BannerShowing = false;
                Debug.Log("[Heyzap] banner removed");
            }
        }
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        public static void SetDisplayListener(AdDisplayListener listener)
        {
            HeyzapAds.Interstitial.Listener = listener == null ? null : listener.Invoke;
        }

        /// <summary>
        /// Ready at once, with no network fetch and no fetch callback to the listener.
        /// </summary>
        public static void Fetch() => HeyzapAds.Interstitial.Ready = true;

        public static bool IsAvailable() => HeyzapAds.Interstitial.Ready;

        public static void Show() => HeyzapAds.Interstitial.Show();
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        public static void SetDisplayListener(AdDisplayListener listener)
        {
            HeyzapAds.Incentivized.Listener = listener == null ? null : listener.Invoke;
        }

        /// <summary>
        /// As with interstitials, a fetch succeeds at once.
        /// </summary>
        public static void Fetch() => HeyzapAds.Incentivized.Ready = true;

        public static bool IsAvailable() => HeyzapAds.Incentivized.Ready;

        public static void Show() => HeyzapAds.Incentivized.Show();
    }
}
