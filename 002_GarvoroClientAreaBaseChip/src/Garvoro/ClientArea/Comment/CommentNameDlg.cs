/*
 * Shows a borderless modal dialog for entering a name: a text box limited to 12 characters, two
 * picture boxes acting as OK and Cancel buttons, and a painted caption that reads Comment Name or
 * Function Name depending on the kind passed in. Enter and Escape in the text box call the same
 * handlers as the buttons. Those handlers store the outcome in mResult and close the form. The
 * window is clipped to a rounded region and can be dragged by its empty surface.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using NewRogic;


namespace Garvoro.ClientArea.Comment
{
	/// <summary>
	/// (^ (+ 1 2 3) (5 6 7))jޗƀ놯ޓޭ°à¯ƒº׿޸ۯºÀ²çã
	/// </summary>
	public class CommentNameDlg :Form
	{
		/// <summary>çNjޖޗ³Ä‚µ‹ªÜ서zª¸ˆ°ޕ¶ކ—ñتêނ̨ž³
		public string CommentName
		{
			// Reads straight from the text box, so the value is whatever the user typed, up to
			// MaxLength characters.
			get { return mCommentName.Text; }
			// Assigning replaces the default text set in the constructor.
			set { mCommentName.Text = value; }
		}
		/// <summary>æ50€jޗ^㵳Ä˜
		public enum ModifyDlgKind
		{
			/// <summary>
			/// Only Comment (0) selects the comment caption in CommentNameDlg_Paint; every other
			/// kind value, including 1, paints the function caption.
			/// </summary>
			Comment = 0,
			Function = 1
		}

		/// <summary>
		/// These picture boxes work as buttons; their images are swapped on press and release to
		/// show the pressed state.
		/// </summary>
		PictureBox pic_OK = new PictureBox();
		PictureBox pic_Cancel = new PictureBox();
		TextBox mCommentName = new TextBox();
		/// <summary>
		/// Outline used once in the constructor to build the window region.
		/// </summary>
		GraphicsPath mPath = new GraphicsPath();
		/// <summary>ޗޕ¦Ô¢ޗޓˆ͔м
		private bool mDragFlag;
		/// <summary>޸ۯºބ]q</summary>
		public System.Windows.Forms.DialogResult mResult;
		/// <summary>ޕ̧ݺݗ¦Ô¢º Œ×ɖ7’¥jޗޖ^Ѝ-
		private System.Drawing.Region mDlgRegion;
		/// <summary>ަޗޗޗޗޏլ
		int mKind;
		/// <summary>
		/// kind is stored and compared against ModifyDlgKind when painting; the controls come from
		/// field initializers and are placed here.
		/// </summary>
		public CommentNameDlg(int kind)
		{
			this.StartPosition = FormStartPosition.CenterParent;
			// With no border the client area equals the form size set below, which the layout
			// arithmetic relies on.
			this.FormBorderStyle = FormBorderStyle.None;
			this.Paint += new PaintEventHandler(CommentNameDlg_Paint);
			this.Size = new Size(220,130);
			this.ShowInTaskbar = false;
			this.BackColor = Color.FromArgb(120,120,120);
			// ClientRectangle is 220x130 here, so the OK box sits at y = 130 - 49 = 81 and, being
			// 39 pixels tall, ends 10 pixels above the bottom edge.
			pic_OK.SetBounds(7,ClientRectangle.Bottom - 49,103,39);
			pic_OK.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "OK_Button_Gray_Up.png");
			pic_OK.MouseDown += new MouseEventHandler(pic_OK_MouseDown);
			pic_OK.MouseUp += new MouseEventHandler(pic_OK_MouseUp);
			pic_OK.MouseClick += new MouseEventHandler(pic_OK_Click);
			// pic_OK.ClientRectangle.Right is the box's own width, 103, so Cancel starts at x =
			// 110 and ends at 213, matching OK's 7-pixel margin.
			pic_Cancel.SetBounds(pic_OK.ClientRectangle.Right + 7,ClientRectangle.Bottom - 49,103,39);
			pic_Cancel.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "Cancel_Button_Gray_Up.png");
			pic_Cancel.MouseDown += new MouseEventHandler(pic_Cancel_MouseDown);
			pic_Cancel.MouseUp += new MouseEventHandler(pic_Cancel_MouseUp);
			pic_Cancel.MouseClick += new MouseEventHandler(pic_Cancel_Click);
			mKind = kind;
			mCommentName.MaxLength = 12;
			mCommentName.Location = new Point(60,45);
			mCommentName.Text = "Comment"; //ލ¿ÄÂ¯ÓGÀ²½
			// Selects all seven characters of the default text so the first keystroke replaces it.
			mCommentName.SelectionLength = 7;
			// Enter and Escape typed in the field go to the button click handlers.
			mCommentName.KeyDown += new KeyEventHandler(mFunctionName_KeyDown);
			mPath.StartFigure();
			// Each corner gets a small arc a few pixels in from the edge; the closed figure joins
			// them with straight lines, giving an inset rectangle with softened corners.
			mPath.AddArc(new Rectangle(3, 3, 1, 1), 180, 90);
			mPath.AddArc(new Rectangle(ClientRectangle.Right - 9, 3, 4, 4), 270, 90);
			mPath.AddArc(new Rectangle(ClientRectangle.Right - 9,ClientRectangle.Bottom - 9, 3, 3), 0, 90);
			mPath.AddArc(new Rectangle(3, ClientRectangle.Bottom - 9, 4, 4), 90, 90);
			mPath.CloseFigure();
			mDlgRegion = new Region(mPath);
			// Pixels outside the region are neither painted nor hit-tested, so the window takes
			// this outline.
			this.Region = mDlgRegion;
			Controls.Add(pic_OK);
			Controls.Add(pic_Cancel);
			Controls.Add(mCommentName);
		}

		private void CommentNameDlg_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// The caption is drawn on the form at (10,10) on every paint rather than held by a
			// label control.
			if(mKind == (int)ModifyDlgKind.Comment)
				e.Graphics.DrawString("Comment Name :",
					new System.Drawing.Font(new FontFamily("Arial"),20,FontStyle.Bold,GraphicsUnit.Pixel),
					Brushes.White,10,10);
			else
				e.Graphics.DrawString("Function Name :",
					new System.Drawing.Font(new FontFamily("Arial"),20,FontStyle.Bold,GraphicsUnit.Pixel),
					Brushes.White,10,10);
		}
		/// <summary>
		/// ÑرޗʵÄކ´Fޕ̼®³İÝ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void mFunctionName_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Other keys fall through, so normal typing is unaffected.
			if(e.KeyCode == Keys.Return)
				pic_OK_Click(sender, e);
			else if(e.KeyCode == Keys.Escape)
				pic_Cancel_Click(sender, e);
		}
		/// <summary>
		/// .NetÔ²Š޸ۯº„pxޙޓˆ͔޸Ф·з
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void pic_OK_Click(object sender, System.EventArgs e)
		{
			// The result goes to the public mResult field, not the form's DialogResult property,
			// so callers read mResult after the dialog closes.
			mResult = DialogResult.OK;
			this.Close();
		}
		/// <summary>
		/// ³޹ïÏ޸ۯºÄÓ½ڲŞ„̧ݺÉ­½Ş
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Only presses on the form surface reach this override; presses on the picture boxes
			// or text box go to those controls, so dragging starts from empty areas.
			mDragFlag = true;
			base.OnMouseDown(e);
		}
		/// <summary>
		/// Ä]˜1ϣ޸ۯºÄÓ
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Clearing the flag stops OnMouseMove from moving the window after release.
			mDragFlag = false;
			base.OnMouseDown(e);
		}
		/// <summary>
		/// پ¨ӼÄæ¢ÇÑ؏¶ž½²ť޸ۯº“Ű¸¼®Ý
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			// The new origin is the cursor minus a fixed offset: for 220x130 the offset is (110,
			// 43), so a move at (150,60) gives p = (40,17), putting the form's point (110,43)
			// under the cursor.
			Point p = new Point(e.X - (int)ClientRectangle.Width / 2, e.Y -(int)ClientRectangle.Height / 3);
			if (e.Button == MouseButtons.Left && mDragFlag)
			{
				// PointToScreen converts from the current client coordinates, so each move is
				// relative to the window's present position.
				this.Location = PointToScreen(p);
			}
			base.OnMouseDown(e);
		}
		/// <summary>
		/// Ȃ¯ß޵³ÄOKۯ¹ÄžÂé¯ÜÎ؏üÄË°¸pxi¶ÄŽ̉“dإ¯Ä
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void pic_OK_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The pressed image is read from disk on every press, from the same chip image folder
			// used elsewhere.
			pic_OK.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "OK_Button_Gray_Down.png");
		}
		/// <summary>
		/// “dذž²ž²½Ä OKۯ¹ÄžÂé¯ÜÄÏ؏üÄË°¸æ¢‰pxi¶ÄŽ̉Ȃ¯ß‰“dإ¯Ä
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void pic_OK_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Restores the raised image; a missing file makes Image.FromFile throw.
			pic_OK.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "OK_Button_Gray_Up.png");
		}
		/// <summary>
		/// Ȃ¯ß³ÄCancelۯ¹ÄžÂé¯ÜÎ؏üÄË°¸æpxޜ«¸qޙޓˆ͔ȳ“Ɲ½º
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void pic_Cancel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			pic_Cancel.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "Cancel_Button_Gray_Down.png");
		}
		/// <summary>
		/// “dذž²ž²½Ä Cancelۯ¹ÄžÂé¯ÜÄÏ؏üÄË°¸æ¢‰pxޜ«¸qޙޓˆ͔Ȉˀۯ¹²ÝÉ­³
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void pic_Cancel_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			pic_Cancel.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "Cancel_Button_Gray_Up.png");
		}
		/// <summary>
		/// .NetÔ²Š޸ۯº„pxޙޓˆ͔޸Ф·з
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void pic_Cancel_Click(object sender, System.EventArgs e)
		{
			// Same pattern as OK: the cancel result is stored in mResult before closing.
			mResult = DialogResult.Cancel;
			this.Close();
		}
		#region .NetÔ²ŠR‚³‰Ä ^ ݺ? * ۹޹ ×ݼÔަ¤Û°Ï® ݿެ óަު [Windows Form Designer】 ݅ޣî• »٧
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// CommentNameDlg
			// 
			this.ClientSize = new System.Drawing.Size(284, 262);
			this.Name = "CommentNameDlg";
			this.ResumeLayout(false);

		}
		#endregion
	}

}
