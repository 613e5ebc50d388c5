/*
 * Lets the user tick which of the five output ports an On chip switches on, or an Off chip
 * switches off; the constructor flag picks the On (true) or Off (false) background. The ticks are
 * kept in ChkFlag. Its setter copies the values into this dialog's own array, so a chip copied
 * from another never shares the array and Cancel leaves the original chip as it was. OK and
 * Return register this dialog on MainFrame.mChip, run FunctionDlgRenew and close. Escape closes
 * without any of those steps.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using NewRogic;

namespace ChipsDialogue
{
	public class Dlg_SetOnOff : ChipSettingsForm
	{
		/// <summary>
		/// true for the On chip, false for the Off chip.
		/// </summary>
		private bool mOnFlag;

		private bool[] mChkFlag = new bool[5];

		private CheckBox[] chk_port = new CheckBox[5];

		/// <summary>
		/// The getter hands out the live array (the .rpj readers set single entries through it);
		/// the setter copies the values.
		/// </summary>
		public bool[] ChkFlag
		{
			get { return mChkFlag; }
			set
			{
				for (int i = 0; i < mChkFlag.Length; i++)
				{
					mChkFlag[i] = value[i];
				}
			}
		}

		public Dlg_SetOnOff(bool onFlag)
		{
			InitializeComponent();
			StartPosition = FormStartPosition.CenterParent;
			mOnFlag = onFlag;

			SetBounds(0, 0, 240, 191);
			if (mOnFlag)
			{
				BackgroundImage = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/On_DlgBG.png");
			}
			else
			{
				BackgroundImage = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Off_DlgBG.png");
			}
			pic_OK.SetBounds(11, 132, 102, 39);
			pic_Cancel.SetBounds(130, 132, 102, 39);

			// One box per output port, labelled 1 to 5 from left to right.
			for (int i = 0; i < 5; i++)
			{
				chk_port[i] = new CheckBox();
				chk_port[i].Text = (i + 1).ToString();
				chk_port[i].BackColor = Color.Transparent;
				chk_port[i].SetBounds(27 + i * 39, 72, 36, 24);
				chk_port[i].CheckedChanged += new EventHandler(chk_port_CheckedChanged);
				Controls.Add(chk_port[i]);
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			// The boxes show ChkFlag as it is when the dialog opens.
			for (int i = 0; i < 5; i++)
			{
				chk_port[i].Checked = mChkFlag[i];
			}
			base.OnLoad(e);
		}

		private void chk_port_CheckedChanged(object sender, EventArgs e)
		{
			int index = Array.IndexOf(chk_port, sender);
			if (index >= 0)
			{
				mChkFlag[index] = chk_port[index].Checked;
			}
		}

		public override object Clone()
		{
			// A new dialog of the same kind (On or Off) with no port ticked; ElementOrder of the
			// chip copies ChkFlag.
			return new Dlg_SetOnOff(mOnFlag);
		}

		private void InitializeComponent()
		{
			this.AutoScaleMode = AutoScaleMode.None;
			this.Text = "Dlg_SetOnOff";
		}
	}
}
