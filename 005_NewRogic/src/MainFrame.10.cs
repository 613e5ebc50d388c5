/*
 * Partial of the main form that wires the toolbar, the palette tabs, the scrollbars and the menus
 * to the chip canvas, and lays out chained chips. Scroll handlers turn a scrollbar change into a
 * pixel offset in mWheelPosX or mWheelPosY and set mWheelFlag. They then call RePosition on
 * mLinkedChipArray and mUnLinkedChipArray. RePosition moves chips that have no PreChip by that
 * offset and stacks each other chip LINK_HEIGHT below its PreChip, recursing into the bodies of
 * kind-140 and loop-range chips. RePositionArray, both IfElseRePositionEx overloads and
 * GetDepthOfIfElse handle branch layout. There the second branch of a kind-140 chip is shifted
 * right by 92 px for each level of kind-140 nesting found in its first branch.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Resources;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Text;
using Garvoro.ClientArea.BaseChip;
using Garvoro.FixedAreaCtrls.Button;
using ChipsDialogue;
using ISPDownload;
using RogicHelper;

namespace NewRogic
{
	///<summary>
	///MainFrame
	///</summary>
	public partial class MainFrame : System.Windows.Forms.Form
	{
		#region Class Member
		/// <summary>
		/// With mode false the five toolbar buttons lose their click handlers, are disabled and get
		/// their _Down images; with true they get _Up images, are enabled and have the handlers
		/// attached again. The -= in one branch undoes the += in the other, so alternating calls
		/// keep each handler attached once. Images are loaded from mPath + mChipImgPath on every
		/// call.
		/// </summary>
		public void SetMenuControls(bool mode)
		{

			if (false == mode)
			{
				Download.MouseClick -= new System.Windows.Forms.MouseEventHandler(this.Download_MouseClick);
				Run.MouseClick -= new System.Windows.Forms.MouseEventHandler(this.Run_MouseClick);
				Stop.MouseClick -= new System.Windows.Forms.MouseEventHandler(this.Stop_MouseClick);
				Web.MouseClick -= new System.Windows.Forms.MouseEventHandler(this.WWW_MouseClick);
				Exit.MouseClick -= new System.Windows.Forms.MouseEventHandler(this.Exit_MouseClick);
				Download.Enabled = false;
				Run.Enabled = false;
				Stop.Enabled = false;
				Web.Enabled = false;
				Exit.Enabled = false;
				Download.NormalImg = System.Drawing.Image.FromFile(mPath + mChipImgPath + "/Download_Down.png");
				Run.NormalImg = System.Drawing.Image.FromFile(mPath + mChipImgPath + "/Run_Down.png");
				Stop.NormalImg = System.Drawing.Image.FromFile(mPath + mChipImgPath + "/Stop_Down.png");
				Web.NormalImg = System.Drawing.Image.FromFile(mPath + mChipImgPath + "/WWW_Down.png");
				Exit.NormalImg = System.Drawing.Image.FromFile(mPath + mChipImgPath + "/Exit_Down.png");
			}
			else
			{
				Download.NormalImg = System.Drawing.Image.FromFile(mPath + mChipImgPath + "/Download_Up.png");
				Run.NormalImg = System.Drawing.Image.FromFile(mPath + mChipImgPath + "/Run_Up.png");
				Stop.NormalImg = System.Drawing.Image.FromFile(mPath + mChipImgPath + "/Stop_Up.png");
				Web.NormalImg = System.Drawing.Image.FromFile(mPath + mChipImgPath + "/WWW_Up.png");
				Exit.NormalImg = System.Drawing.Image.FromFile(mPath + mChipImgPath + "/Exit_Up.png");
				Download.Enabled = true;
				Run.Enabled = true;
				Stop.Enabled = true;
				Web.Enabled = true;
				Exit.Enabled = true;
				Download.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Download_MouseClick);
				Run.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Run_MouseClick);
				Stop.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Stop_MouseClick);
				Web.MouseClick += new System.Windows.Forms.MouseEventHandler(this.WWW_MouseClick);
				Exit.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Exit_MouseClick);
			}
			// A FileNotFoundException from RogicAPI.ClearWndMessages is only traced, so the button
			// state change above still stands and the form is still repainted.
			try
			{
				RogicAPI.ClearWndMessages();
			}
			catch (FileNotFoundException ex)
			{
				Trace.WriteLine(ex.Message);
			}

			this.Invalidate();
		}

		/// <summary>
		/// Converts the scrollbar change into whole SmallChange steps and then into a pixel offset.
		/// For example, with SmallChange 10 and a move from 30 to 10, num is 2 and mWheelPosY
		/// becomes 2 * WHEELYRATE, shifting chips down. A move from 10 to 30 gives num -2, which is
		/// flipped to 2, and the offset is reduced by 2 * WHEELYRATE.
		/// </summary>
		private void VerticalScroll_Scroll(Object sender, ScrollEventArgs e)
		{
			int num = 0;
			int oldValue = mVerticalScrollPos;
			mVerticalScrollPos = e.NewValue;
			if (oldValue != e.NewValue)
			{
				num = (oldValue - e.NewValue) / mVerticalScroll.SmallChange;
				// A change smaller than SmallChange divides to 0, so it is counted as one step and
				// the content still moves.
				if (0 == num)
				{
					num = 1;
				}
				else if (0 > num)
				{
					num = -1 * num;
				}
				if (oldValue > e.NewValue)
				{
					mWheelPosY = (num * WHEELYRATE);
				}
				else
				{
					mWheelPosY = mWheelPosY - (num * WHEELYRATE);
				}
				Point com_positon = new Point(0, mWheelPosY);
				CommentArrayDraw(com_positon);
				// RePosition adds mWheelPosX and mWheelPosY to top-level chips only while
				// mWheelFlag is true, so it is set before each of the two arrays is laid out.
				mWheelFlag = true;
				RePosition(mLinkedChipArray);
				mWheelFlag = true;
				RePosition(mUnLinkedChipArray);
				mWheelFlag = true;
				// The offset is cleared so the next scroll event starts from zero instead of
				// adding to this one.
				mWheelPosY = 0;

				DrawMoveBgImage();
				isDrawBgImg = true;
				ReDraw();
			}
		}

		/// <summary>
		/// Horizontal counterpart of VerticalScroll_Scroll, using mHorizontalScrollPos, SmallChange
		/// steps and WHEELXRATE to shift chips along X.
		/// </summary>
		private void HorizontalScroll_Scroll(Object sender, ScrollEventArgs e)
		{
			int num = 0;
			int oldValue = mHorizontalScrollPos;
			mHorizontalScrollPos = e.NewValue;
			if (oldValue != e.NewValue)
			{
				num = (oldValue - e.NewValue) / mHorizontalScroll.SmallChange;
				if (0 == num)
				{
					num = 1;
				}
				else if (0 > num)
				{
					num = -1 * num;
				}
				if (oldValue > e.NewValue)
				{
					mWheelPosX = (num * WHEELXRATE);
				}
				else
				{
					mWheelPosX = mWheelPosX - (num * WHEELXRATE);
				}
				Point com_positon = new Point(mWheelPosX, 0);
				CommentArrayDraw(com_positon);
				mWheelFlag = true;
				RePosition(mLinkedChipArray);
				mWheelFlag = true;
				RePosition(mUnLinkedChipArray);
				mWheelFlag = true;
				mWheelPosX = 0;
				DrawMoveBgImage();
				ReDraw();
			}
		}
				

		/// <summary>
		/// Ignored while mSelectchipFlag is set. Otherwise the toolbar is disabled before
		/// DownloadCallback runs, so further toolbar clicks can't start another action until
		/// SetMenuControls(true) is called.
		/// </summary>
		private void Download_MouseClick(Object sender, MouseEventArgs e)
		{
			if (true == mSelectchipFlag)
				return;
			SetMenuControls(false);
			DownloadCallback();
		}

		/// <summary>
		/// Any mouse button triggers this; the toolbar is disabled before RunCallback runs.
		/// </summary>
		private void Run_MouseClick(Object sender, MouseEventArgs e)
		{
			SetMenuControls(false);
			RunCallback();
		}

		/// <summary>
		/// Any mouse button triggers this; the toolbar is disabled before StopCallback runs.
		/// </summary>
		private void Stop_MouseClick(Object sender, MouseEventArgs e)
		{
			SetMenuControls(false);
			StopCallback();
		}

		/// <summary>
		/// On a left click, starts Internet Explorer at its fixed install path with the site
		/// address as its argument.
		/// </summary>
		private void WWW_MouseClick(Object sender, MouseEventArgs e)
		{
			if (MouseButtons.Left == e.Button)
			{
				System.Diagnostics.Process.Start(@"C:\Program Files\Internet Explorer\iexplore.exe", "http://www.robotkit.example");
			}
		}

		/// <summary>
		/// Each menu click opens its dialog modally with this form as owner, blocking the main form
		/// until the dialog closes.
		/// </summary>
		private void FileMenu_MouseClick(Object sender, MouseEventArgs e)
		{
			if (MouseButtons.Left == e.Button)
			{
				ChipsDialogue.Dlg_MenuFile child = new ChipsDialogue.Dlg_MenuFile(this);
				child.ShowDialog(this);
			}
		}
		private void SettingMenu_MouseClick(Object sender, MouseEventArgs e)
		{
			if (MouseButtons.Left == e.Button)
			{
				ChipsDialogue.Dlg_232Setting child = new ChipsDialogue.Dlg_232Setting(this);
				child.ShowDialog(this);
			}
		}
		
		private void ModeMenu_MouseClick(Object sender, MouseEventArgs e)
		{
			if (MouseButtons.Left == e.Button)
			{
				ChipsDialogue.Dlg_MenuMode child = new ChipsDialogue.Dlg_MenuMode(this);
				child.ShowDialog(this);
			}
		}
		private void HelpMenu_MouseClick(Object sender, MouseEventArgs e)
		{
			if (MouseButtons.Left == e.Button)
			{
				ChipsDialogue.Dlg_About child = new ChipsDialogue.Dlg_About();
				child.ShowDialog(this);
			}
		}

		/// <summary>
		/// Palette tab handlers set mButtonKind and point mSelectButton at that tab's chip array.
		/// The kinds are 0 for function, 1 for chips, 2 for delay, 3 for while, 4 for condition and
		/// 5 for sensors. Each handler clears mImageInitailizeFlag and invalidates the palette
		/// rectangle starting at (22, 70) so it repaints with the new set.
		/// </summary>
		private void BaseFunction_MouseClick(Object sender, MouseEventArgs e)
		{
			if (MouseButtons.Left == e.Button)
			{
				mButtonKind = 0;
				mSelectButton = ButtonFunction.GetbasechipArray;
				mImageInitailizeFlag = false;
				this.Invalidate(new Rectangle(22, 70, mRect.Width - 42, mRect.Height - WHEELYRATE));
				DrawMoveBgImage();
			}
		}

		private void BaseChips_MouseClick(Object sender, MouseEventArgs e)
		{
			if (MouseButtons.Left == e.Button)
			{
				mButtonKind = 1;
				mSelectButton = ButtonChips.GetbasechipArray;
				mImageInitailizeFlag = false;
				this.Invalidate(new Rectangle(22, 70, mRect.Width - 42, mRect.Height - WHEELYRATE));
				DrawMoveBgImage();
			}
		}

		private void BaseDelay_MouseClick(Object sender, MouseEventArgs e)
		{
			if (MouseButtons.Left == e.Button)
			{
				mButtonKind = 2;
				mSelectButton = ButtonDelay.GetbasechipArray;
				mImageInitailizeFlag = false;
				this.Invalidate(new Rectangle(22, 70, mRect.Width - 42, mRect.Height - WHEELYRATE));
				DrawMoveBgImage();
			}
		}

		private void BaseWhile_MouseClick(Object sender, MouseEventArgs e)
		{
			if (MouseButtons.Left == e.Button)
			{
				mButtonKind = 3;
				mSelectButton = ButtonWhile.GetbasechipArray;
				mImageInitailizeFlag = false;
				this.Invalidate(new Rectangle(22, 70, mRect.Width - 42, mRect.Height - WHEELYRATE));
				DrawMoveBgImage();
			}
		}

		/// <summary>
		/// Same as the other tab handlers, with kind 5; this one does not call DrawMoveBgImage.
		/// </summary>
		private void BaseSensors_MouseClick(Object sender, MouseEventArgs e)
		{
			if (MouseButtons.Left == e.Button)
			{
				mButtonKind = 5;
				mSelectButton = ButtonSensors.GetbasechipArray;
				mImageInitailizeFlag = false;
				this.Invalidate(new Rectangle(22, 70, mRect.Width - 42, mRect.Height - WHEELYRATE));
			}
		}

		private void BaseCondition_MouseClick(Object sender, MouseEventArgs e)
		{
			if (MouseButtons.Left == e.Button)
			{
				mButtonKind = 4;
				mSelectButton = ButtonCondition.GetbasechipArray;
				mImageInitailizeFlag = false;
				this.Invalidate(new Rectangle(22, 70, mRect.Width - 42, mRect.Height - WHEELYRATE));
				DrawMoveBgImage();
			}
		}

		/// <summary>
		/// Takes one of two paths depending on mSaveFlag. A left click with mSaveFlag set only asks
		/// to confirm exit. Any other case sets mSaveFlag, then offers to save. The exit question
		/// follows if the user declines to save or if Menu_File_Save(true) returns true. If saving
		/// fails, the form stays open without asking.
		/// </summary>
		private void Exit_MouseClick(Object sender, MouseEventArgs e)
		{
			DialogResult dialog_result;
			if ((MouseButtons.Left == e.Button) && (true == mSaveFlag))
			{
				dialog_result = MessageBox.Show(mResource.GetString("STR_CONTROL_EXIT"), mResource.GetString("STR_EXIT"), MessageBoxButtons.YesNo, MessageBoxIcon.Hand);
				if (DialogResult.Yes == dialog_result)
				{
					this.Close();
				}
			}
			else
			{
				mSaveFlag = true;
				dialog_result = MessageBox.Show(mResource.GetString("STR_CONTROL_SAVE"), mResource.GetString("STR_SAVE"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (DialogResult.Yes != dialog_result || Menu_File_Save(true))
				{
					DialogResult dialog_result1 = MessageBox.Show(mResource.GetString("STR_CONTROL_EXIT"), mResource.GetString("STR_EXIT"), MessageBoxButtons.YesNo, MessageBoxIcon.Hand);
					if (DialogResult.Yes == dialog_result1)
					{
						this.Close();
					}
				}
			}
		}
		
		/// <summary>
		/// Recomputes ParentChip and position for every chip in list and recurses into bodies; a
		/// null list does nothing. Inside a nested list, the first chip's parent is its PreChip.
		/// Kinds above 180 return to OriginParentChip, and the rest inherit from PreChip, going up
		/// one more level when PreChip's kind is above 180. In the two top-level arrays, chips
		/// above 180 return to OriginParentChip and all others get no parent.
		/// </summary>
		public void RePosition(System.Collections.ArrayList list)
		{
			if (null == list)
				return;

			foreach (BaseChip chip in list)
			{
				if ((mLinkedChipArray != list) && (mUnLinkedChipArray != list))
				{
					if (0 == list.IndexOf(chip))
					{
						chip.ParentChip = chip.PreChip;
					}
					else if (180 < chip.GetSubChipKind)
					{
						chip.ParentChip = chip.OriginParentChip;
					}
					else if (null != chip.PreChip)
					{
						if (180 < chip.PreChip.GetSubChipKind)
						{
							chip.ParentChip = chip.PreChip.ParentChip.ParentChip;
						}
						else
						{
							chip.ParentChip = chip.PreChip.ParentChip;
						}
					}
				}
				else
				{
					if (180 < chip.GetSubChipKind)
					{
						chip.ParentChip = chip.OriginParentChip;
					}
					else
					{
						chip.ParentChip = null;
					}
				}

				// A chip without PreChip heads a chain. If its kind is below 190 and it is
				// enabled, it is moved by the scroll offset when mWheelFlag is set, or re-set at
				// its own Location otherwise.
				if (null == chip.PreChip)
				{
					if ((190 > chip.GetSubChipKind) && (true == chip.EnableFlag))
					{
						if (true == mWheelFlag)
						{
							chip.SetPosition(new Point(chip.Location.X + mWheelPosX, chip.Location.Y + mWheelPosY));
						}
						else
						{
							chip.SetPosition(chip.Location);
						}
						chip.NewChipFlag = false;
					}

					// if
					if (140 == chip.GetSubChipKind)
					{
						// Expanded kind-140 chip: both branches are enabled and laid out, and
						// EndChip and NoEndChip are placed LINK_HEIGHT below the last chip of
						// their branches. EndChip then takes NoEndChip's position if that is
						// lower, so both branches close at the longer one. For example, yes ends
						// at y=200 with height 40 and no ends at y=300 with height 40: EndChip
						// goes to 340 + LINK_HEIGHT.
						if (true == chip.VisibleFlag)
						{
							// First Array
							foreach (BaseChip ifYesChip in chip.FirstArray)
							{
								ifYesChip.EnableFlag = true;
							}
							// Second Array
							foreach (BaseChip ifNoChip in chip.SecondArray)
							{
								ifNoChip.EnableFlag = true;
							}
							IfElseRePosition(chip);

							chip.EndChip.SetPosition(new Point(chip.Location.X, chip.EndChip.PreChip.Location.Y + chip.EndChip.PreChip.GetRect.Height + LINK_HEIGHT));
							chip.NoEndChip.SetPosition(new Point(chip.Location.X, chip.NoEndChip.PreChip.Location.Y + chip.NoEndChip.PreChip.GetRect.Height + LINK_HEIGHT));

							if (chip.NoEndChip.Location.Y > chip.EndChip.Location.Y)
							{
								chip.EndChip.SetPosition(chip.NoEndChip.Location);
							}
						}
						else
						{
							// First Array
							foreach (BaseChip ifYesChip in chip.FirstArray)
							{
								ifYesChip.SetPosition(new Point(5000, 5000));
								ifYesChip.EnableFlag = false;
								ifYesChip.VisibleFlag = false;
							}
							// Second Array
							foreach (BaseChip ifNoChip in chip.SecondArray)
							{
								ifNoChip.SetPosition(new Point(5000, 5000));
								ifNoChip.EnableFlag = false;
								ifNoChip.VisibleFlag = false;
							}
							IfElseRePosition(chip);
							chip.EndChip.SetPosition(new Point(chip.Location.X, chip.GetRect.Bottom + LINK_HEIGHT));
						}
					}
					// Loop, Count, Delay
					else if ((110 < chip.GetSubChipKind && 190 > chip.GetSubChipKind) || (chip.GetSubChipKind == 10))
					{
						if (true == chip.VisibleFlag)
						{
							foreach (BaseChip ifYesChip in chip.FirstArray)
							{
								ifYesChip.EnableFlag = true;
							}
							RePosition(chip.FirstArray);
							chip.EndChip.SetPosition(new Point(chip.Location.X, chip.EndChip.PreChip.GetRect.Bottom + LINK_HEIGHT));
						}
						else
						{
							foreach (BaseChip ifYesChip in chip.FirstArray)
							{
								ifYesChip.SetPosition(new Point(5000, 5000));
								ifYesChip.EnableFlag = false;
								ifYesChip.VisibleFlag = false;
							}
							RePosition(chip.FirstArray);
							chip.EndChip.SetPosition(new Point(chip.Location.X, chip.GetRect.Bottom + LINK_HEIGHT));
						}
					}
				}
				else
				{
					// A chained chip keeps its PreChip's X and sits LINK_HEIGHT below PreChip's
					// bottom. For example, PreChip at (100, 50) with GetRect.Bottom 90 puts this
					// chip at (100, 90 + LINK_HEIGHT).
					if ((190 > chip.GetSubChipKind) && (true == chip.EnableFlag))
					{
						chip.SetPosition(new Point(chip.PreChip.Location.X, chip.PreChip.GetRect.Bottom + LINK_HEIGHT));
					}

					// If
					if (140 == chip.GetSubChipKind)
					{
						// Visible
						if (true == chip.VisibleFlag)
						{
							// First Array
							foreach (BaseChip ifYesChip in chip.FirstArray)
							{
								ifYesChip.EnableFlag = true;
							}
							// Second Array
							foreach (BaseChip ifNoChip in chip.SecondArray)
							{
								ifNoChip.EnableFlag = true;
							}
							IfElseRePosition(chip);
							GetDepthOfIfElse(chip.FirstArray);

							chip.EndChip.SetPosition(new Point(chip.Location.X, chip.EndChip.PreChip.Location.Y + chip.EndChip.PreChip.GetRect.Height + LINK_HEIGHT));
							chip.NoEndChip.SetPosition(new Point(chip.Location.X, chip.NoEndChip.PreChip.Location.Y + chip.NoEndChip.PreChip.GetRect.Height + LINK_HEIGHT));

							if (chip.NoEndChip.Location.Y > chip.EndChip.Location.Y)
							{
								chip.EndChip.SetPosition(chip.NoEndChip.Location);
							}
						}
						// Invisible
						else
						{
							// First Array
							foreach (BaseChip ifYesChip in chip.FirstArray)
							{
								ifYesChip.SetPosition(new Point(5000, 5000));
								ifYesChip.EnableFlag = false;
								ifYesChip.VisibleFlag = false;
							}
							// Second Array
							foreach (BaseChip ifNoChip in chip.SecondArray)
							{
								ifNoChip.SetPosition(new Point(5000, 5000));
								ifNoChip.EnableFlag = false;
								ifNoChip.VisibleFlag = false;
							}
							IfElseRePosition(chip);
							chip.EndChip.SetPosition(new Point(chip.Location.X, chip.GetRect.Bottom + LINK_HEIGHT));
						}
					}
					// Loop, Count, Delay
					else if ((110 < chip.GetSubChipKind && 190 > chip.GetSubChipKind) || (chip.GetSubChipKind == 10))
					{
						if ((true == chip.VisibleFlag) || ((true == chip.VisibleFlag && true == chip.ParentChip.VisibleFlag)))
						{
							foreach (BaseChip ifYesChip in chip.FirstArray)
							{
								ifYesChip.EnableFlag = true;
							}
							RePosition(chip.FirstArray);
							chip.EndChip.SetPosition(new Point(chip.Location.X, chip.EndChip.PreChip.GetRect.Bottom + LINK_HEIGHT));
						}
						else if ((false == chip.VisibleFlag) || ((false == chip.VisibleFlag || false == chip.ParentChip.VisibleFlag)))
						{
							foreach (BaseChip ifYesChip in chip.FirstArray)
							{
								ifYesChip.SetPosition(new Point(5000, 5000));
								ifYesChip.EnableFlag = false;
								ifYesChip.VisibleFlag = false;
							}
							if (140 != chip.GetSubChipKind)
							{
								RePosition(chip.FirstArray);
							}
							else
							{
								IfElseRePosition(chip);
							}
							chip.EndChip.SetPosition(new Point(chip.Location.X, chip.GetRect.Bottom + LINK_HEIGHT));
						}
					}
				}
			}
		}
		/// <summary>
		/// Places the first chip of list at position and lays out the rest below it; an empty list
		/// is left alone. The first chip must have a PreChip, since its location is read. A
		/// kind-140 first chip gets both branches laid out, and EndChip goes under whichever branch
		/// end is lower. A loop-range first chip gets its body placed recursively, starting
		/// LINK_HEIGHT below it.
		/// </summary>
		private void RePositionArray(System.Collections.ArrayList list, Point position)
		{
			Point point = new Point(0, 0);

			if (0 < list.CountEx())
			{
				BaseChip chip = (BaseChip)list[0];
				point.X = chip.PreChip.Location.X + (position.X - chip.PreChip.Location.X);
				point.Y = chip.PreChip.Location.Y + (position.Y - chip.PreChip.Location.Y);
				chip.Location = point;
				if (140 == chip.GetSubChipKind)
				{
					int pos_y = chip.EndChip.PreChip.Location.Y + chip.EndChip.PreChip.GetRect.Height;

					IfElseRePositionEx(chip);
					if (0 < chip.FirstArray.CountEx())
					{
						pos_y = chip.EndChip.PreChip.Location.Y + chip.EndChip.PreChip.GetRect.Height;
					}
					if (0 < chip.SecondArray.CountEx())
					{
						pos_y = pos_y < chip.NoEndChip.PreChip.Location.Y ?
							chip.NoEndChip.PreChip.Location.Y + chip.NoEndChip.PreChip.GetRect.Height :
							pos_y;
					}
					chip.EndChip.Location = new Point(chip.Location.X, pos_y + LINK_HEIGHT);
				}
				else if ((110 < chip.GetSubChipKind && 190 > chip.GetSubChipKind) && 140 != chip.GetSubChipKind)
				{
					if (0 < chip.FirstArray.CountEx())
					{
						Point array_pos = new Point(chip.Location.X, chip.Location.Y + chip.GetRect.Height + LINK_HEIGHT);
						RePositionArray(chip.FirstArray, array_pos);
					}
					int end_pos_y = chip.EndChip.PreChip.Location.Y + chip.EndChip.PreChip.GetRect.Height;
					BaseChip end_chip = chip.EndChip.PreChip;
					chip.EndChip.Location = new Point(end_chip.Location.X, end_pos_y + LINK_HEIGHT);
				}

				// append on
				for (var i = 1; i < list.CountEx(); ++i)
				{
					BaseChip appended_chip = (BaseChip)list[i];

					if (120 > appended_chip.GetSubChipKind || 260 < appended_chip.GetSubChipKind)
					{
						appended_chip.Location = new Point(appended_chip.PreChip.Location.X, appended_chip.PreChip.Location.Y + appended_chip.PreChip.GetRect.Height + LINK_HEIGHT);
					}
				}
			}
		}

		/// <summary>
		/// The first branch starts LINK_HEIGHT under ifChip at the same X. The second starts at the
		/// same Y, shifted right by 92 * (nesting depth of the first branch + 1). For example, a
		/// first branch holding one kind-140 chip with no deeper nesting gives depth 2 and an
		/// offset of 184 px.
		/// </summary>
		private void IfElseRePositionEx(BaseChip ifChip)
		{
			int depth = GetDepthOfIfElse(ifChip.FirstArray) + 1;
			Point link = new Point(0, ifChip.GetRect.Bottom + LINK_HEIGHT);
			link.X = ifChip.Location.X;
			RePositionArray(ifChip.FirstArray, link);
			link.X = ifChip.Location.X + 92 * depth;
			RePositionArray(ifChip.SecondArray, link);
		}

		/// <summary>
		/// Recursive variant that uses SetPosition. depth is incremented before use, so the second
		/// branch moves 92 px further right for each level passed in. First-branch chips are
		/// stacked under their PreChip, except kind 210. A nested kind-140 chip is laid out
		/// recursively instead, with its EndChip and NoEndChip put under the last chip of its first
		/// branch.
		/// </summary>
		private void IfElseRePositionEx(BaseChip ifChip, int depth)
		{
			depth++;

			if(0 < ifChip.FirstArray.CountEx())
			foreach (BaseChip chip in ifChip.FirstArray)
			{
				if (140 == chip.GetSubChipKind)
				{
					IfElseRePositionEx(chip, GetDepthOfIfElse(chip.FirstArray));

					BaseChip last_chip = null;
					if (0 < chip.FirstArray.CountEx())
					{
						last_chip = (BaseChip)chip.FirstArray[chip.FirstArray.Count - 1];
					}
					if (null != last_chip)
					{
						chip.EndChip.SetPosition(new Point(chip.PreChip.Location.X, last_chip.GetRect.Bottom + LINK_HEIGHT));
						chip.NoEndChip.SetPosition(new Point(chip.PreChip.Location.X, last_chip.GetRect.Bottom + LINK_HEIGHT));
					}

				}
				else if (210 != chip.GetSubChipKind)
				{
					chip.SetPosition(new Point(chip.PreChip.Location.X, chip.PreChip.GetRect.Bottom + LINK_HEIGHT));
				}
			}

			// Only the first chip of the second branch gets the sideways shift; later ones follow
			// their PreChip, which carries the shift down the branch. For a nested kind-140 chip
			// here, the end chips are placed from the last chip of its second branch.
			if (0 < ifChip.SecondArray.CountEx())
			{
				bool chip_first = true;
				foreach (BaseChip chip in ifChip.SecondArray)
				{
					if (chip_first == true)
					{
						chip.SetPosition(new Point(chip.PreChip.Location.X + 92 * depth, chip.PreChip.GetRect.Bottom + LINK_HEIGHT));
						chip_first = false;

						if (140 == chip.GetSubChipKind)
						{
							IfElseRePositionEx(chip, GetDepthOfIfElse(chip.FirstArray));

							BaseChip last_chip = null;
							if (0 < chip.SecondArray.CountEx())
							{
								last_chip = (BaseChip)chip.SecondArray[chip.SecondArray.Count - 1];
							}
							if (null != last_chip)
							{
								chip.EndChip.SetPosition(new Point(chip.PreChip.Location.X, last_chip.GetRect.Bottom + LINK_HEIGHT));
								chip.NoEndChip.SetPosition(new Point(chip.PreChip.Location.X, last_chip.GetRect.Bottom + LINK_HEIGHT));
							}
						}
					}
					else if (210 != chip.GetSubChipKind)
					{
						chip.SetPosition(new Point(chip.PreChip.Location.X, chip.PreChip.GetRect.Bottom + LINK_HEIGHT));
					}
				}
			}

		}

		/// <summary>
		/// Returns the deepest kind-140 nesting found among the chips of the list, and 0 for an
		/// empty list. A kind-140 chip counts 1 plus the depths of both its branches added
		/// together; a loop-range chip adds its body's depth. For example, [A] where A's first
		/// branch holds B, and both are kind 140 with no deeper nesting: B gives 1, A gives 1 + 1 +
		/// 0 = 2.
		/// </summary>
		private int GetDepthOfIfElse(System.Collections.ArrayList ifYesArray)
		{
			int depth_max = 0;
			int depth_cur = 0;
		
			if (0 < ifYesArray.CountEx())
			{
				foreach (BaseChip chip in ifYesArray)
				{
					depth_cur = 0;
					if (140 == chip.GetSubChipKind)
					{
						depth_cur++;
						depth_cur += GetDepthOfIfElse(chip.FirstArray);
						depth_cur += GetDepthOfIfElse(chip.SecondArray);
					}
					else if ((110 < chip.GetSubChipKind && 190 > chip.GetSubChipKind) || (chip.GetSubChipKind == 10))
					{
						depth_cur += GetDepthOfIfElse(chip.FirstArray);
					}

					depth_max = depth_cur > depth_max ? depth_cur : depth_max;
				}
			}
			return depth_max;
		}

		#endregion
	}
}
