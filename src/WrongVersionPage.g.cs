// What the XAML compiler generates beside WrongVersionPage.xaml
using System;
using System.Windows;
using System.Windows.Controls;

namespace LumiaGestureSettingsBeta
{
    public partial class WrongVersionPage
    {
        internal Grid LayoutRoot;
        internal StackPanel TitlePanel;
        internal TextBlock SettingsDesciptionTitle;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/LumiaGestureSettingsBeta;component/WrongVersionPage.xaml", UriKind.Relative));
            this.LayoutRoot = (Grid)this.FindName("LayoutRoot");
            this.TitlePanel = (StackPanel)this.FindName("TitlePanel");
            this.SettingsDesciptionTitle = (TextBlock)this.FindName("SettingsDesciptionTitle");
        }
    }
}
