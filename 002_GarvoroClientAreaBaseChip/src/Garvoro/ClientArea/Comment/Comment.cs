/*
 * Implements a draggable sticky-note control placed on a parent frame, with a title label on top
 * and a rich text body that shows only while the note is expanded. Double-clicking the label
 * switches between a 100x21 collapsed strip and a 100x126 open box. Clicks in the 10-pixel strip
 * right of the 90-wide label hit the close cross or the M rename glyph, whose rectangles OnPaint
 * recomputes. Notes live in the shared MainFrame.mCommentArray and are found there by mIndex when
 * deleted. Each body change, rename or delete calls the parent snapshot's PushUnDo.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Garvoro;
using NewRogic;

using System.Drawing.Printing;



namespace Garvoro.ClientArea.Comment
{
	public class Comment : System.Windows.Forms.UserControl
	{

		private const int MinSizeX = 90;
		private const int MinSizeY = 21;

		private const int MaxSizeX = 100;
		private const int MaxSizeY = 126;

		private const int ToolTipMarginX = 70;

		/// <summary>
		/// True while expanded; it decides whether OnPaint draws the close cross or the M glyph,
		/// and whether hovering shows the tooltip.
		/// </summary>
		private bool mFlag = false;			//textbox open and closed
		private bool mMouseDownFlag = false;//lable move flag
		/// <summary>
		/// Set once naming is settled: at once for notes built with openFlag false, otherwise after
		/// the Load dialog. The M glyph is drawn only while it is true.
		/// </summary>
		private bool mCreateFlag = false;
		private int mIndex = 0;				// index

		/// <summary>
		/// Body text captured when the note opens and compared on close to decide whether an undo
		/// step is pushed.
		/// </summary>
		private String mPreComment = String.Empty;

		private Label mLabel = new Label();			// comment lable
		private RichTextBox mTextBox = new RichTextBox();	// comment contens

		private MainFrame        mParent;

		private ToolTip         mTooltip = new ToolTip();		//contents show!!

		private Point mMousePt  = new Point();
		/// <summary>
		/// Receives the same drag offsets as Location but is kept separately for printing.
		/// </summary>
		private Point mPrintLocation = new Point();

		/// <summary>
		/// Set only by OnPaint, so before the first paint they are empty and clicks miss them.
		/// </summary>
		private Rectangle mCloseRect;
		private Rectangle mModifyRect;

		private CommentNameDlg mCommentNameDlg;

		public String CommentName
		{
			get { return mLabel.Text;}
			set { mLabel.Text = value;}
		}

		public String CommentText
		{
			get { return mTextBox.Text;}
			set { mTextBox.Text = value;}
		}

		public Point PrintLocation
		{
			get { return mPrintLocation; }
			set { mPrintLocation = value; }
		}

		public Comment()
		{

		}

		/// <summary>
		/// An openFlag of true defers to Comment_Load, which asks for a name and may discard the
		/// note; false suits notes whose name is already known.
		/// </summary>
		public Comment(MainFrame parent, int index, bool openFlag)
		{

			mLabel.Location = new Point(0, 0);
			mLabel.Size = new Size(MinSizeX, MinSizeY);
			mLabel.Font = new Font("Arial", 10.5f, (FontStyle.Italic | FontStyle.Bold), GraphicsUnit.Pixel);
			mLabel.TextAlign = ContentAlignment.MiddleCenter;
			mLabel.Text = "";
			mLabel.Visible = true;
			mLabel.DoubleClick += new EventHandler(mLabel_DoubleClick);
			mLabel.MouseDown += new MouseEventHandler(mLabel_MouseDown);
			mLabel.MouseUp += new MouseEventHandler(mLabel_MouseUp);
			mLabel.MouseMove += new MouseEventHandler(mLabel_MouseMove);
			mLabel.MouseHover += new EventHandler(mLabel_MouseHover);
			mLabel.MouseLeave += new EventHandler(mLabel_MouseLeave);

			// The body sits right below the 21-pixel label, and 21 + 105 = 126 = MaxSizeY, so the
			// open control fits label and body exactly.
			mTextBox.Location = new Point(0, MinSizeY);
			mTextBox.Size = new Size(MaxSizeX, 105);
			mTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			mTextBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
			mTextBox.Font = new System.Drawing.Font("Arial", 12f, System.Drawing.FontStyle.Bold, GraphicsUnit.Pixel);
			mTextBox.Multiline = true;
			mTextBox.Visible = false;
			mTextBox.MaxLength = int.MaxValue;

			mParent = parent;
			mIndex = index;

			this.DoubleBuffered = true;
			this.MouseClick += new MouseEventHandler(Comment_MouseClick);

			this.BackColor = Color.Transparent;
			this.ForeColor = Color.White;
			this.AutoScaleMode = AutoScaleMode.None;
			// Starts collapsed and 100 wide, which leaves 10 px right of the 90-wide label for the
			// glyphs.
			this.Size = new Size(MaxSizeX, MinSizeY);

			mTooltip.UseAnimation = false;
			mTooltip.UseFading = false;

			mTooltip.InitialDelay = 10;
			mTooltip.ReshowDelay = 10;

			if(openFlag)
				this.Load += new EventHandler(Comment_Load);
			else
				mCreateFlag = true;
			
			this.Controls.Add(mLabel);
			this.Controls.Add(mTextBox);
		}

		private void Comment_Load(object sender, EventArgs e)
		{
			mCommentNameDlg = new CommentNameDlg(0);										
			mCommentNameDlg.ShowDialog();

			if(mCommentNameDlg.mResult == DialogResult.OK)
				mLabel.Text = mCommentNameDlg.CommentName;
			else
			{
				// Cancelling the name dialog removes this note from the shared list by matching
				// mIndex. The break is needed because len is fixed before RemoveAt shrinks the
				// list.
				int len = MainFrame.mCommentArray.Count;

				for(int i=0; i<len; i++)
				{
					Comment c = (Comment)MainFrame.mCommentArray[i];

					if(c.mIndex == mIndex)
					{
						MainFrame.mCommentArray.RemoveAt(i);
						break;
					}
				}

				this.Dispose();
			}

			mCommentNameDlg.Dispose();

			// Reached on both paths, including after Dispose on cancel.
			mCreateFlag = true;
		}

		private void Comment_MouseClick(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
			{
				
				// Click points are in control coordinates, and the label covers x 0-89, so only
				// the strip from x 90 reaches here. Example: a click at (94,12) while open falls
				// inside the close rect (90,8,8,8).
				if(mCloseRect.Contains(e.Location) && mFlag)
				{
					if(mPreComment != mTextBox.Text)
						mParent.mSnapShot.PushUnDo();

					mFlag = false;

					// Focus moves to the parent so the hidden body no longer holds it, then the
					// control shrinks back to its strip.
					mTextBox.Visible = false;
					
					((Control)mParent).Focus();
					this.Size = new Size(MaxSizeX, MinSizeY);
				}

				else if(mModifyRect.Contains(e.Location) && !mFlag)
				{
					Boolean bNameChanged = false;

					mCommentNameDlg = new CommentNameDlg(0);
					mCommentNameDlg.CommentName = mLabel.Text;
					mCommentNameDlg.ShowDialog();

					if(mCommentNameDlg.mResult == DialogResult.OK)
					{
						if(mLabel.Text != mCommentNameDlg.CommentName)
							bNameChanged = true;

						mLabel.Text = mCommentNameDlg.CommentName;

						// Undo is pushed after the new name is applied, and only when the name
						// differs.
						if(bNameChanged)
							mParent.mSnapShot.PushUnDo();

						mCommentNameDlg.Dispose();
					}
					else
						mCommentNameDlg.Dispose();
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if(mFlag)
			{
				// The cross spans x Right-10 to Right-2 and y 8 to 16, drawn as two diagonals.
				mCloseRect = new Rectangle(this.ClientRectangle.Right - 10, 8, 8, 8);

				Point from = new Point(mCloseRect.Left,mCloseRect.Top);
				Point to = new Point(mCloseRect.Right,mCloseRect.Bottom);

				Point from2 = new Point(mCloseRect.Right,mCloseRect.Top);
				Point to2 = new Point(mCloseRect.Left,mCloseRect.Bottom);

				Pen     pen = new Pen(Brushes.Tomato, 2.5f);

				e.Graphics.DrawLine( pen , from, to);
				e.Graphics.DrawLine( pen , from2, to2);
				pen.Dispose();
			}
			else if(mCreateFlag)
			{
				mModifyRect = new Rectangle(this.ClientRectangle.Right - 10, 5, 10, 10);
				using(Font font = new Font("Arial", 10f, GraphicsUnit.Pixel))
					e.Graphics.DrawString("M", font, Brushes.Yellow, mModifyRect);
			}

			base.OnPaint(e);
		}


		private void mLabel_MouseLeave(object sender, EventArgs e)
		{
			mTooltip.Hide(this);
		}

		private void mLabel_MouseHover(object sender, EventArgs e)
		{
			if (!mFlag)
			{
				// Maps the control's top-left from parent coordinates into its own client
				// coordinates, then places the tip 70 px right and 42 px down, shown for up to 10
				// seconds.
				Point p = this.PointToClient(this.Parent.PointToScreen(this.Location));

				mTooltip.Show(mTextBox.Text, this, new Point(p.X + ToolTipMarginX , p.Y + 42), 10000 );
			}
		}
		
		private void mLabel_MouseMove(object sender, MouseEventArgs e)
		{
			if(mMouseDownFlag)
			{
				mTooltip.Hide(this);

				// e.Location is relative to the label, which sits at (0,0), so it matches control
				// coordinates before conversion to screen.
				Point p = this.PointToScreen(e.Location);

				Rectangle rect;
				Rectangle rect2 = mParent.UserRect;
				
				// The drag area is the parent's UserRect shrunk; for example (0,0,800,600) becomes
				// (40,45,755,575). Moves whose cursor point falls outside it are ignored.
				rect = new Rectangle(rect2.Location, mParent.UserRect.Size);

				rect.X += 40;
				rect.Y += 45;

				rect.Width  -= 45;
				rect.Height -= 25;

				if(rect.Contains(p))
				{
					mParent.mImageInitailizeFlag = true;

					mParent.IsDrawBgImg = false;

					// The control follows the cursor, so mMousePt stays the grab point and each
					// event applies only the cursor's delta. Grabbed at (10,5), a move reported at
					// (15,8) shifts Location and mPrintLocation by (5,3).
					this.Location = new Point(this.Location.X + e.X - mMousePt.X, this.Location.Y + e.Y - mMousePt.Y);
					mPrintLocation.Offset(e.X - mMousePt.X, e.Y - mMousePt.Y);
				}
			}
		}

		private void mLabel_MouseUp(object sender, MouseEventArgs e)
		{
			mMouseDownFlag = false;
		}

		private void mLabel_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				mMousePt = e.Location;
				mMouseDownFlag = true;
			}
			else if(e.Button == MouseButtons.Right)
			{
				// Right-click asks for confirmation. On Yes, an undo step is pushed only if a
				// matching entry was found and removed, and the note is then disposed.
				DialogResult result = MessageBox.Show("삭제하시겠습니까?", "Information", MessageBoxButtons.YesNo, MessageBoxIcon.Information);

				if (result == DialogResult.Yes)
				{
					int len = MainFrame.mCommentArray.Count;

					for(int i=0; i<len; i++)
					{
						Comment c = (Comment)MainFrame.mCommentArray[i];

						if(c.mIndex == this.mIndex)
						{
							
							MainFrame.mCommentArray.RemoveAt(i);
							mParent.mSnapShot.PushUnDo();
							break;
						}
					}

					this.Dispose();
				}
			}
		}

		private void mLabel_DoubleClick(object sender, EventArgs e)
		{
			if(!mFlag)
			{
				// Opening snapshots the body and expands the note to 100x126. Closing pushes undo
				// only when the body changed, the same as the close-cross path in
				// Comment_MouseClick.
				mPreComment = mTextBox.Text;
				
				mTooltip.Hide(this);

				mFlag = true;

				mTextBox.Visible = true;
				mTextBox.Focus();

				this.Size = new Size(MaxSizeX, MaxSizeY);
			}
			else
			{
				if(mPreComment != mTextBox.Text)
					mParent.mSnapShot.PushUnDo();

				mFlag = false;

				mTextBox.Visible = false;
				
				((Control)mParent).Focus();
				this.Size = new Size(MaxSizeX, MinSizeY);
			}
		}
			
		
	}
}
