/*
 * Converts the chip-programming canvas to and from a line-based text format, and uses that text
 * for a bounded undo/redo history and an autosave file. CreateSnapShot walks MainFrame's static
 * user functions, main chain, loose chains and comments, and appends keyword lines to
 * mStrSnapShot; block chips write a header and an opening brace, and the chip after them in the
 * same list writes the closing brace. LoadSnapShot clears the canvas and splits a snapshot into
 * space-separated tokens without parentheses. ParsingSnapShot then dispatches on each keyword with
 * a token cursor, a stack of target lists and a parallel stack of block kinds, and CombineLink
 * uses these to link each rebuilt chip. PopUnDo treats the newest undo entry as the state on
 * screen: it moves that entry to the redo stack and loads the one beneath it, while PopReDo
 * reloads a redo entry and pushes it back as newest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ChipsDialogue;
using Garvoro.ClientArea.BaseChip;
using Garvoro.ClientArea.BaseChip.SubChips;
using Garvoro.FixedAreaCtrls.Button;
using Garvoro.FixedAreaCtrls.BaseChipImg;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace NewRogic
{
    /// <summary>
    /// Reads and replaces MainFrame's static chip, variable, comment and user-function collections,
    /// and changes mParent's function button, so every load discards the whole current canvas
    /// rather than merging into it.
    /// </summary>
    public class SnapShot
    {
        /// <summary>
        /// Most snapshots the undo list keeps; once this many are stored PushUnDo drops the oldest
        /// before adding, so the 31st push evicts the first.
        /// </summary>
        private const int ListSize = 30;
        /// <summary>
        /// Multiplied by the vertical scroll bar's Value and added to Y when loose chains and
        /// comments are written; a Value of 2 adds 180.
        /// </summary>
        private const int WHEELYRATE = 90;
        /// <summary>
        /// Same for the horizontal bar and X: a Value of 4 adds 120, so a chip at X 100 is written
        /// at 220.
        /// </summary>
        private const int WHEELXRATE = 30;
        /// <summary>
        /// Chip whose settings the Save methods write; CreateLinkedArraySnapShot sets it before
        /// each dispatch, and SaveIfEND also reads its ParentChip.
        /// </summary>
        private BaseChip mSaveTempChip;
        /// <summary>
        /// Autosave target: the file named recent under MainFrame.mPath, overwritten by each
        /// AutoSave.
        /// </summary>
        private readonly string mAutoSaveFilePath = MainFrame.mPath + "\\recent";
        /// <summary>
        /// Slot of MainFrame.mUserFunctionArray that ParseFunction last filled; InitSnapShot resets
        /// it to -1 so the first FUNCTION block lands in slot 0.
        /// </summary>
        private int mFunctionCount = -1;
        private MainFrame mParent;
        /// <summary>
        /// Output buffer for CreateSnapShot; the Create methods only append, so PushUnDo empties it
        /// after each snapshot.
        /// </summary>
        private StringBuilder mStrSnapShot;
        /// <summary>
        /// Undo history with the newest snapshot at First; never holds more than ListSize entries.
        /// </summary>
        private LinkedList<string> mStackLinkedList;
        /// <summary>
        /// Snapshots undone by PopUnDo; a new PushUnDo() with no argument clears it.
        /// </summary>
        private Stack<string> mReDoStack;
        /// <summary>
        /// Tokens of the snapshot being loaded, in text order; mListHead indexes into it.
        /// </summary>
        private List<string> mStrParsedList = new List<string>();
        /// <summary>
        /// List that CombineLink appends new chips to: the main chain, the loose-chip array, a
        /// function slot, or a block's FirstArray or SecondArray.
        /// </summary>
        private ArrayList mLoadSnapShotList = new ArrayList();
        /// <summary>
        /// Body lists of the open blocks, top first; ParseBlockStart pushes the current one and
        /// ParseBlockEnd pops it and returns to the enclosing one.
        /// </summary>
        private Stack<ArrayList> mFunctionListStack = new Stack<ArrayList>();
        /// <summary>
        /// ParsedKind of each open block, top first; CombineLink and ParseBlockEnd pick their
        /// linking rule from the top entry.
        /// </summary>
        private Stack<int> mParsedListKind = new Stack<int>();
        /// <summary>
        /// Set while the next chip starts a new loose chain; CombineLink then places that chip at
        /// mLocationX, mLocationY instead of linking it to a predecessor.
        /// </summary>
        private bool mUnLinkedStartFlag;
        /// <summary>
        /// Index of the token being read; the dispatch loop runs while it is below mListTail, the
        /// token count.
        /// </summary>
        private int mListHead;
        private int mListTail;
        /// <summary>
        /// Position read from a PARTS or COMMENT header, used for the next chain start or the
        /// comment being added.
        /// </summary>
        private int mLocationX;
        private int mLocationY;
        /// <summary>
        /// Set by ParseServo, ParseVoice, ParseSetON and ParseSetOFF when a port is rejected;
        /// ParsingSnapShot shows the message, resets it to 0 and stops parsing.
        /// </summary>
        public int mErrorCode;
        /// <summary>
        /// Chip the first chip of a new block links from (the function or block chip just opened);
        /// after a block closes it is the last chip inside that block.
        /// </summary>
        private BaseChip mLastChip;
        /// <summary>
        /// Latest remote-control chips created while loading; the KEY, KEY8, BTKEY and BT10KEY
        /// lines that follow the opening brace set keys on these.
        /// </summary>
        private RemoteControl mRemocon;
        private RemoteControl8Key mRemocon8Key;
        private BluetoothControl mBTRemocon;
        private BluetoothControl10Key mBTRemocon10Key;
        /// <summary>
        /// Only allocates the buffers and a placeholder chip; the collections it later reads and
        /// replaces are static members of MainFrame.
        /// </summary>
        public SnapShot(MainFrame parent)
        {
            mParent = parent;
            mSaveTempChip = new BaseChip();
            mStrSnapShot = new StringBuilder();
            mStackLinkedList = new LinkedList<string>();
            mReDoStack = new Stack<string>();
        }

        /// <summary>
        /// Number of stored undo snapshots, counting the newest one that PopUnDo moves to redo
        /// first.
        /// </summary>
        public int UnDoCount
        {
            get { return mStackLinkedList.Count; }
        }

        public int ReDoCount
        {
            get { return mReDoStack.Count; }
        }

        /// <summary>
        /// Returns the live list itself, so changes made through it alter the undo history.
        /// </summary>
        public LinkedList<string> UnDoList
        {
            get { return mStackLinkedList; }
        }

        /// <summary>
        /// Writes a whole program into mStrSnapShot in the order the loader needs: version header,
        /// FUNCTION blocks, MAIN block, PARTS blocks, then COMMENT entries. Functions come before
        /// MAIN so that ParseCALL, which searches mUserFunctionArray by name, finds every called
        /// function already rebuilt; comments come last because ParseCOMMENT reads text up to the
        /// next COMMENT token or the end.
        /// </summary>
        private void CreateSnapShot()
        {
            // ParseVerCheck accepts only these two header tokens and rejects any other text.
            mStrSnapShot.AppendLine("RogicCode");
            mStrSnapShot.AppendLine("004");
            CreateFunctionSnapShot();
            mStrSnapShot.AppendLine("MAIN");
            mStrSnapShot.AppendLine("{");
            CreateLinkedArraySnapShot(MainFrame.mLinkedChipArray);
            mStrSnapShot.AppendLine("}");
            CreateUnLinkedArraySnapShot();
            CreateCommentSnapShot();
        }

        #region Function Save Functions
        /// <summary>
        /// Emits one FUNCTION block per non-empty user-function slot; element 0 of a slot is the
        /// function chip and its FirstArray holds the body. Empty slots write nothing, so
        /// ParseFunction refills slots 0, 1, 2 in order on load whatever slots they came from.
        /// </summary>
        private void CreateFunctionSnapShot()
        {
            foreach (ArrayList temp in MainFrame.mUserFunctionArray)
            {
                if (temp.Count > 0)
                {
                    BaseChip chip = (BaseChip)temp[0];
                    mStrSnapShot.AppendLine("FUNCTION " + chip.Name);
                    mStrSnapShot.AppendLine("{");
                    CreateLinkedArraySnapShot(chip.FirstArray);
                    mStrSnapShot.AppendLine("}");
                }
            }
        }
        #endregion
        /// <summary>
        /// Writes each chip of list in order and recurses into nested bodies, so the text follows
        /// the visual nesting. Block chips write a header plus an opening brace, and the chip that
        /// follows a block chip in the same list, its end chip, writes the closing brace. For
        /// example [While w, end e] with w.FirstArray [Delay d] gives the WHILE header and brace,
        /// the DELAY line, then the brace from e.
        /// </summary>
        private void CreateLinkedArraySnapShot(ArrayList list)
        {
            BaseChip TempChip = new BaseChip();
            for (int i = 0; i < list.Count; i++)
            {
                TempChip = (BaseChip)list[i];
                // The Save methods read the chip from this field, not from a parameter, so it has
                // to be set before the switch.
                mSaveTempChip = TempChip;
                switch (TempChip.GetSubChipKind)
                {
                    // A call writes only the function name; the body is written once in its
                    // FUNCTION block, which is why the FirstArray recursion below skips FUNCTION
                    // chips.
                    case (int)SubChips.FUNCTION:
                        SaveNewFunction(mSaveTempChip);
                        break;
                    case (int)SubChips.DCMOTOR:
                        SaveDirection();
                        break;
                    case (int)SubChips.SERVO:
                        SaveServo();
                        break;
                    case (int)SubChips.VOICE:
                        SaveVoice();
                        break;
                    case (int)SubChips.MATRIX:
                        SaveMatrix();
                        break;
                    case (int)SubChips.ON:
                        SaveON();
                        break;
                    case (int)SubChips.OFF:
                        SaveOFF();
                        break;
                    case (int)SubChips.VARIABLE:
                        SaveVariable();
                        break;
                    case (int)SubChips.CALCULATE:
                        SaveCalculator();
                        break;
                    case (int)SubChips.DELAY:
                        SaveDelay();
                        break;
                    case (int)SubChips.BREAK:
                        SaveBreak();
                        break;
                    case (int)SubChips.WHILE:
                        SaveWhile();
                        break;
                    case (int)SubChips.LOOP:
                        SaveLoop();
                        break;
                    case (int)SubChips.IF:
                        SaveIf();
                        break;
                    case (int)SubChips.REMOCON:
                        SaveRemocon();
                        break;
                    case (int)SubChips.REMOCON8:
                        SaveRemocon8Key();
                        break;
                    case (int)SubChips.BTREMOCON:
                        SaveBTRemocon();
                        break;
                    case (int)SubChips.BTREMOCON10:
                        SaveBTRemocon10();
                        break;
                    case (int)SubChips.IRSENSOR:
                        SaveSensor();
                        break;
                    case (int)SubChips.MagneticSENSOR:
                        SaveMagneticSensor();
                        break;
                    case (int)SubChips.PIRSENSOR:
                        SavePIRSensor();
                        break;
                    case (int)SubChips.TiltSENSOR:
                        SaveTiltSensor();
                        break;
                    case (int)SubChips.COLORSENSOR:
                        SaveColorSensor();
                        break;
                    case (int)SubChips.CONTACT:
                        SaveContact();
                        break;
                    case (int)SubChips.RAND:
                        SaveRand();
                        break;
                    //Auto End Chip이 여러 항목에 존재하기 때문에 If에 속한 부모 칩을 알고 있어야함
                    case (int)SubChips.IF_END:
                        SaveIfEND();
                        break;
                    // NONE and ELSE chips produce no text.
                    case (int)SubChips.NONE:
                        break;
                    case (int)SubChips.ELSE:
                        break;
                    // Every kind not listed above writes a closing brace for the block opened
                    // before it.
                    default:
                        SaveEND();
                        break;
                }

                // Body of a block chip, written right after the header and opening brace its Save
                // method wrote.
                if ((TempChip.FirstArray != null) && (TempChip.FirstArray.Count != 0) && (TempChip.GetSubChipKind != (int)SubChips.FUNCTION))
                {
                    CreateLinkedArraySnapShot(TempChip.FirstArray);
                }

                // A chip with a non-empty SecondArray closes the first branch and opens the else
                // branch here; that branch's own closing brace comes later from the IF_END chip
                // through SaveIfEND.
                if ((TempChip.SecondArray != null) && (TempChip.SecondArray.Count != 0))
                {
                    mStrSnapShot.AppendLine("    }");
                    mStrSnapShot.AppendLine("    else");
                    mStrSnapShot.AppendLine("    {");
                    CreateLinkedArraySnapShot(TempChip.SecondArray);
                }
            }
        }

        #region UnLinked Chip Save Functions
        /// <summary>
        /// Writes each loose chain in MainFrame.mUnLinkedChipArray as a PARTS block, classifying
        /// each chip by its PreChip and NextChip links. A lone chip becomes a complete block at
        /// once; a chain head opens a block with its position and starts collecting, middle chips
        /// are collected, and the tail is added, the whole run written and the block closed. A
        /// chain therefore has to appear contiguously, head to tail, in the array.
        /// </summary>
        private void CreateUnLinkedArraySnapShot()
        {
            BaseChip tempChip;
            ArrayList temp = new ArrayList();
            // Scroll offsets are added so the saved positions include the scrolled distance, as
            // WHEELXRATE and WHEELYRATE describe.
            int ScrollX = mParent.mHorizontalScroll.Value * WHEELXRATE;
            int ScrollY = mParent.mVerticalScroll.Value * WHEELYRATE;
            for (int i = 0; i < MainFrame.mUnLinkedChipArray.Count; i++)
            {
                tempChip = (BaseChip)MainFrame.mUnLinkedChipArray[i];
                // Lone chip: a full PARTS block holding only this chip.
                if ((tempChip.PreChip == null) && (tempChip.NextChip == null))
                {
                    mStrSnapShot.AppendLine("PARTS");
                    mStrSnapShot.AppendLine("{");
                    mStrSnapShot.AppendLine("POSITION " + (tempChip.Location.X + ScrollX).ToString() + " " + (tempChip.Location.Y + ScrollY).ToString());
                    temp.Add(tempChip);
                    CreateLinkedArraySnapShot(temp);
                    temp.Clear();
                    mStrSnapShot.AppendLine("}");
                    continue;
                }
                // Chain head: the block is opened with its position, and only the tail will close
                // it.
                if ((tempChip.PreChip == null) && (tempChip.NextChip != null))
                {
                    mStrSnapShot.AppendLine("PARTS");
                    mStrSnapShot.AppendLine("{");
                    mStrSnapShot.AppendLine("POSITION " + (tempChip.Location.X + ScrollX).ToString() + " " + (tempChip.Location.Y + ScrollY).ToString());

                    temp.Add(tempChip);
                    continue;
                }
                // Middle of a chain: only collected.
                if ((tempChip.PreChip != null) && (tempChip.NextChip != null))
                {
                    temp.Add(tempChip);
                    continue;
                }
                // Chain tail: the collected run is written in order and the block closed.
                if ((tempChip.PreChip != null) && (tempChip.NextChip == null))
                {
                    temp.Add(tempChip);
                    CreateLinkedArraySnapShot(temp);
                    temp.Clear();
                    mStrSnapShot.AppendLine("}");
                }
            }
        }
        #endregion

        #region Comment Save Functions
        /// <summary>
        /// Writes each comment as three lines: COMMENT, POINT with the scrolled position, and the
        /// name followed by the text. An empty text still leaves a trailing space after the name,
        /// which the tokenizer drops.
        /// </summary>
        private void CreateCommentSnapShot()
        {
            int ScrollX = mParent.mHorizontalScroll.Value * WHEELXRATE;
            int ScrollY = mParent.mVerticalScroll.Value * WHEELYRATE;
            for (int i = 0; i < MainFrame.mCommentArray.Count; i++)
            {
                mStrSnapShot.AppendLine("COMMENT");
                Garvoro.ClientArea.Comment.Comment tempComment = (Garvoro.ClientArea.Comment.Comment)MainFrame.mCommentArray[i];
                mStrSnapShot.AppendLine("POINT " + (tempComment.Location.X + ScrollX).ToString() + " " + (tempComment.Location.Y + ScrollY).ToString());
                if (tempComment.CommentText == String.Empty)
                {
                    mStrSnapShot.AppendLine(tempComment.CommentName + " ");
                }
                else
                {
                    mStrSnapShot.AppendLine(tempComment.CommentName + " " + tempComment.CommentText);
                }
            }
        }
        #endregion

        #region Chip Save Functions

        #region Execution Chip Save Functions
        /// <summary>
        /// Tokens CALL and the name; ParseCALL looks the name up among the functions already
        /// loaded.
        /// </summary>
        private void SaveNewFunction(BaseChip tempFunction)
        {
            mStrSnapShot.AppendLine("        CALL     " + tempFunction.Name.ToString());
        }

        /// <summary>
        /// Writes DIRECTION and exactly four entries, one per motor in order: ON, the motor number,
        /// F or B from DirectionFalg and the combo text, or just OFF. ParseDirection depends on
        /// this fixed count and order, e.g. ON 1 F 5, OFF, OFF, ON 4 B 3.
        /// </summary>
        private void SaveDirection()
        {
            Dlg_SetDirection tempChip = new Dlg_SetDirection();
            tempChip = (Dlg_SetDirection)mSaveTempChip.GetDialog;
            mStrSnapShot.AppendLine("DIRECTION");
            if (tempChip.Check1.Checked)
            {
                if (tempChip.DirectionFalg[0])
                {
                    mStrSnapShot.AppendLine("ON 1 F " + tempChip.Commbo1.Text);
                }
                else
                {
                    mStrSnapShot.AppendLine("ON 1 B " + tempChip.Commbo1.Text);
                }
            }
            else
            {
                mStrSnapShot.AppendLine("OFF");
            }
            if (tempChip.Check2.Checked)
            {
                if (tempChip.DirectionFalg[1])
                {
                    mStrSnapShot.AppendLine("ON 2 F " + tempChip.Commbo2.Text);
                }
                else
                {
                    mStrSnapShot.AppendLine("ON 2 B " + tempChip.Commbo2.Text);
                }
            }
            else
            {
                mStrSnapShot.AppendLine("OFF");
            }
            if (tempChip.Check3.Checked)
            {
                if (tempChip.DirectionFalg[2])
                {
                    mStrSnapShot.AppendLine("ON 3 F " + tempChip.Commbo3.Text);
                }
                else
                {
                    mStrSnapShot.AppendLine("ON 3 B " + tempChip.Commbo3.Text);
                }
            }
            else
            {
                mStrSnapShot.AppendLine("OFF");
            }
            if (tempChip.Check4.Checked)
            {
                if (tempChip.DirectionFalg[3])
                {
                    mStrSnapShot.AppendLine("ON 4 F " + tempChip.Commbo4.Text);
                }
                else
                {
                    mStrSnapShot.AppendLine("ON 4 B " + tempChip.Commbo4.Text);
                }
            }
            else
            {
                mStrSnapShot.AppendLine("OFF");
            }

        }

        /// <summary>
        /// Writes SERVO, five entries for positions 1 to 5 (ON, the number and the text box value,
        /// or OFF), then three fixed OFF entries. ParseServo rejects the snapshot with
        /// WRONG_OUTPORT if any of those last three is not OFF.
        /// </summary>
        private void SaveServo()
        {
            Dlg_SetServo tempDlg = new Dlg_SetServo();
            tempDlg = (Dlg_SetServo)mSaveTempChip.GetDialog;
            mStrSnapShot.AppendLine("SERVO");
            int i;
            for (i = 0; i < 5; i++)
            {
                if (tempDlg.CheckBox[i].Checked)
                {
                    mStrSnapShot.AppendLine("ON " + (i + 1).ToString() + " " + tempDlg.TextBox[i].Text);
                }
                else
                {
                    mStrSnapShot.AppendLine("OFF");
                }
            }
            int j;
            // The three trailing entries are always OFF, matching what ParseServo demands.
            for (j = 0; j < 3; j++)
            {
                mStrSnapShot.AppendLine("OFF");
            }

        }

        /// <summary>
        /// Stores the port as SelectedIndex + 1; ParseVoice rejects 6 or more and subtracts 1
        /// again.
        /// </summary>
        private void SaveVoice()
        {
            Dlg_SetVoice tempDlg = new Dlg_SetVoice();
            tempDlg = (Dlg_SetVoice)mSaveTempChip.GetDialog;
            mStrSnapShot.AppendLine("VOICE    " + ((tempDlg.Comport.SelectedIndex) + 1).ToString());
        }

        /// <summary>
        /// Packs the 5 by 7 ArrayMatrix into ten numbers: for row j, bit k of value j is set when
        /// cell (j,k) is 1 or 3, and bit k of value j+5 when it is 2 or 3. For example row 0 =
        /// 1,0,3,2,0,0,0 gives value 0 = 1+4 = 5 and value 5 = 4+8 = 12. DATA_TYPE is always 0,
        /// which selects this layout in ParseMatrix.
        /// </summary>
        private void SaveMatrix()
        {
            Dlg_SetMatrix tempDlg = new Dlg_SetMatrix();
            tempDlg = (Dlg_SetMatrix)mSaveTempChip.GetDialog;
            int[] savematrix = new int[10];
            mStrSnapShot.AppendLine("LED_MATRIX    " + ((tempDlg.ComboPort.SelectedIndex) + 1).ToString());
            mStrSnapShot.AppendLine("DATA_TYPE 0");
            int i, j, k;
            // Each pass over i rebuilds all ten values and writes only value i, so line i carries
            // the same number a single pass would give.
            for (i = 0; i < 10; i++)
            {
                for (j = 0; j < 5; j++)
                {
                    savematrix[j] = 0;
                    savematrix[j + 5] = 0;
                    for (k = 0; k < 7; k++)
                    {
                        if ((tempDlg.ArrayMatrix[j, k] == 1) || (tempDlg.ArrayMatrix[j, k] == 3))
                        {
                            savematrix[j] = savematrix[j] + (int)System.Math.Pow(2, k);
                        }
                        if ((tempDlg.ArrayMatrix[j, k] == 2) || (tempDlg.ArrayMatrix[j, k] == 3))
                        {
                            savematrix[j + 5] = savematrix[j + 5] + (int)System.Math.Pow(2, k);
                        }
                    }
                }
                mStrSnapShot.AppendLine("FONT_DATA " + i.ToString() + " " + savematrix[i].ToString());
            }
            // ParseMatrix maps rotate values 0 to 3 to the four matrix images.
            mStrSnapShot.AppendLine("ROTATE " + tempDlg.FlagRotate.ToString());
        }

        /// <summary>
        /// Writes PORT_ON followed by the 1-based numbers of the checked ports; flags T,F,T,F,F
        /// give PORT_ON 1 3.
        /// </summary>
        private void SaveON()
        {
            Dlg_SetOnOff tempDlg = new Dlg_SetOnOff(true);
            tempDlg = (Dlg_SetOnOff)mSaveTempChip.GetDialog;
            mStrSnapShot.Append("PORT_ON    ");
            for (int i = 0; i < 5; i++)
            {
                if (tempDlg.ChkFlag[i])
                {
                    mStrSnapShot.Append(" " + (i + 1));
                }
            }
            mStrSnapShot.AppendLine("");
        }

        /// <summary>
        /// Same layout as SaveON under the keyword PORT_OFF.
        /// </summary>
        private void SaveOFF()
        {
            Dlg_SetOnOff tempDlg = new Dlg_SetOnOff(false);
            tempDlg = (Dlg_SetOnOff)mSaveTempChip.GetDialog;
            mStrSnapShot.Append("PORT_OFF    ");
            for (int i = 0; i < 5; i++)
            {
                if (tempDlg.ChkFlag[i])
                {
                    mStrSnapShot.Append(" " + (i + 1));
                }
            }
            mStrSnapShot.AppendLine("");
        }

        /// <summary>
        /// Writes VAR name = value only when the variable combo's index is 2 or more; otherwise the
        /// line is VAR alone and ParseVariable links a chip with default settings.
        /// </summary>
        private void SaveVariable()
        {
            Dlg_SetVar tempDlg = new Dlg_SetVar();
            tempDlg = (Dlg_SetVar)mSaveTempChip.GetDialog;
            mStrSnapShot.Append("VAR    ");
            if (tempDlg.ComVar.SelectedIndex >= 2)
            {
                mStrSnapShot.Append((tempDlg.ComVar.Text + " = " + tempDlg.TxtVar.Text));
            }
            mStrSnapShot.AppendLine("");
        }

        /// <summary>
        /// Writes CALCULATE target = left op right, with the operator from Flag 0 to 3. An operand
        /// comes from its combo text when that combo's index is 2 or more and from the matching
        /// text box when it is 1; left index 1 with text 5, right variable y, target x and Flag 2
        /// give CALCULATE x = 5 * y. With no target chosen, or an operand combo at index 0, only
        /// the keyword is written.
        /// </summary>
        private void SaveCalculator()
        {
            Dlg_Calculate tempDlg = new Dlg_Calculate();
            tempDlg = (Dlg_Calculate)mSaveTempChip.GetDialog;
            char _calculator = '+';
            mStrSnapShot.Append("CALCULATE    ");
            switch (tempDlg.Flag)
            {
                case 0:
                    _calculator = '+';
                    break;
                case 1:
                    _calculator = '-';
                    break;
                case 2:
                    _calculator = '*';
                    break;
                case 3:
                    _calculator = '/';
                    break;
            }
            if (tempDlg.ComCal[2].SelectedIndex >= 1)
            {
                if ((tempDlg.ComCal[0].SelectedIndex >= 2) && ((tempDlg.ComCal[1].SelectedIndex >= 2)))
                {
                    mStrSnapShot.Append(tempDlg.ComCal[2].Text + " = " + tempDlg.ComCal[0].Text + " " + _calculator + " " + tempDlg.ComCal[1].Text);
                }
                else if ((tempDlg.ComCal[0].SelectedIndex == 1) && ((tempDlg.ComCal[1].SelectedIndex >= 2)))
                {
                    mStrSnapShot.Append(tempDlg.ComCal[2].Text + " = " + tempDlg.TxtCal[0].Text + " " + _calculator + " " + tempDlg.ComCal[1].Text);
                }
                else if ((tempDlg.ComCal[0].SelectedIndex >= 2) && ((tempDlg.ComCal[1].SelectedIndex == 1)))
                {
                    mStrSnapShot.Append(tempDlg.ComCal[2].Text + " = " + tempDlg.ComCal[0].Text + " " + _calculator + " " + tempDlg.TxtCal[1].Text);
                }
                else if ((tempDlg.ComCal[0].SelectedIndex == 1) && ((tempDlg.ComCal[1].SelectedIndex == 1)))
                {
                    mStrSnapShot.Append(tempDlg.ComCal[2].Text + " = " + tempDlg.TxtCal[0].Text + " " + _calculator + " " + tempDlg.TxtCal[1].Text);
                }
            }
            mStrSnapShot.AppendLine("");
        }

        /// <summary>
        /// Writes the text box content unchanged; ParseDelay reads it with the en-US number format.
        /// </summary>
        private void SaveDelay()
        {
            Dlg_SetDelay tempDlg = new Dlg_SetDelay();
            tempDlg = (Dlg_SetDelay)mSaveTempChip.GetDialog;
            mStrSnapShot.AppendLine("DELAY    " + tempDlg.TxtDelay.Text);
        }

        private void SaveBreak()
        {
            mStrSnapShot.AppendLine("BREAK");
        }

        /// <summary>
        /// Writes WHILE, an optional parenthesised condition, then the opening brace. Without a
        /// condition nothing ends the WHILE line, so the brace lands on the same line and
        /// ParseWhile finds { right after WHILE, which it reads as the infinite form. The right
        /// side is the text box when the second combo's index is 1 and a variable name when it is
        /// above 1.
        /// </summary>
        private void SaveWhile()
        {
            Dlg_SetWhile tempDlg = new Dlg_SetWhile();
            tempDlg = (Dlg_SetWhile)mSaveTempChip.GetDialog;
            string _calculator = "==";
            mStrSnapShot.Append("    WHILE    ");
            // Flags 1 to 6 map to the six comparisons; any other flag keeps ==, which only matters
            // if a condition is written.
            switch (tempDlg.Flag)
            {
                case 1:
                    _calculator = "==";
                    break;
                case 2:
                    _calculator = "<>";
                    break;
                case 3:
                    _calculator = "<";
                    break;
                case 4:
                    _calculator = "<=";
                    break;
                case 5:
                    _calculator = ">";
                    break;
                case 6:
                    _calculator = ">=";
                    break;

            }
            if ((tempDlg.ComWhile[0].SelectedIndex > 0) && (tempDlg.ComWhile[1].SelectedIndex == 1))
            {
                mStrSnapShot.Append("(" + tempDlg.ComWhile[0].SelectedItem.ToString() + " " + _calculator + " " + tempDlg.TxtWhile.Text + ")");
                mStrSnapShot.AppendLine("");
            }
            else if ((tempDlg.ComWhile[0].SelectedIndex > 0) && (tempDlg.ComWhile[1].SelectedIndex > 1))
            {
                mStrSnapShot.Append("(" + tempDlg.ComWhile[0].SelectedItem.ToString() + " " + _calculator + " " + tempDlg.ComWhile[1].SelectedItem.ToString() + ")");
                mStrSnapShot.AppendLine("");
            }
            mStrSnapShot.AppendLine("    {");

        }

        /// <summary>
        /// Writes the repeat count as typed, then the brace; ParseLoop copies it back as text.
        /// </summary>
        private void SaveLoop()
        {
            Dlg_SetLoop tempDlg = new Dlg_SetLoop();
            tempDlg = (Dlg_SetLoop)mSaveTempChip.GetDialog;
            mStrSnapShot.AppendLine("    LOOP    " + tempDlg.TxtLoop.Text);
            mStrSnapShot.AppendLine("    {");
        }

        /// <summary>
        /// Writes one of four IF forms: an input-port test when ChkFlag is false; a bare IF when
        /// either variable combo has no selection; or a variable, the comparison picked by ImgFlag,
        /// and a literal (combo index 1) or a second variable (index 2 or more). The port gets a
        /// leading 0, so index 2 gives INPUT_PORT 03, which Convert.ToInt16 in ParseIfElse turns
        /// back into index 2.
        /// </summary>
        private void SaveIf()
        {
            Dlg_SetIfElse tempDlg = new Dlg_SetIfElse();
            tempDlg = (Dlg_SetIfElse)mSaveTempChip.GetDialog;

            string[] _calculator = new string[6] { "==", "<>", "<", "<=", ">", ">=" };

            if (tempDlg.ChkFlag == false)
            {
                mStrSnapShot.AppendLine("    IF     (INPUT_PORT 0" + ((tempDlg.ComIfElse[0].SelectedIndex) + 1).ToString() + ")");
            }
            else if ((tempDlg.ComIfElse[1].SelectedIndex < 1) || (tempDlg.ComIfElse[2].SelectedIndex < 1))
            {
                // Bare IF: the brace follows on the next line and ParseIfElse reads the immediate
                // { as a variable test with nothing selected.
                mStrSnapShot.AppendLine("    IF    ");
            }
            else if ((tempDlg.ComIfElse[1].SelectedIndex >= 1) && (tempDlg.ComIfElse[2].SelectedIndex == 1))
            {
                mStrSnapShot.AppendLine("    IF     (" + tempDlg.ComIfElse[1].Text + " " + _calculator[tempDlg.ImgFlag] + " " + tempDlg.TxtIfElse.Text + ")");
            }
            else if ((tempDlg.ComIfElse[1].SelectedIndex >= 1) && (tempDlg.ComIfElse[2].SelectedIndex >= 2))
            {
                mStrSnapShot.AppendLine("    IF     (" + tempDlg.ComIfElse[1].Text + " " + _calculator[tempDlg.ImgFlag] + " " + tempDlg.ComIfElse[2].Text + ")");
            }

            mStrSnapShot.AppendLine("    {");

        }

        /// <summary>
        /// Writes the port line and the opening brace, then a KEY line inside the block with the
        /// 1-based numbers of the five keys whose ImgFlag is set; ParseKEY applies that line to the
        /// remote chip parsed just before it.
        /// </summary>
        private void SaveRemocon()
        {
            Dlg_SetRemocon tempDlg = new Dlg_SetRemocon();
            tempDlg = (Dlg_SetRemocon)mSaveTempChip.GetDialog;
            mStrSnapShot.AppendLine("    REMOCON    (INPUT_PORT " + ((tempDlg.ComRemocon.SelectedIndex) + 1).ToString() + ")");
            mStrSnapShot.AppendLine("    {");
            mStrSnapShot.Append("KEY");
            for (int i = 0; i < 5; i++)
            {
                if (tempDlg.ImgFlag[i])
                {
                    mStrSnapShot.Append(" " + (i + 1));
                }
            }
            mStrSnapShot.AppendLine("");
        }

        /// <summary>
        /// Same layout as SaveRemocon for the eight-key dialog, with the keyword KEY8 and the keys
        /// taken from getPressedKey.
        /// </summary>
        private void SaveRemocon8Key()
        {
            Dlg_SetRemocon8Key tempDlg = new Dlg_SetRemocon8Key();
            tempDlg = (Dlg_SetRemocon8Key)mSaveTempChip.GetDialog;
            mStrSnapShot.AppendLine("    REMOCON8Key    (INPUT_PORT " + ((tempDlg.com_remocon.SelectedIndex) + 1).ToString() + ")");
            mStrSnapShot.AppendLine("    {");
            mStrSnapShot.Append("KEY8");
            for (int i = 0; i < 8; i++)
            {
                if (tempDlg.getPressedKey(i))
                {
                    mStrSnapShot.Append(" " + (i + 1));
                }
            }
            mStrSnapShot.AppendLine("");
        }

        /// <summary>
        /// This remote has no port: the header and brace are followed by a BTKEY line with the
        /// 1-based numbers of the twelve keys whose ImgFlag is set, e.g. BTKEY 2 11.
        /// </summary>
        private void SaveBTRemocon()
        {
            Dlg_SetBluetoothRemocon tempDlg = new Dlg_SetBluetoothRemocon();
            tempDlg = (Dlg_SetBluetoothRemocon)mSaveTempChip.GetDialog;
            mStrSnapShot.AppendLine("    BTREMOCON");
            mStrSnapShot.AppendLine("    {");
            mStrSnapShot.Append("BTKEY");
            for (int i = 0; i < 12; i++)
            {
                if (tempDlg.ImgFlag[i])
                {
                    mStrSnapShot.Append(" " + (i + 1));
                }
            }
            mStrSnapShot.AppendLine("");
        }

        /// <summary>
        /// Same as SaveBTRemocon with the keywords BTREMOCON10 and BT10KEY.
        /// </summary>
        private void SaveBTRemocon10()
        {
            Dlg_SetBluetoothRemocon10Key tempDlg = new Dlg_SetBluetoothRemocon10Key();
            tempDlg = (Dlg_SetBluetoothRemocon10Key)mSaveTempChip.GetDialog;
            mStrSnapShot.AppendLine("    BTREMOCON10");
            mStrSnapShot.AppendLine("    {");
            mStrSnapShot.Append("BT10KEY");
            for (int i = 0; i < 12; i++)
            {
                if (tempDlg.ImgFlag[i])
                {
                    mStrSnapShot.Append(" " + (i + 1));
                }
            }
            mStrSnapShot.AppendLine("");
        }
        #endregion

        #region Sensor Save Functions
        /// <summary>
        /// Writes the port as SelectedIndex + 1 and the text of the selected state item, then opens
        /// the block. The four sensor writers that share Dlg_SetIR differ only in keyword, and
        /// their readers map the state text ON to index 0 and any other text to index 1.
        /// </summary>
        private void SaveSensor()
        {
            Dlg_SetIR tempDlg = new Dlg_SetIR();
            tempDlg = (Dlg_SetIR)mSaveTempChip.GetDialog;
            mStrSnapShot.AppendLine("    IR_SENSOR (INPUT_PORT " + ((tempDlg.ComIr[0].SelectedIndex) + 1).ToString() + ") " + tempDlg.ComIr[1].SelectedItem.ToString());
            mStrSnapShot.AppendLine("    {");
        }

        /// <summary>
        /// Same layout as SaveSensor under Magnetic_SENSOR.
        /// </summary>
        private void SaveMagneticSensor()
        {
            Dlg_SetIR tempDlg = new Dlg_SetIR();
            tempDlg = (Dlg_SetIR)mSaveTempChip.GetDialog;
            mStrSnapShot.AppendLine("    Magnetic_SENSOR (INPUT_PORT " + ((tempDlg.ComIr[0].SelectedIndex) + 1).ToString() + ") " + tempDlg.ComIr[1].SelectedItem.ToString());
            mStrSnapShot.AppendLine("    {");
        }

        /// <summary>
        /// Same layout as SaveSensor under PIR_SENSOR.
        /// </summary>
        private void SavePIRSensor()
        {
            Dlg_SetIR tempDlg = new Dlg_SetIR();
            tempDlg = (Dlg_SetIR)mSaveTempChip.GetDialog;
            mStrSnapShot.AppendLine("    PIR_SENSOR (INPUT_PORT " + ((tempDlg.ComIr[0].SelectedIndex) + 1).ToString() + ") " + tempDlg.ComIr[1].SelectedItem.ToString());
            mStrSnapShot.AppendLine("    {");
        }

        /// <summary>
        /// Same layout as SaveSensor under Tilt_SENSOR.
        /// </summary>
        private void SaveTiltSensor()
        {
            Dlg_SetIR tempDlg = new Dlg_SetIR();
            tempDlg = (Dlg_SetIR)mSaveTempChip.GetDialog;
            mStrSnapShot.AppendLine("    Tilt_SENSOR (INPUT_PORT " + ((tempDlg.ComIr[0].SelectedIndex) + 1).ToString() + ") " + tempDlg.ComIr[1].SelectedItem.ToString());
            mStrSnapShot.AppendLine("    {");
        }

        /// <summary>
        /// Writes the colour as a fixed English name picked by ComboColor's index 0 to 5;
        /// ParseColorSensor maps the same names back, so both lists have to stay in the same order.
        /// </summary>
        private void SaveColorSensor()
        {
            Dlg_SetColor tempDlg = new Dlg_SetColor();
            tempDlg = (Dlg_SetColor)mSaveTempChip.GetDialog;
            mStrSnapShot.AppendLine("    Color_SENSOR (INPUT_PORT " + ((tempDlg.ComboPort.SelectedIndex) + 1).ToString() + ") " + new[] { "White", "Yellow", "Red", "Green", "Blue", "Black" }[tempDlg.ComboColor.SelectedIndex]);
            mStrSnapShot.AppendLine("    {");
        }

        /// <summary>
        /// Same layout as SaveSensor, using the contact switch dialog's two combos.
        /// </summary>
        private void SaveContact()
        {
            Dlg_SetContact tempDlg = new Dlg_SetContact();
            tempDlg = (Dlg_SetContact)mSaveTempChip.GetDialog;
            mStrSnapShot.AppendLine("    CONTACT_SW (INPUT_PORT " + ((tempDlg.ComContact[0].SelectedIndex) + 1).ToString() + ") " + tempDlg.ComContact[1].SelectedItem.ToString());
            mStrSnapShot.AppendLine("    {");
        }

        /// <summary>
        /// Parses the text box with en-US formatting and stores ten times its value, so 1.5 becomes
        /// INPUT_DELAY 15; ParseRand divides by 10 and shows one decimal. The trailing ON token is
        /// consumed by ParseRand.
        /// </summary>
        private void SaveRand()
        {
            NumberFormatInfo numberFormat = new CultureInfo("en-US", false).NumberFormat;
            Dlg_SetRandom tempDlg = new Dlg_SetRandom();
            tempDlg = (Dlg_SetRandom)mSaveTempChip.GetDialog;

            string aux = tempDlg.TxtRandom.Text;
            double d = double.Parse(aux, numberFormat);

            mStrSnapShot.AppendLine("    RAND (INPUT_DELAY " + ((d * 10).ToString() + ") ON"));
            mStrSnapShot.AppendLine("    {");
        }
        #endregion

        #region "Auto End" is not a real chip
        /// <summary>
        /// Closes an IF's branches. If the parent IF has no else chips, CreateLinkedArraySnapShot
        /// wrote no else, so this writes the first branch's brace, an empty else block and its
        /// brace; otherwise the else block is already open and only its brace is needed. Either way
        /// every IF reaches the loader with an else block, which ParseBlockEnd's ELSE case uses to
        /// link the NoEndChip.
        /// </summary>
        private void SaveIfEND()
        {
            Dlg_SetIfElse tempDlg = new Dlg_SetIfElse();
            tempDlg = (Dlg_SetIfElse)mSaveTempChip.GetDialog;
            if ((mSaveTempChip.ParentChip.SecondArray == null) || (mSaveTempChip.ParentChip.SecondArray.Count == 0))
            {
                mStrSnapShot.AppendLine("    }");
                mStrSnapShot.AppendLine("    else");
                mStrSnapShot.AppendLine("    {");
                mStrSnapShot.AppendLine("    }");
            }
            else
            {
                mStrSnapShot.AppendLine("    }");
            }
        }
        #endregion

        /// <summary>
        /// Closing brace for the block opened by the preceding block chip.
        /// </summary>
        private void SaveEND()
        {
            mStrSnapShot.AppendLine("    }");
        }
        #endregion

        #region Undo/Redo Stack Functions
        /// <summary>
        /// Overwrites the recent file with strProgram. Opening the writer happens outside the try,
        /// so a failure to open reaches the caller; failures while writing or closing are ignored.
        /// </summary>
        public void AutoSave(string strProgram)
        {
            StreamWriter autoSaveWriter = new StreamWriter(mAutoSaveFilePath);
            try
            {
                autoSaveWriter.Write(strProgram);
                autoSaveWriter.Close();
            }
            catch { }
        }

        /// <summary>
        /// Records the current canvas as the newest undo entry and autosaves it. Any new snapshot
        /// empties the redo stack; when ListSize entries are stored, the oldest at Last is dropped
        /// first, so the list never passes 30.
        /// </summary>
        public void PushUnDo()
        {
            string programString = string.Empty;

            // A new snapshot starts a new history, so states that were undone can no longer be
            // redone.
            if (mReDoStack.Count > 0)
                mReDoStack.Clear();

            if (mStackLinkedList.Count < ListSize)
            {
                CreateSnapShot();
                programString = mStrSnapShot.ToString();
                // AddFirst keeps the newest state at First, which PopUnDo reads.
                mStackLinkedList.AddFirst(programString);
            }
            else
            {
                mStackLinkedList.RemoveLast();
                CreateSnapShot();
                programString = mStrSnapShot.ToString();
                mStackLinkedList.AddFirst(programString);
            }

            // CreateSnapShot only appends, so the builder is emptied before the next snapshot.
            mStrSnapShot.Remove(0, mStrSnapShot.Length);
            AutoSave(programString);
        }

        /// <summary>
        /// Adds an existing snapshot string as the newest entry with the same eviction rule but
        /// leaves the redo stack alone; PopReDo uses it to return a redone state to the undo list.
        /// </summary>
        public void PushUnDo(string item)
        {
            if (mStackLinkedList.Count < ListSize)
            {
                mStackLinkedList.AddFirst(item);
            }
            else
            {
                mStackLinkedList.RemoveLast();
                mStackLinkedList.AddFirst(item);
            }

            AutoSave(item);
        }

        /// <summary>
        /// Splits item into tokens the same way LoadSnapShot does, appending them to
        /// mStrParsedList, and returns false.
        /// </summary>
        private bool FunctionDeleteCheck(string item)
        {
            bool functionDeleteFlag = false;

            char[] delimiterChars = { ' ' };
            string writeString = string.Empty;
            string strLine = string.Empty;
            StringReader strReader = new StringReader(item);
            while ((strLine = strReader.ReadLine()) != null)
            {
                foreach (string s in strLine.Split(delimiterChars))
                {
                    if (s != "")
                    {
                        writeString = null;
                        foreach (char c in s)
                        {
                            if (c != '(' && c != ')')
                                writeString = writeString + c;
                        }
                        mStrParsedList.Add(writeString);
                    }
                }
            }
            return functionDeleteFlag;
        }

        /// <summary>
        /// Undoes one step: the newest entry, the state on screen, goes to the redo stack and is
        /// removed, then the entry below it is loaded and autosaved. With nothing below, a minimal
        /// program with an empty MAIN block is loaded. Does nothing when the undo list is empty.
        /// </summary>
        public void PopUnDo()
        {
            bool functionDeleteFlag = false;
            string undoProgramString = string.Empty;
            string programString = string.Empty;

            if (mStackLinkedList.Count > 0)
            {
                undoProgramString = mStackLinkedList.First.Value;
                // PushReDo autosaves this state, but the AutoSave after loading overwrites the
                // file with the state actually shown.
                PushReDo(undoProgramString);

                functionDeleteFlag = FunctionDeleteCheck(undoProgramString);
                mStackLinkedList.RemoveFirst();

                if (mStackLinkedList.First != null)
                {
                    programString = mStackLinkedList.First.Value;
                }
                else
                {
                    // Smallest text ParseVerCheck accepts; loading it leaves only the start chip
                    // in the main chain.
                    programString = "RogicCode\r\n004\r\nMAIN\r\n{\r\n}\r\n";
                }

                LoadSnapShot(programString, functionDeleteFlag);
                AutoSave(programString);
            }
        }

        /// <summary>
        /// Pushes a state onto the redo stack and autosaves it.
        /// </summary>
        public void PushReDo(string item)
        {
            mReDoStack.Push(item);
            AutoSave(item);
        }

        /// <summary>
        /// Redoes one step: pops the latest undone state, loads it and pushes it back as the newest
        /// undo entry without clearing redo. After edits A, B, C the undo list is C,B,A; an undo
        /// loads B with C on redo, and a redo loads C and restores C,B,A.
        /// </summary>
        public void PopReDo()
        {
            string programString = string.Empty;

            if (mReDoStack.Count > 0)
            {
                programString = mReDoStack.Pop();
                LoadSnapShot(programString, false);

                PushUnDo(programString);
                AutoSave(programString);
            }
        }
        #endregion

        /// <summary>
        /// Empties every MainFrame collection the loader fills and resets the loader's own state,
        /// so a snapshot replaces the canvas instead of merging with it. Comments are disposed
        /// before their list is cleared, and each function slot is emptied but kept. mListHead is
        /// reset later by ParseVerCheck.
        /// </summary>
        private void InitSnapShot()
        {
            MainFrame.mLinkedChipArray.Clear();
            MainFrame.mUnLinkedChipArray.Clear();
            MainFrame.mVarArray.Clear();

            MainFrame.mCommentIndex = 0;

            for (int i = 0; i < MainFrame.mCommentArray.Count; i++)
            {
                Garvoro.ClientArea.Comment.Comment tempComment = (Garvoro.ClientArea.Comment.Comment)MainFrame.mCommentArray[i];
                tempComment.Dispose();
            }
            MainFrame.mCommentArray.Clear();

            foreach (ArrayList temp in MainFrame.mUserFunctionArray)
            {
                temp.Clear();
            }

            // Function counter restarts at 1; ParseFunction adds one per FUNCTION block.
            MainFrame.mFunctionCnt[0] = 1;

            // Keeps only the first image of the function button; ParseFunction adds one image per
            // loaded function.
            mParent.ButtonFunction.GetbasechipArray.RemoveRange(1, mParent.ButtonFunction.GetbasechipArray.Count - 1);
            mLoadSnapShotList.Clear();
            mParsedListKind.Clear();
            mStrParsedList.Clear();
            mFunctionCount = -1;
        }

        /// <summary>
        /// Shows a localised information box for WRONG_OUTPORT; any other code shows nothing.
        /// </summary>
        private void ErrorMessage(int eCode)
        {
            switch (eCode)
            {
                case (int)ERROR_CODE.WRONG_OUTPORT:
                    MessageBox.Show(MainFrame.mResource.GetString("STR_WRONG_OUTPORT"),
                        MainFrame.mResource.GetString("STR_INFORMATION"),
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;
            }
        }
        /// <summary>
        /// Replaces the canvas with the program in item. Each line is split on spaces, empty tokens
        /// are dropped and every ( and ) is removed, so IF (x == 3) yields IF, x, == and 3. Parsing
        /// starts with the main chain as target; afterwards each loaded function body is re-stamped
        /// with its owner name, both chip arrays are repositioned and the frame is redrawn.
        /// </summary>
        private void LoadSnapShot(string item, bool mode)
        {
            char[] delimiterChars = { ' ' };
            string writeString = string.Empty;
            string strLine = string.Empty;
            StringReader strReader = new StringReader(item);
            // InitSnapShot runs before tokenising because it also clears mStrParsedList.
            InitSnapShot();
            while ((strLine = strReader.ReadLine()) != null)
            {
                foreach (string s in strLine.Split(delimiterChars))
                {
                    if (s != "")
                    {
                        writeString = null;
                        foreach (char c in s)
                        {
                            if (c != '(' && c != ')')
                                writeString = writeString + c;
                        }
                        mStrParsedList.Add(writeString);
                    }
                }
            }

            mListTail = mStrParsedList.Count;
            // ParseVerCheck adds the start chip to this list, so the first MAIN chip always has a
            // predecessor.
            mLoadSnapShotList = MainFrame.mLinkedChipArray;
            ParsingSnapShot();

            // Only the first 15 user-function slots are visited. CombineLink's FUNCTION case
            // copies mLastChip.Name, and chips inside nested blocks are linked under CONDITION or
            // ELSE without it; this pass sets BelongFunction throughout each body, nested blocks
            // included.
            for (int funcIter = 0; funcIter < 15; funcIter++)
            {
                if (MainFrame.mUserFunctionArray[funcIter].Count > 0)
                {
                    BaseChip chip = (BaseChip)MainFrame.mUserFunctionArray[funcIter][0];
                    ReSortingFunction(chip.FirstArray, chip.Name.ToString());
                }
            }
            // Layout and redraw happen once, after every chip is linked.
            mParent.RePosition(MainFrame.mLinkedChipArray);
            mParent.RePosition(MainFrame.mUnLinkedChipArray);

            mParent.mImageInitailizeFlag = false;
            mParent.Invalidate();
        }

        /// <summary>
        /// Recursively sets BelongFunction to paramFuncName on chips whose kinds lie between WHILE
        /// and RAND or between DCMOTOR and BREAK in SubChips, descending into FirstArray of the
        /// first group and also SecondArray of IF chips. BelongFunction is cleared and refilled in
        /// place rather than replaced. ParseCALL also runs it on each cloned function body; ReDraw
        /// is called after every chip.
        /// </summary>
        private void ReSortingFunction(ArrayList paramArrList, string paramFuncName)
        {
            for (int i = 0; i < paramArrList.Count; i++)
            {
                BaseChip chip = (BaseChip)paramArrList[i];
                if (chip.GetSubChipKind >= (int)SubChips.WHILE &&
                    chip.GetSubChipKind <= (int)SubChips.RAND)
                {
                    chip.BelongFunction.Remove(0, chip.BelongFunction.Length);
                    chip.BelongFunction.Append(paramFuncName);
                    if (chip.GetSubChipKind == (int)SubChips.IF)
                    {
                        ReSortingFunction(chip.FirstArray, paramFuncName);
                        ReSortingFunction(chip.SecondArray, paramFuncName);
                    }
                    else
                    {
                        ReSortingFunction(chip.FirstArray, paramFuncName);
                    }
                }
                else if (chip.GetSubChipKind >= (int)SubChips.DCMOTOR &&
                         chip.GetSubChipKind <= (int)SubChips.BREAK)
                {
                    chip.BelongFunction.Remove(0, chip.BelongFunction.Length);
                    chip.BelongFunction.Append(paramFuncName);
                }
                mParent.ReDraw();
            }
        }

        /// <summary>
        /// Reads tokens from mListHead until mListTail and dispatches on keywords; each parse
        /// method moves mListHead past what it consumed. Block kinds are pushed after the parse
        /// method returns, so the CombineLink call inside it still links the new block chip into
        /// the enclosing block. Tokens no case names, such as a number a parser left unread, are
        /// skipped one at a time by the default case.
        /// </summary>
        private void ParsingSnapShot()
        {
            ParseVerCheck();
            while (mListHead < mListTail)
            {
                switch (mStrParsedList[mListHead])
                {
                    case "MAIN":
                        ParseMain();
                        mParsedListKind.Push((int)ParsedKind.MAINTOP);
                        break;
                    case "PARTS":
                        ParseParts();
                        mParsedListKind.Push((int)ParsedKind.UNLINKED);
                        break;
                    case "COMMENT":
                        ParseCOMMENT();
                        break;
                    case "FUNCTION":
                        ParseFunction();
                        mParsedListKind.Push((int)ParsedKind.FUNCTION);
                        break;
                    case "DIRECTION":
                        ParseDirection();
                        break;
                    case "SERVO":
                        ParseServo();
                        // A rejected port ends parsing at once, leaving the chips built so far;
                        // LoadSnapShot still repositions and redraws them.
                        if (mErrorCode == (int)ERROR_CODE.WRONG_OUTPORT)
                        {
                            ErrorMessage((int)ERROR_CODE.WRONG_OUTPORT);
                            mErrorCode = 0;
                            return;
                        }
                        break;
                    case "VOICE":
                        ParseVoice();
                        if (mErrorCode == (int)ERROR_CODE.WRONG_OUTPORT)
                        {
                            ErrorMessage((int)ERROR_CODE.WRONG_OUTPORT);
                            mErrorCode = 0;
                            return;
                        }
                        break;
                    case "LED_MATRIX":
                        ParseMatrix();
                        if (mErrorCode == (int)ERROR_CODE.WRONG_OUTPORT)
                        {
                            ErrorMessage((int)ERROR_CODE.WRONG_OUTPORT);
                            mErrorCode = 0;
                            return;
                        }
                        break;
                    case "PORT_ON":
                        ParseSetON();
                        if (mErrorCode == (int)ERROR_CODE.WRONG_OUTPORT)
                        {
                            ErrorMessage((int)ERROR_CODE.WRONG_OUTPORT);
                            mErrorCode = 0;
                            return;
                        }
                        break;
                    case "PORT_OFF":
                        ParseSetOFF();
                        if (mErrorCode == (int)ERROR_CODE.WRONG_OUTPORT)
                        {
                            ErrorMessage((int)ERROR_CODE.WRONG_OUTPORT);
                            mErrorCode = 0;
                            return;
                        }
                        break;
                    case "VAR":
                        ParseVariable();
                        break;
                    case "CALCULATE":
                        ParseCalculate();
                        break;
                    case "DELAY":
                        ParseDelay();
                        break;
                    case "BREAK":
                        ParseBreak();
                        break;
                    case "WHILE":
                        ParseWhile();
                        mParsedListKind.Push((int)ParsedKind.CONDITION);
                        break;
                    case "LOOP":
                        ParseLoop();
                        mParsedListKind.Push((int)ParsedKind.CONDITION);
                        break;
                    case "IF":
                        ParseIfElse();
                        mParsedListKind.Push((int)ParsedKind.CONDITION);
                        break;
                    // The writers produce lowercase else; uppercase ELSE is read the same way.
                    case "else":
                        ParseIfElse();
                        mParsedListKind.Push((int)ParsedKind.ELSE);
                        break;
                    case "ELSE":
                        ParseIfElse();
                        mParsedListKind.Push((int)ParsedKind.ELSE);
                        break;
                    case "REMOCON":
                        ParseRemocon();
                        mParsedListKind.Push((int)ParsedKind.CONDITION);
                        break;
                    case "KEY":
                        ParseKEY();
                        break;
                    case "REMOCON8Key":
                        ParseRemocon8Key();
                        mParsedListKind.Push((int)ParsedKind.CONDITION);
                        break;
                    case "KEY8":
                        ParseKEY8();
                        break;
                    case "BTREMOCON":
                        ParseBTRemocon();
                        mParsedListKind.Push((int)ParsedKind.CONDITION);
                        break;
                    case "BTREMOCON10":
                        ParseBTRemocon10();
                        mParsedListKind.Push((int)ParsedKind.CONDITION);
                        break;
                    case "BTKEY":
                        ParseBTKEY();
                        break;
                    case "BT10KEY":
                        ParseBT10KEY();
                        break;
                    case "IR_SENSOR":
                        ParseIR();
                        mParsedListKind.Push((int)ParsedKind.CONDITION);
                        break;
                    case "Magnetic_SENSOR":
                        ParseMagneticSensor();
                        mParsedListKind.Push((int)ParsedKind.CONDITION);
                        break;
                    case "PIR_SENSOR":
                        ParsePIRSensor();
                        mParsedListKind.Push((int)ParsedKind.CONDITION);
                        break;
                    case "Tilt_SENSOR":
                        ParseTiltSensor();
                        mParsedListKind.Push((int)ParsedKind.CONDITION);
                        break;
                    case "Color_SENSOR":
                        ParseColorSensor();
                        mParsedListKind.Push((int)ParsedKind.CONDITION);
                        break;
                    case "CONTACT_SW":
                        ParseContact();
                        mParsedListKind.Push((int)ParsedKind.CONDITION);
                        break;
                    case "RAND":
                        ParseRand();
                        mParsedListKind.Push((int)ParsedKind.CONDITION);
                        break;
                    case "{":
                        ParseBlockStart();
                        break;
                    case "}":
                        ParseBlockEnd();
                        break;
                    case "POSITION":
                        ParsePosition();
                        break;
                    case "CALL":
                        ParseCALL();
                        break;
                    // Skips the current token without building anything.
                    default:
                        mListHead++;
                        break;
                }
            }
        }

        /// <summary>
        /// Appends chip to mLoadSnapShotList and links it according to the innermost open block,
        /// the top of mParsedListKind, since a Stack enumerates from its top. Normally the chip
        /// links to the list's current last chip. The first chip of a function body or condition
        /// block links from mLastChip's NextChip, the first chip of an else branch from its
        /// NoNextChip, and the first chip of a loose chain is only positioned.
        /// </summary>
        private void CombineLink(BaseChip chip)
        {
            switch (mParsedListKind.ElementAt(0))
            {
                // The main chain already holds the start chip, so a last chip always exists here.
                case (int)ParsedKind.MAINTOP:
                    chip.PreChip = (BaseChip)mLoadSnapShotList[(mLoadSnapShotList.Count) - 1];
                    BaseChip TempChip = (BaseChip)mLoadSnapShotList[(mLoadSnapShotList.Count) - 1];
                    mLoadSnapShotList.Add(chip);
                    TempChip.NextChip = chip;
                    break;
                case (int)ParsedKind.UNLINKED:
                    // Chain start: placed at the position from the PARTS header and left without a
                    // predecessor.
                    if (mUnLinkedStartFlag)
                    {
                        chip.Location = new Point(mLocationX, mLocationY);
                        mLoadSnapShotList.Add(chip);
                        mUnLinkedStartFlag = false;
                        break;
                    }
                    chip.PreChip = (BaseChip)mLoadSnapShotList[(mLoadSnapShotList.Count) - 1];
                    BaseChip TempChip1 = (BaseChip)mLoadSnapShotList[(mLoadSnapShotList.Count) - 1];
                    mLoadSnapShotList.Add(chip);
                    TempChip1.NextChip = chip;
                    break;
                // Chips at the top level of a function body take mLastChip.Name as their owner;
                // LoadSnapShot re-stamps it for the whole body afterwards.
                case (int)ParsedKind.FUNCTION:
                    chip.BelongFunction = mLastChip.Name;
                    if (mLoadSnapShotList.Count == 0)
                    {
                        chip.PreChip = mLastChip;
                        mLoadSnapShotList.Add(chip);
                        mLastChip.NextChip = chip;
                        break;
                    }
                    chip.PreChip = (BaseChip)mLoadSnapShotList[(mLoadSnapShotList.Count) - 1];
                    BaseChip TempChip2 = (BaseChip)mLoadSnapShotList[(mLoadSnapShotList.Count) - 1];
                    mLoadSnapShotList.Add(chip);
                    TempChip2.NextChip = chip;
                    break;
                // An empty condition body links its first chip from the block chip held in
                // mLastChip.
                case (int)ParsedKind.CONDITION:
                    if (mLoadSnapShotList.Count == 0)
                    {
                        chip.PreChip = mLastChip;
                        mLoadSnapShotList.Add(chip);
                        mLastChip.NextChip = chip;
                        break;
                    }
                    chip.PreChip = (BaseChip)mLoadSnapShotList[(mLoadSnapShotList.Count) - 1];
                    BaseChip TempChip3 = (BaseChip)mLoadSnapShotList[(mLoadSnapShotList.Count) - 1];
                    mLoadSnapShotList.Add(chip);
                    TempChip3.NextChip = chip;
                    break;
                // The first chip of an else branch hangs off the IF's NoNextChip rather than its
                // NextChip.
                case (int)ParsedKind.ELSE:
                    if (mLoadSnapShotList.Count == 0)
                    {
                        chip.PreChip = mLastChip;
                        mLoadSnapShotList.Add(chip);
                        mLastChip.NoNextChip = chip;
                        break;
                    }
                    chip.PreChip = (BaseChip)mLoadSnapShotList[(mLoadSnapShotList.Count) - 1];
                    BaseChip TempChip4 = (BaseChip)mLoadSnapShotList[(mLoadSnapShotList.Count) - 1];
                    mLoadSnapShotList.Add(chip);
                    TempChip4.NextChip = chip;
                    break;
            }

        }

        #region Function Parsing
        /// <summary>
        /// Expects CALL followed by a function name. A function chip whose name matches is cloned,
        /// its body re-stamped, and the clone linked in and followed by its EndChip; an unknown
        /// name adds nothing. Both tokens are consumed either way.
        /// </summary>
        private void ParseCALL()
        {
            NewFunction tempChip = new NewFunction();
            bool tempFlag = false;
            BaseChip tempSavedChip = null;
            mListHead++;
            foreach (ArrayList temp in MainFrame.mUserFunctionArray)
            {
                // Function chips sit at index 0 of each slot.
                if (Convert.ToString(((BaseChip)(temp[0])).Name) == mStrParsedList[mListHead])
                {
                    tempFlag = true;
                    tempSavedChip = (BaseChip)temp[0];
                    break;
                }
            }
            if (tempFlag)
            {
                // The clone, not the stored function chip, is placed in the program.
                tempChip = (NewFunction)tempSavedChip.Clone();
                ReSortingFunction(tempChip.FirstArray, tempChip.Name.ToString());
                CombineLink(tempChip);
                mLoadSnapShotList.Add(tempChip.EndChip);
            }
            mListHead++;
        }

        /// <summary>
        /// Skips POSITION and its two numbers when the token is met outside a block start.
        /// </summary>
        private void ParsePosition()
        {
            mListHead += 3;
        }
        #endregion

        #region Check Version
        /// <summary>
        /// Accepts only a RogicCode 004 header: the start chip goes back to its stored location as
        /// the first entry of the target list and reading starts at token 2. Otherwise the version
        /// message is shown and the head moves to the tail, so nothing is parsed.
        /// </summary>
        private void ParseVerCheck()
        {
            if (mStrParsedList[0] == "RogicCode" && mStrParsedList[1] == "004")
            {
                mParent.mStartChip.Location = mParent.mStartChipLocation;
                mLoadSnapShotList.Add(mParent.mStartChip);
                mListHead = 2;
            }
            else
            {
                MessageBox.Show(MainFrame.mResource.GetString("STR_VERSION_ERROR"),
                              MainFrame.mResource.GetString("STR_INFORMATION"),
                              MessageBoxButtons.OK, MessageBoxIcon.Information);
                mListHead = mListTail;
            }
        }
        #endregion

        #region Start Parsing
        /// <summary>
        /// Makes the main chain the target; ParsingSnapShot then pushes MAINTOP, and the following
        /// { pushes this list.
        /// </summary>
        private void ParseMain()
        {
            mLoadSnapShotList = MainFrame.mLinkedChipArray;
            mListHead++;
        }

        /// <summary>
        /// Expects PARTS { POSITION x y: reads x and y from two to four tokens ahead, stops on {,
        /// and marks the next chip as the start of a chain in the loose-chip array. Coordinates
        /// must fit in Int16.
        /// </summary>
        private void ParseParts()
        {
            if (mStrParsedList[mListHead + 2] == "POSITION")
            {
                mLocationX = Convert.ToInt16(mStrParsedList[mListHead + 3]);
                mLocationY = Convert.ToInt16(mStrParsedList[mListHead + 4]);
            }
            mListHead++;
            mUnLinkedStartFlag = true;
            mLoadSnapShotList = MainFrame.mUnLinkedChipArray;
        }

        /// <summary>
        /// Expects COMMENT POINT x y name, then text words up to the next COMMENT token or the end.
        /// For COMMENT POINT 10 20 C1 hello world the text is hello world, count is 1 and the head
        /// moves by 7; with no text before the next COMMENT it moves by 5. The text is rebuilt from
        /// the tokens joined by single spaces.
        /// </summary>
        private void ParseCOMMENT()
        {
            mUnLinkedStartFlag = false;
            string strCommentName = string.Empty;
            string strCommentText = string.Empty;
            bool checkflag = true;
            int count = 0;
            if (mStrParsedList[mListHead + 1] == "POINT")
            {
                mLocationX = Convert.ToInt16(mStrParsedList[mListHead + 2]);
                mLocationY = Convert.ToInt16(mStrParsedList[mListHead + 3]);
                strCommentName = mStrParsedList[mListHead + 4];
                // Name was the last token: the comment has no text.
                if (mStrParsedList.Count <= mListHead + 5)
                {
                    strCommentText = String.Empty;
                }
                else
                {
                    strCommentText = mStrParsedList[mListHead + 5];
                    // The next token is already the following comment, so this one has no text.
                    if (strCommentText.Equals("COMMENT"))
                    {
                        strCommentText = String.Empty;
                        checkflag = false;
                    }
                    else
                    {
                        for (int i = mListHead + 6; i < mStrParsedList.Count && !mStrParsedList[i].Equals("COMMENT"); i++)
                        {
                            strCommentText = strCommentText + " " + mStrParsedList[i];
                            count++;
                        }
                    }
                }
                mParent.AddComment(new Point(mLocationX, mLocationY), strCommentName, strCommentText);
                if (checkflag)
                    mListHead += 6 + count;
                else
                    mListHead += 5;
            }
        }

        /// <summary>
        /// Starts rebuilding one function: takes the next user-function slot, names a new function
        /// chip from the following token and stores it as element 0 of the slot. The slot is pushed
        /// onto mFunctionListStack so ParseBlockEnd's FUNCTION case can append the EndChip there
        /// and pop it again, and the body's FirstArray becomes the target. The head ends on the {.
        /// </summary>
        private void ParseFunction()
        {
            NewFunction tempChip = new NewFunction();
            Garvoro.FixedAreaCtrls.Button.Button tempButton = mParent.ButtonFunction;
            mFunctionCount++;
            mListHead++;
            tempChip.Name.Append(mStrParsedList[mListHead]);
            // The first body chip links from the function chip through CombineLink's FUNCTION
            // case.
            mLastChip = tempChip;
            mLoadSnapShotList = MainFrame.mUserFunctionArray[mFunctionCount];
            mLoadSnapShotList.Add(tempChip);
            mFunctionListStack.Push(mLoadSnapShotList);
            mLoadSnapShotList = tempChip.FirstArray;
            MainFrame.mFunctionCnt[0]++;
            // The function button gains an image carrying the same name as the loaded function.
            tempButton.GetbasechipArray.Add(new BaseChipImg(190));
            BaseChipImg temp = (BaseChipImg)tempButton.GetbasechipArray[tempButton.GetbasechipArray.Count - 1];
            temp.Name.Append(tempChip.Name.ToString());
            mListHead++;
        }

        /// <summary>
        /// Reads the four entries SaveDirection wrote. For ON the motor number token is passed
        /// over, the next token sets DirectionFalg when it is F and clears it otherwise, and the
        /// third selects the speed item after an Int16 round trip, so 05 selects 5. OFF is a single
        /// token.
        /// </summary>
        private void ParseDirection()
        {
            DCMotor tempChip = new DCMotor();
            mListHead++;
            if (mStrParsedList[mListHead] == "ON")
            {
                mListHead++;
                tempChip.GetDirectionDlg.Check1.Checked = true;
                mListHead++;
                if (mStrParsedList[mListHead] == "F")
                {
                    tempChip.GetDirectionDlg.DirectionFalg[0] = true;
                }
                else
                {
                    tempChip.GetDirectionDlg.DirectionFalg[0] = false;
                }
                mListHead++;
                tempChip.GetDirectionDlg.Commbo1.SelectedItem = Convert.ToString(Convert.ToInt16(mStrParsedList[mListHead]));
                mListHead++;
            }
            else
            {
                mListHead++;
            }
            if (mStrParsedList[mListHead] == "ON")
            {
                mListHead++;
                tempChip.GetDirectionDlg.Check2.Checked = true;
                mListHead++;
                if (mStrParsedList[mListHead] == "F")
                {
                    tempChip.GetDirectionDlg.DirectionFalg[1] = true;
                }
                else
                {
                    tempChip.GetDirectionDlg.DirectionFalg[1] = false;
                }
                mListHead++;
                tempChip.GetDirectionDlg.Commbo2.SelectedItem = Convert.ToString(Convert.ToInt16(mStrParsedList[mListHead]));
                mListHead++;
            }
            else
            {
                mListHead++;
            }
            if (mStrParsedList[mListHead] == "ON")
            {
                mListHead++;
                tempChip.GetDirectionDlg.Check3.Checked = true;
                mListHead++;
                if (mStrParsedList[mListHead] == "F")
                {
                    tempChip.GetDirectionDlg.DirectionFalg[2] = true;
                }
                else
                {
                    tempChip.GetDirectionDlg.DirectionFalg[2] = false;
                }
                mListHead++;
                tempChip.GetDirectionDlg.Commbo3.SelectedItem = Convert.ToString(Convert.ToInt16(mStrParsedList[mListHead]));
                mListHead++;
            }
            else
            {
                mListHead++;
            }
            if (mStrParsedList[mListHead] == "ON")
            {
                mListHead++;
                tempChip.GetDirectionDlg.Check4.Checked = true;
                mListHead++;
                if (mStrParsedList[mListHead] == "F")
                {
                    tempChip.GetDirectionDlg.DirectionFalg[3] = true;
                }
                else
                {
                    tempChip.GetDirectionDlg.DirectionFalg[3] = false;
                }
                mListHead++;
                tempChip.GetDirectionDlg.Commbo4.SelectedItem = Convert.ToString(Convert.ToInt16(mStrParsedList[mListHead]));
                mListHead++;
            }
            else
            {
                mListHead++;
            }
            CombineLink(tempChip);
        }

        /// <summary>
        /// Reads the port number; 6 or more sets WRONG_OUTPORT and returns before linking,
        /// otherwise it selects index port - 1.
        /// </summary>
        private void ParseVoice()
        {
            Voice tempChip = new Voice();
            mListHead++;
            if (Convert.ToInt16(mStrParsedList[mListHead]) >= 6)
            {
                mErrorCode = (int)ERROR_CODE.WRONG_OUTPORT;
                return;
            }
            tempChip.GetVoiceDlg.Comport.SelectedIndex = Convert.ToInt16(mStrParsedList[mListHead]) - 1;
            CombineLink(tempChip);
            mListHead++;
        }

        /// <summary>
        /// Reads five port entries (ON, number and value, or OFF), then requires three OFF tokens;
        /// any other token there sets WRONG_OUTPORT and returns without linking the chip. Values
        /// pass through Int16, so 090 is shown as 90.
        /// </summary>
        private void ParseServo()
        {
            Servo tempChip = new Servo();
            mListHead++;
            for (int i = 0; i < 5; i++)
            {
                if (mStrParsedList[mListHead] == "ON")
                {
                    mListHead++;
                    mListHead++;
                    tempChip.GetServoDlg.CheckBox[i].Checked = true;
                    tempChip.GetServoDlg.TextBox[i].Text = Convert.ToString(Convert.ToInt16(mStrParsedList[mListHead]));
                    mListHead++;
                }
                else
                {
                    mListHead++;
                }
            }
            for (int j = 0; j < 3; j++)
            {
                if (mStrParsedList[mListHead] == "OFF")
                {
                    mListHead++;
                    continue;
                }
                else
                {
                    mErrorCode = (int)ERROR_CODE.WRONG_OUTPORT;
                    return;
                }
            }

            CombineLink(tempChip);
        }

        /// <summary>
        /// Expects LED_MATRIX port DATA_TYPE type. Type 0 is SaveMatrix's layout of ten FONT_DATA
        /// index value triples. Type 1 reads a font index and a colour, fills only the first five
        /// row values from LED_FONT and paints every lit cell with that colour. The ROTATE value
        /// then selects one of four images for 0 to 3.
        /// </summary>
        private void ParseMatrix()
        {
            DotMatrix tempChip = new DotMatrix();
            int[,,] matrix = new int[69, 2, 5];
            int[] LEDMatrix = new int[10];
            int flagcolor = 0;
            bool paintFlag = false;
            mListHead++;
            tempChip.GetMatrixDlg.ComboPort.SelectedIndex = Convert.ToInt16(mStrParsedList[mListHead]) - 1;
            mListHead++;
            mListHead++;
            if (mStrParsedList[mListHead] == "1")
            {
                paintFlag = true;
                mListHead++;
                mListHead++;
                matrix = tempChip.GetMatrixDlg.LED_FONT;
                for (int i = 0; i < 5; i++)
                {
                    // For i below 5, i / 5 is always 0, so this reads entries [font, 0, 0] to
                    // [font, 0, 4].
                    LEDMatrix[i] = matrix[Convert.ToInt16(mStrParsedList[mListHead]), i / 5, i % 5];
                }
                mListHead++;
                mListHead++;
                flagcolor = Convert.ToInt16(mStrParsedList[mListHead]);
                mListHead++;
                mListHead++;
                mListHead++;
                mListHead++;
                mListHead++;
            }
            else if (mStrParsedList[mListHead] == "0")
            {
                // From the 0 token each pass steps over FONT_DATA and the index and lands on the
                // value.
                for (int i = 0; i < 10; i++)
                {
                    mListHead++;
                    mListHead++;
                    mListHead++;
                    LEDMatrix[i] = Convert.ToInt16(mStrParsedList[mListHead]);
                }
                mListHead++;
            }

            mListHead++;
            // The head was moved onto the value after ROTATE just before this read.
            tempChip.GetMatrixDlg.FlagRotate = Convert.ToInt16(mStrParsedList[mListHead]);
            switch (tempChip.GetMatrixDlg.FlagRotate)
            {
                case 0:
                    tempChip.GetMatrixDlg.PicMatrix.Image = Image.FromFile(MainFrame.mPath
                        + MainFrame.mChipImgPath + "/Matrix_1.png");
                    break;
                case 1:
                    tempChip.GetMatrixDlg.PicMatrix.Image = Image.FromFile(MainFrame.mPath
                        + MainFrame.mChipImgPath + "/Matrix_2.png");
                    break;
                case 2:
                    tempChip.GetMatrixDlg.PicMatrix.Image = Image.FromFile(MainFrame.mPath
                        + MainFrame.mChipImgPath + "/Matrix_3.png");
                    break;
                case 3:
                    tempChip.GetMatrixDlg.PicMatrix.Image = Image.FromFile(MainFrame.mPath
                        + MainFrame.mChipImgPath + "/Matrix_4.png");
                    break;
            }
            mListHead++;

            // Unpacks the ten values into cell states, the inverse of SaveMatrix: bit col of value
            // row gives 1, of value row+5 gives 2, of both gives 3. For example 5 and 12 restore
            // row 0 as 1,0,3,2,0,0,0. With type 1 every lit cell takes flagcolor instead.
            for (int row = 0; row < 5; row++)
            {
                for (int col = 0; col < 7; col++)
                {
                    if ((LEDMatrix[row] & (int)Math.Pow(2, col)) == (int)Math.Pow(2, col) && (LEDMatrix[row + 5] & (int)Math.Pow(2, col)) == (int)Math.Pow(2, col))
                    {
                        if (paintFlag)
                        {
                            tempChip.GetMatrixDlg.ArrayMatrix[row, col] = flagcolor;
                        }
                        else
                        {
                            tempChip.GetMatrixDlg.ArrayMatrix[row, col] = 3;
                        }
                    }
                    else if ((LEDMatrix[row] & (int)Math.Pow(2, col)) == (int)Math.Pow(2, col))
                    {
                        if (paintFlag)
                        {
                            tempChip.GetMatrixDlg.ArrayMatrix[row, col] = flagcolor;
                        }
                        else
                        {
                            tempChip.GetMatrixDlg.ArrayMatrix[row, col] = 1;
                        }
                    }
                    else if ((LEDMatrix[row + 5] & (int)Math.Pow(2, col)) == (int)Math.Pow(2, col))
                    {
                        if (paintFlag)
                        {
                            tempChip.GetMatrixDlg.ArrayMatrix[row, col] = flagcolor;
                        }
                        else
                        {
                            tempChip.GetMatrixDlg.ArrayMatrix[row, col] = 2;
                        }
                    }
                    else
                    {
                        tempChip.GetMatrixDlg.ArrayMatrix[row, col] = 0;
                    }
                }
            }
            CombineLink(tempChip);
        }

        /// <summary>
        /// Marks ports from the following tokens whose first character is 1 to 5 and stops on the
        /// first other token, which stays unread for the dispatcher. If that token starts with 6 to
        /// 8 the chip is rejected with WRONG_OUTPORT.
        /// </summary>
        private void ParseSetON()
        {
            On tempChip = new On();
            while (true)
            {
                mListHead++;
                if ((mStrParsedList[mListHead][0] >= '1') && (mStrParsedList[mListHead][0] <= '5'))
                {
                    tempChip.GetOnOffDlg.ChkFlag[Convert.ToInt16(mStrParsedList[mListHead]) - 1] = true;
                }
                else
                {
                    break;
                }

            }
            if ((mStrParsedList[mListHead][0] >= '6') && (mStrParsedList[mListHead][0] <= '8'))
            {
                mErrorCode = (int)ERROR_CODE.WRONG_OUTPORT;
                return;
            }
            else
            {
                CombineLink(tempChip);
            }

        }

        /// <summary>
        /// Like ParseSetON but reads at most five tokens and reports WRONG_OUTPORT as soon as one
        /// starts with 6 to 8. When five ports are listed the head stops on the fifth number, which
        /// the dispatcher's default case then skips.
        /// </summary>
        private void ParseSetOFF()
        {
            Off tempChip = new Off();
            for (int i = 0; i < 5; i++)
            {
                mListHead++;
                if ((mStrParsedList[mListHead][0] >= '1') && (mStrParsedList[mListHead][0] <= '5'))
                {
                    tempChip.GetOnOffDlg.ChkFlag[Convert.ToInt16(mStrParsedList[mListHead]) - 1] = true;
                }
                else if ((mStrParsedList[mListHead][0] >= '6') && (mStrParsedList[mListHead][0] <= '8'))
                {
                    mErrorCode = (int)ERROR_CODE.WRONG_OUTPORT;
                    return;
                }
                else
                {
                    break;
                }
            }
            CombineLink(tempChip);
        }

        /// <summary>
        /// For VAR name = value, updates or creates the named entry in MainFrame.mVarArray with the
        /// Int16 value and selects it in the chip's dialog, leaving the head after the value. A
        /// bare VAR leaves the head on the next token. An ArgumentOutOfRangeException from reading
        /// past the token list is swallowed and the chip is still linked.
        /// </summary>
        private void ParseVariable()
        {
            Variable tempChip = new Variable();
            bool temp = false;
            mListHead++;
            try
            {
                if (mStrParsedList[mListHead + 1] == "=")
                {
                    foreach (MainFrame.VarInformation tempVar in MainFrame.mVarArray)
                    {
                        if (tempVar.mName == mStrParsedList[mListHead])
                        {
                            temp = true;
                            tempVar.mValue = Convert.ToInt16(mStrParsedList[mListHead + 2]);
                            // The new dialog's combo starts without this name, so it is added
                            // before it can be selected.
                            tempChip.GetVarDlg.ComVar.Items.Add(mStrParsedList[mListHead]);
                        }
                    }
                    if (!temp)
                    {
                        MainFrame.mVarArray.Add(new MainFrame.VarInformation(Convert.ToInt16(mStrParsedList[mListHead + 2]), mStrParsedList[mListHead]));
                        tempChip.GetVarDlg.ComVar.Items.Add(mStrParsedList[mListHead]);
                    }
                    tempChip.GetVarDlg.ComVar.SelectedItem = mStrParsedList[mListHead];
                    tempChip.GetVarDlg.TxtVar.Text = mStrParsedList[mListHead + 2];
                    tempChip.GetVarDlg.Value = Convert.ToInt32(tempChip.GetVarDlg.TxtVar.Text.ToString());
                    mListHead++;
                    mListHead++;
                    mListHead++;
                }
            }
            catch (ArgumentOutOfRangeException)
            { }
            CombineLink(tempChip);
        }

        /// <summary>
        /// Rebuilds CALCULATE target = left op right. All known variables fill the three combos
        /// first; unknown names are added to mVarArray with value 0 and to the one combo that needs
        /// them. A token starting with a digit or - is a literal, shown in the operand's text box
        /// with combo index 1; otherwise the variable is selected and its current value shown. The
        /// head ends after the right operand.
        /// </summary>
        private void ParseCalculate()
        {
            Calculate tempChip = new Calculate();
            bool temp = false;
            if (MainFrame.mVarArray.Count > 0)
            {
                foreach (MainFrame.VarInformation item in MainFrame.mVarArray)
                {
                    tempChip.GetCalculateDlg.ComCal[0].Items.Add(item.mName);
                    tempChip.GetCalculateDlg.ComCal[1].Items.Add(item.mName);
                    tempChip.GetCalculateDlg.ComCal[2].Items.Add(item.mName);
                }
            }
            mListHead++;
            try
            {
                if (mStrParsedList[mListHead + 1] == "=")
                {
                    foreach (MainFrame.VarInformation item in MainFrame.mVarArray)
                    {
                        if (item.mName == mStrParsedList[mListHead])
                        {
                            temp = true;
                            tempChip.GetCalculateDlg.ComCal[2].SelectedItem = mStrParsedList[mListHead];
                            break;
                        }
                    }
                    if (!temp)
                    {
                        MainFrame.mVarArray.Add(new MainFrame.VarInformation(0, mStrParsedList[mListHead]));
                        tempChip.GetCalculateDlg.ComCal[2].Items.Add(mStrParsedList[mListHead]);
                        tempChip.GetCalculateDlg.ComCal[2].SelectedItem = mStrParsedList[mListHead];
                    }
                    mListHead++;
                    mListHead++;
                    // Literal left operand; the right operand is two tokens on, past the operator.
                    if (((mStrParsedList[mListHead][0] >= '0') && (mStrParsedList[mListHead][0] <= '9')) || (mStrParsedList[mListHead][0] == '-'))
                    {
                        tempChip.GetCalculateDlg.TxtCal[0].Enabled = true;
                        tempChip.GetCalculateDlg.TxtCal[0].Text = mStrParsedList[mListHead];
                        tempChip.GetCalculateDlg.ComCal[0].SelectedIndex = 1;

                        if (((mStrParsedList[mListHead + 2][0] >= '0') && (mStrParsedList[mListHead + 2][0] <= '9')) || (mStrParsedList[mListHead + 2][0] == '-'))
                        {
                            tempChip.GetCalculateDlg.TxtCal[1].Enabled = true;
                            tempChip.GetCalculateDlg.TxtCal[1].Text = mStrParsedList[mListHead + 2];
                            tempChip.GetCalculateDlg.ComCal[1].SelectedIndex = 1;
                        }
                        else
                        {
                            temp = false;
                            foreach (MainFrame.VarInformation item in MainFrame.mVarArray)
                            {
                                if (item.mName == mStrParsedList[mListHead + 2])
                                {
                                    temp = true;
                                    tempChip.GetCalculateDlg.ComCal[1].SelectedItem = mStrParsedList[mListHead + 2];
                                    tempChip.GetCalculateDlg.TxtCal[1].Text = item.mValue.ToString();
                                    break;
                                }
                            }
                            if (!temp)
                            {
                                MainFrame.mVarArray.Add(new MainFrame.VarInformation(0, mStrParsedList[mListHead + 2]));
                                tempChip.GetCalculateDlg.TxtCal[1].Enabled = false;
                                tempChip.GetCalculateDlg.ComCal[1].Items.Add(mStrParsedList[mListHead + 2]);
                                tempChip.GetCalculateDlg.ComCal[1].SelectedItem = mStrParsedList[mListHead + 2];

                            }
                        }
                    }
                    else
                    {
                        // Variable left operand, handled like the right operand below.
                        temp = false;
                        foreach (MainFrame.VarInformation item in MainFrame.mVarArray)
                        {
                            if (item.mName == mStrParsedList[mListHead])
                            {
                                temp = true;
                                tempChip.GetCalculateDlg.ComCal[0].SelectedItem = mStrParsedList[mListHead];
                                tempChip.GetCalculateDlg.TxtCal[0].Text = item.mValue.ToString();
                                break;
                            }
                        }
                        if (!temp)
                        {
                            MainFrame.mVarArray.Add(new MainFrame.VarInformation(0, mStrParsedList[mListHead]));
                            tempChip.GetCalculateDlg.TxtCal[0].Enabled = false;
                            tempChip.GetCalculateDlg.ComCal[0].Items.Add(mStrParsedList[mListHead]);
                            tempChip.GetCalculateDlg.ComCal[0].SelectedItem = mStrParsedList[mListHead];
                        }
                        if (((mStrParsedList[mListHead + 2][0] >= '0') && (mStrParsedList[mListHead + 2][0] <= '9')) || (mStrParsedList[mListHead + 2][0] == '-'))
                        {
                            tempChip.GetCalculateDlg.TxtCal[1].Enabled = true;
                            tempChip.GetCalculateDlg.TxtCal[1].Text = mStrParsedList[mListHead + 2];
                            tempChip.GetCalculateDlg.ComCal[1].SelectedIndex = 1;
                        }
                        else
                        {
                            temp = false;
                            foreach (MainFrame.VarInformation item in MainFrame.mVarArray)
                            {
                                if (item.mName == mStrParsedList[mListHead + 2])
                                {
                                    temp = true;
                                    tempChip.GetCalculateDlg.ComCal[1].SelectedItem = mStrParsedList[mListHead + 2];
                                    tempChip.GetCalculateDlg.TxtCal[1].Text = item.mValue.ToString();
                                    break;
                                }
                            }
                            if (!temp)
                            {
                                MainFrame.mVarArray.Add(new MainFrame.VarInformation(0, mStrParsedList[mListHead + 2]));
                                tempChip.GetCalculateDlg.TxtCal[1].Enabled = false;
                                tempChip.GetCalculateDlg.ComCal[1].Items.Add(mStrParsedList[mListHead + 2]);
                                tempChip.GetCalculateDlg.ComCal[1].SelectedItem = mStrParsedList[mListHead + 2];
                            }
                        }
                    }
                    // Operator token; anything else leaves Flag at its default.
                    mListHead++;
                    switch (mStrParsedList[mListHead])
                    {
                        case "+":
                            tempChip.GetCalculateDlg.Flag = 0;
                            break;
                        case "-":
                            tempChip.GetCalculateDlg.Flag = 1;
                            break;
                        case "*":
                            tempChip.GetCalculateDlg.Flag = 2;
                            break;
                        case "/":
                            tempChip.GetCalculateDlg.Flag = 3;
                            break;
                    }
                    mListHead++;
                    mListHead++;
                }
            }
            catch (ArgumentOutOfRangeException)
            { }
            CombineLink(tempChip);
        }

        /// <summary>
        /// Reads the delay with en-US formatting, so . is the decimal separator on any machine, and
        /// shows it with one decimal: 2 becomes 2.0.
        /// </summary>
        private void ParseDelay()
        {
            NumberFormatInfo numberFormat = new CultureInfo("en-US", false).NumberFormat;
            Delay tempChip = new Delay();
            mListHead++;
            tempChip.GetDelayDlg.TxtDelay.Text = string.Format(numberFormat, "{0:F1}", Convert.ToDouble(mStrParsedList[mListHead], numberFormat));
            mListHead++;
            CombineLink(tempChip);
        }

        private void ParseBreak()
        {
            Break temp = new Break();
            mListHead++;
            CombineLink(temp);
        }

        /// <summary>
        /// If { directly follows WHILE the chip is the infinite form with both combos disabled.
        /// Otherwise it reads a variable, a comparison and a right side: a token starting with a
        /// digit or - is a literal in TxtWhile with combo index 1, else a variable, and unknown
        /// names are added to mVarArray with value 0 and to both combos. The chip becomes mLastChip
        /// and its FirstArray the target.
        /// </summary>
        private void ParseWhile()
        {
            While tempChip = new While();
            foreach (MainFrame.VarInformation item in MainFrame.mVarArray)
            {
                tempChip.GetWhileDlg.ComWhile[0].Items.Add(item.mName);
                tempChip.GetWhileDlg.ComWhile[1].Items.Add(item.mName);
            }
            mListHead++;
            // The { is not consumed; the dispatcher handles it as the block start.
            if (mStrParsedList[mListHead] == "{")
            {
                tempChip.GetWhileDlg.Flag = (int)While.WHILEFLAG.FLAG_INFINITE;
                tempChip.GetWhileDlg.PicWhile.Image = tempChip.GetWhileDlg.ImgWhile[0];
                tempChip.GetWhileDlg.ComWhile[0].Enabled = false;
                tempChip.GetWhileDlg.ComWhile[1].Enabled = false;
            }
            else
            {
                bool tempFlag = false;
                tempChip.GetWhileDlg.ComWhile[0].Enabled = true;
                tempChip.GetWhileDlg.ComWhile[1].Enabled = true;
                foreach (MainFrame.VarInformation item in MainFrame.mVarArray)
                {
                    if (item.mName == mStrParsedList[mListHead])
                    {
                        tempFlag = true;
                    }
                }
                if (!tempFlag)
                {
                    MainFrame.mVarArray.Add(new MainFrame.VarInformation(0, mStrParsedList[mListHead]));
                    tempChip.GetWhileDlg.ComWhile[0].Items.Add(mStrParsedList[mListHead]);
                    tempChip.GetWhileDlg.ComWhile[1].Items.Add(mStrParsedList[mListHead]);
                }
                tempChip.GetWhileDlg.ComWhile[0].SelectedItem = mStrParsedList[mListHead];
                mListHead++;
                switch (mStrParsedList[mListHead])
                {
                    case "==":
                        tempChip.GetWhileDlg.Flag = (int)While.WHILEFLAG.FLAG_EQUAL;
                        break;
                    case "<>":
                        tempChip.GetWhileDlg.Flag = (int)While.WHILEFLAG.FLAG_NOTEQUAL;
                        break;
                    case "<":
                        tempChip.GetWhileDlg.Flag = (int)While.WHILEFLAG.FLAG_SMALER;
                        break;
                    case "<=":
                        tempChip.GetWhileDlg.Flag = (int)While.WHILEFLAG.FLAG_SMALEREQUAL;
                        break;
                    case ">":
                        tempChip.GetWhileDlg.Flag = (int)While.WHILEFLAG.FLAG_BIGGER;
                        break;
                    case ">=":
                        tempChip.GetWhileDlg.Flag = (int)While.WHILEFLAG.FLAG_BIGGEREQUAL;
                        break;
                }
                mListHead++;
                if (((mStrParsedList[mListHead][0] >= '0') && (mStrParsedList[mListHead][0] <= '9'))
                    || (mStrParsedList[mListHead][0] == '-'))
                {
                    tempChip.GetWhileDlg.ComWhile[1].SelectedIndex = 1;
                    tempChip.GetWhileDlg.TxtWhile.Text = mStrParsedList[mListHead];
                    mListHead++;
                }
                else
                {
                    tempFlag = false;
                    foreach (MainFrame.VarInformation item in MainFrame.mVarArray)
                    {
                        if (item.mName == mStrParsedList[mListHead])
                        {
                            tempFlag = true;
                        }
                    }
                    if (!tempFlag)
                    {
                        MainFrame.mVarArray.Add(new MainFrame.VarInformation(0, mStrParsedList[mListHead]));
                        tempChip.GetWhileDlg.ComWhile[0].Items.Add(mStrParsedList[mListHead]);
                        tempChip.GetWhileDlg.ComWhile[1].Items.Add(mStrParsedList[mListHead]);
                    }
                    tempChip.GetWhileDlg.ComWhile[1].SelectedItem = mStrParsedList[mListHead];
                    mListHead++;
                }
            }
            // Linked into the enclosing block first; ParsingSnapShot pushes CONDITION only after
            // this returns.
            CombineLink(tempChip);
            mLastChip = tempChip;
            mLoadSnapShotList = tempChip.FirstArray;
        }

        /// <summary>
        /// Copies the count token as text; the head ends on the {.
        /// </summary>
        private void ParseLoop()
        {
            Loop tempChip = new Loop();
            mListHead++;
            tempChip.GetLoopDlg.TxtLoop.Text = mStrParsedList[mListHead];
            mListHead++;
            CombineLink(tempChip);
            mLastChip = tempChip;
            mLoadSnapShotList = tempChip.FirstArray;
        }

        /// <summary>
        /// Handles both IF headers and the else marker. An IF reads INPUT_PORT and a port, a bare
        /// {, or a variable comparison read like ParseWhile's, then links the chip and makes its
        /// FirstArray the target. For else the IF chip is found two from the end of the current
        /// list, because ParseBlockEnd has just appended its EndChip after it; SecondArray becomes
        /// the target and mLastChip the IF.
        /// </summary>
        private void ParseIfElse()
        {
            IfElse tempChip = new IfElse();
            if (mStrParsedList[mListHead] == "IF")
            {
                mListHead++;
                // The port token is left for the dispatcher to skip; Int16 turns the leading-zero
                // form 03 back into 3.
                if (mStrParsedList[mListHead] == "INPUT_PORT")
                {
                    tempChip.GetIfElseDlg.ChkFlag = false;
                    mListHead++;
                    tempChip.GetIfElseDlg.ComIfElse[0].SelectedIndex = Convert.ToInt16(mStrParsedList[mListHead]) - 1;
                }
                else if (mStrParsedList[mListHead] == "{") // a bare IF: the variable form with no condition chosen
                {
                    tempChip.GetIfElseDlg.ChkFlag = true;
                }
                else
                {
                    tempChip.GetIfElseDlg.ChkFlag = true;
                    foreach (MainFrame.VarInformation item in MainFrame.mVarArray)
                    {
                        tempChip.GetIfElseDlg.ComIfElse[1].Items.Add(item.mName);
                        tempChip.GetIfElseDlg.ComIfElse[2].Items.Add(item.mName);
                    }
                    // Names not yet known are registered with value 0 and added to both combos.
                    if (!MainFrame.mVarArray.Cast<MainFrame.VarInformation>().Any(item => item.mName == mStrParsedList[mListHead]))
                    {
                        MainFrame.mVarArray.Add(new MainFrame.VarInformation(0, mStrParsedList[mListHead]));
                        tempChip.GetIfElseDlg.ComIfElse[1].Items.Add(mStrParsedList[mListHead]);
                        tempChip.GetIfElseDlg.ComIfElse[2].Items.Add(mStrParsedList[mListHead]);
                    }
                    tempChip.GetIfElseDlg.ComIfElse[1].SelectedItem = mStrParsedList[mListHead];
                    mListHead++;
                    switch (mStrParsedList[mListHead])
                    {
                        case "==":
                            tempChip.GetIfElseDlg.ImgFlag = 0;
                            break;
                        case "<>":
                            tempChip.GetIfElseDlg.ImgFlag = 1;
                            break;
                        case "<":
                            tempChip.GetIfElseDlg.ImgFlag = 2;
                            break;
                        case "<=":
                            tempChip.GetIfElseDlg.ImgFlag = 3;
                            break;
                        case ">":
                            tempChip.GetIfElseDlg.ImgFlag = 4;
                            break;
                        case ">=":
                            tempChip.GetIfElseDlg.ImgFlag = 5;
                            break;
                    }
                    mListHead++;
                    // A token starting with a digit or - is a literal for the text box; anything
                    // else is a variable name.
                    if (((mStrParsedList[mListHead][0] >= '0') && (mStrParsedList[mListHead][0] <= '9')) || (mStrParsedList[mListHead][0] == '-'))
                    {
                        tempChip.GetIfElseDlg.ComIfElse[2].SelectedIndex = 1;
                        tempChip.GetIfElseDlg.TxtIfElse.Text = mStrParsedList[mListHead];
                        mListHead++;
                    }
                    else
                    {
                        bool temp = false;
                        foreach (MainFrame.VarInformation item in MainFrame.mVarArray)
                        {
                            if (item.mName == mStrParsedList[mListHead])
                            {
                                temp = true;
                            }
                        }
                        if (!temp)
                        {
                            MainFrame.mVarArray.Add(new MainFrame.VarInformation(0, mStrParsedList[mListHead]));
                            tempChip.GetIfElseDlg.ComIfElse[1].Items.Add(mStrParsedList[mListHead]);
                            tempChip.GetIfElseDlg.ComIfElse[2].Items.Add(mStrParsedList[mListHead]);
                        }
                        tempChip.GetIfElseDlg.ComIfElse[2].SelectedItem = mStrParsedList[mListHead];
                        mListHead++;
                    }
                }
                CombineLink(tempChip);
                mLastChip = tempChip;
                mLoadSnapShotList = tempChip.FirstArray;
            }
            else if (mStrParsedList[mListHead] == "else" || mStrParsedList[mListHead] == "ELSE")
            {
                // Only valid right after the IF block's closing brace, which leaves the IF
                // followed by its EndChip at the end of this list.
                tempChip = (IfElse)mLoadSnapShotList[mLoadSnapShotList.Count - 2];
                mListHead++;
                mLastChip = tempChip;
                mLoadSnapShotList = tempChip.SecondArray;
            }
        }

        /// <summary>
        /// Reads the optional INPUT_PORT and port number, leaving the number for the dispatcher,
        /// then links the chip and makes its FirstArray the target. The chip is remembered in
        /// mRemocon for the KEY line inside its block.
        /// </summary>
        private void ParseRemocon()
        {
            RemoteControl tempChip = new RemoteControl();
            mRemocon = tempChip;
            mListHead++;
            if (mStrParsedList[mListHead] == "INPUT_PORT")
            {
                mListHead++;
                tempChip.GetRemoteControlDlg.ComRemocon.SelectedIndex = Convert.ToInt16(mStrParsedList[mListHead]) - 1;
            }
            CombineLink(tempChip);
            mLastChip = tempChip;
            mLoadSnapShotList = tempChip.FirstArray;
        }
        /// <summary>
        /// Sets the keys listed after KEY on the last remote chip parsed: up to five tokens whose
        /// first character is a digit, each n setting ImgFlag[n - 1]. The first other token ends
        /// the list and stays unread.
        /// </summary>
        private void ParseKEY()
        {
            if (mRemocon != null)
            {
                mListHead++;
                int item;
                for (int i = 0; i < 5; i++)
                {
                    int number;
                    string param = mStrParsedList[mListHead][0].ToString();
                    bool result = Int32.TryParse(param, out number);
                    if (result)
                    {
                        item = Convert.ToInt16(mStrParsedList[mListHead]) - 1;
                        switch (item)
                        {
                            case 0:
                                mRemocon.GetRemoteControlDlg.ImgFlag[0] = true;
                                break;
                            case 1:
                                mRemocon.GetRemoteControlDlg.ImgFlag[1] = true;
                                break;
                            case 2:
                                mRemocon.GetRemoteControlDlg.ImgFlag[2] = true;
                                break;
                            case 3:
                                mRemocon.GetRemoteControlDlg.ImgFlag[3] = true;
                                break;
                            case 4:
                                mRemocon.GetRemoteControlDlg.ImgFlag[4] = true;
                                break;
                        }
                        mListHead++;
                    }
                    else
                    {
                        break;
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Same as ParseRemocon for the eight-key remote, remembered in mRemocon8Key.
        /// </summary>
        private void ParseRemocon8Key()
        {
            RemoteControl8Key tempChip = new RemoteControl8Key();
            mRemocon8Key = tempChip;
            mListHead++;
            if (mStrParsedList[mListHead] == "INPUT_PORT")
            {
                mListHead++;
                tempChip.GetRemoteControlDlg.com_remocon.SelectedIndex = Convert.ToInt16(mStrParsedList[mListHead]) - 1;
            }
            CombineLink(tempChip);
            mLastChip = tempChip;
            mLoadSnapShotList = tempChip.FirstArray;
        }
        /// <summary>
        /// Sets up to eight keys from tokens whose first character is 1 to 8, each through
        /// setPressedKey(n - 1).
        /// </summary>
        private void ParseKEY8()
        {
            if (mRemocon8Key != null)
            {
                mListHead++;
                int item;
                for (int i = 0; i < 8; i++)
                {
                    int number;
                    string param = mStrParsedList[mListHead][0].ToString();
                    bool result = Int32.TryParse(param, out number);
                    if ((mStrParsedList[mListHead][0] >= '1') && (mStrParsedList[mListHead][0] <= '8'))
                    {
                        item = Convert.ToInt16(mStrParsedList[mListHead]) - 1;
                        switch (item)
                        {
                            case 0:
                                mRemocon8Key.GetRemoteControlDlg.setPressedKey(item);
                                break;
                            case 1:
                                mRemocon8Key.GetRemoteControlDlg.setPressedKey(item);
                                break;
                            case 2:
                                mRemocon8Key.GetRemoteControlDlg.setPressedKey(item);
                                break;
                            case 3:
                                mRemocon8Key.GetRemoteControlDlg.setPressedKey(item);
                                break;
                            case 4:
                                mRemocon8Key.GetRemoteControlDlg.setPressedKey(item);
                                break;
                            case 5:
                                mRemocon8Key.GetRemoteControlDlg.setPressedKey(item);
                                break;
                            case 6:
                                mRemocon8Key.GetRemoteControlDlg.setPressedKey(item);
                                break;
                            case 7:
                                mRemocon8Key.GetRemoteControlDlg.setPressedKey(item);
                                break;
                        }
                        mListHead++;
                    }
                    else
                    {
                        break;
                    }
                }
                return;
            }
        }

        /// <summary>
        /// This remote has no port; it is remembered in mBTRemocon for the BTKEY line and the head
        /// moves onto the {.
        /// </summary>
        private void ParseBTRemocon()
        {
            BluetoothControl tempChip = new BluetoothControl();
            mBTRemocon = tempChip;
            mListHead++;
            CombineLink(tempChip);
            mLastChip = tempChip;
            mLoadSnapShotList = tempChip.FirstArray;
        }
        /// <summary>
        /// Same as ParseBTRemocon for the ten-key chip, remembered in mBTRemocon10Key.
        /// </summary>
        private void ParseBTRemocon10()
        {
            BluetoothControl10Key tempChip = new BluetoothControl10Key();
            mBTRemocon10Key = tempChip;
            mListHead++;
            CombineLink(tempChip);
            mLastChip = tempChip;
            mLoadSnapShotList = tempChip.FirstArray;
        }
        /// <summary>
        /// Reads up to twelve key tokens starting with a digit; each n sets ImgFlag[n - 1] and
        /// raises PressedKeyCnt, so BTKEY 2 11 sets flags 1 and 10 and adds 2. Only the first
        /// character is tested, and the whole token is converted, which lets 10 to 12 through.
        /// </summary>
        private void ParseBTKEY()
        {
            if (mBTRemocon != null)
            {
                mListHead++;
                int item;
                for (int i = 0; i < 12; i++)
                {
                    int number;
                    string param = mStrParsedList[mListHead][0].ToString();
                    bool result = Int32.TryParse(param, out number);
                    if (result)
                    {
                        item = Convert.ToInt16(mStrParsedList[mListHead]) - 1;
                        switch (item)
                        {
                            case 0:
                                mBTRemocon.GetRemoteControlDlg.ImgFlag[0] = true;
                                mBTRemocon.GetRemoteControlDlg.PressedKeyCnt++;
                                break;
                            case 1:
                                mBTRemocon.GetRemoteControlDlg.ImgFlag[1] = true;
                                mBTRemocon.GetRemoteControlDlg.PressedKeyCnt++;
                                break;
                            case 2:
                                mBTRemocon.GetRemoteControlDlg.ImgFlag[2] = true;
                                mBTRemocon.GetRemoteControlDlg.PressedKeyCnt++;
                                break;
                            case 3:
                                mBTRemocon.GetRemoteControlDlg.ImgFlag[3] = true;
                                mBTRemocon.GetRemoteControlDlg.PressedKeyCnt++;
                                break;
                            case 4:
                                mBTRemocon.GetRemoteControlDlg.ImgFlag[4] = true;
                                mBTRemocon.GetRemoteControlDlg.PressedKeyCnt++;
                                break;
                            case 5:
                                mBTRemocon.GetRemoteControlDlg.ImgFlag[5] = true;
                                mBTRemocon.GetRemoteControlDlg.PressedKeyCnt++;
                                break;
                            case 6:
                                mBTRemocon.GetRemoteControlDlg.ImgFlag[6] = true;
                                mBTRemocon.GetRemoteControlDlg.PressedKeyCnt++;
                                break;
                            case 7:
                                mBTRemocon.GetRemoteControlDlg.ImgFlag[7] = true;
                                mBTRemocon.GetRemoteControlDlg.PressedKeyCnt++;
                                break;
                            case 8:
                                mBTRemocon.GetRemoteControlDlg.ImgFlag[8] = true;
                                mBTRemocon.GetRemoteControlDlg.PressedKeyCnt++;
                                break;
                            case 9:
                                mBTRemocon.GetRemoteControlDlg.ImgFlag[9] = true;
                                mBTRemocon.GetRemoteControlDlg.PressedKeyCnt++;
                                break;
                            case 10:
                                mBTRemocon.GetRemoteControlDlg.ImgFlag[10] = true;
                                mBTRemocon.GetRemoteControlDlg.PressedKeyCnt++;
                                break;
                            case 11:
                                mBTRemocon.GetRemoteControlDlg.ImgFlag[11] = true;
                                mBTRemocon.GetRemoteControlDlg.PressedKeyCnt++;
                                break;
                        }
                        mListHead++;
                    }
                    else
                    {
                        break;
                    }
                }
                return;
            }
        }
        /// <summary>
        /// Same as ParseBTKEY for the ten-key Bluetooth chip.
        /// </summary>
        private void ParseBT10KEY()
        {
            if (mBTRemocon10Key != null)
            {
                mListHead++;
                int item;
                for (int i = 0; i < 12; i++)
                {
                    int number;
                    string param = mStrParsedList[mListHead][0].ToString();
                    bool result = Int32.TryParse(param, out number);
                    if (result)
                    {
                        item = Convert.ToInt16(mStrParsedList[mListHead]) - 1;
                        switch (item)
                        {
                            case 0:
                                mBTRemocon10Key.GetRemoteControlDlg.ImgFlag[0] = true;
                                mBTRemocon10Key.GetRemoteControlDlg.PressedKeyCnt++;
                                break;
                            case 1:
                                mBTRemocon10Key.GetRemoteControlDlg.ImgFlag[1] = true;
                                mBTRemocon10Key.GetRemoteControlDlg.PressedKeyCnt++;
                                break;
                            case 2:
                                mBTRemocon10Key.GetRemoteControlDlg.ImgFlag[2] = true;
                                mBTRemocon10Key.GetRemoteControlDlg.PressedKeyCnt++;
                                break;
                            case 3:
                                mBTRemocon10Key.GetRemoteControlDlg.ImgFlag[3] = true;
                                mBTRemocon10Key.GetRemoteControlDlg.PressedKeyCnt++;
                                break;
                            case 4:
                                mBTRemocon10Key.GetRemoteControlDlg.ImgFlag[4] = true;
                                mBTRemocon10Key.GetRemoteControlDlg.PressedKeyCnt++;
                                break;
                            case 5:
                                mBTRemocon10Key.GetRemoteControlDlg.ImgFlag[5] = true;
                                mBTRemocon10Key.GetRemoteControlDlg.PressedKeyCnt++;
                                break;
                            case 6:
                                mBTRemocon10Key.GetRemoteControlDlg.ImgFlag[6] = true;
                                mBTRemocon10Key.GetRemoteControlDlg.PressedKeyCnt++;
                                break;
                            case 7:
                                mBTRemocon10Key.GetRemoteControlDlg.ImgFlag[7] = true;
                                mBTRemocon10Key.GetRemoteControlDlg.PressedKeyCnt++;
                                break;
                            case 8:
                                mBTRemocon10Key.GetRemoteControlDlg.ImgFlag[8] = true;
                                mBTRemocon10Key.GetRemoteControlDlg.PressedKeyCnt++;
                                break;
                            case 9:
                                mBTRemocon10Key.GetRemoteControlDlg.ImgFlag[9] = true;
                                mBTRemocon10Key.GetRemoteControlDlg.PressedKeyCnt++;
                                break;
                            case 10:
                                mBTRemocon10Key.GetRemoteControlDlg.ImgFlag[10] = true;
                                mBTRemocon10Key.GetRemoteControlDlg.PressedKeyCnt++;
                                break;
                            case 11:
                                mBTRemocon10Key.GetRemoteControlDlg.ImgFlag[11] = true;
                                mBTRemocon10Key.GetRemoteControlDlg.PressedKeyCnt++;
                                break;
                        }
                        mListHead++;
                    }
                    else
                    {
                        break;
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Reads INPUT_PORT, the port and the state token: ON selects index 0 and any other text
        /// index 1. The state token is left for the dispatcher, and the chip's FirstArray becomes
        /// the target.
        /// </summary>
        private void ParseIR()
        {
            IRSensor tempChip = new IRSensor();
            mListHead++;
            if (mStrParsedList[mListHead] == "INPUT_PORT")
            {
                mListHead++;
                tempChip.GetIRSensorDlg.ComIr[0].SelectedIndex = Convert.ToInt16(mStrParsedList[mListHead]) - 1;
                mListHead++;
                if (mStrParsedList[mListHead] == "ON")
                {
                    tempChip.GetIRSensorDlg.ComIr[1].SelectedIndex = 0;
                }
                else
                {
                    tempChip.GetIRSensorDlg.ComIr[1].SelectedIndex = 1;
                }
            }
            CombineLink(tempChip);
            mLastChip = tempChip;
            mLoadSnapShotList = tempChip.FirstArray;
        }

        /// <summary>
        /// Same as ParseIR for the contact switch, except the state token is consumed here so the
        /// head ends on the {.
        /// </summary>
        private void ParseContact()
        {
            ContactSW tempChip = new ContactSW();
            mListHead++;
            if (mStrParsedList[mListHead] == "INPUT_PORT")
            {
                mListHead++;
                tempChip.GetContactSWDlg.ComContact[0].SelectedIndex = Convert.ToInt16(mStrParsedList[mListHead]) - 1;
                mListHead++;
                if (mStrParsedList[mListHead] == "ON")
                {
                    tempChip.GetContactSWDlg.ComContact[1].SelectedIndex = 0;
                }
                else
                {
                    tempChip.GetContactSWDlg.ComContact[1].SelectedIndex = 1;
                }
                mListHead++;
            }
            CombineLink(tempChip);
            mLastChip = tempChip;
            mLoadSnapShotList = tempChip.FirstArray;
        }

        /// <summary>
        /// Same as ParseIR using the magnetic sensor chip.
        /// </summary>
        private void ParseMagneticSensor()
        {
            MagneticSensor tempChip = new MagneticSensor();
            mListHead++;
            if (mStrParsedList[mListHead] == "INPUT_PORT")
            {
                mListHead++;
                tempChip.GetIRSensorDlg.ComIr[0].SelectedIndex = Convert.ToInt16(mStrParsedList[mListHead]) - 1;
                mListHead++;
                if (mStrParsedList[mListHead] == "ON")
                {
                    tempChip.GetIRSensorDlg.ComIr[1].SelectedIndex = 0;
                }
                else
                {
                    tempChip.GetIRSensorDlg.ComIr[1].SelectedIndex = 1;
                }
            }
            CombineLink(tempChip);
            mLastChip = tempChip;
            mLoadSnapShotList = tempChip.FirstArray;
        }

        /// <summary>
        /// Same as ParseIR using the PIR sensor chip.
        /// </summary>
        private void ParsePIRSensor()
        {
            PIRSensor tempChip = new PIRSensor();
            mListHead++;
            if (mStrParsedList[mListHead] == "INPUT_PORT")
            {
                mListHead++;
                tempChip.GetIRSensorDlg.ComIr[0].SelectedIndex = Convert.ToInt16(mStrParsedList[mListHead]) - 1;
                mListHead++;
                if (mStrParsedList[mListHead] == "ON")
                {
                    tempChip.GetIRSensorDlg.ComIr[1].SelectedIndex = 0;
                }
                else
                {
                    tempChip.GetIRSensorDlg.ComIr[1].SelectedIndex = 1;
                }
            }
            CombineLink(tempChip);
            mLastChip = tempChip;
            mLoadSnapShotList = tempChip.FirstArray;
        }

        /// <summary>
        /// Same as ParseIR using the tilt sensor chip.
        /// </summary>
        private void ParseTiltSensor()
        {
            TiltSensor tempChip = new TiltSensor();
            mListHead++;
            if (mStrParsedList[mListHead] == "INPUT_PORT")
            {
                mListHead++;
                tempChip.GetIRSensorDlg.ComIr[0].SelectedIndex = Convert.ToInt16(mStrParsedList[mListHead]) - 1;
                mListHead++;
                if (mStrParsedList[mListHead] == "ON")
                {
                    tempChip.GetIRSensorDlg.ComIr[1].SelectedIndex = 0;
                }
                else
                {
                    tempChip.GetIRSensorDlg.ComIr[1].SelectedIndex = 1;
                }
            }
            CombineLink(tempChip);
            mLastChip = tempChip;
            mLoadSnapShotList = tempChip.FirstArray;
        }

        /// <summary>
        /// Maps the colour name back to its index in the same order SaveColorSensor uses; an
        /// unknown name leaves the default. The name token is left for the dispatcher.
        /// </summary>
        private void ParseColorSensor()
        {
            ColorSensor tempChip = new ColorSensor();
            mListHead++;
            if (mStrParsedList[mListHead] == "INPUT_PORT")
            {
                mListHead++;
                tempChip.GetColorSensorDlg.ComboPort.SelectedIndex = Convert.ToInt16(mStrParsedList[mListHead]) - 1;
                mListHead++;
                switch (mStrParsedList[mListHead])
                {
                    case "White":
                        tempChip.GetColorSensorDlg.ComboColor.SelectedIndex = 0;
                        break;
                    case "Yellow":
                        tempChip.GetColorSensorDlg.ComboColor.SelectedIndex = 1;
                        break;
                    case "Red":
                        tempChip.GetColorSensorDlg.ComboColor.SelectedIndex = 2;
                        break;
                    case "Green":
                        tempChip.GetColorSensorDlg.ComboColor.SelectedIndex = 3;
                        break;
                    case "Blue":
                        tempChip.GetColorSensorDlg.ComboColor.SelectedIndex = 4;
                        break;
                    case "Black":
                        tempChip.GetColorSensorDlg.ComboColor.SelectedIndex = 5;
                        break;
                }
            }
            CombineLink(tempChip);
            mLastChip = tempChip;
            mLoadSnapShotList = tempChip.FirstArray;
        }

        /// <summary>
        /// Reads INPUT_DELAY and the stored number, divides by 10 and shows one decimal with en-US
        /// formatting, so 15 becomes 1.5; the ON token after it is consumed too.
        /// </summary>
        private void ParseRand()
        {
            NumberFormatInfo numberFormat = new CultureInfo("en-US", false).NumberFormat;
            Rand tempChip = new Rand();
            mListHead++;
            if (mStrParsedList[mListHead] == "INPUT_DELAY")
            {
                mListHead++;
                tempChip.GetRandDlg.TxtRandom.Text = string.Format(numberFormat, "{0:F1}", (Convert.ToDouble(mStrParsedList[mListHead], numberFormat) / 10));
                mListHead++;
                mListHead++;
            }

            CombineLink(tempChip);
            mLastChip = tempChip;
            mLoadSnapShotList = tempChip.FirstArray;
        }

        /// <summary>
        /// Called on {: skips an optional POSITION x y, as written after a PARTS header, and pushes
        /// the current target. The preceding header has already switched that target to the block's
        /// own list, so the stack holds one body list per open block and ParseBlockEnd can fall
        /// back to the enclosing one.
        /// </summary>
        private void ParseBlockStart()
        {
            mListHead++;
            if (mStrParsedList[mListHead] == "POSITION")
            {
                mListHead += 3;
                mUnLinkedStartFlag = true;
            }
            mFunctionListStack.Push(mLoadSnapShotList);
            mLoadSnapShotList = mFunctionListStack.ElementAt(0);
        }

        /// <summary>
        /// Called on }: remembers the block's last chip (an empty block keeps mLastChip, the block
        /// chip), pops the block's list and returns to the enclosing one, then closes the block by
        /// its kind. FUNCTION appends the function chip's EndChip to its slot, links it and pops
        /// the slot ParseFunction pushed. CONDITION appends the block chip's EndChip after it and
        /// links the last inner chip to it. ELSE links into the IF's NoEndChip.
        /// </summary>
        private void ParseBlockEnd()
        {
            if (mLoadSnapShotList.Count > 0)
            {
                mLastChip = (BaseChip)mLoadSnapShotList[(mLoadSnapShotList.Count) - 1];
            }

            mFunctionListStack.Pop();
            if (mFunctionListStack.Count > 0)
            {
                mLoadSnapShotList = mFunctionListStack.ElementAt(0);
            }

            if (mParsedListKind.ElementAt(0) == (int)ParsedKind.FUNCTION)
            {
                // The function chip is element 0 of its slot, so its EndChip follows the whole
                // function in that slot.
                mLoadSnapShotList.Add(((BaseChip)mLoadSnapShotList[0]).EndChip);
                mLastChip.NextChip = (BaseChip)mLoadSnapShotList[(mLoadSnapShotList.Count) - 1];
                ((BaseChip)mLoadSnapShotList[(mLoadSnapShotList.Count) - 1]).PreChip = mLastChip;
                mFunctionListStack.Pop();
            }
            if (mParsedListKind.ElementAt(0) == (int)ParsedKind.CONDITION)
            {
                // The enclosing list's last chip is the block chip CombineLink added, so its
                // EndChip goes right after it.
                mLoadSnapShotList.Add(((BaseChip)mLoadSnapShotList[(mLoadSnapShotList.Count) - 1]).EndChip);
                mLastChip.NextChip = (BaseChip)mLoadSnapShotList[(mLoadSnapShotList.Count) - 1];
                ((BaseChip)mLoadSnapShotList[(mLoadSnapShotList.Count) - 1]).PreChip = mLastChip;
            }
            else if (mParsedListKind.ElementAt(0) == (int)ParsedKind.ELSE)
            {
                // mLastChip is still the IF only when its else branch is empty, so the IF's own
                // NoNextChip leads to the NoEndChip; otherwise the branch's last chip does. The IF
                // sits two from the end, just before its EndChip.
                if (mLastChip.GetSubChipKind == (int)SubChips.IF)
                {
                    mLastChip.NoNextChip = ((BaseChip)mLoadSnapShotList[(mLoadSnapShotList.Count) - 2]).NoEndChip;
                }
                else
                {
                    mLastChip.NextChip = ((BaseChip)mLoadSnapShotList[(mLoadSnapShotList.Count) - 2]).NoEndChip;
                }
                ((BaseChip)mLoadSnapShotList[(mLoadSnapShotList.Count) - 2]).NoEndChip.PreChip = mLastChip;
            }
            // The block's kind is removed last, after both the list stack and the links have used
            // it.
            mParsedListKind.Pop();
            mListHead++;
        }

        #endregion
    }
}
