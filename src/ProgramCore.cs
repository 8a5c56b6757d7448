/*
 * Holds one shared controller for an installer window: Start detects an attached debugger and
 * creates the updater, then StartForm (called once the form is shown) enables the OK button,
 * titles the window and runs the install on the UI thread. Log and HandleException write to the
 * form's text box, so they need StartForm to have set frm first.
 */
using System;
using System.IO;
using System.Windows.Forms;

using WelviNex.Services;

namespace WelviNex
{
    public class ProgramCore
    {
        private static readonly ProgramCore instance = new ProgramCore();
        public bool isDebugMode = false;

        public frmFastControl frm;

        public UpdaterService updater;

        private ProgramCore() { }

        public static ProgramCore Instance
        {
            get
            {
                return instance;
            }
        }

        public void Start()
        {
            isDebugMode = System.Diagnostics.Debugger.IsAttached;
            updater = new UpdaterService();
        }

        public void StartForm(frmFastControl frm)
        {
            this.frm = frm;
            this.frm.btnPrimary.Enabled = true;
            this.frm.btnPrimary.Focus();
            this.frm.Text = UpdaterService.ZenvovexPrinterInstallerName + " " + GetApplicationExeDateStamp();
            // Lets the form finish painting before Install, which blocks the UI thread until every
            // step has run.
            Application.DoEvents();
            updater.Install();
        }

        public void Log(string message, bool isError = false, bool isFinished = false)
        {
            // Invoke makes the append run on the thread that owns the text box.
            frm.txtLog.Invoke(new MethodInvoker(delegate
            {
                frm.txtLog.AppendText(message + Environment.NewLine);
            }));
            if (isError) frm.txtLog.BackColor = System.Drawing.Color.DarkOrange;
            if (isFinished) frm.txtLog.BackColor = System.Drawing.Color.LightGreen;
        }

        public void HandleException(Exception ex)
        {
            Log("Chyba" + Environment.NewLine + ex.ToString());
            // With a debugger attached the exception is rethrown, so callers that return false on
            // failure will not do so.
            if (isDebugMode) throw ex;
        }

        public void Exit()
        {
            Application.Exit();
        }

        public static string GetApplicationExeDateStamp()
        {
            FileInfo exeInfo = new FileInfo(Application.ExecutablePath);
            DateTime now = DateTime.Now;
            // Adds the current local UTC offset to the UTC write time. For example, a write at
            // 10:15 UTC with an offset of +2:00 gives "…-12:15".
            TimeSpan utcOffset = now - now.ToUniversalTime();
            return (exeInfo.LastWriteTimeUtc + utcOffset).ToString("yyyy.MM.dd-HH:mm");
        }
    }
}
