/*
 * Shows a borderless, rounded About panel that draws the product version and the OSVER text over a
 * background image. The inherited OK and Cancel pictures are removed, so a mouse press or release
 * only sets mCloseFlag. WndProc then closes the form on the next hit-test or set-cursor message it
 * handles.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using NewRogic;

namespace ChipsDialogue
{
	/// <summary>
	/// Summary description for Dlg_About.
	/// </summary>
	public class Dlg_About : BaseForm
	{
		#region 変数

		/// <summary>
		/// Fixed text drawn below the program version in OnPaint.
		/// </summary>
		private const string	OSVER	=	"020";

		private System.ComponentModel.IContainer components;
		private GraphicsPath mPath	=	new GraphicsPath();
		/// <summary>
		/// Filled from ProductVersion in the constructor and drawn by OnPaint.
		/// </summary>
		private string	mProgver	=	string.Empty;
		private byte[] mVersion_chk = {0x8C, 0xA4, 0x73};

		private Region			mDlgRegion;

		/// <summary>
		/// Set by a mouse press or release; once it is true, the next WM_NCHITTEST or WM_SETCURSOR
		/// message closes the form.
		/// </summary>
		private bool			mCloseFlag;

		#endregion

		#region メソッド

		//***********************************************************
		// 機能：コンストラクタ
		// 引数：なし
		// 返値：なし
		//***********************************************************
		public Dlg_About()
		{
			InitializeComponent();

			this.FormBorderStyle = FormBorderStyle.None;
			this.StartPosition = FormStartPosition.CenterParent;

			this.BackgroundImage = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath
				+ @"/Dlg_About.png");

			this.Size = new Size(227, 142);
			
			// With the base OK and Cancel pictures removed, clicking the panel is the only way
			// this code closes it.
			this.Controls.Remove(this.pic_OK);
			this.Controls.Remove(this.pic_Cancel);

			// Same rounded outline as the port dialog: a 227x142 client area with corner arcs
			// starting at Right-12 = 215 and Bottom-12 = 130.
			mPath.StartFigure();
			mPath.AddArc(new Rectangle(1, 1, 10, 10), 180, 90);
			mPath.AddArc(new Rectangle(this.ClientRectangle.Right-12, 1, 10, 10), 270, 90);
			mPath.AddArc(new Rectangle(this.ClientRectangle.Right-12, this.ClientRectangle.Bottom-12,
				9, 9), 0, 90);
			mPath.AddArc(new Rectangle(1, this.ClientRectangle.Bottom-12, 10, 10), 90, 90);
			mPath.CloseFigure();

			mDlgRegion = new Region(mPath);
			this.Region = mDlgRegion;

			this.mProgver = ProductVersion;
		}

		//***********************************************************
		// 機能：WndProc
		// 引数：なし
		// 返値：なし
		//***********************************************************
		protected override void WndProc(ref Message m)
		{
			base.WndProc (ref m);
			// WM_NCHITTEST; WM_SETCURSOR, which follows it, where Mono sends no WM_NCHITTEST
			if((m.Msg == 0x84 || m.Msg == 0x20) && mCloseFlag)
			{
				Close();
			}

		}


		//***********************************************************
		// 機能：MouseMove
		// 引数：EventArgs e
		// 返値：void
		//***********************************************************
		protected override void OnMouseMove(MouseEventArgs e) {	
		}
		//***********************************************************
		// 機能：MouseDown
		// 引数：EventArgs e
		// 返値：void
		//***********************************************************
		protected override void OnMouseDown(MouseEventArgs e) {
			// Either a press or a release arms closing. The form does not close here but in
			// WndProc, after the message that follows.
			mCloseFlag = true;
			base.OnMouseDown(e);
		}
		//***********************************************************
		// 機能：MouseUp
		// 引数：EventArgs e
		// 返値：void
		//***********************************************************
		protected override void OnMouseUp(MouseEventArgs e) {
			mCloseFlag = true;
			base.OnMouseUp(e);
		}
		//***********************************************************
		// 機能：OnPaint
		// 引数：EventArgs e
		// 返値：void
		//***********************************************************
		protected override void OnPaint(PaintEventArgs e) {	
			// The 15-pixel bold Arial font is created on each paint and disposed by using.
			// base.OnPaint is not called, so the Paint event is not raised, but the background
			// image is still drawn during background painting.
			using (Font font = new Font("Arial", 15, FontStyle.Bold, 
				GraphicsUnit.Pixel))
			{
				// The version text goes at (132, 64) and OSVER at (142, 83), relative to the
				// client area, over the background image.
				e.Graphics.DrawString(mProgver, font, Brushes.White, 
					new Point(this.ClientRectangle.Left + 132, this.ClientRectangle.Top + 64));

				e.Graphics.DrawString(OSVER, font, Brushes.White, 
					new Point(this.ClientRectangle.Left + 142, this.ClientRectangle.Top + 83));
			}
		}


		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		///  デザイナ サポートに必要なメソッドです。コード エディタで 
		///  このメソッドの内容を変更しないで下さい。
		/// </summary>
		
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Text = "Dlg_about";
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#endregion
	}
}
