/*
 * Declares the player statistics API. loadPlayerStats takes a client and a boolean flag and
 * returns a pending result. The result interface gives a PlayerStats object whose getters report
 * session, purchase, spending and churn figures as floats and ints.
 */
using UnityEngine;
using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface Stats
    {
        PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
    }

    public interface Stats_LoadPlayerStatsResult : Result {
        PlayerStats getPlayerStats();
    }

    public interface PlayerStats {
        float getAverageSessionLength();
        float getChurnProbability();
        int getDaysSinceLastPlayed();
        int getNumberOfPurchases();
        int getNumberOfSessions();
        float getSessionPercentile();
        float getSpendPercentile();
        float getSpendProbability();
        float getHighSpenderProbability();
        float getTotalSpendNext28Days();
    }
}
