/*
 * Defines the random-number chip (send ID 180) and its end chip, RandEnd (send ID 250). Rand keeps
 * its setting as the text of a Dlg_SetRandom dialog. At construction it links a new RandEnd as its
 * next chip, and the end chip points back to it as predecessor, parent and origin parent. The copy
 * constructor clones the origin's dialog and copies the text box value in through ElementOrder.
 * Draw paints the chip, selection tint and show/hide icon, and DrawString writes that text on the
 * lower half of the chip. RandEnd paints only its image and suppresses link drawing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.Drawing;

using ChipsDialogue;
using NewRogic;
using Garvoro.ClientArea;

namespace Garvoro.ClientArea.BaseChip.SubChips
{
    /// <summary>
    /// 乱数のクラス
    /// </summary>
    public class Rand : BaseChip
    {
        /// <summary>
        /// The setter swaps mChipDlg without touching DlgParentChip; the getter casts and throws if
        /// the dialog is another type.
        /// </summary>
        public Dlg_SetRandom GetRandDlg
        {
            set
            {
                mChipDlg = value;
            }
            get
            {
                return (Dlg_SetRandom)mChipDlg;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Rand()
        {
            //送信ID
            mSubchipkind = 180;
            //新規チップ作成用フラグ
            mNewchipFlag = true;
            //選択状態フラグ
            mSelectFlag = false;
            //表示/表示にするフラグ
            mVisible = true;
            //現在CSPから表示されているか否か決める
            mEnable = true;
            //チップのサイズ
            mSize = new Size(82, 56);
            //チップ連結画像
            mLinkImg = LoadBitmap(MainFrame.mPath + MainFrame.mChipImgPath + "/Link_Ver.png");
            //表示　画像
            mVisibleImg = LoadBitmap(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_If_Show.png");
            //非表示　画像
            mInvisibleImg = LoadBitmap(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_If_Hide.png");
            //未連結　画像
            mUnLinkImg = new Bitmap(41, 6);
            //Bitmapの初期化
            mBgImg = new Bitmap(mSize.Width, mSize.Height);
            //Graphicsの初期化
            mBaseGr = Graphics.FromImage(mBgImg);
            //チップ画像の読み込み
            mChipImg = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_Random.png");

            //パラメータ設定用ダイアログ早のインスタンスの作成
            mChipDlg = new Dlg_SetRandom();
            //ダイアログの親チップ
            mChipDlg.DlgParentChip = this;

            //連結配列の初期化
            mArray = new System.Collections.ArrayList();

            //終了チップの作成
            mEndChip = new RandEnd();
            //次(後ろに連結)チップの取得
            NextChip = mEndChip;
            //終了チップの前（前に連結）チップを取得
            mEndChip.PreChip = this;
            //終了チップの親チップを取得
            mEndChip.ParentChip = this;
            //終了チップの親チップ（オリジナルチップ）を取得
            mEndChip.OriginParentChip = this;
        }

        /// <summary>
        /// 引数ありコンストラクタ
        /// クローン用
        /// </summary>
        /// <param name="origin"></param>
        public Rand(Rand origin)
        {
            //送信ID
            mSubchipkind = 180;
            //新規チップ作成用フラグ
            mNewchipFlag = true;
            //選択状態フラグ
            mSelectFlag = false;
            //表示/表示にするフラグ
            mVisible = true;
            //現在CSPから表示されているか否か決める
            mEnable = true;
            //チップのサイズ
            mSize = new Size(82, 56);
            //チップ連結画像
            mLinkImg = LoadBitmap(MainFrame.mPath + MainFrame.mChipImgPath + "/Link_Ver.png");
            //表示　画像
            mVisibleImg = LoadBitmap(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_If_Show.png");
            //非表示　画像
            mInvisibleImg = LoadBitmap(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_If_Hide.png");
            //未連結　画像
            mUnLinkImg = new Bitmap(41, 6);
            //Bitmapの初期化
            mBgImg = new Bitmap(mSize.Width, mSize.Height);
            //Graphicsの初期化
            mBaseGr = Graphics.FromImage(mBgImg);
            //チップ画像の読み込み
            mChipImg = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_Random.png");

            //プロパティーの内容の複製
            mBelongFunction = new StringBuilder(origin.BelongFunction.ToString());
            // The clone shares the origin's parent chip reference.
            mParentChip = origin.mParentChip;
            // The dialog must be cloned before ElementOrder, which writes into mChipDlg.
            mChipDlg = (Dlg_SetRandom)origin.GetDialog.Clone();
            // Copies the origin's text box value into the cloned dialog.
            ElementOrder((Dlg_SetRandom)origin.GetDialog);

            // Makes the cloned dialog refer to this chip.
            mChipDlg.DlgParentChip = this;
            // Takes origin's chip text; DrawString rebuilds it from the dialog on each draw.
            mChipInfo = origin.mChipInfo;

            //連結配列の初期化
            mArray = new System.Collections.ArrayList();

            //終了チップの作成
            mEndChip = new RandEnd();
            // The new end chip gets the origin's function name appended to its own BelongFunction.
            mEndChip.BelongFunction.Append(origin.mBelongFunction.ToString());
            //次(後ろに連結)チップの取得
            NextChip = EndChip;
            //終了チップの前（前に連結）チップを取得
            EndChip.PreChip = this;
            //終了チップの親チップを取得
            mEndChip.ParentChip = this;
            ////終了チップの親チップ（オリジナルチップ）を取得
            mEndChip.OriginParentChip = this;

            //配列の位置を合わせるメソットを呼び出す
            mArray = AlignmentArray(origin);
        }

        /// <summary>
        /// パラメータの項目に関する設定
        /// </summary>
        /// <param name="origin"></param>
        public void ElementOrder(Dlg_SetRandom origin)
        {
            // setrand ends up as this chip's own dialog, so the copy below goes into the clone.
            Dlg_SetRandom setrand = new Dlg_SetRandom();
            setrand = (Dlg_SetRandom)mChipDlg;

            // The value is copied as raw text with no parsing, so whatever the origin box holds,
            // including an empty string, is carried over.
            setrand.TxtRandom.Text = origin.TxtRandom.Text;
        }

        /// <summary>
        /// ダイアログを開く関数
        /// </summary>
        public override void DlgOpen()
        {
            // ShowDialog blocks until the dialog is closed; the edited text stays in this dialog
            // and appears on the next draw.
            Dlg_SetRandom randDlg = (Dlg_SetRandom)mChipDlg;
            //モーダルでダイアログを開く
            randDlg.ShowDialog();
        }

        /// <summary>
        /// クローンを生成
        /// </summary>
        /// <returns></returns>
        public override Object Clone()
        {
            // Cloning is done by the copy constructor, which also gives the copy its own end chip.
            return new Rand(this);
        }

        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="drawGr"></param>
        /// <param name="pt"></param>
        /// <param name="thischip"></param>
        /// <returns></returns>
        public override bool Draw(Graphics drawGr, Point pt, BaseChip thischip)
        {
            // Position comes from mMousept, and mRect is recomputed each draw.
            mLocation = mMousept;
            mRect = new Rectangle(mLocation, mSize);

            //選択したチップの色を変更
            if (mSelectFlag)
            {
                // Draws 82×56 pixels of the chip image, the size of mBgImg, into mRect.
                mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(150, 180, 0, 70)))
                    mBaseGr.FillRectangle(brush, mRect);
            }
            else
            {
                mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
            }

            //表示状態に応じた画像を描画
            if (mVisible)
            {
                // The show/hide icon is drawn at (2,2).
                mBaseGr.DrawImage(mVisibleImg, 2, 2, new Rectangle(0, 0, mVisibleImg.Width, mVisibleImg.Height), GraphicsUnit.Pixel);
            }
            else
            {
                mBaseGr.DrawImage(mInvisibleImg, 2, 2, new Rectangle(0, 0, mVisibleImg.Width, mVisibleImg.Height), GraphicsUnit.Pixel);
            }

            //Render with other alphabets
            DrawString(mBaseGr);

            // base.Draw is called after the chip bitmap has been painted.
            return base.Draw(drawGr, pt, thischip);
        }

        /// <summary>
        /// Render with other alphabets
        /// </summary>
        /// <param name="drawGr"></param>
        /// <returns></returns>
        public override bool DrawString(Graphics drawGr)
        {
            // Text is centred horizontally and top-aligned in its box.
            mStrFormat.Alignment = StringAlignment.Center;
            mStrFormat.LineAlignment = StringAlignment.Near;

            Dlg_SetRandom dlg = (Dlg_SetRandom)mChipDlg;
            // Clears the old label so text does not accumulate across draws.
            mChipInfo.Remove(0, mChipInfo.Length);
            // The label is the text box value as typed; an empty box gives an empty label.
            mChipInfo.Append(dlg.TxtRandom.Text);

            using (Font font = new Font("Arial", 15, FontStyle.Bold,GraphicsUnit.Pixel))
            {
                // The box starts at y = 56/2 = 28 and is 82 wide and 28 tall, the lower half of
                // the chip, in a 15-pixel bold font.
                drawGr.DrawString(mChipInfo.ToString(),
                    font,
                    Brushes.White,
                    new Rectangle(mRect.Left, (mRect.Height / 2),
                        mRect.Width, mRect.Height / 2),mStrFormat);
            }

            // Returns true in every case.
            return true;
        }
    }

    /// <summary>
    /// 乱数エンドだよー
    /// </summary>
    public class RandEnd : BaseChip
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RandEnd()
        {
            //送信ID
            mSubchipkind = 250;
            //新規チップ作成用フラグ
            mNewchipFlag = true;
            //現在選択されていないので、falseを入れておきます
            mSelectFlag = false;
            //現在CSPから表示されているか否か決める
            mEnable = true;

            // End chips are 82×26, shorter than the 56-pixel main chip, and load no dialog or
            // show/hide images.
            mSize = new Size(82, 26);

            //Bitmapの初期化
            mBgImg = new Bitmap(mSize.Width, mSize.Height);
            //Graphicsの初期化
            mBaseGr = Graphics.FromImage(mBgImg);

            // Uses the same end image file as the other end chips.
            mChipImg = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_Remocon_End.png");
        }

        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="drawGr"></param>
        /// <param name="pt"></param>
        /// <param name="thischip"></param>
        /// <returns></returns>
        public override bool Draw(Graphics drawGr, Point pt, BaseChip thischip)
        {
            // The end chip's position also comes from mMousept.
            mLocation = mMousept;
            mRect = new Rectangle(mLocation, mSize);

            //選択したチップは描画の色を変更する
            if (mSelectFlag)
            {
                mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                // Alpha-150 tint marks the end chip as selected.
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(150, 180, 0, 70)))
                    mBaseGr.FillRectangle(brush, mRect);
            }
            else
            {
                mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
            }

            // Only the end image and tint are painted before handing off to base.Draw.
            return base.Draw(drawGr, pt, thischip);
        }

        /// <summary>
        /// END用
        /// </summary>
        /// <param name="drawGr"></param>
        /// <param name="thischip"></param>
        /// <returns></returns>
        public override bool DrawLink(Graphics drawGr, BaseChip thischip)
        {
            // No link image is drawn below the end chip; the method just returns true.
            return true;
        }
    }
}
