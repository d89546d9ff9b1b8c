/*
 * Video capture modes; -1 marks an unknown mode and the rest start at 0.
 */
namespace GooglePlayGames.BasicApi
{
    public enum VideoCaptureMode
    {
        Unknown = -1,

        File = 0,

        Stream = 1,
    }
}
