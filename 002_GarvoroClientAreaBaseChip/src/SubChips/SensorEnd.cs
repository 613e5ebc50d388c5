/*
 * Defines the end chip that closes a sensor block. Sensor chips create or clone it and set its
 * links back to themselves. It has no dialog or icons, only an 82x26 background picture, which
 * Draw paints with a tint when selected before the base class runs. DrawLink is overridden to draw
 * nothing and report success.
 */
using System;
using System.Drawing;

namespace Garvoro.ClientArea.BaseChip.SubChips
{
    /// <summary>
    /// SENSOREND 조각
    /// </summary>
    public class SensorEnd : BaseChip
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public SensorEnd()
        {
            // 값을 Setting 한다
            this.mSubchipkind = (int)enBlockProp.SENSOREND;
            this.mNewchipFlag = true;

            this.mSelectFlag = false;
            this.mEnable = true;
            // The chip is 26 px high, shorter than the 56 px sensor chips it closes, and the
            // background bitmap takes this size.
            this.mSize = new Size(82, 26);

            // 조각의 배경이미지
            this.mBgImg = new Bitmap(this.mSize.Width, this.mSize.Height);
            this.mBaseGr = Graphics.FromImage(this.mBgImg);
            this.mChipImg = Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_SensorEnd.png");
        }

        /// <summary>
        /// Cloning Constructor
        /// </summary>
        /// <param name="origin"></param>
        public SensorEnd(SensorEnd origin)
        {
            // 값을 Setting 한다
            this.mSubchipkind = (int)enBlockProp.SENSOREND;
            // Reads nothing from origin and rebuilds the same defaults as the plain constructor.
            // Links and BelongFunction are set afterwards by the sensor chip that clones it.
            this.mNewchipFlag = true;

            this.mSelectFlag = false;
            this.mEnable = true;
            this.mSize = new Size(82, 26);

            // 조각의 배경이미지
            this.mBgImg = new Bitmap(this.mSize.Width, this.mSize.Height);
            this.mBaseGr = Graphics.FromImage(this.mBgImg);
            this.mChipImg = Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_SensorEnd.png");
        }
        #endregion

        #region Methods

        /// <summary>
        /// Paints the end chip picture at mMousept, adds the tint when selected, then returns the
        /// base Draw result.
        /// </summary>
        public override bool Draw(Graphics drawGr, Point pt, BaseChip thischip)
        {
            this.mLocation = this.mMousept;
            this.mRect = new Rectangle(this.mLocation, this.mSize);

            if (this.mSelectFlag) // 선택되었을경우
            {
                // draw background
                this.mBaseGr.DrawImage(this.mChipImg, this.mRect, new Rectangle(0, 0, this.mBgImg.Width, this.mBgImg.Height), GraphicsUnit.Pixel);
                // The using block disposes the brush right after the fill.
                using (SolidBrush selBrush = new SolidBrush(Color.FromArgb(150, 180, 0, 70)))
                {
                    this.mBaseGr.FillRectangle(selBrush, this.mRect);
                }
            }
            else // 선택되지 않았을 경우
            {
                // draw background(조각 색상표시 아님)
                this.mBaseGr.DrawImage(this.mChipImg, this.mRect, new Rectangle(0, 0, this.mBgImg.Width, this.mBgImg.Height), GraphicsUnit.Pixel);
            }

            return base.Draw(drawGr, pt, thischip);		// link 그리기
        }

        /// <summary>
        /// ENDCHIP 자신으로부터 LINK 를 만들수 없다
        /// </summary>
        public override bool DrawLink(Graphics drawGr, BaseChip thischip)
        {
            // Returns true without drawing anything, so no link is drawn from this chip.
            return true;
        }

        /// <summary>
        /// Clone uses the cloning constructor, so the copy is a fresh end chip with default state.
        /// </summary>
        public override Object Clone()
        {
            // 자신을 똑같이 복제하여 넘겨준다.
            return new SensorEnd(this);
        }
        #endregion
    }
}
