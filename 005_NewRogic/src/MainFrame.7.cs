/*
 * Handles the chip editor's keyboard and mouse input: deleting chips, copying them into a floating
 * selection that follows the cursor, dropping that selection into the user area or the trash, and
 * undo/redo. It also covers form startup, closing, language setup and loading project files.
 * mCopyArray holds chips marked for an action, and mSelectedChipArray holds the floating chips
 * while mSelectchipFlag is set. mLinkedChipArray and mUnLinkedChipArray hold placed chips, and
 * RePosition re-lays them out after each change. Most edits push an undo snapshot and, when the
 * source editor is read-only, start a background thread that regenerates the C code. Project files
 * become space-separated tokens in str_list, which Parsing_Alingment turns back into chips.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Management;
using Microsoft.Win32;
using Garvoro.ClientArea.Comment;
using Garvoro.ClientArea.BaseChip;
using RogicHelper;
using System.Collections.Generic;

namespace NewRogic
{
    public partial class MainFrame : Form
    {
        /// <summary>
        /// Removes the selected chips from the two placed lists, or, while a floating selection
        /// exists, only discards that selection. For the linked list it finds the span from the
        /// first to the last selected index, relinks around it and removes the whole span in one
        /// RemoveRange. For example, selections at 3, 4 and 5 give mDragRange {3,5} and remove
        /// three chips. Unselected chips inside the span are removed too, because only the two ends
        /// are recorded.
        /// </summary>
        private void Delete_SelectedChips()
        {
            BaseChip currentChip;
            bool flag = false;
            bool flag2 = false;

            // A floating selection takes priority: it is dropped without touching any placed chip,
            // and flag stays false, so nothing below is redrawn or re-armed.
            if (mSelectchipFlag)
            {
                mSelectedChipArray.Clear();
                this.mSelectchipFlag = false;
                this.Cursor = Cursors.Default;
                this.mImageInitailizeFlag = false;
                this.Invalidate();
            }
            else
            {
                // The scan starts at index 1, so the chip at index 0 is never removed here.
                // Because of that start, mDragRange[0] == 0 can safely mean "no start found yet".
                // The first hit sets the start and each later hit overwrites the end, leaving the
                // last selected index.
                for (int i = 1; i < mLinkedChipArray.Count; i++)
                {
                    currentChip = (BaseChip)mLinkedChipArray[i];
                    if (currentChip.SelectFlag == true)
                    {
                        if (this.mDragRange[0] == 0)
                        {
                            this.mDragRange[0] = i;
                        }
                        else
                        {
                            this.mDragRange[1] = i;
                        }
                    }
                }

                // No selection leaves both ends at 0 and skips the removal. A single selection at
                // i leaves {i,0}, which differs, so it is handled by copying the start into the
                // end below.
                if (this.mDragRange[0] != this.mDragRange[1])
                {
                    BaseChip tmpChip = new BaseChip();

                    if (this.mDragRange[0] > this.mDragRange[1])
                    {
                        this.mDragRange[1] = this.mDragRange[0];
                    }

                    // The chip after the span takes over the span's predecessor as its PreChip, so
                    // the chain skips the removed chips. When the span reaches the end of the
                    // list, the assignment lands on the last chip itself, which is then removed.
                    currentChip = (BaseChip)mLinkedChipArray[this.mDragRange[0]];
                    tmpChip = currentChip.PreChip;

                    if ((mLinkedChipArray.Count - 1) == this.mDragRange[1])
                    {
                        currentChip = (BaseChip)mLinkedChipArray[this.mDragRange[1]];
                    }
                    else
                    {
                        currentChip = (BaseChip)mLinkedChipArray[this.mDragRange[1] + 1];
                    }

                    currentChip.PreChip = tmpChip;
                    mLinkedChipArray.RemoveRange(this.mDragRange[0], (this.mDragRange[1] - this.mDragRange[0]) + 1);
                }

                if (mUnLinkedChipArray.Count > 0)
                {
                    for (int i = 0; i < mUnLinkedChipArray.Count; i++)
                    {
                        currentChip = (BaseChip)mUnLinkedChipArray[i];
                        if (currentChip.SelectFlag == true)
                        {
                            // In the unlinked list index 0 is a valid position, so flag2, not the
                            // value 0, records that a start index has been taken.
                            if (this.mDragRange[0] == 0 && flag2 == false)
                            {
                                this.mDragRange[0] = i;
                                flag2 = true;
                            }
                            else
                            {
                                this.mDragRange[1] = i;
                            }
                        }
                    }

                    if (flag2 == true)
                    {
                        if (this.mDragRange[0] > this.mDragRange[1])
                        {
                            this.mDragRange[1] = this.mDragRange[0];
                        }
                        mUnLinkedChipArray.RemoveRange(this.mDragRange[0], (this.mDragRange[1] - this.mDragRange[0]) + 1);
                    }
                }
                // Both lists are re-laid out even when only one of them changed, because positions
                // depend on list order.
                flag = true;
                RePosition(mLinkedChipArray);
                RePosition(mUnLinkedChipArray);
            }

            if (flag == true)
            {
                if (this.mSelectedChipArray.Count > 0)
                {
                    this.mSelectchipFlag = true;
                }
                // The drag range is zeroed so the next scan can again treat 0 as "unset".
                this.mDragRange[0] = 0;
                this.mDragRange[1] = 0;
                ReDraw();
            }
        }

        /// <summary>
        /// Handles editor keys after the base form has had its chance; anything the base class
        /// already handled returns true at once. The method handles Delete, Ctrl+C, Escape, Ctrl+S,
        /// Ctrl+Z and Ctrl+Y. It returns true only where a branch does so explicitly, and otherwise
        /// falls through to false.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (base.ProcessCmdKey(ref msg, keyData))
            {
                return true;
            }
            else
            {
                BaseChip currentChip;
                BaseChip baseChip;
                bool flag = false;

                if (keyData == Keys.Delete)
                {
                    bool isDeleted = false;

                    // Delete while chips are floating discards them instead of deleting placed
                    // chips, and records an undo snapshot.
                    if (mSelectchipFlag == true)
                    {
                        this.mSelectedChipArray.Clear();
                        this.mSelectchipFlag = false;
                        this.Cursor = Cursors.Default;
                        mImageInitailizeFlag = false;
                        this.Invalidate();
                        this.mSnapShot.PushUnDo();
                        return true;
                    }

                    BaseChip showDialogChip = null;
                    BaseChip linkedChip = null;

                    // Delete works only on chips first marked in mCopyArray; with none marked the
                    // key is left unhandled.
                    if(RogicHelper.ArrayListHelper.CountEx(this.mCopyArray)<1)
                    {
                        // Copy된 Chip이 없으면 지우지 않습니다
                        return false;
                    }

                    if(RogicHelper.ArrayListHelper.CountEx(this.mCopyArray)>0)
                        for (int i=0;i<RogicHelper.ArrayListHelper.CountEx(this.mCopyArray);i++)
                        {
                            // Chips in mCopyArray whose SelectFlag is off are taken out of the
                            // list, so the deletion passes below see only chips that are still
                            // selected.
                            showDialogChip = (BaseChip)this.mCopyArray[i];

                            // Selected 되지 않는 항목은 지우지 않아야 함.
                            if (showDialogChip.SelectFlag == true)
                            {
                                if (showDialogChip.GetSubChipKind < 190)
                                {
                                    this.mSelectedChipArray.Add(showDialogChip);
                                    if (showDialogChip.EndChip != null)
                                    {
                                        this.mSelectedChipArray.Add(showDialogChip.EndChip);
                                    }
                                    mSelectedChipArray.Clear();
                                }
                            }
                            else
                            {
                                mCopyArray.RemoveAt(i);
                            }
                        }


                    if(RogicHelper.ArrayListHelper.CountEx(this.mCopyArray)>0)
                    {
                        showDialogChip = (BaseChip)this.mCopyArray[0];

                        if(showDialogChip.ParentChip!=null && showDialogChip.ParentChip.GetSubChipKind!=LINK_HEIGHT)
                        {
                            for(;showDialogChip.ParentChip!=null && showDialogChip.ParentChip.GetSubChipKind!=LINK_HEIGHT;)
                            {
                                showDialogChip = showDialogChip.ParentChip;
                            }

                        }
                            
                    }


                    // Deletes selected chips nested inside a function block. A chip whose direct
                    // parent has kind LINK_HEIGHT is removed through that parent's FirstArray. A
                    // chip that only records a BelongFunction name has its owning block looked up
                    // through FindFunctionOfChip. In both cases the user function lists and the
                    // copies of the function inside the linked and unlinked lists are refreshed
                    // from the changed block, and mCopyArray is emptied.
                    for (int i = 0; i < RogicHelper.ArrayListHelper.CountEx(this.mCopyArray); i++)
                    {
                        showDialogChip = (BaseChip)this.mCopyArray[i];

                        if (showDialogChip.ParentChip != null && showDialogChip.ParentChip.GetSubChipKind == LINK_HEIGHT && showDialogChip.GetSubChipKind<190)
                        {
                            linkedChip = showDialogChip.ParentChip;

                            isDeleted = RogicHelper.RogicAPI.DeleteChip(linkedChip.FirstArray);

                            if (isDeleted == true)
                            {
                                RogicHelper.RogicAPI.UpdateUserFunction(mUserFunctionArray, linkedChip);
                                RogicHelper.RogicAPI.UpdateUserFunctionOfLink(mLinkedChipArray, linkedChip);
                                RogicHelper.RogicAPI.UpdateUserFunctionOfLink(mUnLinkedChipArray, linkedChip);

                                mCopyArray.Clear();
                                RePosition(mLinkedChipArray);
                                RePosition(mUnLinkedChipArray);
                                ReDraw();
                            }
                        }
                        else if (showDialogChip.BelongFunction.Length > 0)
                        {
                            linkedChip = FindFunctionOfChip(showDialogChip);
                            isDeleted = RogicHelper.RogicAPI.DeleteChip(linkedChip.FirstArray);
                            RogicHelper.RogicAPI.UpdateUserFunction(mUserFunctionArray, linkedChip);
                            RogicHelper.RogicAPI.UpdateUserFunctionOfLink(mLinkedChipArray, linkedChip);
                            RogicHelper.RogicAPI.UpdateUserFunctionOfLink(mUnLinkedChipArray, linkedChip);

                            mCopyArray.Clear();
                            RePosition(mLinkedChipArray);
                            RePosition(mUnLinkedChipArray);
                            ReDraw();
                        }
                    }



                    // Next tries the top-level linked list; if anything there was deleted, the
                    // method finishes here after relayout, an undo snapshot and C regeneration.
                    isDeleted = RogicHelper.RogicAPI.DeleteChip(mLinkedChipArray);

                    if (isDeleted == true)
                    {
                        mCopyArray.Clear();
                        RePosition(mLinkedChipArray);
                        ReDraw();
                        mSnapShot.PushUnDo();
                        if (RogicEditor.mSrcEditor.ReadOnly == true)
                        {
                            // Regenerates the C source on a new background thread, stored in the
                            // shared static CLanguage.mCreateProc. Being a background thread, it
                            // does not keep the process alive on exit. The same block recurs after
                            // every edit that changes the program.
                            CLanguage.mCreateProc = new Thread(new ThreadStart(mCLanguage.CreateCLanguage));
                            CLanguage.mCreateProc.IsBackground = true;
                            CLanguage.mCreateProc.Start();
                        }

                        return true;
                    }

                    // Otherwise tries the unlinked list; a full repaint with isDrawBgImg off is
                    // requested because no move background is needed after a delete.
                    isDeleted = RogicHelper.RogicAPI.DeleteChip(mUnLinkedChipArray);

                    if (isDeleted == true)
                    {
                        this.RePosition(mUnLinkedChipArray);
                        mCopyArray.Clear();
                        this.isDrawBgImg = false;
                        this.mImageInitailizeFlag = false;
                        this.Invalidate();
                    }

                    if (RogicEditor.mSrcEditor.ReadOnly == true)
                    {
                        CLanguage.mCreateProc = new Thread(new ThreadStart(mCLanguage.CreateCLanguage));
                        CLanguage.mCreateProc.IsBackground = true;
                        CLanguage.mCreateProc.Start();
                    }
                    // This path records an undo snapshot whether or not anything was deleted, and
                    // then falls through, so the key is reported as not handled.
                    mSnapShot.PushUnDo();
                }
                else if (keyData == (Keys.C | Keys.Control))
                {
                    // Copying is refused while chips are already floating; only one floating
                    // selection can exist at a time.
                    if (this.mSelectchipFlag == true)
                    {
                        MessageBox.Show(mResource.GetString("STR_MAIN_CANCEL"),
                                        mResource.GetString("STR_INFORMATION"),
                                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }

                    foreach (BaseChip selectedChip in this.mCopyArray)
                    {
                        // Only marked chips with a nonzero kind below 190 are copied. Each copy is
                        // a Clone that takes over the source's rectangle so it is drawn where the
                        // original sits.
                        if (selectedChip.GetSubChipKind < 190 && selectedChip.GetSubChipKind != 0)
                        {
                            currentChip = (BaseChip)selectedChip.Clone();
                            currentChip.GetRect = selectedChip.GetRect;

                            // The copy is detached from any function: its BelongFunction text is
                            // emptied, and for kinds strictly between 110 and 190
                            // DeleteFunctionName is also applied to it.
                            if (currentChip.BelongFunction.Length > 0)
                            {
                                currentChip.BelongFunction.Remove(0, currentChip.BelongFunction.Length);

                                if (110 < currentChip.GetSubChipKind && currentChip.GetSubChipKind < 190)
                                {
                                    this.DeleteFunctionName(currentChip);
                                }
                            }

                            mSelectedChipArray.Add(currentChip);

                            // Chips with kinds strictly between 110 and 190, and LINK_HEIGHT
                            // chips, also bring their EndChip. The originals, their end chips and
                            // their nested chips are unmarked so the source stays unselected.
                            if ((selectedChip.GetSubChipKind > 110 && selectedChip.GetSubChipKind < 190) ||
                                selectedChip.GetSubChipKind == LINK_HEIGHT)
                            {
                                mSelectedChipArray.Add(currentChip.EndChip);
                                selectedChip.EndChip.SelectFlag = false;
                                RogicHelper.BaseChipHelper.SetSelectedFlag(selectedChip, false);
                            }
                            selectedChip.SelectFlag = false;
                        }
                    }

                    this.mCopyArray.Clear();
                    // The copies are sorted before drawing and their own SelectFlag is cleared, so
                    // they start as a plain floating group.
                    RogicHelper.RogicAPI.SortChipArray(ref mSelectedChipArray);

                    foreach (BaseChip selectedChip in this.mSelectedChipArray)
                    {
                        selectedChip.SelectFlag = false;
                    }

                    flag = true;

                    if (mSelectedChipArray.Count > 0)
                    {
                        // The copied chips are rendered once into selectedChipBufferImg at client
                        // size; that image is what follows the cursor while moving.
                        RogicHelper.RogicAPI.DrawSelectedChipToBuffer(ref mGraphic, new RogicHelper.RogicAPI.delegateComplicateMoveDraw(ComplicateMoveDraw), ref this.selectedChipBufferImg,
                            this.ClientRectangle.Width, this.ClientRectangle.Height, mSelectedChipArray);
                    }
                }

                // Only the copy branch sets flag. It arms the floating selection when there is
                // something to carry and snapshots the background that the moving image is drawn
                // over.
                if (flag == true)
                {
                    if (this.mSelectedChipArray.Count > 0)
                    {
                        this.mSelectchipFlag = true;
                    }
                    this.mDragRange[0] = 0;
                    this.mDragRange[1] = 0;
                    DrawMoveBgImage();
                    this.isDrawBgImg = true;
                    this.ReDraw();
                }
                else if (keyData == Keys.Escape && this.mSelectchipFlag == true && this.mSelectedChipArray.Count > 0)
                {
                    baseChip = (BaseChip)this.mSelectedChipArray[0];
                    this.mSelectedChipArray.Clear();
                    this.Cursor = Cursors.Default;
                    this.mSelectchipFlag = false;
                    this.mImageInitailizeFlag = false;
                    this.Invalidate();
                }

                // Short-cut keys

                if (keyData == (Keys.S | Keys.Control))
                {
                    this.Menu_File_Save(true);
                    return true;
                }
                // Undo and redo run only when nothing is floating; with a floating selection,
                // Ctrl+Z and Ctrl+Y fall through and return false.
                if (keyData == (Keys.Z | Keys.Control))
                {
                    // Undo operation shortcut

                    if (this.mSelectchipFlag == false)
                    {
                        this.mSnapShot.PopUnDo();
                        if (RogicEditor.mSrcEditor.ReadOnly == true)
                        {
                            CLanguage.mCreateProc = new Thread(new ThreadStart(mCLanguage.CreateCLanguage));
                            CLanguage.mCreateProc.IsBackground = true;
                            CLanguage.mCreateProc.Start();
                        }
                        return true;
                    }

                }

                if (keyData == (Keys.Y | Keys.Control))
                {
                    // Redo operation shortcut
                    if (this.mSelectchipFlag == false)
                    {
                        this.mSnapShot.PopReDo();
                        if (RogicEditor.mSrcEditor.ReadOnly == true)
                        {
                            CLanguage.mCreateProc = new Thread(new ThreadStart(mCLanguage.CreateCLanguage));
                            CLanguage.mCreateProc.IsBackground = true;
                            CLanguage.mCreateProc.Start();
                        }
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Sets SelectFlag to the given value on every chip in the list, using
        /// ArrayListHelper.CountEx for the count.
        /// </summary>
        private void SetChipSelectedFlag(ArrayList array, bool flag)
        {
            int cnt = RogicHelper.ArrayListHelper.CountEx(array);
            BaseChip currentChip = null;

            for (int i = 0; i < cnt; i++)
            {
                currentChip = (BaseChip)array[i];
                currentChip.SelectFlag = flag;
            }

            currentChip = null;
        }

        /// <summary>
        /// Climbs ParentChip links from the given chip and returns the first ancestor whose kind is
        /// LINK_HEIGHT. The starting chip itself is never tested, only its ancestors. Delete uses
        /// this to find the function block that owns a nested chip.
        /// </summary>
        private BaseChip FindFunctionOfChip(BaseChip chip)
        {
            while (chip != null)
            {
                chip = chip.ParentChip;

                if (chip.GetSubChipKind == LINK_HEIGHT)
                {
                    return chip;
                }
            }

            return null;
        }

        /// <summary>
        /// Ends any drag, clears the rubber-band rectangle and forces a full repaint with the
        /// cached image rebuilt.
        /// </summary>
        private void MainFrame_MouseUp(object sender, MouseEventArgs e)
        {
            this.mDragFlag = false;
            this.mDragRect = Rectangle.Empty;
            mImageInitailizeFlag = false;
            this.Invalidate();
        }

        /// <summary>
        /// Left-button press dispatch. The choice depends on the screen region hit and on whether
        /// chips are floating. It covers four cases: picking new chips from the palette, acting on
        /// a placed chip, dropping floating chips into the trash, and placing them in the user
        /// area. Every press first zeroes the wheel offsets, records the press point and starts a
        /// drag.
        /// </summary>
        private void MainFrame_MouseDown(object sender, MouseEventArgs e)
        {
            DialogResult dlgResult;
            BaseChip baseChip;
            BaseChip showDialogChip;
            int i;
            int selectedIndex;

            mWheelPosX = 0;
            mWheelPosY = 0;
            mDownPt = e.Location;
            mDragFlag = true;
            if (e.Button == MouseButtons.Left)
            {
                // A press on the palette with nothing floating creates new chips at the point.
                // These chips are rendered into the floating buffer unless a user function was
                // just deleted or modified; in that case the two flags are only reset. It returns
                // early, keeping isDrawBgImg set for the move that follows.
                if (mBaseChipRect.Contains(mDownPt) && (mSelectchipFlag == false))
                {
                    RogicHelper.RogicAPI.ClearSelection(this.mCopyArray);
                    CreateNewChips(mDownPt);
                    DrawMoveBgImage();
                    if ((isUserFuncDeleted == false) && (isUserFuncModify == false))
                    {
                        if (this.mSelectedChipArray.Count > 0)
                        {
                            RogicHelper.RogicAPI.DrawSelectedChipToBuffer(ref mGraphic, new RogicHelper.RogicAPI.delegateComplicateMoveDraw(ComplicateMoveDraw), ref this.selectedChipBufferImg,
                                this.ClientRectangle.Width, this.ClientRectangle.Height, mSelectedChipArray);
                        }
                    }
                    else
                    {
                        isUserFuncDeleted = false;
                        isUserFuncModify = false;
                    }
                    this.isDrawBgImg = true;
                    return;
                }
                else if (!mBaseChipRect.Contains(mDownPt) && (mSelectchipFlag == false))
                {
                    // mChip is the chip under the cursor; with none, the start chip is used.
                    // Disabled chips and kinds above 180 only clear the marks.
                    if (mChip == null)
                    {
                        mChip = mStartChip;
                    }
                    else if (!mChip.EnableFlag || mChip.GetSubChipKind > 180)
                    {
                        RogicHelper.RogicAPI.ClearSelection(this.mCopyArray);
                        return;
                    }

                    RogicHelper.RogicAPI.ClearSelection(this.mCopyArray);

                    if (this.mDlgFlag == true)
                    {
                        // Dialog mode edits a clone of the chip through that clone's own dialog.
                        // Only an OK result triggers C regeneration and an undo snapshot. The
                        // layout is refreshed either way.
                        ChipsDialogue.BaseForm.CopyChip = (BaseChip)mChip.Clone();
                        dlgResult = ((Form)ChipsDialogue.BaseForm.CopyChip.GetDialog).ShowDialog();
                        if (dlgResult == DialogResult.OK)
                        {
                            if (RogicEditor.mSrcEditor.ReadOnly == true)
                            {
                                CLanguage.mCreateProc = new Thread(new ThreadStart(mCLanguage.CreateCLanguage));
                                CLanguage.mCreateProc.IsBackground = true;
                                CLanguage.mCreateProc.Start();
                            }
                            mSnapShot.PushUnDo();
                        }

                        this.mDragFlag = false;
                        this.BringToFront();

                        RePosition(mLinkedChipArray);
                        RePosition(mUnLinkedChipArray);
                    }
                    else if (mVisibleFlag == true)  //when you are a visible
                    {
                        // Visibility mode toggles the chip's VisibleFlag and copies the new value
                        // to the chips directly in its FirstArray and SecondArray. Chips nested
                        // deeper are not changed here.
                        if (mChip.VisibleFlag)
                        {
                            mChip.VisibleFlag = false;
                        }
                        else
                        {
                            mChip.VisibleFlag = true;
                        }

                        if (mChip.FirstArray != null)
                        {
                            for (i = 0; i < mChip.FirstArray.Count; i++)
                            {
                                showDialogChip = (BaseChip)(mChip.FirstArray[i]);
                                showDialogChip.VisibleFlag = mChip.VisibleFlag;
                            }
                        }

                        if (mChip.SecondArray != null)
                        {
                            for (i = 0; i < mChip.SecondArray.Count; i++)
                            {
                                showDialogChip = (BaseChip)(mChip.SecondArray[i]);
                                showDialogChip.VisibleFlag = mChip.VisibleFlag;
                            }
                        }

                        RePosition(mLinkedChipArray);
                        RePosition(mUnLinkedChipArray);
                    }
                    else
                    {
                        // Otherwise the press selects chips to move. An index of 0 from
                        // SelectChipFind, or an empty mSelectedChipArray, means nothing was
                        // picked, and the method returns without entering move mode.
                        selectedIndex = this.SelectChipFind(mDownPt);

                        if (selectedIndex == 0)
                        {
                            return;
                        }

                        if (this.mSelectedChipArray.Count == 0)
                        {
                            return;
                        }

                        mSelectchipFlag = true;

                        DrawMoveBgImage();

                        RogicHelper.RogicAPI.DrawSelectedChipToBuffer(ref mGraphic, new RogicHelper.RogicAPI.delegateComplicateMoveDraw(ComplicateMoveDraw), ref this.selectedChipBufferImg,
                            this.ClientRectangle.Width, this.ClientRectangle.Height, mSelectedChipArray);
                        this.isDrawBgImg = true;
                    }

                    DrawMoveBgImage();
                    this.isDrawBgImg = true;
                }
                else if (mTrashRect.Contains(mDownPt) && (mSelectchipFlag == true))
                {
                    // Dropping floating chips on the trash asks for confirmation and discards them
                    // on OK. The undo snapshot is pushed whatever the answer.
                    dlgResult = MessageBox.Show(mResource.GetString("STR_MAIN_DELETE_CHIP"),
                                                mResource.GetString("STR_DELETE_CHIP"),
                                                MessageBoxButtons.OKCancel,
                                                MessageBoxIcon.Question);
                    if (dlgResult == DialogResult.OK)
                    {
                        this.mSelectedChipArray.Clear();
                        this.Cursor = Cursors.Default;
                        this.mSelectchipFlag = false;
                    }
                    mSnapShot.PushUnDo();
                    mDragFlag = false;
                }
                else if (mUserRect.Contains(mDownPt) && (mSelectchipFlag == true))
                {
                    // Before placing, the cached move image is released unless the first floating
                    // chip has kind LINK_HEIGHT. In that case the image is kept.
                    if (selectedChipBufferImg != null)
                    {
                        baseChip = (BaseChip)(mSelectedChipArray[0]);

                        if (baseChip.GetSubChipKind != LINK_HEIGHT)
                        {
                            selectedChipBufferImg.Dispose();
                            selectedChipBufferImg = null;
                        }
                        baseChip = null;
                    }
                    DrawSelectedChip();
                    if ((mChip == null) || mChip.EnableFlag == true)
                    {
                        // Inserts the floating chips at the press point. The floating state is
                        // ended and the document marked unsaved only when mExceptionFlag is not
                        // set; the flag is then cleared for the next press.
                        ChipInsert(mDownPt);
                        mSnapShot.PushUnDo();
                        if (mExceptionFlag == false)
                        {
                            mSelectchipFlag = false;
                            mSaveFlag = false;
                        }
                        mExceptionFlag = false;

                        DrawMoveBgImage();
                    }
                    else if (mChip.EnableFlag == false)
                    {
                        return;
                    }
                }
                // Common exit for the non-palette cases: the move background is turned off and the
                // whole view is rebuilt.
                this.isDrawBgImg = false;
                mImageInitailizeFlag = false;
                this.Invalidate();
            }
        }

        private void MainFrame_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closes the open download port first. Then, if there are unsaved changes, it offers a
            // save. mSaveFlag is set before the prompt, so the question is asked only once.
            if (Menu_Downloads.mPort.IsOpen == true)
            {
                Menu_Downloads.mPort.Close();
            }
            if (mSaveFlag == false)
            {
                this.mSaveFlag = true;
                DialogResult dlgResult = MessageBox.Show(mResource.GetString("STR_CONTROL_SAVE"), mResource.GetString("STR_SAVE"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dlgResult == DialogResult.Yes)
                {
                    this.Menu_File_Save(true);
                }
            }
            if (mGraphic != null)
            {
                mGraphic.Dispose();
            }
        }

        /// <summary>
        /// Empty so that no background erase happens before painting.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            // A layout caused by wheel scrolling only redraws and consumes mWheelFlag. Any other
            // layout recomputes the user drop area from mRect using fixed margins. For example,
            // mRect 1024×768 gives a rectangle at (232,65) sized 771×683.
            if (mWheelFlag == true)
            {
                ReDraw();
                mWheelFlag = false;
            }
            else
            {
                mImageInitailizeFlag = false;
                mUserRect = new Rectangle(232, 65, mRect.Width - 253, mRect.Height - 85);

                this.Invalidate();
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // Offers to reopen the last session from the "recent" file in the program folder, but
            // only when that file has more than five lines. The counting loop stops once the sixth
            // line is read, so long files are not scanned fully before asking.
            if (mRecentFlag == true && File.Exists(mPath + @"\recent"))
            {
                StreamReader sr;
                string line;
                string val = null;
                bool bcnt = true;
                int cnt = 0;
                DialogResult dlgResult;

                sr = new StreamReader(mPath + @"\recent");

                while (!sr.EndOfStream && bcnt != false)
                {
                    line = sr.ReadLine();
                    cnt++;

                    if (cnt > 5)
                    {
                        bcnt = false;
                    }
                }
                sr.Close();

                if (cnt <= 5)
                {
                    return;
                }

                dlgResult = MessageBox.Show(mResource.GetString("STR_RECENT"), mResource.GetString("STR_INFORMATION"), MessageBoxButtons.YesNo, MessageBoxIcon.Information);

                if (dlgResult == DialogResult.Yes)
                {
                    char[] seperator = { ' ' };
                    char tmp;
                    sr = new StreamReader(mPath + @"\recent");
                    try
                    {
                    while (!sr.EndOfStream)
                    {
                        line = sr.ReadLine();

                        // Each space-separated token is added with its parentheses stripped;
                        // "(12)" becomes "12". Empty tokens from repeated spaces are skipped, and
                        // a token made only of parentheses adds null.
                        foreach (string s in line.Split(seperator))
                        {
                            if (s != "")
                            {
                                val = null;
                                foreach (char c in s)
                                {
                                    tmp = c;
                                    if (tmp == '(' || tmp == ')')
                                    {
                                        continue;
                                    }
                                    val = val + tmp;
                                }
                                str_list.Add(val);
                            }
                        }
                    }

                    // List_Tail and current_list must be set before Parsing_Alingment, which
                    // builds chips from str_list into the linked list.
                    List_Tail = str_list.Count;
                    mLinkedChipArray.Clear();
                    current_list = mLinkedChipArray;
                    this.Parsing_Alingment();
                    this.RePosition(mLinkedChipArray);
                    this.RePosition(mUnLinkedChipArray);

                    CLanguage.mCreateProc = new Thread(new ThreadStart(mCLanguage.CreateCLanguage));
                    CLanguage.mCreateProc.IsBackground = true;
                    CLanguage.mCreateProc.Start();
                    this.mImageInitailizeFlag = false;
                    this.Invalidate();
                    }
                    finally
                    {
                        sr.Close();
                    }
                    this.mSnapShot.PushUnDo();
                }
            }
        }

        private void MainFrame_Load(object sender, EventArgs e)
        {
            Size size;

            size = new Size();

            // Caps the window at the primary screen's full width and its working-area height, so a
            // maximized window does not cover the taskbar vertically.
            size.Width = Screen.PrimaryScreen.Bounds.Width;
            size.Height = Screen.PrimaryScreen.WorkingArea.Height;

            this.MaximumSize = size;
        }

        private void ProcessPath()
        {
            string process_path = string.Empty;
            string module_name = string.Empty;

            process_path = Process.GetCurrentProcess().MainModule.FileName;
            module_name = Process.GetCurrentProcess().MainModule.ModuleName;

            // mPath becomes the executable's folder, keeping the trailing separator. For example,
            // "C:\Tools\app.exe" minus "app.exe" gives "C:\Tools\".
            mPath = process_path.Remove(process_path.Length - module_name.Length,
                                        module_name.Length);
        }

        private void InitLanguage()
        {
            // A culture whose LCID string equals KOR selects the Korean resources ahead of any
            // registry setting.
            if(Thread.CurrentThread.CurrentCulture.LCID.ToString() == KOR)
                mKORFalg = true;

            string reg_path = string.Empty;

            RegistryKey Reg = Registry.CurrentUser;

            try
            {
                reg_path = @"Software\Galbetro\Rogic";
                Reg = Reg.OpenSubKey(reg_path, RegistryKeyPermissionCheck.Default);
                // Reads the "Language" value under the current user's key and picks image folders
                // and string resources to match. Unknown values use English.
                mStrLanguage = (string)Reg.GetValue("Language", "");
                if( mKORFalg == true)
                {
                    mBaseImgPath = @"/BaseImg/KOR";
                    mChipImgPath = @"/ChipImg/KOR";
                    mResource = new ResourceManager("NewRogic.KOR", typeof(KOR).Assembly);
                }
                else if (mStrLanguage == RUS)
                {
                    mBaseImgPath = @"/BaseImg/RUS";
                    mChipImgPath = @"/ChipImg/RUS";
                    mResource = new ResourceManager("NewRogic.RUS", typeof(RUS).Assembly);
                }
                else if (mStrLanguage == CN)
                {
                    mBaseImgPath = @"/BaseImg/CN";
                    mChipImgPath = @"/ChipImg/CN";
                    mResource = new ResourceManager("NewRogic.CN", typeof(ResourceStrings).Assembly);
                }
                else if (mStrLanguage == ENG)
                {
                    mBaseImgPath = @"/BaseImg/ENG";
                    mChipImgPath = @"/ChipImg/ENG";
                    mResource = new ResourceManager("NewRogic.ENG", typeof(ENG).Assembly);
                }
                else
                {
                    mBaseImgPath = @"/BaseImg/ENG";
                    mChipImgPath = @"/ChipImg/ENG";
                    mResource = new ResourceManager("NewRogic.ENG", typeof(ENG).Assembly);
                }
            }
            catch (NullReferenceException e)
            {
                e.ToString();
                mBaseImgPath = @"/BaseImg/ENG";
                mChipImgPath = @"/ChipImg/ENG";
                mResource = new ResourceManager("NewRogic.ENG", typeof(ENG).Assembly);
            }
        }

        /// <summary>
        /// Trims ButtonFunction.GetbasechipArray to its first entry. With one entry or none,
        /// breakPoint is 0 or less and nothing is removed; with four, three are removed starting at
        /// index 1.
        /// </summary>
        public void InitFuncButtonImgInfo()
        {
            int breakPoint = ButtonFunction.GetbasechipArray.Count - 1;

            if (breakPoint > 0)
            {
                ButtonFunction.GetbasechipArray.RemoveRange(1, breakPoint);
            }
        }

        public string FileName
        {
            set
            {
                filename = value;
            }
        }

        /// <summary>
        /// Loads a project chosen in an open-file dialog. All document state is reset: placed
        /// chips, variables, comments, user functions, function buttons and parser state. The file
        /// is tokenized into str_list, rebuilt through Parsing_Alingment, re-laid out and recorded
        /// as the first undo state. C regeneration starts, and the source tab is named after the
        /// file.
        /// </summary>
        public void Menu_File_Open()
        {
            StreamReader coordinate_fileSR;
            char[] seperator = { ' ' };
            string values = null;
            string line;
            System.Windows.Forms.OpenFileDialog fileDLG;
            int cnt;
            Comment commentClass;
            char tmp;
            int ExtSize, LastIndex;
            string FileTitle, SrcFileName;

            fileDLG = new System.Windows.Forms.OpenFileDialog();
            fileDLG.Filter = "Rogic Files (*.rpj) |*.rpj|All Files (*.*) |*.*";

            if (fileDLG.ShowDialog() == DialogResult.OK)
            {
                this.filename = fileDLG.FileName;
                this.Text = string.Format("{0} {1} - {2}", PRODUCT_NAME, PRODUCT_VERSION, filename);
                coordinate_fileSR = new StreamReader(fileDLG.FileName);
                try
                {

                mLinkedChipArray.Clear();
                mUnLinkedChipArray.Clear();
                mVarArray.Clear();
                mCommentIndex = 0;

                // Each comment object is disposed before the list is cleared, so its resources are
                // released as well as the references.
                for (cnt = 0; cnt < mCommentArray.Count; cnt++)
                {
                    commentClass = (Comment)mCommentArray[cnt];
                    commentClass.Dispose();
                }
                mCommentArray.Clear();
                foreach (ArrayList array in mUserFunctionArray)
                {
                    array.Clear();
                }
                // Resets the function counter and trims the function buttons to their first entry,
                // and func_count -1 restarts parser numbering. The new file then defines its
                // functions from scratch.
                mFunctionCnt[0] = 1;
                ButtonFunction.GetbasechipArray.RemoveRange(1, ButtonFunction.GetbasechipArray.Count - 1);
                current_list.Clear();
                list_kind.Clear();
                str_list.Clear();
                func_count = -1;

                while (!coordinate_fileSR.EndOfStream)
                {
                    line = coordinate_fileSR.ReadLine();

                    foreach (string s in line.Split(seperator))
                    {
                        if (s != "")
                        {
                            values = null;
                            foreach (char c in s)
                            {
                                tmp = c;
                                if (tmp == '(' || tmp == ')')
                                {
                                    continue;
                                }
                                values = values + tmp;
                            }
                            str_list.Add(values);
                        }
                    }
                }

                List_Tail = str_list.Count;

                current_list = mLinkedChipArray;
                this.Parsing_Alingment();

                this.RePosition(mLinkedChipArray);
                this.RePosition(mUnLinkedChipArray);
                mSnapShot.PushUnDo();

                CLanguage.mCreateProc = new Thread(new ThreadStart(mCLanguage.CreateCLanguage));
                CLanguage.mCreateProc.IsBackground = true;
                CLanguage.mCreateProc.Start();

                // File명으로 분리하기.

                ExtSize = 4; // 확장자 .rpj
                // The tab name is the file name without directory and without its last four
                // characters. For example, "C:\work\demo.rpj" gives LastIndex 7 and Substring(8,
                // 4) = "demo", so the tab shows "demo.c". Four characters are dropped whatever the
                // extension.
                LastIndex = filename.LastIndexOf(Path.DirectorySeparatorChar);

                FileTitle = filename.Substring(LastIndex + 1, filename.Length - ExtSize - LastIndex - 1);
                SrcFileName = FileTitle + ".c";

                RogicEditor.mEditorSrcPage.Text = SrcFileName;

                mImageInitailizeFlag = false;
                this.Invalidate();
                }
                finally
                {
                    coordinate_fileSR.Close();
                    coordinate_fileSR.Dispose();
                    fileDLG.Dispose();
                }
            }
        }

        /// <summary>
        /// Loads a project from a given path with the same reset and tokenizing as the dialog
        /// version. After parsing, it re-stamps function membership. Unlike the dialog version, it
        /// pushes no undo snapshot, starts no C regeneration and does not rename the source tab.
        /// </summary>
        public void Menu_File_Open(string openPath)
        {
            StreamReader coordinate_fileSR;
            char[] seperator = { ' ' };
            string values = null;
            string line;
            int cnt;
            Comment commentClass;
            char tmp;
            BaseChip chip;

            filename = openPath;
            this.Text = string.Format("{0} {1} - {2}", PRODUCT_NAME, PRODUCT_VERSION, filename);
            coordinate_fileSR = new StreamReader(openPath);
            try
            {

            mLinkedChipArray.Clear();
            mUnLinkedChipArray.Clear();
            mVarArray.Clear();
            mCommentIndex = 0;

            for (cnt = 0; cnt < mCommentArray.Count; cnt++)
            {
                commentClass = (Comment)mCommentArray[cnt];
                commentClass.Dispose();
            }
            mCommentArray.Clear();
            foreach (ArrayList array in mUserFunctionArray)
            {
                array.Clear();
            }
            mFunctionCnt[0] = 1;
            ButtonFunction.GetbasechipArray.RemoveRange(1, ButtonFunction.GetbasechipArray.Count - 1);
            current_list.Clear();
            list_kind.Clear();
            str_list.Clear();
            func_count = -1;

            while (!coordinate_fileSR.EndOfStream)
            {
                line = coordinate_fileSR.ReadLine();

                foreach (string s in line.Split(seperator))
                {
                    if (s != "")
                    {
                        values = null;
                        foreach (char c in s)
                        {
                            tmp = c;
                            if (tmp == '(' || tmp == ')')
                            {
                                continue;
                            }
                            values = values + tmp;
                        }
                        str_list.Add(values);
                    }
                }
            }

            List_Tail = str_list.Count;

            current_list = mLinkedChipArray;
            this.Parsing_Alingment();

            {
                {
                    // Covers user function slots 0 through 14. For each non-empty slot, the first
                    // chip's Name is written as BelongFunction into every chip reachable from its
                    // FirstArray.
                    for (int i = 0; i < 15; i++)
                    {
                        if (mUserFunctionArray[i].Count > 0)
                        {
                            chip = (BaseChip)mUserFunctionArray[i][0];
                            ReSortingFunction(chip.FirstArray, chip.Name.ToString());
                        }
                    }
                    this.RePosition(mLinkedChipArray);
                    this.RePosition(mUnLinkedChipArray);

                    mImageInitailizeFlag = false;
                    this.Invalidate();
                }
            }
            }
            finally
            {
                coordinate_fileSR.Close();
            }
        }

        /// <summary>
        /// Recursively sets BelongFunction to the given function name on chips in the list. Kinds
        /// 120 to 180 are stamped and their FirstArray is descended; kind 140 also descends its
        /// SecondArray. Kinds 20 to 110 are stamped without descending, and all other kinds are
        /// left unchanged. Existing text is removed before appending, so a chip never carries two
        /// names.
        /// </summary>
        private void ReSortingFunction(ArrayList paramArrList, string paramFuncName)
        {
            BaseChip baseChip;

            for (int i = 0; i < paramArrList.Count; i++)
            {
                baseChip = (BaseChip)paramArrList[i];
                if (120 <= baseChip.GetSubChipKind && baseChip.GetSubChipKind <= 180)
                {
                    baseChip.BelongFunction.Remove(0, baseChip.BelongFunction.Length);
                    baseChip.BelongFunction.Append(paramFuncName);
                    if (baseChip.GetSubChipKind == 140)
                    {
                        ReSortingFunction(baseChip.FirstArray, paramFuncName);
                        ReSortingFunction(baseChip.SecondArray, paramFuncName);
                    }
                    else
                    {
                        ReSortingFunction(baseChip.FirstArray, paramFuncName);
                    }
                }
                else if (20 <= baseChip.GetSubChipKind && baseChip.GetSubChipKind <= 110)
                {
                    baseChip.BelongFunction.Remove(0, baseChip.BelongFunction.Length);
                    baseChip.BelongFunction.Append(paramFuncName);
                }
                ReDraw();
            }
        }
    }
}
