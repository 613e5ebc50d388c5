/*
 * Translates the chip tree held in MainFrame into C source text and puts it into the RogicEditor
 * source editor. CreateCLanguage resets the generator state and writes a header. It then emits one
 * void function per non-empty entry of the user function array, and wraps the main chip array in
 * main() between start() and end(). For each block, UseVariable gathers variable names,
 * SetVariable declares them, and CreateLinkedArray walks the chips. CreateLinkedArray dispatches
 * on GetSubChipKind to a Make method that appends lines, and recurses into each chip's first and
 * second arrays. Indentation depth, a brace counter and two stacks of depths for open default
 * labels and switch statements are shared fields, which the end and close helpers read to match
 * closing lines to the constructs opened earlier.
 */
namespace NewRogic
{
    using ChipsDialogue;
    using Garvoro.ClientArea.BaseChip;
    using Garvoro.ClientArea.BaseChip.SubChips;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using System.Threading;

    /// <summary>
    /// Most fields hold generation state shared by the recursive helpers. CreateCLanguage resets
    /// the depth, brace counter, stacks, remote flag and output buffer at its start, so that state
    /// only has meaning during one generation run.
    /// </summary>
    public class CLanguage
    {
        private const int MilliSeconds = 1000;
        private const string StrIndent = "       ";
        /// <summary>
        /// Set by CreateLinkedArray when the current chip is a remote chip (kinds 150 to 153) whose
        /// PreChip has kind 220, and cleared again after that chip is handled. While it is true,
        /// the remote makers write only a case label under the switch already open, instead of
        /// opening a new switch.
        /// </summary>
        private bool mRemoconFlag;
        /// <summary>
        /// Current indentation level. SetIndent writes seven spaces per level, and SetDefaultClose
        /// and SetSwitchClose compare it with the depths stored on the two stacks to decide whether
        /// a default or switch closes here.
        /// </summary>
        private int mDepth;
        /// <summary>
        /// Raised where brace-opening constructs are emitted and lowered where a closing brace is
        /// written. The else handling in CreateLinkedArray and SetSwitchClose lower it too.
        /// </summary>
        private int mMiddleBracketCount;
        public static Thread mCreateProc = null;
        /// <summary>
        /// Chip being translated right now. The Make methods read its dialog, and the end and close
        /// helpers read its NextChip. Recursion in CreateLinkedArray overwrites it, so it is
        /// reassigned at the top of each loop iteration.
        /// </summary>
        private BaseChip mSaveTempChip;
        /// <summary>
        /// Serialises CreateCLanguage on this instance, so two generations cannot interleave writes
        /// into the shared fields and buffer.
        /// </summary>
        private object thisLock = new object();
        /// <summary>
        /// Variable names that UseVariable collected for the block now being generated. SetVariable
        /// reads it, and it is cleared right after, so each function and main start with an empty
        /// list.
        /// </summary>
        private ArrayList mTempList = new ArrayList();
        /// <summary>
        /// Output buffer. A new one is created on each CreateCLanguage call, and its full text is
        /// handed to the editor at the end.
        /// </summary>
        private StringBuilder mStrLanguage;
        /// <summary>
        /// Depths at which a "default :" label was written by SetDefaultOpen. SetDefaultClose
        /// writes the matching "break;" and pops the entry only when mDepth equals the top value.
        /// </summary>
        private Stack<int> mDefaultStack;
        /// <summary>
        /// Depths at which "switch(REMOCON)" was opened by a remote maker. SetSwitchClose writes
        /// the closing brace and pops the entry only when mDepth equals the top value.
        /// </summary>
        private Stack<int> mSwitchStack;
        private List<VarList> mVarList;

        /// <summary>
        /// Builds the whole C text from MainFrame's chip arrays and shows it in the editor. The
        /// lock covers the entire build, so the editor update and parse also run while it is held.
        /// </summary>
        public void CreateCLanguage()
        {
            lock (this.thisLock)
            {
                // Body statements sit one level inside a function, so generation starts at depth
                // 1.
                this.mDepth = 1;
                this.mMiddleBracketCount = 1;
                this.mDefaultStack = new Stack<int>();
                this.mSwitchStack = new Stack<int>();
                this.mRemoconFlag = false;
                this.mStrLanguage = new StringBuilder();
                this.mStrLanguage.Append("#include \"schoolkits.h\"\n\n");
                // User functions are written before main, so C sees each function definition
                // before main calls it.
                this.CreateFunction();
                // Generating the functions moves mDepth, so it is set back to 1 before main's body
                // is emitted.
                this.mDepth = 1;
                this.mStrLanguage.Append("int main(void)\n");
                this.mStrLanguage.Append("{\n");
                // Passing true makes UseVariable skip the bodies of function-call chips (kind 10).
                // As a result, variables used only inside user functions are not declared in main,
                // since CreateFunction declares them in their own function.
                this.UseVariable(MainFrame.mLinkedChipArray, true);
                this.SetVariable();
                // Cleared so the next block's variable collection starts empty.
                this.mTempList.Clear();
                this.mStrLanguage.Append("       start();\n");
                this.CreateLinkedArray(MainFrame.mLinkedChipArray);
                this.mStrLanguage.Append("       end();\n");
                this.mStrLanguage.Append("       return 0;\n");
                this.mStrLanguage.Append("}\n");
                // The text is set first and then parsed. Both helpers marshal to the editor's
                // thread when needed.
                SetRogicEditorText(this.mStrLanguage.ToString());
                SetRogicParsing();
            }
        }

        /// <summary>
        /// Emits one C function per user function list. The first element of each list is the
        /// function chip: its Name becomes the function name, and its FirstArray holds the body.
        /// </summary>
        private void CreateFunction()
        {
            foreach (ArrayList list in MainFrame.mUserFunctionArray)
            {
                // An empty list produces no output at all, not even an empty function.
                if (list.Count > 0)
                {
                    BaseChip chip = (BaseChip) list[0];
                    this.mStrLanguage.Append("void " + chip.Name + "()\n");
                    this.mStrLanguage.Append("{\n");
                    // Passing false lets UseVariable descend into every nested array, including
                    // those of kind 10 chips, so every variable chip in the function's tree is
                    // declared.
                    this.UseVariable(list, false);
                    this.SetVariable();
                    this.mTempList.Clear();
                    this.CreateLinkedArray(chip.FirstArray);
                    this.mStrLanguage.Append("}\n");
                    this.mStrLanguage.Append("\n");
                }
            }
        }

        /// <summary>
        /// Maps a 1-based button number to the BTString member name that is used as a case label.
        /// For example, 1 gives "PS2_L_2" and 5 gives "PS2_R_FF". A number outside 1 to 12 has no
        /// member, and Enum.GetName then returns null.
        /// </summary>
        private string SetBTCondition(int button)
        {
            return Enum.GetName(typeof(BTString), button);
        }

        /// <summary>
        /// Walks one chip array in order and appends the C code for each chip. Each chip's nested
        /// arrays are recursed into right after that chip, so the chip's body lines follow its
        /// opening line.
        /// </summary>
        private void CreateLinkedArray(ArrayList list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                BaseChip chip = (BaseChip) list[i];
                // Stored in a field because the Make methods and the end and close helpers take
                // the chip from here rather than as a parameter.
                this.mSaveTempChip = chip;
                // For example, a kind 151 chip whose PreChip has kind 220 sets the flag, so
                // MakeRemocon8Key adds another case label to the switch that is already open.
                if ((chip.PreChip != null) && (chip.GetSubChipKind >= 150) && (chip.GetSubChipKind <= 153) && (chip.PreChip.GetSubChipKind == 220))
                {
                    this.mRemoconFlag = true;
                }
                // Kinds that open a block (120, 130, 140, 150 to 153, 160 to 163 and 170) are
                // followed by mDepth++ so their bodies are indented one level deeper. Statement
                // kinds instead call MakeNormalEnd from inside their Make method.
                switch (chip.GetSubChipKind)
                {
                    case 10:
                        this.MakeNewFunction(this.mSaveTempChip);
                        break;

                    case 20:
                        this.MakeDirection();
                        break;

                    case 30:
                        this.MakeServo();
                        break;

                    case 31:
                        this.MakeSmartServoSetting();
                        break;

                    case 32:
                        this.MakeSmartServo();
                        break;

                    case 40:
                        this.MakeVoice();
                        break;

                    case 50:
                        this.MakeMatrix();
                        break;

                    case 60:
                        this.MakeON();
                        break;

                    case 70:
                        this.MakeOFF();
                        break;

                    case 80:
                        this.MakeVariable();
                        break;

                    case 90:
                        this.MakeCalculator();
                        break;

                    case 100:
                        this.MakeDelay();
                        break;

                    case 110:
                        this.MakeBreak();
                        break;

                    case 120:
                        this.MakeWhile();
                        this.mDepth++;
                        break;

                    case 130:
                        this.MakeLoop();
                        this.mDepth++;
                        break;

                    case 140:
                        this.MakeIf();
                        this.mDepth++;
                        break;

                    case 150:
                        this.MakeRemocon();
                        this.mDepth++;
                        break;

                    case 151:
                        this.MakeRemocon8Key();
                        this.mDepth++;
                        break;

                    case 152:
                        this.MakeBTRemocon();
                        this.mDepth++;
                        break;

                    case 153:
                        this.MakeBTRemocon10();
                        this.mDepth++;
                        break;

                    case 160:
                        this.MakeSensor();
                        this.mDepth++;
                        break;

                    case 161:
                        this.MakeMagneticSensor();
                        this.mDepth++;
                        break;

                    case 162:
                        this.MakePIRSensor();
                        this.mDepth++;
                        break;

                    case 163:
                        this.MakeTiltSensor();
                        this.mDepth++;
                        break;

                    // Kinds 164 and 165 write a single commented-out line and do not raise the
                    // depth, unlike the other sensor kinds.
                    case 164:
                        this.MakeColorSensor();
                        break;

                    case 165:
                        this.MakeADCSensor();
                        break;

                    case 170:
                        this.MakeContact();
                        this.mDepth++;
                        break;

                    case 180:
                        this.MakeRand();
                        break;

                    case 210:
                        this.MakeIfEND();
                        break;

                    case 220:
                        this.MakeRemoconEND();
                        break;

                    // These kinds emit nothing. Any kind not listed, for example 200, falls to
                    // MakeEND, which writes a closing brace.
                    case 0:
                    case 234:
                    case 250:
                    case 260:
                        break;

                    default:
                        this.MakeEND();
                        break;
                }
                // Cleared so the remote-case flag applies only to the chip just handled.
                this.mRemoconFlag = false;
                // The body of a kind 10 chip is written as its own function by CreateFunction, so
                // here only the call line from MakeNewFunction appears.
                if ((chip.FirstArray != null) && (chip.FirstArray.Count != 0) && (chip.GetSubChipKind != 10))
                {
                    this.CreateLinkedArray(chip.FirstArray);
                }
                // A non-empty second array becomes an else branch. The open if body is closed one
                // level out, "else" and a new brace are written at that level, and the depth is
                // raised again before the second array is walked.
                if ((chip.SecondArray != null) && (chip.SecondArray.Count != 0))
                {
                    string str = string.Empty;
                    this.mDepth--;
                    str = this.SetIndent();
                    this.mStrLanguage.AppendLine(str + "}");
                    this.mMiddleBracketCount--;
                    this.mStrLanguage.AppendLine(str + "else");
                    this.mStrLanguage.AppendLine(str + "{");
                    this.mDepth++;
                    this.CreateLinkedArray(chip.SecondArray);
                }
            }
        }

        /// <summary>
        /// Returns seven spaces per depth level. For example, mDepth 2 gives 14 spaces. A depth
        /// below 1 is raised by one in the field itself before counting: 0 becomes 1 and gives 7
        /// spaces, while -1 becomes 0 and gives an empty string.
        /// </summary>
        private string SetIndent()
        {
            string str = string.Empty;
            if (this.mDepth < 1)
            {
                this.mDepth++;
            }
            for (int i = 0; i < this.mDepth; i++)
            {
                str = str + "       ";
            }
            return str;
        }

        /// <summary>
        /// Writes a commented-out placeholder line, then lets MakeNormalEnd balance the depth and
        /// any open default or switch.
        /// </summary>
        private void MakeADCSensor()
        {
            string str = this.SetIndent();
            this.mStrLanguage.AppendLine(str + "//ADC();");
            this.MakeNormalEnd();
        }

        /// <summary>
        /// Writes a C break statement at the current depth, then balances state through
        /// MakeNormalEnd like any other statement.
        /// </summary>
        private void MakeBreak()
        {
            string str = this.SetIndent();
            this.mStrLanguage.AppendLine(str + "break;");
            this.MakeNormalEnd();
        }

        /// <summary>
        /// Builds the case label from the twelve button flags of the dialog, joined with "
        /// &amp;&amp; ". For example, flags 0 and 4 set give "PS2_L_2 &amp;&amp; PS2_R_FF". When no
        /// flag is set, the label falls back to "remocon".
        /// </summary>
        private void MakeBTRemocon()
        {
            Dlg_SetBluetoothRemocon mSaveTempChip = new Dlg_SetBluetoothRemocon();
            mSaveTempChip = (Dlg_SetBluetoothRemocon) this.mSaveTempChip.GetDialog;
            int num = 0;
            string str = this.SetIndent();
            string str2 = string.Empty;
            for (int i = 0; i < 12; i++)
            {
                if (mSaveTempChip.ImgFlag[i])
                {
                    if (num > 0)
                    {
                        str2 = str2 + " && " + this.SetBTCondition(i + 1);
                    }
                    else
                    {
                        str2 = str2 + this.SetBTCondition(i + 1);
                    }
                    num++;
                }
            }
            if (str2 == string.Empty)
            {
                str2 = "remocon";
            }
            // Without the flag, a new switch is opened and its depth is pushed before mDepth is
            // raised. The case label is then written one level deeper. With the flag, only the
            // case label is written, at the current depth.
            if (!this.mRemoconFlag)
            {
                // The pushed value is the depth of the switch line, so SetSwitchClose matches it
                // once the end helpers have lowered mDepth back to this level.
                this.mSwitchStack.Push(this.mDepth);
                this.mStrLanguage.AppendLine(str + "switch(REMOCON)");
                this.mStrLanguage.AppendLine(str + "{");
                this.mMiddleBracketCount++;
                this.mDepth++;
                str = this.SetIndent();
                this.mStrLanguage.AppendLine(str + "case " + str2 + ": // BTRemocon12Key");
            }
            else
            {
                str = this.SetIndent();
                this.mStrLanguage.AppendLine(str + "case " + str2 + ": // BTRemocon12Key");
            }
        }

        /// <summary>
        /// Works like MakeBTRemocon, reading the same twelve flags through the 10-key dialog, and
        /// differs only in the trailing comment on the case line.
        /// </summary>
        private void MakeBTRemocon10()
        {
            Dlg_SetBluetoothRemocon10Key mSaveTempChip = new Dlg_SetBluetoothRemocon10Key();
            mSaveTempChip = (Dlg_SetBluetoothRemocon10Key) this.mSaveTempChip.GetDialog;
            int num = 0;
            string str = this.SetIndent();
            string str2 = string.Empty;
            for (int i = 0; i < 12; i++)
            {
                if (mSaveTempChip.ImgFlag[i])
                {
                    if (num > 0)
                    {
                        str2 = str2 + " && " + this.SetBTCondition(i + 1);
                    }
                    else
                    {
                        str2 = str2 + this.SetBTCondition(i + 1);
                    }
                    num++;
                }
            }
            if (str2 == string.Empty)
            {
                str2 = "remocon";
            }
            if (!this.mRemoconFlag)
            {
                this.mSwitchStack.Push(this.mDepth);
                this.mStrLanguage.AppendLine(str + "switch(REMOCON)");
                this.mStrLanguage.AppendLine(str + "{");
                this.mMiddleBracketCount++;
                this.mDepth++;
                str = this.SetIndent();
                this.mStrLanguage.AppendLine(str + "case " + str2 + ": // BTRemocon10Key");
            }
            else
            {
                str = this.SetIndent();
                this.mStrLanguage.AppendLine(str + "case " + str2 + ": // BTRemocon10Key");
            }
        }

        /// <summary>
        /// Writes an assignment of the form target = left op right. Dialog Flag 0 to 3 selects +,
        /// -, * or /, and any other value keeps '+'.
        /// </summary>
        private void MakeCalculator()
        {
            Dlg_Calculate mSaveTempChip = new Dlg_Calculate();
            mSaveTempChip = (Dlg_Calculate) this.mSaveTempChip.GetDialog;
            char ch = '+';
            string str = this.SetIndent();
            switch (mSaveTempChip.Flag)
            {
                case 0:
                    ch = '+';
                    break;

                case 1:
                    ch = '-';
                    break;

                case 2:
                    ch = '*';
                    break;

                case 3:
                    ch = '/';
                    break;
            }
            // With no target chosen (index below 1), a placeholder line is written. For each
            // operand, index 1 takes the literal from the matching TxtCal box, and index 2 or
            // higher takes the combo's own text.
            if (mSaveTempChip.ComCal[2].SelectedIndex < 1)
            {
                this.mStrLanguage.AppendLine(str + "value = value1 + value2;");
            }
            else if ((mSaveTempChip.ComCal[0].SelectedIndex >= 2) && (mSaveTempChip.ComCal[1].SelectedIndex >= 2))
            {
                this.mStrLanguage.AppendLine(str + mSaveTempChip.ComCal[2].Text + " = " + mSaveTempChip.ComCal[0].Text + " " + ch + " " + mSaveTempChip.ComCal[1].Text + ";");
            }
            else if ((mSaveTempChip.ComCal[0].SelectedIndex == 1) && (mSaveTempChip.ComCal[1].SelectedIndex >= 2))
            {
                // Example: target "a", left index 1 with text "5", right index 3 with text "b",
                // and Flag 2 give "a = 5 * b;".
                this.mStrLanguage.AppendLine(str + mSaveTempChip.ComCal[2].Text + " = " + mSaveTempChip.TxtCal[0].Text + " " + ch + " " + mSaveTempChip.ComCal[1].Text + ";");
            }
            else if ((mSaveTempChip.ComCal[0].SelectedIndex >= 2) && (mSaveTempChip.ComCal[1].SelectedIndex == 1))
            {
                this.mStrLanguage.AppendLine(str + mSaveTempChip.ComCal[2].Text + " = " + mSaveTempChip.ComCal[0].Text + " " + ch + " " + mSaveTempChip.TxtCal[1].Text + ";");
            }
            else if ((mSaveTempChip.ComCal[0].SelectedIndex == 1) && (mSaveTempChip.ComCal[1].SelectedIndex == 1))
            {
                this.mStrLanguage.AppendLine(str + mSaveTempChip.ComCal[2].Text + " = " + mSaveTempChip.TxtCal[0].Text + " " + ch + " " + mSaveTempChip.TxtCal[1].Text + ";");
            }
            else
            {
                this.mStrLanguage.AppendLine(str + "value = value1 + value2;");
            }
            this.MakeNormalEnd();
        }

        private void MakeColorSensor()
        {
            string str = this.SetIndent();
            this.mStrLanguage.AppendLine(str + "//color();");
            this.MakeNormalEnd();
        }

        /// <summary>
        /// Opens an if block that tests an input port. Port number is combo index plus one, and
        /// index 1 of the second combo adds "!". For example, indexes 2 and 1 give "if(!IN3)". The
        /// block is closed later by an end chip, not here.
        /// </summary>
        private void MakeContact()
        {
            Dlg_SetContact mSaveTempChip = new Dlg_SetContact();
            mSaveTempChip = (Dlg_SetContact) this.mSaveTempChip.GetDialog;
            string str = string.Empty;
            if (mSaveTempChip.ComContact[1].SelectedIndex == 1)
            {
                str = "!";
            }
            string str2 = this.SetIndent();
            this.mStrLanguage.AppendLine(str2 + "if(" + str + "IN" + (mSaveTempChip.ComContact[0].SelectedIndex + 1) + ") // Contact S/W");
            this.mStrLanguage.AppendLine(str2 + "{");
            this.mMiddleBracketCount++;
        }

        /// <summary>
        /// Converts the dialog's seconds value to milliseconds for delay().
        /// </summary>
        private void MakeDelay()
        {
            Dlg_SetDelay mSaveTempChip = new Dlg_SetDelay();
            mSaveTempChip = (Dlg_SetDelay) this.mSaveTempChip.GetDialog;
            // The en-US format makes the text parse with a dot as the decimal separator, whatever
            // the machine's culture is.
            NumberFormatInfo info = new CultureInfo("en-US", false).NumberFormat;
            string str = this.SetIndent();
            // For example, "1.5" gives 1500 and "0.0004" rounds to 0. Text that is not a number
            // makes double.Parse throw a FormatException, which aborts the whole generation.
            int num = (int) Math.Round(double.Parse(mSaveTempChip.TxtDelay.Text, info) * 1000.0);
            this.mStrLanguage.AppendLine(str + "delay(" + num + ");");
            this.MakeNormalEnd();
        }

        /// <summary>
        /// Writes one motor call for each checked box. The four boxes map to ports 0, 2, 4 and 6,
        /// DirectionFalg chooses DIR_CW when true and DIR_CCW when false, and the speed is the
        /// combo text verbatim.
        /// </summary>
        private void MakeDirection()
        {
            Dlg_SetDirection mSaveTempChip = new Dlg_SetDirection();
            mSaveTempChip = (Dlg_SetDirection) this.mSaveTempChip.GetDialog;
            bool flag = true;
            string str = this.SetIndent();
            if (mSaveTempChip.Check1.Checked)
            {
                flag = false;
                if (mSaveTempChip.DirectionFalg[0])
                {
                    this.mStrLanguage.AppendLine(str + "motor(0, DIR_CW, " + mSaveTempChip.Commbo1.Text + ");");
                }
                else
                {
                    this.mStrLanguage.AppendLine(str + "motor(0, DIR_CCW, " + mSaveTempChip.Commbo1.Text + ");");
                }
            }
            if (mSaveTempChip.Check2.Checked)
            {
                flag = false;
                if (mSaveTempChip.DirectionFalg[1])
                {
                    this.mStrLanguage.AppendLine(str + "motor(2, DIR_CW, " + mSaveTempChip.Commbo2.Text + ");");
                }
                else
                {
                    this.mStrLanguage.AppendLine(str + "motor(2, DIR_CCW, " + mSaveTempChip.Commbo2.Text + ");");
                }
            }
            if (mSaveTempChip.Check3.Checked)
            {
                flag = false;
                if (mSaveTempChip.DirectionFalg[2])
                {
                    this.mStrLanguage.AppendLine(str + "motor(4, DIR_CW, " + mSaveTempChip.Commbo3.Text + ");");
                }
                else
                {
                    this.mStrLanguage.AppendLine(str + "motor(4, DIR_CCW, " + mSaveTempChip.Commbo3.Text + ");");
                }
            }
            if (mSaveTempChip.Check4.Checked)
            {
                flag = false;
                if (mSaveTempChip.DirectionFalg[3])
                {
                    this.mStrLanguage.AppendLine(str + "motor(6, DIR_CW, " + mSaveTempChip.Commbo4.Text + ");");
                }
                else
                {
                    this.mStrLanguage.AppendLine(str + "motor(6, DIR_CCW, " + mSaveTempChip.Commbo4.Text + ");");
                }
            }
            // When no box is checked, a placeholder call is written instead.
            if (flag)
            {
                this.mStrLanguage.AppendLine(str + "motor(port, dir, speed);");
            }
            this.MakeNormalEnd();
        }

        /// <summary>
        /// Closes a block opened by a loop, condition or sensor chip. It chooses between four cases
        /// by whether there is a next chip and whether any default or switch is still open.
        /// </summary>
        private void MakeEND()
        {
            string str = string.Empty;
            // Simplest case, the last chip with nothing open. Depth drops one level and "}" is
            // written there. For example, mDepth 2 becomes 1 and the brace gets 7 spaces, lining
            // up with the opening line.
            if ((this.mSaveTempChip.NextChip == null) && ((this.mDefaultStack.Count == 0) && (this.mSwitchStack.Count == 0)))
            {
                this.mDepth--;
                str = this.SetIndent();
                this.mStrLanguage.AppendLine(str + "}");
                this.mMiddleBracketCount--;
            }
            else if (this.mSaveTempChip.NextChip == null)
            {
                if ((this.mDefaultStack.Count > 0) || (this.mSwitchStack.Count > 0))
                {
                    this.mDepth--;
                    str = this.SetIndent();
                    this.mStrLanguage.AppendLine(str + "}");
                    this.mMiddleBracketCount--;
                    this.mDepth--;
                    this.SetEndClose();
                }
            }
            else if ((this.mSaveTempChip.NextChip != null) && ((this.mDefaultStack.Count == 0) && (this.mSwitchStack.Count == 0)))
            {
                this.mDepth--;
                str = this.SetIndent();
                this.mStrLanguage.AppendLine(str + "}");
                this.mMiddleBracketCount--;
            }
            else if (this.mSaveTempChip.NextChip != null)
            {
                if ((this.mDefaultStack.Count > 0) || (this.mSwitchStack.Count > 0))
                {
                    // When the next chip has kind 210 or any kind above 180, the brace is written
                    // first and any matching default or switch is closed after it. The two 210
                    // branches take the same steps whatever the runtime type name is.
                    if ((this.mSaveTempChip.NextChip.GetSubChipKind == 210) && (this.mSaveTempChip.NextChip.GetType().Name == "IfEnd"))
                    {
                        this.mDepth--;
                        str = this.SetIndent();
                        this.mStrLanguage.AppendLine(str + "}");
                        this.mMiddleBracketCount--;
                        this.mDepth--;
                        this.SetEndClose();
                    }
                    else if ((this.mSaveTempChip.NextChip.GetSubChipKind == 210) && (this.mSaveTempChip.NextChip.GetType().Name != "IfEnd"))
                    {
                        this.mDepth--;
                        str = this.SetIndent();
                        this.mStrLanguage.AppendLine(str + "}");
                        this.mMiddleBracketCount--;
                        this.mDepth--;
                        this.SetEndClose();
                    }
                    else if (this.mSaveTempChip.NextChip.GetSubChipKind > 180)
                    {
                        this.mDepth--;
                        str = this.SetIndent();
                        this.mStrLanguage.AppendLine(str + "}");
                        this.mMiddleBracketCount--;
                        this.mDepth--;
                        this.SetEndClose();
                    }
                    else
                    {
                        this.mDepth--;
                        this.SetEndClose();
                        this.mDepth--;
                        str = this.SetIndent();
                        this.mStrLanguage.AppendLine(str + "}");
                        this.mMiddleBracketCount--;
                    }
                }
            }
        }

        /// <summary>
        /// Runs after a caller has lowered mDepth, and tries to close a default label and then its
        /// switch at that level. Whenever nothing closes, it raises mDepth back to undo the
        /// caller's decrement.
        /// </summary>
        private void SetEndClose()
        {
            // After the last chip, up to as many rounds run as the larger stack holds. Example: a
            // switch pushed at 1, a default pushed at 2, and mDepth 2 give "break;" at 14 spaces,
            // then "}" at 7 spaces, leaving mDepth at 0.
            if (this.mSaveTempChip.NextChip == null)
            {
                int num = this.mDefaultStack.Count;
                int num2 = this.mSwitchStack.Count;
                int num3 = (num > num2) ? num : num2;
                for (int i = 0; i < num3; i++)
                {
                    if (this.SetDefaultClose())
                    {
                        this.mDepth--;
                        if (this.SetSwitchClose())
                        {
                            this.mDepth--;
                        }
                        else
                        {
                            this.mDepth++;
                        }
                    }
                    else
                    {
                        this.mDepth++;
                    }
                }
            }
            else if (this.mSaveTempChip.NextChip.GetSubChipKind == 210)
            {
                if (this.SetDefaultClose())
                {
                    this.mDepth--;
                    this.SetSwitchClose();
                }
                else
                {
                    this.mDepth++;
                }
            }
            else if (this.mSaveTempChip.NextChip.GetSubChipKind > 180)
            {
                if (this.SetDefaultClose())
                {
                    this.mDepth--;
                    if (!this.SetSwitchClose())
                    {
                        this.mDepth++;
                    }
                }
                else
                {
                    this.mDepth++;
                }
            }
            else
            {
                this.mDepth++;
            }
        }

        /// <summary>
        /// Opens an if block. Without ChkFlag it tests an input port, INn with n equal to the first
        /// combo index plus one. With ChkFlag it compares a left variable with a literal or a
        /// second variable, using the operator table indexed by ImgFlag.
        /// </summary>
        private void MakeIf()
        {
            Dlg_SetIfElse mSaveTempChip = new Dlg_SetIfElse();
            mSaveTempChip = (Dlg_SetIfElse) this.mSaveTempChip.GetDialog;
            this.mMiddleBracketCount++;
            string str = this.SetIndent();
            // ImgFlag must be 0 to 5; for example, 2 selects "<". A value outside that range makes
            // the array index throw.
            string[] strArray = new string[] { "==", "!=", "<", "<=", ">", ">=" };
            if (!mSaveTempChip.ChkFlag)
            {
                this.mStrLanguage.AppendLine(str + "if(IN" + (mSaveTempChip.ComIfElse[0].SelectedIndex + 1) + ")");
            }
            else if ((mSaveTempChip.ComIfElse[1].SelectedIndex < 1) || (mSaveTempChip.ComIfElse[2].SelectedIndex < 1))
            {
                this.mStrLanguage.AppendLine(str + "if()");
            }
            else if ((mSaveTempChip.ComIfElse[1].SelectedIndex >= 1) && (mSaveTempChip.ComIfElse[2].SelectedIndex == 1))
            {
                this.mStrLanguage.AppendLine(str + "if(" + mSaveTempChip.ComIfElse[1].Text + " " + strArray[mSaveTempChip.ImgFlag] + " " + mSaveTempChip.TxtIfElse.Text + ")");
            }
            else if ((mSaveTempChip.ComIfElse[1].SelectedIndex >= 1) && (mSaveTempChip.ComIfElse[2].SelectedIndex >= 2))
            {
                this.mStrLanguage.AppendLine(str + "if(" + mSaveTempChip.ComIfElse[1].Text + " " + strArray[mSaveTempChip.ImgFlag] + " " + mSaveTempChip.ComIfElse[2].Text + ")");
            }
            this.mStrLanguage.AppendLine(str + "{");
            this.mMiddleBracketCount++;
        }

        /// <summary>
        /// Closes the if or else body when the if end chip (kind 210) is reached. The first group
        /// handles an if whose parent has no else branch, and the second group handles one that has
        /// an else branch. ParentChip must be non-null, because its SecondArray is read first.
        /// </summary>
        private void MakeIfEND()
        {
            string str = this.SetIndent();
            if ((this.mSaveTempChip.ParentChip.SecondArray == null) || (this.mSaveTempChip.ParentChip.SecondArray.Count == 0))
            {
                // With nothing open, it writes the brace one level out. Being the last chip, it
                // then lowers once more and calls SetIfEndClose, which loops zero times when both
                // stacks are empty.
                if ((this.mSaveTempChip.NextChip == null) && ((this.mDefaultStack.Count == 0) && (this.mSwitchStack.Count == 0)))
                {
                    this.mDepth--;
                    str = this.SetIndent();
                    this.mStrLanguage.AppendLine(str + "}");
                    this.mMiddleBracketCount--;
                    this.mDepth--;
                    this.SetIfEndClose();
                }
                else if (this.mSaveTempChip.NextChip == null)
                {
                    // A default or switch is open at the end of the array. One unwind attempt runs
                    // before the brace and another after it, so entries at both levels can be
                    // closed.
                    if ((this.mDefaultStack.Count > 0) || (this.mSwitchStack.Count > 0))
                    {
                        this.mDepth--;
                        this.SetIfEndClose();
                        this.mDepth--;
                        str = this.SetIndent();
                        this.mStrLanguage.AppendLine(str + "}");
                        this.mMiddleBracketCount--;
                        this.mDepth--;
                        this.SetIfEndClose();
                    }
                }
                else if ((this.mSaveTempChip.NextChip != null) && ((this.mDefaultStack.Count == 0) && (this.mSwitchStack.Count == 0)))
                {
                    this.mDepth--;
                    str = this.SetIndent();
                    this.mStrLanguage.AppendLine(str + "}");
                    this.mMiddleBracketCount--;
                }
                else if ((this.mSaveTempChip.NextChip != null) && ((this.mDefaultStack.Count > 0) || (this.mSwitchStack.Count > 0)))
                {
                    // A chip follows and a default or switch is open. Before another kind 210
                    // chip, the brace comes first and the unwind comes after. Otherwise the unwind
                    // attempt comes first, then the brace.
                    if (this.mSaveTempChip.NextChip.GetSubChipKind == 210)
                    {
                        if (this.mSaveTempChip.NextChip.GetType().Name == "IfEnd")
                        {
                            this.mDepth--;
                            str = this.SetIndent();
                            this.mStrLanguage.AppendLine(str + "}");
                            this.mMiddleBracketCount--;
                            this.mDepth--;
                            this.SetIfEndClose();
                        }
                        else
                        {
                            this.mDepth--;
                            str = this.SetIndent();
                            this.mStrLanguage.AppendLine(str + "}");
                            this.mMiddleBracketCount--;
                            this.mDepth--;
                            this.SetIfEndClose();
                        }
                    }
                    else
                    {
                        this.mDepth--;
                        this.SetIfEndClose();
                        this.mDepth--;
                        str = this.SetIndent();
                        this.mStrLanguage.AppendLine(str + "}");
                        this.mMiddleBracketCount--;
                    }
                }
            }
            else
            {
                // With an else branch, the same checks on NextChip and the two stacks are made.
                // Each case returns as soon as it has written its lines.
                if ((this.mSaveTempChip.NextChip == null) && ((this.mDefaultStack.Count == 0) && (this.mSwitchStack.Count == 0)))
                {
                    this.mDepth--;
                    str = this.SetIndent();
                    this.mStrLanguage.AppendLine(str + "}");
                    this.mMiddleBracketCount--;
                    return;
                }
                if (this.mSaveTempChip.NextChip == null)
                {
                    if ((this.mDefaultStack.Count > 0) || (this.mSwitchStack.Count > 0))
                    {
                        this.mDepth--;
                        this.SetIfEndClose();
                        this.mDepth--;
                        str = this.SetIndent();
                        this.mStrLanguage.AppendLine(str + "}");
                        this.mMiddleBracketCount--;
                        this.mDepth--;
                        this.SetIfEndClose();
                    }
                    return;
                }
                if ((this.mSaveTempChip.NextChip != null) && ((this.mDefaultStack.Count == 0) && (this.mSwitchStack.Count == 0)))
                {
                    this.mDepth--;
                    str = this.SetIndent();
                    this.mStrLanguage.AppendLine(str + "}");
                    this.mMiddleBracketCount--;
                    return;
                }
                if ((this.mSaveTempChip.NextChip != null) && ((this.mDefaultStack.Count > 0) || (this.mSwitchStack.Count > 0)))
                {
                    if (this.mSaveTempChip.NextChip.GetSubChipKind == 210)
                    {
                        if (this.mSaveTempChip.NextChip.GetType().Name == "IfEnd")
                        {
                            this.mDepth--;
                            this.SetIfEndClose();
                            this.mDepth--;
                            str = this.SetIndent();
                            this.mStrLanguage.AppendLine(str + "}");
                            this.mMiddleBracketCount--;
                            this.mDepth--;
                            this.SetIfEndClose();
                        }
                        else
                        {
                            this.mDepth--;
                            this.SetIfEndClose();
                            this.mDepth--;
                            str = this.SetIndent();
                            this.mStrLanguage.AppendLine(str + "}");
                            this.mMiddleBracketCount--;
                            this.mDepth--;
                            this.SetIfEndClose();
                        }
                    }
                    else if (this.mSaveTempChip.NextChip.GetSubChipKind > 180)
                    {
                        this.mDepth--;
                        str = this.SetIndent();
                        this.mStrLanguage.AppendLine(str + "}");
                        this.mMiddleBracketCount--;
                        this.mDepth--;
                        this.SetIfEndClose();
                    }
                    else
                    {
                        this.mDepth--;
                        str = this.SetIndent();
                        this.mStrLanguage.AppendLine(str + "}");
                        this.mMiddleBracketCount--;
                        this.mDepth--;
                        this.SetIfEndClose();
                    }
                }
            }
        }

        /// <summary>
        /// Counterpart of SetEndClose used by MakeIfEND. It is called after mDepth was lowered and
        /// raises it back when nothing closes. After the last chip it loops up to the larger stack
        /// count, closing a default and then its switch in each round.
        /// </summary>
        private void SetIfEndClose()
        {
            if (this.mSaveTempChip.NextChip == null)
            {
                int num = this.mDefaultStack.Count;
                int num2 = this.mSwitchStack.Count;
                int num3 = (num > num2) ? num : num2;
                for (int i = 0; i < num3; i++)
                {
                    if (this.SetDefaultClose())
                    {
                        this.mDepth--;
                        if (this.SetSwitchClose())
                        {
                            this.mDepth--;
                        }
                        else
                        {
                            this.mDepth++;
                        }
                    }
                    else
                    {
                        this.mDepth++;
                    }
                }
            }
            else if (this.mSaveTempChip.NextChip.GetSubChipKind == 210)
            {
                if (this.mSaveTempChip.NextChip.GetType().Name == "IfEnd")
                {
                    if (this.SetDefaultClose())
                    {
                        this.mDepth--;
                        this.SetSwitchClose();
                    }
                    else
                    {
                        this.mDepth++;
                    }
                }
                else if (this.SetDefaultClose())
                {
                    this.mDepth--;
                    this.SetSwitchClose();
                }
                else
                {
                    this.mDepth++;
                }
            }
            else if (this.mSaveTempChip.NextChip.GetSubChipKind > 180)
            {
                if (this.SetDefaultClose())
                {
                    this.mDepth--;
                    this.SetSwitchClose();
                }
                else
                {
                    this.mDepth++;
                }
            }
            else
            {
                this.mDepth++;
            }
        }

        /// <summary>
        /// Opens a counted for loop whose limit is the dialog text, inserted verbatim. For example,
        /// "3" gives "for(int i = 0; i &lt; 3; i++)".
        /// </summary>
        private void MakeLoop()
        {
            Dlg_SetLoop mSaveTempChip = new Dlg_SetLoop();
            mSaveTempChip = (Dlg_SetLoop) this.mSaveTempChip.GetDialog;
            this.mMiddleBracketCount++;
            string str = this.SetIndent();
            this.mStrLanguage.AppendLine(str + "for(int i = 0; i < " + mSaveTempChip.TxtLoop.Text + "; i++)");
            this.mStrLanguage.AppendLine(str + "{");
            this.mMiddleBracketCount++;
        }

        /// <summary>
        /// Same pattern as MakeContact, using the first combo of the IR dialog for the port and
        /// index 1 of the second combo for negation. Only the trailing comment differs.
        /// </summary>
        private void MakeMagneticSensor()
        {
            Dlg_SetIR mSaveTempChip = new Dlg_SetIR();
            mSaveTempChip = (Dlg_SetIR) this.mSaveTempChip.GetDialog;
            string str = string.Empty;
            if (mSaveTempChip.ComIr[1].SelectedIndex == 1)
            {
                str = "!";
            }
            string str2 = this.SetIndent();
            this.mStrLanguage.AppendLine(str2 + "if(" + str + "IN" + (mSaveTempChip.ComIr[0].SelectedIndex + 1) + ") // Magnetic Sensor");
            this.mStrLanguage.AppendLine(str2 + "{");
            this.mMiddleBracketCount++;
        }

        /// <summary>
        /// Placeholder line. MakeNormalEnd keeps depth and any open default or switch in balance.
        /// </summary>
        private void MakeMatrix()
        {
            string str = this.SetIndent();
            this.mStrLanguage.AppendLine(str + "// DotMatrix();");
            this.MakeNormalEnd();
        }

        /// <summary>
        /// Writes a call to the user function by the chip's name. This matches the "void Name()"
        /// definition that CreateFunction writes for the same name.
        /// </summary>
        private void MakeNewFunction(BaseChip tempFunction)
        {
            string str = this.SetIndent();
            this.mStrLanguage.AppendLine(str + tempFunction.Name + "();");
            this.MakeNormalEnd();
        }

        /// <summary>
        /// Balances state after a single statement. When nothing is open and the next chip has kind
        /// 180 or lower, mDepth ends up unchanged, because the decrement here is undone by
        /// SetEndClose.
        /// </summary>
        private void MakeNormalEnd()
        {
            // Before a kind 210 chip, depth drops one level and a default opened there is closed.
            // If one is, depth drops again and a switch at that level is tried. If none is, the
            // decrement is undone. Both runtime type names take the same steps.
            if ((this.mSaveTempChip.NextChip != null) && (this.mSaveTempChip.NextChip.GetSubChipKind == 210))
            {
                if (this.mSaveTempChip.NextChip.GetType().Name == "IfEnd")
                {
                    this.mDepth--;
                    if (this.SetDefaultClose())
                    {
                        this.mDepth--;
                        this.SetSwitchClose();
                    }
                    else
                    {
                        this.mDepth++;
                    }
                }
                else
                {
                    this.mDepth--;
                    if (this.SetDefaultClose())
                    {
                        this.mDepth--;
                        this.SetSwitchClose();
                    }
                    else
                    {
                        this.mDepth++;
                    }
                }
            }
            else
            {
                this.mDepth--;
                this.SetEndClose();
            }
        }

        /// <summary>
        /// Writes off(OUTn) for each checked output from 1 to 5. For example, flags 0 and 2 give
        /// off(OUT1) and off(OUT3). With none checked, a placeholder call is written.
        /// </summary>
        private void MakeOFF()
        {
            Dlg_SetOnOff mSaveTempChip = new Dlg_SetOnOff(false);
            mSaveTempChip = (Dlg_SetOnOff) this.mSaveTempChip.GetDialog;
            bool flag = true;
            string str = this.SetIndent();
            for (int i = 0; i < 5; i++)
            {
                if (mSaveTempChip.ChkFlag[i])
                {
                    flag = false;
                    this.mStrLanguage.AppendLine(str + "off(OUT" + (i + 1) + ");");
                }
            }
            if (flag)
            {
                this.mStrLanguage.AppendLine(str + "off(port);");
            }
            this.MakeNormalEnd();
        }

        /// <summary>
        /// Same as MakeOFF, but writes on() calls and builds its dialog with true.
        /// </summary>
        private void MakeON()
        {
            Dlg_SetOnOff mSaveTempChip = new Dlg_SetOnOff(true);
            mSaveTempChip = (Dlg_SetOnOff) this.mSaveTempChip.GetDialog;
            bool flag = true;
            string str = this.SetIndent();
            for (int i = 0; i < 5; i++)
            {
                if (mSaveTempChip.ChkFlag[i])
                {
                    flag = false;
                    this.mStrLanguage.AppendLine(str + "on(OUT" + (i + 1) + ");");
                }
            }
            if (flag)
            {
                this.mStrLanguage.AppendLine(str + "on(port);");
            }
            this.MakeNormalEnd();
        }

        private void MakePIRSensor()
        {
            Dlg_SetIR mSaveTempChip = new Dlg_SetIR();
            mSaveTempChip = (Dlg_SetIR) this.mSaveTempChip.GetDialog;
            string str = string.Empty;
            if (mSaveTempChip.ComIr[1].SelectedIndex == 1)
            {
                str = "!";
            }
            string str2 = this.SetIndent();
            this.mStrLanguage.AppendLine(str2 + "if(" + str + "IN" + (mSaveTempChip.ComIr[0].SelectedIndex + 1) + ") // PIR Sensor");
            this.mStrLanguage.AppendLine(str2 + "{");
            this.mMiddleBracketCount++;
        }

        private void MakeRand()
        {
            string str = this.SetIndent();
            this.mStrLanguage.AppendLine(str + "//rand();");
            this.MakeNormalEnd();
        }

        /// <summary>
        /// Builds the case label from five key flags as remocon1 to remocon5 joined with "
        /// &amp;&amp; ". For example, keys 2 and 4 give "remocon2 &amp;&amp; remocon4". It then
        /// opens a switch or adds only a case, the same way MakeBTRemocon does.
        /// </summary>
        private void MakeRemocon()
        {
            Dlg_SetRemocon mSaveTempChip = new Dlg_SetRemocon();
            mSaveTempChip = (Dlg_SetRemocon) this.mSaveTempChip.GetDialog;
            int num = 0;
            string str = this.SetIndent();
            string str2 = string.Empty;
            for (int i = 0; i < 5; i++)
            {
                if (mSaveTempChip.ImgFlag[i])
                {
                    if (num > 0)
                    {
                        str2 = str2 + " && remocon" + (i + 1);
                    }
                    else
                    {
                        str2 = str2 + "remocon" + (i + 1);
                    }
                    num++;
                }
            }
            if (str2 == string.Empty)
            {
                str2 = "remocon";
            }
            if (!this.mRemoconFlag)
            {
                this.mSwitchStack.Push(this.mDepth);
                this.mStrLanguage.AppendLine(str + "switch(REMOCON)");
                this.mStrLanguage.AppendLine(str + "{");
                this.mMiddleBracketCount++;
                this.mDepth++;
                str = this.SetIndent();
                this.mStrLanguage.AppendLine(str + "case " + str2 + ": // IR Remocon5Key, port7");
            }
            else
            {
                str = this.SetIndent();
                this.mStrLanguage.AppendLine(str + "case " + str2 + ": // IR Remocon5Key, port7");
            }
        }

        /// <summary>
        /// Same as MakeRemocon, but reads eight keys through getPressedKey, giving labels up to
        /// remocon8.
        /// </summary>
        private void MakeRemocon8Key()
        {
            Dlg_SetRemocon8Key mSaveTempChip = new Dlg_SetRemocon8Key();
            mSaveTempChip = (Dlg_SetRemocon8Key) this.mSaveTempChip.GetDialog;
            int num = 0;
            string str = this.SetIndent();
            string str2 = string.Empty;
            for (int i = 0; i < 8; i++)
            {
                if (mSaveTempChip.getPressedKey(i))
                {
                    if (num > 0)
                    {
                        str2 = str2 + " && remocon" + (i + 1);
                    }
                    else
                    {
                        str2 = str2 + "remocon" + (i + 1);
                    }
                    num++;
                }
            }
            if (str2 == string.Empty)
            {
                str2 = "remocon";
            }
            if (!this.mRemoconFlag)
            {
                this.mSwitchStack.Push(this.mDepth);
                this.mStrLanguage.AppendLine(str + "switch(REMOCON)");
                this.mStrLanguage.AppendLine(str + "{");
                this.mMiddleBracketCount++;
                this.mDepth++;
                str = this.SetIndent();
                this.mStrLanguage.AppendLine(str + "case " + str2 + ": // IR Remocon8Key, port7");
            }
            else
            {
                str = this.SetIndent();
                this.mStrLanguage.AppendLine(str + "case " + str2 + ": // IR Remocon8Key, port7");
            }
        }

        /// <summary>
        /// Opens a default label after a remote case ends. This happens only when the next chip is
        /// not a remote chip (0x99 is 153, so kinds 150 to 153 are excluded) and has a kind below
        /// 190. The current depth is pushed so SetDefaultClose can find this level, and the depth
        /// is raised for the default body. NextChip must be non-null, and MakeRemoconEND calls this
        /// only in branches where a next chip exists.
        /// </summary>
        private void SetDefaultOpen()
        {
            string str = string.Empty;
            if (((this.mSaveTempChip.NextChip.GetSubChipKind < 150) || (this.mSaveTempChip.NextChip.GetSubChipKind > 0x99)) && (this.mSaveTempChip.NextChip.GetSubChipKind < 190))
            {
                this.mDefaultStack.Push(this.mDepth);
                str = this.SetIndent();
                this.mStrLanguage.AppendLine(str + "default :");
                this.mDepth++;
            }
        }

        /// <summary>
        /// Writes "break;" and pops the top default only when mDepth equals its pushed depth. The
        /// return value tells callers whether to keep their decrement or undo it.
        /// </summary>
        private bool SetDefaultClose()
        {
            string str = string.Empty;
            if (this.mDefaultStack.Count > 0)
            {
                int num = this.mDefaultStack.Peek();
                if (this.mDepth == num)
                {
                    str = this.SetIndent();
                    this.mStrLanguage.AppendLine(str + "break;");
                    this.mDefaultStack.Pop();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the switch's closing brace and pops it only when mDepth equals the depth at which
        /// the switch line was written. It returns false and leaves the stack as it is otherwise.
        /// </summary>
        private bool SetSwitchClose()
        {
            string str = string.Empty;
            if (this.mSwitchStack.Count > 0)
            {
                int num = this.mSwitchStack.Peek();
                if (this.mDepth == num)
                {
                    str = this.SetIndent();
                    this.mStrLanguage.AppendLine(str + "}");
                    this.mMiddleBracketCount--;
                    this.mSwitchStack.Pop();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Ends one remote case. Each branch first drops one level to the case label depth and
        /// writes "break;" there. The branches then differ in whether they open a default for the
        /// chips that follow and how far they unwind open switches and defaults.
        /// </summary>
        private void MakeRemoconEND()
        {
            string str = string.Empty;
            // Last chip with nothing open: the break is written, a switch one level further out is
            // tried, and SetRemoconEndClose runs, which loops zero times with empty stacks.
            if (((this.mSaveTempChip.NextChip == null) && (this.mDefaultStack.Count == 0)) && (this.mSwitchStack.Count == 0))
            {
                this.mDepth--;
                str = this.SetIndent();
                this.mStrLanguage.AppendLine(str + "break;");
                this.mDepth--;
                if (!this.SetSwitchClose())
                {
                    this.mDepth++;
                }
                this.mDepth--;
                this.SetRemoconEndClose();
            }
            else if ((this.mSaveTempChip.NextChip == null) && ((this.mDefaultStack.Count > 0) || (this.mSwitchStack.Count > 0)))
            {
                this.mDepth--;
                str = this.SetIndent();
                this.mStrLanguage.AppendLine(str + "break;");
                this.mDepth--;
                this.SetSwitchClose();
                this.mDepth--;
                this.SetRemoconEndClose();
            }
            else if (((this.mSaveTempChip.NextChip != null) && (this.mDefaultStack.Count == 0)) && (this.mSwitchStack.Count == 0))
            {
                this.mDepth--;
                str = this.SetIndent();
                this.mStrLanguage.AppendLine(str + "break;");
                this.SetDefaultOpen();
                this.mDepth--;
                if (!this.SetSwitchClose())
                {
                    this.mDepth++;
                }
            }
            else if (((this.mSaveTempChip.NextChip != null) && ((this.mDefaultStack.Count > 0) || (this.mSwitchStack.Count > 0))) && ((this.mSaveTempChip.NextChip.GetSubChipKind == 210) && (this.mSaveTempChip.NextChip.GetType().Name == "IfEnd")))
            {
                this.mDepth--;
                str = this.SetIndent();
                this.mStrLanguage.AppendLine(str + "break;");
                this.SetDefaultOpen();
                this.mDepth--;
                if (!this.SetSwitchClose())
                {
                    this.mDepth++;
                }
                this.mDepth--;
                if (!this.SetDefaultClose())
                {
                    this.mDepth++;
                }
                this.mDepth--;
                if (!this.SetSwitchClose())
                {
                    this.mDepth++;
                }
                this.SetDefaultOpen();
            }
            else if (((this.mSaveTempChip.NextChip != null) && ((this.mDefaultStack.Count > 0) || (this.mSwitchStack.Count > 0))) && ((this.mSaveTempChip.NextChip.GetSubChipKind == 210) && (this.mSaveTempChip.NextChip.GetType().Name != "IfEnd")))
            {
                this.mDepth--;
                str = this.SetIndent();
                this.mStrLanguage.AppendLine(str + "break;");
                this.SetDefaultOpen();
                this.mDepth--;
                if (!this.SetSwitchClose())
                {
                    this.mDepth++;
                }
                this.mDepth--;
                if (!this.SetDefaultClose())
                {
                    this.mDepth++;
                }
                this.mDepth--;
                if (!this.SetSwitchClose())
                {
                    this.mDepth++;
                }
                this.SetDefaultOpen();
            }
            else if (((this.mSaveTempChip.NextChip != null) && ((this.mDefaultStack.Count > 0) || (this.mSwitchStack.Count > 0))) && (this.mSaveTempChip.NextChip.GetSubChipKind > 180))
            {
                this.mDepth--;
                str = this.SetIndent();
                this.mStrLanguage.AppendLine(str + "break;");
                this.SetDefaultOpen();
                this.mDepth--;
                if (!this.SetSwitchClose())
                {
                    this.mDepth++;
                }
                this.mDepth--;
                if (!this.SetDefaultClose())
                {
                    this.mDepth++;
                }
                this.mDepth--;
                if (!this.SetSwitchClose())
                {
                    this.mDepth++;
                }
                this.SetDefaultOpen();
            }
            else if (((this.mSaveTempChip.NextChip != null) && ((this.mDefaultStack.Count > 0) || (this.mSwitchStack.Count > 0))) && (this.mSaveTempChip.NextChip.GetSubChipKind <= 180))
            {
                this.mDepth--;
                str = this.SetIndent();
                this.mStrLanguage.AppendLine(str + "break;");
                this.SetDefaultOpen();
            }
        }

        /// <summary>
        /// Unwind helper for remote ends. After the last chip it closes default and switch pairs up
        /// to the larger stack count. Before a kind 210 chip it does nothing. Before other kinds
        /// above 180 it tries the switch first and then a default. Otherwise it only undoes the
        /// caller's decrement.
        /// </summary>
        private void SetRemoconEndClose()
        {
            if (this.mSaveTempChip.NextChip == null)
            {
                int num = this.mDefaultStack.Count;
                int num2 = this.mSwitchStack.Count;
                int num3 = (num > num2) ? num : num2;
                for (int i = 0; i < num3; i++)
                {
                    if (this.SetDefaultClose())
                    {
                        this.mDepth--;
                        if (this.SetSwitchClose())
                        {
                            this.mDepth--;
                        }
                        else
                        {
                            this.mDepth++;
                        }
                    }
                    else
                    {
                        this.mDepth++;
                    }
                }
            }
            else if (this.mSaveTempChip.NextChip.GetSubChipKind == 210)
            {
                return;
            }
            else if (this.mSaveTempChip.NextChip.GetSubChipKind > 180)
            {
                if (this.SetSwitchClose())
                {
                    this.mDepth--;
                    if (!this.SetDefaultClose())
                    {
                        this.mDepth++;
                    }
                }
                else
                {
                    this.mDepth++;
                }
            }
            else
            {
                this.mDepth++;
            }
        }

        /// <summary>
        /// Same if-block pattern as MakeContact, reading port and negation from the IR dialog
        /// combos.
        /// </summary>
        private void MakeSensor()
        {
            Dlg_SetIR mSaveTempChip = new Dlg_SetIR();
            mSaveTempChip = (Dlg_SetIR) this.mSaveTempChip.GetDialog;
            string str = string.Empty;
            if (mSaveTempChip.ComIr[1].SelectedIndex == 1)
            {
                str = "!";
            }
            string str2 = this.SetIndent();
            this.mStrLanguage.AppendLine(str2 + "if(" + str + "IN" + (mSaveTempChip.ComIr[0].SelectedIndex + 1) + ") // IR Sensor");
            this.mStrLanguage.AppendLine(str2 + "{");
            this.mMiddleBracketCount++;
        }

        /// <summary>
        /// Writes servoN(position) for each checked box from 1 to 5, with the position text taken
        /// verbatim. For example, box 3 with "90" gives "servo3(90);". With none checked, a
        /// placeholder call is written.
        /// </summary>
        private void MakeServo()
        {
            Dlg_SetServo mSaveTempChip = new Dlg_SetServo();
            mSaveTempChip = (Dlg_SetServo) this.mSaveTempChip.GetDialog;
            bool flag = true;
            string str = this.SetIndent();
            for (int i = 0; i < 5; i++)
            {
                if (mSaveTempChip.CheckBox[i].Checked)
                {
                    flag = false;
                    this.mStrLanguage.AppendLine(str + "servo" + (i + 1) + "(" + mSaveTempChip.TextBox[i].Text + ");");
                }
            }
            if (flag)
            {
                this.mStrLanguage.AppendLine(str + "servo(position);");
            }
            this.MakeNormalEnd();
        }

        /// <summary>
        /// Placeholder line, balanced through MakeNormalEnd.
        /// </summary>
        private void MakeSmartServo()
        {
            string str = this.SetIndent();
            this.mStrLanguage.AppendLine(str + "//SmartServo();");
            this.MakeNormalEnd();
        }

        /// <summary>
        /// Placeholder line, balanced through MakeNormalEnd.
        /// </summary>
        private void MakeSmartServoSetting()
        {
            string str = this.SetIndent();
            this.mStrLanguage.AppendLine(str + "//setSmartServo();");
            this.MakeNormalEnd();
        }

        /// <summary>
        /// Same if-block pattern as MakeSensor, differing only in the trailing comment.
        /// </summary>
        private void MakeTiltSensor()
        {
            Dlg_SetIR mSaveTempChip = new Dlg_SetIR();
            mSaveTempChip = (Dlg_SetIR) this.mSaveTempChip.GetDialog;
            string str = string.Empty;
            if (mSaveTempChip.ComIr[1].SelectedIndex == 1)
            {
                str = "!";
            }
            string str2 = this.SetIndent();
            this.mStrLanguage.AppendLine(str2 + "if(" + str + "IN" + (mSaveTempChip.ComIr[0].SelectedIndex + 1) + ") // Tilt Sensor");
            this.mStrLanguage.AppendLine(str2 + "{");
            this.mMiddleBracketCount++;
        }

        /// <summary>
        /// When a variable is selected (index 2 or higher), writes "name = text;" from the dialog.
        /// Otherwise it writes a placeholder declaration. The real declarations come from
        /// SetVariable at the top of the block.
        /// </summary>
        private void MakeVariable()
        {
            Dlg_SetVar mSaveTempChip = new Dlg_SetVar();
            mSaveTempChip = (Dlg_SetVar) this.mSaveTempChip.GetDialog;
            bool flag = true;
            string str = this.SetIndent();
            string str2 = string.Empty;
            if (mSaveTempChip.ComVar.SelectedIndex >= 2)
            {
                flag = false;
                str2 = mSaveTempChip.ComVar.Text;
                this.mStrLanguage.AppendLine(str + str2 + " = " + mSaveTempChip.TxtVar.Text + ";");
            }
            if (flag)
            {
                this.mStrLanguage.AppendLine(str + "char var = value;");
            }
            this.MakeNormalEnd();
        }

        /// <summary>
        /// Writes a voice call on output port combo index plus one. For example, index 0 gives
        /// OUT1.
        /// </summary>
        private void MakeVoice()
        {
            Dlg_SetVoice mSaveTempChip = new Dlg_SetVoice();
            mSaveTempChip = (Dlg_SetVoice) this.mSaveTempChip.GetDialog;
            string str = this.SetIndent();
            this.mStrLanguage.AppendLine(str + "voice(OUT" + (mSaveTempChip.Comport.SelectedIndex + 1) + ");");
            this.MakeNormalEnd();
        }

        /// <summary>
        /// Opens a while loop. Flag 1 to 6 picks the comparison operator, and any other value keeps
        /// "==".
        /// </summary>
        private void MakeWhile()
        {
            Dlg_SetWhile mSaveTempChip = new Dlg_SetWhile();
            mSaveTempChip = (Dlg_SetWhile) this.mSaveTempChip.GetDialog;
            string str = "==";
            string str2 = this.SetIndent();
            switch (mSaveTempChip.Flag)
            {
                case 1:
                    str = "==";
                    break;

                case 2:
                    str = "!=";
                    break;

                case 3:
                    str = "<";
                    break;

                case 4:
                    str = "<=";
                    break;

                case 5:
                    str = ">";
                    break;

                case 6:
                    str = ">=";
                    break;
            }
            // The left variable must be chosen (index above 0). Right index 1 takes the literal
            // text box, and index above 1 takes the selected item. For example, Flag 5, "cnt" and
            // literal "3" give "while(cnt > 3)". Anything else produces an endless while(1).
            if ((mSaveTempChip.ComWhile[0].SelectedIndex > 0) && (mSaveTempChip.ComWhile[1].SelectedIndex == 1))
            {
                this.mStrLanguage.AppendLine(str2 + "while(" + mSaveTempChip.ComWhile[0].SelectedItem.ToString() + " " + str + " " + mSaveTempChip.TxtWhile.Text + ")");
            }
            else if ((mSaveTempChip.ComWhile[0].SelectedIndex > 0) && (mSaveTempChip.ComWhile[1].SelectedIndex > 1))
            {
                this.mStrLanguage.AppendLine(str2 + "while(" + mSaveTempChip.ComWhile[0].SelectedItem.ToString() + " " + str + " " + mSaveTempChip.ComWhile[1].SelectedItem.ToString() + ")");
            }
            else
            {
                this.mStrLanguage.AppendLine(str2 + "while(1)");
            }
            this.mStrLanguage.AppendLine(str2 + "{");
            this.mMiddleBracketCount++;
        }

        private bool IsUseVariable(string name)
        {
            return this.mVarList.Contains(new VarList(this.mMiddleBracketCount, name));
        }

        /// <summary>
        /// Declares each variable from MainFrame.mVarArray whose name UseVariable collected, using
        /// its stored initial value, one level indented. For example, name "a" with value 0 gives
        /// "char a = 0;". Declarations follow mVarArray's order, and a name listed several times in
        /// mTempList is still declared once.
        /// </summary>
        private void SetVariable()
        {
            for (int i = 0; i < MainFrame.mVarArray.Count; i++)
            {
                MainFrame.VarInformation information = (MainFrame.VarInformation) MainFrame.mVarArray[i];
                if (this.mTempList.Contains(information.mName))
                {
                    StringBuilder builder = this.mStrLanguage;
                    object[] objArray1 = new object[] { "       char ", information.mName, " = ", information.mValue, ";\n" };
                    builder.Append(string.Concat(objArray1));
                }
            }
        }

        /// <summary>
        /// When called off the editor's thread, it re-invokes itself through Control.Invoke, which
        /// blocks until the text is set on that thread.
        /// </summary>
        public static void SetRogicEditorText(string text)
        {
            if (RogicEditor.mSrcEditor.InvokeRequired)
            {
                SetRichTextCallback method = new SetRichTextCallback(CLanguage.SetRogicEditorText);
                RogicEditor.mSrcEditor.Invoke(method, new object[] { text });
            }
            else
            {
                RogicEditor.mSrcEditor.Text = text;
            }
        }

        /// <summary>
        /// Marshals the same way as SetRogicEditorText, then asks the editor to parse all text.
        /// CreateCLanguage calls it after the text has been set.
        /// </summary>
        public static void SetRogicParsing()
        {
            if (RogicEditor.mSrcEditor.InvokeRequired)
            {
                SetTextParsingCallback method = new SetTextParsingCallback(CLanguage.SetRogicParsing);
                RogicEditor.mSrcEditor.Invoke(method);
            }
            else
            {
                RogicEditor.mSrcEditor.ParseAllText();
            }
        }

        /// <summary>
        /// Recursively adds the ValName of each variable chip (kind 80) in the list to mTempList,
        /// and may add a name more than once. With bFlag true, the nested arrays of function-call
        /// chips (kind 10) are not searched. With false, every nested array is searched.
        /// </summary>
        private void UseVariable(ArrayList list, bool bFlag)
        {
            Variable item;
            foreach (BaseChip chip in list)
            {
                if (chip.GetSubChipKind == 80)
                {
                    item = (Variable) chip;
                    this.mTempList.Add(item.GetVarDlg.ValName);
                }
                if (bFlag)
                {
                    if (chip.GetSubChipKind != 10)
                    {
                        if ((chip.FirstArray != null) && (chip.FirstArray.Count > 0))
                        {
                            this.UseVariable(chip.FirstArray, bFlag);
                        }
                        if ((chip.SecondArray != null) && (chip.SecondArray.Count > 0))
                        {
                            this.UseVariable(chip.SecondArray, bFlag);
                        }
                    }
                }
                else
                {
                    if ((chip.FirstArray != null) && (chip.FirstArray.Count > 0))
                    {
                        this.UseVariable(chip.FirstArray, bFlag);
                    }
                    if ((chip.SecondArray != null) && (chip.SecondArray.Count > 0))
                    {
                        this.UseVariable(chip.SecondArray, bFlag);
                    }
                }
            }
        }

        /// <summary>
        /// Pair of brace count and name. As a struct it uses ValueType.Equals, so List.Contains
        /// matches an entry only when both fields are equal.
        /// </summary>
        private struct VarList
        {
            public int mIndex;
            public string mStrName;
            public VarList(int index, string name)
            {
                this.mIndex = index;
                this.mStrName = name;
            }
        }

        /// <summary>
        /// Member names are written verbatim as Bluetooth case labels. The values 1 to 12 are the
        /// ImgFlag index plus one.
        /// </summary>
        private enum BTString
        {
            PS2_L_2 = 1,
            PS2_R_2 = 2,
            PS2_L_1 = 3,
            PS2_R_1 = 4,
            PS2_R_FF = 5,
            PS2_R_RR = 6,
            PS2_R_BB = 7,
            PS2_R_LL = 8,
            PS2_L_FF = 9,
            PS2_L_RR = 10,
            PS2_L_BB = 11,
            PS2_L_LL = 12
        }

        /// <summary>
        /// Matches SetRogicEditorText so that method can pass itself to Invoke.
        /// </summary>
        private delegate void SetRichTextCallback(string text);

        /// <summary>
        /// Matches SetRogicParsing so that method can pass itself to Invoke.
        /// </summary>
        private delegate void SetTextParsingCallback();
    }
}
