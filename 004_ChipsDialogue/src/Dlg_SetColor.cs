/*
 * Lets the user pick one of seven ports and one of six colours. The colour list is a
 * ColorSelector, an owner-drawn combo box whose items are DropDownItem objects, each with a name
 * and a small swatch bitmap. OK and Return pass the dialog to MainFrame.mChip and FunctionDlgRenew
 * before closing. Callers read both choices through ComboPort and ComboColor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NewRogic;

namespace ChipsDialogue
{
	/// <summary>
	/// Dlg_SetColor에 대한 요약 설명
	/// </summary>
	public class Dlg_SetColor : BaseForm
	{
		private System.ComponentModel.IContainer components;

		private ColorSelector cmbColor = new ColorSelector();
		private ComboBox cmbPort = new ComboBox();

		/// <summary>
		/// The setters only replace the field; a replacement combo is not added to Controls here.
		/// </summary>
		public ComboBox ComboPort
		{
			get{return cmbPort;}
			set{cmbPort = value;}
		}
		
		public ColorSelector ComboColor
		{
			get{return cmbColor;}
			set{cmbColor = value;}
		}

		public Dlg_SetColor()
		{
			InitializeComponent();
			StartPosition = FormStartPosition.CenterParent;

			SetBounds(0,0,240,206);
			BackgroundImage  = Image.FromFile(MainFrame.mPath+MainFrame.mChipImgPath+"/Color_SetDlg_BG.png");

			pic_OK.SetBounds(14,149,102,39);
			pic_Cancel.SetBounds(124,149,102,39);

			cmbPort.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbPort.KeyPress += new KeyPressEventHandler(CommboKeyPress);
			this.Controls.Add(cmbPort);
			cmbPort.SetBounds(130,65,80,20);
			cmbPort.Items.AddRange(new object[] {MainFrame.mResource.GetString("STR_PORT1"),MainFrame.mResource.GetString("STR_PORT2"),MainFrame.mResource.GetString("STR_PORT3"),MainFrame.mResource.GetString("STR_PORT4"),MainFrame.mResource.GetString("STR_PORT5"),MainFrame.mResource.GetString("STR_PORT6"),MainFrame.mResource.GetString("STR_PORT7")});
			cmbPort.SelectedIndex = 0;

			cmbColor = new ColorSelector();
			cmbColor.KeyPress += new KeyPressEventHandler(CommboKeyPress);
			// Each item must be a DropDownItem, because OnDrawItem casts every item to that type.
			cmbColor.Items.Add(new DropDownItem(MainFrame.mResource.GetString("STR_WHITE"),Color.White));	
			cmbColor.Items.Add(new DropDownItem(MainFrame.mResource.GetString("STR_YELLOW"),Color.Yellow));	
			cmbColor.Items.Add(new DropDownItem(MainFrame.mResource.GetString("STR_RED"),Color.Red));	
			cmbColor.Items.Add(new DropDownItem(MainFrame.mResource.GetString("STR_GREEN"),Color.Green));	
			cmbColor.Items.Add(new DropDownItem(MainFrame.mResource.GetString("STR_BLUE"),Color.Blue));	
			cmbColor.Items.Add(new DropDownItem(MainFrame.mResource.GetString("STR_BLACK"),Color.Black));	
			this.Controls.Add(cmbColor);
			cmbColor.SetBounds(130,102,80,20);
			// Index 2, the third item added (the red entry), is the default colour.
			cmbColor.SelectedIndex=2;
		}
		protected override void pic_OK_Click(object sender,EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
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

		private void CommboKeyPress(object sender, KeyPressEventArgs e)
		{
			// Shared by both combos; it marks typed characters as handled so they do not change
			// the selection.
			e.Handled=true;
		}

		public override object Clone()
		{
			// Returns a new dialog with the default selections, not a copy of this one's choices.
			return new Dlg_SetColor();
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
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;			
			this.Text = "Dlg_SetColor";
		}
		#endregion

		public class DropDownItem 
		{
			public DropDownItem() : this("", Color.Empty) { }
			public DropDownItem(string val, Color color) 
			{
				Value = val;
				// Draws the swatch on a 16x16 bitmap. The filled rectangle starts at (3,3) and is
				// 13 wide and 9 high.
				Image = new Bitmap(16,16);
				using(Graphics g = Graphics.FromImage(Image))
				{
					using(Brush b = new SolidBrush(color))
					{
						g.FillRectangle(b, 3, 3, Image.Width-3, Image.Height-7);
					}
				}
			}
			public string Value{get;set;}
			public Image Image{get;set;}
			public override string ToString(){return Value; }
		}

		public class ColorSelector : ComboBox
		{
			public ColorSelector()
			{
				// OwnerDrawFixed makes the combo call OnDrawItem for each item, and DropDownList
				// prevents free text.
				this.DrawMode = DrawMode.OwnerDrawFixed;
				this.DropDownStyle = ComboBoxStyle.DropDownList;
			}

			protected override void OnDrawItem(DrawItemEventArgs e)
			{
				e.DrawBackground();
				e.DrawFocusRectangle();

				// The index can be -1 when there is no item to draw, and the range check then
				// skips the swatch and text.
				if(e.Index >= 0 && e.Index < Items.Count)
				{
					DropDownItem item = (DropDownItem)Items[e.Index];
					e.Graphics.DrawImage(item.Image, e.Bounds.Left, e.Bounds.Top);
					// The text starts right after the 16-pixel-wide swatch and 2 pixels below the
					// item's top.
					using(Brush textBrush = new SolidBrush(e.ForeColor))
					{
						e.Graphics.DrawString(item.Value,e.Font,textBrush, e.Bounds.Left + item.Image.Width, e.Bounds.Top+2);
					}
				}

				base.OnDrawItem(e);
			}
		}
	}
}
