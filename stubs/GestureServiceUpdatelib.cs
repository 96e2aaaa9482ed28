// Stand-in for GestureServiceUpdatelib, the phone's native component that installs the gesture service and
// its plugins and restarts the phone. The installed files are kept in GestureService/ under the working
// directory; their versions go to the phone's registry (CRegConfig) as the installed service reports them.
using System;
using System.IO;
using System.Linq;
using System.Text;
using LumiaGestureSettings_WinPRTComponent;

namespace GestureServiceUpdatelib
{
    public sealed class ServiceUpdateComponent : IDisposable
    {
        private const string RootDir = "GestureService";
        private const string ConfigKey = @"Software\OEM\NOKIA\GestureService\Config";
        private const int HeaderSize = 210;
        private const string Service = "Service.enc";
        private const string Plugin = "Plugin.enc";
        private const string BetaPlugin = "BetaPlugin.enc";

        /// <summary>
        /// A package's header starts with its version as ASCII text ended by a NUL byte.
        /// </summary>
        public string GetVersionFromResourceByteArray(byte[] header)
        {
            int end = Array.IndexOf(header, (byte)0, 0, Math.Min(header.Length, HeaderSize));
            return end > 0 ? Encoding.ASCII.GetString(header, 0, end) : null;
        }

        public void MakeRootDir()
        {
            Directory.CreateDirectory(RootDir);
        }

        public bool ForceUpdateTheService(string path)
        {
            return Install(path, Service, "ServiceVersion");
        }

        public bool ForceUpdatePlugin(string path)
        {
            return Install(path, Plugin, "PluginVersion");
        }

        public bool UpdateBetaPlugin(string path, bool enable)
        {
            if (enable)
            {
                return Install(path, BetaPlugin, null);
            }

            // The normal plugin runs again
            string installed = Path.Combine(RootDir, BetaPlugin);
            if (!File.Exists(installed))
            {
                return false;
            }
            File.Delete(installed);
            return true;
        }

        public void NotifyAboutUpdate(string path)
        {
            Console.WriteLine("service: a newer plugin waits at " + path);
        }

        public void CleanUpUnusedPluginFiles()
        {
            if (!Directory.Exists(RootDir))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(RootDir).Where(f => !new[] { Service, Plugin, BetaPlugin }.Contains(Path.GetFileName(f))))
            {
                File.Delete(file);
            }
        }

        public bool RebootDevice()
        {
            Console.WriteLine("phone: restarting");
            return true;
        }

        public void Dispose()
        {
        }

        private bool Install(string path, string file, string versionName)
        {
            if (!File.Exists(path))
            {
                return false;
            }

            byte[] package = File.ReadAllBytes(path);
            string version = package.Length < HeaderSize ? null : GetVersionFromResourceByteArray(package);
            if (version == null)
            {
                return false;
            }

            MakeRootDir();
            File.Copy(path, Path.Combine(RootDir, file), true);
            return versionName == null || CRegConfig.SetStringProperty(ConfigKey, versionName, version);
        }
    }
}
