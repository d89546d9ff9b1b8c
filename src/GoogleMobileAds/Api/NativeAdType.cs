#if UNITY_ANDROID || UNITY_EDITOR
namespace GoogleMobileAds.Api
{
    using GoogleMobileAds.Common;

    /// <summary>
    /// The customn native templates that can be used with the <see cref="AdLoader"/>.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// A template for the native ad in a banner format.
        /// </summary>
        CustomTemplate,
    }
}
#endif
