/*
 * Platform-specific hooks that build the native configuration from client settings, create a token
 * client, fetch player stats through a native client pointer, and position popups.
 */
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames
{
    internal interface IClientImpl
    {
        PlatformConfiguration CreatePlatformConfiguration(PlayGamesClientConfiguration clientConfig);
        TokenClient CreateTokenClient(bool reset);
        void GetPlayerStats(System.IntPtr apiClientPtr, System.Action<CommonStatusCodes,PlayerStats> callback);
        void SetGravityForPopups(System.IntPtr apiClient, Gravity gravity);
    }
}
