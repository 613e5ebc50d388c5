/*
 * Lets the user set the wait of a Delay chip in seconds with one decimal, "." as separator, from
 * 0.0 to 25.5 (the byte code stores the value times ten in one byte). OK and Return check the
 * range, write the value back as "0.0" text, register this dialog on MainFrame.mChip, run
 * FunctionDlgRenew and close. Escape closes without any of those steps. Callers read and set the
 * value through TxtDelay.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using NewRogic;

namespace ChipsDialogue
{
	public class Dlg_SetDelay : ChipSettingsForm
	{
		private TextBox txt_delay = new TextBox();

		public TextBox TxtDelay
		{
			get { return txt_delay; }
		}

		/// <summary>
		/// STR_DELAY_OUT_RANGE here; Dlg_SetRandom names its own.
		/// </summary>
		private string mRangeMessage;

		public Dlg_SetDelay() : this("Delay_DlgBG.png", "STR_DELAY_OUT_RANGE")
		{
		}

		/// <summary>
		/// Dlg_SetRandom takes the same seconds on its own background, with its own range message.
		/// </summary>
		protected Dlg_SetDelay(string background, string rangeMessage)
		{
			mRangeMessage = rangeMessage;
			InitializeComponent();
			StartPosition = FormStartPosition.CenterParent;

			SetBounds(0, 0, 240, 191);
			BackgroundImage = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + background);
			pic_OK.SetBounds(11, 132, 102, 39);
			pic_Cancel.SetBounds(130, 132, 102, 39);

			// Four characters hold the largest value, "25.5".
			txt_delay.Text = "1.0";
			txt_delay.MaxLength = 4;
			txt_delay.TextAlign = HorizontalAlignment.Right;
			txt_delay.SetBounds(137, 70, 69, 20);
			txt_delay.KeyPress += new KeyPressEventHandler(txt_delay_KeyPress);
			Controls.Add(txt_delay);
		}

		private void txt_delay_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Only digits, the decimal point and Backspace reach the box.
			if (!char.IsDigit(e.KeyChar) && e.KeyChar != '.' && e.KeyChar != Convert.ToChar(Keys.Back))
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Checks 0.0 to 25.5 and rewrites the text with one decimal; a wrong value is reset to
		/// 0.0 with the range message and the dialog stays open.
		/// </summary>
		protected override bool ValueCheck()
		{
			NumberFormatInfo nfi = new CultureInfo("en-US", false).NumberFormat;
			double value;

			if (!double.TryParse(txt_delay.Text, NumberStyles.AllowDecimalPoint, nfi, out value) || value > 25.5 || value < 0.0)
			{
				txt_delay.Text = "0.0";
				MessageBox.Show(MainFrame.mResource.GetString(mRangeMessage), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return false;
			}
			txt_delay.Text = value.ToString("F1", nfi);
			return true;
		}

		public override object Clone()
		{
			// A new dialog with the default value; ElementOrder of the chip copies the text.
			return new Dlg_SetDelay();
		}

		private void InitializeComponent()
		{
			this.AutoScaleMode = AutoScaleMode.None;
			this.Text = "Dlg_SetDelay";
		}
	}
}
