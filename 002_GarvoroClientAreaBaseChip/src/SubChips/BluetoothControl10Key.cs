/*
 * Defines the program chip for a ten-key Bluetooth remote control. The chip owns a settings dialog
 * whose per-button flags decide the label drawn on the chip, and a RemoteControlEnd chip that
 * closes its block. Both constructors create or clone the dialog and link the end chip as
 * NextChip, with back-references to this chip. The cloning constructor also copies the button
 * flags and images from the origin through ElementOrder. Draw paints the background, the selection
 * tint and the visibility icon into the chip's own bitmap. It then calls DrawString to build the
 * label from the dialog flags, and finally hands off to the base class.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ChipsDialogue;
using NewRogic;

namespace Garvoro.ClientArea.BaseChip.SubChips
{
    /// <summary>
    /// Bluetooth RemoteControl(10key)
    /// </summary>
    public class BluetoothControl10Key : BaseChip
    {
        #region Flag

        // Button Flag
        public enum ButtonFlag
        {
            /// <summary>
            /// Values run from 0 to 11 and index the dialog's ImgFlag array. ElementOrder copies
            /// LEFT_BTNDOWN + 1 = 12 entries, so LEFT_BTNDOWN must stay the last member; any button
            /// added after it would not be copied when a chip is cloned.
            /// </summary>
            L2_BTNDOWN = 0,
            R2_BTNDOWN,

            L1_BTNDOWN,
            R1_BTNDOWN,

            V_BTNDOWN,
            O_BTNDOWN,
            X_BTNDOWN,
            E_BTNDOWN,

            UP_BTNDOWN,
            RIGHT_BTNDOWN,
            DOWN_BTNDOWN,
            LEFT_BTNDOWN
        }
        #endregion

        #region Functions

        // Getters & Setters
        public Dlg_SetBluetoothRemocon10Key GetRemoteControlDlg
        {
            // Casts mChipDlg, which both constructors set to a Dlg_SetBluetoothRemocon10Key, so
            // the cast holds for chips built by this class.
            get { return (Dlg_SetBluetoothRemocon10Key)this.mChipDlg; }
            set { }
        }
        #endregion
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public BluetoothControl10Key()
        {
            // Kind, the 82x56 size and the default flags come first, because the background bitmap
            // created below takes its dimensions from mSize.
            this.mSubchipkind = (int)enBlockProp.BT_REMOTECONTROL;
            this.mNewchipFlag = true;

            this.mSelectFlag = false;
            this.mVisible = true;
            this.mEnable = true;
            this.mSize = new Size(82, 56);

            // The link and visibility icons come from the chip image folder under MainFrame.mPath.
            // mUnLinkImg is a blank 41x6 bitmap rather than a loaded file.
            this.mLinkImg = LoadBitmap(MainFrame.mPath + MainFrame.mChipImgPath + @"/" + @"Link_Ver.png");
            this.mVisibleImg = LoadBitmap(MainFrame.mPath + MainFrame.mChipImgPath + @"/" + @"Chips_If_Show.png");
            this.mInvisibleImg = LoadBitmap(MainFrame.mPath + MainFrame.mChipImgPath + @"/" + @"Chips_If_Hide.png");
            this.mUnLinkImg = new Bitmap(41, 6);
            // 조각의 배경이미지
            this.mBgImg = new Bitmap(this.mSize.Width, this.mSize.Height);
            // mBaseGr paints onto mBgImg. Draw and DrawString draw the chip's layers through it,
            // not through the Graphics passed in by the caller.
            this.mBaseGr = Graphics.FromImage(this.mBgImg);
            // Image.FromFile throws if the chip picture is missing from the folder, which makes
            // the constructor fail.
            this.mChipImg = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/" + @"Chips_BT_Remocon10.png");

            // The dialog keeps a back-reference to this chip. Its ImgFlag values later drive the
            // label built in DrawString.
            this.mChipDlg = new Dlg_SetBluetoothRemocon10Key();
            this.mChipDlg.DlgParentChip = this;

            this.mArray = new ArrayList();
            // The end chip closes this block: it becomes NextChip, and its PreChip, ParentChip and
            // OriginParentChip all point back to this chip.
            this.mEndChip = new RemoteControlEnd();

            this.NextChip = this.mEndChip;

            this.mEndChip.PreChip = this;
            this.mEndChip.ParentChip = this;
            this.mEndChip.OriginParentChip = this;
        }

        /// <summary>
        /// Cloning Constructor
        /// </summary>
        /// <param name="origin"></param>
        public BluetoothControl10Key(BluetoothControl10Key origin)
        {
            this.mSubchipkind = (int)enBlockProp.BT_REMOTECONTROL;
            this.mNewchipFlag = true;

            this.mSelectFlag = false;
            this.mVisible = true;
            this.mEnable = true;
            this.mSize = new Size(82, 56);

            this.mLinkImg = LoadBitmap(MainFrame.mPath + MainFrame.mChipImgPath + @"/" + @"Link_Ver.png");
            this.mVisibleImg = LoadBitmap(MainFrame.mPath + MainFrame.mChipImgPath + @"/" + @"Chips_If_Show.png");
            this.mInvisibleImg = LoadBitmap(MainFrame.mPath + MainFrame.mChipImgPath + @"/" + @"Chips_If_Hide.png");
            this.mUnLinkImg = new Bitmap(41, 6);
            // 조각의 배경이미지
            this.mBgImg = new Bitmap(this.mSize.Width, this.mSize.Height);
            this.mBaseGr = Graphics.FromImage(this.mBgImg);
            this.mChipImg = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/" + @"Chips_BT_Remocon10.png");

            // BelongFunction text is copied into a new StringBuilder, while the parent chip
            // reference is taken from the origin as is.
            this.mBelongFunction = new StringBuilder(origin.BelongFunction.ToString());
            this.mParentChip = origin.mParentChip;

            // The dialog is cloned first. ElementOrder then writes the origin dialog's button
            // flags and images into that clone, so the copy draws the same label as the origin.
            this.mChipDlg = (Dlg_SetBluetoothRemocon10Key)origin.GetDialog.Clone();
            this.ElementOrder((Dlg_SetBluetoothRemocon10Key)origin.GetDialog);
            this.mChipDlg.DlgParentChip = this;
            this.mChipInfo = origin.mChipInfo;

            this.mArray = new ArrayList();
            // Here the end chip is created fresh rather than cloned from the origin. It is given
            // the origin's BelongFunction text and then relinked to this chip.
            this.mEndChip = new RemoteControlEnd();
            this.mEndChip.BelongFunction.Append(origin.mBelongFunction.ToString());
            this.NextChip = EndChip;

            this.EndChip.PreChip = this;
            this.mEndChip.ParentChip = this;
            this.mEndChip.OriginParentChip = this;

            // 자조각 정렬
            this.mArray = AlignmentArray(origin);
        }

        /// <summary>
        /// Copies the visual state of another dialog into this chip's own dialog: all 12 button
        /// flags, ten button picture images and 24 ImgRemocon entries. The picture images are
        /// assigned as references, so both dialogs end up holding the same Image objects. Called
        /// from the cloning constructor after the dialog has been cloned.
        /// </summary>
        public void ElementOrder(Dlg_SetBluetoothRemocon10Key origin)
        {
            Dlg_SetBluetoothRemocon10Key tempClass = new Dlg_SetBluetoothRemocon10Key();
            // tempClass refers to this chip's own dialog, so every write through it changes
            // mChipDlg.
            tempClass = (Dlg_SetBluetoothRemocon10Key)this.mChipDlg;

            // Button
            for (int i = 0; i < (int)ButtonFlag.LEFT_BTNDOWN + 1; ++i)
            {
                tempClass.ImgFlag[i] = origin.ImgFlag[i];
            }

            // Img
            tempClass.picBtnL1.Image = origin.picBtnL1.Image;
            tempClass.picBtnUp.Image = origin.picBtnUp.Image;
            tempClass.picBtnDown.Image = origin.picBtnDown.Image;
            tempClass.picBtnLeft.Image = origin.picBtnLeft.Image;
            tempClass.picBtnRight.Image = origin.picBtnRight.Image;
            tempClass.picBtnR1.Image = origin.picBtnR1.Image;

            tempClass.picBtnV.Image = origin.picBtnV.Image;
            tempClass.picBtnX.Image = origin.picBtnX.Image;
            tempClass.picBtnE.Image = origin.picBtnE.Image;
            tempClass.picBtnO.Image = origin.picBtnO.Image;

            // Both dialogs must hold at least 24 ImgRemocon entries; a shorter array throws
            // IndexOutOfRangeException here.
            for (int i = 0; i < 24; ++i)
            {
                tempClass.ImgRemocon[i] = origin.ImgRemocon[i];
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shows the chip's stored dialog modally. Whatever is changed there stays on mChipDlg and
        /// shows up in the next DrawString.
        /// </summary>
        public override void DlgOpen()
        {
            // 현재 Rogic에 들어 있는 값을 Dlg에 넣어준다
            Dlg_SetBluetoothRemocon10Key dlg = (Dlg_SetBluetoothRemocon10Key)this.mChipDlg;

            dlg.ShowDialog();
        }
       
        /// <summary>
        /// Cloning goes through the cloning constructor, so the copy gets its own dialog and its
        /// own end chip.
        /// </summary>
        public override Object Clone()
        { 
            return new BluetoothControl10Key(this);
        }

        /// <summary>
        /// Rebuilds the chip picture on each call at the position held in mMousept. Layers are
        /// drawn in order: background, selection tint, visibility icon, label, then the base class
        /// drawing.
        /// </summary>
        public override bool Draw(Graphics drawGr, Point pt, BaseChip thischip)
        {
            this.mLocation = this.mMousept;
            this.mRect = new Rectangle(this.mLocation, this.mSize);

            if (this.mSelectFlag) // 선택되었을경우
            {
                // draw background
                this.mBaseGr.DrawImage(this.mChipImg, this.mRect, new Rectangle(0, 0, this.mBgImg.Width, this.mBgImg.Height), GraphicsUnit.Pixel);
                // The brush sits in a using block, so it is disposed after the fill. The colour
                // 180, 0, 70 at alpha 150 tints the chip while leaving the background visible.
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(150, 180, 0, 70)))
                    this.mBaseGr.FillRectangle(brush, this.mRect);
            }
            else // 선택되지 않았을 경우
            {
                // draw background (조각 색상표시 없음)
                this.mBaseGr.DrawImage(this.mChipImg, this.mRect, new Rectangle(0, 0, this.mBgImg.Width, this.mBgImg.Height), GraphicsUnit.Pixel);
            }

            // draw Visible bitmap
            if (this.mVisible) // SHOW mode
                this.mBaseGr.DrawImage(this.mVisibleImg, 2, 2, new Rectangle(0, 0, this.mVisibleImg.Width, this.mVisibleImg.Height), GraphicsUnit.Pixel);
            else // Hide mode
                this.mBaseGr.DrawImage(this.mInvisibleImg, 2, 2, new Rectangle(0, 0, this.mVisibleImg.Width, this.mVisibleImg.Height), GraphicsUnit.Pixel);


            // FONT Color
            // PointF   : the position of the text on the form
            this.DrawString(this.mBaseGr);									// mChipInfo Content

            // The chip's own layers are finished before base.Draw runs, and its result is returned
            // unchanged.
            return base.Draw(drawGr, pt, thischip);							// draw link
        }


        /// <summary>
        /// Builds the label into mChipInfo from the dialog's ImgFlag values and draws it in bold
        /// white Arial. Three slots start as placeholders: top for L1 and R1, middle for the four
        /// arrows, bottom for V, X, E and O. With nothing set, the label is the three placeholders.
        /// Otherwise the slots are joined with two spaces and every placeholder is removed.
        /// </summary>
        public override bool DrawString(Graphics drawGr)
        {
            // Text Position — Begin Point
            this.mStrFormat.Alignment = StringAlignment.Center;
            // Text is centred horizontally and starts at the top edge of its layout rectangle.
            this.mStrFormat.LineAlignment = StringAlignment.Near;

            // return BaseChip Class  Draw Convert To Dlg_Class
            Dlg_SetBluetoothRemocon10Key dlg = (Dlg_SetBluetoothRemocon10Key)this.mChipDlg;

            // initialized mChipInfo
            this.mChipInfo.Remove(0, this.mChipInfo.Length);

            //  ─ ─ ─
            //  ─ ─ ─
            //  ─ ─ ─
            string topStr = "─ ";
            string midStr = "─ ";
            string bottomStr = "─ ";

            // L1 is checked first, so topStr still holds the placeholder here and becomes "L".
            if (dlg.ImgFlag[(int)ButtonFlag.L1_BTNDOWN])
            {
                if (!string.IsNullOrEmpty(topStr) && topStr.Equals("─ "))
                    topStr = "L";
                else if (!string.IsNullOrEmpty(topStr) != topStr.Equals("─ "))
                    topStr += "  L";
            }

            // R1 alone gives "R". With L1 also set, the top slot becomes "L  R" and the middle and
            // bottom slots are emptied.
            if (dlg.ImgFlag[(int)ButtonFlag.R1_BTNDOWN])
            {
                if (!string.IsNullOrEmpty(topStr) && topStr.Equals("─ "))
                    topStr = "R";
                else if (!string.IsNullOrEmpty(topStr) != topStr.Equals("─ "))
                {
                    topStr += "  R";
                    midStr = "";
                    bottomStr = "";
                }
            }

            // This test passes both when midStr is still the placeholder and when it is empty. So
            // after L1 plus R1 cleared it, an arrow still sets it, but once a digit is set the
            // later arrows leave it alone. Up, Down, Left and Right are checked in that order, so
            // Up with Left shows "1".
            if (dlg.ImgFlag[(int)ButtonFlag.UP_BTNDOWN])
            {
                if (!string.IsNullOrEmpty(midStr) == midStr.Equals("─ "))
                    midStr = "1";
            }

            if (dlg.ImgFlag[(int)ButtonFlag.DOWN_BTNDOWN])
            {
                if (!string.IsNullOrEmpty(midStr) == midStr.Equals("─ "))
                    midStr = "2";
            }

            if (dlg.ImgFlag[(int)ButtonFlag.LEFT_BTNDOWN])
            {
                if (!string.IsNullOrEmpty(midStr) == midStr.Equals("─ "))
                    midStr = "3";
            }

            if (dlg.ImgFlag[(int)ButtonFlag.RIGHT_BTNDOWN])
            {
                if (!string.IsNullOrEmpty(midStr) == midStr.Equals("─ "))
                    midStr = "4";
            }

            // V, X, E and O map to 5, 6, 7 and 8 and are checked in that order. The first one set
            // replaces the placeholder. Each further one is appended after two spaces and empties
            // the top and middle slots, so V with O gives only "5  8". An empty bottom slot left
            // by L1 plus R1 fails both tests, so these buttons then add nothing.
            if (dlg.ImgFlag[(int)ButtonFlag.V_BTNDOWN])
            {
                if (!string.IsNullOrEmpty(bottomStr) && bottomStr.Equals("─ "))
                    bottomStr = "5";
                else if (!string.IsNullOrEmpty(bottomStr) != bottomStr.Equals("─ "))
                {
                    bottomStr += "  5";
                    topStr = "";
                    midStr = "";
                }
            }

            if (dlg.ImgFlag[(int)ButtonFlag.X_BTNDOWN])
            {
                if (!string.IsNullOrEmpty(bottomStr) && bottomStr.Equals("─ "))
                    bottomStr = "6";
                else if (!string.IsNullOrEmpty(bottomStr) != bottomStr.Equals("─ "))
                {
                    bottomStr += "  6";
                    topStr = "";
                    midStr = "";
                }
            }

            if (dlg.ImgFlag[(int)ButtonFlag.E_BTNDOWN])
            {
                if (!string.IsNullOrEmpty(bottomStr) && bottomStr.Equals("─ "))
                    bottomStr = "7";
                else if (!string.IsNullOrEmpty(bottomStr) != bottomStr.Equals("─ "))
                {
                    bottomStr += "  7";
                    topStr = "";
                    midStr = "";
                }
            }

            if (dlg.ImgFlag[(int)ButtonFlag.O_BTNDOWN])
            {
                if (!string.IsNullOrEmpty(bottomStr) && bottomStr.Equals("─ "))
                    bottomStr = "8";
                else if (!string.IsNullOrEmpty(bottomStr) != bottomStr.Equals("─ "))
                {
                    bottomStr += "  8";
                    topStr = "";
                    midStr = "";
                }
            }

            // "─"
            string totalStr = string.Empty;

            // If all three slots still hold the placeholder, no button is set and the chip shows
            // three dashes.
            if (topStr.Equals("─ ") && midStr.Equals("─ ") && bottomStr.Equals("─ "))
                totalStr = string.Format("{0}{1}{2}", "─ ", "─ ", "─ ");
            else
            {
                // Example: with L1 and Up only, the slots are "L", "1" and the placeholder. The
                // format gives "L  1  ─ ", and the Replace leaves "L  1  ".
                totalStr = string.Format("{0}  {1}  {2}", topStr, midStr, bottomStr);
                totalStr = totalStr.Replace("─ ", "");
            }

            // Contents — Button
            this.mChipInfo = this.mChipInfo.Append(totalStr);

            // The font is disposed after drawing. The text box starts at y = mRect.Height / 2 + 5,
            // which is 33 for the 56 px chip, spans the chip width and is 33 px high.
            using (Font font = new Font("Arial", 13, FontStyle.Bold, GraphicsUnit.Pixel))
            drawGr.DrawString(mChipInfo.ToString(),
                                 font,
                                 Brushes.White, new Rectangle(this.mRect.Left, this.mRect.Height / 2 + 5, this.mRect.Width, this.mRect.Height / 2 + 5), this.mStrFormat);

            return true;
        }
        #endregion
    }
}
