/*
 * Defines the magnetic sensor chip. It uses a Dlg_SetIR dialog for its settings and is closed by a
 * SensorEnd chip linked as its NextChip. The constructors set kind, size and images, attach the
 * dialog with a back-reference and wire the end chip back to this chip. The cloning constructor
 * also clones the origin's dialog and end chip and copies the two combo-box selections through
 * ElementOrder. Draw paints background, selection tint and visibility icon into the chip bitmap.
 * DrawString then writes the two combo-box texts on two lines before the base class draws.
 */
using System;
using System.Collections;
using System.Drawing;
using ChipsDialogue;

namespace Garvoro.ClientArea.BaseChip.SubChips
{
    /// <summary>
    /// 자기감지센서
    /// </summary>
    public class MagneticSensor : BaseChip
    {
        #region Functions

        // Getters & Setters
        public Dlg_SetIR GetIRSensorDlg
        {
            // Returns mChipDlg cast to Dlg_SetIR. A dialog stored through the setter is the one
            // DrawString reads on the next draw.
            get { return (Dlg_SetIR)this.mChipDlg; }
            set { this.mChipDlg = value; }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public MagneticSensor()
        {
            // 값을	Setting 한다
            this.mSubchipkind = (int)enBlockProp.MAGNETICSENSOR;
            // Kind, 82x56 size and default flags: not selected, visible and enabled.
            this.mNewchipFlag = true;

            this.mSelectFlag = false;
            this.mVisible = true;
            this.mEnable = true;
            this.mSize = new Size(82, 56);

            // Each icon is loaded with Image.FromFile and copied into a new Bitmap. A missing file
            // throws and stops construction.
            this.mLinkImg = new Bitmap(Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + @"/" + @"Link_Ver.png"));
            this.mVisibleImg = new Bitmap(Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + @"/" + @"Chips_Sensor_Show.png"));
            this.mInvisibleImg = new Bitmap(Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + @"/" + @"Chips_Sensor_Hide.png"));
            this.mUnLinkImg = new Bitmap(41, 6);
            // 조각의 배경이미지
            this.mBgImg = new Bitmap(this.mSize.Width, this.mSize.Height);
            // mBaseGr paints onto mBgImg, the chip's own picture that Draw and DrawString fill in.
            this.mBaseGr = Graphics.FromImage(this.mBgImg);
            this.mChipImg = Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + @"/" + @"Chips_MagneticSensor.png");

            // The dialog points back to this chip through DlgParentChip.
            this.mChipDlg = new Dlg_SetIR();
            this.mChipDlg.DlgParentChip = this;

            this.mArray = new ArrayList();

            
            // SensorEnd closes this chip's block: it becomes NextChip, and its PreChip, ParentChip
            // and OriginParentChip all refer back here.
            this.mEndChip = new SensorEnd();

            this.NextChip = this.mEndChip;

            this.mEndChip.PreChip = this;
            this.mEndChip.ParentChip = this;
            this.mEndChip.OriginParentChip = this;
        }


        /// <summary>
        /// Cloning Constructor
        /// </summary>
        /// <param name="origin"></param>
        public MagneticSensor(MagneticSensor origin)
        {
            // 값을	Setting 한다
            this.mSubchipkind = (int)enBlockProp.MAGNETICSENSOR;
            this.mNewchipFlag = true;

            this.mSelectFlag = false;
            this.mVisible = true;
            this.mEnable = true;
            this.mSize = new Size(82, 56);

            this.mLinkImg = new Bitmap(Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + @"/" + @"Link_Ver.png"));
            this.mVisibleImg = new Bitmap(Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + @"/" + @"Chips_Sensor_Show.png"));
            this.mInvisibleImg = new Bitmap(Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + @"/" + @"Chips_Sensor_Hide.png"));
            this.mUnLinkImg = new Bitmap(41, 6);
            // 조각의 배경이미지
            this.mBgImg = new Bitmap(this.mSize.Width, this.mSize.Height);
            this.mBaseGr = Graphics.FromImage(this.mBgImg);
            this.mChipImg = Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + @"/" + @"Chips_MagneticSensor.png");

            // BelongFunction text is copied into a new StringBuilder, while the parent chip
            // reference is taken over from the origin.
            this.mBelongFunction = new System.Text.StringBuilder(origin.mBelongFunction.ToString());
            this.mParentChip = origin.mParentChip;

            // Clone first, then ElementOrder, so the copy's combo boxes carry the origin's
            // selections.
            this.mChipDlg = (Dlg_SetIR)origin.GetDialog.Clone();
            this.ElementOrder((Dlg_SetIR)origin.GetDialog);
            this.mChipDlg.DlgParentChip = this;
            this.mChipInfo = origin.mChipInfo;

            this.mArray = new ArrayList();
            // The end chip is cloned from the origin's end chip. It gets the origin's
            // BelongFunction text appended and is then relinked to this chip.
            this.mEndChip = (SensorEnd)origin.mEndChip.Clone();
            this.mEndChip.BelongFunction.Append(origin.mBelongFunction.ToString());
            this.NextChip = EndChip;

            this.EndChip.PreChip = this;
            this.mEndChip.ParentChip = this;
            this.mEndChip.OriginParentChip = this;

            // 자조각 정렬
            this.mArray = AlignmentArray(origin);
        }


        /// <summary>
        /// Copies the selected index of both ComIr combo boxes from another dialog into this chip's
        /// dialog. Both dialogs need at least two ComIr entries.
        /// </summary>
        public void ElementOrder(Dlg_SetIR origin)
        {
            Dlg_SetIR tempClass = new Dlg_SetIR();
            tempClass = (Dlg_SetIR)this.mChipDlg;

            for (int i = 0; i < 2; ++i)
            {
                tempClass.ComIr[i].SelectedIndex = origin.ComIr[i].SelectedIndex;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Shows this chip's stored dialog modally, so the choices made there persist for
        /// DrawString.
        /// </summary>
        public override void DlgOpen()
        {
            // 현재 Rogic에 들어 있는 값을 Dlg에 넣어준다
            Dlg_SetIR dlg = new Dlg_SetIR();
            dlg = (Dlg_SetIR)this.mChipDlg; ;

            dlg.ShowDialog();
        }

        /// <summary>
        /// 이조각을 Clone할 때 호출된다
        /// </summary>
        public override Object Clone()
        {
            // 자신을 똑같이 복제하여 넘겨준다.
            return new MagneticSensor(this);
        }

        /// <summary>
        /// Redraws the chip at mMousept: background image, a translucent tint when selected, then
        /// the show or hide icon at (2, 2). Its own label follows, and the base class draws last.
        /// </summary>
        public override bool Draw(Graphics drawGr, Point pt, BaseChip thischip)
        {
            this.mLocation = this.mMousept;
            this.mRect = new Rectangle(this.mLocation, this.mSize);

            if (this.mSelectFlag) // 선택되었을경우
            {
                // draw background
                this.mBaseGr.DrawImage(this.mChipImg, this.mRect, new Rectangle(0, 0, this.mBgImg.Width, this.mBgImg.Height), GraphicsUnit.Pixel);
                // Colour 180, 0, 70 at alpha 150 tints the selected chip while its background
                // stays visible.
                this.mBaseGr.FillRectangle(new SolidBrush(Color.FromArgb(150, 180, 0, 70)), this.mRect);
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

            // Returns the base Draw result once the chip's own layers are done.
            return base.Draw(drawGr, pt, thischip);							// link 그리기
        }

        /// <summary>
        /// Clears mChipInfo and fills it with the two combo-box texts separated by a newline. It
        /// then draws them centred in 11 px bold white Arial. For the 82x56 chip the text box
        /// starts at y = 28 and is 28 px high.
        /// </summary>
        public override bool DrawString(Graphics drawGr)
        {
            // Text Position — Begin Point
            this.mStrFormat.Alignment = StringAlignment.Center;
            this.mStrFormat.LineAlignment = StringAlignment.Near;

            // BaseChip Class의 Draw를 Dlg Class로 변환
            Dlg_SetIR dlg = (Dlg_SetIR)this.mChipDlg;

            // mChipInfo 초기화
            this.mChipInfo.Remove(0, this.mChipInfo.Length);

            // 임시 변수의 문자열 형성
            this.mChipInfo.Append(dlg.ComIr[0].Text + "\n" + dlg.ComIr[1].Text);

            drawGr.DrawString(this.mChipInfo.ToString(),
                   new Font(new FontFamily("Arial"), 11, FontStyle.Bold, GraphicsUnit.Pixel),
                   Brushes.White, new Rectangle(this.mRect.Left, this.mRect.Height / 2, this.mRect.Width, this.mRect.Height / 2), this.mStrFormat);

            return true;
        }
        #endregion
    }
}
