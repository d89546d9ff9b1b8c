/*
 * Outcome of a player-stats load: a status through Result plus the stats themselves.
 */
using global::Com.Google.Android.Gms.Games.Stats;

namespace Com.Google.Android.Gms.Games.Stats
{
	public interface Stats_LoadPlayerStatsResult : global::Com.Google.Android.Gms.Common.Api.Result
	{	
		global::Com.Google.Android.Gms.Games.Stats.PlayerStats getPlayerStats();		
	}
}
