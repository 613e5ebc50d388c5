/*
 * User function chip of kind 10: a container whose body runs from itself through the chips in its
 * array to an owned NewFunctionEnd. Both constructors load the link image and the show and hide
 * marks, prepare an anti-aliased Graphics on an 82x56 bitmap, and create the end chip with this
 * chip as its parent. The copying constructor then has AlignmentArray clone the source's body into
 * the chain. Draw paints the face, a selection tint and the mark onto the bitmap, writes the name,
 * and leaves the screen blit to base Draw.
 */
using System.Collections;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using Garvoro.ClientArea.BaseChip;


namespace Garvoro.ClientArea.BaseChip.SubChips
{
    public class NewFunction : BaseChip
    {
        // 通常作成時のデフォルトコンストラクタ
        public NewFunction()
        {
            // サブチップの固有数の設定
            mSubchipkind = 10;

            // 新規作成かどうか
            mNewchipFlag = true;

            // マウスがかぶっているかどうか
            mSelectFlag = false;

            // 当該チップかどうか
            mVisible = true;

            // 有効チップかどうか
            mEnable = true;

            // チップの大きさの設定
            mSize = new Size(82, 56);

            // 繋ぎ目画像の設定
            mLinkImg = LoadBitmap(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Link_Ver.png");

            // 可視化画像の設定
            mVisibleImg = LoadBitmap(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_Function_Show.png");

            // 不可視化画像の設定
            mInvisibleImg = LoadBitmap(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_Function_Hide.png");

            // 繋がっていないときの繋ぎ目の設定
            mUnLinkImg = new Bitmap(41, 6);

            // チップの背景画像の設定
            mBgImg = new Bitmap(mSize.Width, mSize.Height);

            // 描画用のGfxの作成
            mBaseGr = Graphics.FromImage(mBgImg);
            mName = new StringBuilder();
            mBaseGr.SmoothingMode = SmoothingMode.AntiAlias;
            mBaseGr.TextRenderingHint = TextRenderingHint.AntiAlias;

            mArray = new ArrayList();
            // A new function starts empty. NextChip is its own end chip, whose PreChip, ParentChip
            // and OriginParentChip all point back here.
            mEndChip = new NewFunctionEnd();
            NextChip = mEndChip;
            mEndChip.PreChip = this;
            mEndChip.ParentChip = this;
            mEndChip.OriginParentChip = this;
        }

        // クローン用のオブジェクトコンストラクタ
        public NewFunction(NewFunction origin)
        {
            // サブチップの固有数の設定
            mSubchipkind = 10;

            // 新規作成かどうか
            mNewchipFlag = true;

            // マウスがかぶっているかどうか
            mSelectFlag = false;

            // 当該チップかどうか
            mVisible = true;

            // 有効チップかどうか
            mEnable = true;

            // チップの大きさの設定
            mSize = new Size(82, 56);

            // 繋ぎ目画像の設定
            mLinkImg = LoadBitmap(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Link_Ver.png");

            // 可視化画像の設定
            mVisibleImg = LoadBitmap(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_Function_Show.png");

            // 不可視化画像の設定
            mInvisibleImg = LoadBitmap(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_Function_Hide.png");

            // 繋がっていないときの繋ぎ目の設定
            mUnLinkImg = new Bitmap(41, 6);

            // チップの背景画像の設定
            mBgImg = new Bitmap(mSize.Width, mSize.Height);

            // 描画用のGfxの作成
            mBaseGr = Graphics.FromImage(mBgImg);
            // The copy uses the source's StringBuilder for its name, so renaming either function
            // through the Name setter renames both.
            mName = origin.mName;
            mBaseGr.SmoothingMode = SmoothingMode.AntiAlias;
            mBaseGr.TextRenderingHint = TextRenderingHint.AntiAlias;

            mArray = new ArrayList();
            mEndChip = new NewFunctionEnd();
            NextChip = EndChip;
            EndChip.PreChip = this;
            mEndChip.ParentChip = this;
            mEndChip.OriginParentChip = this;
            // This runs after the end chip is linked, because AlignmentArray splices the cloned
            // body between this chip and that end chip and assigns EndChip.PreChip. Its result
            // replaces the empty list assigned above.
            mArray = AlignmentArray(origin);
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
                // The face image is read from disk on every draw and disposed right after. A
                // selected chip gets a translucent blue (alpha 150) over it.
                using (Image img = Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_Function.png")) mBaseGr.DrawImage(img, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(150, 0, 100, 180))) mBaseGr.FillRectangle(brush, mRect);
            }
            else
            {
                using (Image img = Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_Function.png")) mBaseGr.DrawImage(img, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
            }

            // 設定採用中マークの表示処理
            if (mVisible)
            {
                // The show or hide mark, chosen by mVisible, goes at (2,2) in the bitmap's corner,
                // above the face already painted.
                mBaseGr.DrawImage(mVisibleImg, 2, 2, new Rectangle(0, 0, mVisibleImg.Width, mVisibleImg.Height), GraphicsUnit.Pixel);
            }
            else
            {
                mBaseGr.DrawImage(mInvisibleImg, 2, 2, new Rectangle(0, 0, mVisibleImg.Width, mVisibleImg.Height), GraphicsUnit.Pixel);

            }

            // 文字列の描画
            DrawString(mBaseGr);

            return base.Draw(drawGr, pt, thischip);
        }

        /// <summary>
        /// 文字列用Drawing関数
        /// </summary>
        /// <param name="drawGr">Rogicのスクリーンバッファ</param>
        /// <returns>trueで処理成功、falseで処理失敗</returns>
        public override bool DrawString(Graphics drawGr)
        {
            mStrFormat.Alignment = StringAlignment.Center;
            mStrFormat.LineAlignment = StringAlignment.Near;
            using (Font font = new Font("Arial", 15, FontStyle.Bold, GraphicsUnit.Pixel))
            {
                // The function name is centred horizontally in the lower half of the 56-pixel
                // bitmap, in white bold Arial.
                drawGr.DrawString(mName.ToString(),
                    font,
                    Brushes.White,
                    new Rectangle(mRect.Left, mRect.Height / 2, mRect.Width, mRect.Height / 2),
                    mStrFormat);
            }

            return true;
        }

        /// <summary>
        /// クローン作成
        /// </summary>
        /// <returns>作成したBaseChipクラスオブジェクト</returns>
        public override object Clone()
        {
            // The copy rebuilds its body through AlignmentArray, so its children are new clones
            // linked to its own new end chip.
            NewFunction newFuncChip = new NewFunction(this);

            return newFuncChip;
        }
    }
}
