namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Platform ad clients implement this to start the ads SDK with an app id.
    /// </summary>
    public interface IMobileAdsClient
    {
        /// <summary>
        /// Initialize the Google Mobile Ads SDK.
        /// </summary>
        /// <param name="appId">the AdMob AppId.</param>
        void Initialize(string appId);
    }
}
