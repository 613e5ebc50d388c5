/*
 * Defines the Bluetooth-remote chip (send ID 152). It is an 82×56 block whose settings live in a
 * Dlg_SetBluetoothRemocon dialog, and at construction it is paired with a RemoteControlEnd chip
 * that serves as its next chip and points back to it as predecessor, parent and origin parent.
 * Cloning goes through the copy constructor, which clones the origin's dialog and then calls
 * ElementOrder to copy the button flags, button images and remote/key names into that clone.
 * DlgOpen lets the user edit the dialog modally. Draw paints the chip image, a selection tint and
 * a show/hide icon onto the chip's own bitmap, then calls DrawString, which turns the dialog's
 * ImgFlag array into a short button label.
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
    /// Bluetoothリモコンのクラス
    /// </summary>
    public class BluetoothControl : BaseChip
    {
        /// <summary>
        /// Typed view of the chip's dialog; the getter casts mChipDlg, so it throws
        /// InvalidCastException if mChipDlg holds a different dialog type.
        /// </summary>
        public Dlg_SetBluetoothRemocon GetRemoteControlDlg
        {
            set
            {
            }
            get
            {
                return (Dlg_SetBluetoothRemocon)mChipDlg;
            }
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BluetoothControl()
        {
            //送信ID
            mSubchipkind = 152;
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
            mChipImg = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_BT_Remocon.png");

            //パラメータ設定用ダイアログ早のインスタンスの作成
            mChipDlg = new Dlg_SetBluetoothRemocon();
            //ダイアログの親チップ
            mChipDlg.DlgParentChip = this;

            //連結配列の初期化
            mArray = new System.Collections.ArrayList();

            //終了チップの作成
            mEndChip = new RemoteControlEnd();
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
        public BluetoothControl(BluetoothControl origin)
        {
            //送信ID
            mSubchipkind = 152;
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
            mChipImg = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_BT_Remocon.png");

            //プロパティーの内容の複製
            mBelongFunction = new StringBuilder(origin.BelongFunction.ToString());
            // Copies the parent reference, so the clone sits under the same parent chip as the
            // origin.
            mParentChip = origin.mParentChip;
            // The dialog must be cloned before ElementOrder runs, because ElementOrder writes into
            // mChipDlg rather than creating its own dialog.
            mChipDlg = (Dlg_SetBluetoothRemocon)origin.GetDialog.Clone();
            // Reads from origin's dialog and overwrites the flags, button images and names in the
            // freshly cloned one.
            ElementOrder((Dlg_SetBluetoothRemocon)origin.GetDialog);

            // Set after cloning so the dialog refers back to this chip and not to whatever parent
            // the cloned dialog carried.
            mChipDlg.DlgParentChip = this;
            // Takes origin's chip text; DrawString empties and rebuilds mChipInfo from the dialog
            // every time it runs.
            mChipInfo = origin.mChipInfo;

            //連結配列の初期化
            mArray = new System.Collections.ArrayList();

            //終了チップの作成
            mEndChip = new RemoteControlEnd();
            // Gives the new end chip the same function name as the origin, appended to the end
            // chip's own BelongFunction.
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
        public void ElementOrder(Dlg_SetBluetoothRemocon origin)
        {
            // remo ends up referring to this chip's own dialog, so every write below lands in the
            // clone made by the copy constructor.
            Dlg_SetBluetoothRemocon remo = new Dlg_SetBluetoothRemocon();
            remo = (Dlg_SetBluetoothRemocon)mChipDlg;

            //送信機に使う項目の設定
            for (int i = 0; i < 12; i++)
            {
                // Twelve flags, one per button, indexed as in ButtonFlag; DrawString reads them to
                // build the label. Both arrays must hold at least 12 entries.
                remo.ImgFlag[i] = origin.ImgFlag[i];
            }

            //前回設定した画像をそのまま使う
            remo.picBtnL1.Image = origin.picBtnL1.Image;
            // Image references are assigned rather than copied, so both dialogs show the same
            // Image objects.
            remo.picBtnL2.Image = origin.picBtnL2.Image;
            remo.picBtnUp.Image = origin.picBtnUp.Image;
            remo.picBtnDown.Image = origin.picBtnDown.Image;
            remo.picBtnLeft.Image = origin.picBtnLeft.Image;
            remo.picBtnRight.Image = origin.picBtnRight.Image;
            remo.picBtnR1.Image = origin.picBtnR1.Image;
            remo.picBtnR2.Image = origin.picBtnR2.Image;
            remo.picBtnV.Image = origin.picBtnV.Image;
            remo.picBtnX.Image = origin.picBtnX.Image;
            remo.picBtnE.Image = origin.picBtnE.Image;
            remo.picBtnO.Image = origin.picBtnO.Image;

            //リモコン名・キー名を入れます
            for (int i = 0; i < 24; i++)
            {
                // Copies 24 name entries; both ImgRemocon arrays must have at least 24 slots or
                // this throws.
                remo.ImgRemocon[i] = origin.ImgRemocon[i];
            }
        }

        /// <summary>
        /// ダイアログを開く関数
        /// </summary>
        public override void DlgOpen()
        {
            // ShowDialog blocks until the user closes the dialog; edits stay in this dialog
            // instance, which DrawString reads on the next draw.
            Dlg_SetBluetoothRemocon remoconDialog = (Dlg_SetBluetoothRemocon)mChipDlg;
            //モーダルでダイアログを開く
            remoconDialog.ShowDialog();
        }

        /// <summary>
        /// クローンを生成
        /// </summary>
        /// <returns></returns>
        public override Object Clone()
        {
            // Cloning is delegated to the copy constructor, which also creates a fresh end chip
            // for the copy.
            return new BluetoothControl(this);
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
            // The chip's position is taken from mMousept, and mRect is rebuilt from it on each
            // draw.
            mLocation = mMousept;
            mRect = new Rectangle(mLocation, mSize);

            //選択したチップの色を変更
            if (mSelectFlag)
            {
                // The source rectangle covers 82×56 pixels of the chip image, the size of mBgImg.
                mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                // Semi-transparent tint (alpha 150 of 255) laid over the chip to mark it as
                // selected.
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(150, 180, 0, 70)))
                {
                    mBaseGr.FillRectangle(brush, mRect);
                }
            }
            else
            {
                mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
            }

            //表示状態に応じた画像を描画
            if (mVisible)
            {
                // The show/hide icon is drawn at offset (2,2) in the chip's top-left corner.
                mBaseGr.DrawImage(mVisibleImg, 2, 2, new Rectangle(0, 0, mVisibleImg.Width, mVisibleImg.Height), GraphicsUnit.Pixel);
            }
            else
            {
                mBaseGr.DrawImage(mInvisibleImg, 2, 2, new Rectangle(0, 0, mVisibleImg.Width, mVisibleImg.Height), GraphicsUnit.Pixel);
            }

            //Render with other alphabets
            DrawString(mBaseGr);

            // Chip-specific painting onto mBaseGr is finished before base.Draw runs.
            return base.Draw(drawGr, pt, thischip);
        }

        /// <summary>
        /// Render with other alphabets
        /// </summary>
        /// <param name="drawGr"></param>
        /// <returns></returns>
        public override bool DrawString(Graphics drawGr)
        {
            // Text is centred horizontally and aligned to the top of its rectangle.
            mStrFormat.Alignment = StringAlignment.Center;
            mStrFormat.LineAlignment = StringAlignment.Near;

            Dlg_SetBluetoothRemocon dlg = (Dlg_SetBluetoothRemocon)mChipDlg;
            // Clears the previous label so text does not pile up across repeated draws.
            mChipInfo.Remove(0, mChipInfo.Length);

            // Each row starts as the placeholder "─ ". Row 1 collects shoulder buttons, row 2 one
            // direction, row 3 face buttons.
            string line1 = "─ ";
            string line2 = "─ ";
            string line3 = "─ ";

            // Shoulder buttons are checked in the order L1, L2, R1, R2. The first one found
            // replaces the placeholder. Any later one is appended only while line1 is non-empty
            // and not the placeholder.
            if (dlg.ImgFlag[2])
            {
                //NullまたはEmptyと"─ "を比較して同じ場合→1
                //NullまたはEmptyと"─ "を比較して異なる場合→0
                if (!String.IsNullOrEmpty(line1) && (line1.Equals("─ ")))
                {
                    line1 = "L1";
                }
                else if ((!String.IsNullOrEmpty(line1)) != line1.Equals("─ "))
                {
                    // A second shoulder button empties rows 2 and 3. For example, with L1 and R2
                    // set, line1 becomes "L1 R2".
                    line1 += " L1";

                    line2 = "";
                    line3 = "";
                }
            }

            // Same rule as L1, using flag index 0 (L2).
            if (dlg.ImgFlag[0])
            {
                if (!String.IsNullOrEmpty(line1) && (line1.Equals("─ ")))
                {
                    line1 = "L2";
                }
                else if ((!String.IsNullOrEmpty(line1)) != line1.Equals("─ "))
                {
                    line1 += " L2";

                    line2 = "";
                    line3 = "";
                }
            }

            if (dlg.ImgFlag[3])
            {
                if (!String.IsNullOrEmpty(line1) && (line1.Equals("─ ")))
                {
                    line1 = "R1";
                }
                else if ((!String.IsNullOrEmpty(line1)) != line1.Equals("─ "))
                {
                    line1 += " R1";

                    line2 = "";
                    line3 = "";
                }
            }

            if (dlg.ImgFlag[1])
            {
                if (!String.IsNullOrEmpty(line1) && (line1.Equals("─ ")))
                {
                    line1 = "R2";
                }
                else if ((!String.IsNullOrEmpty(line1)) != line1.Equals("─ "))
                {
                    line1 += " R2";

                    line2 = "";
                    line3 = "";
                }
            }

            if (dlg.ImgFlag[8])
            {
                // The test is true both for the placeholder and for an empty row cleared by the
                // shoulder blocks. Only the first direction in the order up, down, left, right is
                // shown, because once an arrow is set the row is neither empty nor the
                // placeholder.
                if ((!String.IsNullOrEmpty(line2)) == line2.Equals("─ "))
                {
                    line2 = "▲";
                }
            }

            if (dlg.ImgFlag[10])
            {
                if ((!String.IsNullOrEmpty(line2)) == line2.Equals("─ "))
                {
                    line2 = "▼";
                }
            }

            if (dlg.ImgFlag[11])
            {
                if ((!String.IsNullOrEmpty(line2)) == line2.Equals("─ "))
                {
                    line2 = "◀";
                }
            }

            if (dlg.ImgFlag[9])
            {
                if ((!String.IsNullOrEmpty(line2)) == line2.Equals("─ "))
                {
                    line2 = "▶";
                }
            }

            // Face buttons are checked in the order V, X, E, O. They do nothing if a second
            // shoulder button has already emptied line3, because neither branch matches an empty
            // string.
            if (dlg.ImgFlag[4])
            {
                if (!String.IsNullOrEmpty(line3) && (line3.Equals("─ ")))
                {
                    line3 = "V";
                }
                else if ((!String.IsNullOrEmpty(line3)) != line3.Equals("─ "))
                {
                    // A second face button empties rows 1 and 2, removing any shoulder label or
                    // arrow. For example, V and O give "    V  O".
                    line3 += "  V";

                    line1 = "";
                    line2 = "";
                }
            }

            if (dlg.ImgFlag[6])
            {
                if (!String.IsNullOrEmpty(line3) && (line3.Equals("─ ")))
                {
                    line3 = "X";
                }
                else if ((!String.IsNullOrEmpty(line3)) != line3.Equals("─ "))
                {
                    line3 += "  X";

                    line1 = "";
                    line2 = "";
                }
            }

            if (dlg.ImgFlag[7])
            {
                if (!String.IsNullOrEmpty(line3) && (line3.Equals("─ ")))
                {
                    line3 = "E";
                }
                else if ((!String.IsNullOrEmpty(line3)) != line3.Equals("─ "))
                {
                    line3 += "  E";

                    line1 = "";
                    line2 = "";
                }
            }

            if (dlg.ImgFlag[5])
            {
                if (!String.IsNullOrEmpty(line3) && (line3.Equals("─ ")))
                {
                    line3 = "O";
                }
                else if ((!String.IsNullOrEmpty(line3)) != line3.Equals("─ "))
                {
                    line3 += "  O";

                    line1 = "";
                    line2 = "";
                }
            }

            //文字表示
            string str = string.Empty;

            // With no flag set, the label is the three placeholders joined, "─ ─ ─ ".
            if (line1.Equals("─ ") && line2.Equals("─ ") && line3.Equals("─ "))
            {
                str = string.Format("{0}{1}{2}",
                    "─ ", "─ ", "─ ");
            }
            else
            {
                // Rows are joined with two spaces and leftover placeholders are removed. For
                // example, with only UP set, "─   ▲  ─ " becomes "  ▲  ".
                str = string.Format("{0}  {1}  {2}",
                    line1, line2, line3);

                //文字からデフォルトの文字を消す
                str = str.Replace("─ ", "");
            }
            // Append returns the same builder, so mChipInfo now holds just this label.
            mChipInfo = mChipInfo.Append(str);

            using (Font font = new Font("Arial", 13, FontStyle.Bold,GraphicsUnit.Pixel))
            {
            // The text box starts at y = 56/2 + 5 = 33, measured from the chip height rather than
            // mRect.Top, and is 82 wide and 33 tall.
            drawGr.DrawString(mChipInfo.ToString(),
            font,
            Brushes.White,
            new Rectangle(mRect.Left, (mRect.Height / 2) + 5,
                mRect.Width, mRect.Height / 2 + 5),mStrFormat);
            }

            // Returns true in every case.
            return true;
        }

        /// <summary>
        /// どの画像にカーソルがあるか
        /// ImgFlagと合わせておく
        /// [0]から順に対応するように
        /// </summary>
        public enum ButtonFlag
        {
            /// <summary>
            /// Names for the ImgFlag indexes. The values are not in on-screen order (L2 is 0, L1 is
            /// 2), and DrawString uses the raw numbers, so changing a value here will not change
            /// DrawString.
            /// </summary>
            L2_BTNDOWN = 0,
            R2_BTNDOWN = 1,
            L1_BTNDOWN = 2,
            R1_BTNDOWN = 3,
            V_BTNDOWN = 4,
            O_BTNDOWN = 5,
            X_BTNDOWN = 6,
            E_BTNDOWN = 7,
            UP_BTNDOWN = 8,
            RIGHT_BTNDOWN = 9,
            DOWN_BTNDOWN = 10,
            LEFT_BTNDOWN = 11
        }
    }
}
