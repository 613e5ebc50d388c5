/*
 * Lets the user build the condition of an IfElse chip in one of two forms, chosen with the two
 * marks on the left: an input port test (ChkFlag false, port from ComIfElse[0]) or a comparison
 * (ChkFlag true) of the variable in ComIfElse[1] with ComIfElse[2], which is either "Value" (the
 * constant in TxtIfElse) or another variable. Clicking the comparison picture cycles ImgFlag from
 * 0 to 5 (==, <>, <, <=, >, >=). The first entry of both variable lists means none; the chip adds
 * the variable names after the fixed entries. The .rpj readers set ChkFlag and ImgFlag directly,
 * so OnLoad shows the controls that match them. OK and Return check that a constant lies in -128
 * to 127, register this dialog on MainFrame.mChip, run FunctionDlgRenew and close. Escape closes
 * without any of those steps.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using NewRogic;

namespace ChipsDialogue
{
	public class Dlg_SetIfElse : ChipSettingsForm
	{
		/// <summary>
		/// [0] input port, [1] left variable, [2] right operand ("Value" or a variable).
		/// </summary>
		private ComboBox[] com_ifelse = new ComboBox[3];

		private TextBox txt_ifelse = new TextBox();

		/// <summary>
		/// [0] mark of the port form, [1] mark of the comparison form, [2] comparison picture.
		/// </summary>
		private PictureBox[] pic_ifelse = new PictureBox[3];

		/// <summary>
		/// [0..5] comparison pictures in ImgFlag order, [6] mark on, [7] mark off.
		/// </summary>
		private Image[] img_ifelse = new Image[8];

		/// <summary>
		/// false: input port test, true: comparison.
		/// </summary>
		private bool mChkFlag;

		/// <summary>
		/// Comparison from 0 to 5: equal, not equal, less, less or equal, greater, greater or equal.
		/// </summary>
		private int mImgFlag;

		public bool ChkFlag
		{
			get { return mChkFlag; }
			set { mChkFlag = value; }
		}

		public int ImgFlag
		{
			get { return mImgFlag; }
			set { mImgFlag = value; }
		}

		public ComboBox[] ComIfElse
		{
			get { return com_ifelse; }
		}

		public TextBox TxtIfElse
		{
			get { return txt_ifelse; }
		}

		public PictureBox[] PicIfElse
		{
			get { return pic_ifelse; }
		}

		public Image[] ImgIfElse
		{
			get { return img_ifelse; }
		}

		public Dlg_SetIfElse()
		{
			InitializeComponent();
			StartPosition = FormStartPosition.CenterParent;

			SetBounds(0, 0, 240, 255);
			BackgroundImage = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/IfElse_DlgBG.png");
			pic_OK.SetBounds(14, 203, 102, 39);
			pic_Cancel.SetBounds(124, 203, 102, 39);

			// The same comparison pictures as the While dialog, in ImgFlag order.
			img_ifelse[0] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Comp_Equal.png");
			img_ifelse[1] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Comp_NotEq.png");
			img_ifelse[2] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Comp_RB.png");
			img_ifelse[3] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Comp_RBE.png");
			img_ifelse[4] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Comp_LB.png");
			img_ifelse[5] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Comp_LBE.png");
			img_ifelse[6] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/IfElse_Check_On.png");
			img_ifelse[7] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/IfElse_Check_Off.png");

			for (int i = 0; i < 3; i++)
			{
				pic_ifelse[i] = new PictureBox();
				pic_ifelse[i].SizeMode = PictureBoxSizeMode.StretchImage;
				pic_ifelse[i].MouseDown += new MouseEventHandler(pic_ifelse_MouseDown);
				Controls.Add(pic_ifelse[i]);

				com_ifelse[i] = new ComboBox();
				com_ifelse[i].DropDownStyle = ComboBoxStyle.DropDownList;
				com_ifelse[i].KeyPress += new KeyPressEventHandler(CommboKeyPress);
				Controls.Add(com_ifelse[i]);
			}
			pic_ifelse[0].SetBounds(20, 55, 20, 20);
			pic_ifelse[1].SetBounds(20, 95, 20, 20);
			pic_ifelse[2].SetBounds(95, 115, 50, 50);

			com_ifelse[0].Items.AddRange(new object[] {MainFrame.mResource.GetString("STR_PORT1"),MainFrame.mResource.GetString("STR_PORT2"),MainFrame.mResource.GetString("STR_PORT3"),MainFrame.mResource.GetString("STR_PORT4"),MainFrame.mResource.GetString("STR_PORT5"),MainFrame.mResource.GetString("STR_PORT6"),MainFrame.mResource.GetString("STR_PORT7")});
			com_ifelse[1].Items.Add("-----");
			com_ifelse[2].Items.AddRange(new object[] { "-----", "Value" });
			com_ifelse[0].SetBounds(131, 55, 80, 20);
			com_ifelse[1].SetBounds(26, 130, 60, 20);
			com_ifelse[2].SetBounds(151, 130, 60, 20);
			for (int i = 0; i < 3; i++)
			{
				com_ifelse[i].SelectedIndex = 0;
			}
			com_ifelse[2].SelectedIndexChanged += new EventHandler(com_ifelse2_SelectedIndexChanged);

			// Four characters hold the widest constant, "-128".
			txt_ifelse.Text = "0";
			txt_ifelse.MaxLength = 4;
			txt_ifelse.TextAlign = HorizontalAlignment.Right;
			txt_ifelse.SetBounds(151, 165, 60, 20);
			txt_ifelse.KeyPress += new KeyPressEventHandler(txt_ifelse_KeyPress);
			Controls.Add(txt_ifelse);

			ApplyFlag();
		}

		/// <summary>
		/// Shows the marks, the comparison picture and the enabled controls that match ChkFlag,
		/// ImgFlag and the right operand.
		/// </summary>
		private void ApplyFlag()
		{
			pic_ifelse[0].Image = mChkFlag ? img_ifelse[7] : img_ifelse[6];
			pic_ifelse[1].Image = mChkFlag ? img_ifelse[6] : img_ifelse[7];
			if (mImgFlag >= 0 && mImgFlag <= 5)
			{
				pic_ifelse[2].Image = img_ifelse[mImgFlag];
			}
			com_ifelse[0].Enabled = !mChkFlag;
			com_ifelse[1].Enabled = mChkFlag;
			com_ifelse[2].Enabled = mChkFlag;
			txt_ifelse.Enabled = mChkFlag && com_ifelse[2].SelectedIndex == 1;
		}

		protected override void OnLoad(EventArgs e)
		{
			ApplyFlag();
			base.OnLoad(e);
		}

		private void pic_ifelse_MouseDown(object sender, MouseEventArgs e)
		{
			if (sender == pic_ifelse[0])
			{
				mChkFlag = false;
			}
			else if (sender == pic_ifelse[1])
			{
				mChkFlag = true;
			}
			else if (mChkFlag)
			{
				// The comparison picture cycles 0 to 5 and back to 0.
				mImgFlag = (mImgFlag + 1) % 6;
			}
			ApplyFlag();
		}

		private void com_ifelse2_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The constant box is used only while the right operand is "Value".
			txt_ifelse.Enabled = mChkFlag && com_ifelse[2].SelectedIndex == 1;
		}

		private void CommboKeyPress(object sender, KeyPressEventArgs e)
		{
			// Typed characters do not change the selection.
			e.Handled = true;
		}

		private void txt_ifelse_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Only digits, the minus sign and Backspace reach the box.
			if (!char.IsDigit(e.KeyChar) && e.KeyChar != '-' && e.KeyChar != Convert.ToChar(Keys.Back))
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Checks a constant against -128 to 127 when the comparison uses "Value"; a wrong value
		/// is reset to 0 with the range message and the dialog stays open.
		/// </summary>
		protected override bool ValueCheck()
		{
			int value;

			if (!mChkFlag || com_ifelse[2].SelectedIndex != 1)
			{
				return true;
			}
			if (!int.TryParse(txt_ifelse.Text, out value) || value > 127 || value < -128)
			{
				txt_ifelse.Text = "0";
				MessageBox.Show(MainFrame.mResource.GetString("STR_IFELSE_OUT_RANGE"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return false;
			}
			txt_ifelse.Text = value.ToString();
			return true;
		}

		public override object Clone()
		{
			// A new dialog in the port form with only the fixed list entries; ElementOrder of
			// the chip adds the variable names and copies the settings.
			return new Dlg_SetIfElse();
		}

		private void InitializeComponent()
		{
			this.AutoScaleMode = AutoScaleMode.None;
			this.Text = "Dlg_SetIfElse";
		}
	}
}
