/*
 * Start chip of kind 0, placed at (280,95) with the start image scaled to 82x56 into its own
 * bitmap. It sets no link image, so base DrawLink draws nothing above it. It overrides neither
 * Draw nor Clone.
 */
using Garvoro.ClientArea.BaseChip;
using System.Drawing;



namespace Garvoro.ClientArea.BaseChip.SubChips
{
    public class Start : BaseChip
    {
        public Start()
        {
            // サブチップの固有数の設定
            mSubchipkind = 0;

            // 新規作成かどうか
            mNewchipFlag = false;

            // マウスがかぶっているかどうか
            mSelectFlag = false;

            // 有効チップかどうか
            mEnable = true;

            // チップの初期位置設定
            mLocation = new System.Drawing.Point(280, 95);

            // チップの大きさの設定
            mSize = new System.Drawing.Size(82, 56);

            // チップの背景画像の設定
            using (Image srcImg = Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_Start.png"))
            {
                // new Bitmap(image, width, height) scales the source into a bitmap the chip owns,
                // so the using block can dispose the file image.
                mBgImg = new System.Drawing.Bitmap(srcImg, mSize.Width, mSize.Height);
            }

            // 描画用のGfxの作成
            mBaseGr = System.Drawing.Graphics.FromImage(mBgImg);
            mBaseGr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            mBaseGr.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

            // チップの描画
            mBaseGr.DrawImage(mBgImg, 0, 0);
        }
    }
}
