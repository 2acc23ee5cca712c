/*
 * Stand-in for Google Mobile Ads' rewarded video (GoogleMobileAds.Api), an ad service not rebuilt here. There
 * is no ad network: a load fails on a later frame. Tests alone may set ServeAds, so that loads succeed and
 * Show plays an ad at once: opening, started, rewarded, closed.
 */
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		public static void Initialize(string appId)
		{
		}
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() => new AdRequest();
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message;
	}

	public class Reward : EventArgs
	{
		public string Type;
		public double Amount;
	}

	public class RewardBasedVideoAd
	{
		static RewardBasedVideoAd instance;
		bool loaded;

		/// <summary>The tests' switch: loads succeed.</summary>
		public static bool ServeAds;

		public static RewardBasedVideoAd Instance => instance ??= new RewardBasedVideoAd();

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		internal static void Reset()
		{
			instance = null;
			ServeAds = false;
		}

		public void LoadAd(AdRequest request, string adUnitId)
		{
			Engine.Later(() =>
			{
				if (ServeAds)
				{
					loaded = true;
					OnAdLoaded?.Invoke(this, EventArgs.Empty);
				}
				else
				{
					OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "no ad network here" });
				}
			});
		}

		public bool IsLoaded() => loaded;

		public void Show()
		{
			if (!loaded)
			{
				return;
			}
			loaded = false;
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdStarted?.Invoke(this, EventArgs.Empty);
			OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}
}
