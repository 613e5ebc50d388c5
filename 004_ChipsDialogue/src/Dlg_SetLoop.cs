/*
 * Lets the user set how many times a Loop chip repeats its body, a whole number from 0 to 255
 * (the byte code keeps the count in one byte). OK and Return check the range, register this
 * dialog on MainFrame.mChip, run FunctionDlgRenew and close. Escape closes without any of those
 * steps. Callers read and set the count through TxtLoop.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using NewRogic;

namespace ChipsDialogue
{
	public class Dlg_SetLoop : ChipSettingsForm
	{
		private TextBox txt_loop = new TextBox();

		public TextBox TxtLoop
		{
			get { return txt_loop; }
		}

		public Dlg_SetLoop()
		{
			InitializeComponent();
			StartPosition = FormStartPosition.CenterParent;

			SetBounds(0, 0, 240, 191);
			BackgroundImage = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Loop_DlgBG.png");
			pic_OK.SetBounds(11, 132, 102, 39);
			pic_Cancel.SetBounds(130, 132, 102, 39);

			// Three digits cap the text at 999 before the range check narrows it to 0 to 255.
			txt_loop.Text = "1";
			txt_loop.MaxLength = 3;
			txt_loop.TextAlign = HorizontalAlignment.Right;
			txt_loop.SetBounds(137, 70, 69, 20);
			txt_loop.KeyPress += new KeyPressEventHandler(txt_loop_KeyPress);
			Controls.Add(txt_loop);
		}

		private void txt_loop_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Only digits and Backspace reach the box.
			if (!char.IsDigit(e.KeyChar) && e.KeyChar != Convert.ToChar(Keys.Back))
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Checks 0 to 255; a wrong value is reset to 0 with the range message and the dialog
		/// stays open.
		/// </summary>
		protected override bool ValueCheck()
		{
			int value;

			if (!int.TryParse(txt_loop.Text, out value) || value > 255 || value < 0)
			{
				txt_loop.Text = "0";
				MessageBox.Show(MainFrame.mResource.GetString("STR_LOOP_OUT_RANGE"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return false;
			}
			txt_loop.Text = value.ToString();
			return true;
		}

		public override object Clone()
		{
			// A new dialog with the default count; ElementOrder of the chip copies the text.
			return new Dlg_SetLoop();
		}

		private void InitializeComponent()
		{
			this.AutoScaleMode = AutoScaleMode.None;
			this.Text = "Dlg_SetLoop";
		}
	}
}
