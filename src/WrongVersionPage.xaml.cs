/*
 * Code-behind for a phone page that only loads its XAML layout, logging entry and exit around
 * InitializeComponent, with no handlers or state.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using LumiaGestureSettingsBeta.Resources;
using LumiaGestureSettings_WinPRTComponent;

namespace LumiaGestureSettingsBeta
{
    public partial class WrongVersionPage : PhoneApplicationPage
    {
        public WrongVersionPage()
        {
            Logger.Info("WrongVersionPage.WrongVersionPage() entry");
            InitializeComponent();
            Logger.Info("WrongVersionPage.WrongVersionPage() exit");
        }
    }
}
