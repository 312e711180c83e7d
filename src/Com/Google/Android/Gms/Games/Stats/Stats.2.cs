using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Games.Stats {
    /// <summary>
    /// Inherits getStatus, so the call's status is readable next to getPlayerStats.
    /// </summary>
    public interface Stats_LoadPlayerStatsResult : Result {
        PlayerStats getPlayerStats();
    }
}
namespace Com.Google.Android.Gms.Games.Stats {
    /// <summary>
    /// Read-only stats; the method names keep their Java form.
    /// </summary>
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
