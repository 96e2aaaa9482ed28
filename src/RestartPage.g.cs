// What the XAML compiler generates beside RestartPage.xaml
using System;
using System.Windows;

namespace LumiaGestureSettingsBeta
{
    public partial class RestartPage
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/LumiaGestureSettingsBeta;component/RestartPage.xaml", UriKind.Relative));
        }
    }
}
