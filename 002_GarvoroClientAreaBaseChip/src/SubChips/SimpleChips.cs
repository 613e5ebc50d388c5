/*
 * Defines five diagram chips derived from BaseChip: Variable, Calculate, Delay, Break and While.
 * Each sets a kind code from 80 to 120, an 82x56 size, and images loaded from MainFrame's chip
 * image folder. Every chip except Break owns a settings dialog whose DlgParentChip points back to
 * the chip; DlgOpen shows that dialog modally, and DrawString reads its controls to rebuild the
 * caption in mChipInfo. Draw paints the chip image into the chip's background bitmap, tints it
 * when selected, and hands over to BaseChip.Draw. In the four dialog chips, the copy constructor
 * behind Clone clones the origin's dialog, lets ElementOrder fill its combos from
 * MainFrame.mVarArray and copy the origin's settings, and only then relinks the dialog to the new
 * chip.
 */
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using ChipsDialogue;

using NewRogic;

namespace Garvoro.ClientArea.BaseChip.SubChips
{
    #region Variable
    /// <summary>
    /// Variable chip, kind 80: its caption shows the name and value held in its Dlg_SetVar dialog,
    /// but only once the dialog's variable combo is past its first two entries.
    /// </summary>
    public class Variable : BaseChip
    {
        #region Constructor
        /// <summary>
        /// Builds a fresh chip that is unselected, enabled and flagged new, with a blank 41x6
        /// unlinked image and an 82x56 background bitmap whose Graphics, mBaseGr, every later Draw
        /// paints into.
        /// </summary>
        public Variable()
        {
            this.mSubchipkind = 80;
            this.mNewchipFlag = true;
            this.mSelectFlag = false;
            this.mEnable = true;
            this.mSize = new Size(82, 56);
            this.mLinkImg = LoadBitmap(MainFrame.mPath + MainFrame.mChipImgPath + "/Link_Ver.png");
            this.mUnLinkImg = new Bitmap(41, 6);

            this.mBgImg = new Bitmap(this.mSize.Width, this.mSize.Height);
            this.mBaseGr = Graphics.FromImage(this.mBgImg);
            this.mChipImg = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_Var.png");

            // The dialog is kept for the chip's whole life and linked back to it, so settings
            // entered in it persist between openings and are what DrawString reads.
            this.mChipDlg = new Dlg_SetVar();
            this.mChipDlg.DlgParentChip = this;
        }

        /// <summary>
        /// Copy used by Clone: images are loaded again rather than shared, and BelongFunction is
        /// copied into a new StringBuilder, while the parent chip and mChipInfo reference the
        /// origin's objects.
        /// </summary>
        public Variable(Variable origin)
        {
            this.mSubchipkind = 80;
            this.mNewchipFlag = true;
            this.mSelectFlag = false;
            this.mEnable = true;
            this.mSize = new Size(82, 56);
            this.mLinkImg = new Bitmap(System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Link_Ver.png"));
            this.mUnLinkImg = new Bitmap(41, 6);

            this.mBgImg = new Bitmap(this.mSize.Width, this.mSize.Height);
            this.mBaseGr = Graphics.FromImage(this.mBgImg);
            this.mChipImg = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_Var.png");
            this.mBelongFunction = new StringBuilder(origin.BelongFunction.ToString());
            this.mParentChip = origin.mParentChip;

            // Order matters here: the cloned dialog must be in mChipDlg before ElementOrder casts
            // it, and DlgParentChip is set last so the copied dialog points at this chip rather
            // than at the origin.
            this.mChipDlg = (Dlg_SetVar)(origin.GetDialog.Clone());
            ElementOrder((Dlg_SetVar)(origin.GetDialog));
            this.mChipDlg.DlgParentChip = this;

            // StringBuilder is a reference type, so both chips now share one caption buffer; each
            // DrawString call clears and refills it.
            this.mChipInfo = origin.mChipInfo;
        }
        #endregion Constructor

        #region Method
        /// <summary>
        /// Brings the cloned dialog in line with the origin: first it appends every name from
        /// MainFrame.mVarArray that ComVar does not list yet, then it copies the selected index,
        /// the text box, Value and ValName. Names are appended first because a ComboBox rejects a
        /// SelectedIndex at or past its item count.
        /// </summary>
        public void ElementOrder(Dlg_SetVar origin)
        {
            bool CheckFlag;
            MainFrame.VarInformation tempVarInfo;
            Dlg_SetVar temp = new Dlg_SetVar();
            temp = (Dlg_SetVar)(this.mChipDlg);

            for (int i = 0; i < MainFrame.mVarArray.Count; i++)
            {
                CheckFlag = false;
                tempVarInfo = (MainFrame.VarInformation)MainFrame.mVarArray[i];
                // Linear scan with no early exit; a name already listed is never added twice, and
                // new names go to the end, so existing indices keep their meaning.
                for (int j = 0; j < temp.ComVar.Items.Count; j++)
                {
                    if (tempVarInfo.mName == temp.ComVar.Items[j].ToString())
                    {
                        CheckFlag = true;
                    }
                }
                if (!CheckFlag) { temp.ComVar.Items.Add(tempVarInfo.mName); }
            }
            temp.ComVar.SelectedIndex = origin.ComVar.SelectedIndex;
            temp.TxtVar.Text = origin.TxtVar.Text;
            temp.Value = origin.Value;
            temp.ValName = origin.ValName;
        }

        /// <summary>
        /// Shows the chip's own dialog modally; since the same instance is reused, whatever was
        /// entered last time is still there.
        /// </summary>
        public override void DlgOpen()
        {
            Dlg_SetVar dlg = new Dlg_SetVar();
            dlg = (Dlg_SetVar)(this.mChipDlg);
            dlg.ShowDialog();
        }

        public override object Clone()
        {
            return new Variable(this);
        }

        /// <summary>
        /// The location is taken from mMousept on every draw, and the chip image is then stretched
        /// from a source the size of the background bitmap onto mRect.
        /// </summary>
        public override bool Draw(Graphics drawGr, Point pt, BaseChip thischip)
        {
            mLocation = mMousept;
            mRect = new Rectangle(mLocation, mSize);

            if (mSelectFlag)
            {
                // A selected chip is drawn normally and then covered with a blue fill of alpha 150
                // (about 59% opaque).
                mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                using (SolidBrush selBrush = new SolidBrush(Color.FromArgb(150, 0, 128, 180)))
                {
                    mBaseGr.FillRectangle(selBrush, mRect);
                }
            }
            else { mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel); }

            // The caption is drawn after the tint so the white text stays on top.
            DrawString(mBaseGr);

            // base.Draw receives the finished picture, and its return value is passed through
            // unchanged.
            return base.Draw(drawGr, pt, thischip);
        }

        public override bool DrawString(Graphics drawGr)
        {
            // Both alignments are set on the shared mStrFormat on every call, because other
            // DrawString code changes them.
            mStrFormat.Alignment = StringAlignment.Center;
            mStrFormat.LineAlignment = StringAlignment.Near;

            Dlg_SetVar TextBlock = (Dlg_SetVar)(this.mChipDlg);
            // Clears the buffer so captions never pile up across redraws.
            mChipInfo.Remove(0, mChipInfo.Length);
            // Index 0 or 1 leaves the caption empty; from index 2 on, the text is ValName, " = ",
            // Value, so ValName "cnt" with Value 5 gives "cnt = 5".
            if (TextBlock.ComVar.SelectedIndex > 1)
            {
                mChipInfo.Append(TextBlock.ValName + " = " + TextBlock.Value);
            }

            using (Font font = new Font("Arial", 15, FontStyle.Bold, GraphicsUnit.Pixel))
            {
                // The text box starts at y = mRect.Height / 2, which is 28 for the 56-pixel chip.
                // It is 28 pixels tall, spans the chip width, and the text is centred horizontally
                // and top-aligned in it.
                drawGr.DrawString(mChipInfo.ToString(), font, Brushes.White, new Rectangle(mRect.Left, mRect.Height / 2, mRect.Width, mRect.Height / 2), mStrFormat);
            }

            return true;
        }
        #endregion Method

        #region Property
        /// <summary>
        /// Typed access to the dialog; the setter stores the new dialog without setting its
        /// DlgParentChip.
        /// </summary>
        public Dlg_SetVar GetVarDlg
        {
            get { return (Dlg_SetVar)(this.mChipDlg); }
            set { this.mChipDlg = value; }
        }
        #endregion Property
    }
    #endregion Variable

    #region Calculate
    /// <summary>
    /// Calculate chip, kind 90: its Dlg_Calculate dialog holds three variable combos (two operands
    /// and a target), two text boxes for literal operands, and an operator code in Flag, and the
    /// caption renders all of this as an assignment.
    /// </summary>
    public class Calculate : BaseChip
    {
        #region Constructor
        public Calculate()
        {
            this.mSubchipkind = 90;
            this.mNewchipFlag = true;
            this.mSelectFlag = false;
            this.mEnable = true;
            this.mSize = new Size(82, 56);
            this.mLinkImg = new Bitmap(System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Link_Ver.png"));
            this.mUnLinkImg = new Bitmap(41, 6);

            this.mBgImg = new Bitmap(this.mSize.Width, this.mSize.Height);
            this.mBaseGr = Graphics.FromImage(this.mBgImg);
            this.mChipImg = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_Cal.png");

            this.mChipDlg = new Dlg_Calculate();
            this.mChipDlg.DlgParentChip = this;
        }

        /// <summary>
        /// Same copy pattern as Variable: fresh images, a copied BelongFunction, a shared parent
        /// and caption buffer, and a cloned dialog that ElementOrder updates before it is relinked
        /// to this chip.
        /// </summary>
        public Calculate(Calculate origin)
        {
            this.mSubchipkind = 90;
            this.mNewchipFlag = true;
            this.mSelectFlag = false;
            this.mEnable = true;
            this.mSize = new Size(82, 56);
            this.mLinkImg = new Bitmap(System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Link_Ver.png"));
            this.mUnLinkImg = new Bitmap(41, 6);

            this.mBgImg = new Bitmap(this.mSize.Width, this.mSize.Height);
            this.mBaseGr = Graphics.FromImage(this.mBgImg);
            this.mChipImg = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_Cal.png");
            this.mBelongFunction = new StringBuilder(origin.BelongFunction.ToString());
            this.mParentChip = origin.mParentChip;

            this.mChipDlg = (Dlg_Calculate)(origin.GetDialog.Clone());
            ElementOrder((Dlg_Calculate)(origin.GetDialog));
            this.mChipDlg.DlgParentChip = this;

            this.mChipInfo = origin.mChipInfo;
        }
        #endregion Constructor

        #region Method
        /// <summary>
        /// For every variable in MainFrame.mVarArray and each of the three combos, appends the name
        /// if that combo lacks it. It then copies the three selections, the text and Enabled state
        /// of both text boxes, the three ImgCal images, the preview image and Flag.
        /// </summary>
        public void ElementOrder(Dlg_Calculate origin)
        {
            bool CheckFlag;
            MainFrame.VarInformation tempVarInfo;
            Dlg_Calculate temp = new Dlg_Calculate();
            temp = (Dlg_Calculate)(this.mChipDlg);

            for (int i = 0; i < MainFrame.mVarArray.Count; i++)
            {
                tempVarInfo = (MainFrame.VarInformation)MainFrame.mVarArray[i];
                for (int j = 0; j < 3; j++)
                {
                    CheckFlag = false;
                    for (int k = 0; k < temp.ComCal[j].Items.Count; k++)
                    {
                        if (tempVarInfo.mName == temp.ComCal[j].Items[k].ToString())
                        {
                            CheckFlag = true;
                        }
                    }
                    if (!CheckFlag) { temp.ComCal[j].Items.Add(tempVarInfo.mName); }
                }
            }
            // Selections are copied only after all names are in place, so the copied indices fit
            // within each combo's item count.
            for (int i = 0; i < 3; i++) { temp.ComCal[i].SelectedIndex = origin.ComCal[i].SelectedIndex; }
            for (int i = 0; i < 2; i++)
            {
                temp.TxtCal[i].Text = origin.TxtCal[i].Text;
                temp.TxtCal[i].Enabled = origin.TxtCal[i].Enabled;
            }
            // Image references are assigned rather than duplicated, so the origin and the clone
            // share the same Image objects.
            for (int i = 0; i < 3; i++) { temp.ImgCal[i] = origin.ImgCal[i]; }
            temp.PicCal.Image = origin.PicCal.Image;
            temp.Flag = origin.Flag;
        }

        /// <summary>
        /// Modal, and it reuses the chip's single dialog instance, so earlier input remains.
        /// </summary>
        public override void DlgOpen()
        {
            Dlg_Calculate dlg = new Dlg_Calculate();
            dlg = (Dlg_Calculate)(this.mChipDlg);
            dlg.ShowDialog();
        }

        public override object Clone()
        {
            return new Calculate(this);
        }

        public override bool Draw(Graphics drawGr, Point pt, BaseChip thischip)
        {
            mLocation = mMousept;
            mRect = new Rectangle(mLocation, mSize);

            if (mSelectFlag)
            {
                mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                // Same blue selection tint with alpha 150 as Variable.
                mBaseGr.FillRectangle(new SolidBrush(Color.FromArgb(150, 0, 128, 180)), mRect);
            }
            else { mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel); }

            DrawString(mBaseGr);

            return base.Draw(drawGr, pt, thischip);
        }

        public override bool DrawString(Graphics drawGr)
        {
            mStrFormat.Alignment = StringAlignment.Center;
            mStrFormat.LineAlignment = StringAlignment.Near;

            Dlg_Calculate TextBlock = (Dlg_Calculate)(this.mChipDlg);
            mChipInfo.Remove(0, mChipInfo.Length);
            // If the target or either operand combo is still at index 0, the caption is a dashed
            // placeholder instead of a formula.
            if (TextBlock.ComCal[2].SelectedIndex == 0 || TextBlock.ComCal[0].SelectedIndex == 0 || TextBlock.ComCal[1].SelectedIndex == 0)
            {
                mChipInfo.Append("─ ─ ─ ─");
            }
            else
            {
                // The caption reads target, "=", left operand, operator, right operand, with no
                // spaces. For example, target "x", left at index 1 with TxtCal[0] "10", Flag 2 and
                // right "y" give "x=10*y".
                mChipInfo.Append(TextBlock.ComCal[2].Text + "=");

                // Index 1 on an operand combo means the matching text box value is shown in place
                // of the combo text.
                if (TextBlock.ComCal[0].SelectedIndex == 1) { mChipInfo.Append(TextBlock.TxtCal[0].Text); }
                else { mChipInfo.Append(TextBlock.ComCal[0].Text); }

                // Flag values 0 to 3 map to +, -, * and /; any other value adds no operator at
                // all.
                if (TextBlock.Flag == 0) { mChipInfo.Append("+"); }
                else if (TextBlock.Flag == 1) { mChipInfo.Append("-"); }
                else if (TextBlock.Flag == 2) { mChipInfo.Append("*"); }
                else if (TextBlock.Flag == 3) { mChipInfo.Append("/"); }

                if (TextBlock.ComCal[1].SelectedIndex == 1) { mChipInfo.Append(TextBlock.TxtCal[1].Text); }
                else { mChipInfo.Append(TextBlock.ComCal[1].Text); }
            }

            // The smaller 12.5-pixel font is used only when both text boxes hold exactly three
            // characters, whether or not the operands use them; otherwise the font is 13 pixels.
            if (TextBlock.TxtCal[0].Text.Length == 3 && (TextBlock.TxtCal[1].Text.Length == 3))
            {
                drawGr.DrawString(mChipInfo.ToString(), new Font(new FontFamily("Arial"), 12.5F, FontStyle.Bold, GraphicsUnit.Pixel), Brushes.White, new Rectangle(mRect.Left, mRect.Height / 2, mRect.Width, mRect.Height / 2), mStrFormat);
            }
            else
            {
                drawGr.DrawString(mChipInfo.ToString(), new Font(new FontFamily("Arial"), 13, FontStyle.Bold, GraphicsUnit.Pixel), Brushes.White, new Rectangle(mRect.Left, mRect.Height / 2, mRect.Width, mRect.Height / 2), mStrFormat);
            }

            return true;
        }
        #endregion Method

        #region Property
        /// <summary>
        /// Typed access to the dialog; the setter does not relink DlgParentChip.
        /// </summary>
        public Dlg_Calculate GetCalculateDlg
        {
            get { return (Dlg_Calculate)(this.mChipDlg); }
            set { this.mChipDlg = value; }
        }
        #endregion Property
    }
    #endregion Calculate

    #region Delay
    /// <summary>
    /// Delay chip, kind 100: its caption is simply the text of the TxtDelay box in its Dlg_SetDelay
    /// dialog.
    /// </summary>
    public class Delay : BaseChip
    {
        #region Constructor
        public Delay()
        {
            this.mSubchipkind = 100;
            this.mNewchipFlag = true;
            this.mSelectFlag = false;
            this.mEnable = true;
            this.mSize = new Size(82, 56);
            this.mLinkImg = new Bitmap(System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Link_Ver.png"));
            this.mUnLinkImg = new Bitmap(41, 6);

            this.mBgImg = new Bitmap(this.mSize.Width, this.mSize.Height);
            this.mBaseGr = Graphics.FromImage(this.mBgImg);
            this.mChipImg = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_Delay.png");

            this.mChipDlg = new Dlg_SetDelay();
            this.mChipDlg.DlgParentChip = this;
        }

        public Delay(Delay origin)
        {
            this.mSubchipkind = 100;
            this.mNewchipFlag = true;
            this.mSelectFlag = false;
            this.mEnable = true;
            this.mSize = new Size(82, 56);
            this.mLinkImg = new Bitmap(System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Link_Ver.png"));
            this.mUnLinkImg = new Bitmap(41, 6);

            this.mBgImg = new Bitmap(this.mSize.Width, this.mSize.Height);
            this.mBaseGr = Graphics.FromImage(this.mBgImg);
            this.mChipImg = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_Delay.png");
            this.mBelongFunction = new StringBuilder(origin.BelongFunction.ToString());
            this.mParentChip = origin.mParentChip;

            this.mChipDlg = (Dlg_SetDelay)(origin.GetDialog.Clone());
            ElementOrder((Dlg_SetDelay)(origin.GetDialog));
            this.mChipDlg.DlgParentChip = this;

            this.mChipInfo = origin.mChipInfo;
        }
        #endregion Constructor

        #region Method
        /// <summary>
        /// Only TxtDelay is copied; no variable list is involved, so nothing here depends on the
        /// order of steps.
        /// </summary>
        public void ElementOrder(Dlg_SetDelay origin)
        {
            Dlg_SetDelay temp = new Dlg_SetDelay();
            temp = (Dlg_SetDelay)(this.mChipDlg);
            temp.TxtDelay.Text = origin.TxtDelay.Text;
        }

        public override void DlgOpen()
        {
            Dlg_SetDelay dlg = (Dlg_SetDelay)(this.mChipDlg);
            dlg.ShowDialog();
        }

        public override object Clone()
        {
            return new Delay(this);
        }

        public override bool Draw(Graphics drawGr, Point pt, BaseChip thischip)
        {
            mLocation = mMousept;
            mRect = new Rectangle(mLocation, mSize);
            if (mSelectFlag)
            {
                mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                // A green tint with alpha 150 marks a selected Delay chip.
                mBaseGr.FillRectangle(new SolidBrush(Color.FromArgb(150, 117, 180, 62)), mRect);
            }
            else { mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel); }

            DrawString(mBaseGr);

            return base.Draw(drawGr, pt, thischip);
        }

        public override bool DrawString(Graphics drawGr)
        {
            mStrFormat.Alignment = StringAlignment.Center;
            mStrFormat.LineAlignment = StringAlignment.Near;

            Dlg_SetDelay TextBlock = (Dlg_SetDelay)(this.mChipDlg);
            mChipInfo.Remove(0, mChipInfo.Length);
            // The text is shown exactly as typed, and an empty box gives an empty caption.
            mChipInfo.Append(TextBlock.TxtDelay.Text);

            drawGr.DrawString(mChipInfo.ToString(), new Font(new FontFamily("Arial"), 15, FontStyle.Bold, GraphicsUnit.Pixel), Brushes.White, new Rectangle(mRect.Left, mRect.Height / 2, mRect.Width, mRect.Height / 2), mStrFormat);

            return true;
        }
        #endregion Method

        #region Property
        public Dlg_SetDelay GetDelayDlg
        {
            get { return (Dlg_SetDelay)(this.mChipDlg); }
            set { this.mChipDlg = value; }
        }
        #endregion Property
    }
    #endregion Delay

    #region Break
    /// <summary>
    /// Break chip, kind 110: image only, with no dialog, no caption and no DlgOpen or DrawString
    /// override in this class.
    /// </summary>
    public class Break : BaseChip
    {
        #region Constructor
        public Break()
        {
            this.mSubchipkind = 110;
            this.mNewchipFlag = true;
            this.mSelectFlag = false;
            this.mEnable = true;
            this.mSize = new Size(82, 56);
            this.mLinkImg = new Bitmap(System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Link_Ver.png"));
            this.mUnLinkImg = new Bitmap(41, 6);

            this.mBgImg = new Bitmap(this.mSize.Width, this.mSize.Height);
            this.mBaseGr = Graphics.FromImage(this.mBgImg);
            this.mChipImg = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_While_Break.png");
        }

        /// <summary>
        /// Copies BelongFunction into a new StringBuilder and shares the parent chip; neither a
        /// dialog nor mChipInfo is copied.
        /// </summary>
        public Break(Break origin)
        {
            this.mSubchipkind = 110;
            this.mNewchipFlag = true;
            this.mSelectFlag = false;
            this.mEnable = true;
            this.mSize = new Size(82, 56);
            this.mLinkImg = new Bitmap(System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Link_Ver.png"));
            this.mUnLinkImg = new Bitmap(41, 6);

            this.mBgImg = new Bitmap(this.mSize.Width, this.mSize.Height);
            this.mBaseGr = Graphics.FromImage(this.mBgImg);
            this.mChipImg = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_While_Break.png");
            this.mBelongFunction = new StringBuilder(origin.BelongFunction.ToString());
            this.mParentChip = origin.mParentChip;
        }
        #endregion Constructor

        #region Method
        public override bool Draw(Graphics drawGr, Point pt, BaseChip thischip)
        {
            mLocation = mMousept;
            mRect = new Rectangle(mLocation, mSize);

            if (mSelectFlag)
            {
                mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                // Orange tint with alpha 150, the same colour While uses.
                mBaseGr.FillRectangle(new SolidBrush(Color.FromArgb(150, 180, 100, 0)), mRect);
            }
            else { mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel); }

            // DrawString is not called, so nothing is written over the image.
            return base.Draw(drawGr, pt, thischip);
        }

        public override object Clone()
        {
            return new Break(this);
        }
        #endregion Method
    }
    #endregion Break

    #region While

    /// <summary>
    /// While chip, kind 120, the start of a loop block. On creation it builds its own WhileEnd,
    /// links it as NextChip, and becomes that end's PreChip, ParentChip and OriginParentChip.
    /// mVisible chooses between the show and hide icons, and Dlg_SetWhile supplies the comparison
    /// shown in the caption.
    /// </summary>
    public class While : BaseChip
    {
        /// <summary>
        /// Comparison of the While dialog's Flag: 0 loops for ever, 1 to 6 are ==, &lt;&gt;, &lt;, &lt;=, &gt;, &gt;=
        /// </summary>
        public enum WHILEFLAG
        {
            FLAG_INFINITE = 0,
            FLAG_EQUAL = 1,
            FLAG_NOTEQUAL = 2,
            FLAG_SMALER = 3,
            FLAG_SMALEREQUAL = 4,
            FLAG_BIGGER = 5,
            FLAG_BIGGEREQUAL = 6
        }

        #region Constructor
        public While()
        {
            this.mSubchipkind = 120;
            this.mNewchipFlag = true;
            this.mSelectFlag = false;
            this.mVisible = true;
            this.mEnable = true;
            this.mSize = new Size(82, 56);
            this.mLinkImg = new Bitmap(System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Link_Ver.png"));
            this.mVisibleImg = new Bitmap(System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_While_Show.png"));
            this.mInvisibleImg = new Bitmap(System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_While_Hide.png"));
            this.mUnLinkImg = new Bitmap(41, 6);

            this.mBgImg = new Bitmap(this.mSize.Width, this.mSize.Height);
            this.mBaseGr = Graphics.FromImage(this.mBgImg);
            this.mChipImg = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_While.png");

            this.mChipDlg = new Dlg_SetWhile();
            this.mChipDlg.DlgParentChip = this;

            // A new While always comes with a fresh WhileEnd placed directly after it, and all of
            // the end's parent links point back here.
            this.mArray = new ArrayList();
            this.mEndChip = new WhileEnd();
            this.NextChip = this.mEndChip;
            this.mEndChip.PreChip = this;
            this.mEndChip.ParentChip = this;
            this.mEndChip.OriginParentChip = this;
        }

        /// <summary>
        /// Copy used by Clone: it clones and updates the dialog like the other chips and builds a
        /// new WhileEnd linked the same way. mArray ends up as the result of
        /// AlignmentArray(origin).
        /// </summary>
        public While(While origin)
        {
            this.mSubchipkind = 120;
            this.mNewchipFlag = true;
            this.mSelectFlag = false;
            this.mVisible = true;
            this.mEnable = true;
            this.mSize = new Size(82, 56);
            this.mLinkImg = new Bitmap(System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Link_Ver.png"));
            this.mVisibleImg = new Bitmap(System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_While_Show.png"));
            this.mInvisibleImg = new Bitmap(System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_While_Hide.png"));
            this.mUnLinkImg = new Bitmap(41, 6);

            this.mBgImg = new Bitmap(this.mSize.Width, this.mSize.Height);
            this.mBaseGr = Graphics.FromImage(this.mBgImg);
            this.mChipImg = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_While.png");

            this.mBelongFunction = new StringBuilder(origin.BelongFunction.ToString());
            this.mParentChip = origin.mParentChip;

            this.mChipDlg = (Dlg_SetWhile)(origin.GetDialog.Clone());
            ElementOrder((Dlg_SetWhile)(origin.GetDialog));
            this.mChipDlg.DlgParentChip = this;

            this.mChipInfo = origin.mChipInfo;

            this.mArray = new ArrayList();
            this.mEndChip = new WhileEnd();
            // The new end chip is put in the same function as the origin by appending the origin's
            // BelongFunction text to its own.
            this.mEndChip.BelongFunction.Append(origin.mBelongFunction.ToString());
            this.NextChip = this.EndChip;
            this.EndChip.PreChip = this;
            this.mEndChip.ParentChip = this;
            this.mEndChip.OriginParentChip = this;

            // Runs last, once this chip and its end chip are linked together.
            this.mArray = AlignmentArray(origin);
        }
        #endregion Constructor

        #region Method
        /// <summary>
        /// Same fill-then-copy pattern for the two combos: every missing variable name is appended
        /// first. It then copies each combo's Enabled state and selection, the preview image, the
        /// TxtWhile text and Enabled state, Flag, and the ImgWhile images.
        /// </summary>
        public void ElementOrder(Dlg_SetWhile origin)
        {
            bool CheckFlag;
            MainFrame.VarInformation tempVarInfo;
            Dlg_SetWhile temp = new Dlg_SetWhile();
            temp = (Dlg_SetWhile)(this.mChipDlg);

            for (int i = 0; i < MainFrame.mVarArray.Count; i++)
            {
                tempVarInfo = (MainFrame.VarInformation)MainFrame.mVarArray[i];
                for (int j = 0; j < 2; j++)
                {
                    CheckFlag = false;
                    for (int k = 0; k < temp.ComWhile[j].Items.Count; k++)
                    {
                        if (tempVarInfo.mName == temp.ComWhile[j].Items[k].ToString())
                        {
                            CheckFlag = true;
                        }
                    }
                    if (!CheckFlag) { temp.ComWhile[j].Items.Add(tempVarInfo.mName); }
                }
            }
            for (int i = 0; i < 2; i++)
            {
                temp.ComWhile[i].Enabled = origin.ComWhile[i].Enabled;
                temp.ComWhile[i].SelectedIndex = origin.ComWhile[i].SelectedIndex;
            }
            temp.PicWhile.Image = origin.PicWhile.Image;
            temp.TxtWhile.Text = origin.TxtWhile.Text;
            temp.TxtWhile.Enabled = origin.TxtWhile.Enabled;
            temp.Flag = origin.Flag;
            // Seven entries, the same count as the WHILEFLAG values.
            for (int i = 0; i < 7; i++)
            {
                temp.ImgWhile[i] = origin.ImgWhile[i];
            }
        }

        public override void DlgOpen()
        {
            Dlg_SetWhile dlgWhile = new Dlg_SetWhile();
            dlgWhile = (Dlg_SetWhile)(this.mChipDlg);
            dlgWhile.ShowDialog();
        }

        public override object Clone()
        {
            return new While(this);
        }

        public override bool Draw(Graphics drawGr, Point pt, BaseChip thischip)
        {
            mLocation = mMousept;
            mRect = new Rectangle(mLocation, mSize);

            if (mSelectFlag)
            {
                mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                mBaseGr.FillRectangle(new SolidBrush(Color.FromArgb(150, 180, 100, 0)), mRect);
            }
            else { mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel); }

            // The show or hide icon is drawn at (2, 2) in the top-left corner, after any tint, so
            // it stays untinted.
            if (mVisible) { mBaseGr.DrawImage(mVisibleImg, 2, 2, new Rectangle(0, 0, mVisibleImg.Width, mVisibleImg.Height), GraphicsUnit.Pixel); }
            else { mBaseGr.DrawImage(mInvisibleImg, 2, 2, new Rectangle(0, 0, mVisibleImg.Width, mVisibleImg.Height), GraphicsUnit.Pixel); }

            DrawString(mBaseGr);

            return base.Draw(drawGr, pt, thischip);
        }

        public override bool DrawString(Graphics drawGr)
        {
            mStrFormat.Alignment = StringAlignment.Center;
            mStrFormat.LineAlignment = StringAlignment.Near;

            Dlg_SetWhile TextBlock = (Dlg_SetWhile)(this.mChipDlg);
            mChipInfo.Remove(0, mChipInfo.Length);
            // The left operand is added only when its combo is past index 0 and the loop is not
            // infinite.
            if (TextBlock.ComWhile[0].SelectedIndex != 0 && TextBlock.Flag != 0)
            {
                mChipInfo.Append(TextBlock.ComWhile[0].Text);
            }

            switch (TextBlock.Flag)
            {
                // Flag 0 adds no text anywhere in this method. Instead it draws two touching 9x7
                // ellipses at y+32, one spanning x+31 to x+40 and the other x+40 to x+49. The
                // bottom alignment set here lasts only until the next call resets it.
                case 0:
                    mStrFormat.Alignment = StringAlignment.Center;
                    mStrFormat.LineAlignment = StringAlignment.Far;
                    drawGr.DrawEllipse(Pens.White, new Rectangle(mRect.Left + 31, mRect.Top + 32, 9, 7));
                    drawGr.DrawEllipse(Pens.White, new Rectangle(mRect.Left + 40, mRect.Top + 32, 9, 7));
                    break;
                case 1: //equals
                    mChipInfo.Append(" == ");
                    break;
                case 2: //unequal
                    mChipInfo.Append(" <> ");
                    break;
                case 3: //less
                    mChipInfo.Append(" < ");
                    break;
                case 4: //less than or equal to 
                    mChipInfo.Append(" <= ");
                    break;
                case 5: //greater
                    mChipInfo.Append(" > ");
                    break;
                case 6: //greater than or equal to
                    mChipInfo.Append(" >= ");
                    break;
            }

            // For the right operand, index 1 uses the TxtWhile literal, higher indices use the
            // combo text, and index 0 adds nothing. For example, left "i", Flag 3 and right at
            // index 1 with "10" give "i < 10".
            if (TextBlock.ComWhile[1].SelectedIndex == 1 && TextBlock.Flag != 0)
            {
                mChipInfo.Append(TextBlock.TxtWhile.Text);
            }
            else if (TextBlock.ComWhile[1].SelectedIndex > 1 && TextBlock.Flag != 0)
            {
                mChipInfo.Append(TextBlock.ComWhile[1].Text);
            }

            drawGr.DrawString(mChipInfo.ToString(), new Font(new FontFamily("Arial"), 15, FontStyle.Bold, GraphicsUnit.Pixel), Brushes.White, new Rectangle(mRect.Left, mRect.Height / 2, mRect.Width, mRect.Height / 2), mStrFormat);

            return true;
        }
        #endregion Method

        #region Property
        public Dlg_SetWhile GetWhileDlg
        {
            get { return (Dlg_SetWhile)(this.mChipDlg); }
            set { this.mChipDlg = value; }
        }
        #endregion Property
    }
    #endregion While
}
