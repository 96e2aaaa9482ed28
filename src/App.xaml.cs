using Microsoft.Phone.Controls;
using Microsoft.Phone.Info;
using Microsoft.Phone.Shell;
using System;
using System.Linq;
using System.Diagnostics;
using System.Resources;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Navigation;
using GestureServiceUpdatelib;
using System.IO.IsolatedStorage;
using Windows.ApplicationModel;
using LumiaGestureSettingsBeta.ViewModels;
using LumiaGestureSettings_WinPRTComponent;
using LumiaGestureSettingsBeta.Resources;

namespace LumiaGestureSettingsBeta
{
    public partial class App : Application
    {
        /// <summary>
        /// Service(s) update was done and device needs to be rebooted
        /// </summary>
        private static bool m_rebootNeeded = false;

        /// <summary>
        /// This stays null until the ViewModel getter is first read.
        /// </summary>
        private static MainViewModel viewModel = null;

        /// <summary>
        /// A static ViewModel used by the views to bind against.
        /// </summary>
        /// <returns>The MainViewModel object.</returns>
        public static MainViewModel ViewModel
        {
            // The model is created on the first read. Every later read returns that same instance.
            get
            {
                // Delay creation of the view model until necessary
                if (viewModel == null)
                    viewModel = new MainViewModel();

                return viewModel;
            }
        }

        /// <summary>
        /// Provides easy access to the root frame of the Phone Application.
        /// </summary>
        /// <returns>The root frame of the Phone Application.</returns>
        public static PhoneApplicationFrame RootFrame { get; private set; }
        /// <summary>
        /// RestartPage reads this flag to cancel back navigation while it is set.
        /// </summary>
        public static bool IsRebooting { get; set; }
        /// <summary>
        /// This is assigned once in the constructor, before any registry access.
        /// </summary>
        public static string GesturesKey { get; private set; }

        /// <summary>
        /// This is evaluated on every read. Both bounds are inclusive.
        /// </summary>
        public static bool IsTargetedVersion
        {
            get { // Get OS version number
                Version osVer = System.Environment.OSVersion.Version;
                return (osVer >= TargetVersionMin && osVer <= TargetVersionMax);
            }
        }

        /// <summary>
        /// Only GetAlsAvailability sets this. It stays false when that method is not called.
        /// </summary>
        public static bool HasOpticalProximitySensor
        {
            get; private set;
        }

        /// <summary>
        /// Unset Version components compare as -1. For example, an OS version of 8.10.12393.0 is
        /// above this minimum, 8.10.12392.9 is below it, and 8.99.99999.1 is above the maximum.
        /// </summary>
        static readonly Version TargetVersionMin = new Version(8, 10, 12393);
        static readonly Version TargetVersionMax = new Version(8, 99, 99999);

        /// <summary>
        /// The one and only instance of PRTAccess
        /// </summary>
        public static PRTAccess Native { get; private set; }

        /// <summary>
        /// Constructor for the Application object.
        /// </summary>
        public App()
        {
            // The order of these steps matters. InitializePhoneApplication creates RootFrame,
            // which InitializeLanguage then configures. Native and GesturesKey are assigned before
            // the version-gated block that uses both.
            Logger.Info("App.App() entry");
            // Global handler for uncaught exceptions. 
            UnhandledException += Application_UnhandledException;
    
            // Standard XAML initialization
            InitializeComponent();

            // Phone-specific initialization
            InitializePhoneApplication();

            // Language display initialization
            InitializeLanguage();

            // This must be assigned before any registry helper below runs, because each of them
            // calls through Native.
            Native = new PRTAccess();

            // Show graphics profiling information while debugging.
            if (Debugger.IsAttached)
            {
                // Display the current frame rate counters.
                Application.Current.Host.Settings.EnableFrameRateCounter = true;

                // Prevent the screen from turning off while under the debugger by disabling
                // the application's idle detection.
                // Caution:- Use this under debug mode only. Application that disables user idle detection will continue to run
                // and consume battery power when the user is not using the phone.
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }

            // Every registry helper in this class addresses this key, so it has to be set before
            // CreateRegistry runs.
            GesturesKey = BetaRegKeys.BETA_GESTURES_KEY;

            // InitializePhoneApplication applies the same version check when it picks the start
            // page. MainPage is therefore shown only on versions where the registry steps below
            // run.
            if (IsTargetedVersion)
            {
                Logger.Info("App.App() OS version supported. Init registry and do service update.");

                // The keys are created first, so that the writes that follow always have a parent
                // key.
                CreateRegistry();
                WriteAppGuid();
                // This runs before DoServiceUpdate. When an update succeeds, ResetFueRegistryKeys
                // sets the About toast value back to 0, so that value wins for this launch.
                SetFueAboutToastToSentState();
                DoServiceUpdate();

                // This must come after DoServiceUpdate, which sets m_rebootNeeded, the flag this
                // method reads.
                GetAlsAvailability();
            }
            else
            {
                // On this path m_rebootNeeded stays false and HasOpticalProximitySensor keeps its
                // default of false.
                Logger.Warn("App.App() OS version not supported. Registry and service initialization skipped.");
            }

            Logger.Info("App.App() exit");

        }

        private void CreateRegistry()
        {
            Logger.Info("App.CreateRegistry() entry");

            // Each key is created only when it is absent, so this can run on every launch. The
            // service key is handled before the gestures key.
            if (!Native.RegistryKeyExists(RegKeys.GESTURES_SERVICE_KEY))
            {
                Native.CreateRegistryKey(RegKeys.GESTURES_SERVICE_KEY);
                Logger.Info("App.CreateRegistry() Key created: " + RegKeys.GESTURES_SERVICE_KEY);
            }

            if (!Native.RegistryKeyExists(GesturesKey))
            {
                Native.CreateRegistryKey(GesturesKey);
                Logger.Info("App.CreateRegistry() Key created: " + GesturesKey);
            }

            Logger.Info("App.CreateRegistry() exit");
        }

        private void WriteAppGuid()
        {
            Logger.Info("App.WriteAppGuid() entry");
            // This is written on every supported launch and overwrites any earlier value. The
            // default Guid format is 8-4-4-4-12 hex digits with hyphens.
            Guid appId = Windows.ApplicationModel.Store.CurrentApp.AppId;
            string appGuid = appId.ToString();
            string keyname = BetaRegKeys.BETA_APP_GUID_NAME;
            Native.SetRegistryString(RegKeys.GESTURES_SERVICE_KEY, keyname, appGuid);
            Logger.Info("App.WriteAppGuid() Registry key written: {0} {1}", keyname, appGuid);
            Logger.Info("App.WriteAppGuid() exit");
        }

        private void GetAlsAvailability()
        { 
            // While a reboot is pending, the registry is not read and the plugin counts as
            // available. Otherwise only a stored value of exactly 1 gives true. For example, 0 or
            // 2 gives false.
            int alsPlugin = 1;      // Assume plugin is available so that it is visible in the UI

            if (!m_rebootNeeded)         // Service not updated without reboot
            {
                alsPlugin = Native.GetRegistryValue(RegKeys.FEATURES_AVAILABLE_KEY, RegKeys.ALS_AVAILABLE);
            }
            HasOpticalProximitySensor = (alsPlugin == 1);
        }

        /// <summary>
        /// This function does service update, but only when sufficient permissions exist to request them
        /// </summary>
        private void DoServiceUpdate()
        {
            Logger.Info("App.DoServiceUpdate() entry");

            UpdateChecker updateChecker = null;
            // This stays false if the constructor or CheckAndUpdate throws. In that case the FUE
            // keys are not reset and m_rebootNeeded keeps its previous value.
            bool result = false;
            try
            {
                updateChecker = new UpdateChecker();
                // Blocking call
                result = updateChecker.CheckAndUpdate(true);
                if (result)
                {
                    // Check there is a service update and reboot is needed. Plugin doesn't need service reboot.
                    m_rebootNeeded = updateChecker.IsRebootNeeded();
                    if (m_rebootNeeded)
                    {
                        Logger.Info("App.App() Service updated. Reboot is needed");
                    }
                    else
                    {
                        Logger.Info("App.App() Only service plugin updated. Reboot not needed");
                    }

                    // The reset runs for both outcomes: a service update needing a reboot, and a
                    // plugin-only update.
                    ResetFueRegistryKeys();
                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed so that app construction continues after a failed
                // update check.
                Logger.Warn("App.App() UpdateChecker: Unhandled exception: " + ex.HResult);
                AppAnalytics.Instance.ReportEvent("Service update ex " + ex.Message);
            }
            finally
            {
                // This guard is needed because the constructor itself may have thrown, leaving
                // updateChecker null.
                if (updateChecker != null)
                {
                    updateChecker.Dispose();
                }
            }

            Logger.Info("App.DoServiceUpdate() exit");
        }

        /// <summary>
        /// Reset About FUE toast key even if service update does not include component
        /// update (service plugin update, no reboot needed)
        /// </summary>
        private void ResetFueRegistryKeys()
        {
            Logger.Info("App.ResetFueRegistryKeys() entry");

            // The first-start time is deleted only if it is present.
            if (Native.RegistryValueExists(GesturesKey, RegKeys.GESTURES_SERVICE_FIRST_START_TIME))
            {
                Native.DeleteRegistryProperty(GesturesKey, RegKeys.GESTURES_SERVICE_FIRST_START_TIME);
                Logger.Info("App.ResetFueRegistryKeys() SubKey deleted: " + RegKeys.GESTURES_SERVICE_FIRST_START_TIME);
            }

            // Both toast values are set to 0 regardless of their previous state.
            Native.SetRegistryValue(GesturesKey, RegKeys.GESTURES_ABOUT_TOAST_SENT_SUCCESFULLY, 0);
            Logger.Info("App.ResetFueRegistryKeys() Value 0 set for key: " + RegKeys.GESTURES_ABOUT_TOAST_SENT_SUCCESFULLY);

            Native.SetRegistryValue(GesturesKey, RegKeys.GESTURES_FEEDBACK_TOAST_SENT_SUCCESFULLY, 0);
            Logger.Info("App.ResetFueRegistryKeys() Value 0 set for key: " + RegKeys.GESTURES_FEEDBACK_TOAST_SENT_SUCCESFULLY);
            
            Logger.Info("App.ResetFueRegistryKeys() exit");
        }

        /// <summary>
        /// Set About FUE toast to sent state. In beta there is no need to show it
        /// </summary>
        private void SetFueAboutToastToSentState()
        {
            Logger.Info("App.SetFueAboutToastToSentState() entry");

            // Only an existing value is set to 1. A missing value stays missing.
            if (Native.RegistryValueExists(GesturesKey, RegKeys.GESTURES_ABOUT_TOAST_SENT_SUCCESFULLY))
            {
                Native.SetRegistryValue(GesturesKey, RegKeys.GESTURES_ABOUT_TOAST_SENT_SUCCESFULLY, 1);
                Logger.Info("App.SetFueAboutToastToSentState() Value 1 set for key: " + RegKeys.GESTURES_ABOUT_TOAST_SENT_SUCCESFULLY);
            }
            
            Logger.Info("App.SetFueAboutToastToSentState() exit");
        }


        /// <summary>
        /// This reflects only the last DoServiceUpdate in this process. It is false when the OS
        /// version is unsupported or when no update took place.
        /// </summary>
        public static bool IsRebootNeeded()
        {
            return m_rebootNeeded;
        }

        // Code to execute when the application is launching (eg, from Start)
        // This code will not execute when the application is reactivated
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            Logger.Info("App.Application_Launching() entry");

            // Start analytics
            AppAnalytics.Instance.Start();

            Logger.Info("App.Application_Launching() exit");
        }

        // Code to execute when the application is activated (brought to foreground)
        // This code will not execute when the application is first launched
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            Logger.Info("App.Application_Activated() entry");

            AppAnalytics.Instance.Activate();
            Logger.Info("App.Application_Activated() exit");
        }

        // Code to execute when the application is deactivated (sent to background)
        // This code will not execute when the application is closing
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            Logger.Info("App.Application_Deactivated() entry");
            AppAnalytics.Instance.Deactivate();

            Logger.Info("App.Application_Deactivated() exit");
        }

        // Code to execute when the application is closing (eg, user hit Back)
        // This code will not execute when the application is deactivated
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            Logger.Info("App.Application_Closing() entry");
            AppAnalytics.Instance.Stop();

            Logger.Info("App.Application_Closing() exit");
        }

        // Code to execute if a navigation fails
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            // Both e and its Exception are checked, so a null argument still produces a log line.
            if (e != null && e.Exception != null)
            {
                Logger.Error("App.RootFrame_NavigationFailed().{0}", e.Exception);
            }
            else
            {
                Logger.Error("App.RootFrame_NavigationFailed()");
            }

            if (Debugger.IsAttached)
            {
                // A navigation has failed; break into the debugger
                Debugger.Break();
            }
        }

        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (e != null && e.ExceptionObject != null) 
            {
                Logger.Error("App.RootFrame_NavigationFailed().{0}", e.ExceptionObject);
            }
            else 
            {
                Logger.Error("App.RootFrame_NavigationFailed()");
            }

            if (Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                Debugger.Break();
            }
        }

        #region Phone application initialization

        // Avoid double-initialization
        private bool phoneApplicationInitialized = false;

        // Do not add any additional code to this method
        private void InitializePhoneApplication()
        {
            // This guard makes a second call a no-op, so the frame and its handlers are attached
            // only once.
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new PhoneApplicationFrame();
            // The Navigated handlers are attached before Navigate is called, so the first
            // navigation already triggers them.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // Handle reset requests for clearing the backstack
            RootFrame.Navigated += CheckForResetNavigation;

            // Ensure we don't initialize again
            phoneApplicationInitialized = true;

            // Select page to navigae to
            Uri navigateTo = null;

            if (IsTargetedVersion)
            {
                navigateTo = new Uri("/MainPage.xaml", UriKind.RelativeOrAbsolute);
                Logger.Info("App.InitializePhoneApplication() OS version supported");
            }
            else
            {
                navigateTo = new Uri("/WrongVersionPage.xaml", UriKind.RelativeOrAbsolute);
                Logger.Warn("App.InitializePhoneApplication() OS version not supported");
            }

            // RootVisual is not set yet. CompleteInitializePhoneApplication assigns it on the
            // first Navigated event.
            RootFrame.Navigate(navigateTo);
        }

        // Do not add any additional code to this method
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        /// <summary>
        /// This only arms ClearBackStackAfterReset. The actual clearing happens on the navigation
        /// that follows the reset.
        /// </summary>
        private void CheckForResetNavigation(object sender, NavigationEventArgs e)
        {
            // If the app has received a 'reset' navigation, then we need to check
            // on the next navigation to see if the page stack should be reset
            if (e.NavigationMode == NavigationMode.Reset)
                RootFrame.Navigated += ClearBackStackAfterReset;
        }

        /// <summary>
        /// The handler removes itself first, so it runs for exactly one navigation after each
        /// reset.
        /// </summary>
        private void ClearBackStackAfterReset(object sender, NavigationEventArgs e)
        {
            // Unregister the event so it doesn't get called again
            RootFrame.Navigated -= ClearBackStackAfterReset;

            // Only clear the stack for 'new' (forward) and 'refresh' navigations
            if (e.NavigationMode != NavigationMode.New && e.NavigationMode != NavigationMode.Refresh)
                return;

            // For UI consistency, clear the entire page stack
            while (RootFrame.RemoveBackEntry() != null)
            {
                // RemoveBackEntry returns null once the back stack is empty, which ends the loop.
                ; // do nothing
            }
        }
        #endregion

        // Initialize the app's font and flow direction as defined in its localized resource strings.
        //
        // To ensure that the font of your application is aligned with its supported languages and that the
        // FlowDirection for each of those languages follows its traditional direction, ResourceLanguage
        // and ResourceFlowDirection should be initialized in each resx file to match these values with that
        // file's culture. For example:
        //
        // AppResources.es-ES.resx
        //    ResourceLanguage's value should be "es-ES"
        //    ResourceFlowDirection's value should be "LeftToRight"
        //
        // AppResources.ar-SA.resx
        //     ResourceLanguage's value should be "ar-SA"
        //     ResourceFlowDirection's value should be "RightToLeft"
        //
        // For more info on localizing Windows Phone apps see http://go.microsoft.com/fwlink/?LinkId=262072.
        //
        private void InitializeLanguage()
        {
            try
            {
                // Set the font to match the display language defined by the
                // ResourceLanguage resource string for each supported language.
                //
                // Fall back to the font of the neutral language if the Display
                // language of the phone is not supported.
                //
                // If a compiler error is hit then ResourceLanguage is missing from
                // the resource file.
                RootFrame.Language = XmlLanguage.GetLanguage(AppResources.ResourceLanguage);

                // Set the FlowDirection of all elements under the root frame based
                // on the ResourceFlowDirection resource string for each
                // supported language.
                //
                // If a compiler error is hit then ResourceFlowDirection is missing from
                // the resource file.
                FlowDirection flow = (FlowDirection)Enum.Parse(typeof(FlowDirection), AppResources.ResourceFlowDirection);
                // Enum.Parse accepts only names of FlowDirection members. Any other string throws.
                RootFrame.FlowDirection = flow;
            }
            catch
            {
                // If an exception is caught here it is most likely due to either
                // ResourceLangauge not being correctly set to a supported language
                // code or ResourceFlowDirection is set to a value other than LeftToRight
                // or RightToLeft.

                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }

                // The rethrow propagates out of the App constructor, so startup fails instead of
                // continuing without a language or flow direction.
                throw;
            }
        }
    }
}
