/*
 * Defines the Off chip, whose settings live in a Dlg_SetOnOff built with false. Its label shows
 * which of five channel flags are set. Clone uses the copy constructor: that clones the origin's
 * dialog, copies the flag set over with ElementOrder, then binds the new dialog to the copy.
 * DlgOpen shows the stored dialog modally, and Draw composes the picture, an optional selection
 * tint and the flag label in the chip's own bitmap before returning BaseChip.Draw's result.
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
    public class Off : BaseChip
    {
        /// <summary>
        /// The getter casts mChipDlg to Dlg_SetOnOff; the setter discards the value it is given.
        /// </summary>
        public Dlg_SetOnOff GetOnOffDlg
        {
            get { return (Dlg_SetOnOff)mChipDlg; }
            set { }
        }
        
        public Off() 
        {
            // Fresh-chip state with kind value 70; the copy constructor sets the same values
            // instead of reading them from the origin.
            mSubchipkind = 70;
            mNewchipFlag = true;
            mSelectFlag = false;
            mEnable = true;
            mSize = new Size(82, 56);
            mLinkImg = LoadBitmap(MainFrame.mPath + MainFrame.mChipImgPath + "/Link_Ver.png");
            mUnLinkImg = new Bitmap(41, 6);
            mBgImg = new Bitmap(mSize.Width, mSize.Height);
            mBaseGr = Graphics.FromImage(mBgImg);
            mChipImg = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_Off.png");
            mChipDlg = new Dlg_SetOnOff(false);
            mChipDlg.DlgParentChip = this;
        }

        public Off(Off origin)
        {
            mSubchipkind = 70;
            mNewchipFlag = true;
            mSelectFlag = false;
            mEnable = true;
            mSize = new Size(82, 56);
            mLinkImg = LoadBitmap(MainFrame.mPath + MainFrame.mChipImgPath + "/Link_Ver.png");
            mUnLinkImg = new Bitmap(41, 6);
            mBgImg = new Bitmap(mSize.Width, mSize.Height);
            mBaseGr = Graphics.FromImage(mBgImg);
            mChipImg = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_Off.png");
            mBelongFunction = new StringBuilder(origin.BelongFunction.ToString());
            mParentChip = origin.mParentChip;
            // The cloned dialog is filled from the origin by ElementOrder before it is tied to
            // this chip.
            mChipDlg = (Dlg_SetOnOff)origin.GetDialog.Clone();
            ElementOrder((Dlg_SetOnOff)origin.GetDialog);
            mChipDlg.DlgParentChip = this;
            // mChipInfo is the origin's own StringBuilder. DrawString on either chip clears and
            // rewrites the text both of them hold.
            mChipInfo = origin.mChipInfo;
        }

        public void ElementOrder(Dlg_SetOnOff origin)
        {
            Dlg_SetOnOff now = new Dlg_SetOnOff(false);
            now = (Dlg_SetOnOff)this.mChipDlg;

            // The flag set is assigned from the origin's dialog as a single value rather than
            // element by element.
            now.ChkFlag = origin.ChkFlag;
        }

        public override void DlgOpen()
        {
            Dlg_SetOnOff now = new Dlg_SetOnOff(false);
            now = (Dlg_SetOnOff)this.mChipDlg;

            // The call is modal, and changes stay in mChipDlg for the next DrawString.
            now.ShowDialog();
        }
        
        /// <summary>
        /// 복사
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new Off(this);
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
            // The position follows mMousept on each draw, and mRect is that point plus the 82x56
            // size.
            mLocation = mMousept;
            mRect = new Rectangle(mLocation, mSize);

            if(mSelectFlag)
            {
                // The picture is drawn first, then a blue fill at alpha 150 of 255 goes over it,
                // so a selected chip reads as tinted, not hidden.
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

        /// <summary>
        /// 칩에 정보를 출력해줌
        /// </summary>
        /// <param name="drawGr"></param>
        /// <returns></returns>
        public override bool DrawString(Graphics drawGr)
        {
            // The text is centered horizontally and pinned to the top of the lower-half band
            // computed below.
            mStrFormat.Alignment = StringAlignment.Center;
            mStrFormat.LineAlignment = StringAlignment.Near;

            Dlg_SetOnOff now = (Dlg_SetOnOff)this.mChipDlg;
            
            // The label is rebuilt from flags 0–4, one slot each. For example, flags true, false,
            // true, false, false give "1 ─ 3 ─ ─ ". ChkFlag needs at least five entries, or
            // indexing throws.
            mChipInfo.Remove(0, mChipInfo.Length);

            // 출력을 깔끔하게 보이기 위한 문장
            if (now.ChkFlag[0] == true) { mChipInfo.Append("1 "); }
            else { mChipInfo.Append("─ "); }

            if (now.ChkFlag[1] == true) { mChipInfo.Append("2 "); }
            else { mChipInfo.Append("─ "); }

            if (now.ChkFlag[2] == true) { mChipInfo.Append("3 "); }
            else { mChipInfo.Append("─ "); }

            if (now.ChkFlag[3] == true) { mChipInfo.Append("4 "); }
            else { mChipInfo.Append("─ "); }

            if (now.ChkFlag[4] == true) { mChipInfo.Append("5 "); }
            else { mChipInfo.Append("─ "); }

            using (Font infoFont = new Font("Arial", 15, FontStyle.Bold, GraphicsUnit.Pixel))
            {
                // The band sits at y = mRect.Height / 2 (28 for this size) with height 28,
                // independent of mRect.Top.
                drawGr.DrawString(mChipInfo.ToString(), infoFont, Brushes.White, new Rectangle(mRect.Left, mRect.Height / 2, mRect.Width, mRect.Height / 2), mStrFormat);
            }

            return true;
        }
    }


}
