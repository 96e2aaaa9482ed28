/*
 * Severity levels for log entries, ordered from Info through Error.
 */
namespace LumiaGestureSettingsBeta
{
    public enum LogLevel
    {
        Info,
        Warning,
        Error
    }
}
