/*
 * Lets the user pick one of five ports for a voice module. OK and Return both mark the result OK,
 * register this dialog on MainFrame.mChip, run FunctionDlgRenew and close. Escape closes without
 * any of those steps. Callers read the choice through Comport.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using NewRogic;

namespace ChipsDialogue
{
	/// <summary>
	/// Dlg_SetVoice에 대한 요약 설명입니다.
	/// </summary>
	public class Dlg_SetVoice : BaseForm
	{
		private System.ComponentModel.IContainer components;

		ComboBox com_port = new ComboBox();
		
		public ComboBox Comport
		{
			get {return com_port;}
		}

		public Dlg_SetVoice()
		{
			InitializeComponent();
			StartPosition = FormStartPosition.CenterParent;

			SetBounds(0,0,240,191);
			this.BackgroundImage  = Image.FromFile(MainFrame.mPath+MainFrame.mChipImgPath+"/Voice_Set_DlgBG_5PORT.png");
			pic_OK.SetBounds(11,132,102,39);
			pic_Cancel.SetBounds(130,132,102,39);
			// DropDownList limits the choice to the listed ports, and index 0, the first port, is
			// the default.
			com_port.DropDownStyle = ComboBoxStyle.DropDownList;
			com_port.SetBounds(142,71,79,19);
			com_port.Items.AddRange(new object[] {MainFrame.mResource.GetString("STR_PORT1"),MainFrame.mResource.GetString("STR_PORT2"),MainFrame.mResource.GetString("STR_PORT3"),MainFrame.mResource.GetString("STR_PORT4"),MainFrame.mResource.GetString("STR_PORT5")});
			com_port.SelectedIndex = 0;
			this.Controls.Add(com_port);
		}

		protected override void pic_OK_Click(object sender,EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			// The dialog is set on the chip before FunctionDlgRenew runs, so that call already
			// sees this dialog.
			MainFrame.mChip.GetDialog=this;
			FunctionDlgRenew(MainFrame.mChip);
			Close();
		}

		protected override void form_keydown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode==Keys.Return){
				this.DialogResult = DialogResult.OK;
				MainFrame.mChip.GetDialog=this;
				FunctionDlgRenew(MainFrame.mChip);
				Close();
			}else if(e.KeyCode==Keys.Escape){
				// Escape closes without setting DialogResult or touching the chip.
				Close();
			}
		}

		public override object Clone()
		{
			// Gives a new dialog with the default layout and the first port selected. The current
			// selection is not carried over.
			return new Dlg_SetVoice();
		}
		
		/// <summary>
		/// 사용되고 있는 모든 리소스를 정리합니다.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// 디자이너 지원에 필요한 메서드입니다. 
		/// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
		/// </summary>
		private void InitializeComponent()
		{
            this.SuspendLayout();
            // 
            // Dlg_SetVoice
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(240, 191);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Dlg_SetVoice";
            this.Text = "Dlg_SetVoice";
            this.ResumeLayout(false);

		}
		#endregion
	}
}
