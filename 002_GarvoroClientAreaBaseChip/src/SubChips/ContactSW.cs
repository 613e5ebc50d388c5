/*
 * Defines the contact-switch chip (send ID 170) and its end chip, ContactSWEnd (send ID 240).
 * ContactSW keeps its settings in a Dlg_SetContact dialog with two combo boxes. At construction it
 * links a new ContactSWEnd as its next chip, and the end chip points back to it as predecessor,
 * parent and origin parent. The copy constructor clones the origin's dialog, then copies both
 * combo selections through ElementOrder. Draw paints the chip, selection tint and show/hide icon,
 * then DrawString writes the two combo texts joined by a colon. ContactSWEnd only paints its image
 * and draws no link.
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
    /// Contactスイッチのクラス
    /// </summary>
    public class ContactSW : BaseChip
    {
        /// <summary>
        /// The setter replaces mChipDlg but does not set DlgParentChip on the new dialog; the
        /// getter casts and throws if the dialog is another type.
        /// </summary>
        public Dlg_SetContact GetContactSWDlg
        {
            set
            {
                mChipDlg = value;
            }
            get
            {
                return (Dlg_SetContact)mChipDlg;
            }
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ContactSW()
        {
            //送信ID
            mSubchipkind = 170;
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
            mChipImg = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_Contact.png");

            //パラメータ設定用ダイアログ早のインスタンスの作成
            mChipDlg = new Dlg_SetContact();
            //ダイアログの親チップ
            mChipDlg.DlgParentChip = this;

            //連結配列の初期化
            mArray = new System.Collections.ArrayList();

            //終了チップの作成
            mEndChip = new ContactSWEnd();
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
        public ContactSW(ContactSW origin)
        {
            //送信ID
            mSubchipkind = 170;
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
            mChipImg = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_Contact.png");

            //プロパティーの内容の複製
            mBelongFunction = new StringBuilder(origin.BelongFunction.ToString());
            // The clone shares the origin's parent chip reference.
            mParentChip = origin.mParentChip;
            // The dialog is cloned first, because ElementOrder writes into mChipDlg.
            mChipDlg = (Dlg_SetContact)origin.GetDialog.Clone();
            // Copies the origin's two combo selections into the cloned dialog.
            ElementOrder((Dlg_SetContact)origin.GetDialog);

            // Points the cloned dialog back at this chip.
            mChipDlg.DlgParentChip = this;
            // Takes origin's chip text; DrawString clears and refills it on each draw.
            mChipInfo = origin.mChipInfo;

            //連結配列の初期化
            mArray = new System.Collections.ArrayList();

            //終了チップの作成
            mEndChip = new ContactSWEnd();
            // The end chip receives the origin's function name, appended to its own
            // BelongFunction.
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
        public void ElementOrder(Dlg_SetContact origin)
        {
            // ctsw ends up as this chip's own dialog, so the loop writes into the clone.
            Dlg_SetContact ctsw = new Dlg_SetContact();
            ctsw = (Dlg_SetContact)mChipDlg;

            for (int i = 0; i < 2; i++)
            {
                // Copies the selection by index rather than by text. This relies on both dialogs
                // listing the same items in the same order; an index of -1 clears the selection.
                ctsw.ComContact[i].SelectedIndex = origin.ComContact[i].SelectedIndex;
            }
        }

        /// <summary>
        /// ダイアログを開く関数
        /// </summary>
        public override void DlgOpen()
        {
            // The dialog created here is replaced at once by this chip's own dialog, which is the
            // one shown.
            Dlg_SetContact contactswDialog = new Dlg_SetContact();

            contactswDialog = (Dlg_SetContact)mChipDlg;

            //モーダルでダイアログを開く
            contactswDialog.ShowDialog();
        }

        /// <summary>
        /// クローンを生成
        /// </summary>
        /// <returns></returns>
        public override Object Clone()
        {
            // Cloning goes through the copy constructor, which builds a new end chip for the copy.
            return new ContactSW(this);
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
            // Position comes from mMousept, and mRect is rebuilt on each draw.
            mLocation = mMousept;
            mRect = new Rectangle(mLocation, mSize);

            //選択したチップの色を変更
            if (mSelectFlag)
            {
                mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                // Alpha-150 tint over the chip marks it as selected.
                using (SolidBrush selBrush = new SolidBrush(Color.FromArgb(150, 180, 0, 70))) { mBaseGr.FillRectangle(selBrush, mRect); }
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

            // Chip painting on mBaseGr finishes before base.Draw is called.
            return base.Draw(drawGr, pt, thischip);
        }

        /// <summary>
        /// Render with other alphabets
        /// </summary>
        /// <param name="drawGr"></param>
        /// <returns></returns>
        public override bool DrawString(Graphics drawGr)
        {
            // Label is centred horizontally and top-aligned in its box.
            mStrFormat.Alignment = StringAlignment.Center;
            mStrFormat.LineAlignment = StringAlignment.Near;

            Dlg_SetContact dlg = (Dlg_SetContact)mChipDlg;
            // Empties the old label so repeated draws do not append.
            mChipInfo.Remove(0, mChipInfo.Length);
            // Label is the two combo texts joined by a colon; an empty selection shows as an empty
            // side, for example ":".
            mChipInfo.Append(dlg.ComContact[0].Text + ":" + dlg.ComContact[1].Text);

            using (Font font = new Font("Arial", 14, FontStyle.Bold,GraphicsUnit.Pixel))
            {
                // The text box starts at y = 56/2 = 28 and is 82 wide and 28 tall, the lower half
                // of the chip.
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
    /// Contactスイッチエンドだよー
    /// </summary>
    public class ContactSWEnd : BaseChip
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ContactSWEnd()
        {
            //送信ID
            mSubchipkind = 240;
            //新規チップ作成用フラグ
            mNewchipFlag = true;
            //現在選択されていないので、falseを入れておきます
            mSelectFlag = false;
            //現在CSPから表示されているか否か決める
            mEnable = true;

            // End chips are 26 pixels tall instead of 56, and have no dialog or show/hide images.
            mSize = new Size(82, 26);

            //Bitmapの初期化
            mBgImg = new Bitmap(mSize.Width, mSize.Height);
            //Graphicsの初期化
            mBaseGr = Graphics.FromImage(mBgImg);

            // Uses the same end image file as the remote-control end chip.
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
            // The end chip takes its position from mMousept, like its parent.
            mLocation = mMousept;
            mRect = new Rectangle(mLocation, mSize);

            //選択したチップは描画の色を変更する
            if (mSelectFlag)
            {
                mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                // Same alpha-150 selection tint as the main chip.
                mBaseGr.FillRectangle(new SolidBrush(Color.FromArgb(150, 180, 0, 70)), mRect);
            }
            else
            {
                mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
            }

            // Only the end image and tint are painted before base.Draw.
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
            // Overrides link drawing with a no-op that returns true, so no link image is drawn
            // below the end chip.
            return true;
        }
    }
}
