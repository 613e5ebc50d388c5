/*
 * Lets the user build a loop condition: clicking the picture cycles through seven comparison
 * images, and mFlag records which one is shown. A value of 0 means no comparison, with both
 * drop-down lists and the value box disabled. The lists and the value box are exposed through
 * properties so the caller can fill and read them; the second list's first two entries are fixed
 * as a blank and Value. Flag must be set before the form loads so that OnLoad can show the
 * matching picture. OK or Enter checks that an enabled value lies in 0 to 127, then registers the
 * dialog with MainFrame.mChip, calls FunctionDlgRenew and closes.
 */
using NewRogic;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ChipsDialogue
{
	public class Dlg_SetWhile : BaseForm
	{
		public Dlg_SetWhile()
		{
			this.InitializeComponent();
			base.StartPosition = FormStartPosition.CenterParent;
			base.SetBounds(0, 0, 240, 220);
			// The button row, starting at y 167 with a height of 39, ends at 206, inside the
			// 220-pixel form.
			this.pic_OK.SetBounds(14, 167, 102, 39);
			this.pic_Cancel.SetBounds(121, 167, 102, 39);
			base.BackgroundImage = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/While_DlgBG.png");
			// Array positions must match mFlag values 0 to 6, because OnLoad and
			// pic_while_MouseDown map between them directly.
			this.img_while[0] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Comp_UnLimit.png");
			this.img_while[1] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Comp_Equal.png");
			this.img_while[2] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Comp_NotEq.png");
			this.img_while[3] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Comp_RB.png");
			this.img_while[4] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Comp_RBE.png");
			this.img_while[5] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Comp_LB.png");
			this.img_while[6] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Comp_LBE.png");
			this.pic_while.Image = this.img_while[0];
			this.pic_while.SetBounds(95, 65, 50, 50);
			base.Controls.Add(this.pic_while);
			this.pic_while.MouseDown += this.pic_while_MouseDown;
			// Both lists start disabled with the blank entry selected; i * 125 places them at x 26
			// and 151.
			for (int i = 0; i < 2; i++)
			{
				this.com_while[i] = new ComboBox();
				this.com_while[i].DropDownStyle = ComboBoxStyle.DropDownList;
				this.com_while[i].Items.Add("-----");
				base.Controls.Add(this.com_while[i]);
				this.com_while[i].Enabled = false;
				this.com_while[i].SetBounds(26 + i * 125, 81, 60, 20);
				this.com_while[i].SelectedIndex = 0;
				this.com_while[i].KeyPress += this.CommboKeyPress;
			}
			// Index 1 of the second list is Value; com_while1_SelectedIndexChanged treats every
			// later entry as a variable name.
			this.com_while[1].Items.Add("Value");
			this.com_while[0].SelectedIndexChanged += this.com_while0_SelectedIndexChanged;
			this.com_while[1].SelectedIndexChanged += this.com_while1_SelectedIndexChanged;
			this.txt_while.Text = "0";
			// Three characters of digit-only input cap the text at 999 before the range checks
			// narrow it to 0 to 127.
			this.txt_while.MaxLength = 3;
			this.txt_while.TextAlign = HorizontalAlignment.Right;
			this.txt_while.Enabled = false;
			this.txt_while.SetBounds(151, 120, 60, 20);
			this.txt_while.KeyPress += this.txt_while_KeyPress;
			this.txt_while.KeyDown += this.txt_while_KeyDown;
			base.Controls.Add(this.txt_while);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			Image backgroundImage = base.BackgroundImage;
			base.Dispose(disposing);
			if (disposing)
			{
				for (int i = 0; i < this.img_while.Length; i++)
				{
					if (this.img_while[i] != null)
					{
						this.img_while[i].Dispose();
						this.img_while[i] = null;
					}
				}
				if (backgroundImage != null)
				{
					backgroundImage.Dispose();
				}
			}
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			base.AutoScaleMode = AutoScaleMode.None;
			this.Text = "Dlg_SetWhile";
		}

		public int Flag
		{
			get
			{
				return this.mFlag;
			}
			set
			{
				this.mFlag = value;
			}
		}

		/// <summary>
		/// These properties hand out the live array and controls, so changes made through them act
		/// on this dialog directly.
		/// </summary>
		public Image[] ImgWhile
		{
			get
			{
				return this.img_while;
			}
		}

		public ComboBox[] ComWhile
		{
			get
			{
				return this.com_while;
			}
		}

		public TextBox TxtWhile
		{
			get
			{
				return this.txt_while;
			}
		}

		public PictureBox PicWhile
		{
			get
			{
				return this.pic_while;
			}
			set
			{
				this.pic_while = value;
			}
		}

		protected void txt_while_KeyDown(object sender, KeyEventArgs e)
		{
			short value;
			// On Enter the text is parsed as a short; text that cannot be parsed, such as an empty
			// box, or a value like 200 is reset to 0 with a message, and the dialog stays open.
			if (e.KeyCode == Keys.Return && (!short.TryParse(this.txt_while.Text, out value) || value > 127 || value < 0))
			{
				this.txt_while.Text = "0";
				MessageBox.Show(MainFrame.mResource.GetString("STR_WHILE_OUT_RANGE"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		protected override void OnLoad(System.EventArgs e)
		{
			// Flag values outside 0 to 6 leave the picture set in the constructor, which is the
			// no-comparison image.
			switch (this.mFlag)
			{
			case 0:
				this.pic_while.Image = this.img_while[0];
				break;
			case 1:
				this.pic_while.Image = this.img_while[1];
				break;
			case 2:
				this.pic_while.Image = this.img_while[2];
				break;
			case 3:
				this.pic_while.Image = this.img_while[3];
				break;
			case 4:
				this.pic_while.Image = this.img_while[4];
				break;
			case 5:
				this.pic_while.Image = this.img_while[5];
				break;
			case 6:
				this.pic_while.Image = this.img_while[6];
				break;
			}
			base.OnLoad(e);
		}

		private void CommboKeyPress(object sender, KeyPressEventArgs e)
		{
			// Marks every typed character as handled, so typing does not change the list
			// selection.
			e.Handled = true;
		}

		private void txt_while_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Only digits and Backspace reach the box; all other characters are dropped.
			if (!char.IsDigit(e.KeyChar))
			{
				if (e.KeyChar == Convert.ToChar(Keys.Back))
				{
					return;
				}
				e.Handled = true;
			}
		}

		protected void com_while0_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		protected void com_while1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The blank entry disables the value box and Value makes it editable. Any other entry
			// makes the box read-only and fills it with the value of the variable whose mName
			// equals the entry text; if no variable matches, the text is left unchanged.
			if (this.com_while[1].SelectedIndex == 0)
			{
				this.txt_while.Enabled = false;
				return;
			}
			else
			{
				if (this.com_while[1].SelectedIndex == 1)
				{
					this.txt_while.Enabled = true;
					this.txt_while.ReadOnly = false;
					return;
				}
				this.txt_while.Enabled = true;
				this.txt_while.ReadOnly = true;
				int i = 0;
				while (i < MainFrame.mVarArray.Count)
				{
					MainFrame.VarInformation varInformation = (MainFrame.VarInformation)MainFrame.mVarArray[i];
					if (this.com_while[1].Text == varInformation.mName)
					{
						this.txt_while.Text = varInformation.mValue.ToString();
						return;
					}
					else
					{
						i++;
					}
				}
				return;
			}
		}

		protected void pic_while_MouseDown(object sender, MouseEventArgs e)
		{
			// Compares by reference with the loaded images, so the cycle works only while the
			// picture holds one of img_while's instances; the order is 0, 1 to 6, then back to 0.
			if (this.pic_while.Image == this.img_while[0])
			{
				this.pic_while.Image = this.img_while[1];
				this.com_while[0].Enabled = true;
				this.com_while[1].Enabled = true;
				// When the second list is not on Value, the box is enabled but read-only, as it is
				// for a variable.
				if (this.com_while[1].SelectedIndex == 1)
				{
					this.txt_while.Enabled = true;
				}
				else
				{
					this.txt_while.Enabled = true;
					this.txt_while.ReadOnly = true;
				}
				this.mFlag = 1;
				return;
			}
			if (this.pic_while.Image == this.img_while[1])
			{
				this.pic_while.Image = this.img_while[2];
				this.mFlag = 2;
				return;
			}
			if (this.pic_while.Image == this.img_while[2])
			{
				this.pic_while.Image = this.img_while[3];
				this.mFlag = 3;
				return;
			}
			if (this.pic_while.Image == this.img_while[3])
			{
				this.pic_while.Image = this.img_while[4];
				this.mFlag = 4;
				return;
			}
			if (this.pic_while.Image == this.img_while[4])
			{
				this.pic_while.Image = this.img_while[5];
				this.mFlag = 5;
				return;
			}
			if (this.pic_while.Image == this.img_while[5])
			{
				this.pic_while.Image = this.img_while[6];
				this.mFlag = 6;
				return;
			}
			if (this.pic_while.Image == this.img_while[6])
			{
				// Returning to 0 disables both lists and the value box again, undoing what leaving
				// 0 enabled.
				this.pic_while.Image = this.img_while[0];
				this.com_while[0].Enabled = false;
				this.com_while[1].Enabled = false;
				this.txt_while.Enabled = false;
				this.mFlag = 0;
			}
		}

		private void InvalidateValueCheck()
		{
			// Fills an empty value with 0 when Value is chosen; this runs after validation, so it
			// only affects a box that was not checked because it was disabled.
			if (this.com_while[1].SelectedIndex == 1 && this.txt_while.Text.Length == 0)
			{
				this.txt_while.Text = "0";
			}
		}

		protected override void form_keydown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				try
				{
					// The range is checked only while the value box is enabled; text that cannot
					// be parsed lands in the catch and is handled like an out-of-range value, so
					// an empty box becomes 0 with the message.
					if (this.txt_while.Enabled && (int.Parse(this.txt_while.Text) > 127 || int.Parse(this.txt_while.Text) < 0))
					{
						this.txt_while.Text = "0";
						MessageBox.Show(MainFrame.mResource.GetString("STR_WHILE_OUT_RANGE"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						return;
					}
				}
				catch
				{
					this.txt_while.Text = "0";
					MessageBox.Show(MainFrame.mResource.GetString("STR_WHILE_OUT_RANGE"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return;
				}
				// The dialog registers itself on MainFrame.mChip before FunctionDlgRenew receives
				// that chip, then closes.
				base.DialogResult = DialogResult.OK;
				this.InvalidateValueCheck();
				MainFrame.mChip.GetDialog = this;
				this.FunctionDlgRenew(MainFrame.mChip);
				this.Close();
				return;
			}
			else
			{
				if (e.KeyCode == Keys.Escape)
				{
					this.Close();
				}
				return;
			}
		}

		protected override void pic_OK_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Same checks as the Enter path; here DialogResult is set to OK only after the
				// value passes.
				if (this.txt_while.Enabled && (int.Parse(this.txt_while.Text) > 127 || int.Parse(this.txt_while.Text) < 0))
				{
					this.txt_while.Text = "0";
					MessageBox.Show(MainFrame.mResource.GetString("STR_WHILE_OUT_RANGE"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return;
				}
			}
			catch
			{
				this.txt_while.Text = "0";
				MessageBox.Show(MainFrame.mResource.GetString("STR_WHILE_OUT_RANGE"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			base.DialogResult = DialogResult.OK;
			this.InvalidateValueCheck();
			MainFrame.mChip.GetDialog = this;
			this.FunctionDlgRenew(MainFrame.mChip);
			this.Close();
		}

		protected override void pic_Cancel_Click(object sender, System.EventArgs e)
		{
			base.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		public override object Clone()
		{
			// Returns a new dialog in its initial state, with Flag 0 and only the fixed list
			// entries; nothing is copied from this instance.
			return new Dlg_SetWhile();
		}

		private ComboBox[] com_while = new ComboBox[2];

		private TextBox txt_while = new TextBox();

		private PictureBox pic_while = new PictureBox();

		/// <summary>
		/// Seven comparison images indexed by mFlag.
		/// </summary>
		private Image[] img_while = new Image[7];

		/// <summary>
		/// Index of the comparison picture shown, from 0 to 6.
		/// </summary>
		private int mFlag;

		private IContainer components;
	}
}
