using System.Drawing;
using System.Runtime.CompilerServices;

namespace Garvoro.ClientArea.BaseChip.SubChips
{
    // ----------------------------------------------------------------------
    //! @brief WhileEnd 서브 체프 Class
    // ----------------------------------------------------------------------
    public class WhileEnd : BaseChip
    {
        // --------------------------------------------------------------------------
        //! @brief 생성자 메소드
        //!
        //! 생성자 메소드 로 WhileEnd Chip에 이미지 Instance생성 및 이미지 셋팅.
        // ---------------------------------------------------------------
        public WhileEnd()
        {
            this.mSubchipkind = 190;
            this.mNewchipFlag = true;
            this.mSelectFlag = false;
            this.mEnable = true;
            this.mSize = new Size(82, 26);

            this.mBgImg = new Bitmap(mSize.Width, mSize.Height);
            this.mBaseGr = Graphics.FromImage(this.mBgImg);

            this.mChipImg = Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_WhileEnd.png");
        }

        // -----------------------------------------------
        //! @brief WhileEnd 체프 그림 그려주기
        //!
        //! pt를 중심으로 체프를 그려준다.
        //! @param [in] Graphics drawGr context
        //! @param [in] pt center Point
        // -----------------------------------------------
        public override bool Draw(Graphics drawGr, Point pt, BaseChip thischip)
        {
            this.mLocation = this.mMousept;
            this.mRect = new Rectangle(mLocation, mSize);

            if (this.mSelectFlag)
            {
                this.mBaseGr.DrawImage(this.mChipImg,
                 mRect,
                 new Rectangle(0, 0, mBgImg.Width, mBgImg.Height),
                 GraphicsUnit.Pixel
                 );

                using (SolidBrush selBrush = new SolidBrush(Color.FromArgb(150, 180, 100, 0)))
                {
                    this.mBaseGr.FillRectangle(selBrush, mRect);
                }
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
        //! @brief While Chip에서 가장 마지막 체프 일지라도 링크선을 보여준다.
        //! 
        //! While 은 꼭 구조체 꼴을 갖춰고 있어서 모든 마지막 체프는 링크선을 끝까지 보여준다.
        //! @parm *drawGr 그려줄 grahic 객체
        //! @parm *thischip 체프의 자기 자신.
        // -----------------------------------------------
        public override bool DrawLink(Graphics drawGr, BaseChip thischip)
        {
            return true;
        }
    }
}
