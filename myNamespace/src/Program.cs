/*
 * Runs FormMain on an STA thread, which the WebBrowser control needs, until that form closes.
 */
using System;
using System.Windows.Forms;

namespace myNamespace
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormMain());
        }
    }
}
