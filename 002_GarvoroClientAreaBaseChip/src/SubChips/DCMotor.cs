/*
 * Motor-direction chip of kind 20 that configures four motor channels through a direction dialog
 * and shows their state as text on its face. Both constructors load the link and face images and
 * bind a Graphics to an 82x56 bitmap. The copying constructor also clones the source's dialog and
 * copies its control state with ElementOrder. Each Draw repaints the face into the bitmap, lets
 * DrawString rebuild mChipInfo from the dialog, and then hands over to base Draw, which blits the
 * bitmap and the link mark.
 */
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using Garvoro.ClientArea.BaseChip;


namespace Garvoro.ClientArea.BaseChip.SubChips
{
    public class DCMotor : BaseChip
    {
        /// <summary>
        /// DCモータのダイアログ情報を取得、設定
        /// </summary>
        public ChipsDialogue.Dlg_SetDirection GetDirectionDlg
        {
            get
            {
                // The cast throws InvalidCastException if mChipDlg holds another dialog type.
                // DrawString and ElementOrder rely on the same type.
                return (ChipsDialogue.Dlg_SetDirection)mChipDlg;
            }
            set
            {
                mChipDlg = value;
            }
        }


        // コンストラクタ
        public DCMotor()
        {
            // サブチップの固有数の設定
            mSubchipkind = 20;

            // 新規作成かどうか
            mNewchipFlag = true;

            // マウスがかぶっているかどうか
            mSelectFlag = false;

            // 有効チップかどうか
            mEnable = true;

            // チップの大きさの設定
            mSize = new Size(82, 56);

            // 繋ぎ目画像の設定
            mLinkImg = LoadBitmap(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Link_Ver.png");

            // 繋がっていないときの繋ぎ目の設定
            mUnLinkImg = new Bitmap(41, 6);

            // チップの背景画像の設定
            mBgImg = new Bitmap(mSize.Width, mSize.Height);

            // 描画用のGfxの作成
            mBaseGr = Graphics.FromImage(mBgImg);

            // 現チップの画像
            mChipImg = Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_Direction.png");

            // ダイアログにこのチップの情報を引き渡す
            mChipDlg = new ChipsDialogue.Dlg_SetDirection();
            // The dialog gets a back reference to this chip. The copying constructor points it at
            // the copy after cloning.
            mChipDlg.DlgParentChip = this;
        }

        // クローン用のオブジェクトコンストラクタ
        public DCMotor(DCMotor origin)
        {
            // サブチップの固有数の設定
            mSubchipkind = 20;

            // 新規作成かどうか
            mNewchipFlag = true;

            // マウスがかぶっているかどうか
            mSelectFlag = false;

            // 有効チップかどうか
            mEnable = true;

            // チップの大きさの設定
            mSize = new Size(82, 56);

            // 繋ぎ目画像の設定
            mLinkImg = LoadBitmap(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Link_Ver.png");

            // 繋がっていないときの繋ぎ目の設定
            mUnLinkImg = new Bitmap(41, 6);

            // チップの背景画像の設定
            mBgImg = new Bitmap(mSize.Width, mSize.Height);

            // 描画用のGfxの作成
            mBaseGr = Graphics.FromImage(mBgImg);

            // 現チップの画像
            mChipImg = Image.FromFile(NewRogic.MainFrame.mPath + NewRogic.MainFrame.mChipImgPath + "/Chips_Direction.png");

            // 親チップの設定（親チップの名前で登録してあるファンクション名を引き継ぐ）
            mBelongFunction = new StringBuilder(origin.BelongFunction.ToString());

            // The copy shares the source's parent, while its name, location and chain links stay
            // at their defaults. mChipInfo, assigned below, is the source's own builder, so
            // DrawString on either chip rewrites the text both return.
            mParentChip = origin.mParentChip;

            // Clone gives the copy its own dialog object. ElementOrder then writes the source
            // dialog's checkbox, combo and direction state into it, and DlgParentChip is pointed
            // at the copy.
            mChipDlg = (ChipsDialogue.Dlg_SetDirection)origin.GetDialog.Clone();
            ElementOrder((ChipsDialogue.Dlg_SetDirection)origin.GetDialog);
            mChipDlg.DlgParentChip = this;

            // チップ情報を引き継ぐ
            mChipInfo = origin.mChipInfo;
        }

        /// <summary>
        /// 各要素をクローン作成
        /// </summary>
        public void ElementOrder(ChipsDialogue.Dlg_SetDirection origin)
        {
            // 型の初期化
            ChipsDialogue.Dlg_SetDirection m_origin = new ChipsDialogue.Dlg_SetDirection();
            // mChipDlg must already be a Dlg_SetDirection, as both constructors make it; the cast
            // throws otherwise.
            m_origin = (ChipsDialogue.Dlg_SetDirection)mChipDlg;

            // 現チップのダイアログ情報
            m_origin.Check1.Checked = origin.Check1.Checked;
            m_origin.Check2.Checked = origin.Check2.Checked;
            m_origin.Check3.Checked = origin.Check3.Checked;
            m_origin.Check4.Checked = origin.Check4.Checked;
            m_origin.Commbo1.SelectedIndex = origin.Commbo1.SelectedIndex;
            m_origin.Commbo2.SelectedIndex = origin.Commbo2.SelectedIndex;
            m_origin.Commbo3.SelectedIndex = origin.Commbo3.SelectedIndex;
            m_origin.Commbo4.SelectedIndex = origin.Commbo4.SelectedIndex;
            m_origin.Commbo1.Enabled = origin.Commbo1.Enabled;
            m_origin.Commbo2.Enabled = origin.Commbo2.Enabled;
            m_origin.Commbo3.Enabled = origin.Commbo3.Enabled;
            m_origin.Commbo4.Enabled = origin.Commbo4.Enabled;

            // There are exactly four channels: indices 0 to 3 match Check1 to Check4 and Commbo1
            // to Commbo4, and both arrays must hold at least four entries.
            for (int i = 0; i < 4; i++)
            {
                m_origin.DirectionFalg[i] = origin.DirectionFalg[i];
                m_origin.DirectionImg[i] = origin.DirectionImg[i];
            }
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

            // Each draw disposes the previous Graphics and binds a new one to mBgImg before
            // painting.
            if (mBaseGr != null) mBaseGr.Dispose();
            mBaseGr = Graphics.FromImage(mBgImg);

            // 選択されているかどうかで背景変更
            if (mSelectFlag)
            {
                // mRect sits at mMousept, (0,0) unless set, so the 82x56 source area of the face
                // image is drawn over the whole bitmap. The selected case then lays a translucent
                // blue (alpha 150) over it.
                mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
                using (SolidBrush selBrush = new SolidBrush(Color.FromArgb(150, 0, 128, 180)))
                {
                    mBaseGr.FillRectangle(selBrush, mRect);
                }
            }
            else
            {
                mBaseGr.DrawImage(mChipImg, mRect, new Rectangle(0, 0, mBgImg.Width, mBgImg.Height), GraphicsUnit.Pixel);
            }

            // The text goes onto the chip bitmap, not the screen, before base Draw copies the
            // bitmap out.
            DrawString(mBaseGr);

            // Base Draw replaces mLocation and mRect using pt, so after drawing the hit rectangle
            // is in screen coordinates.
            return base.Draw(drawGr, pt, thischip);
        }

        /// <summary>
        /// 文字列用Drawing関数
        /// </summary>
        /// <param name="drawGr">Rogicのスクリーンバッファ</param>
        /// <returns>trueで処理成功、falseで処理失敗</returns>
        public override bool DrawString(Graphics drawGr)
        {
            // mChipInfo is rebuilt from scratch on every call, with one token per channel in order
            // 1 to 4.
            mStrFormat.Alignment = StringAlignment.Center;
            mStrFormat.LineAlignment = StringAlignment.Near;
            ChipsDialogue.Dlg_SetDirection m_origin = (ChipsDialogue.Dlg_SetDirection)mChipDlg;
            mChipInfo.Remove(0, mChipInfo.Length);

            // An unchecked channel gives ─. A checked channel with combo text 0 gives 0, otherwise
            // F when the direction flag is true and B when it is false. For example, channel 1
            // checked with text 3 and flag true, channel 2 checked with text 0, and channels 3 and
            // 4 unchecked gives F 0 ─ ─.
            if (m_origin.Check1.Checked)
            {
                if (m_origin.Commbo1.Text.ToString() != "0")
                {
                    if (m_origin.DirectionFalg[0])
                    {
                        mChipInfo.Append("F ");
                    }
                    else
                    {
                        mChipInfo.Append("B ");
                    }
                }
                else
                {
                    mChipInfo.Append("0 ");
                }
            }
            else
            {
                mChipInfo.Append("─ ");
            }

            if (m_origin.Check2.Checked)
            {
                if (m_origin.Commbo2.Text.ToString() != "0")
                {
                    if (m_origin.DirectionFalg[1])
                    {
                        mChipInfo.Append("F ");
                    }
                    else
                    {
                        mChipInfo.Append("B ");
                    }
                }
                else
                {
                    mChipInfo.Append("0 ");
                }
            }
            else
            {
                mChipInfo.Append("─ ");
            }

            if (m_origin.Check3.Checked)
            {
                if (m_origin.Commbo3.Text.ToString() != "0")
                {
                    if (m_origin.DirectionFalg[2])
                    {
                        mChipInfo.Append("F ");
                    }
                    else
                    {
                        mChipInfo.Append("B ");
                    }
                }
                else
                {
                    mChipInfo.Append("0 ");
                }
            }
            else
            {
                mChipInfo.Append("─ ");
            }

            if (m_origin.Check4.Checked)
            {
                if (m_origin.Commbo4.Text.ToString() != "0")
                {
                    if (m_origin.DirectionFalg[3])
                    {
                        mChipInfo.Append("F ");
                    }
                    else
                    {
                        mChipInfo.Append("B ");
                    }
                }
                else
                {
                    mChipInfo.Append("0 ");
                }
            }
            else
            {
                // Only the unchecked token of the fourth channel has no trailing space; every
                // other token ends with one.
                mChipInfo.Append("─");
            }
            using (Font infoFont = new Font("Arial", 15, FontStyle.Bold, GraphicsUnit.Pixel))
            {
                // The box starts mRect.Height / 2 from the bitmap top, covering rows 28 to 56 of
                // the 56-pixel face. The text is centred horizontally and aligned to the top of
                // that box.
                drawGr.DrawString(mChipInfo.ToString(),
                    infoFont,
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
            // Copying goes through the copying constructor, so the copy gets its own bitmap,
            // Graphics and cloned dialog rather than the base class's shared references.
            DCMotor DCMotor = new DCMotor(this);

            return DCMotor;
        }
    }
}
