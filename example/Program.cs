// The start: the phone's part, and no more. It reports the phone's OS version, launches App the way the
// phone does, then passes the user's taps, typed one a line on standard input, and prints the screen after
// each. The phone's storage (phone.reg, GestureService/) is the working directory.
using System;
using System.Reflection;
using System.Windows;
using LumiaGestureSettingsBeta;
using LumiaGestureSettingsBeta.ViewModels;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            // The OS version the phone reports: .NET caches it in a private static field
            string osVersion = Environment.GetEnvironmentVariable("PHONE_OS_VERSION") ?? "8.10.14219.0";
            typeof(Environment).GetField("s_osVersion", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new OperatingSystem(PlatformID.Win32NT, new Version(osVersion)));

            var app = new App();

            // Runs the user's input into app code, then the navigation it queued
            void Deliver(Action input)
            {
                app.Run(input);
                app.Run(App.RootFrame.RunNavigation);
            }

            Deliver(PhoneApplicationService.Current.RaiseLaunching);
            Print();

            string line;
            while (App.RootFrame.Content != null && (line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(' ', 2);
                string argument = words.Length > 1 ? words[1] : "";
                Action input = Input(words[0], argument);
                if (input == null)
                {
                    Console.WriteLine("no such command or target: " + line);
                    continue;
                }
                Deliver(input);
                Print();
            }

            // At the end of input the user leaves the app with back, unless a page refuses it
            bool wentBack = true;
            while (App.RootFrame.Content != null && wentBack)
            {
                Deliver(() => wentBack = App.RootFrame.PressBack());
            }
        }

        private static Action Input(string command, string argument)
        {
            var page = (FrameworkElement)App.RootFrame.Content;
            var box = CustomMessageBox.Current;
            switch (command)
            {
                case "toggle":
                    // Sets the item's Enabled, as the switch's two-way binding would
                    ItemViewModel item = int.TryParse(argument, out int n) && n >= 1 && n <= App.ViewModel.Items.Count && page is MainPage
                        ? App.ViewModel.Items[n - 1] : null;
                    return item == null ? null : () => item.Enabled = !item.Enabled;
                case "tap":
                    var element = page.FindName(argument) as UIElement;
                    return element == null ? null : element.PerformTap;
                case "left":
                    return box == null ? null : () => box.Press(CustomMessageBoxResult.LeftButton);
                case "right":
                    return box == null ? null : () => box.Press(CustomMessageBoxResult.RightButton);
                case "back":
                    return () => App.RootFrame.PressBack();
                case "deactivate":
                    return PhoneApplicationService.Current.RaiseDeactivated;
                case "activate":
                    return PhoneApplicationService.Current.RaiseActivated;
                default:
                    return null;
            }
        }

        private static void Print()
        {
            object page = App.RootFrame.Content;
            Console.WriteLine(page == null ? "== closed" : "== " + page.GetType().Name);
            if (page is MainPage)
            {
                int n = 0;
                foreach (ItemViewModel item in App.ViewModel.Items)
                {
                    if (!string.IsNullOrEmpty(item.Subtitle))
                    {
                        Console.WriteLine(item.Subtitle);
                    }
                    Console.WriteLine(++n + ". [" + (item.Enabled ? "on" : "off") + "] " + item.Description);
                }
            }

            CustomMessageBox box = CustomMessageBox.Current;
            if (box != null)
            {
                Console.WriteLine("-- " + box.Title);
                Console.WriteLine(box.Message);
                Console.WriteLine("[" + box.LeftButtonContent + "] [" + box.RightButtonContent + "]");
            }
        }
    }
}
