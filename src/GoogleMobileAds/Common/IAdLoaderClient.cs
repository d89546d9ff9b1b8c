#if UNITY_ANDROID
namespace GoogleMobileAds.Common
{
    using System;

    using GoogleMobileAds.Api;

    /// <summary>
    /// ad loader client interface.
    /// </summary>
    public interface IAdLoaderClient
    {
        event EventHandler<CustomNativeEventArgs>
            OnCustomNativeTemplateAdLoaded;

        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        void LoadAd(AdRequest request);
    }
}
#endif
