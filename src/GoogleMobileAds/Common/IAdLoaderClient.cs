namespace GoogleMobileAds.Common
{
    using GoogleMobileAds.Api;

    // This represents an ad loader that can provide the client events specified.
    // and load the specified ads.
    public interface IAdLoaderClient
    {
        // Triggers the OnCustomNativeTemplateAdLoaded event.
        event System.EventHandler<CustomNativeEventArgs>
            OnCustomNativeTemplateAdLoaded;

        // Triggers the OnAdFailedToLoad event.
        event System.EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Loads an ad request.
        void LoadAd(AdRequest request);
    }
}
