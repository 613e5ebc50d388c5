/*
 * Shows a small borderless pop-up over the main frame with five image buttons: New, Open, Save,
 * Save As and Exit, going by the images they load. When a button is released, the chosen action
 * runs on the main frame. Each button swaps to its pressed image on MouseDown and back on MouseUp,
 * and its position in lst_Menu picks the case. New clears the main frame's shared static arrays
 * and counters and rebuilds a single start chip, while the other items call the main frame's open,
 * save and close methods. The menu closes after any release, and also on a window-position change
 * once it has painted.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections;
using System.Resources;
using NewRogic;
using Garvoro.ClientArea;
using Garvoro.ClientArea.Comment;					// Comment 클래스.
using Garvoro.ClientArea.BaseChip;

namespace ChipsDialogue
{
	/// <summary>
	/// 파일 메뉴.
	/// </summary>
	public class Dlg_MenuFile : BaseForm
	{
		/// <summary>
		/// Windows message sent before a window's size, position or z-order changes; WndProc uses
		/// it to dismiss the menu.
		/// </summary>
		private const int WM_WINDOWPOSCHANGING = 0x0046;

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Set by the first paint; until then WndProc ignores position changes, so changes that
		/// arrive before the menu has painted do not close it.
		/// </summary>
		private bool							mCloseFlag;
		private Region							mDlgRegion;
		private GraphicsPath						mPath = new GraphicsPath();
		private MainFrame						dlg_MainFrame;

		// 스크롤 바 초기값
		private const int SCROLLVERINIT = 80;
		private const int SCROLLHORINIT = 40;

		/// <summary>
		/// Holds the same five boxes as pic_Menu in the same order, so IndexOf on the sender gives
		/// the item number 0 to 4 used by both mouse handlers.
		/// </summary>
		private System.Collections.Generic.List<PictureBox> lst_Menu = new System.Collections.Generic.List<PictureBox>();
		private PictureBox[] pic_Menu = new PictureBox[5];

		/// <summary>
		/// 파일 대화 상자.
		/// </summary>
		/// <param name="parent">메인 프레임에 대한 참조.</param>
		public Dlg_MenuFile(MainFrame parent)
		{
			InitializeComponent();
			dlg_MainFrame = parent;

			this.StartPosition = FormStartPosition.Manual;
			SetBounds(0, 0, 144, 163);
			Location = new Point(parent.Location.X + 120, parent.Location.Y + 88);
			BackgroundImage = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Dlg_MenuFile.png");

			for (int i = 0; i < pic_Menu.Length; i++)
			{
				pic_Menu[i] = new PictureBox();
				// Rows sit 32 pixels apart from y 8: 8, 40, 72, 104 and 136, so the last 23-pixel
				// row ends at 159, inside the 163-pixel form height.
				pic_Menu[i].SetBounds(15, 8 + i * 32, 70, 23);
				this.Controls.Add(pic_Menu[i]);
				pic_Menu[i].MouseDown += new MouseEventHandler(pic_Menu_MouseDown);
				pic_Menu[i].MouseUp += new MouseEventHandler(pic_Menu_MouseUp);
				lst_Menu.Add(pic_Menu[i]);
			}

			pic_Menu[0].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Dlg_MenuFile_New_Up.png");
			pic_Menu[1].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Dlg_MenuFile_Open_Up.png");
			pic_Menu[2].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Dlg_MenuFile_Save_Up.png");
			pic_Menu[3].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Dlg_MenuFile_SaveAs_Up.png");
			pic_Menu[4].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Dlg_MenuFile_Exit_Up.png");

			// 필요없는 OK, Cancle 버튼을 일단 보이지 않게 해놓음.
			pic_OK.Visible = false;
			pic_Cancel.Visible = false;

			// Four 90-degree corner arcs, joined by the path with straight edges, form a
			// rounded-rectangle outline; it is built once from the ClientRectangle at
			// construction, so a later resize keeps the old shape.
			mPath.StartFigure();
			mPath.AddArc(new Rectangle(1, 1, 10, 10), 180, 90);
			mPath.AddArc(new Rectangle(this.ClientRectangle.Right - 12, 1, 10, 10), 270, 90);
			mPath.AddArc(new Rectangle(this.ClientRectangle.Right - 12, this.ClientRectangle.Bottom - 12, 9, 9), 0, 90);
			mPath.AddArc(new Rectangle(1, this
				.ClientRectangle.Bottom - 12, 10, 10), 90, 90);
			mPath.CloseFigure();

			// Region 객체 생성
			mDlgRegion = new Region(mPath);
			// Outside the region the form is neither drawn nor hit-tested, which hides the square
			// corners of the background image.
			this.Region = mDlgRegion;
		}

		/// <summary>
		/// 사용 중인 모든 리소스를 정리합니다.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.AutoScaleMode = AutoScaleMode.None;
			this.Text = "Dlg_MenuFile";
		}

		/// <summary>
		/// 윈도우 메시지를 처리하기 위해 오버라이드됨.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			// Base handling runs first, then a position change closes the menu only if OnPaint has
			// already set mCloseFlag.
			base.WndProc(ref m);

			switch (m.Msg)
			{
				case WM_WINDOWPOSCHANGING:
					if (mCloseFlag)
					{
						this.Close();
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// OnPaint 이벤트를 처리.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// 플래그를 바꿔줌.
			mCloseFlag = true;
		}

		/// <summary>
		/// OnMouseMove 이벤트를 처리.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
		}

		/// <summary>
		/// Pic_Menu_New에 MouseDown 이벤트에 대한 핸들러
		/// </summary>
		protected void pic_Menu_MouseDown(object sender, MouseEventArgs e)
		{
			// IndexOf returns -1 for a sender not in lst_Menu, which falls to the default case and
			// changes nothing.
			int index = lst_Menu.IndexOf((PictureBox)sender);

			switch (index)
			{
				case 0:
					this.pic_Menu[0].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Dlg_MenuFile_New_Down.png");
					break;
				case 1:
					this.pic_Menu[1].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Dlg_MenuFile_Open_Down.png");
					break;
				case 2:
					this.pic_Menu[2].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Dlg_MenuFile_Save_Down.png");
					break;
				case 3:
					this.pic_Menu[3].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Dlg_MenuFile_SaveAs_Down.png");
					break;
				case 4:
					this.pic_Menu[4].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Dlg_MenuFile_Exit_Down.png");
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Pic_Menu_New에 MouseUp이벤트에 대한 핸들러
		/// </summary>
		protected void pic_Menu_MouseUp(object sender, MouseEventArgs e)
		{
			// Save passes newFlag (true) and Save As passes saveFlag (false) to Menu_File_Save;
			// the prompts below pass true directly.
			bool newFlag = true;
			bool saveFlag = false;
			int index = lst_Menu.IndexOf((PictureBox)sender);

			switch (index)
			{
				case 0:
					this.pic_Menu[0].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Dlg_MenuFile_New_Up.png");
					// The save prompt appears only while SaveFlag is false; it is set true before
					// asking, so after a No the next New or Open does not ask again.
					if (!dlg_MainFrame.SaveFlag)
					{
						dlg_MainFrame.SaveFlag = true;

						DialogResult dlgResult = MessageBox.Show(MainFrame.mResource.GetString("STR_CONTROL_SAVE"), MainFrame.mResource.GetString("STR_SAVE"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
						if (dlgResult == DialogResult.Yes)
						{
							dlg_MainFrame.Menu_File_Save(true);
						}
					}

					dlg_MainFrame.Text = String.Format("{0} {1}", dlg_MainFrame.ProductName, dlg_MainFrame.ProductVersion);

					// 임시 배열 모두 클리어
					foreach (ArrayList array in MainFrame.mUserFunctionArray)
					{
						// Each per-function list is emptied, but the outer mUserFunctionArray
						// keeps its entries.
						array.Clear();
					}

					MainFrame.mLinkedChipArray.Clear();
					MainFrame.mUnLinkedChipArray.Clear();
					MainFrame.mVarArray.Clear();

					//Delete All Remark
					MainFrame.mCommentIndex = 0;
                    // Comments are disposed before the list is cleared, because Clear only drops
                    // the references.
                    foreach (Comment comment in MainFrame.mCommentArray)
                    {
                        comment.Dispose();
                    }
					MainFrame.mCommentArray.Clear();

					dlg_MainFrame.InitFuncButtonImgInfo();
					// 시작 칩 생성.
					BaseChip myBaseChip = dlg_MainFrame.mStartChip = new Garvoro.ClientArea.BaseChip.SubChips.Start();


					// Scroll bars and the stored scroll positions return to the origin before the
					// start chip is added and drawn.
					dlg_MainFrame.mVerticalScroll.Value = 0;
					dlg_MainFrame.mHorizontalScroll.Value = 0;
					dlg_MainFrame.mHorizontalScrollPos = dlg_MainFrame.mVerticalScrollPos = 0;

					MainFrame.mLinkedChipArray.Add(myBaseChip);		// 작업 영역 배열에 시작칩 추가.

					// C언어 텍스트 창 출력.
					dlg_MainFrame.mCLanguage.CreateCLanguage();
					// At this point mLinkedChipArray holds only the new start chip, which is drawn
					// at its own location onto the main frame's shared graphics.
					myBaseChip.Draw(MainFrame.mGraphic, myBaseChip.Location, myBaseChip);

					// 저장을 하지 않았음을 알림.
					dlg_MainFrame.SaveFlag = true;
					// Start 칩의 수를 하나로 초기화.
					MainFrame.mFunctionCnt[0] = 1;

					// 저장된 파일의 경로 초기화	
					dlg_MainFrame.FileName = null;

					// 배경 이미지 삭제
					dlg_MainFrame.IsDrawBgImg = false;
					dlg_MainFrame.mImageInitailizeFlag = false;
					// Invalidate makes the main frame repaint with the background image turned
					// off.
					dlg_MainFrame.Invalidate();

					this.Close();
					break;
				case 1:
					this.pic_Menu[1].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Dlg_MenuFile_Open_Up.png");

					// Same save prompt as New; Open does not clear the shared arrays here, it only
					// resets scrolling and calls Menu_File_Open.
					if (!dlg_MainFrame.SaveFlag)
					{
						dlg_MainFrame.SaveFlag = true;
						DialogResult dlgResult = MessageBox.Show(MainFrame.mResource.GetString("STR_CONTROL_SAVE"), MainFrame.mResource.GetString("STR_SAVE"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);

						if (dlgResult == DialogResult.Yes)
						{
							dlg_MainFrame.Menu_File_Save(true);
						}
					}

					dlg_MainFrame.mVerticalScroll.Value = 0;
					dlg_MainFrame.mHorizontalScroll.Value = 0;
					dlg_MainFrame.mHorizontalScrollPos = dlg_MainFrame.mVerticalScrollPos = 0;

					// 파일 열기
					dlg_MainFrame.Menu_File_Open();
					break;
				case 2:
					this.pic_Menu[2].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Dlg_MenuFile_Save_Up.png");
					dlg_MainFrame.Menu_File_Save(newFlag);
					// SaveFlag is set true after the call, whatever Menu_File_Save returns.
					dlg_MainFrame.SaveFlag = true;
					break;
				case 3:
					this.pic_Menu[3].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Dlg_MenuFile_SaveAs_Up.png");
					dlg_MainFrame.Menu_File_Save(saveFlag);
					dlg_MainFrame.SaveFlag = true;
					break;
				case 4:
					this.pic_Menu[4].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Dlg_MenuFile_Exit_Up.png");

					// 종료할 건지를 묻고
					if (e.Button == MouseButtons.Left && dlg_MainFrame.SaveFlag)
					{
						DialogResult dlgResult = MessageBox.Show(MainFrame.mResource.GetString("STR_CONTROL_EXIT"), MainFrame.mResource.GetString("STR_EXIT"), MessageBoxButtons.YesNo, MessageBoxIcon.Hand);
						// '예'를 클릭했을 시.
						// MainFrame closes once this menu's modal loop has ended: Mono's main loop does not end
						// when its form is closed inside a nested modal loop
						if (dlgResult == DialogResult.Yes)
						{
							this.Close();
							// BeginInvoke queues MainFrame.Close on the main frame's message
							// queue, so it runs after this handler returns rather than inside it.
							dlg_MainFrame.BeginInvoke(new MethodInvoker(dlg_MainFrame.Close));
						}

						break;
					}

					// 저장할 것인지를 물어봄.
					dlg_MainFrame.SaveFlag = true;
					DialogResult result = MessageBox.Show(MainFrame.mResource.GetString("STR_CONTROL_SAVE"), MainFrame.mResource.GetString("STR_SAVE"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					// If the user chose to save and Menu_File_Save returns false, the exit prompt
					// is skipped: with SaveFlag false, answering Yes and a false return keep the
					// application open, and only the menu closes below.
					if (result == DialogResult.Yes && !dlg_MainFrame.Menu_File_Save(true))
					{
						break;
					}

					// 종료할 건지를 묻고
					DialogResult dlgResult1 = MessageBox.Show(MainFrame.mResource.GetString("STR_CONTROL_EXIT"), MainFrame.mResource.GetString("STR_EXIT"), MessageBoxButtons.YesNo, MessageBoxIcon.Hand);
					// '예'를 클릭했을 시.
					if (dlgResult1 == DialogResult.Yes)
					{
						this.Close();
						dlg_MainFrame.BeginInvoke(new MethodInvoker(dlg_MainFrame.Close));
					}
					break;
				default:
					break;
			}
			// WM_WINDOWPOSCHANGING closes the menu on Windows only: close it after any item
			this.Close();
		}
	}
}
