/*
 * Shows a two-item borderless pop-up over the main frame whose buttons open modal dialogs: item 0
 * opens a MsgDlg_User and item 1 the Dlg_232Setting created in the constructor. A dialog opens on
 * MouseDown, right after its button switches to the pressed image, and MouseUp only switches the
 * image back. The rounded corners and the close-on-position-change logic work as in Dlg_MenuFile,
 * with mCloseFlag set by the first paint.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Resources;
using NewRogic;
using Garvoro.ClientArea;
using Garvoro.ClientArea.BaseChip;
using Garvoro.ClientArea.Comment;

namespace ChipsDialogue
{
	/// <summary>
	/// 환경 설정 메뉴.
	/// </summary>
	public class Dlg_MenuSetting : BaseForm
	{
		private const int WM_WINDOWPOSCHANGING = 0x0046;

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Set by the first paint; until then WndProc ignores position changes.
		/// </summary>
		private bool mCloseFlag;
		private Region mDlgRegion;
		private GraphicsPath mPath = new GraphicsPath();
		private MainFrame dlg_MainFrame;
		/// <summary>
		/// Created once in the constructor and reused, so each press shows the same instance; a
		/// form closed after ShowDialog is hidden rather than disposed, so it keeps its state.
		/// </summary>
		private Dlg_232Setting mPortSetting;

		private System.Collections.Generic.List<PictureBox> lst_Menu = new System.Collections.Generic.List<PictureBox>();
		private PictureBox[] pic_Menu = new PictureBox[2];
		/// <summary>
		/// Created with this form and, like mPortSetting, reused for every press.
		/// </summary>
		private MsgDlg_User mUser = new MsgDlg_User();

		/// <summary>
		/// 환경 설정 대화 상자.
		/// </summary>
		/// <param name="parent">메인 프레임에 대한 참조.</param>
		public Dlg_MenuSetting(MainFrame parent)
		{
			InitializeComponent();
			dlg_MainFrame = parent;
			
			this.StartPosition = FormStartPosition.Manual;
			SetBounds(0, 0, 150, 136);
			this.Location = new Point(parent.Location.X + 180, parent.Location.Y + 88);
			this.BackgroundImage = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/PopUp_Setting.png");

			for (int i = 0; i < 2; i++)
			{
				pic_Menu[i] = new PictureBox();
				// Rows at y 10 and 42, each 123 pixels wide in the 150-pixel-wide form.
				pic_Menu[i].SetBounds(15, 10 + i * 32, 123, 23);
				this.Controls.Add(pic_Menu[i]);
				pic_Menu[i].MouseDown += new MouseEventHandler(pic_Menu_MouseDown);
				pic_Menu[i].MouseUp += new MouseEventHandler(pic_Menu_MouseUp);
				lst_Menu.Add(pic_Menu[i]);
			}

			// Index 1 is the 232 setting item and index 0 the user item, matching the cases in
			// both handlers.
			pic_Menu[1].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/PopUp_Setting_232Setting_Up.png");
			pic_Menu[0].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Dlg_MenuFile_User_Up.png");

			// 필요없는 OK, Cancle 버튼을 일단 보이지 않게 해놓음.
			this.pic_OK.Visible = false;
			this.pic_Cancel.Visible = false;

			// Same rounded outline as Dlg_MenuFile, built from the ClientRectangle at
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
			this.Region = mDlgRegion;
			mPortSetting = new Dlg_232Setting(parent);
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
			this.Text = "Dlg_MenuSetting";
		}

		/// <summary>
		/// 윈도우 메시지를 처리하기 위해 오버라이드됨.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);

			switch (m.Msg)
			{
				case WM_WINDOWPOSCHANGING:
					// Closes only after the first paint has set mCloseFlag.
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
		/// Pic_Menu_New에 MouseDown이벤트에 대한 핸들러
		/// </summary>
		protected void pic_Menu_MouseDown(object sender, MouseEventArgs e)
		{
			// IndexOf returns -1 for a sender not in lst_Menu, which falls to the default case.
			int index = lst_Menu.IndexOf((PictureBox)sender);

			switch (index)
			{
				case 1:
					this.pic_Menu[1].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/PopUp_Setting_232Setting_Down.png");
					// ShowDialog blocks this handler until the dialog closes, so the pressed image
					// stays visible for as long as the dialog is open.
					mPortSetting.ShowDialog(dlg_MainFrame);
					break;
				case 0:
					this.pic_Menu[0].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Dlg_MenuFile_User_Down.png");
					mUser.ShowDialog(dlg_MainFrame);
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
			// Unlike Dlg_MenuFile, a release here only restores the button image and does not
			// close the menu.
			int index = lst_Menu.IndexOf((PictureBox)sender);

			switch (index)
			{
				case 1:
					this.pic_Menu[1].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/PopUp_Setting_232Setting_Up.png");
					break;
				case 0:
					this.pic_Menu[0].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Dlg_MenuFile_User_Up.png");
					break;
				default:
					break;
			}
		}
	}
}
