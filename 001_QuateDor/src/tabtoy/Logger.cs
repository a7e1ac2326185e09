/*
 * Defines log outputs for tabtoy. LogTarget's WriteLog does nothing by default. LevelToString maps
 * a level to a message prefix. DebuggerTarget overrides WriteLog with an empty body, so anything
 * sent to it is discarded. Logger formats error lines and sends them to a DebuggerTarget.
 */
namespace tabtoy
{
    public class LogTarget
    {
        public virtual void WriteLog( LogLevel level, string msg)
        {

        }

        /// <summary>
        /// For example, Error gives "tabtoy [Error] ". Any value not listed gives the Unknown
        /// prefix. The trailing space lets the message be appended directly.
        /// </summary>
        public static string LevelToString(LogLevel level)
        {
            switch(level)
            {
                case LogLevel.Debug:
                    return "tabtoy [Debug] ";
                case LogLevel.Info:
                    return "tabtoy [Info] ";
                case LogLevel.Warnning:
                    return "tabtoy [Warn] ";
                case LogLevel.Error:
                    return "tabtoy [Error] ";
                default:
                    return "tabtoy [Unknown] ";
            }
        }
    }

    public class DebuggerTarget : LogTarget
    {
        public override void WriteLog(LogLevel level , string msg)
        {

        }
    }

    public class Logger
    {
        readonly LogTarget target = new DebuggerTarget();

        public void ErrorLine(string fmt, params object[] args)
        {
            target.WriteLog(LogLevel.Error, LogTarget.LevelToString(LogLevel.Error) + string.Format(fmt, args));
        }
    }
}
