/*
 * The window the setting menu opens for its User entry. It is a plain modal window with one OK
 * button; Return and Escape close it as well. Nothing reads a result back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ChipsDialogue
{
	public class MsgDlg_User : Form
	{
		private Button btn_OK = new Button();

		public MsgDlg_User()
		{
			InitializeComponent();

			btn_OK.Text = "OK";
			btn_OK.DialogResult = DialogResult.OK;
			btn_OK.SetBounds(110, 110, 80, 26);
			Controls.Add(btn_OK);

			// Return presses OK and Escape closes the window.
			AcceptButton = btn_OK;
			CancelButton = btn_OK;
		}

		private void InitializeComponent()
		{
			this.AutoScaleMode = AutoScaleMode.None;
			this.ClientSize = new Size(300, 150);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Name = "MsgDlg_User";
			this.Text = "User";
		}
	}
}
