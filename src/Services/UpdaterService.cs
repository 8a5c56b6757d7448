/*
 * Installs or updates an application in a fixed folder. Install runs these steps in order: check
 * .NET (log only), create the folders and copy this installer there, download the zip into the
 * temp folder, kill running instances, unpack into the base folder, register autorun, then start
 * the exe. A failed step logs in error colour and ends Install. Logging and exception handling go
 * through the ProgramCore singleton.
 */
using System; 
using System.Net;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using System.Globalization;

namespace WelviNex.Services
{
    public class UpdaterService
    {
        public const string UpdatePackageUrl = "https://downloads.example/printer/ZenvovexPrinter.zip";
        private const string ConfigFilePath = "config.txt";

        public const string ZenvovexPrinterBaseFolder = @"C:\Program Files (x86)\ZenvovexPrinter\";
        public const string ZenvovexPrinterUpdateTempFolder = @"C:\Program Files (x86)\ZenvovexPrinter\temp\";

        public const string ZenvovexPrinterInstallerName = "ZenvovexPrinter Install";
        public const string ZenvovexPrinterInstallerExeName = "WelviNex";
        public const string ZenvovexPrinterExeName = "ZenvovexPrinter";
        /// <summary>
        /// These full paths repeat the folder and name constants above and must be kept in step
        /// with them.
        /// </summary>
        public string ZenvovexPrinterInstallerExeFullPath = @"C:\Program Files (x86)\ZenvovexPrinter\WelviNex.exe";
        public string ZenvovexPrinterExeFullPath = @"C:\Program Files (x86)\ZenvovexPrinter\ZenvovexPrinter.exe";

        public string ZenvovexPrinterUpdateZipFullPath = @"C:\Program Files (x86)\ZenvovexPrinter\temp\update.zip";
        
        public void Install()
        {
            ProgramCore.Instance.Log("Instalace ZenvovexPrinter");
            // A failed .NET check only adds a log line; the install still goes ahead.
            if (!CheckDotNetVersion())
            {
                ProgramCore.Instance.Log("V systému nebyla detekována verze .NET 4.8 potřebná pro běh aplikace");
            }

            if (!InstallPrecheck())
            {
                ProgramCore.Instance.Log("Nepodařilo se vytvořit složky pro ZenvovexPrinter C:\\Program Files (x86)\\ZenvovexPrinter\\", true);
                return;
            }

            ProgramCore.Instance.Log("Stahování nejnovější verze");
            if (!DownloadInstallPackage())
            {
                ProgramCore.Instance.Log("Nepodařilo se stáhnout zip s nejnovější verzí.", true);
                return;
            }

            ProgramCore.Instance.Log("Rozbalování a spouštění");
            // Killing must come before unpacking, because files of a running exe cannot be
            // overwritten.
            if (!KillZenvovexPrinterProcess())
            {
                ProgramCore.Instance.Log("Nepodařilo se ukončit právě spuštěný ZenvovexPrinter", true);
                return;
            }

            if (!UnpackInstallPackage())
            {
                ProgramCore.Instance.Log("Nepodařilo se rozbalit zip s novou verzí", true);
                return;
            }

            ProgramCore.Instance.Log("Nastavení automatického spuštění po startu Windows");
            // The result is ignored, so an autorun failure does not stop the launch.
            RegisterAutoRun();

            RunZenvovexPrinterProcess();

            ProgramCore.Instance.Log("Hotovo.", false, true);
        }

        /// <summary>
        /// config.txt is resolved against the current working directory. Its trimmed text is used
        /// only if it is a well-formed absolute URI. A missing file, an invalid URL or a read error
        /// all fall back to UpdatePackageUrl.
        /// </summary>
        public static string GetUpdatePackageUrl()
        {
            try
            {
                if (File.Exists(ConfigFilePath))
                {
                    string configUrl = File.ReadAllText(ConfigFilePath).Trim();
                    if (Uri.IsWellFormedUriString(configUrl, UriKind.Absolute))
                    {
                        return configUrl;
                    }
                    Console.WriteLine("Neplatná URL v konfiguračním souboru, používám výchozí hodnotu.");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Chyba při čtení konfigurace: " + ex.Message);
            }
            return UpdatePackageUrl;
        }

        private bool InstallPrecheck()
        {
            // The return values are ignored; success is judged only by the final Directory.Exists
            // check.
            EnsureFolderExists(ZenvovexPrinterBaseFolder);
            EnsureFolderExists(ZenvovexPrinterUpdateTempFolder);
            string currentPath = Assembly.GetEntryAssembly().Location;
            // This copies the running exe into the base folder, overwriting any copy there, unless
            // it already runs from exactly that path.
            if (currentPath != ZenvovexPrinterInstallerExeFullPath)
            {
                File.Copy(currentPath, ZenvovexPrinterInstallerExeFullPath, true);
            }
            return Directory.Exists(ZenvovexPrinterBaseFolder);
        }

        private bool DownloadInstallPackage()
        {
            try
            {
                // An old zip is deleted first, so the final File.Exists check only passes for a
                // file this call downloaded.
                if (File.Exists(ZenvovexPrinterUpdateZipFullPath))
                {
                    File.Delete(ZenvovexPrinterUpdateZipFullPath);
                }
                // This sets the protocol for the whole process, before WebClient opens its
                // connection.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                using (WebClient web_client = new WebClient())
                {
                    string url_zip = GetUpdatePackageUrl();
                    web_client.DownloadFile(url_zip, ZenvovexPrinterUpdateZipFullPath);
                }
            }
            catch (Exception ex)
            {
                ProgramCore.Instance.HandleException(ex);
                return false;
            }
            return File.Exists(ZenvovexPrinterUpdateZipFullPath);
        }

        private bool UnpackInstallPackage()
        {
            // There is nothing to unpack without a downloaded zip, so it returns false.
            if (!File.Exists(ZenvovexPrinterUpdateZipFullPath)) return false;

            try
            {
                Unzip(ZenvovexPrinterUpdateZipFullPath, ZenvovexPrinterBaseFolder);
            }
            catch (Exception ex)
            {
                ProgramCore.Instance.HandleException(ex);
                return false;
            }

            return true;
        }

        private static void Unzip(string sourceFile, string destination)
        {
            using (Internals.Unzip unzipper = new Internals.Unzip(sourceFile))
            {
                unzipper.ExtractToDirectory(destination);
            }
        }

        private bool RegisterAutoRun()
        {
            try
            {
                // OpenSubKey returns null if the key is missing. The NullReferenceException that
                // follows is caught and gives false.
                using (RegistryKey autoRun = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true))
                {
                    // An existing value is kept, even if it points elsewhere; only an absent value
                    // is written.
                    if (autoRun.GetValue(ZenvovexPrinterExeName) == null)
                    {
                        autoRun.SetValue(ZenvovexPrinterExeName, ZenvovexPrinterExeFullPath);
                    }
                }
            }
            catch (Exception ex)
            {
                ProgramCore.Instance.HandleException(ex);
                return false;
            }
            return true;
        }

        private void RunZenvovexPrinterProcess()
        {
            // This call is not wrapped, so a missing exe throws out of Install before "done" is
            // logged.
            Process.Start(ZenvovexPrinterExeFullPath);
        }

        private bool KillZenvovexPrinterProcess()
        {
            try
            {
                // The name is matched without ".exe". With no matches the loop is skipped and the
                // result is true.
                Process[] processes = Process.GetProcessesByName(ZenvovexPrinterExeName);
                foreach (Process p in processes)
                {
                    p.Kill();
                    // Waiting ensures the process has exited, so its files are released before
                    // unpacking.
                    p.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                ProgramCore.Instance.HandleException(ex);
                return false;
            }
            return true;
        }
        private bool EnsureFolderExists(string path)
        {
            if (!Directory.Exists(path))
            {
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch (Exception ex)
                {
                    ProgramCore.Instance.HandleException(ex);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Takes the last subkey name under NDP, drops its first character and parses the rest
        /// invariantly. For example, "v4.0" gives 4.0, and 4.0 ≥ 4 gives true. A name such as
        /// "v2.0.50727" fails to parse, is handled as an exception and gives false.
        /// </summary>
        private bool CheckDotNetVersion()
        {
            try
            {
                using (RegistryKey installed_versions = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP"))
                {
                    string[] version_names = installed_versions.GetSubKeyNames();
                    double latest_dotnet_version = Convert.ToDouble(version_names[version_names.Length - 1].Remove(0, 1), CultureInfo.InvariantCulture);
                    if (latest_dotnet_version >= 4) return true;
                }
            }
            catch (Exception ex)
            {
                ProgramCore.Instance.HandleException(ex);
            }
            return false;
        }
    }
}
