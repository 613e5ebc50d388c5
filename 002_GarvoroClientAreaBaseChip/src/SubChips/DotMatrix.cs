/*
 * Defines a dot-matrix chip that pairs an 82x56 chip picture with a Dlg_SetMatrix dialog kept in
 * mChipDlg. Clone goes through the copy constructor. That constructor clones the origin's dialog,
 * and ElementOrder then carries over the picture, rotate flag, port choice and 5x7 dot grid.
 * DlgOpen shows that same dialog modally, so the user's settings are what DrawString reads on the
 * next Draw. Draw composes the chip picture, an optional selection tint and the port text in the
 * chip's own bitmap, then returns BaseChip.Draw's result.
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
    public class DotMatrix : BaseChip
    {
        /// <summary>
        /// Typed view of mChipDlg; the getter's cast throws InvalidCastException if mChipDlg holds
        /// any other dialog type.
        /// </summary>
        public Dlg_SetMatrix GetMatrixDlg
        {
            get { return (Dlg_SetMatrix)mChipDlg; }
            set { mChipDlg = value; }
        }

        /// <summary>
        ///기본 생성자 
        /// </summary>
        public DotMatrix()
        {
            // Starting state for a fresh chip: new, unselected, enabled, 82x56; the copy
            // constructor repeats these values rather than taking them from the origin.
            mSubchipkind = 50;
            mNewchipFlag = true;
            mSelectFlag = false;
            mEnable = true;
            mSize = new Size(82, 56);
            mLinkImg = new Bitmap(Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Link_Ver.png"));
            mUnLinkImg = new Bitmap(41, 6);
            mBgImg = new Bitmap(mSize.Width, mSize.Height);
            // mBaseGr paints into mBgImg, and Draw and DrawString draw through it rather than onto
            // the caller's Graphics.
            mBaseGr = Graphics.FromImage(mBgImg);
            mChipImg = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_LDM.png");
            mChipDlg = new Dlg_SetMatrix();
            mChipDlg.DlgParentChip = this;
        }

        /// <summary>
        /// 원본에서 복사함
        /// </summary>
        /// <param name="origin"></param>
        public DotMatrix(DotMatrix origin)
        {
            mSubchipkind = 50;
            mNewchipFlag = true;
            mSelectFlag = false;
            mEnable = true;
            mSize = new Size(82, 56);
            mLinkImg = new Bitmap(Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Link_Ver.png"));
            mUnLinkImg = new Bitmap(41, 6);
            mBgImg = new Bitmap(mSize.Width, mSize.Height);
            mBaseGr = Graphics.FromImage(mBgImg);
            mChipImg = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_LDM.png");
            // The function text gets its own StringBuilder, while mParentChip is the same
            // reference the origin holds.
            mBelongFunction = new StringBuilder(origin.BelongFunction.ToString());
            mParentChip = origin.mParentChip;
            // The dialog is cloned first so ElementOrder has a target to write the origin's live
            // settings into. Only after that is the cloned dialog pointed at this chip instead of
            // the origin.
            mChipDlg = (Dlg_SetMatrix)origin.GetDialog.Clone();
            ElementOrder((Dlg_SetMatrix)origin.GetDialog);
            mChipDlg.DlgParentChip = this;
            // The chip info gets a separate builder, so DrawString on the copy leaves the origin's
            // text alone.
            mChipInfo = new StringBuilder(origin.mChipInfo.ToString());
        }

        /// <summary>
        /// 원본에서 변경된 사항을 찾아 복사함
        /// </summary>
        /// <param name="origin">원본 Dlg</param>
        public void ElementOrder(Dlg_SetMatrix origin)
        {
            Dlg_SetMatrix now = new Dlg_SetMatrix();
            now = (Dlg_SetMatrix)this.mChipDlg;

            // The picture is the same Image object as the origin's. The grid is copied cell by
            // cell, 5 × 7 = 35 cells, so both dialogs' arrays must be at least that size.
            now.PicMatrix.Image = origin.PicMatrix.Image;
            now.FlagRotate = origin.FlagRotate;
            now.ComboPort.SelectedIndex = origin.ComboPort.SelectedIndex;

            for (int i = 0; i < 5; i++)
                for (int j = 0; j < 7; j++)
                    now.ArrayMatrix[i, j] = origin.ArrayMatrix[i, j];
        }
        
        /// <summary>
        /// 다이얼로그창을 오픈함
        /// </summary>
        public override void DlgOpen()
        {
            Dlg_SetMatrix now = new Dlg_SetMatrix();
            now = (Dlg_SetMatrix)this.mChipDlg;

            // ShowDialog blocks until the user closes it; because this is the chip's own mChipDlg,
            // the edits stay with the chip.
            now.ShowDialog();
        }
        
        /// <summary>
        /// 복사
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new DotMatrix(this);
        }
        
        /// <summary>
        /// 드로우 관련 함수
        /// </summary>
        /// <param name="drawGr"></param>
        /// <param name="pt"></param>
        /// <param name="thischip"></param>
        /// <returns></returns>
        public override bool Draw(Graphics drawGr, Point pt, BaseChip thischip)
        {
            // The chip is placed at mMousept on every draw; for example, (100,40) with size 82x56
            // gives a rectangle from (100,40) to (182,96).
            mLocation = mMousept;
            mRect = new Rectangle(mLocation, mSize);

            if(mSelectFlag)
            {
                // The source area is the bitmap size (82x56) from the picture's top-left. Alpha
                // 150 of 255 lets the picture show through the blue tint.
                mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                using (SolidBrush selBrush = new SolidBrush(Color.FromArgb(150, 0, 128, 180)))
                    mBaseGr.FillRectangle(selBrush, mRect);
            }
            else
            {
                mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
            }
            
            DrawString(mBaseGr);
            return base.Draw(drawGr, pt, thischip);
        }

        /// <summary>
        /// 칩에 정보를 출력해줌
        /// </summary>
        /// <param name="drawGr"></param>
        /// <returns></returns>
        public override bool DrawString(Graphics drawGr)
        {    
            mStrFormat.Alignment = StringAlignment.Center;
            mStrFormat.LineAlignment = StringAlignment.Near;

            Dlg_SetMatrix now = (Dlg_SetMatrix)this.mChipDlg;

            // The builder is emptied and refilled from the port combo's shown text, so it tracks
            // the dialog on each draw.
            mChipInfo.Remove(0, mChipInfo.Length);
            mChipInfo.Append(now.ComboPort.Text);

            // The text band's y is mRect.Height / 2 and is not offset by mRect.Top. For a 56-high
            // chip it starts at y 28, is 82 wide and 28 high, and the text is centered across it
            // and aligned to its top.
            using (Font infoFont = new Font("Arial", 15, FontStyle.Bold, GraphicsUnit.Pixel))
                drawGr.DrawString(mChipInfo.ToString(), infoFont, Brushes.White, new Rectangle(mRect.Left, mRect.Height / 2, mRect.Width, mRect.Height / 2), mStrFormat);

            return true;
        }
    }
}
