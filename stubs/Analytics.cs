// Stand-in for the analytics service the game reports events to, which can't be had here: each
// event is printed as a line.
public static class AnalyticsController
{
    public static void LogEvent(string name)
    {
        UnityEngine.Debug.Log("Analytics: " + name);
    }
}
