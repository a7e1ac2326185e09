/*
 * Severity levels rising from Debug at 0 to Error at 3, so integer comparison follows severity.
 */
namespace tabtoy
{
    public enum LogLevel
    {
        Debug = 0,
        Info = 1,
        Warnning = 2,
        Error = 3,
    }
}
