// What the XAML compiler generates beside MainPage.xaml
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace LumiaGestureSettingsBeta
{
    public partial class MainPage
    {
        internal TextBlock SettingsDesciptionTitle;
        internal TextBlock SettingsDesciption;
        internal LongListSelector MainLongListSelector;
        internal Button GiveFeedbackButton;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/LumiaGestureSettingsBeta;component/MainPage.xaml", UriKind.Relative));
            this.SettingsDesciptionTitle = (TextBlock)this.FindName("SettingsDesciptionTitle");
            this.SettingsDesciption = (TextBlock)this.FindName("SettingsDesciption");
            this.MainLongListSelector = (LongListSelector)this.FindName("MainLongListSelector");
            this.GiveFeedbackButton = (Button)this.FindName("GiveFeedbackButton");
        }
    }
}
