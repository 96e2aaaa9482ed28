/*
 * Holds a helper that asks the phone's launcher to open Cortana's settings page, and logs entry
 * and exit around the request.
 */
using System;

namespace LumiaGestureSettingsBeta
{
    public class Utils
    {
        /// <summary>
        /// Opens the phone's Cortana settings
        /// </summary>
        public static void LaunchCortanaSettings()
        {
            Logger.Info("Utils.LaunchCortanaSettings() entry");
            Windows.System.Launcher.LaunchUriAsync(new Uri("ms-settings:cortana"));
            Logger.Info("Utils.LaunchCortanaSettings() exit");
        }
    }
}
