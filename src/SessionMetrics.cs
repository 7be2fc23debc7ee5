/// <summary>
/// Seconds spent running, walking and swinging in this session.
/// </summary>
public static class SessionMetrics
{
    public static float runDuration;
    public static float walkDuration;
    public static float swingingDuration;
}
