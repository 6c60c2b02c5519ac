using System;
using GooglePlayGames.BasicApi;

#if UNITY_ANDROID
namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
} // namespace GooglePlayGames
#endif
