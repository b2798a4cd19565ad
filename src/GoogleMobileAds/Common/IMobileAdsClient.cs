namespace GoogleMobileAds.Common
{
    using UnityEngine;

    /// <summary>
    /// This client can perform mobile ad level actions.
    /// </summary>
    public interface IMobileAdsClient
    {
        /// <summary>
        /// Initialize the Google Mobile Ads SDK.
        /// </summary>
        /// <param name="appId">The AdMob app identifier.</param>
        void Initialize(string appId);

        /// <summary>
        /// Sets the application's volume.
        /// </summary>
        void SetApplicationVolume(float volume);

        /// <summary>
        /// Sets the mute of application's audio.
        /// </summary>
        void SetApplicationMuted(bool muted);

        /// <summary>
        /// Sets the iOS app to pause or not pause when in background.
        /// </summary>
        void SetiOSAppPauseOnBackground(bool pause);
    }
}
