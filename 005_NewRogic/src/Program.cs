/*
 * Enables visual styles and default text rendering, then runs MainFrame as the main window until it
 * closes; a .rpj file given on the command line is opened through MainFrame(String FilePath).
 */
using System;
using System.Windows.Forms;

namespace NewRogic
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(args.Length > 0 ? new MainFrame(args[0]) : new MainFrame());
        }
    }
}
