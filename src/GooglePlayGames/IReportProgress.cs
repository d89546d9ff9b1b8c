using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Achievements;
using GooglePlayGames.BasicApi.Events;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.Nearby;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.BasicApi.Video;

namespace GooglePlayGames
{
    /// <summary>
    /// Progress is a double; whether the report succeeded arrives later through the bool callback.
    /// </summary>
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
