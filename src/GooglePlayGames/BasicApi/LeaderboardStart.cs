/*
 * Leaderboard starting point numbered from 1: TopScores 1, PlayerCentered 2.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart
    {
        TopScores = 1,     
        PlayerCentered     
    }
}
