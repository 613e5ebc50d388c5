/*
 * Defines a loop chip and its terminal chip. A Loop owns a Dlg_SetLoop dialog whose text box
 * supplies the chip's caption, and a body list mArray. A LoopEnd reached through NextChip points
 * back to the Loop as previous, parent and origin parent. Clone runs the copy constructor, which
 * reloads images, clones the dialog, copies its text through ElementOrder and rebuilds the body
 * list from the original. Draw paints the chip image, an optional selection tint, a visibility
 * icon and the caption onto the chip's bitmap before calling the base Draw.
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
    //! @brief Loop 서브 체프 Class
    // ----------------------------------------------------------------------
    public class Loop : BaseChip
    {
        #region <Getter/Setter>
        //<Getter/Setter>
        public Dlg_SetLoop GetLoopDlg
        {
            // The cast throws InvalidCastException if mChipDlg is not a Dlg_SetLoop; both
            // constructors store one.
            get
            {
                return (Dlg_SetLoop)mChipDlg;
            }

            set
            {
                this.mChipDlg = value;
            }
        }
        #endregion

        #region <Constructor/Destructor>
        //<Constructor/Destructor>
        // ---------------------------------------------------------------
        //! @brief 생성자 메소드
        //!
        //! 생성자 메소드 로 Loop Chip에 이미지 Instance생성 및 이미지 셋팅.
        // ---------------------------------------------------------------
        public Loop()
        {
            // Kind code 130 marks the Loop chip; its terminal uses 200.
            this.mSubchipkind = 130;
            this.mNewchipFlag = true;
            this.mSelectFlag = false;
            this.mVisible = true;
            this.mEnable = true;
            this.mSize = new Size(82, 56);

            this.mLinkImg = new Bitmap(Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Link_Ver.png"));
            // Show and Hide icons come from the While image set and are chosen in Draw by
            // mVisible.
            this.mVisibleImg = new Bitmap(Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_While_Show.png"));
            this.mInvisibleImg = new Bitmap(Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_While_Hide.png"));
            this.mUnLinkImg = new Bitmap(41,6);

            this.mBgImg = new Bitmap(mSize.Width, mSize.Height);
            this.mBaseGr = Graphics.FromImage(this.mBgImg);

            this.mChipImg = Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_Loop.png");

            // The dialog lives as long as the chip; DlgOpen reshows it and DrawString reads
            // TxtLoop from it.
            this.mChipDlg = new Dlg_SetLoop();
            this.mChipDlg.DlgParentChip = this;

            // A single body list, since a loop has one branch, unlike IfElse's two.
            this.mArray = new ArrayList();

            // new의 고유한 속성 부분
            this.mEndChip = new LoopEnd();
            // With an empty body the chain is Loop -> LoopEnd, and the end chip records the Loop
            // as PreChip, ParentChip and OriginParentChip.
            this.NextChip = this.mEndChip;

            this.mEndChip.PreChip = this;
            this.mEndChip.ParentChip = this;
            this.mEndChip.OriginParentChip = this;
        }

        // -----------------------------------------------------
        public Loop(Loop origin)
        {
            // The copy constructor repeats the default setup field by field and then takes state
            // from origin.
            this.mSubchipkind = 130;
            this.mNewchipFlag = true;
            this.mSelectFlag = false;
            this.mVisible = true;
            this.mEnable = true;
            this.mSize = new Size(82, 56);

            // Images are reloaded from disk, so the copy does not share bitmaps with origin.
            this.mLinkImg = new Bitmap(Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Link_Ver.png"));
            this.mVisibleImg = new Bitmap(Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_While_Show.png"));
            this.mInvisibleImg = new Bitmap(Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_While_Hide.png"));
            this.mUnLinkImg = new Bitmap(41, 6);

            this.mBgImg = new Bitmap(mSize.Width, mSize.Height);
            this.mBaseGr = Graphics.FromImage(this.mBgImg);

            this.mChipImg = Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_Loop.png");

            //복사시 새로 생성해준다.
            this.mBelongFunction = new StringBuilder(origin.BelongFunction.ToString());
            // mParentChip is the same reference as the origin's, while mBelongFunction just above
            // is a new builder with a copy of the text.
            this.mParentChip = origin.mParentChip;

            // The cloned dialog is filled by ElementOrder and then pointed at this copy through
            // DlgParentChip.
            this.mChipDlg = (Dlg_SetLoop)origin.GetDialog.Clone();
            this.ElementOrder( (Dlg_SetLoop)origin.GetDialog );
            this.mChipDlg.DlgParentChip = this;
            // mChipInfo is the origin's own StringBuilder object; DrawString on either chip clears
            // and refills it.
            this.mChipInfo = origin.mChipInfo;

            this.mArray = new ArrayList();

            // 이번 체프의 제일 끝에 있는 체프를 설정해 준다.
            this.mEndChip = new LoopEnd();

            // The new end chip takes the origin's function-name text; the default constructor
            // leaves it empty.
            this.mEndChip.BelongFunction.Append(origin.mBelongFunction.ToString());

            this.NextChip = this.EndChip;

            this.EndChip.PreChip = this;
            this.mEndChip.ParentChip = this;
            this.mEndChip.OriginParentChip = this;

            // The body list is rebuilt from origin through the base alignment after the end chip
            // is linked, replacing the empty list assigned above.
            this.mArray = base.AlignmentArray( origin ); // 원본체프의 Array에서 서브 체프의 갯수를 부여받고, 서브체프마다 모양을 베이스 체프에 맞춰 재생성하여 Array에 배치한다
        }

        // ------------------------------------------------
        public void ElementOrder( Dlg_SetLoop origin )
        {
            Dlg_SetLoop dlg = new Dlg_SetLoop();
            dlg = (Dlg_SetLoop)this.mChipDlg;
            // Only the loop text is copied; the dialog has no other state transferred here.
            dlg.TxtLoop.Text = origin.TxtLoop.Text;
        }
        #endregion        
        //--------------------------------------------------------------------
        #region <abstract_method>
        //<abstract_method>
        // ---------------------------------------------
        //!@brief Data 다이얼로그를 여는 매소드
        //!
        //! Data Dialog를 여는 메소드.
        // ---------------------------------------------
        public override void DlgOpen()
        {
            // Shows the stored dialog modally; the call returns when it closes, and TxtLoop keeps
            // its value for the caption.
            Dlg_SetLoop dlg = new Dlg_SetLoop();
            dlg = (Dlg_SetLoop)this.mChipDlg;

            dlg.ShowDialog();
        }

        // -----------------------------------------------
        //! @brief Loop 체프의 새로운 객체를 넘겨준다.
        // -----------------------------------------------
        public override Object Clone()
        {            
            // All copying work happens in the copy constructor.
            return new Loop(this);
        }

        // -----------------------------------------------
        //! @brief Loop Chip그림 그려주기
        //!
        //! pt를 중심으로 체프를 그려주고 string도 같이 그려준다.
        //! @param [in] Graphics drawGr context
        //! @param [in] pt center Point
        // -----------------------------------------------
        public override bool Draw(Graphics drawGr, Point pt, BaseChip thischip)
        {
            // Position comes from mMousept; pt is only passed on to base.Draw.
            this.mLocation = this.mMousept;
            this.mRect = new Rectangle(mLocation, mSize);

            // When selected, the image is drawn and then covered by a semi-transparent orange tint
            // (alpha 150); the IfElse chips use a red tint.
            if (mSelectFlag)
            {
                this.mBaseGr.DrawImage(this.mChipImg,
                 mRect,
                 new Rectangle(0, 0, mBgImg.Width, mBgImg.Height),
                 GraphicsUnit.Pixel
                 );

                this.mBaseGr.FillRectangle(new SolidBrush(Color.FromArgb(150, 180, 100, 0)), mRect);
            }
            else
            {
                // The existing bitmap is reused in both branches; unlike IfElse it is not
                // recreated per frame.
                this.mBaseGr.DrawImage(this.mChipImg,
                    mRect,
                    new Rectangle(0, 0, mBgImg.Width, mBgImg.Height),
                    GraphicsUnit.Pixel
                    );
            }

            // The visibility icon is drawn at (2,2) over the chip image.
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

            // The caption is drawn after the image and icon so it stays on top.
            DrawString(mBaseGr);

            return base.Draw(drawGr, pt, thischip);
        }

        // ---------------------------------------
        //! @brief Loop 체프가 가지고있는 string을 화면상에 뿌려준다.
        //!
        //! Loop 체프가 가지고 있는 string을 화면상에 뿌려준다.
        //! @param [in] Graphics*  drawGr        그려주기위한 Handle
        // ---------------------------------------
        public override bool DrawString(Graphics drawGr)
        {
            // These format settings apply to the rectangle overload below: the text is centred
            // horizontally and placed at the top of its box.
            mStrFormat.Alignment = StringAlignment.Center;
            mStrFormat.LineAlignment = StringAlignment.Near;

            Dlg_SetLoop dlg = (Dlg_SetLoop)mChipDlg;
            
            // The buffer is emptied and then refilled with the loop text on each draw.
            this.mChipInfo.Remove(0, this.mChipInfo.Length);            
            this.mChipInfo.Append(dlg.TxtLoop.Text);

            // The layout box is mRect.Left, y = mRect.Height / 2, full width, half height. With
            // the 82x56 size that is y = 28 and 28 px high, in 15 px bold white Arial.
            drawGr.DrawString(this.mChipInfo.ToString(),
                                            new Font(new FontFamily("Arial"), 15, FontStyle.Bold, GraphicsUnit.Pixel),
                                            Brushes.White,
                                            new Rectangle(mRect.Left, mRect.Height / 2, mRect.Width, mRect.Height / 2),
                                            mStrFormat);
            // Returns true unconditionally.
            return true;
        }
        #endregion
    }

 
    // ----------------------------------------------------------------------
    //! @brief Loop End 서브 체프 Class
    // ----------------------------------------------------------------------
    public class LoopEnd : BaseChip
    {
        // --------------------------------------------------------------------------
        //! @brief 생성자 메소드
        //!
        //! 생성자 메소드 로 LoopEnd Chip에 이미지 Instance생성 및 이미지 셋팅.
        // ---------------------------------------------------------------
        public LoopEnd()
        {
            // The end chip's kind is 200 and its size 82x26, the same width as the Loop so the two
            // line up.
            this.mSubchipkind = 200;
            this.mNewchipFlag = true;
            this.mSelectFlag = false;
            this.mEnable = true;

            this.mSize = new Size(82, 26);

            this.mBgImg = new Bitmap(mSize.Width, mSize.Height);
            this.mBaseGr = Graphics.FromImage(this.mBgImg);

            // LoopEnd uses the Chips_WhileEnd.png image.
            this.mChipImg = Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_WhileEnd.png");
        }

        // -----------------------------------------------
        //! @brief LoopEnd 체프 그림 그려주기
        //!
        //! pt를 중심으로 체프를 그려준다.
        //! @param [in] Graphics drawGr context
        //! @param [in] pt center Point
        // -----------------------------------------------
        public override bool Draw(Graphics drawGr, Point pt, BaseChip thischip)
        {
            // Same drawing as the Loop without the icon or caption.
            this.mLocation = this.mMousept;
            this.mRect = new Rectangle(mLocation, mSize);

            if (this.mSelectFlag)
            {
                this.mBaseGr.DrawImage(this.mChipImg,
                 mRect,
                 new Rectangle(0, 0, mBgImg.Width, mBgImg.Height),
                 GraphicsUnit.Pixel
                 );

                // The selection tint matches the Loop's orange tint.
                this.mBaseGr.FillRectangle(new SolidBrush(Color.FromArgb(150, 180, 100, 0)), mRect);
            }
            else
            {
                this.mBaseGr.DrawImage(this.mChipImg,
                    mRect,
                    new Rectangle(0, 0, mBgImg.Width, mBgImg.Height),
                    GraphicsUnit.Pixel
                    );
            }

            // base.Draw is called after the chip's bitmap is prepared.
            return base.Draw(drawGr, pt, thischip);
        }

        // -----------------------------------------------
        //! @brief Loop Chip에서 가장 마지막 체프 일지라도 링크선을 보여준다.
        //! 
        //! Loop 은 꼭 구조체 꼴을 갖춰고 있어서 모든 마지막 체프는 링크선을 끝까지 보여준다.
        //! @parm *drawGr 그려줄 grahic 객체
        //! @parm *thischip 체프의 자기 자신.
        // -----------------------------------------------
        public override bool DrawLink(Graphics drawGr, BaseChip thischip)
        {
            // Reports true without drawing anything itself.
            return true;
        }
    }
}
