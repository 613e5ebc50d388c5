/*
 * Turns mouse clicks into chip selections for the editor canvas. CreateNewChips hit-tests the
 * palette buttons in mSelectButton for the active mButtonKind. Depending on the button and the
 * spot clicked, it renames or deletes a user function or puts freshly built chips into
 * mSelectedChipArray. SelectChipFind instead hit-tests chips already placed in mUnLinkedChipArray,
 * mLinkedChipArray or the nested arrays of block chips. SelectArrayFind and
 * SelectComplicateArrayFind report where the hit lies through a Parameter, which SelectToLinkArray
 * and SelectToUnLinkArray use to move the hit chip, and the rest of its chain, into
 * mSelectedChipArray. Several removal counts are taken from the size of mSelectedChipArray, so
 * these paths expect it to be empty when a selection starts.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using RogicHelper;
using ChipsDialogue;
using Garvoro.ClientArea.BaseChip;
using Garvoro.ClientArea.Comment;

using Garvoro.ClientArea.BaseChip.SubChips;
using Garvoro.FixedAreaCtrls.BaseChipImg;


namespace NewRogic
{
    public partial class MainFrame : System.Windows.Forms.Form
    {
        #region private method

        /// <summary>
        /// Hit-tests pt against the buttons of the palette group chosen by mButtonKind. Group 0
        /// holds user function buttons, each with an edit icon and a delete icon, and the
        /// new-function button. Groups 1 to 5 map a button's BaseChipKind to a newly constructed
        /// chip. A click that matches no button, or a kind with no case, adds nothing.
        /// </summary>
        private void CreateNewChips(Point pt)
        {
            int nCount = 0;

            switch (mButtonKind)
            {
                case 0: // 피거츼 
                    #region 피거츼 버튼 처리
                    // nCount is read once. The rename and delete branches below both return right
                    // after changing mSelectButton, so the loop never goes on over a changed list.
                    nCount = mSelectButton.Count;
                    for (int i = 0; i < nCount; i++)
                    {
                        BaseChipImg img = (BaseChipImg)mSelectButton[i];
                        Rectangle btnRect = img.GetRect;
                        // The edit icon is a 12x12 square inset 2 pixels from the button's
                        // top-left corner. For a button at (100, 40) it covers x 102..113 and y
                        // 42..53, since Rectangle.Contains excludes the right and bottom edges.
                        Rectangle editRect = new Rectangle(
                            new Point(btnRect.Left + 2, btnRect.Top + 2), new Size(12, 12));

                        // 버튼 종류
                        if (editRect.Contains(pt.X, pt.Y) && img.Name.Length == 0)
                        {
                            // A button with an empty name only raises this flag. The loop then
                            // goes on to test the delete icon, the whole button and the remaining
                            // buttons.
                            isUserFuncModify = true;
                        }
                        // 버튼 종류
                        else if (editRect.Contains(pt.X, pt.Y)
                            && img.Name.Length > 0)
                        {
                            // tmpText keeps the old name, which is the key for finding the
                            // function's chips after the dialog has changed the name.
                            string tmpText = string.Empty;

                            CommentNameDlg dlg = new CommentNameDlg(1);
                            dlg.CommentName = img.Name.ToString();
                            tmpText = dlg.CommentName;
                            dlg.ShowDialog();
                            if (dlg.mResult == DialogResult.OK) // 'OK' Click
                            {
                                string modified = dlg.CommentName;
                                // The button is replaced by a new BaseChipImg of the same kind,
                                // given the new name, and written back to slot i so the palette
                                // shows it.
                                img = new BaseChipImg(img.BaseChipKind);
                                img.Name.Remove(0, img.Name.Length);
                                img.Name.Append(modified);
                                mSelectButton[i] = img;
                                // mUserFunctionArray has 15 slots, and a used slot holds the
                                // function's head chip at index 0. The first slot whose head chip
                                // bears the old name is renamed. Every chip that
                                // UnPackFunctionArray gathers from its FirstArray into
                                // mUnPackFunctionArray is renamed with it.
                                for (int j = 0; j < 15; j++)
                                {
                                    if (mUserFunctionArray[j].Count > 0)
                                    {
                                        BaseChip chipTemp = (BaseChip)mUserFunctionArray[j][0];
                                        if (chipTemp.Name.ToString() == tmpText)
                                        {
                                            NewFunction newFunc = (NewFunction)mUserFunctionArray[j][0];
                                            newFunc.Name.Remove(0, newFunc.Name.Length);
                                            newFunc.Name.Append(modified);
                                            UnPackFunctionArray(chipTemp.FirstArray);
                                            foreach (BaseChip tempChip in mUnPackFunctionArray)
                                            {
                                                tempChip.Name.Remove(0, tempChip.Name.Length);
                                                tempChip.Name.Append(modified);
                                            }
                                            break;
                                        }//if
                                    }//if
                                }//for

                                // 함수안의 베이스칩 이름도 바뀌게 한다.
                                RenameUserFunction(mLinkedChipArray, tmpText, modified);
                                // Together with the call above, placed copies of the function in
                                // both the linked and unlinked canvas lists are renamed, matched
                                // by the old name.
                                RenameUserFunction(mUnLinkedChipArray, tmpText, modified);
                            }//if
                            // These steps run whether or not OK was pressed. They cancel any drag,
                            // clear the background image flags, repaint, possibly regenerate the C
                            // source, push an undo snapshot and end the click handling.
                            mDragFlag = false;
                            isUserFuncModify = true;
                            isDrawBgImg = false;
                            mImageInitailizeFlag = false;
                            Invalidate();
                            //CLanguage.mCLanguage의 소스 수정불가 
                            if (RogicEditor.mSrcEditor.ReadOnly)
                            {
                                // While the source editor is read-only, the C source is rebuilt
                                // from the chips on a background thread kept in
                                // CLanguage.mCreateProc. IsBackground stops that thread from
                                // keeping the process alive on exit.
                                CLanguage.mCreateProc = new System.Threading.Thread(new System.Threading.ThreadStart(mCLanguage.CreateCLanguage));
                                CLanguage.mCreateProc.IsBackground = true;
                                CLanguage.mCreateProc.Start();
                            }
                            mSnapShot.PushUnDo();
                            return;
                        }//if~ else if

                        // 버튼 종류
                        if ((new Rectangle(new Point(btnRect.Right - 15, btnRect.Top + 3),
                            new Size(12, 12)).Contains(pt.X, pt.Y) && img.Name.Length == 0))
                        {
                            // The region just tested is the delete icon: a 12x12 square whose left
                            // edge is 15 pixels in from the button's right edge, 3 pixels below
                            // its top. For a button with right edge at x 200 and top at y 40, it
                            // covers x 185..196 and y 43..54.
                            isUserFuncDeleted = true;
                        }

                            // 버튼 종류
                        else if ((new Rectangle(new Point(btnRect.Right - 15, btnRect.Top + 3),
                            new Size(12, 12)).Contains(pt.X, pt.Y) && img.Name.Length > 0))
                        {
                            // The name is copied to a string before any list changes. It is the
                            // key that links the button, the function slot and the placed chips.
                            string tmpFuncName = img.Name.ToString();
                            // 아래 배열 정리하기
                            for (int k = 0; k < mFunctionCnt[0]; k++)
                            {
                                // Only the first mFunctionCnt[0] entries of mSelectButton are
                                // searched, and only the first button with the matching name is
                                // removed.
                                if (mSelectButton[k] != null)
                                {
                                    BaseChipImg baseimg = (BaseChipImg)mSelectButton[k];
                                    if (baseimg.Name.ToString() == tmpFuncName)
                                    {
                                        mSelectButton.RemoveAt(k);
                                        break;
                                    }
                                }
                            }
                            for (int j = 0; j < 15; j++)
                            {
                                if (mUserFunctionArray[j].Count > 0)
                                {
                                    BaseChip chipTemp = (BaseChip)mUserFunctionArray[j][0];
                                    if (chipTemp.Name.ToString() == tmpFuncName)
                                    {
                                        // The freed slot is refilled by shifting each later used
                                        // slot down by one, moving its entries at indices 0 and 1
                                        // and clearing the source. Example: with slots 0..3 used
                                        // and slot 1 deleted, slot 2 moves to 1, slot 3 moves to
                                        // 2, and slot 3 ends empty.
                                        mUserFunctionArray[j].Clear();
                                        for (int jj = j; jj < 14; jj++)
                                        {
                                            if (mUserFunctionArray[jj + 1].Count > 0)
                                            {
                                                BaseChip tempChip = null;

                                                tempChip = (BaseChip)mUserFunctionArray[jj + 1][0];
                                                mUserFunctionArray[jj].Add(tempChip);
                                                tempChip = (BaseChip)mUserFunctionArray[jj + 1][1];
                                                mUserFunctionArray[jj].Add(tempChip);
                                                mUserFunctionArray[jj + 1].Clear();
                                            }
                                        }
                                        // mFunctionCnt[0] is lowered only when a matching slot was
                                        // found.
                                        mFunctionCnt[0]--;
                                        break;
                                    }//if
                                }//if
                            }//for

                            // 함수안의 베이스칩이 삭제
                            DeleteUserFunction(mUnLinkedChipArray, tmpFuncName);
                            // Placed copies of the function are then deleted from both canvas
                            // lists, and RePosition is called on each list right after its
                            // deletion.
                            RePosition(mUnLinkedChipArray);
                            DeleteUserFunction(mLinkedChipArray, tmpFuncName);
                            RePosition(mLinkedChipArray);

                            isUserFuncDeleted = true;
                            //CLanguage.mCLanguage의 소스 수정불가 
                            if (RogicEditor.mSrcEditor.ReadOnly)
                            {
                                CLanguage.mCreateProc = new System.Threading.Thread(new System.Threading.ThreadStart(mCLanguage.CreateCLanguage));
                                CLanguage.mCreateProc.IsBackground = true;
                                CLanguage.mCreateProc.Start();
                            }
                            mSnapShot.PushUnDo();

                            return;
                        }

                        // 버튼 종류
                        Rectangle rtBtn = img.GetRect;
                        // Only clicks that missed both icons, or hit an icon of a button with an
                        // empty name, reach this whole-button test.
                        if (rtBtn.Contains(new Point(pt.X, pt.Y)))
                        {
                            switch (img.BaseChipKind)
                            {
                                case 10://new_function button
                                    // Dlg_NewFunction receives the same list objects and count
                                    // array used here, so whatever it adds to them is seen by this
                                    // form after ShowDialog returns.
                                    Dlg_NewFunction dlg = new Dlg_NewFunction(mSelectedChipArray,
                                        mSelectButton, mUserFunctionArray, mFunctionCnt);
                                    dlg.Owner = this;
                                    dlg.ShowDialog();
                                    //CLanguage.mCLanguage의 소스 수정불가 
                                    if (RogicEditor.mSrcEditor.ReadOnly)
                                    {
                                        CLanguage.mCreateProc = new System.Threading.Thread(new System.Threading.ThreadStart(mCLanguage.CreateCLanguage));
                                        CLanguage.mCreateProc.IsBackground = true;
                                        CLanguage.mCreateProc.Start();
                                    }
                                    mDragFlag = false;
                                    break;
                                case 190:  //function
                                    // The head chip of every slot whose name matches the button is
                                    // cloned, hidden with VisibleFlag false, and added to the
                                    // selection together with the clone's EndChip. The head chip
                                    // is held in the tempChip field, not in a local variable.
                                    for (int j = 0; j < 15; j++)
                                    {
                                        if (mUserFunctionArray[j].Count > 0)
                                        {
                                            this.tempChip = (BaseChip)mUserFunctionArray[j][0];
                                            if (img.Name.ToString() == this.tempChip.Name.ToString())
                                            {
                                                BaseChip tempObject = (BaseChip)this.tempChip.Clone();
                                                tempObject.VisibleFlag = false;
                                                mSelectedChipArray.Add(tempObject);
                                                mSelectedChipArray.Add(tempObject.EndChip);
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                    #endregion 피거츼 버튼 처리
                    break;
                case 1:  //모터,회로
                    #region 모터, 회로
                    // Each group from here on finds the button under pt and adds a new chip for
                    // its BaseChipKind. Here each kind adds a single chip with no EndChip.
                    foreach (BaseChipImg tempChipImg in mSelectButton)
                    {
                        Rectangle tempRect = tempChipImg.GetRect;
                        if (tempRect.Contains(new Point(pt.X, pt.Y)))
                        {
                            switch (tempChipImg.BaseChipKind)
                            {
                                //모션출력
                                case 20:
                                    mSelectedChipArray.Add(new DCMotor());
                                    break;
                                case 30:
                                    mSelectedChipArray.Add(new Servo());
                                    break;
                                //EX출력
                                case 40:
                                    mSelectedChipArray.Add(new Voice());
                                    break;
                                case 50:
                                    mSelectedChipArray.Add(new DotMatrix());
                                    break;
                                case 60:
                                    mSelectedChipArray.Add(new On());
                                    break;
                                case 70:
                                    mSelectedChipArray.Add(new Off());
                                    break;
                                case 80:
                                    mSelectedChipArray.Add(new Variable());
                                    break;
                                //변수
                                case 90:
                                    mSelectedChipArray.Add(new Calculate());
                                    break;
                            }
                        }
                    }
                    #endregion 모터, 회로
                    break;
                case 2:  //지연 
                    #region 지연
                    foreach (BaseChipImg tempChipImg in mSelectButton)
                    {
                        Rectangle tempRect = tempChipImg.GetRect;
                        if (tempRect.Contains(new Point(pt.X, pt.Y)))
                        {
                            switch (tempChipImg.BaseChipKind)
                            {
                                case 100:
                                    mSelectedChipArray.Add(new Delay());
                                    break;
                            }
                        }
                    }
                    #endregion 지연
                    break;
                case 3:   //문법 
                    #region 문법
                    foreach (BaseChipImg tempChipImg in mSelectButton)
                    {
                        Rectangle tempRect = tempChipImg.GetRect;
                        if (tempRect.Contains(new Point(pt.X, pt.Y)))
                        {
                            switch (tempChipImg.BaseChipKind)
                            {
                                case 120:  // break
                                    mSelectedChipArray.Add(new Break());
                                    break;
                                case 110: //while
                                    mSelectedChipArray.Add(new While());
                                    // The EndChip is read from element 0. That element is the chip
                                    // just added only if mSelectedChipArray was empty on entry.
                                    BaseChip while_chip = (BaseChip)mSelectedChipArray[0];
                                    mSelectedChipArray.Add(while_chip.EndChip);
                                    break;
                                case 130: //loop
                                    mSelectedChipArray.Add(new Loop());
                                    BaseChip loop_chip = (BaseChip)mSelectedChipArray[0];
                                    mSelectedChipArray.Add(loop_chip.EndChip);
                                    break;
                            }
                        }
                    }
                    #endregion 문법
                    break;
                case 4:   //제어
                    #region 제어
                    foreach (BaseChipImg tempChipImg in mSelectButton)
                    {
                        Rectangle tempRect = tempChipImg.GetRect;
                        if (tempRect.Contains(new Point(pt.X, pt.Y)))
                        {
                            // Every kind in this group is added as a block chip followed by its
                            // EndChip, always read from element 0 of the selection.
                            BaseChip Ifelse_chip;
                            switch (tempChipImg.BaseChipKind)
                            {
                                case 140: // if
                                    mSelectedChipArray.Add(new IfElse());
                                    Ifelse_chip = (BaseChip)mSelectedChipArray[0];
                                    mSelectedChipArray.Add(Ifelse_chip.EndChip);
                                    break;
                                case 150:
                                    mSelectedChipArray.Add(new RemoteControl());
                                    Ifelse_chip = (BaseChip)mSelectedChipArray[0];
                                    mSelectedChipArray.Add(Ifelse_chip.EndChip);
                                    break;
                                case 151:
                                    mSelectedChipArray.Add(new RemoteControl8Key());
                                    Ifelse_chip = (BaseChip)mSelectedChipArray[0];
                                    mSelectedChipArray.Add(Ifelse_chip.EndChip);
                                    break;
                                case 152:
                                    mSelectedChipArray.Add(new BluetoothControl());
                                    Ifelse_chip = (BaseChip)mSelectedChipArray[0];
                                    mSelectedChipArray.Add(Ifelse_chip.EndChip);
                                    break;
                                case 153:
                                    mSelectedChipArray.Add(new BluetoothControl10Key());
                                    Ifelse_chip = (BaseChip)mSelectedChipArray[0];
                                    mSelectedChipArray.Add(Ifelse_chip.EndChip);
                                    break;
                                case 170:
                                    mSelectedChipArray.Add(new ContactSW());
                                    Ifelse_chip = (BaseChip)mSelectedChipArray[0];
                                    mSelectedChipArray.Add(Ifelse_chip.EndChip);
                                    break;
                                case 180: // rand
                                    mSelectedChipArray.Add(new Rand());
                                    Ifelse_chip = (BaseChip)mSelectedChipArray[0];
                                    mSelectedChipArray.Add(Ifelse_chip.EndChip);
                                    break;
                            }
                        }
                    }
                    #endregion 제어
                    break;
                case 5:  // 센서 
                    #region 센서
                    foreach (BaseChipImg tempChipImg in mSelectButton)
                    {
                        Rectangle tempRect = tempChipImg.GetRect;
                        if (tempRect.Contains(new Point(pt.X, pt.Y)))
                        {
                            // Sensor chips are added like the control chips, each followed by its
                            // EndChip taken from element 0.
                            BaseChip sensor_chip;
                            switch (tempChipImg.BaseChipKind)
                            {
                                case 160:
                                    mSelectedChipArray.Add(new IRSensor());
                                    sensor_chip = (BaseChip)mSelectedChipArray[0];
                                    mSelectedChipArray.Add(sensor_chip.EndChip);
                                    break;
                                case 161:
                                    mSelectedChipArray.Add(new MagneticSensor());
                                    sensor_chip = (BaseChip)mSelectedChipArray[0];
                                    mSelectedChipArray.Add(sensor_chip.EndChip);
                                    break;
                                case 162:
                                    mSelectedChipArray.Add(new PIRSensor());
                                    sensor_chip = (BaseChip)mSelectedChipArray[0];
                                    mSelectedChipArray.Add(sensor_chip.EndChip);
                                    break;
                                case 163:
                                    mSelectedChipArray.Add(new TiltSensor());
                                    sensor_chip = (BaseChip)mSelectedChipArray[0];
                                    mSelectedChipArray.Add(sensor_chip.EndChip);
                                    break;
                                case 164:
                                    mSelectedChipArray.Add(new ColorSensor());
                                    sensor_chip = (BaseChip)mSelectedChipArray[0];
                                    mSelectedChipArray.Add(sensor_chip.EndChip);
                                    break;
                            }
                        }
                    }
                    #endregion 센서
                    break;
                default:
                    break;
            }
            // mSelectchipFlag is raised only when the selection holds something, so a click that
            // adds nothing leaves the flag as it was.
            if (ArrayListHelper.CountEx(mSelectedChipArray) > 0)
            {
                mSelectchipFlag = true;
            }
        }

        /// <summary>
        /// 서브카이을 연결 리스트에 연결 할때 브레이크포인트를 찾는 function
        /// </summary>
        /// <param name="selectpoint">찾은 기준위치</param>
        /// <param name="downPt">찾을 포인트</param>
        /// <returns>위치값 반환</returns>
        private int BreakPointFind(BaseChip selectpoint, Point downPt)
        {
            // Returns the index of the tail of the chain that contains selectpoint: the first chip
            // at or after selectpoint's position whose NextChip is null, in the list that
            // SelectArrayFind locates at downPt. Example: in list [A, B, C] with A→B→C,
            // selectpoint B starts the scan at 1 and returns 2 for C. If no tail is found it
            // returns 0. Calling it resets mDepth through SelectArrayFind.
            Parameter param = new Parameter();
            BaseChip thischip = new BaseChip();
            int nFindNumber = 0, nFindBreakPointNumber = 0, nCount = 0;


            param = SelectArrayFind(selectpoint, downPt);
            nFindNumber = param.mArrList.IndexOf(selectpoint);
            nCount = ArrayListHelper.CountEx(param.mArrList);
            for (int i = nFindNumber; i < nCount; i++)
            {
                thischip = (BaseChip)param.mArrList[i];
                if (thischip.NextChip == null)
                {
                    nFindBreakPointNumber = param.mArrList.IndexOf(thischip);
                    return nFindBreakPointNumber;
                }
            }
            return nFindBreakPointNumber;
        }

        /// <summary>
        /// 각 선택 어레이를 찾는 function
        /// </summary>
        /// <param name="thisChip">삭제및 연결할 기준 위치값</param>
        /// <param name="downPt">찾을 포인트</param>
        /// <returns>파라미터 값 반환</returns>
        private Parameter SelectArrayFind(BaseChip thisChip, Point downPt)
        {
            // Finds which list holds the chip under downPt. The unlinked list is searched before
            // the linked one. In each list, a block chip (sub kind 10, or 111 to 189) has its
            // nested arrays searched before its own rect, so a chip inside a block wins over the
            // block. mnFlag codes: 1 for the linked list, 2 for the unlinked list, 3 for a nested
            // array, and 0 for no hit.
            Parameter param = new Parameter();
            BaseChip thischip = new BaseChip();
            int i = 0, nCount = 0;
            // mDepth is reset here and raised once per enclosing block as a nested hit returns. A
            // chip inside a Loop that sits inside a While ends with mDepth 2.
            mDepth = 0;
            nCount = ArrayListHelper.CountEx(mUnLinkedChipArray);

            for (i = 0; i < nCount; i++)
            {
                thischip = (BaseChip)mUnLinkedChipArray[i];
                int index = mUnLinkedChipArray.IndexOf(thischip);
                if (thischip.GetSubChipKind > 110 && thischip.GetSubChipKind < 190 || thischip.GetSubChipKind == 10)
                {
                    param = SelectComplicateArrayFind(thischip, downPt);
                    // mBaseArray records whether the top-level block came from the unlinked
                    // (false) or linked (true) list. It is set even when the nested search found
                    // nothing.
                    param.mBaseArray = false;
                    if (param.mbFlag == true)
                    {
                        mDepth++;
                        return param;
                    }
                }
                if (thischip.GetRect.Contains(downPt))
                {
                    // A chip with a sub kind above 180 ends the search when hit, but this method
                    // does not fill in mnFlag, mIndex or mArrList for it.
                    if (thischip.GetSubChipKind > 180)
                    {
                        return param;
                    }
                    param.mnFlag = 2;
                    param.mIndex = index;
                    param.mPt = downPt;
                    param.mArrList = mUnLinkedChipArray;
                    param.mBaseArray = false;
                    return param;
                }
            }
            int j = 0;
            int nCount0 = 0;
            nCount0 = ArrayListHelper.CountEx(mLinkedChipArray);
            for (j = 0; j < nCount0; j++)
            {
                thischip = (BaseChip)mLinkedChipArray[j];
                int index = mLinkedChipArray.IndexOf(thischip);

                // The linked list is searched the same way, with mBaseArray true and mnFlag 1.
                if (thischip.GetSubChipKind > 110 && thischip.GetSubChipKind < 190 || thischip.GetSubChipKind == 10)
                {
                    param = SelectComplicateArrayFind(thischip, downPt);
                    param.mBaseArray = true;
                    if (param.mbFlag == true)
                    {
                        mDepth++;
                        return param;
                    }
                }
                if (thischip.GetRect.Contains(downPt))
                {
                    if (thischip.GetSubChipKind > 180)
                    {
                        return param;
                    }
                    param.mnFlag = 1;
                    param.mIndex = index;
                    param.mPt = downPt;
                    param.mArrList = mLinkedChipArray;
                    param.mBaseArray = true;
                    return param;
                }
            }
            // No chip was hit. mnFlag 0 tells SelectChipFind to do nothing.
            param.mnFlag = 0;
            param.mPt = downPt;
            return param;
        }

        /// <summary>
        /// 선택한 카이 값 찾는 함수
        /// </summary>
        /// <param name="downPt">찾을 위치값</param>
        /// <returns>값 선택 반환</returns>
        private int SelectChipFind(Point downPt)
        {
            // Runs the hit test with no reference chip and passes the Parameter to the handler for
            // the list that was hit. The return value repeats the mnFlag code, 0 when nothing lies
            // under downPt.
            Parameter param = new Parameter();
            int nchipSubKind = 0;
            param = SelectArrayFind(null, downPt);

            switch (param.mnFlag)
            {
                case 1:
                    nchipSubKind = 1;
                    this.SelectToLinkArray(param);
                    break;
                case 2:
                    nchipSubKind = 2;
                    this.SelectToUnLinkArray(param);
                    break;
                case 3:
                    nchipSubKind = 3;
                    this.SelectToOtherArray(param);
                    break;
                case 0:
                    break;
            }

            return nchipSubKind;
        }

        /// <summary>
        /// 어레이 선택 복잡한 자료 구조 함수
        /// </summary>
        /// <param name="thisChip">서브카이가 다른카이를 포함하고 있을 경우에 위치값 반환</param>
        /// <param name="downPt">찾을 위치값 </param>
        /// <returns>파라미터 값 반환</returns>
        private Parameter SelectComplicateArrayFind(BaseChip thisChip, Point downPt)
        {
            // Depth-first search of one block chip's FirstArray and then, if present, its
            // SecondArray. On a hit it sets mbFlag true and mnFlag 3. It also stores the index
            // within that array, the array itself as mArrList, and the containing block as
            // mBaseChip. mBranchFlag is true for FirstArray and false for SecondArray.
            Parameter param = new Parameter();
            BaseChip thischip;
            int i = 0, nCount = 0;

            nCount = ArrayListHelper.CountEx(thisChip.FirstArray);
            for (i = 0; i < nCount; i++)
            {
                thischip = (BaseChip)thisChip.FirstArray[i];
                int index = thisChip.FirstArray.IndexOf(thischip);
                // Nested blocks are searched before this chip's own rect is tested. Each level
                // that passes a hit upward raises mDepth by one.
                if (thischip.GetSubChipKind > 110 && thischip.GetSubChipKind < 190 || thischip.GetSubChipKind == 10)
                {
                    param = SelectComplicateArrayFind(thischip, downPt);
                    if (param.mbFlag == true)
                    {
                        mDepth++;
                        return param;
                    }
                }
                if (thischip.GetRect.Contains(downPt))
                {
                    if (thischip.GetSubChipKind > 180)
                    {
                        return param;
                    }
                    param.mbFlag = true;
                    param.mnFlag = 3;
                    param.mPt = downPt;
                    param.mIndex = index;
                    param.mBaseChip = thisChip;
                    param.mBranchFlag = true;
                    param.mArrList = thisChip.FirstArray;
                    return param;
                }
            }
            // SecondArray is null for some blocks, and then only FirstArray is searched.
            if (thisChip.SecondArray != null)
            {
                int j = 0;
                int nCount0 = 0;
                nCount0 = ArrayListHelper.CountEx(thisChip.SecondArray);
                for (j = 0; j < nCount0; j++)
                {
                    thischip = (BaseChip)thisChip.SecondArray[j];
                    int index = thisChip.SecondArray.IndexOf(thischip);
                    if (thischip.GetSubChipKind > 110 && thischip.GetSubChipKind < 190 || thischip.GetSubChipKind == 10)
                    {
                        param = SelectComplicateArrayFind(thischip, downPt);
                        if (param.mbFlag == true)
                        {
                            mDepth++;
                            return param;
                        }
                    }
                    if (thischip.GetRect.Contains(downPt))
                    {
                        if (thischip.GetSubChipKind > 180)
                        {
                            return param;
                        }
                        param.mbFlag = true;
                        param.mnFlag = 3;
                        param.mPt = downPt;
                        param.mIndex = index;
                        param.mBaseChip = thisChip;
                        param.mBranchFlag = false;
                        param.mArrList = thisChip.SecondArray;
                        return param;
                    }
                }
            }
            // No hit in either array leaves mbFlag unset, so the caller goes on to test the
            // block's own rect.
            return param;
        }

        /// <summary>
        /// 연결할 칩을 링크 리스트에 연결하는 함수
        /// </summary>
        /// <param name="linkParam">파라미터 파일</param>
        private void SelectToLinkArray(Parameter linkParam)
        {
            // Lifts the hit chip out of the linked list into mSelectedChipArray and cuts its link
            // to PreChip. A tail chip is taken alone. A chip in the middle of a chain is taken
            // with every chip after it in the list. mStartChip is never lifted, and a chip with no
            // PreChip is left in place.
            BaseChip thischip = (BaseChip)linkParam.mArrList[(int)linkParam.mIndex];
            BaseChip changechip;
            int i, j;

            if (thischip.GetRect.Contains(linkParam.mPt) && thischip != mStartChip)
            {
                if (thischip.PreChip != null && thischip.NextChip == null)
                {
                    thischip.PreChip.NextChip = null;
                    thischip.PreChip = null;
                    // Each lifted chip has its BelongFunction text emptied before it joins the
                    // selection.
                    thischip.BelongFunction.Remove(0, thischip.BelongFunction.Length);
                    mSelectedChipArray.Add(thischip);
                    linkParam.mArrList.Remove(thischip);
                }
                else if (thischip.PreChip != null && thischip.NextChip != null)
                {
                    //if while or loop or ifelse cas
                    if (thischip.GetSubChipKind > 110 && thischip.GetSubChipKind < 190 || thischip.GetSubChipKind == 10)
                    {
                        thischip.PreChip.NextChip = null;
                        thischip.PreChip = null;
                        mSelectedChipArray.Add(thischip);
                        mSelectedChipArray.Add(thischip.EndChip);
                        thischip.BelongFunction.Remove(0, thischip.BelongFunction.Length);
                        thischip.EndChip.BelongFunction.Remove(0, thischip.EndChip.BelongFunction.Length);
                        // For a block chip, the entry at mIndex+1 is taken to be its EndChip,
                        // already added above, so copying resumes at mIndex+2. Example: in [S, A,
                        // W, E, B] with While W at index 2, the selection becomes W, E, B and
                        // RemoveRange(2, 3) drops them.
                        for (i = linkParam.mIndex + 2; i < ArrayListHelper.CountEx(linkParam.mArrList); i++)
                        {
                            changechip = (BaseChip)linkParam.mArrList[i];
                            changechip.BelongFunction.Remove(0, changechip.BelongFunction.Length);
                            mSelectedChipArray.Add(changechip);
                        }
                        // The count removed is the selection size. That equals the number of chips
                        // lifted only when mSelectedChipArray started empty.
                        linkParam.mArrList.RemoveRange(linkParam.mIndex, ArrayListHelper.CountEx(mSelectedChipArray));
                    }
                    else
                    {
                        thischip.PreChip.NextChip = null;
                        thischip.PreChip = null;
                        // Example: in [S, A, B, C] with B hit at index 2, B and C are selected and
                        // RemoveRange(2, 2) leaves [S, A].
                        for (j = linkParam.mIndex; j < ArrayListHelper.CountEx(linkParam.mArrList); j++)
                        {
                            changechip = (BaseChip)linkParam.mArrList[j];
                            changechip.BelongFunction.Remove(0, changechip.BelongFunction.Length);
                            mSelectedChipArray.Add(changechip);
                        }
                        linkParam.mArrList.RemoveRange(linkParam.mIndex, mSelectedChipArray.Count);
                    }
                }
            }
            // RePosition and the C source rebuild run even when nothing was lifted.
            RePosition(linkParam.mArrList);
            //CLanguage.mCLanguage의 소스 수정불가 
            if (RogicEditor.mSrcEditor.ReadOnly)
            {
                CLanguage.mCreateProc = new System.Threading.Thread(new System.Threading.ThreadStart(mCLanguage.CreateCLanguage));
                CLanguage.mCreateProc.IsBackground = true;
                CLanguage.mCreateProc.Start();
            }
        }

        /// <summary>
        /// 연결할 칩을 언링크 리스트에 연결하는 함수
        /// </summary>
        /// <param name="unlinkParam">파라미터 파일</param>
        private void SelectToUnLinkArray(Parameter unlinkParam)
        {
            // Lifts the hit chip from the unlinked list, choosing one of four cases by whether it
            // has a PreChip and a NextChip. A lone or tail chip is taken alone. A head or middle
            // chip is taken together with the rest of its chain. mStartChip is never lifted.
            BaseChip thischip = (BaseChip)unlinkParam.mArrList[(int)unlinkParam.mIndex];
            BaseChip changechip;
            ArrayList arrayTmp;
            int i, j, k;
            int changchipIndex = 0, delChipIndex = 0;

            if (thischip.GetRect.Contains(unlinkParam.mPt) && thischip != mStartChip)
            {
                //if prechip == 0 and nextchip == 0 
                if (thischip.PreChip == null && thischip.NextChip == null)
                {
                    mSelectedChipArray.Add(thischip);
                    thischip.BelongFunction.Remove(0, thischip.BelongFunction.Length);
                    unlinkParam.mArrList.Remove(thischip);
                }
                //if prechip != 0 and nextchip == 0 
                else if (thischip.PreChip != null && thischip.NextChip == null)
                {
                    thischip.PreChip.NextChip = null;
                    thischip.PreChip = null;
                    mSelectedChipArray.Add(thischip);
                    thischip.BelongFunction.Remove(0, thischip.BelongFunction.Length);
                    unlinkParam.mArrList.Remove(thischip);
                }
                //if prechip == 0 and nextchip != 0 
                else if (thischip.PreChip == null && thischip.NextChip != null)
                {
                    // Head of a chain: it is followed through NextChip, and from a block chip it
                    // jumps to its EndChip's NextChip. Each block therefore adds only itself and
                    // its EndChip, and the list index of every chip taken is recorded.
                    arrayTmp = new ArrayList();
                    int nFindBreakPoint = BreakPointFind(thischip, unlinkParam.mPt);
                    changechip = (BaseChip)unlinkParam.mArrList[unlinkParam.mIndex];
                    while (changechip != null)
                    {
                        if (changechip.GetSubChipKind > 110 && changechip.GetSubChipKind < 190 || changechip.GetSubChipKind == 10)
                        {
                            mSelectedChipArray.Add(changechip);
                            mSelectedChipArray.Add(changechip.EndChip);
                            changechip.BelongFunction.Remove(0, changechip.BelongFunction.Length);
                            changechip.EndChip.BelongFunction.Remove(0, changechip.EndChip.BelongFunction.Length);
                            arrayTmp.Add(unlinkParam.mArrList.IndexOf(changechip));
                            arrayTmp.Add(unlinkParam.mArrList.IndexOf(changechip.EndChip));
                            changechip = changechip.EndChip.NextChip;
                        }
                        else
                        {
                            mSelectedChipArray.Add(changechip);
                            changechip.BelongFunction.Remove(0, changechip.BelongFunction.Length);
                            arrayTmp.Add(unlinkParam.mArrList.IndexOf(changechip));
                            changechip = changechip.NextChip;
                        }
                    }
                    // Indices are sorted and removed from the highest down, so each RemoveAt
                    // leaves the lower indices valid. Example: recorded indices [3, 1, 2] become
                    // [1, 2, 3] and are removed as 3, then 2, then 1. Any exception thrown by
                    // RemoveAt is swallowed.
                    arrayTmp.Sort();
                    for (i = arrayTmp.Count - 1; i >= 0; i--)
                    {
                        try
                        {
                            unlinkParam.mArrList.RemoveAt((int)arrayTmp[i]);
                        }
                        catch
                        {
                        }
                    }
                }
                //if prechip != 0 and nextchip != 0 
                else if (thischip.PreChip != null && thischip.NextChip != null)
                {
                    // delChipIndex is the index of the chain's tail found by BreakPointFind. The
                    // lifted range runs from mIndex up to it, inclusive.
                    delChipIndex = BreakPointFind(thischip, unlinkParam.mPt);

                    if (thischip.GetSubChipKind > 110 && thischip.GetSubChipKind < 190 || thischip.GetSubChipKind == 10)
                    {
                        if (thischip.PreChip != null)
                        {
                            thischip.PreChip.NextChip = null;
                        }
                        thischip.PreChip = null;
                        mSelectedChipArray.Add(thischip);
                        mSelectedChipArray.Add(thischip.EndChip);
                        thischip.BelongFunction.Remove(0, thischip.BelongFunction.Length);
                        thischip.EndChip.BelongFunction.Remove(0, thischip.EndChip.BelongFunction.Length);
                        // Example: a block at index 1 with its EndChip at 2 and the tail at 4
                        // makes this loop add indices 3 and 4. The four selected chips are then
                        // removed starting at index 1.
                        for (j = unlinkParam.mIndex + 2; j < delChipIndex + 1; j++)
                        {
                            changechip = (BaseChip)unlinkParam.mArrList[j];
                            changechip.BelongFunction.Remove(0, changechip.BelongFunction.Length);
                            mSelectedChipArray.Add(changechip);
                        }
                        unlinkParam.mArrList.RemoveRange(unlinkParam.mIndex, mSelectedChipArray.Count);
                    }
                    else
                    {
                        for (k = unlinkParam.mIndex; k < delChipIndex + 1; k++)
                        {
                            changechip = (BaseChip)unlinkParam.mArrList[k];
                            changechip.BelongFunction.Remove(0, changechip.BelongFunction.Length);
                            mSelectedChipArray.Add(changechip);
                        }
                        // The chips just before and after the lifted run are joined to each other,
                        // then the run's own outer links are cut so it stands alone in the
                        // selection.
                        BaseChip beginChip = (BaseChip)unlinkParam.mArrList[unlinkParam.mIndex];
                        BaseChip endChip = (BaseChip)unlinkParam.mArrList[delChipIndex];
                        if (endChip.NextChip != null)
                        {
                            endChip.NextChip.PreChip = beginChip.PreChip;
                        }
                        if (beginChip.PreChip != null)
                        {
                            beginChip.PreChip.NextChip = endChip.NextChip;
                        }
                        beginChip.PreChip = null;
                        endChip.NextChip = null;
                        
                        // As in the other branches, the removal count is the selection size, so it
                        // matches the run only if the selection started empty.
                        unlinkParam.mArrList.RemoveRange(unlinkParam.mIndex,
                            mSelectedChipArray.Count);
                        // GC를 유도함
                        beginChip = null;
                        endChip.NextChip = null;
                    }// if~ else
                }
            }// if
            // RePosition runs whether or not a chip was lifted.
            RePosition(unlinkParam.mArrList);
        }

        #endregion
    }
}
