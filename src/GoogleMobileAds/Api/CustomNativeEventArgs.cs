namespace GoogleMobileAds.Api
{
    using System;
    using GoogleMobileAds.Common;

    // An ad event that occurs when an ad has been loaded and is ready to be
    // shown.
    //
    // To handle native ads, call GetTemplateId and GetAvailableAssetNames to see
    // what aspects of the template are present in the ad. For example, let's say
    // for the sample template, you wanted to display the headline, the MOBILE AD
    // icon, the main image, the callout text, and the call to action.
    // if gadNativeAd.GetAvailableAssetNames().Contains("MainImageField")) {
    //     ... show the image through an Image object...
    // }
    // if gadNativeAd.GetAvailableAssetNames().Contains("CalloutField1")) {
    //     ... display GetText("CalloutField1")...
    // }
    public class CustomNativeEventArgs : EventArgs
    {
        // Gets the native ad template associated with the ad. For example, if the
        // Google MOBILE AD template was the type, the value "GADMobileAdTemplate" 
        // can be expected.
        public ICustomNativeTemplateClient nativeAd;
    }
}
