/*
 * Installs and updates a gesture service and its plugin from package files embedded as application
 * resources. It compares the versions read from the resource headers with the versions recorded in
 * the registry. CheckAndUpdate is the entry point: it cleans up old plugin files and ensures the
 * config key exists. It then force-updates the service when the bundled one is newer, and finally
 * either installs the beta plugin or updates or announces the normal plugin. Every install path
 * copies its resource to one shared temp file and passes that path to the ServiceUpdateComponent,
 * so these steps must run one at a time. A reboot flag is reset at the start of each
 * CheckAndUpdate and records whether an update step needs a restart.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using System.IO;
using GestureServiceUpdatelib;

namespace LumiaGestureSettingsBeta
{
    class UpdateChecker : IDisposable
    {
        const string REG_PLUGIN_VERSION = @"PluginVersion";
        const string REG_SERVICE_VERSION = @"ServiceVersion";
        const string REG_ENABLED_KEY = @"Enabled";
        const string REG_CONFIG_PATH = @"Software\OEM\NOKIA\GestureService\Config";
        const string REG_SERVICE_PATH = @"Software\OEM\NOKIA\GestureService";
        const string OEM_TEMP_FILE = @"c:\data\shareddata\oem\public\GestureService\tempplugin.enc";

        /// <summary>
        /// Version strings parsed from the bundled resource headers; null until read, or when the
        /// read fails.
        /// </summary>
        string m_resourceServicePluginVersion;
        string m_resourceServiceVersion;
        /// <summary>
        /// Created in the constructor and released by Dispose(true); every update operation goes
        /// through it.
        /// </summary>
        ServiceUpdateComponent m_updater;
        /// <summary>
        /// Set after a service update attempt or a successful forced plugin update, and read
        /// through IsRebootNeeded.
        /// </summary>
        bool m_rebootNeeded;

        public UpdateChecker()
        {
            m_rebootNeeded = false;
            m_resourceServicePluginVersion = null;
            m_resourceServiceVersion = null;
            m_updater = new ServiceUpdateComponent();
        }

        /// <summary>
        /// The class has no finalizer and calls this only with true, so the updater is the only
        /// thing released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                //Free any other managed objects here.
                m_updater.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public bool IsRebootNeeded()
        {
            return m_rebootNeeded;
        }

        /// <summary>
        /// Disabling passes an empty path and false, so no file is written. Enabling copies the
        /// beta resource to the temp file first. Returns false if the resource is missing or the
        /// update fails. The reboot flag is never changed here.
        /// </summary>
        public bool EnableBetaPlugin(bool enabled)
        {
            Logger.Info("UpdateChecker.EnableBetaPlugin() Start beta plugin update...");

            var success = false;
            if (!enabled)
            {
                success = m_updater.UpdateBetaPlugin("", false);
                if (success)
                {
                    Logger.Info("UpdateChecker.EnableBetaPlugin() Update complete: Switched to use normal plugin.");
                } else
                {
                    Logger.Info("UpdateChecker.EnableBetaPlugin() Update failed");
                }
            } else
            {
                // GetResourceStream returns null when the resource is not packaged, which the else
                // branch reports.
                StreamResourceInfo resourceStream = Application.GetResourceStream(GetBetaPluginResourceUri());
                m_updater.MakeRootDir();
                if (resourceStream != null)
                {
                    Stream fileStream = new FileStream(OEM_TEMP_FILE, FileMode.Create, FileAccess.Write);
                    resourceStream.Stream.CopyTo(fileStream);

                    // Closing the stream flushes the copied bytes before the updater opens the
                    // file by its path.
                    fileStream.Dispose();

                    success = m_updater.UpdateBetaPlugin(OEM_TEMP_FILE, true);
                    if (success)
                    {
                        Logger.Info("UpdateChecker.EnableBetaPlugin() Update complete: Switched to use beta plugin.");
                    } else
                    {
                        Logger.Info("UpdateChecker.EnableBetaPlugin() Update failed");
                    }
                } else
                {
                    Logger.Info("UpdateChecker.EnableBetaPlugin() BetaPluginResourceUri not found");
                }
            }
            return success;
        }

        /// <summary>
        /// Example: with isBeta false and a bundled service newer than the registry entry, the
        /// service is forced and the reboot flag is set. If that update succeeded, the plugin is
        /// also forced and that result is returned.
        /// </summary>
        public bool CheckAndUpdate(bool isBeta)
        {
            // Based on beta or not beta we go either force or normal update path
            m_rebootNeeded = false;

            // attempt to remove unused plugin versions
            m_updater.CleanUpUnusedPluginFiles();

            //Create config/plugin registry key
            App.Native.CreateRegistryKey(REG_CONFIG_PATH);
            bool serviceUpdated = false;
            if (IsServiceVersionUpdateNeeded())
            {
                serviceUpdated = ForceUpdateService();
                // Set even when ForceUpdateService returned false, so any attempted service update
                // asks for a reboot.
                m_rebootNeeded = true;
            }
            if (isBeta)
            {
                // The beta update's result is discarded; the return value reflects only the
                // service update.
                EnableBetaPlugin(true);
                return serviceUpdated;
            }
            else
            {
                if (serviceUpdated)
                {
                    // if service update succeeded, we always update normal plugin
                    return ForceUpdatePlugin();
                } else
                {
                    // Without a service update, the normal plugin is only announced, and only when
                    // the bundled version is newer.
                    return CheckAndNotifyAboutNewPluginVersion();
                }
            }
        }

        /// <summary>
        /// Copies the bundled normal plugin to the temp file and installs it without a version
        /// check. Any exception, including the one a missing resource causes on the null stream,
        /// yields false.
        /// </summary>
        bool ForceUpdatePlugin()
        {
            bool ret = false;
            try
            {
                StreamResourceInfo resourceStream = Application.GetResourceStream(GetServicePluginResourceUri());
                m_updater.MakeRootDir();
                Stream fileStream = new FileStream(OEM_TEMP_FILE, FileMode.Create, FileAccess.Write);
                resourceStream.Stream.CopyTo(fileStream);
                fileStream.Dispose();

                // This will update the service plugin atomatically, then try to send notification to the Service. In case that fails, user is asked for
                // a reboot.
                ret = m_updater.ForceUpdatePlugin(OEM_TEMP_FILE);
                if (ret)
                {
                    m_rebootNeeded = true;
                }
            } catch (Exception ex)
            {
                ret = false;
            }
            // The updater component will handle also the nofification to Flip2Silence about the possible update on the plugin DLL
            return ret;
        }

        /// <summary>
        /// Uses the same copy step for the service package. It also writes Enabled=1 before
        /// installing, so that value stays set even if the install then fails.
        /// </summary>
        bool ForceUpdateService()
        {
            bool ret = false;
            try
            {
                StreamResourceInfo resourceStream = Application.GetResourceStream(GetServiceResourceUri());
                m_updater.MakeRootDir();
                Stream fileStream = new FileStream(OEM_TEMP_FILE, FileMode.Create, FileAccess.Write);
                resourceStream.Stream.CopyTo(fileStream);
                fileStream.Dispose();

                // Applications ensures user has enabled service
                App.Native.SetRegistryValue(REG_SERVICE_PATH, REG_ENABLED_KEY, 1);

                ret = m_updater.ForceUpdateTheService(OEM_TEMP_FILE);
                if (ret)
                {
                    m_rebootNeeded = true;
                }
            }
            catch (Exception ex)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Returns true only when a newer plugin was found and handed to NotifyAboutUpdate instead
        /// of being force-installed.
        /// </summary>
        bool CheckAndNotifyAboutNewPluginVersion()
        {
            // This gives info for user to update the service plugin
            if (IsPluginVersionUpdateNeeded())
            {
                StreamResourceInfo resourceStream = Application.GetResourceStream(GetServicePluginResourceUri());
                m_updater.MakeRootDir();
                Stream fileStream = new FileStream(OEM_TEMP_FILE, FileMode.Create, FileAccess.Write);
                resourceStream.Stream.CopyTo(fileStream);

                fileStream.Dispose();
                m_updater.NotifyAboutUpdate(OEM_TEMP_FILE);
                return true;
            }
            return false;
        }

        /// <summary>
        /// A missing or blank bundled version means no update, while a missing installed version
        /// means an update is needed. Example: bundled "1.3" against installed "1.2.5" compares 1.3
        /// &gt; 1.2.5 and returns true; equal versions return false.
        /// </summary>
        bool IsPluginVersionUpdateNeeded()
        {
            ReadServicePluginVersionFromResource();

            if (string.IsNullOrWhiteSpace(m_resourceServicePluginVersion)) return false;

            string installed = App.Native.GetRegistryString(REG_CONFIG_PATH, REG_PLUGIN_VERSION);
            if (string.IsNullOrWhiteSpace(installed)) return true;

            Version installedVersion = new Version(installed);
            Version appVersion = new Version(m_resourceServicePluginVersion);
            if (appVersion > installedVersion) return true;

            return false;
        }

        /// <summary>
        /// A version string in the registry counts as the service being present; a blank value or
        /// any read exception counts as absent.
        /// </summary>
        bool IsGestureServiceExists()
        {
            bool ret = false;
            try
            {
                string version = App.Native.GetRegistryString(REG_CONFIG_PATH, REG_SERVICE_VERSION);
                ret = !string.IsNullOrWhiteSpace(version);
            } catch (Exception ex)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Applies the same rules as the plugin check, using the service package and the
        /// ServiceVersion value.
        /// </summary>
        bool IsServiceVersionUpdateNeeded()
        {
            ReadServiceVersionFromResource();

            if (string.IsNullOrWhiteSpace(m_resourceServiceVersion)) return false;

            string installed = App.Native.GetRegistryString(REG_CONFIG_PATH, REG_SERVICE_VERSION);
            if (string.IsNullOrWhiteSpace(installed)) return true;

            Version inst = new Version(installed);
            Version appVersion = new Version(m_resourceServiceVersion);
            if (appVersion > inst) return true;

            return false;
        }

        Uri GetServicePluginResourceUri()
        {
            return new Uri(@"Resources\GestureServicePlugin.enc", UriKind.Relative);
        }

        Uri GetServiceResourceUri()
        {
            return new Uri(@"Resources\Flip2SilenceService.enc", UriKind.Relative);
        }

        Uri GetBetaPluginResourceUri()
        {
            return new Uri(@"Resources\GestureServicePluginBeta.enc", UriKind.Relative);
        }

        void ReadServicePluginVersionFromResource()
        {
            m_resourceServicePluginVersion = ReadVersionInfoFromResource(GetServicePluginResourceUri());
        }

        void ReadServiceVersionFromResource()
        {
            m_resourceServiceVersion = ReadVersionInfoFromResource(GetServiceResourceUri());
        }

        /// <summary>
        /// Reads only the first 210 bytes of the resource and lets the updater extract the version
        /// from them. A missing resource, a shorter read or any exception gives null, which both
        /// callers treat as no update.
        /// </summary>
        string ReadVersionInfoFromResource(Uri uri)
        {
            string ret = null;
            try
            {
                StreamResourceInfo sri = Application.GetResourceStream(uri);
                if (sri == null)
                {
                    return ret;
                }
                var b = new byte[210];
                int nRead = sri.Stream.Read(b, 0, 210);
                if (nRead < 210)
                {
                    return ret;
                }
                ret = m_updater.GetVersionFromResourceByteArray(b);
            }
            catch (Exception ex)
            {
                ret = null;
            }
            return ret;
        }
    }
}
