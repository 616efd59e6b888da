using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    // Platform specific custom native template interface.
    public interface ICustomNativeTemplateClient
    {
        // Returns the ID given upon creation of the custom native ad.
        string GetTemplateId();

        // Returns the byte array of the image corresponding to a particular key.
        byte[] GetImageByteArray(string key);

        // Returns the available asset IDs available on the CustomNativeAd.
        List<string> GetAvailableAssetNames();

        // Returns the string asset corresponding to a particular key.
        string GetText(string key);

        // Performs a click on the asset with the given name.
        void PerformClick(string assetName);

        // Records an impression for this ad.
        void RecordImpression();
    }
}
