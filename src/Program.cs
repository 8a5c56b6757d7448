/*
 * Starts the ProgramCore singleton, then runs frmFastControl's message loop until the window
 * closes.
 */
using System;
using System.Windows.Forms;

namespace WelviNex
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            ProgramCore.Instance.Start();
            Application.Run(new frmFastControl());
        }
    }
}
