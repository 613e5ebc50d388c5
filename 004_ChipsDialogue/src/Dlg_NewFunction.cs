/*
 * Shows a borderless, rounded, draggable prompt for a new user function name and, when the name is
 * accepted, appends that function's blocks to lists owned by the caller. The constructor keeps
 * references to the caller's selection list, image list, per-slot user lists and a one-element
 * counter array. pic_OK_Click first checks the count limit, the empty name and names already used
 * in filled slots. It then adds a NewFunction and its EndChip to the selection list and to the
 * next user slot, adds a BaseChipImg to the image list, and increments the shared counter. Enter
 * in the name box acts as OK and Escape closes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using NewRogic;
using Garvoro.ClientArea.BaseChip;
using Garvoro.ClientArea.BaseChip.SubChips;
using Garvoro.FixedAreaCtrls.BaseChipImg;

namespace ChipsDialogue
{
	public class Dlg_NewFunction : Form
	{
		public Dlg_NewFunction(ArrayList selectlist, ArrayList sublist, ArrayList[] userlist, int[] funcCnt)
		{
			this.InitializeComponent();
			// Buttons are placed from the client bottom: with the 142-pixel client the OK top is
			// 142 - 49 = 93, leaving 10 pixels under its 39-pixel height; Cancel starts at 103 +
			// 10 = 113 because it uses OK's own client width.
			this.pic_OK.SetBounds(10, base.ClientRectangle.Bottom - 49, 103, 39);
			this.pic_OK.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/OK_Button_Gray_Up.png");
			this.pic_OK.MouseDown += this.pic_OK_MouseDown;
			this.pic_OK.MouseUp += this.pic_OK_MouseUp;
			this.pic_OK.MouseClick += this.pic_OK_Click;
			this.pic_Cancel.SetBounds(this.pic_OK.ClientRectangle.Right + 10, base.ClientRectangle.Bottom - 49, 103, 39);
			this.pic_Cancel.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Cancel_Button_Gray_Up.png");
			this.pic_Cancel.MouseDown += this.pic_Cancel_MouseDown;
			this.pic_Cancel.MouseUp += this.pic_Cancel_MouseUp;
			this.pic_Cancel.MouseClick += this.pic_Cancel_Click;
			this.mFunctionName.MaxLength = 6;
			this.mFunctionName.Location = new Point(65, 65);
			// Selecting all four characters of the default text lets the first keystroke replace
			// it, and MaxLength caps names at six characters.
			this.mFunctionName.Text = "NEW1";
			this.mFunctionName.SelectionLength = 4;
			this.mFunctionName.KeyDown += this.mFunctionName_KeyDown;
			base.StartPosition = FormStartPosition.CenterParent;
			base.Controls.Add(this.pic_OK);
			base.Controls.Add(this.pic_Cancel);
			base.Controls.Add(this.mFunctionName);
			base.ShowInTaskbar = false;
			// Small arcs at the four corners form a closed figure, and the window region clips the
			// borderless form to that rounded outline.
			this.mPath.StartFigure();
			this.mPath.AddArc(new Rectangle(3, 3, 1, 1), 180f, 90f);
			this.mPath.AddArc(new Rectangle(base.ClientRectangle.Right - 9, 3, 4, 4), 270f, 90f);
			this.mPath.AddArc(new Rectangle(base.ClientRectangle.Right - 9, base.ClientRectangle.Bottom - 9, 3, 3), 0f, 90f);
			this.mPath.AddArc(new Rectangle(3, base.ClientRectangle.Bottom - 9, 4, 4), 90f, 90f);
			this.mPath.CloseFigure();
			this.mDlgRegion = new Region(this.mPath);
			base.Region = this.mDlgRegion;
			// The lists and the counter array are held by reference, so every change made on OK is
			// visible to the caller; cnt[0] is one more than the number of filled slots.
			this.mTempSelectList = selectlist;
			this.mTempSubList = sublist;
			this.mTempUserList = userlist;
			this.cnt = funcCnt;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			base.SuspendLayout();
			base.AutoScaleMode = AutoScaleMode.None;
			base.ClientSize = new Size(227, 142);
			base.FormBorderStyle = FormBorderStyle.None;
			this.Name = "Dlg_NewFunction";
			this.Text = "Dlg_NewFunction";
			base.Load += this.Dlg_NewFunction_Load;
			base.ResumeLayout(false);
		}

		public string FunctionName
		{
			get
			{
				return this.mFunctionName.Text;
			}
			set
			{
				this.mFunctionName.Text = value;
			}
		}

		private void mFunctionName_KeyDown(object sender, KeyEventArgs e)
		{
			// Return runs the same checks as clicking OK, so a rejected name keeps the dialog
			// open.
			if (e.KeyCode == Keys.Return)
			{
				this.pic_OK_Click(sender, e);
				return;
			}
			else
			{
				if (e.KeyCode == Keys.Escape)
				{
					this.Close();
				}
				return;
			}
		}

		private void pic_OK_Click(object sender, System.EventArgs e)
		{
			// With cnt[0] at 16 the next slot would be index 15, so the limit message is shown and
			// the dialog closes without adding anything.
			if (this.cnt[0] > 15)
			{
				MessageBox.Show(MainFrame.mResource.GetString("STR_FUNCTION_COUNT_ERROR"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				this.Close();
				return;
			}
			// Only the empty string is rejected here, and the dialog stays open for retyping.
			if (this.mFunctionName.Text == "")
			{
				MessageBox.Show(MainFrame.mResource.GetString("STR_ENTER_FUNCTION_NAME"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			// Checks slots 0 to cnt[0] - 2, the filled ones, comparing the typed text exactly with
			// each slot's first chip name and skipping empty slots; with cnt[0] = 3 it checks
			// slots 0 and 1, and the new function goes into slot 2.
			for (int i = 0; i <= this.cnt[0] - 2; i++)
			{
				if (this.mTempUserList[i].Count > 0)
				{
					BaseChip baseChip = (BaseChip)this.mTempUserList[i][0];
					if (this.mFunctionName.Text == baseChip.Name.ToString())
					{
						MessageBox.Show(MainFrame.mResource.GetString("STR_FUNCTION_NAME_EXIST"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						return;
					}
				}
			}
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(this.mFunctionName.Text);
			this.mTempSelectList.Add(new NewFunction());
			// Index 0 is the chip just added only when the selection list was empty on entry; that
			// chip's EndChip is appended after it.
			BaseChip selectFunction = (BaseChip)this.mTempSelectList[0];
			selectFunction.Name = stringBuilder;
			this.mTempSelectList.Add(selectFunction.EndChip);
			BaseChip newFunc = new NewFunction();
			newFunc.Name = stringBuilder;
			// The slot gets its own NewFunction followed by its EndChip, so element 0 is the
			// function chip that the duplicate check reads.
			this.mTempUserList[this.cnt[0] - 1].Add(newFunc);
			this.mTempUserList[this.cnt[0] - 1].Add(newFunc.EndChip);
			this.mTempSubList.Add(new BaseChipImg(190));
			// Reading index cnt[0] relies on the image list holding exactly cnt[0] entries before
			// the add, e.g. 3 entries when cnt[0] is 3.
			BaseChipImg subImg = (BaseChipImg)this.mTempSubList[this.cnt[0]];
			subImg.Name = stringBuilder;
			// Incrementing the shared array element is how the caller sees that a function was
			// added.
			this.cnt[0]++;
			this.Close();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Mouse events on child controls do not reach these overrides, so dragging starts only
			// from the form's own surface.
			this.mDragFlag = true;
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			this.mDragFlag = false;
			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			// The new top-left is the client point half the width left of and a third of the
			// height above the pointer. For example, on the 227 by 142 client a pointer at (150,
			// 50) gives (37, 3), and after the move the pointer sits at client (113, 47).
			Point location = new Point(e.X - base.ClientRectangle.Width / 2, e.Y - base.ClientRectangle.Height / 3);
			if (e.Button == MouseButtons.Left && this.mDragFlag)
			{
				base.Location = base.PointToScreen(location);
			}
			base.OnMouseDown(e);
		}

		private void Dlg_NewFunction_Load(object sender, System.EventArgs e)
		{
			base.BackgroundImage = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/PopUp_NewFunctionName.png");
		}

		private void pic_OK_MouseDown(object sender, MouseEventArgs e)
		{
			// Switching between the Down and Up images gives a pressed look; every press loads the
			// file again from disk.
			this.pic_OK.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/OK_Button_Gray_Down.png");
		}

		private void pic_OK_MouseUp(object sender, MouseEventArgs e)
		{
			this.pic_OK.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/OK_Button_Gray_Up.png");
		}

		private void pic_Cancel_MouseDown(object sender, MouseEventArgs e)
		{
			this.pic_Cancel.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Cancel_Button_Gray_Down.png");
		}

		private void pic_Cancel_MouseUp(object sender, MouseEventArgs e)
		{
			this.pic_Cancel.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Cancel_Button_Gray_Up.png");
		}

		private void pic_Cancel_Click(object sender, MouseEventArgs e)
		{
			this.Close();
		}

		private IContainer components;

		public PictureBox pic_OK = new PictureBox();

		public PictureBox pic_Cancel = new PictureBox();

		private TextBox mFunctionName = new TextBox();

		private ArrayList mTempSelectList = new ArrayList();

		private ArrayList mTempSubList = new ArrayList();

		/// <summary>
		/// Replaced by the caller's array; each element holds one user function's chips, with the
		/// function chip first.
		/// </summary>
		private ArrayList[] mTempUserList = new ArrayList[15];

		private GraphicsPath mPath = new GraphicsPath();

		private Region mDlgRegion;

		private bool mDragFlag;

		/// <summary>
		/// The single element is the count shared with the caller; the caller's array replaces this
		/// default in the constructor.
		/// </summary>
		private int[] cnt = new int[]
		{
			1
		};
	}
}
