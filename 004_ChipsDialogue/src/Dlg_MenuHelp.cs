/*
 * Shows a small popup menu beside the main window with one item, drawn as an image, that opens the
 * About dialog. The constructor sizes the form and places it relative to MainFrame, builds the
 * item, hides the inherited OK and Cancel pictures and clips the form to a rounded rectangle.
 * Pressing the item swaps in its pressed image and shows About modally. Releasing it restores the
 * normal image. OnPaint sets mCloseFlag, and from then on WndProc closes the form at its next
 * window position change.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NewRogic;

namespace ChipsDialogue
{
    public class Dlg_MenuHelp : BaseForm
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Rounded outline, built once in the constructor and turned into the clipping region.
        /// </summary>
        private System.Drawing.Drawing2D.GraphicsPath mPath = new System.Drawing.Drawing2D.GraphicsPath();
        private Dlg_About mDlgAbout = new Dlg_About();

        PictureBox[] pic_Menu = new PictureBox[2];
        List<PictureBox> lst_Menu = new List<PictureBox>();

        /// <summary>
        /// Stays false until the first paint, so position changes made while the form is first
        /// being shown do not close it.
        /// </summary>
        bool mCloseFlag = false;
        Region mDlgRegion;

        private MainFrame dlg_MainFrame;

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
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Text = "Dlg_MenuHelp";
        }

        #endregion


        /// <summary>
        /// 생성자
        /// </summary>
        public Dlg_MenuHelp(MainFrame parent)
        {
            InitializeComponent();

            dlg_MainFrame = parent;

            this.StartPosition = FormStartPosition.Manual;
            // The size is set before the rounded path below because the arcs are placed from
            // ClientRectangle.
            this.SetBounds(0, 0, 150, 108);
            // The menu opens at a fixed offset: 350 pixels right of and 88 pixels below
            // MainFrame's top-left corner.
            this.Location = new Point(parent.Location.X + 350, parent.Location.Y + 88);
            this.BackgroundImage = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "PopUp_Etc.png");


            pic_Menu[0] = new PictureBox();
            pic_Menu[0].SetBounds(15, 10, 100, 23);
            this.Controls.Add(pic_Menu[0]);

            pic_Menu[0].MouseDown += new MouseEventHandler(pic_Menu_MouseDown);
            pic_Menu[0].MouseUp += new MouseEventHandler(pic_Menu_MouseUp);

            pic_Menu[0].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "Dlg_MenuHelp_About_Up.png");

            lst_Menu.Add(pic_Menu[0]);

            pic_OK.Visible = false;
            pic_Cancel.Visible = false;

            mPath.StartFigure();
            //원그리기
            mPath.AddArc(new Rectangle(1, 1, 10, 10), 180, 90);                                //왼쪽상단  
            // The right-hand arcs start 12 pixels left of the client's right edge, so the 10-pixel
            // corner sits just inside it; the bottom arcs likewise start 12 pixels above the
            // bottom edge.
            mPath.AddArc(new Rectangle(this.ClientRectangle.Right - 10 - 2, 1, 10, 10), 180 + 90, 90);//오른쪽 상단
            mPath.AddArc(new Rectangle(this.ClientRectangle.Right - 10 - 2, this.ClientRectangle.Bottom - 10 - 2, 9, 9), 0, 90);   //오른쪽하단
            mPath.AddArc(new Rectangle(1, this.ClientRectangle.Bottom - 10 - 2, 10, 10), 90, 90);    //왼쪽 하단
            mPath.CloseFigure();

            mDlgRegion = new Region(mPath);
            this.Region = mDlgRegion;
        }

        protected override void WndProc(ref Message m)
        {
            // WM_WINDOWPOSCHANGING arrives before any move, resize or Z-order change of this form.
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
            //MouseDown 마우스가 눌리는 순간 이벤트
            pic_Menu[0].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "Dlg_MenuHelp_About_Down.png");

            // ShowDialog blocks here until About closes; the same Dlg_About instance is reused on
            // every press.
            mDlgAbout.ShowDialog(dlg_MainFrame);
        }

        /// <summary>
        /// 리모콘 그림 MouseUp 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void pic_Menu_MouseUp(object sender, MouseEventArgs e)
        {
            pic_Menu[0].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "Dlg_MenuHelp_About_Up.png");
        }
    }
}
