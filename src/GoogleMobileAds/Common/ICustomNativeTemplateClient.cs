#if UNITY_ANDROID
namespace GoogleMobileAds.Common
{
    using System.Collections.Generic;

    using GoogleMobileAds.Api;

    /// <summary>
    /// custom native template client interface.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        string GetTemplateId();

        List<string> GetAvailableAssetNames();

        string GetText(string key);

        byte[] GetImageByteArray(string key);

        void PerformClick(string assetName);

        void RecordImpression();
    }
}
#endif
