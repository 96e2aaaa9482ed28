/*
 * Gives each test an isolated phone. A temporary directory serves as the example's working
 * directory, is optionally seeded with phone.reg text behind the .reg header, and is deleted on
 * Dispose. Run starts Example.dll from the test's build output with dotnet exec and writes all
 * commands to standard input at once. It then captures standard output and error into Out and Err.
 * Reg and Installed read back what the run left behind.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using LumiaGestureSettingsBeta;

namespace Tests
{
    /// <summary>
    /// A phone for one run of the example: a fresh working directory, with phone.reg prepared where given.
    /// </summary>
    internal sealed class Phone : IDisposable
    {
        private const string Header = "Windows Registry Editor Version 5.00\n\n";
        public const string ServiceUpToDate = "[Software\\OEM\\NOKIA\\GestureService\\Config]\n\"ServiceVersion\"=\"2.1.0.0\"\n";
        public const string AlsAvailable = "[Software\\OEM\\NOKIA\\GestureService\\FeaturesAvailable]\n\"ALSAvailable\"=dword:00000001\n";

        private readonly string directory = Directory.CreateTempSubdirectory("phone").FullName;

        /// <summary>
        /// A null registry leaves phone.reg absent, so the run starts from an empty registry.
        /// </summary>
        public Phone(string registry = null)
        {
            if (registry != null)
            {
                File.WriteAllText(RegPath, Header + registry);
            }
        }

        public string RegPath
        {
            get { return Path.Combine(directory, "phone.reg"); }
        }

        public string Reg
        {
            // File.ReadAllText throws FileNotFoundException when phone.reg was neither seeded nor
            // written during the run.
            get { return File.ReadAllText(RegPath); }
        }

        public string Out { get; private set; }
        public string Err { get; private set; }

        public bool Installed(string file)
        {
            return File.Exists(Path.Combine(directory, "GestureService", file));
        }

        /// <summary>
        /// Starts the app as the phone does and types the commands, one a line.
        /// </summary>
        public Phone Run(string commands, string osVersion = null)
        {
            var start = new ProcessStartInfo("dotnet", "exec \"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\"")
            {
                WorkingDirectory = directory,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            if (osVersion != null)
            {
                start.Environment["PHONE_OS_VERSION"] = osVersion;
            }

            using (Process process = Process.Start(start))
            {
                process.StandardInput.Write(commands);
                // Closing input makes Console.ReadLine in Program return null after the last
                // command, which ends its loop and starts the closing back presses.
                process.StandardInput.Close();
                // Standard error is drained asynchronously while standard output is read to the
                // end, so a full error pipe cannot stall the child process.
                var error = process.StandardError.ReadToEndAsync();
                // Dropping \r lets the expectations use \n on every platform.
                Out = process.StandardOutput.ReadToEnd().Replace("\r", "");
                Err = error.Result;
                process.WaitForExit();
            }
            return this;
        }

        /// <summary>
        /// The ProductID of the manifest the app carries.
        /// </summary>
        public static Guid ProductId()
        {
            // Reads the manifest embedded in the App assembly under the resource name
            // WMAppManifest.xml. Single throws unless exactly one App element exists.
            var manifest = XDocument.Load(typeof(App).Assembly.GetManifestResourceStream("WMAppManifest.xml"));
            return Guid.Parse(manifest.Descendants("App").Single().Attribute("ProductID").Value);
        }

        public void Dispose()
        {
            // The recursive delete also removes phone.reg and the GestureService folder the run
            // created.
            Directory.Delete(directory, true);
        }
    }
}
