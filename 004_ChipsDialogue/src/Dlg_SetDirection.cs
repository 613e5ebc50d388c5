/*
 * Lets the user set the four DC motors of a DCMotor chip. Each row has a check box that turns the
 * motor on (Check1..Check4), a picture that toggles the direction between forward and backward
 * when clicked (DirectionFalg true = forward, DirectionImg holds the picture shown), and a speed
 * list from "0" to "15" (Commbo1..Commbo4; the byte code packs the speed into four bits). A speed
 * list is enabled only while its motor is ticked. The .rpj readers set the flags directly, so
 * OnLoad shows the pictures that match DirectionFalg. OK and Return register this dialog on
 * MainFrame.mChip, run FunctionDlgRenew and close. Escape closes without any of those steps.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using NewRogic;

namespace ChipsDialogue
{
	public class Dlg_SetDirection : ChipSettingsForm
	{
		private CheckBox[] chk_motor = new CheckBox[4];

		private ComboBox[] com_speed = new ComboBox[4];

		private PictureBox[] pic_direction = new PictureBox[4];

		/// <summary>
		/// true = forward (DIR_CW), false = backward (DIR_CCW), one entry per motor.
		/// </summary>
		private bool[] mDirectionFlag = new bool[4];

		/// <summary>
		/// The direction picture currently shown for each motor.
		/// </summary>
		private Image[] mDirectionImg = new Image[4];

		private Image img_forward;

		private Image img_backward;

		public CheckBox Check1
		{
			get { return chk_motor[0]; }
		}

		public CheckBox Check2
		{
			get { return chk_motor[1]; }
		}

		public CheckBox Check3
		{
			get { return chk_motor[2]; }
		}

		public CheckBox Check4
		{
			get { return chk_motor[3]; }
		}

		public ComboBox Commbo1
		{
			get { return com_speed[0]; }
		}

		public ComboBox Commbo2
		{
			get { return com_speed[1]; }
		}

		public ComboBox Commbo3
		{
			get { return com_speed[2]; }
		}

		public ComboBox Commbo4
		{
			get { return com_speed[3]; }
		}

		/// <summary>
		/// The live arrays; callers set single entries.
		/// </summary>
		public bool[] DirectionFalg
		{
			get { return mDirectionFlag; }
		}

		public Image[] DirectionImg
		{
			get { return mDirectionImg; }
		}

		public Dlg_SetDirection()
		{
			InitializeComponent();
			StartPosition = FormStartPosition.CenterParent;

			SetBounds(0, 0, 240, 250);
			BackgroundImage = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Direction_DlgBG.png");
			img_forward = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Direction_F.png");
			img_backward = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Direction_B.png");
			pic_OK.SetBounds(14, 198, 102, 39);
			pic_Cancel.SetBounds(124, 198, 102, 39);

			// One row per motor, 34 pixels apart: check box, direction picture, speed list.
			for (int i = 0; i < 4; i++)
			{
				chk_motor[i] = new CheckBox();
				chk_motor[i].Text = (i + 1).ToString();
				chk_motor[i].BackColor = Color.Transparent;
				chk_motor[i].SetBounds(26, 58 + i * 34, 40, 24);
				chk_motor[i].CheckedChanged += new EventHandler(chk_motor_CheckedChanged);
				Controls.Add(chk_motor[i]);

				mDirectionFlag[i] = true;
				mDirectionImg[i] = img_forward;
				pic_direction[i] = new PictureBox();
				pic_direction[i].SizeMode = PictureBoxSizeMode.StretchImage;
				pic_direction[i].Image = mDirectionImg[i];
				pic_direction[i].SetBounds(76, 58 + i * 34, 40, 24);
				pic_direction[i].MouseDown += new MouseEventHandler(pic_direction_MouseDown);
				Controls.Add(pic_direction[i]);

				com_speed[i] = new ComboBox();
				com_speed[i].DropDownStyle = ComboBoxStyle.DropDownList;
				for (int speed = 0; speed <= 15; speed++)
				{
					com_speed[i].Items.Add(speed.ToString());
				}
				com_speed[i].SelectedIndex = 15;
				com_speed[i].Enabled = false;
				com_speed[i].SetBounds(140, 60 + i * 34, 70, 20);
				com_speed[i].KeyPress += new KeyPressEventHandler(CommboKeyPress);
				Controls.Add(com_speed[i]);
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			for (int i = 0; i < 4; i++)
			{
				mDirectionImg[i] = mDirectionFlag[i] ? img_forward : img_backward;
				pic_direction[i].Image = mDirectionImg[i];
				com_speed[i].Enabled = chk_motor[i].Checked;
			}
			base.OnLoad(e);
		}

		private void chk_motor_CheckedChanged(object sender, EventArgs e)
		{
			int index = Array.IndexOf(chk_motor, sender);
			if (index >= 0)
			{
				com_speed[index].Enabled = chk_motor[index].Checked;
			}
		}

		private void pic_direction_MouseDown(object sender, MouseEventArgs e)
		{
			// Each click flips the motor between forward and backward.
			int index = Array.IndexOf(pic_direction, sender);
			if (index >= 0)
			{
				mDirectionFlag[index] = !mDirectionFlag[index];
				mDirectionImg[index] = mDirectionFlag[index] ? img_forward : img_backward;
				pic_direction[index].Image = mDirectionImg[index];
			}
		}

		private void CommboKeyPress(object sender, KeyPressEventArgs e)
		{
			// Typed characters do not change the selection.
			e.Handled = true;
		}

		public override object Clone()
		{
			// A new dialog with every motor off, forward, speed 15; ElementOrder of the chip
			// copies the settings.
			return new Dlg_SetDirection();
		}

		private void InitializeComponent()
		{
			this.AutoScaleMode = AutoScaleMode.None;
			this.Text = "Dlg_SetDirection";
		}
	}
}
