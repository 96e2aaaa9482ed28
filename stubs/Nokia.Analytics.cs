// Stand-in for Nokia.Analytics, the Nokia analytics service: the session's start, activation, deactivation
// and stop, and each user activity, are printed as one line `analytics: ...` on standard output instead of
// being sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Nokia.Analytics
{
    public enum AnalyticsConsentStatus
    {
        Agreed
    }

    public class AnalyticsPrivacyInfo
    {
        public AnalyticsConsentStatus ApplicationSpecificConsent { get; set; }
    }

    public class AnalyticsConfiguration
    {
        public int MinimumBundleSize { get; set; }
        public string ApplicationLanguage { get; set; }
    }

    public class AnalyticsCustomParameters : Dictionary<string, string>
    {
    }

    public class AnalyticsHandleAsyncInstanceArgs : EventArgs
    {
    }

    public class AnalyticsHandleAsyncProxy
    {
        public AnalyticsHandle Handle { get; internal set; }

        public event Action<AnalyticsHandleAsyncInstanceArgs> HandleConstructionNotification;

        public void Start(string screen)
        {
            AnalyticsHandle.Send(screen, "session start");
        }

        internal void Notify()
        {
            HandleConstructionNotification?.Invoke(new AnalyticsHandleAsyncInstanceArgs());
        }
    }

    public class AnalyticsHandle
    {
        private static string application;

        public AnalyticsPrivacyInfo PrivacyInfo { get; } = new AnalyticsPrivacyInfo();
        public AnalyticsConfiguration Configuration { get; } = new AnalyticsConfiguration();
        public AnalyticsLogging Logging { get; } = new AnalyticsLogging();
        public AnalyticsSession Session { get; } = new AnalyticsSession();

        public static void BeginGetInstanceAsync(string key, string applicationName, string applicationVersion, AnalyticsHandleAsyncProxy proxy)
        {
            application = applicationName + " " + applicationVersion;
            proxy.Handle = new AnalyticsHandle();
            proxy.Notify();
        }

        public static void Activate(string screen)
        {
            Send(screen, "activate");
        }

        public static void Deactivate(string screen)
        {
            Send(screen, "deactivate");
        }

        internal static void Send(string screen, string what)
        {
            Console.WriteLine("analytics: " + application + " [" + screen + "] " + what);
        }
    }

    public class AnalyticsLogging
    {
        public void LogUserActivity(string screen, string activity)
        {
            AnalyticsHandle.Send(screen, "event: " + activity);
        }

        public void LogUserActivity(string screen, string activity, AnalyticsCustomParameters parameters)
        {
            AnalyticsHandle.Send(screen, "event: " + activity + " (" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + ")");
        }
    }

    public class AnalyticsSession
    {
        public void Stop(string screen)
        {
            AnalyticsHandle.Send(screen, "session stop");
        }
    }
}
