// Stand-in for the Google Mobile Ads SDK (an ad service that can't be had here): ads with an ad unit id
// load on the next frame (none while offline); a shown interstitial is closed by its viewer on the frame
// after; a shown rewarded video plays to its end, rewards, then closes. Nothing is displayed.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize(320, 50);
		public static readonly AdSize SmartBanner = new AdSize(0, 0);
		public int Width { get; private set; }
		public int Height { get; private set; }
		public AdSize(int width, int height) { Width = width; Height = height; }
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class Reward : EventArgs
	{
		public string Type;
		public double Amount;
	}

	// One ad of any kind: it loads when asked, if it has an ad unit id.
	public abstract class Ad
	{
		protected string m_adUnitId;
		public bool Loaded { get; protected set; }
		public event EventHandler<EventArgs> OnAdClosed;

		protected void Load(string adUnitId)
		{
			m_adUnitId = adUnitId;
			if (string.IsNullOrEmpty(adUnitId)) return;
			EngineHost.Post(() =>
			{
				if (Application.internetReachability == NetworkReachability.NotReachable) return;
				Loaded = true;
			});
		}

		protected void Close()
		{
			Loaded = false;
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}
	}

	public class BannerView : Ad
	{
		public AdSize Size { get; private set; }
		public AdPosition Position { get; private set; }
		public bool Visible { get; private set; }
		public bool Destroyed { get; private set; }

		public BannerView(string adUnitId, AdSize size, AdPosition position) { m_adUnitId = adUnitId; Size = size; Position = position; }

		public void LoadAd(AdRequest request) { Load(m_adUnitId); }
		public void Show() { Visible = true; }
		public void Hide() { Visible = false; }
		public void Destroy() { Visible = false; Destroyed = true; }
	}

	public class InterstitialAd : Ad
	{
		public bool Destroyed { get; private set; }

		public InterstitialAd(string adUnitId) { m_adUnitId = adUnitId; }

		public void LoadAd(AdRequest request) { Load(m_adUnitId); }
		public bool IsLoaded() { return Loaded && !Destroyed; }
		public void Destroy() { Destroyed = true; }

		public void Show()
		{
			if (IsLoaded()) EngineHost.Post(Close);
		}
	}

	public class RewardBasedVideoAd : Ad
	{
		static RewardBasedVideoAd s_instance;
		// A loaded video does not outlast the app.
		static RewardBasedVideoAd() { EngineHost.Resetting += () => { if (s_instance != null) s_instance.Loaded = false; }; }
		public static RewardBasedVideoAd Instance { get { return s_instance ?? (s_instance = new RewardBasedVideoAd()); } }

		public event EventHandler<Reward> OnAdRewarded;

		public void LoadAd(AdRequest request, string adUnitId) { Load(adUnitId); }
		public bool IsLoaded() { return Loaded; }

		public void Show()
		{
			if (!Loaded) return;
			EngineHost.Post(() =>
			{
				if (OnAdRewarded != null) OnAdRewarded(this, new Reward { Type = "reward", Amount = 1 });
				Close();
			});
		}
	}
}
