/*
 * Shows the settings list bound to the shared view model and, when the service update done at app
 * start needs a reboot, asks the user to restart. Choosing Restart sets App.IsRebooting in the
 * dialog's Dismissed handler. The dialog's Unloaded handler then navigates to RestartPage, which
 * performs the reboot. Items for the view model are loaded the first time any MainPage is
 * navigated to.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using LumiaGestureSettingsBeta.Resources;
using GestureServiceUpdatelib;
using System.Runtime.Versioning;
using Microsoft.Phone.Info;

namespace LumiaGestureSettingsBeta
{
    public partial class MainPage : PhoneApplicationPage
    {
        private static bool m_rebooting;
        public static bool IsRebooting() { return m_rebooting; }

        // Constructor
        public MainPage()
        {
            Logger.Info("MainPage.MainPage() entry");
   
            InitializeComponent();
           
            // Set the data context of the LongListSelector control to the sample data
            DataContext = App.ViewModel;

            object phyRes;
            bool foundRes = DeviceExtendedProperties.TryGetValue("PhysicalScreenResolution", out phyRes);
            if (foundRes)
            {
                Size res = (Size)phyRes;
                if (res == new Size(1080, 1920))
                {
                }
            }

            Loaded += new RoutedEventHandler(MainPage_Loaded);

            Logger.Info("MainPage.MainPage() exit");
        }

        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            Logger.Info("MainPage.MainPage_Loaded() entry");

            // Check if service update requires device reboot
            if (App.IsRebootNeeded())
            {
                Logger.Info("MainPage.MainPage_Loaded() Reboot is needed");

                // App.IsRebootNeeded is not cleared here, so each Loaded event while it is true
                // shows this dialog again.
                CustomMessageBox rebootDialog = new CustomMessageBox()
                {
                    Title = AppResources.NLLumiaGesturesSettingsRestartRequiredDialogTitle,
                    Message = AppResources.NLLumiaGesturesSettingsRestartRequiredDialogDescriptionBeta,
                    LeftButtonContent = AppResources.NLLumiaGesturesSettingsRestartRequiredDialogRestartButton,
                    RightButtonContent = AppResources.NLLumiaGesturesSettingsRestartRequiredDialogLaterButton,
                };

                // Only the left (Restart) button sets the flag. Later, or dismissing the dialog
                // with Back, leaves App.IsRebooting false, so the Unloaded handler below does
                // nothing and the user stays on this page.
                rebootDialog.Dismissed += (s1, e1) =>
                {
                    switch (e1.Result)
                    {
                        case CustomMessageBoxResult.LeftButton:
                            App.IsRebooting = true;
                            break;
                        default:
                            break;
                    }
                };
 
                // Delay navigation to restart page until fading animation is completed. Otherwise it 
                // will continue after navigation.

                rebootDialog.Unloaded += (s1, e1) =>
                {
                    if (App.IsRebooting)
                    {
                        NavigateToRestartPage();
                    }
                };
                

                rebootDialog.Show();
            }

            Logger.Info("MainPage.MainPage_Loaded() exit");
        }

        private void NavigateToRestartPage()
        {
            NavigationService.Navigate(new Uri("/RestartPage.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Scales both description texts to 80% of their current size, so repeated calls keep
        /// shrinking them (20 → 16 → 12.8). It also switches the list to the HD item template taken
        /// from the page resources.
        /// </summary>
        private void ResizeFonts()
        {
            double fontPct = 0.80;
            
            SettingsDesciptionTitle.FontSize *= fontPct;
            SettingsDesciption.FontSize *= fontPct;

            MainLongListSelector.ItemTemplate = (DataTemplate) Resources["ListItemTemplateHD"];
        }

        // Load data for the ViewModel Items
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // The view model is static and created lazily by App, so IsDataLoaded keeps later
            // MainPage instances from loading the items a second time.
            if (!App.ViewModel.IsDataLoaded)
            {
                App.ViewModel.LoadData();
            }
        }

        protected override void OnNavigatingFrom(System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            base.OnNavigatingFrom(e);
        }

        private void GiveFeedbackButton_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            Logger.Info("MainPage.GiveFeedbackButton_Tap() entry");

            // Launch www
            Microsoft.Phone.Tasks.WebBrowserTask task = new Microsoft.Phone.Tasks.WebBrowserTask();
            // new Uri(string) requires an absolute URI, so a relative value in this resource
            // string throws UriFormatException before the browser opens.
            var feedbackUri = new Uri(AppResources.NLLumiaGestureSettingsNavigationUri);
            task.Uri = feedbackUri;
            task.Show();

            Logger.Info("MainPage.GiveFeedbackButton_Tap() exit");
        }
    }
}
