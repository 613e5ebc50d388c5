/*
 * Shows a borderless 300 by 200 error prompt clipped to a rounded outline, with picture-box OK and
 * Cancel buttons drawn from images in the folder built from MainFrame.mPath and
 * MainFrame.mChipImgPath. Pressing a button swaps in its down image and records OK or Cancel
 * through Result, and releasing restores the up image. Enter records OK and closes the window,
 * while Escape only closes it. After the window closes, the caller reads the recorded choice from
 * DlgResult.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using NewRogic;

namespace ChipsDialogue
{
    public class MsgDlg_IspMsg : BaseForm
    {
        private System.ComponentModel.IContainer components = null;

        private Region mDlgRegion;
        /// <summary>
        /// Holds the enum default, DialogResult.None, until a button press or the Enter key calls
        /// Result.
        /// </summary>
        private DialogResult mDlgResult;

        protected override void Dispose(bool disposing)
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Text = "MsgDlg_IspMsg";
        }

        GraphicsPath mPath = new GraphicsPath();

        public MsgDlg_IspMsg()
            : base()
        {
            InitializeComponent();

            this.FormBorderStyle = FormBorderStyle.None;

            this.BackgroundImage = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/ispErrMsg.png");

            this.StartPosition = FormStartPosition.CenterParent;
            // The size must be set before the buttons and the corner arcs below read
            // ClientRectangle. With no border the client area is the full 300 by 200, so both
            // buttons sit at y = 140.
            this.Size = new Size(300, 200);

            this.pic_OK.SetBounds(40, this.ClientRectangle.Bottom - 60, 102, 39);
            this.pic_OK.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/OK_Button_Gray_Up.png");
            this.pic_OK.MouseDown += new MouseEventHandler(pic_OK_MouseDown);
            this.pic_OK.MouseUp += new MouseEventHandler(pic_OK_MouseUp);
            this.pic_OK.Click += new EventHandler(pic_OK_Click);
            
            this.pic_Cancel.SetBounds( 163, this.ClientRectangle.Bottom - 60, 102, 39 );
            this.pic_Cancel.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Cancel_Button_Gray_Up.png");
            this.pic_Cancel.MouseDown += new MouseEventHandler(pic_Cancel_MouseDown);
            this.pic_Cancel.MouseUp += new MouseEventHandler(pic_Cancel_MouseUp);
            this.pic_Cancel.Click += new EventHandler(pic_Cancel_Click);

            this.Controls.Add(this.pic_OK);
            this.Controls.Add(this.pic_Cancel);

            // Traces four 90-degree corner arcs clockwise from the top-left, and CloseFigure joins
            // them with straight edges. For a 300-wide client the right-hand arcs start at x =
            // 288.
            mPath.StartFigure();
            mPath.AddArc(new Rectangle(1, 1, 10, 10), 180, 90);
            mPath.AddArc(new Rectangle(this.ClientRectangle.Right - 12, 1, 10, 10), 270, 90);
            mPath.AddArc(new Rectangle(this.ClientRectangle.Right - 12, this.ClientRectangle.Bottom - 12, 9, 9), 0, 90);
            mPath.AddArc(new Rectangle(1, this.ClientRectangle.Bottom - 12, 10, 10), 90, 90);
            mPath.CloseFigure();

            mDlgRegion = new Region(mPath);
            // Outside this region the form is neither drawn nor given mouse input, which produces
            // the rounded outline.
            this.Region = mDlgRegion;             
        }

        /// <summary>
        /// Returns whatever Result last stored, so it is meaningful only after the dialog has
        /// closed.
        /// </summary>
        public DialogResult DlgResult
        {
            get
            {
                return mDlgResult;
            }
            set
            {
            }
        }

        /// <summary>
        /// Closing here relies on MouseDown having already stored OK, because the press comes
        /// before the click.
        /// </summary>
        protected override void pic_OK_Click(Object sender, System.EventArgs e)
        {
            Close();
        }
 
        /// <summary>
        /// Escape keeps the last stored result, which is None if no button was pressed.
        /// </summary>
        protected override void form_keydown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                Result(true);
                this.Close();
                return;
            }

            if (e.KeyCode == Keys.Escape)
            {
                this.Close();
            }
        }

        /// <summary>
        /// The result is stored on press rather than release, so OK stays recorded even if the
        /// pointer leaves the button before release.
        /// </summary>
        protected override void pic_OK_MouseDown(Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.pic_OK.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/OK_Button_Gray_Down.png");
            Result(true);
        }

        protected override void pic_OK_MouseUp(Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.pic_OK.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/OK_Button_Gray_Up.png");
        }

        protected override void pic_Cancel_MouseDown(Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.pic_Cancel.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Cancel_Button_Gray_Down.png");
            Result(false);
        }

        protected override void pic_Cancel_MouseUp(Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.pic_Cancel.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Cancel_Button_Gray_Up.png");
        }

        /// <summary>
        /// Maps true to OK and false to Cancel, stores the value for DlgResult and returns it.
        /// </summary>
        private DialogResult Result(bool bFlag)
        {
            if (bFlag == true) 
            {
                mDlgResult = DialogResult.OK;
            }
            else 
            {
                mDlgResult = DialogResult.Cancel;
            }

            return mDlgResult;
        }
    }
}
