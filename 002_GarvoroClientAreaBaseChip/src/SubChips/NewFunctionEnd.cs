/*
 * End chip of a user function, kind 260, drawn as a shorter 82x26 bar that closes the function
 * body. NewFunction creates one in each constructor and wires it in as its EndChip. The alignment
 * methods treat its kind, above 180, as an end chip. It paints its face onto its bitmap and hands
 * over to base Draw, but never draws a link mark above itself.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using Garvoro.ClientArea.BaseChip;


namespace Garvoro.ClientArea.BaseChip.SubChips
{
    /// <summary>
    /// Clone is not overridden, so copying this chip through Clone yields a plain BaseChip that
    /// shares its bitmap. NewFunction's copying constructor creates a fresh end chip instead.
    /// </summary>
    public class NewFunctionEnd : BaseChip
    {
        // コンストラクタ
        public NewFunctionEnd()
        {
            // サブチップの固有数の設定
            mSubchipkind = 260;

            // 新規作成かどうか
            mNewchipFlag = true;

            // マウスがかぶっているかどうか
            mSelectFlag = false;

            // 有効チップかどうか
            mEnable = true;

            // チップの大きさの設定
            mSize = new Size(82, 26);

            // チップの背景画像の設定
            mBgImg = new Bitmap(mSize.Width, mSize.Height);

            // 描画用のGfxの作成
            mBaseGr = Graphics.FromImage(mBgImg);
            mBaseGr.SmoothingMode = SmoothingMode.AntiAlias;
            mBaseGr.TextRenderingHint = TextRenderingHint.AntiAlias;
        }

        /// <summary>
        /// Drawing用処理
        /// </summary>
        /// <param name="drawGr"></param>
        /// thisChip chipクラスに依存しない為、繋ぎ目の描画を依存しないよう
        /// 再定義した処理
        public override bool Draw(Graphics drawGr, Point pt, BaseChip thischip)
        {
            // 座標の設定
            mLocation = mMousept;

            // チップの当たり判定の設定
            mRect = new Rectangle(mLocation, mSize);

            // 選択されているかどうかで背景変更
            if (mSelectFlag)
            {
                // The face image is loaded from file and disposed on each draw. Selection adds the
                // same translucent blue as the function chip.
                using (Image chipImg = Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_FunctionEnd.png"))
                {
                    mBaseGr.DrawImage(chipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                }
                mBaseGr.FillRectangle(new SolidBrush(Color.FromArgb(150, 0, 100, 180)), mRect);
            }
            else
            {
                using (Image chipImg = Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_FunctionEnd.png"))
                {
                    mBaseGr.DrawImage(chipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                }
            }
            // Base Draw then blits the bar at pt, and the DrawLink override below draws no link
            // above it.
            return base.Draw(drawGr, pt, thischip);
        }

        /// <summary>
        /// 終端チップは繋ぎ目の描画を行わない
        /// </summary>
        /// <param name="drawGr"></param>
        /// <returns></returns>
        public override bool DrawLink(Graphics drawGr, BaseChip thischip)
        {
            // 描画しない
            return true;
        }
    }
}
