/*
 * Unit tests that call UpdaterService and ProgramCore directly. One test switches the process's
 * current directory to check how config.txt chooses the package URL. The other gives the singleton
 * a live form and checks the logged text, the text box colours and how exceptions are logged.
 */
using System;
using System.Drawing;
using System.IO;
using WelviNex.Services;
using Xunit;

namespace WelviNex.Tests
{
    public class ProgramCoreTests
    {
        [Fact]
        public void UpdatePackageUrlComesFromAValidConfigElseTheBuiltInOne()
        {
            string folder = Environment.CurrentDirectory;
            // config.txt is read from the current directory, so an empty new temporary folder
            // starts the test with no config. The finally block restores the directory because it
            // is shared by the whole process.
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                Assert.Equal(UpdaterService.UpdatePackageUrl, UpdaterService.GetUpdatePackageUrl());
                // Whitespace around the URL, including the trailing newline, is trimmed away.
                File.WriteAllText("config.txt", "  http://127.0.0.1:8000/ZenvovexPrinter.zip\n");
                Assert.Equal("http://127.0.0.1:8000/ZenvovexPrinter.zip", UpdaterService.GetUpdatePackageUrl());
                // A line that is not a URL falls back to the built-in address.
                File.WriteAllText("config.txt", "not an url");
                Assert.Equal(UpdaterService.UpdatePackageUrl, UpdaterService.GetUpdatePackageUrl());
            }
            finally
            {
                Environment.CurrentDirectory = folder;
            }
        }

        [Fact]
        public void LogColoursErrorsAndTheFinishAndHandleExceptionLogsWithoutRethrowing()
        {
            using (frmFastControl frm = new frmFastControl())
            {
                // Reading Handle forces the form's window to be created before anything is logged
                // to it.
                Assert.NotEqual(IntPtr.Zero, frm.Handle);
                ProgramCore core = ProgramCore.Instance;
                core.Start();
                // Log writes to this form, which is assigned after Start.
                core.frm = frm;

                core.Log("Stahování nejnovější verze");
                Assert.Equal("Stahování nejnovější verze" + Environment.NewLine, frm.txtLog.Text);
                // The second argument marks an error line and turns the box DarkOrange. The third
                // argument, used next, marks the finish and turns it LightGreen.
                core.Log("Nepodařilo se stáhnout zip s nejnovější verzí.", true);
                Assert.Equal(Color.DarkOrange, frm.txtLog.BackColor);
                core.Log("Hotovo.", false, true);
                Assert.Equal(Color.LightGreen, frm.txtLog.BackColor);

                InvalidOperationException ex = new InvalidOperationException("selhalo");
                // HandleException returns without throwing. It logs "Chyba" and then the exception
                // text, which starts with its type name and message.
                core.HandleException(ex);
                Assert.Contains("Chyba" + Environment.NewLine + "System.InvalidOperationException: selhalo", frm.txtLog.Text);
            }
        }
    }
}
