/*
 * Lets the user build one arithmetic step from two operands, an operator and a result variable.
 * Clicking a picture cycles the operator; the result variable is picked from a third combo. Each
 * operand combo offers "-----" (none), "Value" (a literal typed into the matching text box) or a
 * variable name from MainFrame.mVarArray, which OnLoad appends; choosing a variable shows its
 * current value read-only. OK or Enter checks the text boxes against -128..127, puts the dialog in
 * MainFrame.mChip.GetDialog and calls FunctionDlgRenew on that chip before closing. Callers read
 * the choices through Flag and the array properties.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using NewRogic;

namespace ChipsDialogue
{
	public class Dlg_Calculate : BaseForm
	{
		private	 System.ComponentModel.IContainer		components;


		/// <summary>
		/// Operator index 0..3 for +, -, x and /, the same index as the img_cal picture shown in
		/// pic_cal.
		/// </summary>
		private int mFlag;

		/// <summary>
		/// Entries 0 and 1 are the operand combos; entry 2 is the result combo, which has no
		/// "Value" item.
		/// </summary>
		private ComboBox[] com_cal = new ComboBox[3];
		/// <summary>
		/// Text boxes paired by index with com_cal[0] and com_cal[1].
		/// </summary>
		private TextBox[] txt_cal = new TextBox[2];
		private PictureBox pic_cal = new PictureBox();
		/// <summary>
		/// Operator pictures in the order + - x /, matching the Flag values.
		/// </summary>
		private Image[] img_cal = new Image[4];

	
		protected override void Dispose( bool disposing )
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード

		//***********************************************************
		// 機能：デザイナ サポートに必要なメソッドです。コード エディ
		//       タでこのメソッドの内容を変更しないで下さい。
		//***********************************************************
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// Calucurate
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(284, 262);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Dlg_Calculate";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.ResumeLayout(false);

		}



		#endregion


		//***********************************************************
		// 機能：演算種別プロパティ
		// 引数：なし
		// 返値：int（演算種別[+, -, x, /]）
		//***********************************************************
		public int Flag
		{
			get{ return mFlag; }
			set{ mFlag = value; }
		}

		/// <summary>
		/// These properties return the dialog's own arrays and controls, so a caller's changes act
		/// on the dialog directly.
		/// </summary>
		public ComboBox[] ComCal
		{
			get{ return com_cal; }
		}

		public TextBox[] TxtCal
		{
			get{ return txt_cal; }
		}

		public PictureBox PicCal
		{
			get{ return pic_cal; }
		}

		public Image[] ImgCal
		{
			get{ return img_cal; }
		}


		//***********************************************************
		// 機能：コンストラクタ
		// 引数：なし
		// 返値：なし
		//***********************************************************
		public Dlg_Calculate()
		{
			InitializeComponent();
			StartPosition = FormStartPosition.CenterParent;
	
			// SetBounds replaces the ClientSize set in InitializeComponent, and the positions
			// below assume 240x250.
			SetBounds(0, 0, 240, 250);

			pic_OK.SetBounds(16, 192, 102, 39);
			pic_Cancel.SetBounds(121, 192, 102, 39);

			BackgroundImage = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath
				+ @"/Calculate_DlgBG.png");

			img_cal[0] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Cal_Plus.png");
			img_cal[1] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath
				+ @"/Cal_Minus.png");
			img_cal[2] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath
				+ @"/Cal_Multi.png");
			img_cal[3] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath
				+ @"/Cal_Divide.png");

			// The picture starts on +; Redraw_Calculator replaces it from Flag on each paint.
			pic_cal.Image = img_cal[0];
			pic_cal.SetBounds(30, 80, 50, 50);
			
			Controls.Add(pic_cal);

			pic_cal.MouseDown += new MouseEventHandler(pic_cal_MouseDown);
			
			// コンボボックスの生成
			for(int i = 0; i < 3; i++)
			{
				com_cal[i] = new ComboBox();

				// DropDownList allows only listed items, and selecting index 0 ("-----") means
				// nothing is chosen at first.
				com_cal[i].DropDownStyle = ComboBoxStyle.DropDownList;
				com_cal[i].Items.Add("-----");
				com_cal[i].SelectedIndex = 0;
				com_cal[i].KeyPress +=new KeyPressEventHandler(ComCalKeyPress);

				Controls.Add(com_cal[i]);
			}

			// Only the operand combos get "Value" at index 1. For them index 1 means a literal and
			// index 2 and up a variable, while in com_cal[2] index 1 is already a variable.
			com_cal[0].Items.Add("Value");
			com_cal[1].Items.Add("Value");

			com_cal[0].SelectedIndexChanged +=new EventHandler(com_cal0_SelectedIndexChanged);
			com_cal[1].SelectedIndexChanged +=new EventHandler(com_cal1_SelectedIndexChanged);


			com_cal[0].SetBounds(102, 63, 60, 20);
			com_cal[1].SetBounds(102, 99, 60, 20);
			com_cal[2].SetBounds(102, 146, 102, 20);

			for(int i = 0; i < 2; i++)
			{
				txt_cal[i] = new TextBox();

				// Each box starts at "0" and stays disabled until its combo leaves "-----".
				txt_cal[i].Text = "0";
				txt_cal[i].Enabled = false;
				// The boxes sit at y 63 and 99, level with the two operand combos. MaxLength 4
				// still fits a value such as "-128".
				txt_cal[i].SetBounds(170, 63 + i * 36, 34, 20);
				txt_cal[i].TextAlign = HorizontalAlignment.Right;
				txt_cal[i].MaxLength = 4;
				txt_cal[i].KeyPress +=new KeyPressEventHandler(Dlg_Calculate_KeyPress);

				Controls.Add(txt_cal[i]);
			
			}
		}

		private void ComCalKeyPress(object sender, KeyPressEventArgs e)
		{
			// Swallowing every typed character stops letters from changing the combo selection;
			// the mouse and arrow keys still work.
			e.Handled = true;
		}


		private void Dlg_Calculate_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Only digits, Backspace and '-' reach the box. '-' is accepted in any position, so
			// text such as "1-2" can be typed; Convert.ToInt32 rejects it later in the OK check.
			if(Char.IsDigit(e.KeyChar) == false)
			{
				if(((e.KeyChar == Convert.ToChar(Keys.Back)) || (e.KeyChar == '-'))== false)
				{
					e.Handled = true;
				}
			}
		}

		// 被演算子1に使用する変数を選択した場合の処理
		protected void com_cal0_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Index 0 disables the box and index 1 makes it editable for a literal. Any higher
			// index shows the named variable's value read-only.
			if(com_cal[0].SelectedIndex == 0)
			{	
				txt_cal[0].Enabled = false;
			}
			else if(com_cal[0].SelectedIndex == 1)
			{
				txt_cal[0].Enabled = true;
				txt_cal[0].ReadOnly = false;
			}
			else
			{
				txt_cal[0].Enabled = true;
				txt_cal[0].ReadOnly = true;

				// Takes the first variable whose mName equals the selected text; if none matches,
				// the box keeps its previous text.
				foreach(MainFrame.VarInformation comVar in MainFrame.mVarArray)
				{
					if(com_cal[0].Text == comVar.mName)
					{
						txt_cal[0].Text = comVar.mValue.ToString();
						break;
					}
				}
			}
		}

		// 被演算子2に使用する変数を選択した場合の処理
		protected void com_cal1_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Same rules as com_cal0_SelectedIndexChanged, applied to the second operand.
			if(com_cal[1].SelectedIndex == 0)
			{	
				txt_cal[1].Enabled = false;
			}
			else if(com_cal[1].SelectedIndex == 1)
			{
				txt_cal[1].Enabled = true;
				txt_cal[1].ReadOnly = false;
			}
			else
			{
				txt_cal[1].Enabled = true;
				txt_cal[1].ReadOnly = true;

				foreach(MainFrame.VarInformation comVar in MainFrame.mVarArray)
				{
					if(com_cal[1].Text == comVar.mName)
					{
						txt_cal[1].Text = comVar.mValue.ToString();
						break;
					}
				}
			}
		}
		
		//***********************************************************
		// 機能：画面更新時に描画を行う
		// 引数：なし
		// 返値：なし
		//***********************************************************
		protected override void OnPaint(PaintEventArgs e)
		{
			// Syncs the operator picture with Flag before the base paint, so a Flag set by the
			// caller before showing the dialog appears on screen.
			Redraw_Calculator();
			base.OnPaint(e);
		}


		//***********************************************************
		// 機能：演算種別を変更する演算子ボタンを描く
		// 引数：なし
		// 返値：なし
		//***********************************************************
		protected void Redraw_Calculator()
		{	

			// Values outside 0..3 leave the current picture as it is.
			switch(mFlag)
			{
				// +を設定
				case 0:
					pic_cal.Image = img_cal[0];
					break;
				// -を設定
				case 1:
					pic_cal.Image = img_cal[1];
					break;
				// *を設定
				case 2:
					pic_cal.Image = img_cal[2];
					break;
				// /を設定
				case 3:
					pic_cal.Image = img_cal[3];
					break;
				default:
					break;
			}	
		}


		//***********************************************************
		// 機能：ロード時に変数名をコンボボックスに追加する
		// 引数：EventArgs e
		// 返値：void
		//***********************************************************
		protected override void OnLoad(EventArgs e){

			bool	exist;

			// A variable's name is added to a combo only if no item there already has that text.
			// For example, names "a", "b", "a" give "-----", "Value", "a", "b" in the operand
			// combos and "-----", "a", "b" in the result combo. A variable named "Value" is
			// therefore added only to com_cal[2].
			foreach(MainFrame.VarInformation comVar in MainFrame.mVarArray){
				for(int i = 0; i < 3; i++){
					exist = false;
					for(int j = 0; j < com_cal[i].Items.Count; j++){
						if(comVar.mName == com_cal[i].Items[j].ToString()){
							exist = true;
						}
					}
					if(exist == false){
						com_cal[i].Items.Add(comVar.mName);
					}
				}
			}

			// The base call comes last, so Load handlers see the filled lists.
			base.OnLoad(e);
		}


		//***********************************************************
		// 機能：演算子ボタンを押した時に演算種別を切り替える
		// 引数：object sender
		//       MouseEventArgs e
		// 返値：void
		//***********************************************************
		protected void pic_cal_MouseDown(object sender, MouseEventArgs e)
		{
			// Comparing the picture against the cached images cycles + to - to x to / and back to
			// +, keeping mFlag in step with what is shown.
			if(pic_cal.Image == img_cal[0])
			{
				pic_cal.Image = img_cal[1];
				mFlag = 1;
			}
			else if(pic_cal.Image == img_cal[1])
			{
				pic_cal.Image = img_cal[2];
				mFlag = 2;
			}
			else if(pic_cal.Image == img_cal[2])
			{
				pic_cal.Image = img_cal[3];
				mFlag = 3;
			}
			else if(pic_cal.Image == img_cal[3])
			{
				pic_cal.Image = img_cal[0];
				mFlag = 0;
			}
		}
		
		private void InvalidateValueCheck()
		{
			// com_cal.Length-1 is 2, so only the two operand combos are checked. An empty box in
			// "Value" mode becomes "0" instead of failing conversion.
			for(int ip=0; ip<(com_cal.Length-1); ip++)
			{
				if((com_cal[ip].SelectedIndex==1) && 
				   (txt_cal[ip].Text.Length==0)
				  )
				{
					txt_cal[ip].Text ="0";
				}
			}
		}
		//***********************************************************
		// 機能：演算実行ボタンを押した時に演算を行う
		// 引数：object sender
		//       EventArgs e
		// 返値：void
		//***********************************************************
		protected override void pic_OK_Click(object sender, System.EventArgs e)
		{			
			InvalidateValueCheck();
			//演算式のチェック(-128～127)
			try{
				// The range check runs when either operand is not "-----" and then tests both
				// boxes, including one whose combo is still at "-----" and holds its last text.
				// For example, 200 or -129 shows STR_CALCULATE_OUT_RANGE and keeps the dialog
				// open.
				if((com_cal[0].SelectedIndex >=1) || (com_cal[1].SelectedIndex >=1))
				{
					if((Convert.ToInt32(txt_cal[0].Text) > 127) || (Convert.ToInt32(txt_cal[0].Text) < -128))
					{
						MessageBox.Show(MainFrame.mResource.GetString("STR_CALCULATE_OUT_RANGE"), 
							MainFrame.mResource.GetString("STR_INFORMATION"), 
							MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

						return;
					}
				
					if((Convert.ToInt32(txt_cal[1].Text) > 127) || (Convert.ToInt32(txt_cal[1].Text) < -128))
					{
						MessageBox.Show(MainFrame.mResource.GetString("STR_CALCULATE_OUT_RANGE"), 
							MainFrame.mResource.GetString("STR_INFORMATION"), 
							MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					
						return;
					}
				}
			}
			catch{
				//変数以外の文字が入力された場合の処理　空にする
				if(com_cal[0].SelectedIndex >=1)
				{
					// When Convert.ToInt32 rejects a text such as "1-2", the box of each operand
					// not at "-----" is cleared and the dialog stays open.
					txt_cal[0].Text ="";
				}
				if(com_cal[1].SelectedIndex >=1)
				{
					txt_cal[1].Text ="";
				}
				return;
			}


			// Results are handed over by setting DialogResult and placing this dialog in
			// MainFrame.mChip.GetDialog before FunctionDlgRenew is called on that chip.
			DialogResult = DialogResult.OK;
			MainFrame.mChip.GetDialog = this;

			FunctionDlgRenew(MainFrame.mChip);
								
			Close();
		}

		//***********************************************************
		// 機能：KEYが押された時　Enterで確定、Escで閉じる
		// 引数：object sender
		//       KeyEventArgs e
		// 返値：void
		//***********************************************************
		protected override void form_keydown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter runs the same fill-in and range check as pic_OK_Click. When neither operand is
			// chosen it accepts without checking, and a conversion failure clears the bad boxes as
			// the OK click does.
			if(e.KeyCode == Keys.Return)
			{	
				InvalidateValueCheck();

				//演算式のチェック(-128～127)
				try{
					if((com_cal[0].SelectedIndex >=1) || (com_cal[1].SelectedIndex >=1))
					{
						if((Convert.ToInt32(txt_cal[0].Text) > 127) || (Convert.ToInt32(txt_cal[0].Text) < -128))
						{
							MessageBox.Show(MainFrame.mResource.GetString("STR_CALCULATE_OUT_RANGE"), 
											MainFrame.mResource.GetString("STR_INFORMATION"), 
											MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

							return;
						}
				
						if((Convert.ToInt32(txt_cal[1].Text) > 127) || (Convert.ToInt32(txt_cal[1].Text) < -128))
						{
							MessageBox.Show(MainFrame.mResource.GetString("STR_CALCULATE_OUT_RANGE"), 
											MainFrame.mResource.GetString("STR_INFORMATION"), 
											MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							return;
						}
						DialogResult = DialogResult.OK;
						MainFrame.mChip.GetDialog = this;
						FunctionDlgRenew(MainFrame.mChip);
						Close();
					}else{
						DialogResult = DialogResult.OK;
						MainFrame.mChip.GetDialog = this;
						FunctionDlgRenew(MainFrame.mChip);
						Close();
					}
				}
				catch{
					//変数以外の文字が入力された場合の処理　空にする
					if(com_cal[0].SelectedIndex >=1)
					{
						txt_cal[0].Text ="";
					}
					if(com_cal[1].SelectedIndex >=1)
					{
						txt_cal[1].Text ="";
					}
				}
			}
			else if(e.KeyCode == Keys.Escape)
			{
				// Escape closes without setting DialogResult and without touching MainFrame.mChip.
				Close();
			}
		}
		//***********************************************************
		// 機能：演算キャンセルボタンを押した時にダイアログを閉じる
		// 引数：object sender
		//       EventArgs e
		// 返値：void
		//***********************************************************
		protected override void pic_Cancel_Click(object sender, System.EventArgs e)
		{
			// Cancel reports DialogResult.Cancel and leaves MainFrame.mChip unchanged.
			DialogResult = DialogResult.Cancel;
			Close();			
		}
	

		//**************************************************
		// オブジェクトの複製
		//**************************************************
		public override object Clone()
		{
			// Returns a new dialog built by the constructor; the Flag, selections and texts of
			// this instance are not copied.
			Dlg_Calculate clonedForm = new Dlg_Calculate();

			return clonedForm;
		}
	}
}
