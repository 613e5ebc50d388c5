/*
 * Defines the Servo chip, whose settings are a Dlg_SetServo holding parallel arrays of text boxes,
 * check boxes and grid points. Clone runs through the copy constructor: it clones the origin's
 * dialog, ElementOrder copies each slot's text, check state and grid X/Y into it, and the dialog
 * is then bound to the copy. DrawString labels the chip with the first five check boxes' states.
 * Draw places the chip at the mouse point, composes picture, optional tint and label, then returns
 * BaseChip.Draw's result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using ChipsDialogue;
using NewRogic;

namespace Garvoro.ClientArea.BaseChip.SubChips
{
    public class Servo : BaseChip
    {
        /// <summary>
        /// The getter casts mChipDlg to Dlg_SetServo and throws InvalidCastException if it holds
        /// any other type.
        /// </summary>
        public Dlg_SetServo GetServoDlg
        {
            get { return (Dlg_SetServo)mChipDlg; }
            set { mChipDlg = value; }
        }

        public Servo()
        {
            // Fresh-chip state with kind value 30; both constructors set these same values.
            mSubchipkind = 30;
            mNewchipFlag = true;
            mSelectFlag = false;
            mEnable = true;
            mSize = new Size(82, 56);
            mLinkImg = LoadBitmap(MainFrame.mPath+MainFrame.mChipImgPath+"/Link_Ver.png");
            mUnLinkImg = new Bitmap(41,6);
            mBgImg = new Bitmap(mSize.Width, mSize.Height);
            mBaseGr = Graphics.FromImage(mBgImg);
            mChipImg = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_Servo.png");
            mChipDlg = new Dlg_SetServo();
            mChipDlg.DlgParentChip = this;
        }

        public Servo(Servo origin)
        {
            mSubchipkind = 30;
            mNewchipFlag = true;
            mSelectFlag = false;
            mEnable = true;
            mSize = new Size(82, 56);
            mLinkImg = LoadBitmap(MainFrame.mPath + MainFrame.mChipImgPath + "/Link_Ver.png");
            mUnLinkImg = new Bitmap(41,6);
            mBgImg = new Bitmap(mSize.Width, mSize.Height);
            mBaseGr = Graphics.FromImage(mBgImg);
            mChipImg = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_Servo.png");
            mBelongFunction = new StringBuilder(origin.BelongFunction.ToString());
            mParentChip = origin.mParentChip;
            // The dialog is cloned before ElementOrder so there is a target to receive the
            // origin's settings, and it is only bound to this chip afterwards.
            mChipDlg=(Dlg_SetServo)origin.GetDialog.Clone();
            ElementOrder((Dlg_SetServo)origin.GetDialog);
            mChipDlg.DlgParentChip = this;
            // The label builder is shared with the origin, so redrawing either chip rewrites the
            // text of both.
            mChipInfo=origin.mChipInfo;
        }

        public void ElementOrder(Dlg_SetServo origin)
        {
            Dlg_SetServo now = new Dlg_SetServo();
            now = (Dlg_SetServo)this.mChipDlg;

            // The loop bound comes from the new dialog's check boxes. The origin's TextBox,
            // CheckBox and GridTemp arrays, and this dialog's TextBox and GridTemp, must have at
            // least that many entries.
            for (int i = 0; i < now.CheckBox.Length; i++)
            {
                now.TextBox[i].Text = origin.TextBox[i].Text;
                now.CheckBox[i].Checked = origin.CheckBox[i].Checked;
                now.GridTemp[i].X = origin.GridTemp[i].X;
                now.GridTemp[i].Y = origin.GridTemp[i].Y;
            }
        }

        public override void DlgOpen()
        {
            Dlg_SetServo now = new Dlg_SetServo();
            now = (Dlg_SetServo)this.mChipDlg;

            // This is a modal call; edits stay in the chip's stored dialog and are read on the
            // next DrawString.
            now.ShowDialog();
        }

        public override bool Draw(Graphics drawGr, Point pt, BaseChip thischip)
        {
            // The position comes from mMousept; mRect is that point with the fixed 82x56 size.
            mLocation = mMousept;
            mRect = new Rectangle(mLocation, mSize);

            if(mSelectFlag)
            {
                // The selected branch paints the picture and then an alpha-150 blue fill, and the
                // other branch paints the picture only.
                mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                using (SolidBrush selBrush = new SolidBrush(Color.FromArgb(150, 0, 128, 180)))
                {
                    mBaseGr.FillRectangle(selBrush, mRect);
                }
            }
            else
            {
                mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
            }
            
            DrawString(mBaseGr);
            return base.Draw(drawGr, pt, thischip);
        }

        public override bool DrawString(Graphics drawGr)
        {
            mStrFormat.Alignment = StringAlignment.Center;
            mStrFormat.LineAlignment = StringAlignment.Near;

            Dlg_SetServo now = (Dlg_SetServo)this.mChipDlg;

            // The builder is rebuilt from check boxes 0–4 on every draw. For example, only boxes 1
            // and 4 checked gives "─ 2 ─ ─ 5 ". Fewer than five boxes throws.
            mChipInfo.Remove(0, mChipInfo.Length);
            // 출력을 깔끔하게 보이기 위한 문장
            if (now.CheckBox[0].Checked == true) { mChipInfo.Append("1 "); }
            else { mChipInfo.Append("─ "); }

            if (now.CheckBox[1].Checked == true) { mChipInfo.Append("2 "); }
            else { mChipInfo.Append("─ "); }

            if (now.CheckBox[2].Checked == true) { mChipInfo.Append("3 "); }
            else { mChipInfo.Append("─ "); }

            if (now.CheckBox[3].Checked == true) { mChipInfo.Append("4 "); }
            else { mChipInfo.Append("─ "); }

            if (now.CheckBox[4].Checked == true) { mChipInfo.Append("5 "); }
            else { mChipInfo.Append("─ "); }
            
            using (Font infoFont = new Font("Arial", 15, FontStyle.Bold, GraphicsUnit.Pixel))
            {
                // The band is at y = mRect.Height / 2 (28) and 28 high, centered across and
                // aligned to its top.
                drawGr.DrawString(mChipInfo.ToString(), infoFont, Brushes.White, new Rectangle(mRect.Left, mRect.Height / 2, mRect.Width, mRect.Height / 2), mStrFormat);
            }

            return true;
        }

        public override object Clone()
        {
            // The copy constructor gives the clone new drawing surfaces and its own dialog, but
            // the label builder is shared.
            return new Servo(this);
        }

    }

}
