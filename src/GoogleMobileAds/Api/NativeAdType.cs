namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Defines the types of native in-app ads.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// A custom native ad template.
        /// </summary>
        CustomTemplate
    }
}
