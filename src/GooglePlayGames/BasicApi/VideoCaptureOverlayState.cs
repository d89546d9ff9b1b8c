/*
 * Capture overlay states; -1 means unknown and the real states run 1 to 4.
 */
namespace GooglePlayGames.BasicApi
{
    public enum VideoCaptureOverlayState
    {
        Unknown = -1,

        Shown = 1,

        Started = 2,

        Stopped = 3,

        Dismissed = 4,
    }
}
