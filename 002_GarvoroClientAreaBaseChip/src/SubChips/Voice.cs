/*
 * Defines the Voice chip, whose one setting is a port choice in a Dlg_SetVoice. Clone goes through
 * the copy constructor: that clones the origin's dialog, copies the selected port index with
 * ElementOrder, and binds the dialog to the copy. DlgOpen shows the stored dialog modally. Draw
 * composes the picture, a selection tint when selected, and the chosen port's text in the chip's
 * own bitmap, then returns BaseChip.Draw's result.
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
    public class Voice : BaseChip
    {
        /// <summary>
        /// Typed view of mChipDlg; the getter's cast throws if another dialog type was stored.
        /// </summary>
        public Dlg_SetVoice GetVoiceDlg
        {
            get { return (Dlg_SetVoice)mChipDlg; }
            set { mChipDlg = value; }
        }

        public Voice()
        {
            // Fresh-chip state with kind value 40, repeated in the copy constructor.
            mSubchipkind = 40;
            mNewchipFlag = true;
            mSelectFlag = false;
            mEnable = true;
            mSize = new Size(82, 56);
            mLinkImg = LoadBitmap(MainFrame.mPath + MainFrame.mChipImgPath + "/Link_Ver.png");
            mUnLinkImg = new Bitmap(41, 6);
            mBgImg = new Bitmap(mSize.Width, mSize.Height);
            mBaseGr = Graphics.FromImage(mBgImg);
            mChipImg = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_Voice.png");
            mChipDlg = new Dlg_SetVoice();
            mChipDlg.DlgParentChip = this;
        }

        public Voice(Voice origin)
        {
            mSubchipkind = 40;
            mNewchipFlag = true;
            mSelectFlag = false;
            mEnable = true;
            mSize = new Size(82, 56);
            mLinkImg = LoadBitmap(MainFrame.mPath + MainFrame.mChipImgPath + "/Link_Ver.png");
            mUnLinkImg = new Bitmap(41, 6);
            mBgImg = new Bitmap(mSize.Width, mSize.Height);
            mBaseGr = Graphics.FromImage(mBgImg);
            mChipImg = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_Voice.png");
            mBelongFunction = new StringBuilder(origin.BelongFunction.ToString());
            mParentChip = origin.mParentChip;
            // The clone receives the origin's port index next, and its parent is then changed to
            // this chip.
            mChipDlg = (Dlg_SetVoice)origin.GetDialog.Clone();
            ElementOrder((Dlg_SetVoice)origin.GetDialog);
            mChipDlg.DlgParentChip = this;
            // The origin's StringBuilder is reused, so both chips write their label into the same
            // text.
            mChipInfo = origin.mChipInfo;
        }

        public void ElementOrder(Dlg_SetVoice origin)
        {
            Dlg_SetVoice now = new Dlg_SetVoice();
            now = (Dlg_SetVoice)this.mChipDlg;

            // Only the selected index is copied; the port text drawn later is whatever the combo
            // shows at that index.
            now.Comport.SelectedIndex = origin.Comport.SelectedIndex;
        }

        public override void DlgOpen()
        {
            Dlg_SetVoice now = new Dlg_SetVoice();
            now = (Dlg_SetVoice)this.mChipDlg;

            // ShowDialog blocks until the dialog closes, and the chosen port persists in mChipDlg.
            now.ShowDialog();
        }
        
        public override object Clone()
        {
            return new Voice(this);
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
            // The chip is positioned at mMousept on each draw; mRect adds the 82x56 size to it.
            mLocation = mMousept;
            mRect = new Rectangle(mLocation, mSize);

            if(mSelectFlag)
            {
                // The chip picture's 82x56 top-left area is drawn into mRect, and the selected
                // branch adds an alpha-150 blue overlay.
                mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                using (SolidBrush selBrush = new SolidBrush(Color.FromArgb(150, 0, 128, 180))) mBaseGr.FillRectangle(selBrush, mRect);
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

            Dlg_SetVoice now = (Dlg_SetVoice)this.mChipDlg;

            // The label is reset to the port combo's displayed text, so an empty selection draws
            // an empty label.
            mChipInfo.Remove(0, mChipInfo.Length);
            mChipInfo.Append(now.Comport.Text);
            
            // The text goes in a band at y = mRect.Height / 2 (28), 82 wide and 28 high, centered
            // across and aligned to its top.
            using (Font infoFont = new Font("Arial", 15, FontStyle.Bold, GraphicsUnit.Pixel)) drawGr.DrawString(mChipInfo.ToString(), infoFont, Brushes.White, new Rectangle(mRect.Left, mRect.Height / 2, mRect.Width, mRect.Height / 2), mStrFormat);

            return true;
        }
    }

}
