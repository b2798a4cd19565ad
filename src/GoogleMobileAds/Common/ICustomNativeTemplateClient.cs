namespace GoogleMobileAds.Common
{
    using System.Collections.Generic;

    // This interface represents a native template ad.
    public interface ICustomNativeTemplateClient
    {
        // Gets the template ID for the native template ad.
        string GetTemplateId();

        // Gets a byte array of the native image asset.
        byte[] GetImageByteArray(string key);

        // Gets a string of the native string asset.
        string GetText(string key);

        // Gets a list of strings indicating all the available asset keys in the
        // current instance.
        List<string> GetAvailableAssetNames();

        // Performs a click on the asset corresponding to the specified assetName.
        void PerformClick(string assetName);

        // Records an impression on the encapsulated native ad.
        void RecordImpression();
    }
}
