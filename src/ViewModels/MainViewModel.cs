/*
 * Builds the list of gesture toggles from the registry and writes each toggle change back to it.
 * LoadData adds items through AddViewItem, which reads each value or creates it with a default.
 * Each added item is subscribed, so every Enabled change passes through OnPropertyChanged, which
 * stores the new value and reports an analytics event. Turning on the Cortana item also shows a
 * dialog whose cancel button turns the item off again.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Collections.ObjectModel;

using Microsoft.Phone.Controls;
using LumiaGestureSettings_WinPRTComponent;
using LumiaGestureSettingsBeta.Resources;

namespace LumiaGestureSettingsBeta.ViewModels
{
    public class MainViewModel
    {
        public MainViewModel()
        {
            this.Items = new ObservableCollection<ItemViewModel>();
        }

        public ObservableCollection<ItemViewModel> Items { get; private set; }

        public bool IsDataLoaded
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns true only when the value exists or was created and equals GESTURES_ON or
        /// GESTURES_OFF; any other stored value adds no item. Example: a missing key is written
        /// with defaultValue, and if that write succeeds the item starts enabled when the default
        /// is GESTURES_ON.
        /// </summary>
        private bool AddViewItem(string path, string key, int defaultValue,
                                    string subtitle, string header, string description)
        {
            Logger.Info("MainViewModel.AddViewItem() entry");
            int val = -1;
            bool success = false;

            // First checking if Registry value exists
            bool valueAvailable = App.Native.RegistryValueExists(path, key);
            if (!valueAvailable)
            {
                Logger.Info("MainViewModel.AddViewItem() Registry key ({0}) missing", key);
                // We set back to default value and add the registry key if it doesn't exist
                val = defaultValue;
                valueAvailable = App.Native.SetRegistryValue(path, key, val);
                Logger.Info("MainViewModel.AddViewItem() Create registry key ({0}) with value {1}: returned {2} ", key, val, valueAvailable);
            }
            else
            {
                // Otherwise retrieving registry value
                val = App.Native.GetRegistryValue(path, key);
                Logger.Info("MainViewModel.AddViewItem() Get registry key ({0}) returned {1}", key, val);
            }

            if (valueAvailable)
            {
                if (val == RegKeys.GESTURES_ON || val == RegKeys.GESTURES_OFF)
                {
                    ItemViewModel item = new ItemViewModel()
                    {
                        KeyPath = path,
                        KeyName = key,
                        Subtitle = subtitle,
                        Header = header,
                        Description = description,
                        Enabled = valueAvailable == true && val == RegKeys.GESTURES_ON
                    };
                    // Subscribing after the initializer has set Enabled means that building the
                    // item does not write the registry back.
                    item.PropertyChanged += OnPropertyChanged;
                    Items.Add(item);
                    success = true;
                    Logger.Info("MainViewModel.AddViewItem() Item added : " + key);
                }
            }
            Logger.Info("MainViewModel.AddViewItem() exit");
            return success;
        }

        /// <summary>
        /// Only the first item actually added receives the section text, which is then cleared. The
        /// text is passed as the subtitle argument, while the header argument stays empty.
        /// </summary>
        public void LoadData()
        {
            Logger.Info("MainViewModel.LoadData() entry");

            string basePath = BetaRegKeys.BETA_GESTURES_KEY;

            string header = AppResources.NLLumiaGesturesSettingsCallHandlingSubtitleText;

            // Call Handling
            if (App.HasOpticalProximitySensor && AddViewItem(RegKeys.FLIP2SILENCE_KEY, RegKeys.GESTURES_CALL_FLIP_SILENCE_NAME, RegKeys.GESTURES_ON,
                                                    header, "", AppResources.NLLumiaGesturesSettingsFlipSilenceCallCheckBoxText))
            {
                header = "";
            }

            if (AddViewItem(basePath, RegKeys.GESTURES_CALL_ANSWER_RAISING_NAME, RegKeys.GESTURES_ON,
                                                   header, "", AppResources.NLLumiaGesturesSettingsAnswerEarCheckBoxText))
            {
                header = "";
            }

            // no sensors yet, answer in speaker
            if (AddViewItem(basePath, RegKeys.GESTURES_CALL_SPEAKER_MODE_NOGRIP_NAME, RegKeys.GESTURES_ON,
                                                   header, "", AppResources.NLLumiaGesturesSettingsActiveSpeakerCheckBoxText))
            {
                header = "";
            }

            // on front if the gesture sensor is activated (cannot activate motion and gesture service for short ranges)
            if (App.HasOpticalProximitySensor)
            {
                // Its result is not checked because the header is not used after this call.
                AddViewItem(basePath, RegKeys.GESTURES_CALL_MUTE_NAME, RegKeys.GESTURES_ON,
                                                   header, "", AppResources.NLLumiaGesturesSettingsMuteMicrophoneCheckBoxText);
            }

            // Written as off on every load, whatever it held before, and no list item is made for
            // it.
            App.Native.SetRegistryValue(basePath, RegKeys.GESTURES_CALENDAR_ALARM_FLIP_NAME, RegKeys.GESTURES_OFF);
            Logger.Info("MainViewModel() Create registry key ({0}) with value {1}: returned {2} ", basePath, RegKeys.GESTURES_CALENDAR_ALARM_FLIP_NAME, RegKeys.GESTURES_OFF);

            this.IsDataLoaded = true;
            Logger.Info("MainViewModel.LoadData() exit");
        }

        /// <summary>
        /// Ignores every property except Enabled. The registry write happens at once, before the
        /// Cortana dialog is answered. A later cancel sets Enabled to false, which re-enters this
        /// handler and writes the off value.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Logger.Info("MainViewModel.OnPropertyChanged() entry");
            if (e.PropertyName == "Enabled")
            {
                // Only ItemViewModel instances are subscribed, in AddViewItem, so the cast is
                // expected to succeed.
                ItemViewModel item = sender as ItemViewModel;
                if (item.KeyName == RegKeys.GESTURES_CORTANA_NAME && item.Enabled == true)
                {
                    CortanaCheck(item);
                }

                int val = item.Enabled ? RegKeys.GESTURES_ON : RegKeys.GESTURES_OFF;
                App.Native.SetRegistryValue(item.KeyPath, item.KeyName, val);

                AppAnalytics.Instance.ReportEvent("Set " + item.KeyName + " to " + val);

                Logger.Info("MainViewModel.OnPropertyChanged() Set {0}\\{1} : {2}", item.KeyPath, item.KeyName, val);
                Logger.Info("MainViewModel.OnPropertyChanged() exit");
            }
        }

        /// <summary>
        /// The settings button opens Cortana settings and leaves the toggle on, and cancel turns it
        /// off; any other dismissal result falls through the switch and leaves it unchanged.
        /// </summary>
        private void CortanaCheck(ItemViewModel item)
        {
            Logger.Info("MainViewModel.CortanaCheck() entry");

            CustomMessageBox messageBox = new CustomMessageBox()
            {
                Title = "Cortana is off",
                Message = "To use Cortana with gestures, you need to first turn on Cortana in Settings.",
                LeftButtonContent = "settings",
                RightButtonContent = "cancel"
            };

            messageBox.Dismissed += (s1, e1) =>
            {
                switch (e1.Result)
                {
                    case CustomMessageBoxResult.LeftButton:
                        NavigateToCortanaSettings();
                        break;
                    case CustomMessageBoxResult.RightButton:
                        item.Enabled = false;
                        break;
                }
            };

            // Show returns before the user chooses, so the exit log below runs before the
            // Dismissed handler.
            messageBox.Show();

            Logger.Info("MainViewModel.CortanaCheck() exit");
        }

        // Navigate to Settings for Cortana 
        private void NavigateToCortanaSettings()
        {
            Utils.LaunchCortanaSettings();
        }
    }
}
