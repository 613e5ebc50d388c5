/*
 * Lets the user switch five remote-control keys on or off and choose one of seven ports. Each key
 * is a PictureBox whose image alternates between an up and a down picture on every mouse press.
 * mImgFlag records which keys are down, and repainting reapplies the down pictures from those
 * flags. OK and Return hand the dialog to MainFrame.mChip and FunctionDlgRenew before closing.
 * Callers read the port, pictures, images and flags through the public properties.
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
	/// Dlg_SetRemocon에 대한 요약 설명
	/// </summary>
	public class Dlg_SetRemocon : BaseForm
	{
		private System.ComponentModel.IContainer components;
	
		ComboBox com_remocon = new ComboBox();

		/// <summary>
		/// One picture per key, indexed 0..4 in the same order as mImgFlag.
		/// </summary>
		PictureBox[] pic_remocon = new PictureBox[5];
		/// <summary>
		/// Stored in pairs: key i uses index i*2 for its up picture and i*2+1 for its down picture.
		/// </summary>
		Image[] img_remocon = new Image[10];
		public ComboBox ComRemocon
		{
			get{return com_remocon;}
		}

		public PictureBox[] PicRemocon
		{
			get{return pic_remocon;}
		}

		public Image[] ImgRemocon
		{
			get{return img_remocon;}
		}

		/// <summary>
		/// True means key i is currently shown pressed.
		/// </summary>
		bool[] mImgFlag = new bool[5];

		/// <summary>
		/// Returns the array itself, so callers see later toggles and can change the flags.
		/// </summary>
		public bool[] ImgFlag
		{
			get {return mImgFlag;}
		}

		public Dlg_SetRemocon()
		{
			InitializeComponent();
			StartPosition = FormStartPosition.CenterParent;

			SetBounds(0,0,330,400);
			BackgroundImage  = Image.FromFile(MainFrame.mPath+MainFrame.mChipImgPath+"/RemoconKey_Set_DlgBG.png");

			pic_OK.SetBounds(103,338,102,39);
			pic_Cancel.SetBounds(215,338,102,39);
			com_remocon.DropDownStyle = ComboBoxStyle.DropDownList;
			com_remocon.SetBounds(123,275,80,20);
			com_remocon.Items.AddRange(new object[] {MainFrame.mResource.GetString("STR_PORT1"),MainFrame.mResource.GetString("STR_PORT2"),MainFrame.mResource.GetString("STR_PORT3"),MainFrame.mResource.GetString("STR_PORT4"),MainFrame.mResource.GetString("STR_PORT5"),MainFrame.mResource.GetString("STR_PORT6"),MainFrame.mResource.GetString("STR_PORT7")});
			// Index 6 selects the seventh and last port by default.
			com_remocon.SelectedIndex = 6;
			com_remocon.KeyPress += new KeyPressEventHandler(CommboKeyPress);
			this.Controls.Add(com_remocon);

			img_remocon[0]  = Image.FromFile(MainFrame.mPath+MainFrame.mChipImgPath+"/Remocon_BT_1_Up.png");
			img_remocon[1]  = Image.FromFile(MainFrame.mPath+MainFrame.mChipImgPath+"/Remocon_BT_1_Down.png");
			img_remocon[2]  = Image.FromFile(MainFrame.mPath+MainFrame.mChipImgPath+"/Remocon_BT_2_Up.png");
			img_remocon[3]  = Image.FromFile(MainFrame.mPath+MainFrame.mChipImgPath+"/Remocon_BT_2_Down.png");
			img_remocon[4]  = Image.FromFile(MainFrame.mPath+MainFrame.mChipImgPath+"/Remocon_BT_3_Up.png");
			img_remocon[5]  = Image.FromFile(MainFrame.mPath+MainFrame.mChipImgPath+"/Remocon_BT_3_Down.png");
			img_remocon[6]  = Image.FromFile(MainFrame.mPath+MainFrame.mChipImgPath+"/Remocon_BT_4_Up.png");
			img_remocon[7]  = Image.FromFile(MainFrame.mPath+MainFrame.mChipImgPath+"/Remocon_BT_4_Down.png");
			img_remocon[8]  = Image.FromFile(MainFrame.mPath+MainFrame.mChipImgPath+"/Remocon_BT_5_Up.png");
			img_remocon[9]  = Image.FromFile(MainFrame.mPath+MainFrame.mChipImgPath+"/Remocon_BT_5_Down.png");

			// Every key starts in the up state with its flag cleared.
			for(int i=0;i<5;i++)
			{
				mImgFlag[i] = false;
				pic_remocon[i] = new PictureBox();
				pic_remocon[i].Image = img_remocon[i*2];
				pic_remocon[i].MouseDown += new MouseEventHandler(pic_remocon_MouseDown);
				this.Controls.Add(pic_remocon[i]);
			}

			pic_remocon[0].SetBounds(74,108,31,31);
			pic_remocon[1].SetBounds(63,150,31,31);
			pic_remocon[2].SetBounds(184,129,31,31);
			pic_remocon[3].SetBounds(221,117,31,31);
			pic_remocon[4].SetBounds(135,129,31,31);
		}

		private void CommboKeyPress(object sender, KeyPressEventArgs e)
		{
			// Marks every typed character as handled, so typing does not change the selected port.
			e.Handled=true;
		}

		/// <summary>
		/// Toggles the pressed key by comparing its current image reference with its up image. The
		/// first press on key index 2 finds img_remocon[4], shows [5] and sets mImgFlag[2]. The
		/// next press finds [5], shows [4] again and clears the flag.
		/// </summary>
		protected void pic_remocon_MouseDown(object sender,MouseEventArgs e)
		{
			if(sender==pic_remocon[0]){
				if(pic_remocon[0].Image==img_remocon[0])
				{
					pic_remocon[0].Image = img_remocon[1];
					mImgFlag[0] = true;
				}
				else
				{
					pic_remocon[0].Image = img_remocon[0];
					mImgFlag[0] = false;
				}
			}else if(sender==pic_remocon[1]){
				if(pic_remocon[1].Image==img_remocon[2])
				{
					pic_remocon[1].Image = img_remocon[3];
					mImgFlag[1] = true;
				}
				else
				{
					pic_remocon[1].Image = img_remocon[2];
					mImgFlag[1] = false;
				}
			}else if(sender==pic_remocon[2]){
				if(pic_remocon[2].Image==img_remocon[4])
				{
					pic_remocon[2].Image = img_remocon[5];
					mImgFlag[2] = true;
				}
				else
				{
					pic_remocon[2].Image = img_remocon[4];
					mImgFlag[2] = false;
				}
			}else if(sender==pic_remocon[3]){
				if(pic_remocon[3].Image==img_remocon[6])
				{
					pic_remocon[3].Image = img_remocon[7];
					mImgFlag[3] = true;
				}
				else
				{
					pic_remocon[3].Image = img_remocon[6];
					mImgFlag[3] = false;
				}
			}else if(sender==pic_remocon[4]){
				if(pic_remocon[4].Image==img_remocon[8])
				{
					pic_remocon[4].Image = img_remocon[9];
					mImgFlag[4] = true;
				}
				else
				{
					pic_remocon[4].Image = img_remocon[8];
					mImgFlag[4] = false;
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			RedrawRemocon();
		}

		/// <summary>
		/// Only sets down pictures for flagged keys. Keys whose flag is cleared are left as they
		/// are.
		/// </summary>
		protected void RedrawRemocon()
		{
			for(int i=0;i<5;i++)
				if(mImgFlag[i])
					pic_remocon[i].Image = img_remocon[i*2+1];
		}

		protected override void pic_OK_Click(object sender,EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			// The dialog is registered on the chip before FunctionDlgRenew runs, the same order as
			// for Return below.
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
				Close();
			}
		}

		public override object Clone()
		{
			// Returns a fresh dialog with the default port and all keys up, not a copy of this
			// one's state.
			return new Dlg_SetRemocon();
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
				if (BackgroundImage != null)
				{
					BackgroundImage.Dispose();
				}
				for(int i=0;i<img_remocon.Length;i++)
				{
					if (img_remocon[i] != null)
						img_remocon[i].Dispose();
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
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;			
			this.Text = "Dlg_SetRemocon";
		}
		#endregion
	}
}
