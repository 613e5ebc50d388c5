/*
 * Enables visual styles and default text rendering, then runs MainForm as the main window until it
 * closes.
 */
using System;
using System.Windows.Forms;

namespace BTPairingTool
{
    /// <summary> 
    /// 응용 프로그램의 주 진입점입니다.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
