/*
 * Reboots the device through ServiceUpdateComponent as soon as the page loads. It also blocks the
 * back key while App.IsRebooting is true, which MainPage sets when the user picks Restart.
 */
using System.ComponentModel;
using System.Windows;
using Microsoft.Phone.Controls;
using GestureServiceUpdatelib;

namespace LumiaGestureSettingsBeta
{
    public partial class RestartPage : PhoneApplicationPage
    {
        public RestartPage()
        {
            Logger.Info("RestartPage.RestartPage() entry");

            InitializeComponent();
            // The reboot is started from Loaded, not the constructor, so the page is on screen
            // when the call is made.
            this.Loaded += new RoutedEventHandler(OnPageLoaded);
            
            Logger.Info("RestartPage.RestartPage() exit");
        }

        private void OnPageLoaded(object sender, RoutedEventArgs e)
        {
            Logger.Info("RestartPage.OnPageLoaded() entry");

            // Reboot device
            RebootDevice();

            Logger.Info("RestartPage.OnPageLoaded() exit");
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            Logger.Info("RestartPage.OnBackKeyPress() entry");

            // App.IsRebooting is not reset in this page, so back stays cancelled even after
            // RebootDevice returns false.
            if (App.IsRebooting)
            {
                e.Cancel = true;
                Logger.Info("RestartPage.OnBackKeyPress() Device is already rebooting -> navigation cancelled");
            }

            base.OnBackKeyPress(e);

            Logger.Info("RestartPage.OnBackKeyPress() exit");
        }

        // Execute service update
        private void RebootDevice()
        {
            Logger.Info("RestartPage.RebootDevice() entry");

            bool result = false;

            ServiceUpdateComponent updateComponent = new ServiceUpdateComponent();
            // A false result is only logged, and the page stays shown with no retry.
            result = updateComponent.RebootDevice();
            updateComponent.Dispose();

            if (result == false)
            {
                Logger.Warn("RestartPage.RebootDevice() RebootDevice() failed");
            }

            Logger.Info("RestartPage.RebootDevice() exit");
        }
    }
}
