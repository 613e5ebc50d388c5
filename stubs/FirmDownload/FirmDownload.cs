/*
 * Stand-in for the firmware downloader that the editor's Mode menu (Robot) starts after its ISP
 * prompt; the real program is not in this code base. It only shows a window that says so.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FirmDownload
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Form form = new Form();
            form.Text = "FirmDownload (stand-in)";
            form.ClientSize = new Size(360, 90);
            Label label = new Label();
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.Text = "Stand-in for the firmware downloader,\nwhich is not in this code base.";
            form.Controls.Add(label);
            Application.Run(form);
        }
    }
}
