// Stand-in for the Windows Phone 8.1 Silverlight framework (System.Windows and its namespaces): only the
// types and members the app uses. It renders nothing and has no binding engine; it loads the app's package
// and XAML, and lets the phone's part (example/) deliver the user's input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Resources;

namespace System.Windows
{
    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public SilverlightHost Host { get; } = new SilverlightHost();

        public UIElement RootVisual { get; set; }

        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        public IList ApplicationLifetimeObjects { get; } = new List<object>();

        /// <summary>
        /// A file the app carries in its package, by the relative path the code names; null where there is none.
        /// </summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            string path = uriResource.OriginalString.Replace('\\', '/').TrimStart('/');
            // Only the part after ";component/" is looked up, and only in the assembly of the
            // Application subclass, so the assembly a pack URI names is ignored. For example,
            // "/Other;component/Pages/Main.xaml" becomes "Pages/Main.xaml", which is matched
            // against manifest resource names case-insensitively after backslashes become slashes.
            int component = path.IndexOf(";component/", StringComparison.Ordinal);
            if (component >= 0)
            {
                path = path.Substring(component + ";component/".Length);
            }

            var package = Current.GetType().Assembly;
            string name = package.GetManifestResourceNames()
                .FirstOrDefault(n => string.Equals(n.Replace('\\', '/'), path, StringComparison.OrdinalIgnoreCase));
            return name == null ? null : new StreamResourceInfo(package.GetManifestResourceStream(name), null);
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            StreamResourceInfo xaml = GetResourceStream(resourceLocator)
                ?? throw new IOException("Cannot locate resource '" + resourceLocator + "'.");
            Xaml.Load(component, xaml.Stream);
        }

        /// <summary>
        /// The phone's part: runs a call into app code; an exception that escapes it raises UnhandledException.
        /// </summary>
        public void Run(Action call)
        {
            try
            {
                call();
            }
            catch (Exception ex)
            {
                // The exception is swallowed once the handlers return, and these event args have
                // no Handled flag. The program keeps going, where Silverlight would end the app
                // for an exception left unhandled.
                UnhandledException?.Invoke(this, new ApplicationUnhandledExceptionEventArgs(ex));
            }
        }
    }

    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex)
        {
            ExceptionObject = ex;
        }

        public Exception ExceptionObject { get; private set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
    }

    public class UIElement
    {
        public event EventHandler<GestureEventArgs> Tap;

        /// <summary>
        /// The phone's part: the user taps the element.
        /// </summary>
        public void PerformTap()
        {
            // Tap is raised on this element only. It does not bubble to the element's parents as
            // the framework's routed Tap event does.
            Tap?.Invoke(this, new GestureEventArgs());
        }
    }

    public class FrameworkElement : UIElement
    {
        internal readonly Dictionary<string, object> Names = new Dictionary<string, object>();

        public event RoutedEventHandler Loaded;
        public event RoutedEventHandler Unloaded;

        /// <summary>
        /// DataContext is a plain property here, so children do not inherit it from their parents,
        /// unlike the framework's inherited dependency property.
        /// </summary>
        public object DataContext { get; set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public XmlLanguage Language { get; set; }
        public FlowDirection FlowDirection { get; set; }

        public object FindName(string name)
        {
            return Names.TryGetValue(name, out object element) ? element : null;
        }

        internal void RaiseLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs());
        }

        internal void RaiseUnloaded()
        {
            Unloaded?.Invoke(this, new RoutedEventArgs());
        }
    }

    public enum FlowDirection
    {
        LeftToRight,
        RightToLeft
    }

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public record struct Size(double Width, double Height);

    public class DataTemplate
    {
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
    }
}

namespace System.Windows.Controls
{
    public class Grid : FrameworkElement
    {
    }

    public class StackPanel : FrameworkElement
    {
    }

    public class TextBlock : FrameworkElement
    {
        public double FontSize { get; set; }
    }

    public class Button : FrameworkElement
    {
    }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
}

namespace System.Windows.Input
{
    public class GestureEventArgs : RoutedEventArgs
    {
    }
}

namespace System.Windows.Markup
{
    public class XmlLanguage
    {
        public string IetfLanguageTag { get; private set; }

        public static XmlLanguage GetLanguage(string ietfLanguageTag)
        {
            return new XmlLanguage { IetfLanguageTag = ietfLanguageTag };
        }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationService
    {
        private readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public bool Navigate(Uri source)
        {
            return frame.Navigate(source);
        }
    }

    public enum NavigationMode
    {
        New,
        Back,
        Refresh,
        Reset
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object content, Uri uri, NavigationMode mode)
        {
            Content = content;
            Uri = uri;
            NavigationMode = mode;
        }

        public object Content { get; private set; }
        public Uri Uri { get; private set; }
        public NavigationMode NavigationMode { get; private set; }
    }

    public class NavigatingCancelEventArgs : EventArgs
    {
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }

    public class JournalEntry
    {
        internal JournalEntry(Uri source, Microsoft.Phone.Controls.PhoneApplicationPage page)
        {
            Source = source;
            Page = page;
        }

        internal Uri Source { get; private set; }
        internal Microsoft.Phone.Controls.PhoneApplicationPage Page { get; private set; }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream, string contentType)
        {
            Stream = stream;
        }

        public Stream Stream { get; private set; }
    }
}
