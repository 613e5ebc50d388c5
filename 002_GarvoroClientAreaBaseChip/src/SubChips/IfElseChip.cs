/*
 * Defines a two-branch chip and the two terminal chips that close its branches. An IfElse chip
 * owns a Dlg_SetIfElse dialog that holds the condition, and it starts two chains. One chain runs
 * through NextChip and ends at an IfEnd, and the other runs through mNoNextChip and ends at an
 * IfNoEnd; both terminals point back to the IfElse. Cloning goes through the copy constructor,
 * which reloads images, clones the dialog, replays its selections with ElementOrder and rebuilds
 * both branch lists from the original. Drawing paints the chip picture, a visibility icon and a
 * condition caption onto the chip's own bitmap, then calls the base Draw.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using System.Drawing.Drawing2D;

using ChipsDialogue;
using NewRogic;

namespace Garvoro.ClientArea.BaseChip.SubChips
{
    // ----------------------------------------------------------------------
    //! @brief IfElse 서브 체프 Class
    // ----------------------------------------------------------------------
    public class IfElse : BaseChip
    {
        #region <Getter/Setter>
        //<Getter/Setter>
        public Dlg_SetIfElse GetIfElseDlg
        {
            // The cast throws InvalidCastException if mChipDlg holds another dialog type; both
            // constructors here store a Dlg_SetIfElse, so it holds for chips built by this class.
            get
            {
                return (Dlg_SetIfElse)mChipDlg;
            }

            set
            {

                this.mChipDlg = value;
            }
        }
        #endregion

        #region <Constructor/Delegate>
        //<Constructor/Delegate>

        // ---------------------------------------------------------------
        //! @brief 생성자 메소드
        //!
        //! 생성자 메소드 
        // ---------------------------------------------------------------
        public IfElse()
        {
            // Kind code 140 marks the IfElse chip itself; both of its terminal chips use 210.
            this.mSubchipkind = 140;            
            this.mNewchipFlag = true;
            this.mSelectFlag = false;
            this.mVisible = true;
            this.mEnable = true;

            // The background bitmap below is allocated at this 174x45 size, so mBgImg and the chip
            // outline have the same dimensions.
            this.mSize = new Size(174, 45);

            // Image.FromFile resolves the path as MainFrame.mPath plus mChipImgPath, and a missing
            // file makes the constructor throw; wrapping the result in new Bitmap gives the chip
            // its own bitmap built from the loaded image.
            this.mLinkImg = new Bitmap(Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Link_Ver.png"));
            this.mVisibleImg = new Bitmap(Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_If_Show.png"));
            this.mInvisibleImg = new Bitmap(Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_If_Hide.png"));
            // The unlink image starts as an empty 41x6 bitmap; nothing is drawn into it here.
            this.mUnLinkImg = new Bitmap(41, 6);
            this.mBgImg = new Bitmap(mSize.Width, mSize.Height);

            // mBaseGr draws into mBgImg; Draw replaces the pair together when the chip is
            // unselected, so they must stay matched.
            this.mBaseGr = Graphics.FromImage(this.mBgImg);

            this.mChipImg = Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_If.png");

            // One dialog per chip, kept for the chip's lifetime: DlgOpen shows this same instance,
            // so entered values persist between openings, and DlgParentChip lets the dialog reach
            // this chip.
            this.mChipDlg = new Dlg_SetIfElse();
            this.mChipDlg.DlgParentChip = this;

            // Both branch body lists start empty.
            this.mArray = new ArrayList();
            this.mNoArray = new ArrayList();

            // new의 고유한 속성 부분
            this.mEndChip = new IfEnd();
            this.mNoEndChip = new IfNoEnd();

            // With empty branches the chains are IfElse -> IfEnd through NextChip and IfElse ->
            // IfNoEnd through mNoNextChip.
            this.NextChip = this.mEndChip;//마지막 체프 설정
            this.mNoNextChip = this.mNoEndChip;

            this.mEndChip.PreChip = this;  // 자식 객체도 Parent를 알고 있어야 한다.
            this.mNoEndChip.PreChip = this;

            // Each terminal records this chip as PreChip, ParentChip and OriginParentChip, so
            // walking back from either end reaches the IfElse.
            this.mEndChip.ParentChip = this;
            this.mNoEndChip.ParentChip = this;

            this.mEndChip.OriginParentChip = this;
            this.mNoEndChip.OriginParentChip = this;
        }        

        // -----------------------------------------------------
        public IfElse(IfElse origin)
        {
            // The copy constructor repeats the default setup field by field and then takes state
            // from origin instead of chaining to the default constructor.
            this.mSubchipkind = 140;
            this.mNewchipFlag = true;
            this.mSelectFlag = false;
            this.mVisible = true;
            this.mEnable = true;

            this.mSize = new Size(174, 45);

            // Images are reloaded from disk rather than shared with origin, so each copy owns its
            // own bitmaps.
            this.mLinkImg = new Bitmap(Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Link_Ver.png"));
            this.mVisibleImg = new Bitmap(Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_If_Show.png"));
            this.mInvisibleImg = new Bitmap(Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_If_Hide.png"));
            this.mUnLinkImg = new Bitmap(41, 6);
            this.mBgImg = new Bitmap(mSize.Width, mSize.Height);

            this.mBaseGr = Graphics.FromImage(this.mBgImg);

            this.mChipImg = Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_If.png");

            //복사시 새로 생성해준다.
            this.mBelongFunction = new StringBuilder(origin.BelongFunction.ToString());
            // mParentChip is the same reference as the origin's. mBelongFunction just above is a
            // fresh builder holding a copy of the text, so later edits to one chip's function name
            // do not reach the other.
            this.mParentChip = origin.mParentChip;

            // The cloned origin dialog becomes this chip's dialog. ElementOrder then copies combo
            // contents, selections and flags from the origin dialog onto it. DlgParentChip is set
            // afterwards so the clone points to the copy and not to origin.
            this.mChipDlg = (Dlg_SetIfElse)origin.GetDialog.Clone();
            this.ElementOrder((Dlg_SetIfElse)origin.GetDialog);
            this.mChipDlg.DlgParentChip = this;
            // mChipInfo is the same StringBuilder object as the origin's; DrawString on either
            // chip clears and refills that one buffer.
            this.mChipInfo = origin.mChipInfo;

            this.mArray = new ArrayList();
            this.mNoArray = new ArrayList();
                        
            // New terminal chips are created for the copy; the origin's terminals are not reused.
            this.mEndChip = new IfEnd();
            this.mNoEndChip = new IfNoEnd();
            // The new terminals take the origin's function-name text; the default constructor
            // leaves the terminals' BelongFunction untouched.
            this.mEndChip.BelongFunction.Append(origin.mBelongFunction.ToString());
            this.mNoEndChip.BelongFunction.Append(origin.mBelongFunction.ToString());

            this.NextChip = this.mEndChip;//마지막 체프 설정
            this.mEndChip.PreChip = this;  // 자식 객체도 Parent를 알고 있어야 한다.
            this.mNoNextChip = this.mNoEndChip;
            this.mNoEndChip.PreChip = this;
            this.mEndChip.ParentChip = this;
            this.mNoEndChip.ParentChip = this;
            this.mEndChip.OriginParentChip = this;
            this.mNoEndChip.OriginParentChip = this;

            // Both branch lists are rebuilt from origin through the alignment methods, replacing
            // the empty lists assigned above; this happens after the terminals are created and
            // linked.
            this.mArray = AlignmentArray( origin ); // 원본체프의 Array에서 서브 체프의 갯수를 부여받고, 서브체프마다 모양을 베이스 체프에 맞춰 재생성하여 Array에 배치한다
            this.mNoArray = AlignmentNoArray( origin );
        }

        /// <summary>
        /// Keeps the base alignment unchanged; the copy constructor uses it to build the first
        /// branch list.
        /// </summary>
        public override System.Collections.ArrayList AlignmentArray(BaseChip chip)
        {
            return base.AlignmentArray( chip );
        }

        /// <summary>
        /// Copies dialog state from origin onto this chip's dialog. First it makes every variable
        /// name in MainFrame.mVarArray an item of combos 1 and 2, adding a name only when no item's
        /// text already equals it, so repeated calls add no duplicates; combo 0 is not touched.
        /// Then it copies flags, text box state, each combo's selection, enabled state and picture,
        /// and the eight ImgIfElse entries.
        /// </summary>
        public void ElementOrder( Dlg_SetIfElse origin )
        {
            bool flag;
            MainFrame.VarInformation varinfo;

            Dlg_SetIfElse dlg = new Dlg_SetIfElse();
            // dlg refers to this chip's own mChipDlg, so every change below lands on that dialog.
            dlg = (Dlg_SetIfElse)this.mChipDlg;

            int cnt = 0;

            cnt = MainFrame.mVarArray.Count;
            // Example: if mVarArray holds "a" and "b" and combo 1 already has "a", only "b" is
            // appended to combo 1; combo 2 gets whichever of the two it lacks.
            for( int i = 0; i < cnt; i++ )
            {
                varinfo = (MainFrame.VarInformation)MainFrame.mVarArray[i];

                // j takes only the values 1 and 2, the two combos that list variables.
                for( int j = 1; j < 3; j++ )
                {
                    flag = false;
                    // The scan keeps going after a match; flag only records whether any existing
                    // item matched.
                    for( int k = 0; k < dlg.ComIfElse[j].Items.Count; k++ )
                    {
                        if( varinfo.mName == dlg.ComIfElse[j].Items[k].ToString() )
                        {
                            flag = true;
                        }
                    }

                    if( !flag )
                    {
                        dlg.ComIfElse[j].Items.Add(varinfo.mName);
                    }
                }
            }

            dlg.ChkFlag = origin.ChkFlag;
            dlg.ImgFlag = origin.ImgFlag;
            dlg.TxtIfElse.Text = origin.TxtIfElse.Text;
            dlg.TxtIfElse.Enabled = origin.TxtIfElse.Enabled;

            // This loop must run after the one above, because setting a ComboBox SelectedIndex at
            // or beyond its item count throws ArgumentOutOfRangeException.
            for( int i = 0; i < 3; i++ )
            {
                dlg.ComIfElse[i].SelectedIndex = origin.ComIfElse[i].SelectedIndex;
                dlg.ComIfElse[i].Enabled = origin.ComIfElse[i].Enabled;
                // Picture images are assigned by reference, so both dialogs show the same Image
                // objects.
                dlg.PicIfElse[i].Image = origin.PicIfElse[i].Image;
            }

            // The eight entries are copied by reference; both ImgIfElse collections need at least
            // eight slots or indexing throws.
            for( int i = 0; i < 8; i++ )
            {
                dlg.ImgIfElse[i] = origin.ImgIfElse[i];
            }
        }
        #endregion
        //--------------------------------------------------------------------
        #region <abstract_method>
        // ---------------------------------------------
        //!@brief Data 다이얼로그를 여는 매소드
        //!
        //! Data Dialog를 여는 메소드.
        // ---------------------------------------------
        public override void DlgOpen()
        {
            // Shows the stored dialog modally. The call returns when the user closes it, and the
            // dialog's controls keep their values for DrawString to read.
            Dlg_SetIfElse dlg = new Dlg_SetIfElse();
            dlg = (Dlg_SetIfElse)this.mChipDlg;

            dlg.ShowDialog();
        }

        // -----------------------------------------------
        //! @brief IfElse체프의 새로운 객체를 넘겨준다.
        // -----------------------------------------------
        public override Object Clone()
        {
            // The copy constructor does all the copying: dialog clone, new terminals and rebuilt
            // branch lists.
            IfElse IfEle2 = new IfElse(this);

            return IfEle2;
        }

        // -----------------------------------------------
        //! @brief IfElse Chip그림 그려주기
        //!
        //! pt를 중심으로 체프를 그려주고 string도 같이 그려준다.
        //! @param [in] Graphics drawGr context
        //! @param [in] pt center Point
        // -----------------------------------------------
        public override bool Draw(Graphics drawGr, Point pt, BaseChip thischip)
        {
            // Position comes from mMousept, not from pt; pt is only passed on to base.Draw.
            this.mLocation = this.mMousept;
            this.mRect = new Rectangle(mLocation, mSize);

            // When selected, the chip image is drawn onto the existing bitmap and then covered by
            // a semi-transparent (alpha 150 of 255) red tint over mRect.
            if (this.mSelectFlag)
            {
                this.mBaseGr.DrawImage(this.mChipImg,
                 mRect,
                 new Rectangle(0, 0, mBgImg.Width, mBgImg.Height),
                 GraphicsUnit.Pixel
                 );

                this.mBaseGr.FillRectangle(new SolidBrush(Color.FromArgb(150, 180, 0, 70)), mRect);
            }
            else
            {
                // When unselected, the previous bitmap is disposed and a new blank 174x45 bitmap
                // with its own Graphics is created before drawing, so nothing from an earlier
                // frame remains.
                if ( mBgImg != null )
                {
                    mBgImg.Dispose();
                }

                this.mBgImg = new Bitmap(mSize.Width, mSize.Height);
                this.mBaseGr = Graphics.FromImage(this.mBgImg);

                this.mBaseGr.DrawImage(this.mChipImg,
                    mRect,
                    new Rectangle(0, 0, mBgImg.Width, mBgImg.Height),
                    GraphicsUnit.Pixel
                    );
            }

            // The Show or Hide icon is drawn at (2,2) on top of the chip image, chosen by
            // mVisible.
            if (mVisible)
            {
                this.mBaseGr.DrawImage(this.mVisibleImg,
                    2,
                    2,
                    new Rectangle(0, 0, mVisibleImg.Width, mVisibleImg.Height),
                    GraphicsUnit.Pixel
                    );
            }
            else
            {
                this.mBaseGr.DrawImage(this.mInvisibleImg,
                    2,
                    2,
                    new Rectangle(0, 0, mVisibleImg.Width, mVisibleImg.Height),
                    GraphicsUnit.Pixel
                    );
            }

            // The caption is drawn last so it sits above the image and the icon; base.Draw is
            // called only after the bitmap is composed.
            DrawString(mBaseGr);

            return base.Draw(drawGr, pt, thischip);
        }

        // ---------------------------------------
        //! @brief IfElse 체프가 가지고있는 string을 화면상에 뿌려준다.
        //!
        //! IfElse 체프가 가지고 있는 string을 화면상에 뿌려준다.
        //! @param [in] Graphics*  drawGr        그려주기위한 Handle
        // ---------------------------------------
        public override bool DrawString(Graphics drawGr)
        {
            mStrFormat.Alignment = StringAlignment.Center;
            mStrFormat.LineAlignment = StringAlignment.Near;

            Dlg_SetIfElse dlg = (Dlg_SetIfElse)mChipDlg;

            // The caption buffer is emptied on each call, so the text always reflects the dialog's
            // current values.
            this.mChipInfo.Remove(0, this.mChipInfo.Length);

            // When ChkFlag is false, the caption is just combo 0's text, drawn 70 px left of the
            // chip's right edge.
            if( !dlg.ChkFlag )
            {
                this.mChipInfo.Append(dlg.ComIfElse[0].Text);

                drawGr.DrawString(this.mChipInfo.ToString()
                              , new Font(new FontFamily("Arial")
                              , 14, FontStyle.Bold
                              , GraphicsUnit.Pixel)
                              , Brushes.White
                              , mRect.Right - 70
                              , mRect.Top + 3);
            }

            else
            {
                // The left operand is combo 1's text, left out when its first item (index 0) is
                // selected.
                if(dlg.ComIfElse[1].SelectedIndex != 0)
                {
                    this.mChipInfo.Append(dlg.ComIfElse[1].Text);
                }

                // ImgFlag picks the operator: 0 "==", 1 "<>", 2 "<", 3 "<=", 4 ">", 5 ">="; any
                // other value appends nothing. For the right operand, combo 2 index 0 adds no
                // operand, index 1 takes TxtIfElse text, and any other index takes combo 2's text.
                // Example: combo 1 "x", ImgFlag 3, combo 2 index 1, TxtIfElse "10" gives "x <=
                // 10".
                switch(dlg.ImgFlag)
                {
                    case 0:
                        if(dlg.ComIfElse[2].SelectedIndex == 0)
                        {
                            this.mChipInfo.Append(" == ");
                        }

                        else if(dlg.ComIfElse[2].SelectedIndex == 1)
                        {
                            this.mChipInfo.Append(" == " + dlg.TxtIfElse.Text);
                        }
                        else   
                        {
                            this.mChipInfo.Append(" == " + dlg.ComIfElse[2].Text);
                        }
                        break;

                    case 1:
                        if(dlg.ComIfElse[2].SelectedIndex == 0)
                        {
                            this.mChipInfo.Append(" <> ");
                        }

                        else if(dlg.ComIfElse[2].SelectedIndex == 1)
                        {
                            this.mChipInfo.Append(" <> " + dlg.TxtIfElse.Text);
                        }
                        else
                        {
                            this.mChipInfo.Append(" <> " + dlg.ComIfElse[2].Text);
                        }
                        break;

                    case 2:
                        if(dlg.ComIfElse[2].SelectedIndex == 0)
                        {
                            this.mChipInfo.Append(" < ");
                        }

                        else if(dlg.ComIfElse[2].SelectedIndex == 1)
                        {
                            this.mChipInfo.Append(" < " + dlg.TxtIfElse.Text);
                        }
                        else
                        {
                            this.mChipInfo.Append(" < " + dlg.ComIfElse[2].Text);
                        }
                        break;

                    case 3:
                        if(dlg.ComIfElse[2].SelectedIndex == 0)
                        {
                            this.mChipInfo.Append(" <= ");
                        }

                        else if(dlg.ComIfElse[2].SelectedIndex == 1)
                        {
                            this.mChipInfo.Append(" <= " + dlg.TxtIfElse.Text);
                        }
                        else
                        {
                            this.mChipInfo.Append(" <= " + dlg.ComIfElse[2].Text);
                        }
                        break;

                    case 4:
                        if(dlg.ComIfElse[2].SelectedIndex == 0)
                        {
                            this.mChipInfo.Append(" > ");
                        }

                        else if(dlg.ComIfElse[2].SelectedIndex == 1)
                        {
                            this.mChipInfo.Append(" > " + dlg.TxtIfElse.Text);
                        }
                        else
                        {
                            this.mChipInfo.Append(" > " + dlg.ComIfElse[2].Text);
                        }
                        break;

                    case 5:
                        if(dlg.ComIfElse[2].SelectedIndex == 0)
                        {
                            this.mChipInfo.Append(" >= ");
                        }

                        else if(dlg.ComIfElse[2].SelectedIndex == 1)
                        {
                            this.mChipInfo.Append(" >= " + dlg.TxtIfElse.Text);
                        }
                        else
                        {
                            this.mChipInfo.Append(" >= " + dlg.ComIfElse[2].Text);
                        }
                        break;
                }

                // The condition caption is drawn in white Arial bold at 14 px, 90 px left of the
                // right edge and 3 px below the top, further left than the plain caption to fit
                // the longer text.
                drawGr.DrawString(this.mChipInfo.ToString()
                              , new Font(new FontFamily("Arial")
                              , 14, FontStyle.Bold
                              , GraphicsUnit.Pixel)
                              , Brushes.White
                              , mRect.Right - 90
                              , mRect.Top + 3);
            }            

            // Returns true on both paths.
            return true;
        }
        #endregion
    }

    // ----------------------------------------------------------------------
    //! @brief IfEnd 서브 체프 Class
    // ----------------------------------------------------------------------
    public class IfEnd : BaseChip
    {
        // --------------------------------------------------------------------------
        //! @brief IfEnd 생성자 메소드
        //!
        //! 생성자 메소드 
        // ---------------------------------------------------------------
        public IfEnd()
        {
            // A terminal chip with kind 210 and size 173x20; unlike IfElse it has no dialog, icons
            // or branch lists.
            this.mSubchipkind = 210;
            this.mNewchipFlag = true;
            this.mSelectFlag = false;
            this.mEnable = true;
            this.mSize = new Size(173, 20);

            this.mBgImg = new Bitmap(mSize.Width, mSize.Height);
            this.mBaseGr = Graphics.FromImage(this.mBgImg);

            // IfEnd and IfNoEnd load the same Chips_IfEnd.png, so the two terminals look alike.
            this.mChipImg = Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_IfEnd.png");
        }

        // -----------------------------------------------
        //! @brief IfEnd 체프 그림 그려주기
        //!
        //! pt를 중심으로 체프를 그려준다.
        //! @param [in] Graphics drawGr context
        //! @param [in] pt center Point
        // -----------------------------------------------
        public override bool Draw(Graphics drawGr, Point pt, BaseChip thischip)
        {
            // Draws like IfElse but without an icon or caption, and the existing bitmap is reused
            // rather than recreated.
            this.mLocation = this.mMousept;
            this.mRect = new Rectangle(mLocation, mSize);

            if (this.mSelectFlag)
            {
                this.mBaseGr.DrawImage(this.mChipImg,
                 mRect,
                 new Rectangle(0, 0, mBgImg.Width, mBgImg.Height),
                 GraphicsUnit.Pixel
                 );

                // The selection tint has the same colour as the IfElse chip, so a selected IfElse
                // and its terminals match.
                this.mBaseGr.FillRectangle(new SolidBrush(Color.FromArgb(150, 180, 0, 70)), mRect);
            }
            else
            {
                this.mBaseGr.DrawImage(this.mChipImg,
                    mRect,
                    new Rectangle(0, 0, mBgImg.Width, mBgImg.Height),
                    GraphicsUnit.Pixel
                    );
            }

            return base.Draw(drawGr, pt, thischip);
        }

        // -----------------------------------------------
        //! @brief IfElse Chip에서 가장 마지막 체프 일지라도 IfElse 링크선을 보여준다.
        //! 
        //! IfElse은 꼭 구조체 꼴을 갖춰고 있어서 모든 마지막 체프는 링크선을 끝까지 보여준다.
        //! @return true
        // -----------------------------------------------
        public override bool DrawLink(Graphics drawGr, BaseChip thischip)
        {
            // Reports true without drawing anything itself.
            return true;
        }
    }

    // ----------------------------------------------------------------------
    //! @brief IfNoEnd 서브 체프 Class
    // ----------------------------------------------------------------------
    public class IfNoEnd : BaseChip
    {
        // --------------------------------------------------------------------------
        //! @brief IfNoEnd 생성자 메소드
        //!
        //! 생성자 메소드 
        // ---------------------------------------------------------------
        public IfNoEnd()
        {
            // The setup is identical to IfEnd, with the same kind, size and image; only the class
            // type tells the two terminals apart.
            this.mSubchipkind = 210;
            this.mNewchipFlag = true;
            this.mSelectFlag = false;
            this.mEnable = true;
            this.mSize = new Size(173, 20);

            this.mBgImg = new Bitmap(mSize.Width, mSize.Height);
            this.mBaseGr = Graphics.FromImage(this.mBgImg);

            this.mChipImg = Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_IfEnd.png");
        }

        // -----------------------------------------------
        //! @brief IfNoEnd 체프 그림 그려주기
        //!
        //! pt를 중심으로 체프를 그려준다.
        //! @param [in] Graphics drawGr context
        //! @param [in] pt center Point
        // -----------------------------------------------
        public override bool Draw(Graphics drawGr, Point pt, BaseChip thischip)
        {
            // Same drawing steps as IfEnd: the image, a red tint when selected, then base.Draw.
            this.mLocation = this.mMousept;
            this.mRect = new Rectangle(mLocation, mSize);

            if (this.mSelectFlag)
            {
                this.mBaseGr.DrawImage(this.mChipImg,
                 mRect,
                 new Rectangle(0, 0, mBgImg.Width, mBgImg.Height),
                 GraphicsUnit.Pixel
                 );

                this.mBaseGr.FillRectangle(new SolidBrush(Color.FromArgb(150, 180, 0, 70)), mRect);
            }
            else
            {
                this.mBaseGr.DrawImage(this.mChipImg,
                    mRect,
                    new Rectangle(0, 0, mBgImg.Width, mBgImg.Height),
                    GraphicsUnit.Pixel
                    );
            }

            return base.Draw(drawGr, pt, thischip);
        }

        // -----------------------------------------------
        //! @brief IfElse Chip에서 가장 마지막 체프 일지라도 IfElse 링크선을 보여준다.
        //! 
        //! IfElse은 꼭 구조체 꼴을 갖춰고 있어서 모든 마지막 체프는 링크선을 끝까지 보여준다.
        //! @return true
        // -----------------------------------------------
        public override bool DrawLink(Graphics drawGr, BaseChip thischip)
        {
            // Reports true without drawing anything itself.
            return true;
        }
    }
}
