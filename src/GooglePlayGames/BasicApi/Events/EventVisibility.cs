/*
 * Event visibility states; numbering starts at 1, so Revealed is 2.
 */
namespace GooglePlayGames.BasicApi.Events
{
    public enum EventVisibility
    {
        Hidden = 1,
        Revealed,
    }
}
