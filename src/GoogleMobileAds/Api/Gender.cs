#if UNITY_ANDROID || UNITY_EDITOR
namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the gender of a user for serving targeted ads.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Specifies an unknown gender.
        /// </summary>
        Unknown = 0,
  
        /// <summary>
        /// Specifies the user is male.
        /// </summary>
        Male = 1,
  
        /// <summary>
        /// Specifies the user is female.
        /// </summary>
        Female = 2,
    };
}
#endif
