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

        private static void Log(LogLevel level, string format, params object[] args)
        {
            try
            {
                switch (level)
                {
                    case LogLevel.Error:
                        if (EtwTracer.ErrorTraceEnabled())
                        {
                            string msg0 = string.Format("<{0}>[{1}]: {2}", System.Environment.CurrentManagedThreadId, level.ToString().First(), (args == null || args.Length == 0 ? format : string.Format(format, args)));

                            EtwTracer.Error(msg0);
                        }
                        break;
                    case LogLevel.Info:
                        if (EtwTracer.InfoTraceEnabled())
                        {
                            string msg1 = string.Format("<{0}>[{1}]: {2}", System.Environment.CurrentManagedThreadId, level.ToString().First(), (args == null || args.Length == 0 ? format : string.Format(format, args)));

                            EtwTracer.Info(msg1);
                        }
                        break;
                    case LogLevel.Warning:
                        if (EtwTracer.WarningTraceEnabled())
                        {
                            string msg2 = string.Format("<{0}>[{1}]: {2}", System.Environment.CurrentManagedThreadId, level.ToString().First(), (args == null || args.Length == 0 ? format : string.Format(format, args)));

                            EtwTracer.Warning(msg2);
                        }
                        break;
                    default:
                        break;
                }

                string output = string.Format("[{0}.{0:fff}]<{1}>[{2}]: {3}", DateTime.Now, Environment.CurrentManagedThreadId.ToString("00"), level.ToString().First(), args == null || args.Length == 0 ? format : string.Format(format, args));
            }
            catch (Exception)
            {
            }
        }
    }
}
