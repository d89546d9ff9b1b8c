// Stand-in for the Google Play services bindings (Com.Google.Android.Gms, not their code): bare declarations of the types src/Com names, so it compiles.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status : Result
    {
        public Status getStatus()
        {
            return this;
        }
    }

    public class PendingResult<R> where R : Result
    {
    }

    public class GoogleApiClient
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStats
    {
    }

    public abstract class Stats_LoadPlayerStatsResultObject : Stats_LoadPlayerStatsResult
    {
        public abstract Common.Api.Status getStatus();
        public abstract PlayerStats getPlayerStats();
    }
}
