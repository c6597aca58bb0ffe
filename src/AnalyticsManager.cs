/*
 * Logs the game's analytics events. There is no analytics service: Debug.Log is the sink.
 */
using UnityEngine;

public class AnalyticsManager : SingletonMonoBehaviour<AnalyticsManager>
{
    /// <summary>
    /// Logs the session statistics as they are when called, so call it once the counters hold their
    /// final values.
    /// </summary>
    public void LogSessionEndedEvent()
    {
        StatisticsManager stats = StatisticsManager.Instance;
        // Writes one line: the event name, then space-separated Name=value pairs, e.g.
        // "session_ended CompletedMissionCount=2 SessionHighScore=150 …".
        Debug.Log("session_ended"
                  + " CompletedMissionCount=" + stats.CompletedMissionCount
                  + " SessionHighScore=" + stats.SessionHighScore
                  + " SessionCharactersCount=" + stats.SessionCharactersCount
                  + " SessionGamesCount=" + stats.SessionGamesCount
                  + " TotalMinutesPlayed=" + stats.TotalMinutesPlayed
                  + " VideosWatchedPerSession=" + stats.VideosWatchedPerSession);
    }
}
