/*
 * Shows the install log; showing the form starts the install, and the buttons close the
 * application or copy the log to the clipboard.
 */
using System;
using System.Windows.Forms;

namespace WelviNex
{
    public partial class frmFastControl : Form
    {
        public frmFastControl()
        {
            InitializeComponent();
        }

        private void btnPrimary_Click(object sender, EventArgs e)
        {
            ProgramCore.Instance.Exit();
        }

        private void btnSecondary_Click(object sender, EventArgs e)
        {
            Clipboard.SetText(txtLog.Text);
        }

        private void frmFastControl_Load(object sender, EventArgs e)
        {

        }

        private void frmFastControl_Shown(object sender, EventArgs e)
        {
            // Shown fires once the window is visible, so the install's log lines appear live.
            ProgramCore.Instance.StartForm(this);
        }
    }
}
