using System;
using Xunit;

/// <summary>The ad agents over the ad services' stand-ins.</summary>
public class AdsTests : GameTest
{
	[Fact]
	public void RewardedVideoReportsItsRewardAfterItCloses()
	{
		var agent = new GoogleAdsAgent();
		agent.initVideoAds();
		Run(0.1f);
		Assert.True(agent.isVideoAvailable());
		// rewarded stays null until the callback runs, so the Null assert right after showVideoAds
		// shows the reward comes only after time passes, not during the call.
		bool? rewarded = null;
		Assert.True(agent.showVideoAds(r => rewarded = r));
		Assert.Null(rewarded);
		Run(0.1f);
		Assert.True(rewarded);
		Assert.True(agent.isVideoAvailable());
	}

	[Fact]
	public void InterstitialIsRegisteredOnFirstAskAndShownOnceLoaded()
	{
		var agent = new GoogleAdsAgent();
		// Asking for a placement that isn't loaded returns false, yet the ask itself starts the
		// load: after Run the same name shows.
		Assert.False(agent.showInterstitials("Default"));
		Assert.False(agent.isInterstitialsAvailable("Default"));
		Run(0.1f);
		Assert.True(agent.showInterstitials("Default"));
		// Missing is asked for here but, as the assert after the next Run shows, never becomes
		// available.
		Assert.False(agent.showInterstitials("Missing"));
		Run(0.1f);
		Assert.False(agent.isInterstitialsAvailable("Missing"));
	}

	[Fact]
	public void IOSAdsAskForTheIOSAdUnits()
	{
		Environment.SetEnvironmentVariable("GAME_PLATFORM", "IPhonePlayer");
		try
		{
			Assert.Equal("ios-banner-default", GoogleAdsSettings.getBannerDataByName("Default").AdId);
			Assert.Equal("ios-interstitial-default", GoogleAdsSettings.getInterstitialIdByName("Default"));
			Assert.Equal("ios-video", GoogleAdsSettings.getVideoId());
		}
		finally { Environment.SetEnvironmentVariable("GAME_PLATFORM", null); }
	}

	[Fact]
	public void AgentsDoNothingOffMobile()
	{
		Environment.SetEnvironmentVariable("GAME_PLATFORM", "WindowsPlayer");
		try
		{
			var ads = new GoogleAdsAgent();
			ads.initVideoAds();
			Run(0.1f);
			Assert.False(ads.showVideoAds(r => { }));
			Assert.False(new CBAgent().playVideoAds(() => { }));
		}
		finally { Environment.SetEnvironmentVariable("GAME_PLATFORM", null); }
	}

	[Fact]
	public void ChartboostVideoCallsBackOnceCompleted()
	{
		var agent = new CBAgent();
		int completed = 0;
		// The failed first play must not call back: completed ends at 1, from the second play
		// only.
		Assert.False(agent.playVideoAds(() => completed++));
		Run(0.1f);
		Assert.True(agent.playVideoAds(() => completed++));
		Assert.True(ChartboostSDK.CBExternal.isAnyViewVisible());
		Run(0.1f);
		Assert.Equal(1, completed);
		Assert.False(ChartboostSDK.CBExternal.isAnyViewVisible());
	}
}
