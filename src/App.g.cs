// What the XAML compiler generates beside App.xaml
using System;
using System.Windows;

namespace LumiaGestureSettingsBeta
{
    public partial class App
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/LumiaGestureSettingsBeta;component/App.xaml", UriKind.Relative));
        }
    }
}
