/*
 * Models an eight-key RF remote chip: a settings dialog stores which keys are flagged, and the
 * chip draws those keys as numbers on its face. Each chip creates and owns a RemoteControlEnd
 * chip, linked forward as NextChip and backward through PreChip, ParentChip and OriginParentChip.
 * Clone goes through the copy constructor, which clones the origin's dialog and then copies its
 * key flags and images across with ElementOrder. Draw paints the chip image, selection tint,
 * visibility icon and key label into mBgImg, then hands off to base.Draw.
 */
using Microsoft.Win32;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using ChipsDialogue;
using NewRogic;
using Garvoro;

namespace Garvoro.ClientArea.BaseChip.SubChips
{
    public class RFControl8Key : BaseChip
    {
        /// <summary>
        /// Casts the shared mChipDlg field to the RF dialog type; the setter ignores any value
        /// assigned.
        /// </summary>
        public Dlg_SetRF8Key GetRemoteControlDlg
        {
            get {
                return (Dlg_SetRF8Key)mChipDlg;
            }
            set {
            }
        }

        public RFControl8Key()
        {
            mSubchipkind = 154;
            mNewchipFlag = true;

            mSelectFlag = false;
            mVisible = true;
            mEnable = true;
            mSize = new Size(82, 56);

            mLinkImg = new Bitmap((Image)MainFrame.mResource.GetObject("Link_Ver"));
            mVisibleImg = new Bitmap((Image)MainFrame.mResource.GetObject("Chips_If_Show"));
            mInvisibleImg = new Bitmap((Image)MainFrame.mResource.GetObject("Chips_If_Hide"));
            // Empty 41x6 bitmap used as the unlinked image.
            mUnLinkImg = new Bitmap(41, 6);

            mBgImg = new Bitmap(mSize.Width, mSize.Height);
            // mBaseGr draws into mBgImg, so everything Draw renders goes into this chip-sized
            // buffer.
            mBaseGr = Graphics.FromImage(mBgImg);

            mChipImg = (Image)MainFrame.mResource.GetObject("Chips_RF8Key");

            mChipDlg = new Dlg_SetRF8Key();
            mChipDlg.DlgParentChip = this;
            mArray = new ArrayList();

            // The end chip is linked both ways: this chip points forward to it, and it points back
            // to this chip as predecessor, parent and origin parent.
            mEndChip = new RemoteControlEnd();
            NextChip = mEndChip;

            mEndChip.PreChip = this;
            mEndChip.ParentChip = this;
            mEndChip.OriginParentChip = this;
        }

        /// <summary>
        /// Repeats the default setup rather than chaining to the other constructor. BelongFunction
        /// is copied into a new StringBuilder, while mParentChip and mChipInfo are taken by
        /// reference from the origin.
        /// </summary>
        public RFControl8Key(RFControl8Key origin)
        {
            mSubchipkind = 154;
            mNewchipFlag = true;

            mSelectFlag = false;
            mVisible = true;
            mEnable = true;
            mSize = new Size(82,56);

            mLinkImg = new Bitmap((Image)MainFrame.mResource.GetObject("Link_Ver"));
            mVisibleImg = new Bitmap((Image)MainFrame.mResource.GetObject("Chips_If_Show"));
            mInvisibleImg = new Bitmap((Image)MainFrame.mResource.GetObject("Chips_If_Hide"));
            mUnLinkImg = new Bitmap(41, 6);

            mBgImg = new Bitmap(mSize.Width, mSize.Height);
            mBaseGr = Graphics.FromImage(mBgImg);

            mChipImg = (Image)MainFrame.mResource.GetObject("Chips_RF8Key");

            mBelongFunction = new StringBuilder(origin.BelongFunction.ToString());
            mParentChip = origin.mParentChip;

            mChipDlg = (Dlg_SetRF8Key)origin.GetDialog.Clone();
            // Must follow the assignment above, because ElementOrder writes into mChipDlg and
            // reads from the origin's dialog.
            ElementOrder((Dlg_SetRF8Key)origin.GetDialog);
            mChipDlg.DlgParentChip = this;
            mChipInfo = origin.mChipInfo;
            mArray = new ArrayList();

            mEndChip = new RemoteControlEnd();
            mEndChip.BelongFunction.Append(origin.mBelongFunction.ToString());

            NextChip = EndChip;
            EndChip.PreChip = this;
            mEndChip.ParentChip = this;
            mEndChip.OriginParentChip = this;

            // Replaces the empty list created above with the result of AlignmentArray on the
            // origin.
            mArray = AlignmentArray(origin);  
        }

        /// <summary>
        /// Copies state from the origin dialog into this chip's dialog: 12 key flags, ten button
        /// images and 24 remote images. Images are assigned by reference, not duplicated.
        /// </summary>
        public void ElementOrder(Dlg_SetRF8Key origin)
        {
            Dlg_SetRF8Key inputDlg = new Dlg_SetRF8Key();
            inputDlg = (Dlg_SetRF8Key)mChipDlg;

            // Twelve flags, one for each ButtonFlag value from 0 to 11.
            for (int j = 0; j < 12; j++)
            {
                inputDlg.ImgFlag[j] = origin.ImgFlag[j];
            }

            inputDlg.picBtnL1.Image = origin.picBtnL1.Image;
            inputDlg.picBtnUp.Image = origin.picBtnUp.Image;
            inputDlg.picBtnDown.Image = origin.picBtnDown.Image;
            inputDlg.picBtnLeft.Image = origin.picBtnLeft.Image;
            inputDlg.picBtnRight.Image = origin.picBtnRight.Image;
            inputDlg.picBtnR1.Image = origin.picBtnR1.Image;
            inputDlg.picBtnV.Image = origin.picBtnV.Image;
            inputDlg.picBtnX.Image = origin.picBtnX.Image;
            inputDlg.picBtnE.Image = origin.picBtnE.Image;
            inputDlg.picBtnO.Image = origin.picBtnO.Image;

            for (int i = 0; i < 24; i++)
            {
                inputDlg.ImgRemocon[i] = origin.ImgRemocon[i];
            }
        }

        public override void DlgOpen()
        {
            ((Form)((Dlg_SetRF8Key)mChipDlg)).ShowDialog();
        }

        public override object Clone()
        {
            return new RFControl8Key(this);
        }

        public override bool Draw(Graphics drawGr, Point pt, BaseChip thischip)
        {
            mLocation = mMousept;
            mRect = new Rectangle(mLocation, mSize);

            if (mSelectFlag)
            {
                mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height),GraphicsUnit.Pixel);
                // Overlays a semi-transparent tint (alpha 150) on the chip to mark it as selected.
                mBaseGr.FillRectangle(new SolidBrush(Color.FromArgb(150, 180, 0, 70)), mRect);
            }
            else
            {
                mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height),GraphicsUnit.Pixel);
            }
            if (mVisible)
            {
                mBaseGr.DrawImage(mVisibleImg, 2, 2, new Rectangle(0, 0, (int)mVisibleImg.Width, (int)mVisibleImg.Height),GraphicsUnit.Pixel);
            }
            else
            {
                // The source rectangle is sized from mVisibleImg even when the hidden icon is
                // drawn.
                mBaseGr.DrawImage(mInvisibleImg, 2, 2, new Rectangle(0, 0, (int)mVisibleImg.Width, (int)mVisibleImg.Height),GraphicsUnit.Pixel);
            }

            DrawString(mBaseGr);

            return base.Draw(drawGr, pt, thischip);
        }

        public override bool DrawString(Graphics drawGr)
        {
            mStrFormat.Alignment = StringAlignment.Center;
            mStrFormat.LineAlignment = StringAlignment.Near;

            Dlg_SetRF8Key inputDlg = (Dlg_SetRF8Key)mChipDlg;
            // Clears the label on every draw so key numbers do not pile up across repaints.
            mChipInfo.Remove(0, mChipInfo.Length);
            System.Collections.Generic.List<string> strGroup = new List<string>();

            // Maps flag indices to printed key numbers using ButtonFlag: UP→1, DOWN→2, LEFT→3,
            // RIGHT→4, V→5, X→6, E→7, O→8. The L1, R1, L2 and R2 flags never appear in the label.
            if (inputDlg.ImgFlag[8]) strGroup.Add("1");
            if (inputDlg.ImgFlag[10]) strGroup.Add("2");
            if (inputDlg.ImgFlag[11]) strGroup.Add("3");
            if (inputDlg.ImgFlag[9]) strGroup.Add("4");
            if (inputDlg.ImgFlag[4]) strGroup.Add("5");
            if (inputDlg.ImgFlag[6]) strGroup.Add("6");
            if (inputDlg.ImgFlag[7]) strGroup.Add("7");
            if (inputDlg.ImgFlag[5]) strGroup.Add("8");

                string strChipInfo = string.Empty;
            // Joins the numbers with three spaces; for example, UP and V flagged gives "1   5".
            // With no flags set the label stays empty.
            if (strGroup.Count > 0)
            {
                StringBuilder temp = new StringBuilder();
                for (int i = 0; i < strGroup.Count; i++)
                {
                    temp.Append(strGroup[i]);
                    if (i < strGroup.Count-1)
                    {
                        temp.Append("   ");
                    }
                }
                strChipInfo = temp.ToString();
            }

            mChipInfo = mChipInfo.Append(strChipInfo);
            // Draws the label in bold 15-pixel Arial, in a box whose top is at mRect.Height / 2 +
            // 5, which is 33 for the 56-pixel chip.
            drawGr.DrawString(mChipInfo.ToString(), new Font(new FontFamily("Arial"), 15, FontStyle.Bold, GraphicsUnit.Pixel), Brushes.White,new Rectangle(mRect.Left, mRect.Height / 2 + 5, mRect.Width, mRect.Height / 2 + 5), mStrFormat);
            return true;
        }

        /// <summary>
        /// Declared with new to hide a base member of the same name; the values index ImgFlag.
        /// </summary>
        new public enum ButtonFlag
        {
            L2_BTNDOWN = 0,
            R2_BTNDOWN = 1,
            L1_BTNDOWN = 2,
            R1_BTNDOWN = 3,
            V_BTNDOWN = 4,
            O_BTNDOWN = 5,
            X_BTNDOWN = 6,
            E_BTNDOWN = 7,
            UP_BTNDOWN = 8,
            RIGHT_BTNDOWN = 9,
            DOWN_BTNDOWN = 10,
            LEFT_BTNDOWN = 11,
        }
    }
}
