// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): an ad service that fills every load at once (or fails every load when Host.AdsFail) and shows ads synchronously. Not the real SDK.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		internal static bool Initialized;

		public static void Initialize(string appId)
		{
			Initialized = true;
		}

		/// <summary>Stand-in only: clears the SDK state, every ad's counters and the rewarded video singleton.</summary>
		internal static void Reset()
		{
			Initialized = false;
			BannerView.Reset();
			InterstitialAd.Reset();
			RewardBasedVideoAd.Reset();
		}

		/// <summary>Answers a load at once: OnAdLoaded, or OnAdFailedToLoad when Host.AdsFail.</summary>
		internal static void Fill(object ad, EventHandler<EventArgs> loaded, EventHandler<AdFailedToLoadEventArgs> failed)
		{
			if (Host.AdsFail)
			{
				failed?.Invoke(ad, new AdFailedToLoadEventArgs());
				return;
			}
			loaded?.Invoke(ad, EventArgs.Empty);
		}
	}

	public class AdRequest
	{
		private AdRequest()
		{
		}

		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();

		private AdSize()
		{
		}
	}

	public enum AdPosition
	{
		Top
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
	}

	public class Reward : EventArgs
	{
	}

	public class BannerView
	{
		internal static int LoadCount;

		internal bool Destroyed;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
		}

		public void LoadAd(AdRequest request)
		{
			if (Destroyed)
			{
				return;
			}
			LoadCount++;
			MobileAds.Fill(this, OnAdLoaded, OnAdFailedToLoad);
		}

		public void Destroy()
		{
			Destroyed = true;
		}

		internal static void Reset()
		{
			LoadCount = 0;
		}
	}

	public class InterstitialAd
	{
		internal static int LoadCount;
		internal static int ShowCount;

		internal bool Destroyed;
		private bool loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public InterstitialAd(string adUnitId)
		{
		}

		public void LoadAd(AdRequest request)
		{
			if (Destroyed)
			{
				return;
			}
			LoadCount++;
			loaded = !Host.AdsFail;
			MobileAds.Fill(this, OnAdLoaded, OnAdFailedToLoad);
		}

		public bool IsLoaded()
		{
			return loaded && !Destroyed && !Host.AdsFail;
		}

		public void Show()
		{
			if (!IsLoaded())
			{
				return;
			}
			loaded = false;
			ShowCount++;
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}

		public void Destroy()
		{
			Destroyed = true;
			loaded = false;
		}

		internal static void Reset()
		{
			LoadCount = 0;
			ShowCount = 0;
		}
	}

	/// <summary>The rewarded video singleton: one load at a time, each loaded video can be shown once.</summary>
	public class RewardBasedVideoAd
	{
		private static RewardBasedVideoAd instance;

		internal static int LoadCount;
		internal static int ShowCount;

		private bool loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		private RewardBasedVideoAd()
		{
		}

		public static RewardBasedVideoAd Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new RewardBasedVideoAd();
				}
				return instance;
			}
		}

		public void LoadAd(AdRequest request, string adUnitId)
		{
			LoadCount++;
			loaded = !Host.AdsFail;
			MobileAds.Fill(this, OnAdLoaded, OnAdFailedToLoad);
		}

		public bool IsLoaded()
		{
			return loaded && !Host.AdsFail;
		}

		/// <summary>Plays the whole video at once: opening, started, rewarded, closed.</summary>
		public void Show()
		{
			if (!IsLoaded())
			{
				return;
			}
			loaded = false;
			ShowCount++;
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdStarted?.Invoke(this, EventArgs.Empty);
			OnAdRewarded?.Invoke(this, new Reward());
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>Stand-in only: drops the singleton (its handlers and loaded video) and zeroes the counters.</summary>
		internal static void Reset()
		{
			instance = null;
			LoadCount = 0;
			ShowCount = 0;
		}
	}
}
