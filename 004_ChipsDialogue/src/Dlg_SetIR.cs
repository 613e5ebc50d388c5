/*
 * Lets the user pick the input port (one of seven) of an IR, magnetic, PIR or tilt sensor chip and
 * the state that runs the chip's body: "ON" or "OFF". Both item texts are single words because the
 * .rpj writer puts the selected item into the file, and the readers map "ON" to index 0 and any
 * other word to index 1. OK and Return register this dialog on MainFrame.mChip, run
 * FunctionDlgRenew and close. Escape closes without any of those steps. Callers read and set both
 * choices through ComIr.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using NewRogic;

namespace ChipsDialogue
{
	public class Dlg_SetIR : ChipSettingsForm
	{
		/// <summary>
		/// [0] input port, [1] state ("ON" or "OFF").
		/// </summary>
		private ComboBox[] com_ir = new ComboBox[2];

		public ComboBox[] ComIr
		{
			get { return com_ir; }
		}

		public Dlg_SetIR() : this("IR_DlgBG.png")
		{
		}

		/// <summary>
		/// Dlg_SetContact shows the same choices on its own background.
		/// </summary>
		protected Dlg_SetIR(string background)
		{
			InitializeComponent();
			StartPosition = FormStartPosition.CenterParent;

			SetBounds(0, 0, 240, 206);
			BackgroundImage = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + background);
			pic_OK.SetBounds(14, 149, 102, 39);
			pic_Cancel.SetBounds(124, 149, 102, 39);

			for (int i = 0; i < 2; i++)
			{
				com_ir[i] = new ComboBox();
				com_ir[i].DropDownStyle = ComboBoxStyle.DropDownList;
				com_ir[i].KeyPress += new KeyPressEventHandler(CommboKeyPress);
				com_ir[i].SetBounds(130, 65 + i * 37, 80, 20);
				Controls.Add(com_ir[i]);
			}
			com_ir[0].Items.AddRange(new object[] {MainFrame.mResource.GetString("STR_PORT1"),MainFrame.mResource.GetString("STR_PORT2"),MainFrame.mResource.GetString("STR_PORT3"),MainFrame.mResource.GetString("STR_PORT4"),MainFrame.mResource.GetString("STR_PORT5"),MainFrame.mResource.GetString("STR_PORT6"),MainFrame.mResource.GetString("STR_PORT7")});
			com_ir[1].Items.AddRange(new object[] { "ON", "OFF" });
			com_ir[0].SelectedIndex = 0;
			com_ir[1].SelectedIndex = 0;
		}

		private void CommboKeyPress(object sender, KeyPressEventArgs e)
		{
			// Typed characters do not change the selection.
			e.Handled = true;
		}

		public override object Clone()
		{
			// A new dialog with the first port and "ON"; ElementOrder of the chip copies the
			// selections.
			return new Dlg_SetIR();
		}

		private void InitializeComponent()
		{
			this.AutoScaleMode = AutoScaleMode.None;
			this.Text = "Dlg_SetIR";
		}
	}
}
