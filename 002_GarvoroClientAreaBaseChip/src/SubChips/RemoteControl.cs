/*
 * Builds the chip-canvas blocks for a five-key remote control, an eight-key remote control and an
 * IR sensor, each paired with an end chip that closes its block. Each start chip's constructor
 * creates its end chip and links the two both ways, so the pair always exists together. Each start
 * chip keeps its settings in a dialog object. DrawString reads that dialog to build the label
 * shown on the chip, and Draw calls DrawString after painting the chip image and badge, since the
 * label uses the rectangle that Draw computes. Clone goes through a copy constructor that clones
 * the dialog, copies its visible state across and builds a fresh end chip.
 */
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using NewRogic;
using GarvoroHelper;
using ChipsDialogue;
using System.Text;

namespace Garvoro.ClientArea.BaseChip.SubChips
{
    /// <summary>
    /// Start chip of a five-key remote block, kind code 150, whose settings are the selected remote
    /// and the five key flags held in a Dlg_SetRemocon.
    /// </summary>
    public class RemoteControl : BaseChip
    {
        /// <summary>
        /// Typed view of the shared mChipDlg field; the setter casts, so assigning any other dialog
        /// type throws InvalidCastException.
        /// </summary>
        public Dlg_SetRemocon GetRemoteControlDlg
        {
            get { return (Dlg_SetRemocon)this.mChipDlg; }
            set { this.mChipDlg = (Dlg_SetRemocon)value; }
        }

        /// <summary>
        /// Sets up a new chip with 82x56 size, selection cleared, visible and enabled, a fresh
        /// settings dialog and its own end chip.
        /// </summary>
        public RemoteControl()
        {
            this.mSubchipkind = 150;
            this.mNewchipFlag = true;
            this.mSelectFlag = false;
            this.mVisible = true;
            this.mEnable = true;
            this.mSize = new Size(82, 56);

            this.mLinkImg = LoadBitmap(MainFrame.mPath + MainFrame.mChipImgPath + "/Link_Ver.png");
            this.mVisibleImg = LoadBitmap(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_If_Show.png");
            this.mInvisibleImg = LoadBitmap(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_If_Hide.png");
            // A blank 41x6 bitmap stands in for the link image when the chip is not linked.
            this.mUnLinkImg = new Bitmap(41, 6);

            // Offscreen bitmap the size of the chip; mBaseGr draws into it, and Draw and
            // DrawString paint through mBaseGr.
            this.mBgImg = new Bitmap(this.mSize.Width, this.mSize.Height);
            this.mBaseGr = Graphics.FromImage(this.mBgImg);
            this.mChipImg = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_RemoconKey.png");

            // The dialog points back to this chip so it can reach its owner when opened.
            this.mChipDlg = new Dlg_SetRemocon();
            this.mChipDlg.DlgParentChip = this;

            this.mArray = new ArrayList();

            // The end chip becomes both the next chip and a child of this one, and its PreChip,
            // ParentChip and OriginParentChip all point here, so the block starts closed.
            this.mEndChip = new RemoteControlEnd();
            this.NextChip = this.mEndChip;

            this.mEndChip.PreChip = this;
            this.mEndChip.ParentChip = this;
            this.mEndChip.OriginParentChip = this;

        }
        /// <summary>
        /// Copy constructor used by Clone; it gives the copy its own images, graphics and end chip,
        /// and carries over the dialog settings, function name, parent and chip info.
        /// </summary>
        public RemoteControl(RemoteControl origin)
        {

            this.mSubchipkind = 150;
            this.mNewchipFlag = true;
            this.mSelectFlag = false;
            this.mVisible = true;
            this.mEnable = true;
            this.mSize = new Size(82, 56);

            this.mLinkImg = new Bitmap(Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Link_Ver.png"));
            this.mVisibleImg = new Bitmap(Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_If_Show.png"));
            this.mInvisibleImg = new Bitmap(Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_If_Hide.png"));

            this.mUnLinkImg = new Bitmap(41, 6);

            this.mBgImg = new Bitmap(this.mSize.Width, this.mSize.Height);
            this.mBaseGr = Graphics.FromImage(this.mBgImg);
            this.mChipImg = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_RemoconKey.png");
            // Copies the function name as text into a new builder, so later appends on either chip
            // do not reach the other.
            this.mBelongFunction = new StringBuilder(origin.BelongFunction.ToString());
            this.mParentChip = origin.mParentChip;

            // The dialog is cloned first, ElementOrder then copies the combo choice, key flags and
            // pictures into that clone, and only then is the parent reset to this chip.
            this.mChipDlg = (Dlg_SetRemocon)origin.GetDialog.Clone();
            this.ElementOrder((Dlg_SetRemocon)origin.GetDialog);
            this.mChipDlg.DlgParentChip = this;

            this.mChipInfo = origin.mChipInfo;

            this.mArray = new ArrayList();

            this.mEndChip = new RemoteControlEnd();
            // The new end chip gets the same function name as the origin, so both halves of the
            // copied block report one function.
            this.mEndChip.BelongFunction.Append(origin.mBelongFunction.ToString());
            this.NextChip = this.EndChip;
            this.EndChip.PreChip = this;
            this.mEndChip.ParentChip = this;
            this.mEndChip.OriginParentChip = this;

            // Replaces the empty list assigned above with the list that AlignmentArray builds from
            // the origin.
            this.mArray = this.AlignmentArray(origin);
        }
        /// <summary>
        /// Copies the visible state of the origin's dialog into this chip's dialog: the remote
        /// selection, five key flags with their picture images, and ten stored images. ImgFlag and
        /// PicRemocon need at least five entries and ImgRemocon at least ten, or indexing throws.
        /// </summary>
        public void ElementOrder(Dlg_SetRemocon origin)
        {
            // The new dialog is immediately replaced by the chip's own dialog on the next line, so
            // the writes below go into mChipDlg.
            Dlg_SetRemocon tmpdlg = new Dlg_SetRemocon();

            tmpdlg = (Dlg_SetRemocon)this.mChipDlg;
            tmpdlg.ComRemocon.SelectedIndex = origin.ComRemocon.SelectedIndex;

            for (int i = 0; i < 5; i++)
            {
                tmpdlg.ImgFlag[i] = origin.ImgFlag[i];
                tmpdlg.PicRemocon[i].Image = origin.PicRemocon[i].Image;
            }

            for (int i = 0; i < 10; i++)
            {
                tmpdlg.ImgRemocon[i] = origin.ImgRemocon[i];
            }

        }

        /// <summary>
        /// Shows the chip's own settings dialog modally; the result is not read, and DrawString
        /// picks up any changes on the next draw.
        /// </summary>
        public override void DlgOpen()
        {
            Dlg_SetRemocon tmpdlg = new Dlg_SetRemocon();

            tmpdlg = (Dlg_SetRemocon)this.mChipDlg;
            tmpdlg.ShowDialog();
        }

        /// <summary>
        /// Returns a full copy through the copy constructor rather than a memberwise copy.
        /// </summary>
        public override object Clone()
        {
            return new RemoteControl(this);
        }


        /// <summary>
        /// Paints the chip image, an optional selection tint and a show or hide badge through
        /// mBaseGr, writes the label, then hands over to the base Draw.
        /// </summary>
        public override bool Draw(Graphics drawGr, Point pt, BaseChip thischip)
        {
            // The rectangle is taken from the stored mouse point and must be set before
            // DrawString, which places the label relative to mRect.
            this.mLocation = this.mMousept;
            this.mRect = new Rectangle(this.mLocation, this.mSize);

            if (this.mSelectFlag)
            {
                // The source rectangle uses the background bitmap size, 82x56, so only that part
                // of the chip image is drawn.
                this.mBaseGr.DrawImage(this.mChipImg, this.mRect, new Rectangle(0, 0, this.mBgImg.Width, this.mBgImg.Height), GraphicsUnit.Pixel);
                // Alpha 150 of 255 makes this a semi-transparent tint over the chip to mark
                // selection.
                using (SolidBrush selBrush = new SolidBrush(Color.FromArgb(150, 180, 0, 70)))
                    this.mBaseGr.FillRectangle(selBrush, this.mRect);
            }
            else
            {
                this.mBaseGr.DrawImage(this.mChipImg, this.mRect, new Rectangle(0, 0, this.mBgImg.Width, this.mBgImg.Height), GraphicsUnit.Pixel);
            }

            if (this.mVisible)
            {
                // The badge is drawn at offset (2,2), in the chip's corner.
                this.mBaseGr.DrawImage(this.mVisibleImg, 2, 2, new Rectangle(0, 0, this.mVisibleImg.Width, this.mVisibleImg.Height), GraphicsUnit.Pixel);
            }
            else
            {
                // The source rectangle is sized from the visible badge, so both badges are cut to
                // the same area.
                this.mBaseGr.DrawImage(this.mInvisibleImg, 2, 2, new Rectangle(0, 0, this.mVisibleImg.Width, this.mVisibleImg.Height), GraphicsUnit.Pixel);
            }

            DrawString(this.mBaseGr);


            // The return value comes from the base implementation.
            return base.Draw(drawGr, pt, thischip);
        }

        /// <summary>
        /// Builds the label from the key flags in the dialog, listing the 1-based number of each
        /// set flag in order, and draws it in white on the lower half of the chip.
        /// </summary>
        public override bool DrawString(Graphics drawGr)
        {
            this.mStrFormat.Alignment = StringAlignment.Center;
            this.mStrFormat.LineAlignment = StringAlignment.Near;

            Dlg_SetRemocon tmpdlg;

            tmpdlg = (Dlg_SetRemocon)this.mChipDlg;
            // Clears the previous label so repeated draws do not pile up text.
            this.mChipInfo.Remove(0, this.mChipInfo.Length);

            string[] num = new string[5];
            int cnt = 0;

            // Collects numbers of set flags in key order; for flags set at indexes 0, 2 and 4 the
            // list is "1", "3", "5" with cnt 3.
            for (int i = 0; i < 5; i++)
            {
                if (tmpdlg.ImgFlag[i])
                    num[cnt++] = (i + 1).ToString();
            }

            // With no flags set cnt is 0 and the label stays empty.
            for (int i = 0; i < cnt; i++)
            {
                this.mChipInfo.Append(num[i]);

                if (i < cnt - 1)
                {
                    // The gap shrinks as more keys are set: 5-(cnt-1) spaces. Three keys give
                    // three spaces ("1   3   5"), two keys give four, five keys give one.
                    for (int j = 5 - (cnt - 1); j > 0; j--)
                    {
                        this.mChipInfo.Append(" ");
                    }
                }
            }

            // The text box starts 5 pixels below half the chip height: for height 56 its top is 33
            // and its height 28, across the full width.
            using (Font infoFont = new Font("Arial", 15, FontStyle.Bold, GraphicsUnit.Pixel))
            drawGr.DrawString(this.mChipInfo.ToString(), infoFont,
                    Brushes.White,
                    new Rectangle(this.mRect.Left, this.mRect.Height / 2 + 5, this.mRect.Width, this.mRect.Height / 2),
                    this.mStrFormat);



            return true;
        }

    }
    /// <summary>
    /// Start chip of an eight-key remote block, kind code 151, whose label lists the names of
    /// pressed keys held in a Dlg_SetRemocon8Key.
    /// </summary>
    public class RemoteControl8Key : BaseChip
    {
        /// <summary>
        /// Typed view of mChipDlg; a setter value of any other type throws InvalidCastException.
        /// </summary>
        public Dlg_SetRemocon8Key GetRemoteControlDlg
        {
            get { return (Dlg_SetRemocon8Key)this.mChipDlg; }
            set { this.mChipDlg = (Dlg_SetRemocon8Key)value; }
        }

        /// <summary>
        /// Same setup as the five-key chip, with the eight-key image and dialog and its own end
        /// chip.
        /// </summary>
        public RemoteControl8Key()
        {
            this.mSubchipkind = 151;
            this.mNewchipFlag = true;
            this.mSelectFlag = false;
            this.mVisible = true;
            this.mEnable = true;
            this.mSize = new Size(82, 56);

            this.mLinkImg = new Bitmap(Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Link_Ver.png"));
            this.mVisibleImg = new Bitmap(Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_If_Show.png"));
            this.mInvisibleImg = new Bitmap(Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_If_Hide.png"));

            this.mUnLinkImg = new Bitmap(41, 6);

            this.mBgImg = new Bitmap(this.mSize.Width, this.mSize.Height);
            this.mBaseGr = Graphics.FromImage(this.mBgImg);
            // Only the chip face image differs from the five-key chip.
            this.mChipImg = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_Remocon8Key.png");

            this.mChipDlg = new Dlg_SetRemocon8Key();
            this.mChipDlg.DlgParentChip = this;

            this.mArray = new ArrayList();

            this.mEndChip = new RemoteControlEnd();
            this.NextChip = this.mEndChip;

            this.mEndChip.PreChip = this;
            this.mEndChip.ParentChip = this;
            this.mEndChip.OriginParentChip = this;

        }
        /// <summary>
        /// Copy constructor used by Clone; it builds its own images and end chip and takes the
        /// dialog, function name, parent and chip info from the origin.
        /// </summary>
        public RemoteControl8Key(RemoteControl8Key origin)
        {

            this.mSubchipkind = 151;
            this.mNewchipFlag = true;
            this.mSelectFlag = false;
            this.mVisible = true;
            this.mEnable = true;
            this.mSize = new Size(82, 56);

            this.mLinkImg = new Bitmap(Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Link_Ver.png"));
            this.mVisibleImg = new Bitmap(Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_If_Show.png"));
            this.mInvisibleImg = new Bitmap(Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_If_Hide.png"));

            this.mUnLinkImg = new Bitmap(41, 6);

            this.mBgImg = new Bitmap(this.mSize.Width, this.mSize.Height);
            this.mBaseGr = Graphics.FromImage(this.mBgImg);
            this.mChipImg = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_Remocon8Key.png");
            this.mBelongFunction = new StringBuilder(origin.BelongFunction.ToString());
            this.mParentChip = origin.mParentChip;

            // The cloned dialog is taken as is, since ElementOrder below copies no fields for this
            // type; the parent is then reset to this chip.
            this.mChipDlg = (Dlg_SetRemocon8Key)origin.GetDialog.Clone();
            this.ElementOrder((Dlg_SetRemocon8Key)origin.GetDialog);
            this.mChipDlg.DlgParentChip = this;

            this.mChipInfo = origin.mChipInfo;

            this.mArray = new ArrayList();

            this.mEndChip = new RemoteControlEnd();
            // The end chip gets the origin's function name so both halves match.
            this.mEndChip.BelongFunction.Append(origin.mBelongFunction.ToString());
            this.NextChip = this.EndChip;
            this.EndChip.PreChip = this;
            this.mEndChip.ParentChip = this;
            this.mEndChip.OriginParentChip = this;

            // The list built by AlignmentArray from the origin replaces the empty list.
            this.mArray = this.AlignmentArray(origin);
        }
        /// <summary>
        /// Only casts the chip's dialog and copies nothing from origin, so the copy's key state
        /// relies on the dialog's Clone alone.
        /// </summary>
        public void ElementOrder(Dlg_SetRemocon8Key origin)
        {
            Dlg_SetRemocon8Key tmpdlg;

            tmpdlg = (Dlg_SetRemocon8Key)this.mChipDlg;

        }

        /// <summary>
        /// Shows the eight-key dialog modally; changes show up on the next DrawString.
        /// </summary>
        public override void DlgOpen()
        {
            Dlg_SetRemocon8Key tmpdlg;

            tmpdlg = (Dlg_SetRemocon8Key)this.mChipDlg;
            tmpdlg.ShowDialog();
        }

        /// <summary>
        /// Returns a new chip built by the copy constructor.
        /// </summary>
        public override object Clone()
        {
            return new RemoteControl8Key(this);
        }


        /// <summary>
        /// Paints the chip face, optional selection tint, the show or hide badge and the label
        /// through mBaseGr, then calls the base Draw.
        /// </summary>
        public override bool Draw(Graphics drawGr, Point pt, BaseChip thischip)
        {
            // mRect has to be set before DrawString runs, since the label box is computed from it.
            this.mLocation = this.mMousept;
            this.mRect = new Rectangle(this.mLocation, this.mSize);

            if (this.mSelectFlag)
            {
                this.mBaseGr.DrawImage(this.mChipImg, this.mRect, new Rectangle(0, 0, this.mBgImg.Width, this.mBgImg.Height), GraphicsUnit.Pixel);
                // Alpha 150 gives a semi-transparent selection tint.
                this.mBaseGr.FillRectangle(new SolidBrush(Color.FromArgb(150, 180, 0, 70)), this.mRect);
            }
            else
            {
                this.mBaseGr.DrawImage(this.mChipImg, this.mRect, new Rectangle(0, 0, this.mBgImg.Width, this.mBgImg.Height), GraphicsUnit.Pixel);
            }

            if (this.mVisible)
            {
                this.mBaseGr.DrawImage(this.mVisibleImg, 2, 2, new Rectangle(0, 0, this.mVisibleImg.Width, this.mVisibleImg.Height), GraphicsUnit.Pixel);
            }
            else
            {
                // The hidden badge is cut using the visible badge's size.
                this.mBaseGr.DrawImage(this.mInvisibleImg, 2, 2, new Rectangle(0, 0, this.mVisibleImg.Width, this.mVisibleImg.Height), GraphicsUnit.Pixel);
            }

            DrawString(this.mBaseGr);


            return base.Draw(drawGr, pt, thischip);
        }

        /// <summary>
        /// Fills at most two label slots with the Name of each pressed key button, scanning keys 0
        /// to 7, then draws them on the lower half of the chip.
        /// </summary>
        public override bool DrawString(Graphics drawGr)
        {
            this.mStrFormat.Alignment = StringAlignment.Center;
            this.mStrFormat.LineAlignment = StringAlignment.Near;

            Dlg_SetRemocon8Key tmpdlg;

            tmpdlg = (Dlg_SetRemocon8Key)this.mChipDlg;
            this.mChipInfo.Remove(0, this.mChipInfo.Length);

            // Two slots: the label shows one key or a pair.
            string[] num = new string[2];
            int cnt = 0;
            // Button names come from the dialog's PictureBox array, indexed the same as
            // getPressedKey.
            PictureBox[] tmpImageButton = tmpdlg.GetImgButton;

            for (int i = 0; i < 8; i++)
            {
                if (tmpdlg.getPressedKey(i))
                {
                    num[cnt++] = tmpImageButton[i].Name;
                }
            }

            // With both slots filled, the pair is passed to SortKeyNumber by reference so the
            // helper can rewrite them, then joined with four spaces; otherwise only the first slot
            // is appended.
            if (num[0] != null && num[1] != null)
            {
                GarvoroHelper.GarvoroAPI.SortKeyNumber(ref num[0], ref num[1]);
                mChipInfo.Append(string.Format("{0}    {1}", num[0], num[1]));
            }
            else
                this.mChipInfo.Append(num[0]);


            // The text box top is mRect.Height / 2 + 5, which is 33 for a 56-pixel chip, and it is
            // 28 pixels tall.
            drawGr.DrawString(this.mChipInfo.ToString(), new Font(new FontFamily("Arial"),
                15, FontStyle.Bold, GraphicsUnit.Pixel),
                    Brushes.White,
                    new Rectangle(this.mRect.Left, this.mRect.Height / 2 + 5, this.mRect.Width, this.mRect.Height / 2),
                    this.mStrFormat);

            // Drops the local array reference before returning.
            num = null;
            return true;
        }
    }


    /// <summary>
    /// End chip that closes a remote-control block, kind code 220, a shorter 82x26 strip created by
    /// the remote start chips.
    /// </summary>
    public class RemoteControlEnd : BaseChip
    {
        /// <summary>
        /// Has no dialog, badge images or label; only the face image and offscreen bitmap are set
        /// up.
        /// </summary>
        public RemoteControlEnd()
        {
            this.mSubchipkind = 220;
            this.mNewchipFlag = true;
            this.mSelectFlag = false;
            this.mEnable = true;
            this.mSize = new Size(82, 26);

            this.mBgImg = new Bitmap(this.mSize.Width, this.mSize.Height);
            this.mBaseGr = Graphics.FromImage(this.mBgImg);
            this.mChipImg = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_Remocon_End.png");
        }
        /// <summary>
        /// Paints the end face and the optional selection tint through mBaseGr, then hands over to
        /// the base Draw.
        /// </summary>
        public override bool Draw(Graphics drawGr, Point pt, BaseChip thischip)
        {
            this.mLocation = this.mMousept;
            this.mRect = new Rectangle(this.mLocation, this.mSize);

            if (this.mSelectFlag)
            {
                // The source area is the 82x26 background size, matching this chip's strip.
                this.mBaseGr.DrawImage(this.mChipImg, this.mRect, new Rectangle(0, 0, this.mBgImg.Width, this.mBgImg.Height), GraphicsUnit.Pixel);
                this.mBaseGr.FillRectangle(new SolidBrush(Color.FromArgb(150, 180, 0, 70)), this.mRect);
            }
            else
            {
                this.mBaseGr.DrawImage(this.mChipImg, this.mRect, new Rectangle(0, 0, this.mBgImg.Width, this.mBgImg.Height), GraphicsUnit.Pixel);
            }

            return base.Draw(drawGr, pt, thischip);
        }

        /// <summary>
        /// Overridden to draw nothing and report success, so no link image is drawn for this end
        /// chip.
        /// </summary>
        public override bool DrawLink(Graphics drawGr, BaseChip thischip)
        {
            return true;
        }
    }

    /// <summary>
    /// Start chip of an IR sensor block, kind code 160, whose label comes from two combo boxes in a
    /// Dlg_SetIR.
    /// </summary>
    public class IRSensor : BaseChip
    {
        /// <summary>
        /// Typed view of mChipDlg; the setter's cast throws for any other dialog type.
        /// </summary>
        public Dlg_SetIR GetIRSensorDlg
        {
            get { return (Dlg_SetIR)this.mChipDlg; }
            set { this.mChipDlg = (Dlg_SetIR)value; }
        }

        /// <summary>
        /// Creates an 82x56 visible, enabled chip with the sensor badges, its own dialog and a
        /// linked IRSensorEnd.
        /// </summary>
        public IRSensor()
        {
            this.mSubchipkind = 160;
            this.mNewchipFlag = true;
            this.mSelectFlag = false;
            this.mVisible = true;
            this.mEnable = true;
            this.mSize = new Size(82, 56);

            this.mLinkImg = new Bitmap(Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Link_Ver.png"));

            this.mUnLinkImg = new Bitmap(41, 6);

            this.mBgImg = new Bitmap(this.mSize.Width, this.mSize.Height);
            this.mBaseGr = Graphics.FromImage(this.mBgImg);
            this.mChipImg = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_IRSensor.png");
            // Uses the sensor show and hide badges instead of the remote ones.
            this.mVisibleImg = new Bitmap(Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_Sensor_Show.png"));
            this.mInvisibleImg = new Bitmap(Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_Sensor_Hide.png"));


            this.mChipDlg = new Dlg_SetIR();
            this.mChipDlg.DlgParentChip = this;

            this.mArray = new ArrayList();

            // The end chip is linked as next chip and child, and points back here three ways, so
            // the block starts closed.
            this.mEndChip = new IRSensorEnd();
            this.NextChip = this.mEndChip;

            this.mEndChip.PreChip = this;
            this.mEndChip.ParentChip = this;
            this.mEndChip.OriginParentChip = this;

        }
        /// <summary>
        /// Copy constructor used by Clone; it copies the dialog, function name, parent and chip
        /// info and builds a new end chip.
        /// </summary>
        public IRSensor(IRSensor origin)
        {

            this.mSubchipkind = 160;
            this.mNewchipFlag = true;
            this.mSelectFlag = false;
            this.mVisible = true;
            this.mEnable = true;
            this.mSize = new Size(82, 56);

            this.mLinkImg = new Bitmap(Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Link_Ver.png"));

            this.mUnLinkImg = new Bitmap(41, 6);

            this.mBgImg = new Bitmap(this.mSize.Width, this.mSize.Height);
            this.mBaseGr = Graphics.FromImage(this.mBgImg);
            this.mChipImg = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_IRSensor.png");
            this.mVisibleImg = new Bitmap(Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_Sensor_Show.png"));
            this.mInvisibleImg = new Bitmap(Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_Sensor_Hide.png"));

            this.mBelongFunction = new StringBuilder(origin.BelongFunction.ToString());
            this.mParentChip = origin.mParentChip;

            // The dialog is cloned, then ElementOrder copies both combo selections into the clone
            // before the parent is reset to this chip.
            this.mChipDlg = (Dlg_SetIR)origin.GetDialog.Clone();
            this.ElementOrder((Dlg_SetIR)origin.GetDialog);
            this.mChipDlg.DlgParentChip = this;

            this.mChipInfo = origin.mChipInfo;

            this.mArray = new ArrayList();

            this.mEndChip = new IRSensorEnd();
            // The new end chip takes the origin's function name.
            this.mEndChip.BelongFunction.Append(origin.mBelongFunction.ToString());
            this.NextChip = this.EndChip;
            this.EndChip.PreChip = this;
            this.mEndChip.ParentChip = this;
            this.mEndChip.OriginParentChip = this;

            // The empty list above is replaced by the AlignmentArray result for the origin.
            this.mArray = this.AlignmentArray(origin);
        }
        /// <summary>
        /// Copies the selected index of both IR combo boxes from the origin dialog into this chip's
        /// dialog; ComIr needs at least two entries.
        /// </summary>
        public void ElementOrder(Dlg_SetIR origin)
        {
            // The fresh dialog is replaced at once by the chip's own dialog, so the copy writes
            // into mChipDlg.
            Dlg_SetIR tmpdlg = new Dlg_SetIR();

            tmpdlg = (Dlg_SetIR)this.mChipDlg;


            for (int i = 0; i < 2; i++)
            {
                tmpdlg.ComIr[i].SelectedIndex = origin.ComIr[i].SelectedIndex;
            }


        }

        /// <summary>
        /// Opens the IR settings dialog modally; the label updates on the next draw.
        /// </summary>
        public override void DlgOpen()
        {
            Dlg_SetIR tmpdlg = new Dlg_SetIR();

            tmpdlg = (Dlg_SetIR)this.mChipDlg;
            tmpdlg.ShowDialog();
        }

        /// <summary>
        /// Returns a copy built by the copy constructor.
        /// </summary>
        public override object Clone()
        {
            return new IRSensor(this);
        }


        /// <summary>
        /// Paints face, optional tint, the show or hide badge and the label through mBaseGr, then
        /// calls the base Draw.
        /// </summary>
        public override bool Draw(Graphics drawGr, Point pt, BaseChip thischip)
        {
            // mRect must be set before DrawString, which positions the label from it.
            this.mLocation = this.mMousept;
            this.mRect = new Rectangle(this.mLocation, this.mSize);

            if (this.mSelectFlag)
            {
                this.mBaseGr.DrawImage(this.mChipImg, this.mRect, new Rectangle(0, 0, this.mBgImg.Width, this.mBgImg.Height), GraphicsUnit.Pixel);
                // Alpha 150 makes the selection tint semi-transparent.
                this.mBaseGr.FillRectangle(new SolidBrush(Color.FromArgb(150, 180, 0, 70)), this.mRect);
            }
            else
            {
                this.mBaseGr.DrawImage(this.mChipImg, this.mRect, new Rectangle(0, 0, this.mBgImg.Width, this.mBgImg.Height), GraphicsUnit.Pixel);
            }

            if (this.mVisible)
            {
                this.mBaseGr.DrawImage(this.mVisibleImg, 2, 2, new Rectangle(0, 0, this.mVisibleImg.Width, this.mVisibleImg.Height), GraphicsUnit.Pixel);
            }
            else
            {
                // The hidden badge is cut with the visible badge's dimensions.
                this.mBaseGr.DrawImage(this.mInvisibleImg, 2, 2, new Rectangle(0, 0, this.mVisibleImg.Width, this.mVisibleImg.Height), GraphicsUnit.Pixel);
            }
            DrawString(this.mBaseGr);
            return base.Draw(drawGr, pt, thischip);
        }

        /// <summary>
        /// Labels the chip with the two combo texts joined by a colon, in 14-pixel bold white on
        /// the lower half.
        /// </summary>
        public override bool DrawString(Graphics drawGr)
        {
            this.mStrFormat.Alignment = StringAlignment.Center;
            this.mStrFormat.LineAlignment = StringAlignment.Near;

            Dlg_SetIR tmpdlg;

            tmpdlg = (Dlg_SetIR)this.mChipDlg;

            // Clears the previous label so each draw writes it fresh.
            this.mChipInfo.Remove(0, this.mChipInfo.Length);

            // If the combos read "A" and "3", the label is "A:3"; with empty combos it is just
            // ":".
            this.mChipInfo.Append(tmpdlg.ComIr[0].Text + ":" + tmpdlg.ComIr[1].Text);

            // Unlike the remote chips there is no 5-pixel offset: for a 56-pixel chip the box
            // starts at 28 and is 28 tall.
            drawGr.DrawString(this.mChipInfo.ToString(), new Font(new FontFamily("Arial"),
                14, FontStyle.Bold, GraphicsUnit.Pixel),
                    Brushes.White,
                    new Rectangle(this.mRect.Left, this.mRect.Height / 2, this.mRect.Width, this.mRect.Height / 2),
                    this.mStrFormat);



            return true;
        }


    }

    /// <summary>
    /// End chip that closes an IR sensor block, kind code 230, an 82x26 strip created by IRSensor.
    /// </summary>
    public class IRSensorEnd : BaseChip
    {
        /// <summary>
        /// Sets up only the sensor end face and its offscreen bitmap; there is no dialog or label.
        /// </summary>
        public IRSensorEnd()
        {
            this.mSubchipkind = 230;
            this.mNewchipFlag = true;
            this.mSelectFlag = false;
            this.mEnable = true;
            this.mSize = new Size(82, 26);

            this.mBgImg = new Bitmap(this.mSize.Width, this.mSize.Height);
            this.mBaseGr = Graphics.FromImage(this.mBgImg);
            this.mChipImg = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_SensorEnd.png");
        }
        /// <summary>
        /// Paints the end face and the optional selection tint through mBaseGr, then calls the base
        /// Draw.
        /// </summary>
        public override bool Draw(Graphics drawGr, Point pt, BaseChip thischip)
        {
            this.mLocation = this.mMousept;
            this.mRect = new Rectangle(this.mLocation, this.mSize);

            if (this.mSelectFlag)
            {
                this.mBaseGr.DrawImage(this.mChipImg, this.mRect, new Rectangle(0, 0, this.mBgImg.Width, this.mBgImg.Height), GraphicsUnit.Pixel);
                this.mBaseGr.FillRectangle(new SolidBrush(Color.FromArgb(150, 180, 0, 70)), this.mRect);
            }
            else
            {
                this.mBaseGr.DrawImage(this.mChipImg, this.mRect, new Rectangle(0, 0, this.mBgImg.Width, this.mBgImg.Height), GraphicsUnit.Pixel);
            }

            return base.Draw(drawGr, pt, thischip);
        }

        /// <summary>
        /// Overridden to draw nothing and return true, so no link image is drawn for this end chip.
        /// </summary>
        public override bool DrawLink(Graphics drawGr, BaseChip thischip)
        {
            return true;
        }
    }
}
