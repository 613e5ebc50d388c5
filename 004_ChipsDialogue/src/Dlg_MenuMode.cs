/*
 * Shows a popup mode menu beside the main window with four image items: Robot, BT, RC12 and RC10.
 * Each item swaps to its pressed image on mouse-down and back to its normal image on mouse-up.
 * Robot shows the ISP prompt and, on OK, launches the firmware download tool. BT launches the
 * Bluetooth pairing tool. Both of these act on mouse-down. RC12 and RC10 open the matching virtual
 * remote dialog on mouse-up. The form is clipped to a rounded rectangle. Once it has painted, it
 * closes at its next window position change, and mouse-up closes it after any item.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NewRogic;

namespace ChipsDialogue
{
    public class Dlg_MenuMode : BaseForm
    {
        private System.ComponentModel.IContainer components;

        private System.Drawing.Drawing2D.GraphicsPath mPath = new System.Drawing.Drawing2D.GraphicsPath();
        /// <summary>
        /// A single ISP prompt is reused each time Robot is pressed; its DlgResult decides whether
        /// the download tool starts.
        /// </summary>
        private MsgDlg_IspMsg mIspMsg = new MsgDlg_IspMsg();

        /// <summary>
        /// pic_Menu and lst_Menu are filled in the same loop, so each item's list index equals its
        /// array slot, and the handlers use IndexOf to tell the items apart.
        /// </summary>
        PictureBox[] pic_Menu = new PictureBox[4];
        List<PictureBox> lst_Menu = new List<PictureBox>();

        bool mCloseFlag = false;
        Region mDlgRegion;

        private MainFrame dlg_MainFrame;

        /// <summary>
        /// Refreshed from the Program Files special folder on every mouse-down; it is used only as
        /// the fallback location for the BT tool.
        /// </summary>
        string mProgramFilesPath = string.Empty;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 디자이너에서 생성한 코드

        /// <summary> 
        /// 디자이너 지원에 필요한 메서드입니다. 
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
        /// </summary>
        private void InitializeComponent()
        {
            this.AutoScaleMode = AutoScaleMode.None;
            this.Text = "Dlg_MenuMode";
        }

        #endregion


        /// <summary>
        /// 생성자
        /// </summary>
        public Dlg_MenuMode(MainFrame parent)
        {
            InitializeComponent();

            dlg_MainFrame = parent;

            this.StartPosition = FormStartPosition.Manual;
            this.SetBounds(0, 0, 150, 140);
            // The menu opens 270 pixels right of and 88 pixels below MainFrame's top-left corner.
            this.Location = new Point(parent.Location.X + 270, parent.Location.Y + 88);
            this.BackgroundImage = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "PopUp_Etc.png");

            for (int i = 0; i < 4; i++)
            {
                pic_Menu[i] = new PictureBox();
                // Items stack 30 pixels apart starting at y = 12: the fourth item (i = 3) sits at
                // y = 102 and ends at y = 125, inside the 140-pixel-high form.
                pic_Menu[i].SetBounds(12, 12 + (i * 30), 124, 23);
                pic_Menu[i].BackColor = Color.Transparent;
                this.Controls.Add(pic_Menu[i]);

                pic_Menu[i].MouseDown += new MouseEventHandler(pic_Menu_MouseDown);
                pic_Menu[i].MouseUp += new MouseEventHandler(pic_Menu_MouseUp);

                lst_Menu.Add(pic_Menu[i]);
            }

            pic_Menu[0].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "PopUp_Mode_Robot_Up.png");
            pic_Menu[1].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "PopUp_Mode_BT_Up.png");
            pic_Menu[2].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "PopUp_Mode_RC12_Up.png");
            pic_Menu[3].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "PopUp_Mode_RC10_Up.png");

            pic_OK.Visible = false;
            pic_Cancel.Visible = false;

            mPath.StartFigure();
            //원그리기
            mPath.AddArc(new Rectangle(1, 1, 10, 10), 180, 90);                                //왼쪽상단  
            mPath.AddArc(new Rectangle(this.ClientRectangle.Right - 10-2, 1, 10, 10), 180+90, 90);   //오른쪽상단
            mPath.AddArc(new Rectangle(this.ClientRectangle.Right - 10-2, this.ClientRectangle.Bottom - 10-2, 9, 9), 0, 90);   //오른쪽하단
            mPath.AddArc(new Rectangle(1, this.ClientRectangle.Bottom - 10-2, 10, 10), 90, 90);   //왼쪽하단
            mPath.CloseFigure();

            mDlgRegion = new Region(mPath);
            this.Region = mDlgRegion;
        }

        protected override void WndProc(ref Message m)
        {
            // Base handling runs first. 0x0046 arrives before any move, resize or Z-order change,
            // and it closes the menu once OnPaint has set mCloseFlag.
            base.WndProc(ref m);

            //메시지 번호 : Win32 User Messages : WM_WINDOWPOSCHANGING(번호 : 0x0046)
            if (m.Msg == 0x0046)
            {
                if (mCloseFlag)
                    Close();
            }
        }

        /// <summary>
        /// 페인트 이벤트 오버라이드
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            mCloseFlag = true;
        }

        /// <summary>
        /// The base method is not called, so the form raises no MouseMove event.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
        }

        /// <summary>
        /// 리모콘 그림 MouseDown 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void pic_Menu_MouseDown(object sender, MouseEventArgs e)
        {
            mProgramFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

            //MouseDown 마우스가 눌리는 순간 이벤트
            if (lst_Menu.IndexOf((System.Windows.Forms.PictureBox)sender) == 0)
            {
                pic_Menu[0].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "PopUp_Mode_Robot_Down.png");

                // Blocks until the ISP prompt closes; the path below is then built from the
                // working directory as it is at that moment.
                mIspMsg.ShowDialog(dlg_MainFrame);
                string dlUtilpath = Environment.CurrentDirectory;
                int index = dlUtilpath.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                // Keeps everything up to and including the last separator, which is the parent
                // folder: C:\A\B becomes C:\A\ and then C:\A\FirmDownload.
                dlUtilpath = dlUtilpath.Remove(index + 1);
                dlUtilpath += "FirmDownload";


                if (mIspMsg.DlgResult == DialogResult.OK)
                {
                    try
                    {
                        // The first attempt uses the FirmDownload folder that sits beside the
                        // working directory.
                        Process.Start(dlUtilpath + "\\FirmDownload.exe"); //solution version이 포함되어 있으므로,예외처리 추가
                    }
                    catch{
                        // If the first start throws, this falls back to a FirmDownload subfolder
                        // of the working directory; an exception thrown here leaves the handler.
                        Process.Start(Environment.CurrentDirectory + "\\FirmDownload\\FirmDownload.exe");
                    }
                    
                }
                // The release went to the ISP prompt: close the menu here (see pic_Menu_MouseUp)
                Close();
            }
            else if (lst_Menu.IndexOf((System.Windows.Forms.PictureBox)sender) == 1)
            {
                pic_Menu[1].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "PopUp_Mode_BT_Down.png");

                //BT 모드
                try
                {
                    // BT first tries the Bluetooth subfolder of the working directory.
                    Process.Start(Environment.CurrentDirectory + "\\Bluetooth\\BTPairingTool.exe");
                }
                catch
                {
                    
                    // The fallback path lies under Program Files and is built with
                    // MainFrame.PRODUCT_VERSION; if this start also throws, the exception
                    // propagates. The menu stays open until mouse-up closes it.
                    Process.Start(mProgramFilesPath + "\\GalbeTro\\Rogic " + MainFrame.PRODUCT_VERSION + "\\Bluetooth\\BTPairingTool.exe");
                    // window7일 때는 C:\Program File(32비트) -> C:\Program File (64비트)
                }
            }
            else if (lst_Menu.IndexOf((System.Windows.Forms.PictureBox)sender) == 2)
            {
                // RC12 and RC10 only show their pressed image here; their dialogs open on
                // mouse-up.
                pic_Menu[2].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "PopUp_Mode_RC12_Down.png");
            }
            else if (lst_Menu.IndexOf((System.Windows.Forms.PictureBox)sender) == 3)
            {
                pic_Menu[3].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "PopUp_Mode_RC10_Down.png");
            }
        }

        /// <summary>
        /// 리모콘 그림 MouseUp 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void pic_Menu_MouseUp(object sender, MouseEventArgs e)
        {
            if (lst_Menu.IndexOf((System.Windows.Forms.PictureBox)sender) == 0)
			{
                pic_Menu[0].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "PopUp_Mode_Robot_Up.png");
			}
			else if (lst_Menu.IndexOf((System.Windows.Forms.PictureBox)sender) == 1)
			{
				pic_Menu[1].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "PopUp_Mode_BT_Up.png");
			}
			else if (lst_Menu.IndexOf((System.Windows.Forms.PictureBox)sender) == 2)
			{
				pic_Menu[2].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "PopUp_Mode_RC12_Up.png");
				
                // A new virtual remote dialog is created on each release and shown modally with no
                // owner argument; the menu closes only after it returns.
                Dlg_VirtualRemocon12 dlg = new Dlg_VirtualRemocon12(dlg_MainFrame);
                dlg.ShowDialog();
			}
			else if (lst_Menu.IndexOf((System.Windows.Forms.PictureBox)sender) == 3)
			{
				pic_Menu[3].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "PopUp_Mode_RC10_Up.png");
				
                Dlg_VirtualRemocon10 dlg = new Dlg_VirtualRemocon10(dlg_MainFrame);
                dlg.ShowDialog();
			}
            // WM_WINDOWPOSCHANGING closes the menu on Windows only: close it after any item
            Close();
        }
    }
}
