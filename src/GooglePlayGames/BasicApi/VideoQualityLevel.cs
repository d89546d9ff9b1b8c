/*
 * Capture quality levels from SD 0 to FullHD 3; -1 means unknown.
 */
namespace GooglePlayGames.BasicApi
{
    public enum VideoQualityLevel
    {
        Unknown = -1,

        SD = 0,

        HD = 1,

        XHD = 2,

        FullHD = 3,
    }
}
