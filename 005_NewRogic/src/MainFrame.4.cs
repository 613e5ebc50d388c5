/*
 * Paints the main editor window into off-screen bitmaps and keeps the form's buttons, menus and
 * scroll bars placed to match. ImageInitialize does a full rebuild from UserBG.png: header strip,
 * chips, a rounded outline whose outside is masked with the background brush, the palette panel,
 * trash can, corner images and bevelled border. DrawMoveBgImage builds the same static scene into
 * BgImgBuffer, and when isDrawBgImg is set ImageInitialize only copies that buffer and overlays
 * the selected chip. DrawFixedChip and ComplicateFixedDraw walk the chip lists recursively into
 * nested containers. mGraphic is shared: each rebuild points it at a new bitmap, and every helper
 * here draws through it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ChipsDialogue;
using Garvoro.ClientArea.BaseChip;
using Garvoro.ClientArea.Comment;
using Garvoro.FixedAreaCtrls.BaseChipImg;
using RogicHelper;

namespace NewRogic
{
    public partial class MainFrame : Form
    {
        //元の制御の座標点のみを移動して、再描画するように設定

        private void DrawMoveBgImage()
        {
            // Disposes the previous buffer before replacing it, so repeated calls while moving do
            // not keep older bitmaps alive.
            if (BgImgBuffer != null)
            {
                BgImgBuffer.Dispose();
                BgImgBuffer = null;
            }
            // userBgImg is only loaded by the full path of ImageInitialize, so that path must have
            // run at least once before this method.
            BgImgBuffer = new Bitmap(userBgImg, new Size(ClientRectangle.Width, ClientRectangle.Height));
            // mGraphic must target the new buffer before DrawFixedChip and VisibleChip run,
            // because they draw through it.
            mGraphic = Graphics.FromImage(BgImgBuffer);
            // Header strip 61 pixels tall across the whole form width; the three lines at y 59, 60
            // and 61 shade its bottom edge.
            mTopRect = new Rectangle(new Point(ClientRectangle.Left, ClientRectangle.Top), new Size(Size.Width, 61));

            // Chips are drawn before the header and the masking fill, so those later fills cover
            // any chip part lying outside the outline.
            DrawFixedChip(mLinkedChipArray);
            DrawFixedChip(mUnLinkedChipArray);

            // Buttons chain right to left, each 63 pixels left of the previous: mRect.Right 1000
            // puts Exit at 915, Web 852, Stop 789, Run 726, Download 663. Download's X feeds the
            // outline path below, so placement must come first.
            Exit.Location = new Point(mRect.Right - 85, mRect.Top + 5);
            Web.Location = new Point(Exit.Left - 63, mRect.Top + 5);
            Stop.Location = new Point(Web.Left - 63, mRect.Top + 5);
            Run.Location = new Point(Stop.Left - 63, mRect.Top + 5);
            Download.Location = new Point(Run.Left - 63, mRect.Top + 5);
            // Menus sit at fixed offsets from the left edge, 48 pixels above ButtonFunction.
            FileMenu.Location = new Point(ClientRectangle.Left + 135, ButtonFunction.Location.Y - 48);
            SettingMenu.Location = new Point(ClientRectangle.Left + 195, ButtonFunction.Location.Y - 48);
            ModeMenu.Location = new Point(ClientRectangle.Left + 285, ButtonFunction.Location.Y - 48);
            HelpMenu.Location = new Point(ClientRectangle.Left + 365, ButtonFunction.Location.Y - 48);

            mGraphic.FillRectangle(mTopBrush, mTopRect);
            mGraphic.DrawLine(new Pen(Color.FromArgb(255, 155, 154, 149)), new Point(ClientRectangle.Left, 59), new Point(ClientRectangle.Right, 59));
            mGraphic.DrawLine(new Pen(Color.FromArgb(255, 115, 114, 111)), new Point(ClientRectangle.Left, 60), new Point(ClientRectangle.Right, 60));
            mGraphic.DrawLine(new Pen(Color.FromArgb(255, 70, 74, 71)), new Point(ClientRectangle.Left, 61), new Point(ClientRectangle.Right, 61));
            // Reset clears the last figure so the outline is rebuilt from the current mRect and
            // button positions rather than added to.
            mUserPath.Reset();
            mUserPath.FillMode = FillMode.Winding;
            mUserPath.StartFigure();
            // GraphicsPath joins each arc's end to the next arc's start with a straight line, so
            // the order of these arcs defines the shape; negative sweep angles run
            // counter-clockwise and form the inward curves near the top.
            mUserPath.AddArc(new Rectangle(mRect.Left + 20, mRect.Top + 67, WHEELXRATE, WHEELXRATE), 180, 90);
            mUserPath.AddArc(new Rectangle(mRect.Left + 19, mRect.Top, 80, 66), 90, -75);
            mUserPath.AddArc(new Rectangle(mRect.Left + 98, mRect.Top + 16, 100, 50), 180, 45);
            mUserPath.AddArc(new Rectangle(Download.Location.X - 70, mRect.Top + 18, 70, 75), 270, 90);
            mUserPath.AddArc(new Rectangle(Download.Location.X, mRect.Top + 47, WHEELXRATE, 20), 180, -90);
            mUserPath.AddArc(new Rectangle(mRect.Right - 50, mRect.Top + 67, WHEELXRATE, WHEELXRATE), 270, 90);
            mUserPath.AddArc(new Rectangle(mRect.Right - 50, mRect.Bottom - 50, WHEELXRATE, WHEELXRATE), 0, 90);
            mUserPath.AddArc(new Rectangle(mRect.Left + 20, mRect.Bottom - 50, WHEELXRATE, WHEELXRATE), 90, 90);
            mUserPath.CloseFigure();
            // A rounded rectangle from mRect.Left + 21 to mRect.Left + 200 + WHEELXRATE, between
            // SCROLLVERINIT and 52 above the bottom; it spans X 136, where VisibleChip places the
            // palette chips.
            mUserPath1.Reset();
            mUserPath1.FillMode = FillMode.Winding;
            mUserPath1.StartFigure();
            mUserPath1.AddArc(new Rectangle(mRect.Left + 21, mRect.Top + SCROLLVERINIT, WHEELXRATE, WHEELXRATE), 180, 90);
            mUserPath1.AddArc(new Rectangle(mRect.Left + 200, mRect.Top + SCROLLVERINIT, WHEELXRATE, WHEELXRATE), 270, 90);
            mUserPath1.AddArc(new Rectangle(mRect.Left + 200, mRect.Bottom - 52, WHEELXRATE, WHEELXRATE), 0, 90);
            mUserPath1.AddArc(new Rectangle(mRect.Left + 21, mRect.Bottom - 52, WHEELXRATE, WHEELXRATE), 90, 90);
            mUserPath1.CloseFigure();
            // mRect xor the outline region leaves the frame area outside the outline, which is
            // then filled with mBgBrush.
            mFixedRegion = new Region(mRect);
            mUserRegion = new Region(mUserPath);
            mFixedRegion.Xor(mUserRegion);
            mGraphic.FillRegion(Brushes.Transparent, mUserRegion);
            mGraphic.FillRegion(mBgBrush, mFixedRegion);
            mGraphic.DrawPath(mUserPathPen, mUserPath);
            mGraphic.FillPath(mBgBrush, mUserPath1);
            mGraphic.DrawPath(mUserPathPen, mUserPath1);
            // Palette chips are drawn only when a button group is selected.
            if (mSelectButton != null)
                VisibleChip(mSelectButton);
            // Trash can is 92 pixels square, 32 in from the left and 120 up from the bottom;
            // ImageInitialize records the same bounds in mTrashRect.
            mGraphic.DrawImage(Image.FromFile(mPath + mBaseImgPath + "/TrashCan.png"), ClientRectangle.Left + 32, ClientRectangle.Bottom - 120, 92, 92);
            mGraphic.DrawImage(Image.FromFile(mPath + mBaseImgPath + "/Blank_Up.png"), new Rectangle(ClientRectangle.Left + 25, ClientRectangle.Top + 4, 60, 60), new Rectangle(0, 0, 60, 60), GraphicsUnit.Pixel);
            // Edge.png is stamped at the four corners, 2 pixels in from the near edges and 24 from
            // the right and bottom.
            mGraphic.DrawImage(Image.FromFile(mPath + mBaseImgPath + "/Edge.png"), new Point(ClientRectangle.Left + 2, ClientRectangle.Top + 2));
            mGraphic.DrawImage(Image.FromFile(mPath + mBaseImgPath + "/Edge.png"), new Point(ClientRectangle.Right - 24, ClientRectangle.Top + 2));
            mGraphic.DrawImage(Image.FromFile(mPath + mBaseImgPath + "/Edge.png"), new Point(ClientRectangle.Right - 24, ClientRectangle.Bottom - 24));
            mGraphic.DrawImage(Image.FromFile(mPath + mBaseImgPath + "/Edge.png"), new Point(ClientRectangle.Left + 2, ClientRectangle.Bottom - 24));
            // Bevelled border: two pens along the top, three on each side and two at the bottom,
            // each one pixel further inward.
            mGraphic.DrawLine(mTopPen1, new Point(mRect.Left, mRect.Top), new Point(mRect.Right, mRect.Top));
            mGraphic.DrawLine(mTopPen2, new Point(mRect.Left, mRect.Top + 1), new Point(mRect.Right, mRect.Top + 1));
            mGraphic.DrawLine(mRightPen1, new Point(mRect.Right, mRect.Top + 2), new Point(mRect.Right, mRect.Bottom));
            mGraphic.DrawLine(mRightPen2, new Point(mRect.Right - 1, mRect.Top + 2), new Point(mRect.Right - 1, mRect.Bottom));
            mGraphic.DrawLine(mRightPen3, new Point(mRect.Right - 2, mRect.Top + 2), new Point(mRect.Right - 2, mRect.Bottom));
            mGraphic.DrawLine(mBottomPen1, new Point(mRect.Left + 3, mRect.Bottom), new Point(mRect.Right, mRect.Bottom));
            mGraphic.DrawLine(mBottomPen2, new Point(mRect.Left + 3, mRect.Bottom - 1), new Point(mRect.Right, mRect.Bottom - 1));
            mGraphic.DrawLine(mLeftPen1, new Point(mRect.Left, mRect.Top + 2), new Point(mRect.Left, mRect.Bottom));
            mGraphic.DrawLine(mLeftPen2, new Point(mRect.Left + 1, mRect.Top + 2), new Point(mRect.Left + 1, mRect.Bottom));
            mGraphic.DrawLine(mLeftPen3, new Point(mRect.Left + 2, mRect.Top + 2), new Point(mRect.Left + 2, mRect.Bottom));
            // Vertical bar is 16 wide and 95 shorter than the client height; horizontal bar is
            // CHIP_HEIGHT narrower than the client width; both sit 18 pixels in from the right or
            // bottom of mRect.
            mVerticalScroll.Size = new Size(16, ClientSize.Height - 95);
            mVerticalScroll.Location = new Point(mRect.Right - 18, SCROLLVERINIT);
            mHorizontalScroll.Size = new Size(ClientSize.Width - CHIP_HEIGHT, 16);
            mHorizontalScroll.Location = new Point(SCROLLHORINIT, mRect.Bottom - 18);
            // The finished image remains in BgImgBuffer, which the fast path of ImageInitialize
            // copies.
            mGraphic.DrawImage(BgImgBuffer, ClientRectangle, 0, 0, mRect.Width, mRect.Height, GraphicsUnit.Pixel);
        }


        //
        // 概要:
        //     /// イメージを再描画いたします。 /// ///
        protected void ImageInitialize()
        {
            // Fast path: the static scene is copied from BgImgBuffer, built earlier by
            // DrawMoveBgImage, and only the selected chip is drawn on top; the flag is cleared, so
            // the next call rebuilds fully unless it is set again.
            if (isDrawBgImg)
            {
                if (mBgImg != null)
                {
                    mBgImg.Dispose();
                    mBgImg = null;
                }
                // mGraphic targets a copy, so BgImgBuffer stays unchanged for later fast-path
                // calls.
                mBgImg = new Bitmap(BgImgBuffer);
                mGraphic = Graphics.FromImage(mBgImg);
                if (selectedChipBufferImg != null && mSelectchipFlag)
                {
                    // The cached chip image is placed 41 left and 14 up from the mouse: mouse
                    // (300, 200) draws it at (259, 186). Without a cached image DrawSelectedChip
                    // draws it instead.
                    Rectangle destRect = new Rectangle(mMousePt.X - 41, mMousePt.Y - 14, selectedChipBufferImg.Width, selectedChipBufferImg.Height);
                    mGraphic.DrawImageUnscaled(selectedChipBufferImg, destRect);
                }
                else if (selectedChipBufferImg == null && mSelectchipFlag)
                    DrawSelectedChip();
                isDrawBgImg = false;
                return;
            }

            // Full path reloads UserBG.png and keeps it in userBgImg for DrawMoveBgImage to scale
            // later.
            userBgImg = new Bitmap(Image.FromFile(mPath + mBaseImgPath + "/UserBG.png"));

            if (mBgImg != null)
            {
                mBgImg.Dispose();
                mBgImg = null;
            }
            // Scaled to mRect's size, while DrawMoveBgImage scales to the client size.
            mBgImg = new Bitmap(userBgImg, new Size(mRect.Width, mRect.Height));
            mGraphic = Graphics.FromImage(mBgImg);
            // Chip movement area starts at (136, 65) and is 165 narrower and 85 shorter than
            // mRect: mRect 1000 × 700 gives 835 × 615. It is set only here.
            mChipMoveRect = new Rectangle(136, 65, mRect.Width - 165, mRect.Height - 85);
            mTopRect = new Rectangle(new Point(ClientRectangle.Left, ClientRectangle.Top), new Size(Size.Width, 61));
            DrawFixedChip(mLinkedChipArray);
            DrawFixedChip(mUnLinkedChipArray);
            // The drag rectangle is drawn after the chips so its translucent fill lies over them.
            if (!mDragRect.IsEmpty)
                DrawDragRectangle();
            mGraphic.FillRectangle(mTopBrush, mTopRect);
            mGraphic.DrawLine(new Pen(Color.FromArgb(255, 155, 154, 149)), new Point(ClientRectangle.Left, 59), new Point(ClientRectangle.Right, 59));
            mGraphic.DrawLine(new Pen(Color.FromArgb(255, 115, 114, 111)), new Point(ClientRectangle.Left, 60), new Point(ClientRectangle.Right, 60));
            mGraphic.DrawLine(new Pen(Color.FromArgb(255, 70, 74, 71)), new Point(ClientRectangle.Left, 61), new Point(ClientRectangle.Right, 61));
            // Same button chain as in DrawMoveBgImage; Download's X is used by the outline below,
            // so the two layouts must stay identical.
            Exit.Location = new Point(mRect.Right - 85, mRect.Top + 5);
            Web.Location = new Point(Exit.Left - 63, mRect.Top + 5);
            Stop.Location = new Point(Web.Left - 63, mRect.Top + 5);
            Run.Location = new Point(Stop.Left - 63, mRect.Top + 5);
            Download.Location = new Point(Run.Left - 63, mRect.Top + 5);
            FileMenu.Location = new Point(ClientRectangle.Left + 135, ButtonFunction.Location.Y - 48);
            SettingMenu.Location = new Point(ClientRectangle.Left + 195, ButtonFunction.Location.Y - 48);
            ModeMenu.Location = new Point(ClientRectangle.Left + 285, ButtonFunction.Location.Y - 48);
            HelpMenu.Location = new Point(ClientRectangle.Left + 365, ButtonFunction.Location.Y - 48);
            mUserPath.Reset();
            mUserPath.FillMode = FillMode.Winding;
            mUserPath.StartFigure();
            mUserPath.AddArc(new Rectangle(mRect.Left + 20, mRect.Top + 67, WHEELXRATE, WHEELXRATE), 180, 90);
            mUserPath.AddArc(new Rectangle(mRect.Left + 19, mRect.Top, 80, 66), 90, -75);
            mUserPath.AddArc(new Rectangle(mRect.Left + 98, mRect.Top + 16, 100, 50), 180, 45);
            mUserPath.AddArc(new Rectangle(Download.Location.X - 70, mRect.Top + 18, 70, 75), 270, 90);
            mUserPath.AddArc(new Rectangle(Download.Location.X, mRect.Top + 47, WHEELXRATE, 20), 180, -90);
            mUserPath.AddArc(new Rectangle(mRect.Right - 50, mRect.Top + 67, WHEELXRATE, WHEELXRATE), 270, 90);
            mUserPath.AddArc(new Rectangle(mRect.Right - 50, mRect.Bottom - 50, WHEELXRATE, WHEELXRATE), 0, 90);
            mUserPath.AddArc(new Rectangle(mRect.Left + 20, mRect.Bottom - 50, WHEELXRATE, WHEELXRATE), 90, 90);
            mUserPath.CloseFigure();
            mUserPath1.Reset();
            mUserPath1.FillMode = FillMode.Winding;
            mUserPath1.StartFigure();
            mUserPath1.AddArc(new Rectangle(mRect.Left + 21, mRect.Top + SCROLLVERINIT, WHEELXRATE, WHEELXRATE), 180, 90);
            mUserPath1.AddArc(new Rectangle(mRect.Left + 200, mRect.Top + SCROLLVERINIT, WHEELXRATE, WHEELXRATE), 270, 90);
            mUserPath1.AddArc(new Rectangle(mRect.Left + 200, mRect.Bottom - 52, WHEELXRATE, WHEELXRATE), 0, 90);
            mUserPath1.AddArc(new Rectangle(mRect.Left + 21, mRect.Bottom - 52, WHEELXRATE, WHEELXRATE), 90, 90);
            mUserPath1.CloseFigure();
            mFixedRegion = new Region(mRect);
            mUserRegion = new Region(mUserPath);
            mFixedRegion.Xor(mUserRegion);
            mGraphic.FillRegion(Brushes.Transparent, mUserRegion);
            mGraphic.FillRegion(mBgBrush, mFixedRegion);
            mGraphic.DrawPath(mUserPathPen, mUserPath);
            mGraphic.FillPath(mBgBrush, mUserPath1);
            mGraphic.DrawPath(mUserPathPen, mUserPath1);
            // Palette chips are drawn after the panel fill so they sit on top of it.
            VisibleChip(mSelectButton);

            mGraphic.DrawImage(Image.FromFile(mPath + mBaseImgPath + "/TrashCan.png"), ClientRectangle.Left + 32, ClientRectangle.Bottom - 120, 92, 92);
            // mTrashRect must match the drawn trash can, so changing one set of numbers means
            // changing the other.
            mTrashRect = new Rectangle(ClientRectangle.Left + 32, ClientRectangle.Bottom - 120, 92, 92);
            mGraphic.DrawImage(Image.FromFile(mPath + mBaseImgPath + "/Blank_Up.png"), new Rectangle(ClientRectangle.Left + 25, ClientRectangle.Top + 4, 60, 60), new Rectangle(0, 0, 60, 60), GraphicsUnit.Pixel);
            mGraphic.DrawImage(Image.FromFile(mPath + mBaseImgPath + "/Edge.png"), new Point(ClientRectangle.Left + 2, ClientRectangle.Top + 2));
            mGraphic.DrawImage(Image.FromFile(mPath + mBaseImgPath + "/Edge.png"), new Point(ClientRectangle.Right - 24, ClientRectangle.Top + 2));
            mGraphic.DrawImage(Image.FromFile(mPath + mBaseImgPath + "/Edge.png"), new Point(ClientRectangle.Right - 24, ClientRectangle.Bottom - 24));
            mGraphic.DrawImage(Image.FromFile(mPath + mBaseImgPath + "/Edge.png"), new Point(ClientRectangle.Left + 2, ClientRectangle.Bottom - 24));
            // The selected chip goes above the trash can and corner images but below the border
            // lines drawn next.
            if (mSelectchipFlag)
                DrawSelectedChip();
            mGraphic.DrawLine(mTopPen1, new Point(mRect.Left, mRect.Top), new Point(mRect.Right, mRect.Top));
            mGraphic.DrawLine(mTopPen2, new Point(mRect.Left, mRect.Top + 1), new Point(mRect.Right, mRect.Top + 1));
            mGraphic.DrawLine(mRightPen1, new Point(mRect.Right, mRect.Top + 2), new Point(mRect.Right, mRect.Bottom));
            mGraphic.DrawLine(mRightPen2, new Point(mRect.Right - 1, mRect.Top + 2), new Point(mRect.Right - 1, mRect.Bottom));
            mGraphic.DrawLine(mRightPen3, new Point(mRect.Right - 2, mRect.Top + 2), new Point(mRect.Right - 2, mRect.Bottom));
            mGraphic.DrawLine(mBottomPen1, new Point(mRect.Left + 3, mRect.Bottom), new Point(mRect.Right, mRect.Bottom));
            mGraphic.DrawLine(mBottomPen2, new Point(mRect.Left + 3, mRect.Bottom - 1), new Point(mRect.Right, mRect.Bottom - 1));
            mGraphic.DrawLine(mLeftPen1, new Point(mRect.Left, mRect.Top + 2), new Point(mRect.Left, mRect.Bottom));
            mGraphic.DrawLine(mLeftPen2, new Point(mRect.Left + 1, mRect.Top + 2), new Point(mRect.Left + 1, mRect.Bottom));
            mGraphic.DrawLine(mLeftPen3, new Point(mRect.Left + 2, mRect.Top + 2), new Point(mRect.Left + 2, mRect.Bottom));
            mVerticalScroll.Size = new Size(16, ClientSize.Height - 95);
            mVerticalScroll.Location = new Point(mRect.Right - 18, SCROLLVERINIT);
            mHorizontalScroll.Size = new Size(ClientSize.Width - CHIP_HEIGHT, 16);
            mHorizontalScroll.Location = new Point(SCROLLHORINIT, mRect.Bottom - 18);
            // The start chip draws through its own BaseGraphic rather than mGraphic.
            mStartChip.Draw(mStartChip.BaseGraphic, mStartChip.Location, mStartChip);
            mGraphic.DrawImage(mBgImg, ClientRectangle, 0, 0, mRect.Width, mRect.Height, GraphicsUnit.Pixel);
        }



        //周辺装置の描画処理(黒い板の上のチップ)
        private void VisibleChip(ArrayList ButtonKind)
        {
            // Stacks chips at X 136; chip i goes at Y = CHIP_WHIDTH + i × its own height, so chips
            // 30 high land at CHIP_WHIDTH, +30, +60. Every item must be a BaseChipImg or the cast
            // throws.
            int i = 0;
            foreach (BaseChipImg chip in ButtonKind)
            {
                chip.Draw(mGraphic, //Graphics
                            new Point(136, CHIP_WHIDTH + chip.GetSize.Height * i)); //座標
                i++;
            }
        }

        /// <summary>
        /// Adds "\n" only when str already has text, so the first entry has no leading newline and
        /// later ones are separated; str must not be null, as Equals is called on it.
        /// </summary>
        public void AddNewLine(ref string str)
        {
            if (!str.Equals(string.Empty))
                str += "\n";
        }

        //
        // 概要:
        //     /// チップ用の情報を表示 /// ///
        public void ChipInfoDraw()
        {
            // Does nothing without a current chip; a label is added to Controls only when the
            // chip's kind produced some text.
            if (mChip != null)
            {
                string strInfo = string.Empty;
                // mChipInfo is replaced with a fresh Label on every call.
                mChipInfo = new Label();

                switch (mChip.GetSubChipKind)
                {
                    case 20:
                        // The dialog must be a Dlg_SetDirection for kind 20, or the cast throws
                        // InvalidCastException.
                        Dlg_SetDirection direction = (Dlg_SetDirection)mChip.GetDialog;

                        // Each checked motor adds "MotorN : " plus its combo text; AddNewLine
                        // separates entries only after the first one present.
                        if (direction.Check1.Checked)
                            strInfo += "Motor1 : " + direction.Commbo1.Text;

                        if (direction.Check2.Checked)
                        {
                            AddNewLine(ref strInfo);
                            strInfo += "Motor2 : " + direction.Commbo2.Text;
                        }
                        if (direction.Check3.Checked)
                        {
                            AddNewLine(ref strInfo);
                            strInfo += "Motor3 : " + direction.Commbo3.Text;
                        }
                        if (direction.Check4.Checked)
                        {
                            AddNewLine(ref strInfo);
                            strInfo += "Motor4 : " + direction.Commbo4.Text;
                        }
                        break;

                    case 30:
                        Dlg_SetServo servoDlg = (Dlg_SetServo)mChip.GetDialog;
                        // Each checked servo i adds "Servo(i+1) : " plus its text box: boxes 0 and
                        // 2 checked give "Servo1 : a\nServo3 : c". CheckBox and TextBox are
                        // indexed together, so TextBox needs at least as many entries.
                        for (int i = 0; i < servoDlg.CheckBox.Length; i++)
                        {
                            if (servoDlg.CheckBox[i].Checked)
                            {
                                AddNewLine(ref strInfo);
                                strInfo += "Servo" + (i + 1) + " : " + servoDlg.TextBox[i].Text;
                            }
                        }
                        break;
                }
                if (!strInfo.Equals(string.Empty))
                {
                    // Height is 64 for kind 20 and 78 for a kind equal to WHEELXRATE; any other
                    // kind keeps the Label's default size.
                    if (mChip.GetSubChipKind == 20)
                        mChipInfo.Size = new Size(CHIP_WHIDTH, 64);
                    else if (mChip.GetSubChipKind == WHEELXRATE)
                        mChipInfo.Size = new Size(CHIP_WHIDTH, 78);
                    // Placement depends on the Parameter that CrashArrayFind returns for the
                    // chip's location: under a kind 140 chip with mBranchFlag set, the label goes
                    // left of the chip, overlapping it by LINK_HEIGHT; otherwise it goes 2 pixels
                    // right of the chip.
                    MainFrame.Parameter retParameter = CrashArrayFind(mChip.Location);
                    if (retParameter.mBaseChip.GetSubChipKind == 140)
                    {
                        if (retParameter.mBranchFlag)
                            mChipInfo.Location = new Point(mChip.GetRect.Left - mChipInfo.Size.Width + LINK_HEIGHT, mChip.Location.Y);
                        else
                            mChipInfo.Location = new Point(mChip.GetRect.Right + 2, mChip.Location.Y);
                    }
                    else
                        mChipInfo.Location = new Point(mChip.GetRect.Right + 2, mChip.Location.Y);
                    mChipInfo.BackColor = Color.Transparent;
                    mChipInfo.ForeColor = Color.White;
                    mChipInfo.Text = strInfo;
                    Controls.Add(mChipInfo);
                }
            }
        }

        /// <summary>
        /// Draws the connection icon just right of the horizontal scroll bar, 20 above mRect's
        /// bottom, then invalidates to repaint. Neither rebuild method here draws it, so it must be
        /// drawn again after a rebuild to remain visible.
        /// </summary>
        public void ConnectDraw()
        {
            if (mConnectFlag)
                mGraphic.DrawImage(Image.FromFile(mPath + mChipImgPath + "/232-Connect.png"), new Point(mHorizontalScroll.Right + 1, mRect.Bottom - 20));
            else
                mGraphic.DrawImage(Image.FromFile(mPath + mChipImgPath + "/232-Disconnect.png"), new Point(mHorizontalScroll.Right + 1, mRect.Bottom - 20));

            Invalidate();
        }

        //
        // 概要:
        //     /// コメントコントロールを移動させる /// ///
        //
        // パラメータ:
        //   moveLocation:
        //     /// 移動距離 /// ///
        private void CommentArrayDraw(Point moveLocation)
        {
            // Moves every Comment control by the same offset: (5, -10) moves one at (100, 100) to
            // (105, 90). The count is read once before the loop, and each item must be a Comment.
            int i = 0;
            int Supply = 0;
            for (Supply = mCommentArray.Count; i < Supply; i++)
            {
                Comment tmp = (Comment)mCommentArray[i];
                tmp.Location = new Point(tmp.Location.X + moveLocation.X, tmp.Location.Y + moveLocation.Y);
            }
        }

        /// <summary>
        /// mDragRect needs positive width and height, since a Bitmap cannot be created with a zero
        /// size.
        /// </summary>
        private void DrawDragRectangle()
        {
            Bitmap outImg = new Bitmap(mDragRect.Width, mDragRect.Height);
            mGraphic.DrawRectangle(Pens.WhiteSmoke, mDragRect);
            // White at alpha 100 of 255 keeps the chips beneath visible through the selection.
            mGraphic.FillRectangle(new SolidBrush(Color.FromArgb(100, 255, 255, 255)), mDragRect);
            mGraphic.DrawImage(outImg, mDragRect.Location);
        }

        /// <summary>
        /// Draws a container chip's children in FirstArray, then SecondArray. Each child below kind
        /// 190 is drawn itself; a child of kind 140, kind 111 to 189, or kind equal to LINK_HEIGHT
        /// recurses into its own children only when VisibleFlag is set, and its EndChip is drawn
        /// either way. So kind 150 draws itself, its visible children and its EndChip, while kind
        /// 100 draws only itself.
        /// </summary>
        private void ComplicateFixedDraw(BaseChip chip)
        {
            BaseChip sendChip = chip;
            int cnt = 0;
            cnt = ArrayListHelper.CountEx(sendChip.FirstArray);
            for (int i = 0; i < cnt; i++)
            {
                BaseChip baseChip = (BaseChip)sendChip.FirstArray[i];
                if (baseChip.GetSubChipKind < 190)
                    baseChip.Draw(mGraphic, baseChip.Location, baseChip);
                if (baseChip.GetSubChipKind == 140)
                {

                    if (baseChip.VisibleFlag)
                        ComplicateFixedDraw(baseChip);

                    baseChip.EndChip.Draw(mGraphic, baseChip.EndChip.Location, baseChip.EndChip);
                }
                else if (baseChip.GetSubChipKind > 110 && baseChip.GetSubChipKind < 190 || baseChip.GetSubChipKind == LINK_HEIGHT)
                {
                    if (baseChip.VisibleFlag)
                        ComplicateFixedDraw(baseChip);

                    baseChip.EndChip.Draw(mGraphic, baseChip.EndChip.Location, baseChip.EndChip);
                }
            }
            // SecondArray is optional; null skips the second pass.
            if (sendChip.SecondArray != null)
            {
                cnt = ArrayListHelper.CountEx(sendChip.SecondArray);
                for (int i = 0; i < cnt; i++)
                {
                    BaseChip baseChip = (BaseChip)sendChip.SecondArray[i];
                    if (baseChip.GetSubChipKind < 190)
                        baseChip.Draw(mGraphic, baseChip.Location, baseChip);
                    if (baseChip.GetSubChipKind == 140)
                    {

                        if (baseChip.VisibleFlag)
                            ComplicateFixedDraw(baseChip);

                        baseChip.EndChip.Draw(mGraphic, baseChip.EndChip.Location, baseChip.EndChip);
                    }
                    else if (baseChip.GetSubChipKind > 110 && baseChip.GetSubChipKind < 190 || baseChip.GetSubChipKind == LINK_HEIGHT)
                    {
                        if (baseChip.VisibleFlag)
                            ComplicateFixedDraw(baseChip);

                        baseChip.EndChip.Draw(mGraphic, baseChip.EndChip.Location, baseChip.EndChip);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same per-chip rule as ComplicateFixedDraw to each top-level chip in the
        /// list, so nesting depth equals recursion depth, and every chip draws through mGraphic
        /// into the bitmap set by the caller.
        /// </summary>
        private void DrawFixedChip(ArrayList fixedArray)
        {
            BaseChip baseChip = new BaseChip();
            int cnt = 0;
            cnt = ArrayListHelper.CountEx(fixedArray);
            for (int i = 0; i < cnt; i++)
            {
                baseChip = (BaseChip)fixedArray[i];
                if (baseChip.GetSubChipKind < 190)
                    baseChip.Draw(mGraphic, baseChip.Location, baseChip);
                if (baseChip.GetSubChipKind == 140)
                {

                    if (baseChip.VisibleFlag)
                        ComplicateFixedDraw(baseChip);

                    baseChip.EndChip.Draw(mGraphic, baseChip.EndChip.Location, baseChip.EndChip);
                }
                else if (baseChip.GetSubChipKind > 110 && baseChip.GetSubChipKind < 190 || baseChip.GetSubChipKind == LINK_HEIGHT)
                {
                    if (baseChip.VisibleFlag)
                        ComplicateFixedDraw(baseChip);

                    baseChip.EndChip.Draw(mGraphic, baseChip.EndChip.Location, baseChip.EndChip);
                }
            }
        }
    }
}
