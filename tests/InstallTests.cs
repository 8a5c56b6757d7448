/*
 * End-to-end tests that launch the installer in a fresh temporary working folder and read its log
 * by clicking the copy button and reading the clipboard. They then press OK and check the exit
 * code, the files under the install path inside that folder, Mono's stored autorun values and the
 * trace file that the installed program leaves. Each test deletes or rewrites the same values.xml
 * in the user's home folder, so the assembly attribute makes the tests run one after another.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WelviNex.Tests
{
    // Runs the program as the README starts it, in a fresh working folder, and drives its window with xdotool and xclip.
    public class InstallTests
    {
        /// <summary>
        /// The tests combine this path with the working folder, so they look for installed files
        /// inside that temporary folder.
        /// </summary>
        const string InstallFolder = @"C:\Program Files (x86)\ZenvovexPrinter\";
        /// <summary>
        /// Four levels up from the test assembly's folder; the tests expect stubs/start.sh and
        /// stubs/bin/ZenvovexPrinter.exe under it.
        /// </summary>
        static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        /// <summary>
        /// Mono's file-based registry keeps the current user's Run key values here, so the tests
        /// read and reset autorun entries through this file.
        /// </summary>
        static readonly string RunValues = Environment.GetEnvironmentVariable("HOME") + "/.mono/registry/CurrentUser/software/microsoft/windows/currentversion/run/values.xml";
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own unique folder
        /// name.
        /// </summary>
        readonly string work = Path.Combine(Path.GetTempPath(), "welvinex-" + Guid.NewGuid().ToString("N"));

        static Process Start(string work)
        {
            // Both paths are quoted so that spaces survive bash's argument splitting, and the
            // script gets the working folder as its argument.
            return Process.Start(new ProcessStartInfo("bash", "\"" + Root + "/stubs/start.sh\" \"" + work + "\"") { UseShellExecute = false });
        }

        static string Run(string file, string arguments)
        {
            Process p = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            // Standard output is read to the end before WaitForExit, so a full pipe cannot stall
            // the child process while the test waits for it.
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output.Trim();
        }

        // Clicks the centre of a button, given in the designer's 800x450 form, scaled to the window as it is shown.
        static void Click(string window, int x, int y)
        {
            // The third line of the xdotool output reads like "  Geometry: 1000x562", which gives
            // the width "1000" and the height "562".
            string[] size = Run("xdotool", "getwindowgeometry " + window).Split('\n')[2].Split(':')[1].Trim().Split('x');
            // The multiplication comes before the integer division. For example, x = 513 in a
            // 1000-pixel-wide window gives 513 * 1000 / 800 = 641.
            Run("xdotool", "mousemove --window " + window + " " + x * int.Parse(size[0]) / 800 + " " + y * int.Parse(size[1]) / 450 + " click 1");
        }

        // Waits for the window to be shown (its title gets the exe's date stamp), then, from the next round on, clicks
        // "Výpis do schránky" until the clipboard holds the log up to its last line, then clicks OK.
        static string CopyLogAndPressOk(Process installer, string lastLine = "Hotovo.")
        {
            string window = "", log = "";
            // The loop runs at most 120 rounds of 500 ms, about a minute. It stops early once the
            // copied log ends with the expected line or the installer exits.
            for (int i = 0; i < 120 && !log.EndsWith(lastLine) && !installer.HasExited; i++)
            {
                Thread.Sleep(500);
                // The round that finds the window only records it. Clicking starts in the next
                // round, and an empty search result keeps the search going.
                if (window.Length == 0)
                {
                    window = Run("xdotool", "search --onlyvisible --name \"ZenvovexPrinter Install [0-9]\"");
                    continue;
                }
                Click(window, 513, 408);
                log = Run("xclip", "-o -selection clipboard");
            }
            // OK is clicked even when the loop ended by timeout. The assertions then demand an
            // exit within 10 seconds with code 0.
            Click(window, 698, 407);
            Assert.True(installer.WaitForExit(10000));
            Assert.Equal(0, installer.ExitCode);
            return log;
        }

        [Fact]
        public void InstallsStartsAndThenUpdatesZenvovexPrinter()
        {
            Directory.CreateDirectory(work);
            // A copy of sleep named ZenvovexPrinter acts as an already running instance. The later
            // HasExited assertion requires the installer to stop it.
            File.Copy("/bin/sleep", Path.Combine(work, "ZenvovexPrinter"));
            Process running = Process.Start(Path.Combine(work, "ZenvovexPrinter"), "600");
            // Removing the stored values lets the later Contains check prove that the installer
            // wrote the autorun entry itself.
            File.Delete(RunValues);

            string log = CopyLogAndPressOk(Start(work));

            // The log must have exactly these five lines, split on '\n' as the clipboard holds
            // them.
            Assert.Equal(new[] { "Instalace ZenvovexPrinter", "Stahování nejnovější verze", "Rozbalování a spouštění",
                "Nastavení automatického spuštění po startu Windows", "Hotovo." }, log.Split('\n'));
            Assert.True(running.HasExited);
            string installed = Path.Combine(work, InstallFolder, "ZenvovexPrinter.exe");
            Assert.Equal(File.ReadAllBytes(Root + "/stubs/bin/ZenvovexPrinter.exe"), File.ReadAllBytes(installed));
            Assert.True(File.Exists(Path.Combine(work, InstallFolder + "WelviNex.exe")));
            Assert.Contains(">" + InstallFolder + "ZenvovexPrinter.exe</value>", File.ReadAllText(RunValues));
            Assert.True(File.Exists(Path.Combine(work, "ZenvovexPrinter.ran")));

            // The update: a changed zip unpacks over the install, and the autorun value that is there stays.
            File.WriteAllText(installed, "old version");
            // A value that is already set to "kept" must survive the second run. This shows that
            // the installer leaves an existing autorun entry alone.
            File.WriteAllText(RunValues, "<values><value name=\"ZenvovexPrinter\" type=\"string\">kept</value></values>");
            // Adds docs/readme.txt with the content "2" to update.zip in the working folder, so
            // the second run has a changed package to unpack.
            using (ZipArchive zip = ZipFile.Open(Path.Combine(work, "update.zip"), ZipArchiveMode.Update))
            using (StreamWriter entry = new StreamWriter(zip.CreateEntry("docs/readme.txt").Open()))
                entry.Write("2");
            // Deleting the trace file lets the later Exists check prove that the second run
            // started the program again.
            File.Delete(Path.Combine(work, "ZenvovexPrinter.ran"));

            Assert.EndsWith("Hotovo.", CopyLogAndPressOk(Start(work)));

            Assert.Equal(File.ReadAllBytes(Root + "/stubs/bin/ZenvovexPrinter.exe"), File.ReadAllBytes(installed));
            Assert.Equal("2", File.ReadAllText(Path.Combine(work, InstallFolder, "docs/readme.txt")));
            Assert.Contains(">kept</value>", File.ReadAllText(RunValues));
            Assert.True(File.Exists(Path.Combine(work, "ZenvovexPrinter.ran")));
            // Leaves no autorun values behind for the next test.
            File.Delete(RunValues);
        }

        [Fact]
        public void FailedDownloadIsLoggedAndStopsTheInstallBeforeUnpacking()
        {
            Directory.CreateDirectory(work);
            File.WriteAllText(Path.Combine(work, "config.txt"), "file://" + work + "/missing.zip");
            File.Delete(RunValues);

            string log = CopyLogAndPressOk(Start(work), "Nepodařilo se stáhnout zip s nejnovější verzí.");

            // A failure logs "Chyba" followed by the exception text, which here starts with the
            // WebException type name.
            Assert.StartsWith("Instalace ZenvovexPrinter\nStahování nejnovější verze\nChyba\nSystem.Net.WebException", log);
            Assert.EndsWith("\nNepodařilo se stáhnout zip s nejnovější verzí.", log);
            Assert.False(File.Exists(Path.Combine(work, InstallFolder, "ZenvovexPrinter.exe")));
            // The install stops before the autorun step, so no values file is created.
            Assert.False(File.Exists(RunValues));
        }
    }
}
