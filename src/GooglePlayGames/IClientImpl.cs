/*
 * Declares the platform-specific hooks the games client calls. They build a platform configuration
 * and a token client, fetch player stats asynchronously along with a status code, and set where
 * popups appear. ReportProgress is the delegate shape for reporting progress for an id, with a
 * completion callback.
 */
namespace GooglePlayGames {
    using System;
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.Native.PInvoke;
    using Com.Google.Android.Gms.Games.Stats;
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
    internal interface IClientImpl {
        PlatformConfiguration CreatePlatformConfiguration(PlayGamesClientConfiguration clientConfig);
        TokenClient CreateTokenClient(bool reset);
        void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);
        void SetGravityForPopups(IntPtr apiClient, Gravity gravity);
    }
}
