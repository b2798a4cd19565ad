// Stand-in for the Google Mobile Ads SDK and the game's ad script built on it, which can't be had
// here: the ad service is local. A rewarded video, when ready, is "watched" at once; interstitials
// only print a line.
using System;

public class GoogleMobileAdsDemoScript
{
    public static GoogleMobileAdsDemoScript Instance = new GoogleMobileAdsDemoScript();

    /// <summary>Settable: whether a video is available, and whether the player watches it through.</summary>
    public bool isVideoReady = true;
    public bool isVideoWatched = true;

    /// <summary>
    /// Returns false (and never calls back) when no video is ready; otherwise calls back at once
    /// with isVideoWatched and returns true.
    /// </summary>
    public bool ShowRewardBasedVideo(Action<bool> onFinished)
    {
        if (!isVideoReady)
        {
            return false;
        }
        Console.WriteLine("Ads: rewarded video shown, watched: " + isVideoWatched);
        if (onFinished != null)
        {
            onFinished(isVideoWatched);
        }
        return true;
    }

    public void ShowInterstitialHome()
    {
        Console.WriteLine("Ads: interstitial shown (home)");
    }

    public void ShowInterstitialGameOver()
    {
        Console.WriteLine("Ads: interstitial shown (game over)");
    }
}

namespace GoogleMobileAds.Api
{
    /// <summary>Empty stand-in of the SDK's ad request.</summary>
    public class AdRequest
    {
    }
}
