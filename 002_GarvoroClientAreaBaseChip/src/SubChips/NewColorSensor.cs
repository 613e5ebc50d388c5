/*
 * Defines a new-color-sensor chip that draws itself onto its own background bitmap and keeps its
 * port and color choice in a Dlg_SetNewColor dialog. Each instance creates or clones a
 * ColorSensorEnd chip and links it as its next chip and child. The copy constructor rebuilds the
 * images, clones the dialog and end chip from the origin, copies the combo selections and rebuilds
 * the chip array. Draw paints the chip image, an optional selection tint, the visibility icon and
 * the dialog's text, then hands off to the base class.
 */
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

using NewRogic;
using ChipsDialogue;
using Garvoro.ClientArea.BaseChip;

namespace Garvoro.ClientArea.BaseChip.SubChips
{
    public class NewColorSensor : BaseChip
    {
        /// <summary>
        /// Casts the shared mChipDlg field, so it fails if another dialog type was stored there.
        /// </summary>
        public Dlg_SetNewColor GetNewColorSensorDlg
        {
            get { return (Dlg_SetNewColor)mChipDlg; }
            set { mChipDlg = value; }
        }

        public NewColorSensor() : base()
		{
			mSubchipkind = ChipSubKind.CHIP_NEW_COLOR_SENSOR;
			mNewchipFlag = true;
			mSelectFlag = false;
			mVisible = true;
			mEnable = true;

			// The 82x56 size also sets the background bitmap and the source rectangle used in
			// Draw.
			mSize = new Size(82,56);
			mLinkImg = new Bitmap((Image)MainFrame.mResource.GetObject("Link_Ver"));
			mVisibleImg = new Bitmap((Image)MainFrame.mResource.GetObject("Chips_Sensor_Show"));
			mInvisibleImg = new Bitmap((Image)MainFrame.mResource.GetObject("Chips_Sensor_Hide"));
			mUnLinkImg = new Bitmap(41, 6);
			mBgImg = new Bitmap(mSize.Width,mSize.Height);
			// mBaseGr draws into mBgImg, so everything Draw and DrawString paint lands in this
			// bitmap.
			mBaseGr = Graphics.FromImage(mBgImg);
			mChipImg = (Image)MainFrame.mResource.GetObject("Chips_ColorSensor_New");

			mChipDlg = new Dlg_SetNewColor();
			mChipDlg.DlgParentChip = this;

			mArray = new ArrayList();

			//마지막 처리를 하는 Chip(End)
			mEndChip = new ColorSensorEnd();
			// The end chip points back at this chip as previous, parent and origin parent, so the
			// two move together as one block.
			this.NextChip = mEndChip;
			mEndChip.PreChip = this;
            mEndChip.ParentChip = this;

            mEndChip.OriginParentChip = this;
		}

        public NewColorSensor(NewColorSensor origin) : base()
        {
            mSubchipkind = ChipSubKind.CHIP_NEW_COLOR_SENSOR;
            mNewchipFlag = true;
            mSelectFlag = false;
            mVisible = true;
            mEnable = true;

            mSize = new Size(82, 56);
            mLinkImg = new Bitmap((Image)MainFrame.mResource.GetObject("Link_Ver"));
            mVisibleImg = new Bitmap((Image)MainFrame.mResource.GetObject("Chips_Sensor_Show"));
            mInvisibleImg = new Bitmap((Image)MainFrame.mResource.GetObject("Chips_Sensor_Hide"));
            mUnLinkImg = new Bitmap(41, 6);
            mBgImg = new Bitmap(mSize.Width, mSize.Height);
            mBaseGr = Graphics.FromImage(mBgImg);
            mChipImg = (Image)MainFrame.mResource.GetObject("Chips_ColorSensor_New");

            // A new StringBuilder is built from the text, so later appends to this copy do not
            // change the origin's function name.
            this.mBelongFunction = new System.Text.StringBuilder(origin.mBelongFunction.ToString());
            this.mParentChip = origin.mParentChip;

            mChipDlg = (Dlg_SetNewColor)origin.GetDialog.Clone();
            // After cloning, the port and color selections are copied explicitly from the origin's
            // dialog.
            ElementOrder((Dlg_SetNewColor)origin.GetDialog);
            mChipDlg.DlgParentChip = this;
            mChipInfo = origin.mChipInfo;


            mArray = new ArrayList();

            //마지막 처리를 하는 Chip(End)
            mEndChip = (ColorSensorEnd)origin.mEndChip.Clone();
            // The cloned end chip gets the origin's function name appended to its own.
            mEndChip.BelongFunction.Append(origin.mBelongFunction.ToString());
            this.NextChip = EndChip;
            EndChip.PreChip = this;
            mEndChip.ParentChip = this;

            mEndChip.OriginParentChip = this;
            // mArray is first set to an empty list, then replaced here once the end chip is
            // linked.
            mArray = AlignmentArray(origin);
        }

        public void ElementOrder(Dlg_SetNewColor origin)
        {
            Dlg_SetNewColor dlg = new Dlg_SetNewColor();
            dlg = (Dlg_SetNewColor)mChipDlg;

            // Copying by index assumes both dialogs list the same ports and colors in the same
            // order.
            dlg.ComboPort.SelectedIndex = origin.ComboPort.SelectedIndex;
            dlg.ComboColor.SelectedIndex = origin.ComboColor.SelectedIndex;
        }

        public override void DlgOpen()
        {
            Dlg_SetNewColor dlg = new Dlg_SetNewColor();
            dlg = (Dlg_SetNewColor)mChipDlg;

            dlg.ShowDialog();
        }

        public override object Clone()
        {
            return new NewColorSensor(this);
        }

        public override bool Draw(Graphics drawGr, Point pt, BaseChip thischip)
        {
            // Position comes from the stored mouse point, not from pt, which is only passed on to
            // the base Draw.
            mLocation = mMousept;
			mRect = new Rectangle(mLocation, mSize);

            if (mSelectFlag == false)
            {
                mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
            }
            else
            {
                mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                // A translucent overlay with alpha 150 marks the chip as selected.
                using (SolidBrush selBrush = new SolidBrush(Color.FromArgb(150, 180, 0, 70)))
                    mBaseGr.FillRectangle(selBrush, mRect);
            }

            // The visibility icon is drawn at offset (2,2).
            if (mVisible == true)
                mBaseGr.DrawImage(mVisibleImg, 2, 2, new Rectangle(0, 0, mVisibleImg.Width, mVisibleImg.Height), GraphicsUnit.Pixel);
            else
                mBaseGr.DrawImage(mInvisibleImg, 2, 2, new Rectangle(0, 0, mVisibleImg.Width, mVisibleImg.Height), GraphicsUnit.Pixel);


            DrawString(mBaseGr);

            return base.Draw(drawGr, pt, thischip);
        }

        public override bool DrawString(Graphics drawGr)
        {
            mStrFormat.Alignment = StringAlignment.Center;
            mStrFormat.LineAlignment = StringAlignment.Near;

            Dlg_SetNewColor dlg = (Dlg_SetNewColor)mChipDlg;

            // Clearing before appending keeps the text from growing on each redraw; the result is
            // "port\ncolor".
            mChipInfo.Remove(0, mChipInfo.Length);

            mChipInfo.Append(dlg.ComboPort.Text + "\n" + dlg.ComboColor.Text);

            // The text box starts at half the chip height; with a height of 56 it has y = 28 and
            // height 28, centered horizontally and aligned to the top.
            using (Font infoFont = new Font("Arial", 11, FontStyle.Bold, GraphicsUnit.Pixel))
                drawGr.DrawString(mChipInfo.ToString(), infoFont,
                    Brushes.White,
                    new Rectangle(mRect.Left, mRect.Height / 2, mRect.Width, mRect.Height / 2), mStrFormat);


            return true;
        }
    }
}
