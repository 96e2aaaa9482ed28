using Nokia.Analytics;
using System.Collections.Generic;

namespace LumiaGestureSettingsBeta
{
    /// <summary>
    /// Provides an easy-to-use interface to Nokia Analytics service
    /// </summary>
    public class AppAnalytics
    {
        /// <summary>
        /// These three values are sent with every handle request, in both Start and Activate.
        /// </summary>
        private const string NAC_KEY = "YOUR_NAC_KEY";
        private const string APPLICATION_NAME = "GesturesBeta";
        private const string APPLICATION_VERSION = "2.1";

        private AnalyticsHandleAsyncProxy _analyticsProxy { get; set; }
        private AnalyticsCustomParameters _sessionParams = new AnalyticsCustomParameters();
        /// <summary>
        /// Nothing in this class changes this value, so every session call and event carries this
        /// screen name.
        /// </summary>
        private string _currentScreen = "AppStartScreen";

        /// <summary>
        /// The instance is created on first access. Later accesses return the same object.
        /// </summary>
        private static AppAnalytics _instance;
        public static AppAnalytics Instance
        {
            get
            {
                if (_instance == null) { _instance = new AppAnalytics(); }
                return _instance;
            }
        }
        /// <summary>
        /// This returns null until the handle construction callback has produced a handle. Events
        /// reported before then are dropped.
        /// </summary>
        public AnalyticsLogging LogHandle
        {
            get
            {
                if (_analyticsProxy == null || _analyticsProxy.Handle == null) { return null; }
                return _analyticsProxy.Handle.Logging;
            }
        }

        /// <summary>
        /// Initializes (asynchronously) analytics service and starts it
        /// </summary>
        public void Start()
        {
            _analyticsProxy = new AnalyticsHandleAsyncProxy();
            // The handle exists only inside this callback, so configuration and the session start
            // have to happen here.
            _analyticsProxy.HandleConstructionNotification += delegate(AnalyticsHandleAsyncInstanceArgs args)
            {
                // App specific consent is always required when logger is enabled
                _analyticsProxy.Handle.PrivacyInfo.ApplicationSpecificConsent = AnalyticsConsentStatus.Agreed;
                _analyticsProxy.Handle.Configuration.MinimumBundleSize = 5;
                _analyticsProxy.Handle.Configuration.ApplicationLanguage = "en";
                _analyticsProxy.Start(_currentScreen);
            };
            AnalyticsHandle.BeginGetInstanceAsync(NAC_KEY, APPLICATION_NAME, APPLICATION_VERSION, _analyticsProxy);
        }


        /// <summary>
        /// Deactivates NAC session
        /// </summary>
        public void Deactivate()
        {
            // This goes through the static AnalyticsHandle, so it works even if no proxy was
            // created.
            AnalyticsHandle.Deactivate(_currentScreen);
        }

        /// <summary>
        /// (Re)initializes (async) and activates the Nokia Analytics handle
        /// </summary>
        public void Activate()
        {
            // Activation happens twice: once now, and again in the callback after the new handle
            // is configured. The previous proxy is replaced.
            AnalyticsHandle.Activate(_currentScreen);
            _analyticsProxy = new AnalyticsHandleAsyncProxy();
            _analyticsProxy.HandleConstructionNotification += delegate(AnalyticsHandleAsyncInstanceArgs args)
            {
                // App specific consent is always required when logger is enabled
                _analyticsProxy.Handle.PrivacyInfo.ApplicationSpecificConsent = AnalyticsConsentStatus.Agreed;
                _analyticsProxy.Handle.Configuration.MinimumBundleSize = 5;
                _analyticsProxy.Handle.Configuration.ApplicationLanguage = "en";
                AnalyticsHandle.Activate(_currentScreen);
            };
            AnalyticsHandle.BeginGetInstanceAsync(NAC_KEY, APPLICATION_NAME, APPLICATION_VERSION, _analyticsProxy);
        }

        /// <summary>
        /// Stops NAC session
        /// </summary>
        public void Stop()
        {
            // This does nothing if Start or Activate never produced a handle and session.
            if (_analyticsProxy != null && _analyticsProxy.Handle != null && _analyticsProxy.Handle.Session != null)
            {
                _analyticsProxy.Handle.Session.Stop(_currentScreen);
            }
        }

        /// <summary>
        /// Adds user events to Nokia Analytics
        /// </summary>
        /// <param name="analyticsEvents">List of events</param>
        public void ReportEvents(List<string> analyticsEvents)
        {
            if (LogHandle != null)
            {
                // A null list throws here, but only when LogHandle is non-null.
                foreach (string e in analyticsEvents)
                {
                    LogHandle.LogUserActivity(_currentScreen, e);
                }
            }
        }

        /// <summary>
        /// Adds user events to Nokia Analytics
        /// </summary>
        /// <param name="analyticsEvent">Event name</param>
        public void ReportEvent(string analyticsEvent)
        {
            if (LogHandle != null)
            {
                LogHandle.LogUserActivity(_currentScreen, analyticsEvent);
            }
        }

        /// <summary>
        /// Adds user events to Nokia Analytics
        /// </summary>
        /// <param name="analyticsEvent">Event name</param>
        /// <param name="key">Parameter key</param>
        /// <param name="value">Parameter value</param>
        public void ReportEvent(string analyticsEvent, string key, string value)
        {
            // The parameters are built even when LogHandle is null and the event is then
            // discarded.
            AnalyticsCustomParameters parameters = new AnalyticsCustomParameters();
            parameters.Add(key, value);
            if (LogHandle != null)
            {
                LogHandle.LogUserActivity(_currentScreen, analyticsEvent, parameters);
            }
        }
    }
}
