/*
 * Writes log lines to ETW through EtwTracer at three levels: Info, Warn and Error each forward to
 * one private Log method, which formats text only when that level's tracing is enabled and
 * swallows any exception.
 */
using System;
using System.Linq;
using LumiaGestureSettings_WinPRTComponent;

namespace LumiaGestureSettingsBeta
{
    public class Logger
    {
        private Logger()
        {
        }

        public static void Info(string format, params object[] args)
        {
            Log(LogLevel.Info, format, args);
        }

        public static void Warn(string format, params object[] args)
        {
            Log(LogLevel.Warning, format, args);
        }

        public static void Error(string format, params object[] args)
        {
            Log(LogLevel.Error, format, args);
        }

        /// <summary>
        /// Output is "&lt;thread id&gt;[first letter of level]: message"; for example, Info("Key
        /// {0}", "x") on managed thread 3 gives "&lt;3&gt;[I]: Key x". With no args the format text
        /// is used as is, so braces in concatenated text never reach string.Format.
        /// </summary>
        private static void Log(LogLevel level, string format, params object[] args)
        {
            // A bad format string or a tracer failure is dropped by the empty catch, so logging
            // does not throw into the caller.
            try
            {
                switch (level)
                {
                    case LogLevel.Error:
                        if (EtwTracer.ErrorTraceEnabled())
                        {
                            EtwTracer.Error(string.Format("<{0}>[{1}]: {2}", System.Environment.CurrentManagedThreadId, level.ToString().First(), (args == null || args.Length == 0 ? format : string.Format(format, args))));
                        }
                        break;
                    case LogLevel.Info:
                        if (EtwTracer.InfoTraceEnabled())
                        {
                            EtwTracer.Info(string.Format("<{0}>[{1}]: {2}", System.Environment.CurrentManagedThreadId, level.ToString().First(), (args == null || args.Length == 0 ? format : string.Format(format, args))));
                        }
                        break;
                    case LogLevel.Warning:
                        if (EtwTracer.WarningTraceEnabled())
                        {
                            EtwTracer.Warning(string.Format("<{0}>[{1}]: {2}", System.Environment.CurrentManagedThreadId, level.ToString().First(), (args == null || args.Length == 0 ? format : string.Format(format, args))));
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
