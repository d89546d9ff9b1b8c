/*
 * Leaderboard scope choices numbered from 1: Public 1, Social 2.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardCollection
    {
        Public = 1,      
        Social,          
    }
}
