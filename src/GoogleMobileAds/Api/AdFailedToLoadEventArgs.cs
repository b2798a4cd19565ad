namespace GoogleMobileAds.Api
{
    using System;
    using GoogleMobileAds.Common;

    // An ad event that occurs when an ad failed to load.
    //
    // Check the arguments of the event that is dispatched to OnAdFailedToLoad
    // to find out why an ad failed to load.
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>
        /// The public setter lets the raising client fill it before OnAdFailedToLoad fires.
        /// </summary>
        public string Message { get; set; } // The reason the ad failed to load.
    }
}
