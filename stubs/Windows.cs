// Stand-in for the Windows Phone 8.1 runtime's store and launcher APIs (Windows.ApplicationModel.Store,
// Windows.System): the app's id from its manifest, and the launcher printing the URI it would open.
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;

namespace Windows.ApplicationModel.Store
{
    public static class CurrentApp
    {
        /// <summary>
        /// The ProductID of the app's manifest WMAppManifest.xml, read from the app's package.
        /// </summary>
        public static Guid AppId
        {
            get
            {
                var manifest = XDocument.Load(Application.GetResourceStream(new Uri("WMAppManifest.xml", UriKind.Relative)).Stream);
                return Guid.Parse(manifest.Descendants().First(e => e.Name.LocalName == "App").Attribute("ProductID").Value);
            }
        }
    }
}

namespace Windows.System
{
    public static class Launcher
    {
        public static Task<bool> LaunchUriAsync(Uri uri)
        {
            Console.WriteLine("launcher: " + uri);
            return Task.FromResult(true);
        }
    }
}
