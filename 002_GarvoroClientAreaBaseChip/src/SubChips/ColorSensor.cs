/*
 * Builds a colour sensor block as a pair of chips. The ColorSensor head owns a Dlg_SetColor dialog
 * holding port and colour choices. The ColorSensorEnd tail is created and wired to the head by the
 * head's constructors. Each chip renders into its own bitmap through mBaseGr before calling
 * BaseChip.Draw. The head's label is rebuilt from the dialog's combo boxes on every draw, so
 * changes made in DlgOpen show at the next repaint. Cloning builds a new head with copied dialog
 * selections and a cloned, relinked tail.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using ChipsDialogue;
using NewRogic;

namespace Garvoro.ClientArea.BaseChip.SubChips
{
	/// <summary>
	/// Summary description for ColorSensor.
	/// </summary>
	public class ColorSensor : BaseChip
	{
		///<summary>‘I‘ðƒ_ƒCƒAƒƒO
		public ChipsDialogue.Dlg_SetColor GetColorSensorDlg
		{
			// The getter casts mChipDlg; DrawString and ElementOrder cast it the same way, so
			// anything assigned through the setter has to be a Dlg_SetColor.
			get{return (ChipsDialogue.Dlg_SetColor)mChipDlg;}
			set{mChipDlg = value;}
		}

		/// <summary>
		/// Builds a fresh head chip with default dialog selections and its own new end chip.
		/// </summary>
		public ColorSensor()
		{
			//œ»ˆꎞޒ†‚ðݒ肷‚é
			mSubchipkind = (int)ChipKind.ColorSensor;
			//ޓƀtƒ’ƒ›ƒO‚ðݒ肷‚é
			mNewchipFlag = true;
			//ޓI‘ðƒtƒ’ƒ›ƒO‚ðݒ肷‚é
			mSelectFlag = false;
			//äݒ¯‚̉ޒsޓ‚ðݒ肷‚é
			mVisible = true;
			// Head chips start visible and enabled, so Draw uses the show icon until mVisible is
			// cleared.
			mEnable = true;
			//ޗ\ ˆU‘‚³·ă̄ƒC™fޓƒUƒCƒY‚ðݒ蟽‚½
			mSize = new Size(82,56);
			//L‰œbԐ Šº¯™fޓœtƒa£[ƒWކǤ“Ç‚Ý‰ޤž³
			mLinkImg = new Bitmap(System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "Link_Ver.png"));
			// Both icons are loaded up front so Draw can switch between them without reading
			// files.
			mVisibleImg = new Bitmap(System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "Chips_Sensor_Show.png"));
			mInvisibleImg = new Bitmap(System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "Chips_Sensor_Hide.png"));
			// From here on mBaseGr draws into mBgImg, sized from mSize (82x56); Draw and
			// DrawString paint through it.
			mUnLinkImg = new Bitmap(41, 6);
			//˜fޓˆêޝӉޒa£[ƒWކǤ“Ç‚Ý‰ޤÊtƒ¯ޝˆژ^
			mBgImg = new Bitmap(mSize.Width,mSize.Height);
			//˜fޓˆêޝӉޒaO‚³݁Æމ¯Gޓ¯ލ¹¬
			mBaseGr = Graphics.FromImage(mBgImg);
			//ޓŒ»ޔWݒŽgޗp‚·ޔø‰œޝɩۆjߥ\ޓæǤ“Ç‚Ý‰ޤž³
			mChipImg = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_ColorSensor.png");
			//ޙbax̵ޒ‰œbԨÀ²½‚ðûÂ½
			mChipDlg = new ChipsDialogue.Dlg_SetColor();
			///<summary>‰Þ事ޓڲ²½Š’eޓوe¯ލ¹¬‚³݂ÜÆ‚³‚÷
			mChipDlg.DlgParentChip = this;
			//ޓŽqŒ^”z—ñya¯ލ¹¬
			mArray = new ArrayList();
			//©•ŠêižŠž™fޓa¯ލ¹¬
			mEndChip = new SubChips.ColorSensorEnd();
			//ޓޒ‰œb÷u‚Ö®ލ¿°
			NextChip = mEndChip;
			//ޓä’a‰œb÷u‚Ö®ލ¿°
			mEndChip.PreChip = this;
			//‘U’a‰œb‚ðަ¤Û°Ï®°‚ÆޜhǤû!
			mEndChip.ParentChip = this;
			// The end chip points back to this head as predecessor, parent and origin parent, and
			// NextChip points forward to it, so head and tail are linked in both directions.
			mEndChip.OriginParentChip = this;
		}

		/// <summary>
		/// ƒNƒƒó,ƒ“ƒXݑޝ¢
		/// </summary>
		/// <param name="origin">“ݺޕã„̄ƒm,‰¯s½ã„÷u½,’Pޓã„‰œb</param>
		public ColorSensor(ColorSensor origin)
		{
			//œ»ˆꎞޒ†‚ðݒ肷‚é
			mSubchipkind = (int)ChipKind.ColorSensor;
			//ޓƀtƒ’ƒ›ƒO‚ðݒ肷‚é
			mNewchipFlag = true;
			//ޓI‘ðƒtƒ’ƒ›ƒO‚ðݒ肷‚é
			mSelectFlag = false;
			//Š²ޒƈæ¢Û¼²ðݒ肷‚é
			mVisible = true;
			// The new-chip, selection, visibility and enable flags are reset to defaults rather
			// than copied from origin.
			mEnable = true;
			//ޓޒ‰œbԐ †=Ó¯ލ¹¬
			mSize = new Size(82,56);
			//L‰œbԐ Šº¯™fޓœtޗ\ „ڞ‰¹Ð»£[ƒWކǤޓÇ‚Ý‰ޤž³
			mLinkImg = new Bitmap(System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "Link_Ver.png"));
			mVisibleImg = new Bitmap(System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "Chips_Sensor_Show.png"));
			mInvisibleImg = new Bitmap(System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/" + "Chips_Sensor_Hide.png"));
			mUnLinkImg = new Bitmap(41, 6);
			//à¯×ó¢˜fޓˆêޝӉޒa£[ƒWކǤޗ\ „äÛ²ÛŒøޓæ’°¯ˆ“ž³
			mBgImg = new Bitmap(mSize.Width,mSize.Height);
			//˜fޓˆêޝӉޒaO‚³݁Æމ¯Gޓ¯ލ¹¬
			mBaseGr = Graphics.FromImage(mBgImg);
			//ޓŒ»ޔWݒŽgޗp‚·ޔø‰œޝɩۆjߥ\ޓæǤޓÇ‚Ý‰ޤž³
			mChipImg = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_ColorSensor.png");
			//ޔޜh݋µª˜fޓŒ^”
			mBelongFunction = new System.Text.StringBuilder(origin.mBelongFunction.ToString());
			//ޓޱ¨ž£ƒà‚ð‹â
			mParentChip = origin.mParentChip;
			//ޚ¤Ü³Ç²½Š‹¤ޜh‚Ö‘ã“ü
			mChipDlg = (ChipsDialogue.Dlg_SetColor)origin.GetDialog.Clone();
			//ޓ³Ç²½Š‚Ì’菇ߏîïñ²½‚ÌÑרأ”劄‚³œ‘•
			ElementOrder((ChipsDialogue.Dlg_SetColor)origin.GetDialog);
			//ޓ³Ç²½Š’Ñرذ。÷”‚¯Ëédޗޓˆ͔1î¹²ðݒޓޝ˜
			mChipDlg.DlgParentChip = this;
			//”˜fޓŒ^”î¤Ü•î¯棪Ë˜
			mChipInfo = origin.mChipInfo;
			// This empty list is a placeholder; mArray is reassigned from AlignmentArray(origin)
			// as the last step.
			mArray = new ArrayList();
			//©•Šêižޓܯs½ƒã„ˆÌ¯ލ¹¬
			mEndChip = (SubChips.ColorSensorEnd)origin.mEndChip.Clone();
			// ColorSensorEnd's copy constructor reads nothing from its origin, so function
			// membership is supplied here by appending the origin head's text.
			mEndChip.BelongFunction.Append(origin.mBelongFunction.ToString());
			// These four assignments tie the cloned tail to this new head in both directions, as
			// the default constructor does.
			NextChip = EndChip;
			EndChip.PreChip = this;
			mEndChip.ParentChip = this;
			mEndChip.OriginParentChip = this;
			// Runs last, after the tail is linked; its result becomes this chip's child list.
			mArray = AlignmentArray(origin);
		}
		/// <summary>
		/// ޓ³Ç²½Š’Ñرذ‚Ì۸ єްޏЃ «ÝÐî¯衪‘޸ž
		/// </summary>
		/// <param name="origin">Œ³‚†‚ç</param>
		public void ElementOrder(ChipsDialogue.Dlg_SetColor origin)
		{
			// Copies the port and colour SelectedIndex values from origin's dialog into this
			// chip's dialog, so a clone shows the same choices; the copy constructor calls this
			// right after cloning the dialog.
			ChipsDialogue.Dlg_SetColor tempDlg = new ChipsDialogue.Dlg_SetColor();
			tempDlg = (ChipsDialogue.Dlg_SetColor)mChipDlg;
			// Setting SelectedIndex also updates each combo's Text, which DrawString uses for the
			// label.
			tempDlg.ComboPort.SelectedIndex = origin.ComboPort.SelectedIndex;
			tempDlg.ComboColor.SelectedIndex = origin.ComboColor.SelectedIndex;
		}
		/// <summary>
		/// ޓ³Ç²½Š’Þʺ¸¼®ÝަܰgÁ¤
		/// </summary>
		public override void DlgOpen()
		{
			// Shows this chip's own dialog instance modally; the choices stay in that object and
			// DrawString reads them back on the next draw.
			ChipsDialogue.Dlg_SetColor subMotorDlg = new ChipsDialogue.Dlg_SetColor();
			subMotorDlg = (ChipsDialogue.Dlg_SetColor)mChipDlg;
			//ޓæù¯ȝÅ°¸
			subMotorDlg.ShowDialog();
		}
		/// <summary>
		/// æ44€jޓޔﬠޝ•sަܰ¯ނø¯²îܯ˜
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			//Ž©‹¤‚ð–üÜpތ‚É³ÇޕÉŒÚ˜
			return new ColorSensor(this);
		}
		/// <summary>
		/// ޓ•¨Ý°Ù`ÊŽ
		/// </summary>
		/// <param name="drawGr"></param>
		/// <param name="pt"></param>
		/// <returns></returns>
		public override bool Draw(Graphics drawGr,Point pt, BaseChip thischip)
		{
			// Position comes from mMousept; the pt argument is only passed on to BaseChip.Draw.
			mLocation = mMousept;
			mRect = new  Rectangle(mLocation, mSize);
			// A selected chip gets a translucent tint: alpha 150 of 255, about 59% opaque over the
			// chip image.
			if (mSelectFlag)
			{
				// The source rectangle has the bitmap's size (82x56), so that part of mChipImg is
				// drawn into mRect.
				mBaseGr.DrawImage(mChipImg,mRect,new Rectangle(0,0,mBgImg.Width,mBgImg.Height),GraphicsUnit.Pixel);
				mBaseGr.FillRectangle(new SolidBrush(Color.FromArgb(150,180,0,70)), mRect);

			}
			else
			{
				mBaseGr.DrawImage(mChipImg,mRect,new Rectangle(0,0,mBgImg.Width,mBgImg.Height),GraphicsUnit.Pixel);
			}
			// The show or hide icon goes at (2,2), chosen by mVisible.
			if(mVisible)
			{
				mBaseGr.DrawImage(mVisibleImg, 2, 2, new Rectangle(0, 0, mVisibleImg.Width, mVisibleImg.Height), GraphicsUnit.Pixel);
			}
			else
			{
				mBaseGr.DrawImage(mInvisibleImg, 2, 2, new Rectangle(0, 0, mVisibleImg.Width, mVisibleImg.Height), GraphicsUnit.Pixel);
			}
			// The label is painted after the image and icon so it sits on top; the base Draw then
			// runs with the same arguments.
			DrawString(mBaseGr);
			return base.Draw(drawGr,pt, thischip);
		}
		/// <summary>
		/// ޓ•¶Žš—ñ•`ÊŽ
		/// </summary>
		/// <param name="drawGr"></param>
		/// <returns></returns>
		public override bool DrawString(Graphics drawGr)
		{
			// Text is centred across the width and starts at the top of its rectangle.
			mStrFormat.Alignment = StringAlignment.Center;
			mStrFormat.LineAlignment = StringAlignment.Near;
			ChipsDialogue.Dlg_SetColor setCsDlg = (ChipsDialogue.Dlg_SetColor)mChipDlg;
			// The builder is emptied first so repeated draws do not pile up text.
			mChipInfo.Remove(0, mChipInfo.Length);
			// Both branches append the same text, so an empty port text shows a blank first line
			// above the colour.
			if(setCsDlg.ComboPort.Text.Length == 0)
			{
				mChipInfo.Append(setCsDlg.ComboPort.Text + "\n" + setCsDlg.ComboColor.Text);
			}
			else
			{
				mChipInfo.Append(setCsDlg.ComboPort.Text + "\n" + setCsDlg.ComboColor.Text);
			}
			// The target rectangle covers the lower half: for an 82x56 chip it starts at y = 28,
			// is 28 pixels tall and begins at x = mRect.Left.
			drawGr.DrawString(mChipInfo.ToString(),
				new System.Drawing.Font(new FontFamily("Arial"),11,FontStyle.Bold,GraphicsUnit.Pixel),
				Brushes.White,
				new Rectangle(mRect.Left,mRect.Height / 2,mRect.Width,mRect.Height / 2),
				//͍Ü´ÚÂ،¯Ó¾²½‚ðgºÞ
				mStrFormat);
			return true;
		}
	}
	/// <summary>
	/// ã„˜fޓŽ­”s̸×ݼޔª˜fޓŒ^”‚Å‚µ
	/// </summary>
	public class ColorSensorEnd : BaseChip
	{
		/// <summary>
		/// Tail chip: smaller (82x26), with no dialog, icons or label; the head's constructors
		/// create it and link it.
		/// </summary>
		public ColorSensorEnd()
		{
			//œ»ˆꎞޒ†‚ðݒ肷‚é
			mSubchipkind = (int)ChipKind.ColorSensorEnd;
			//ޓƀtƒ’ƒ›ƒO‚ðݒ肷‚é
			mNewchipFlag = true;
			//ޓI‘ðƒtƒ’ƒ›ƒO‚ðݒ肷‚é
			mSelectFlag = false;
			mEnable = true;
			//ޗ\ ˆU‘‚³·ă̄ƒC™fޓƒUƒCƒY‚ðݒ蟽‚½
			mSize = new Size(82,26);
			//ޗ˜fޓˆêޝӉޒa£[ƒWކǤ“Ç‚Ý‰ޤÊtƒ¯ޝˆژ^
			mBgImg = new Bitmap(mSize.Width,mSize.Height);
			//˜fޓˆêޝӉޒaO‚³݁Æމ¯Gޓ¯ލ¹¬
			mBaseGr = Graphics.FromImage(mBgImg);
			//ޓŒ»ޔWݒŽgޗp‚·ޔø‰œޝɩۆjߥ\ޓæǤ“Ç‚Ý‰ޤž³
			mChipImg = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_SensorEnd.png");
		}


		/// <summary>
		/// ƒNƒƒó,ƒ“ƒXݑޝ¢
		/// </summary>
		/// <param name="origin">“ݺޕã„̄ƒm,‰¯s½ã„÷u½,’Pޓã„‰œb</param>
		public ColorSensorEnd(ColorSensorEnd origin)
		{
			//œ»ˆꎞޒ†‚ðݒ肷‚é
			mSubchipkind = (int)ChipKind.ColorSensorEnd;
			//ޓƀtƒ’ƒ›ƒO‚ðݒ肷‚é
			mNewchipFlag = true;
			//ޓI‘ðƒtƒ’ƒ›ƒO‚ðݒ肷‚é
			mSelectFlag = false;
			mEnable = true;
			//ޓޒ‰œbԐ †=Ó¯ލ¹¬
			mSize = new Size(82,26);
			//ޗ˜fޓˆêޝӉޒa£[ƒWކǤޓÇ‚Ý‰ޤž³
			mBgImg = new Bitmap(mSize.Width,mSize.Height);
			//˜fޓˆêޝӉޒaO‚³݁Æމ¯Gޓ¯ލ¹¬
			mBaseGr = Graphics.FromImage(mBgImg);
			//ޓŒ»ޔWݒŽgޗp‚·ޔø‰œޝɩۆjߥ\ޓæǤޓÇ‚Ý‰ޤž³
			mChipImg = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Chips_SensorEnd.png");
		}

		/// <summary>
		/// 突'ޕ¹̯м
		/// </summary>
		/// <param name="drawGr"></param>
		/// <param name="pt"></param>
		/// <returns></returns>
		public override bool Draw(Graphics drawGr,Point pt, BaseChip thischip)
		{
			// Same image and selection tint as the head, without icon or label.
			mLocation = mMousept;
			mRect = new  Rectangle(mLocation, mSize);
			if (mSelectFlag)
			{
				mBaseGr.DrawImage(mChipImg,mRect,new Rectangle(0,0,mBgImg.Width,mBgImg.Height),GraphicsUnit.Pixel);
				mBaseGr.FillRectangle(new SolidBrush(Color.FromArgb(150,180,0,70)), mRect);
			}
			else
			{
				mBaseGr.DrawImage(mChipImg,mRect,new Rectangle(0,0,mBgImg.Width,mBgImg.Height),GraphicsUnit.Pixel);
			}
			return base.Draw(drawGr,pt, thischip);
		}
		/// <summary>
		/// æ216€jľޛÄ۾ޗ³ÄÓ؏“•`Ȏ4‰à¤¯
		/// </summary>
		/// <returns></returns>
		public override bool DrawLink(Graphics drawGr, BaseChip thischip)
		{
			// Returns true without drawing, so the tail draws no link of its own.
			return true;
		}
		/// <summary>
		/// æ44€jޓޔﬠޝ•sަܰ¯ނø¯²îܯ˜
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			// The copy takes nothing from this instance; the caller relinks it and sets its
			// function text, as the ColorSensor copy constructor does.
			return new ColorSensorEnd(this);
		}
	}
}
