// Stand-in for the Windows Phone 8.1 framework (Microsoft.Phone.*): the frame and its navigation, pages,
// the message box, the application service's lifetime events, the device's properties and the browser task.
// The phone's part (example/) calls the public members marked so to deliver the user's input.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Navigation;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationFrame : FrameworkElement
    {
        private readonly Queue<Action> pending = new Queue<Action>();
        private readonly Stack<JournalEntry> backStack = new Stack<JournalEntry>();
        private JournalEntry current;

        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        public object Content
        {
            get { return current == null ? null : current.Page; }
        }

        /// <summary>
        /// Queues the navigation: on the phone it completes after the running code returns.
        /// </summary>
        public bool Navigate(Uri source)
        {
            pending.Enqueue(() => Open(source));
            return true;
        }

        public JournalEntry RemoveBackEntry()
        {
            return backStack.Count == 0 ? null : backStack.Pop();
        }

        /// <summary>
        /// The phone's part: completes the queued navigations.
        /// </summary>
        public void RunNavigation()
        {
            while (pending.Count > 0)
            {
                pending.Dequeue()();
            }
        }

        /// <summary>
        /// The phone's part: the back key. Returns false where the page cancelled it.
        /// </summary>
        public bool PressBack()
        {
            var e = new CancelEventArgs();
            current.Page.OnBackKeyPress(e);
            if (e.Cancel)
            {
                return false;
            }

            if (backStack.Count == 0)
            {
                current = null;
                Shell.PhoneApplicationService.Current.RaiseClosing();
            }
            else
            {
                JournalEntry previous = backStack.Pop();
                pending.Enqueue(() => Show(previous, NavigationMode.Back));
            }
            return true;
        }

        private void Open(Uri source)
        {
            var xaml = Application.GetResourceStream(source);
            if (xaml == null)
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs(new InvalidOperationException("No XAML was found at the location '" + source + "'.")));
                return;
            }

            var page = (PhoneApplicationPage)Activator.CreateInstance(Xaml.ClassOf(xaml.Stream));
            if (current != null)
            {
                backStack.Push(current);
            }
            Show(new JournalEntry(source, page), NavigationMode.New);
        }

        private void Show(JournalEntry entry, NavigationMode mode)
        {
            if (current != null)
            {
                // The page being left is told only through OnNavigatingFrom, with empty arguments
                // it cannot cancel by, and gets no OnNavigatedFrom afterwards. In the framework,
                // NavigatingCancelEventArgs carries Cancel and the navigation mode, and
                // OnNavigatedFrom follows.
                current.Page.OnNavigatingFrom(new NavigatingCancelEventArgs());
            }
            current = entry;
            entry.Page.NavigationService = new NavigationService(this);
            var e = new NavigationEventArgs(entry.Page, entry.Source, mode);
            Navigated?.Invoke(this, e);
            entry.Page.OnNavigatedTo(e);
            entry.Page.RaiseLoaded();
        }
    }

    public class PhoneApplicationPage : FrameworkElement
    {
        public NavigationService NavigationService { get; internal set; }

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected internal virtual void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }

        protected internal virtual void OnBackKeyPress(CancelEventArgs e)
        {
        }
    }

    public class LongListSelector : FrameworkElement
    {
        public DataTemplate ItemTemplate { get; set; }
        public System.Collections.IEnumerable ItemsSource { get; set; }
    }

    public enum CustomMessageBoxResult
    {
        LeftButton,
        RightButton
    }

    public class DismissedEventArgs : EventArgs
    {
        public DismissedEventArgs(CustomMessageBoxResult result)
        {
            Result = result;
        }

        public CustomMessageBoxResult Result { get; private set; }
    }

    public class CustomMessageBox : FrameworkElement
    {
        /// <summary>
        /// The open message box, null when none is open.
        /// </summary>
        public static CustomMessageBox Current { get; private set; }

        public string Title { get; set; }
        public string Message { get; set; }
        public object LeftButtonContent { get; set; }
        public object RightButtonContent { get; set; }

        public event EventHandler<DismissedEventArgs> Dismissed;

        /// <summary>
        /// Show here only records the box as Current and displays nothing. The back key never
        /// reaches the box, since PressBack goes straight to the page. In the toolkit, back closes
        /// an open box with the result None, a value this enum lacks.
        /// </summary>
        public void Show()
        {
            Current = this;
        }

        /// <summary>
        /// The phone's part: the user presses one of the buttons.
        /// </summary>
        public void Press(CustomMessageBoxResult button)
        {
            Current = null;
            Dismissed?.Invoke(this, new DismissedEventArgs(button));
            RaiseUnloaded();
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode
    {
        Disabled
    }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        /// <summary>
        /// The phone's part: the app's lifetime.
        /// </summary>
        public void RaiseLaunching()
        {
            Launching?.Invoke(this, new LaunchingEventArgs());
        }

        public void RaiseActivated()
        {
            Activated?.Invoke(this, new ActivatedEventArgs());
        }

        public void RaiseDeactivated()
        {
            Deactivated?.Invoke(this, new DeactivatedEventArgs());
        }

        public void RaiseClosing()
        {
            Closing?.Invoke(this, new ClosingEventArgs());
        }
    }
}

namespace Microsoft.Phone.Info
{
    public static class DeviceExtendedProperties
    {
        /// <summary>
        /// The phone's property bag: empty unless the phone's part fills it.
        /// </summary>
        public static readonly Dictionary<string, object> Properties = new Dictionary<string, object>();

        public static bool TryGetValue(string propertyName, out object propertyValue)
        {
            return Properties.TryGetValue(propertyName, out propertyValue);
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    public class WebBrowserTask
    {
        public Uri Uri { get; set; }

        public void Show()
        {
            Console.WriteLine("browser: " + Uri);
        }
    }
}
