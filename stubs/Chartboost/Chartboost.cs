// Stand-in for the Chartboost SDK (an ad service that can't be had here): each kind of ad is cached on
// the next frame; a shown one is visible until its viewer dismisses it on the frame after (a rewarded
// video completes first). Nothing is displayed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");
		readonly string m_name;
		CBLocation(string name) { m_name = name; }
		public override string ToString() { return m_name; }
	}

	public static class CBExternal
	{
		internal static bool s_initialized;
		internal static int s_visible;

		public static bool isInitialized() { return s_initialized; }
		public static bool isAnyViewVisible() { return s_visible > 0; }
	}

	public static class Chartboost
	{
		enum Kind { Interstitial, MoreApps, RewardedVideo }

		static readonly HashSet<string> s_cached = new HashSet<string>();

		public static event Action<CBLocation> didDismissInterstitial;
		public static event Action<CBLocation> didDismissMoreApps;
		public static event Action<CBLocation> didDismissRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;

		public static void Create() { CBExternal.s_initialized = true; }

		static string Key(Kind kind, CBLocation location) { return kind + "/" + location; }
		static bool Has(Kind kind, CBLocation location) { return s_cached.Contains(Key(kind, location)); }
		static void Cache(Kind kind, CBLocation location) { EngineHost.Post(() => s_cached.Add(Key(kind, location))); }

		static void Show(Kind kind, CBLocation location)
		{
			// An ad that was not cached first is not shown here and raises no event; the real SDK
			// fetches it and then shows it.
			if (!s_cached.Remove(Key(kind, location))) return;
			CBExternal.s_visible++;
			EngineHost.Post(() =>
			{
				CBExternal.s_visible--;
				if (kind == Kind.Interstitial && didDismissInterstitial != null) didDismissInterstitial(location);
				if (kind == Kind.MoreApps && didDismissMoreApps != null) didDismissMoreApps(location);
				if (kind == Kind.RewardedVideo)
				{
					// The reward is always 1 here; the real SDK passes the amount set for the
					// location in Chartboost's dashboard.
					if (didCompleteRewardedVideo != null) didCompleteRewardedVideo(location, 1);
					if (didDismissRewardedVideo != null) didDismissRewardedVideo(location);
				}
			});
		}

		public static bool hasInterstitial(CBLocation location) { return Has(Kind.Interstitial, location); }
		public static void cacheInterstitial(CBLocation location) { Cache(Kind.Interstitial, location); }
		public static void showInterstitial(CBLocation location) { Show(Kind.Interstitial, location); }
		public static bool hasMoreApps(CBLocation location) { return Has(Kind.MoreApps, location); }
		public static void cacheMoreApps(CBLocation location) { Cache(Kind.MoreApps, location); }
		public static void showMoreApps(CBLocation location) { Show(Kind.MoreApps, location); }
		public static bool hasRewardedVideo(CBLocation location) { return Has(Kind.RewardedVideo, location); }
		public static void cacheRewardedVideo(CBLocation location) { Cache(Kind.RewardedVideo, location); }
		public static void showRewardedVideo(CBLocation location) { Show(Kind.RewardedVideo, location); }
	}
}
