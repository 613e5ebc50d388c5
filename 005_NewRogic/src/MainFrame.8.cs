/*
 * Rebuilds a chip program from a flat list of text tokens held in str_list. Parsing_Alingment
 * checks the header first, then moves a shared cursor, List_Head, toward List_Tail. On each
 * keyword it calls a Reading_ method that consumes that keyword's operands, builds a chip, fills
 * in the chip's dialog controls and passes the chip to Chip_Link. Where chips are collected is
 * steered by current_list, which the MAIN, PARTS, FUNCTION, WHILE and LOOP readers switch, while
 * list_kind gets a numeric code pushed for each construct. Variable names met along the way are
 * gathered in mVarArray so later chips can offer them. A reader that meets a bad output port sets
 * ErrorCode, and the dispatcher shows a message and stops parsing.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Management;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Resources;
using System.IO.Ports;
using System.Drawing.Imaging;
using System.Globalization;

using Garvoro.ClientArea;
using Garvoro.ClientArea.BaseChip;
using Garvoro.ClientArea.Comment;
using Garvoro.ClientArea.BaseChip.SubChips;
using Garvoro.FixedAreaCtrls.Button;
using Garvoro.FixedAreaCtrls.BaseChipImg;
using ISPDownload;
using Microsoft.Win32;


namespace NewRogic
{
    public partial class MainFrame : Form
    {
        /// <summary>
        /// Parser : Layout 방식으로 파싱
        /// </summary>
        private void Parsing_Alingment()
        {
            // This call must run first. With a good header it adds the start chip and sets
            // List_Head to 2. With a bad header it sets List_Head to List_Tail, so the loop below
            // never runs.
            Reading_00_VerCheck();
            // Every case has to move List_Head forward or the loop never ends. Tokens that no case
            // matches are skipped one at a time by the default case.
            while (List_Head < List_Tail)
            {
                // Keywords are matched exactly and are case-sensitive, which is why else and ELSE
                // need separate labels.
                switch (str_list[List_Head])
                {
                    #region Main/Parts/Comment/Function/Direction/Servo/Voice/Matrix/On/Off/Variable/Calculate/Delay/Break
                    case "MAIN":        // Read Main
                        Reading_00_Main();
                        // Each code is pushed after its reader returns: 1 follows MAIN, 2 PARTS, 3
                        // FUNCTION, 4 any reader for a chip with a body (WHILE, LOOP, IF, the
                        // remote and sensor readers, CONTACT_SW, RAND) and 5 an else.
                        list_kind.Push(1);
                        break;

                    case "PARTS":       // Read Parts
                        Reading_00_PARTS();
                        list_kind.Push(2);
                        break;

                    // A comment pushes no kind code.
                    case "COMMENT":     // Read Comment
                        Reading_00_COMMENT();
                        break;

                    case "FUNCTION":
                        Reading_01_Function();    // Read Function
                        list_kind.Push(3);
                        break;

                    case "DIRECTION":
                        Reading_02_Direction();   // Read Direction
                        break;

                    case "SERVO":
                        Reading_03_Servo();       // Read Servo
                        // The readers for SERVO, VOICE, LED_MATRIX, PORT_ON and PORT_OFF report a
                        // bad port through ErrorCode rather than by throwing. The message is shown
                        // once and the code is reset to 0 so the next parse starts clear. The
                        // whole parse then stops, keeping the chips already built.
                        if (ErrorCode == (int)ENUM_ERRORCODE.OUTPORT)
                        {
                            Error_Message(ErrorCode);
                            ErrorCode = 0;
                            return;
                        }
                        break;

                    case "VOICE":
                        Reading_04_Voice();       // Read Voice
                        if (ErrorCode == (int)ENUM_ERRORCODE.OUTPORT)
                        {
                            Error_Message(ErrorCode);
                            ErrorCode = 0;
                            return;
                        }
                        break;

                    case "LED_MATRIX":
                        Reading_05_Matrix();      // Read Matrix
                        if (ErrorCode == (int)ENUM_ERRORCODE.OUTPORT)
                        {
                            Error_Message(ErrorCode);
                            ErrorCode = 0;
                            return;
                        }
                        break;

                    case "PORT_ON":
                        Reading_06_SetON();       // Read SetON
                        if (ErrorCode == (int)ENUM_ERRORCODE.OUTPORT)
                        {
                            Error_Message(ErrorCode);
                            ErrorCode = 0;
                            return;
                        }
                        break;

                    case "PORT_OFF":
                        Reading_07_SetOFF();      // Read SetOFF
                        if (ErrorCode == (int)ENUM_ERRORCODE.OUTPORT)
                        {
                            Error_Message(ErrorCode);
                            ErrorCode = 0;
                            return;
                        }
                        break;

                    case "VAR":
                        Reading_08_Variable();    // Read Variable
                        break;


                    case "CALCULATE":
                        Reading_09_Calculate();  // Read Calculate
                        break;

                    case "DELAY":
                        Reading_10_Delay();       // Read Delay
                        break;

                    case "BREAK":
                        Reading_11_Break();       // Read Break
                        break;
                    #endregion
                    #region While/Loop/IfElse
                    case "WHILE":
                        Reading_12_While();       // Read While
                        list_kind.Push(4);
                        break;

                    case "LOOP":
                        Reading_13_Loop();        // Read Loop
                        list_kind.Push(4);
                        break;

                    case "IF":
                        Reading_14_If_Else();     // Read If
                        list_kind.Push(4);
                        break;

                    // Lower-case else and upper-case ELSE use the same reader as IF, but they push
                    // 5 instead of 4.
                    case "else":
                        Reading_14_If_Else();     // Read Else
                        list_kind.Push(5);
                        break;

                    case "ELSE":
                        Reading_14_If_Else();     // Read Else
                        list_kind.Push(5);
                        break;
                    #endregion
                    #region Remocon/Bluetooth/IRSensor/Contact/RAND
                    case "REMOCON":
                        Reading_15_Remocon();     // Read Remocon
                        list_kind.Push(4);
                        break;

                    // KEY, KEY8, BTKEY and BT10KEY push no kind code, unlike the remote-control
                    // readers that come before them.
                    case "KEY":
                        Reading_15_KEY();      // Read KEY
                        break;

                    case "REMOCON8Key":
                        Reading_15_1_Remocon8Key();     // Read Remocon
                        list_kind.Push(4);
                        break;

                    case "KEY8":
                        Reading_15_1_KEY8();      // Read KEY
                        break;

                    case "BTREMOCON":
                        Reading_15_2_BTRemocon();     // Read BTRemocon
                        list_kind.Push(4);
                        break;

                    case "BTREMOCON10":
                        Reading_15_2_BTRemocon10();     // Read BTRemocon10
                        list_kind.Push(4);
                        break;

                    case "BTKEY":
                        Reading_15_2_BTKEY();      // Read BTKey
                        break;

                    case "BT10KEY":
                        Reading_15_2_BT10KEY();      // Read BT10Key
                        break;

                    case "IR_SENSOR":
                        Reading_16_IR();          // Read IR Sensor
                        list_kind.Push(4);
                        break;

                    case "Magnetic_SENSOR":     //Read Magnetic Sensor
                        Reading_16_1_MagneticSensor();
                        list_kind.Push(4);
                        break;

                    case "PIR_SENSOR":     //Read PIR Sensor
                        Reading_16_2_PIRSensor();
                        list_kind.Push(4);
                        break;
                    case "Tilt_SENSOR":     //read Tilt Sensor
                        Reading_16_3_TiltSensor();
                        list_kind.Push(4);
                        break;

                    case "Color_SENSOR":     //read Color Sensor
                        Reading_16_4_ColorSensor();
                        list_kind.Push(4);
                        break;


                    case "CONTACT_SW":
                        Reading_17_Contact();     // Read Contact Switch
                        list_kind.Push(4);
                        break;

                    case "RAND":
                        Reading_18_Rand();        // Read Random
                        list_kind.Push(4);
                        break;
                    #endregion

                    // Braces push no kind code of their own.
                    case "{":
                        Reading_00_Block_Start(); // Read Block Start
                        break;

                    case "}":
                        Reading_00_Block_End();   // Read Block End
                        break;

                    case "POSITION":
                        Reading_00_Position();    // Skip position
                        break;

                    case "CALL":
                        Reading_00_CALL();        // Function Call
                        break;

                    default:
                        List_Head++;
                        break;
                }
            }
        }

 

        /// <summary>
        /// Only the OUTPORT code produces a message. Any other value is ignored without notice.
        /// Both strings come from mResource.
        /// </summary>
        protected void Error_Message(int eCode)
        {
            if (eCode == (int)ENUM_ERRORCODE.OUTPORT)
            {
                MessageBox.Show(mResource.GetString("STR_WRONG_OUTPORT"),
                mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

 
        /// <summary>
        /// Expects CALL followed by a function name. The name is compared with the Name of the
        /// first chip in each entry of mUserFunctionArray, so only functions already stored there
        /// can be found. A found function is cloned, passed to ReSortingFunction with its name, and
        /// linked, and its EndChip is then added to current_list. An unknown name is skipped
        /// silently. In both cases the cursor ends two tokens past CALL.
        /// </summary>
        protected void Reading_00_CALL()
        {

            //Get Chip From User Function
            NewFunction mFunc = new NewFunction();

            bool isFind = false;
            Garvoro.ClientArea.BaseChip.BaseChip OrginalChip = null;

            List_Head++;

            // The first match wins, so a later entry with the same name is never reached.
            foreach (ArrayList funcArray in mUserFunctionArray)
            {

                if (Convert.ToString(((Garvoro.ClientArea.BaseChip.BaseChip)funcArray[0]).Name) == str_list[List_Head])
                {

                    isFind = true;
                    OrginalChip = (Garvoro.ClientArea.BaseChip.BaseChip)funcArray[0];

                    break;

                }
            }

            if (isFind == true)
            {
                // Each call works on a clone rather than on the stored function chip.
                mFunc = (NewFunction)OrginalChip.Clone();

                ReSortingFunction(mFunc.FirstArray, mFunc.Name.ToString());

                Chip_Link(mFunc);
                current_list.Add(mFunc.EndChip);
            }

            List_Head++;
        }

        /// <summary>
        /// POSITION carries two coordinates, so the keyword and both values are skipped. The PARTS
        /// reader reads those values itself by looking ahead.
        /// </summary>
        protected void Reading_00_Position()
        {
            List_Head += 3;
        }

        /// <summary>
        /// The first two tokens must be exactly RogicCode and then 004, so str_list must hold at
        /// least two tokens.
        /// </summary>
        protected void Reading_00_VerCheck()
        {
            if (str_list[0] == "RogicCode" && str_list[1] == "004")
            {
                // The start chip is moved back to its stored location and added to whatever list
                // current_list refers to at this point.
                mStartChip.Location = mStartChipLocation;
                current_list.Add(mStartChip);

              
                List_Head = 2;
            }
            else
            {
                MessageBox.Show(mResource.GetString("STR_VERSION_ERROR"),
                    mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                List_Head = List_Tail;
            }
        }

        /// <summary>
        /// Sends the chips that follow to mLinkedChipArray and consumes only the MAIN token.
        /// </summary>
        protected void Reading_00_Main()
        {
            current_list = mLinkedChipArray;
            List_Head++;
        }

        /// <summary>
        /// Looks two tokens ahead for POSITION. If it is there, its two values are stored in
        /// x_position and y_position, and values outside the Int16 range throw. Only the PARTS
        /// token is consumed, so the dispatcher later skips the tokens that follow. For example,
        /// PARTS n POSITION 120 80 sets 120 and 80. The chips that follow go to mUnLinkedChipArray.
        /// </summary>
        protected void Reading_00_PARTS()
        {
            if (str_list[List_Head + 2] == "POSITION")
            {
                x_position = Convert.ToInt16(str_list[List_Head + 3]);
                y_position = Convert.ToInt16(str_list[List_Head + 4]);
            }
            List_Head++;

            PART_START = true;

            current_list = mUnLinkedChipArray;
        }

        protected void Reading_00_COMMENT()
        {
            // PART_START is cleared on every COMMENT keyword, even when no POINT follows.
            PART_START = false;
            string strX = string.Empty;
            string strY = string.Empty;
            string strComment = string.Empty;
            bool IsCommentFocus = true;
            int count = 0;

            // The expected layout is COMMENT POINT x y text, then an optional run of words up to
            // the next COMMENT token. If POINT is not the next token, nothing is read and
            // List_Head is left where it is.
            if (str_list[List_Head + 1] == "POINT")
            {
                x_position = Convert.ToInt16(str_list[List_Head + 2]);
                y_position = Convert.ToInt16(str_list[List_Head + 3]);
                strComment = str_list[List_Head + 4];

                // If the list ends right after the text, strX stays empty and the cursor still
                // moves 6, past the end of the data.
                if (str_list.Count <= List_Head + 5)
                    strX = string.Empty;
                else
                {
                    strX = str_list[List_Head + 5];
                    if (strX.Equals("COMMENT"))
                    {
                        strX = string.Empty;
                        IsCommentFocus = false;
                    }
                    else
                    {
                        // The words after the text are joined with single spaces. For COMMENT
                        // POINT 10 20 title a b COMMENT, strX becomes "a b" and count becomes 1,
                        // because the first word was read before this loop.
                        int i = List_Head + 6;

                        while (i < str_list.Count && !str_list[i].Equals("COMMENT"))
                        {
                            strX = strX + " " + str_list[i];

                            i = i + 1;
                            count = count + 1;
                        }
                    }
                }

                AddComment(new Point(x_position, y_position), strComment, strX);

                // The cursor moves 6 + count when extra words were read, or 5 when the next token
                // is COMMENT. In the example above it moves 7 and lands on the next COMMENT token.
                if (IsCommentFocus)
                    List_Head += 6 + count;
                else
                    List_Head += 5;
            }
        }

        /// <summary>
        /// Opens a user function. func_count is increased before use, so the new function chip goes
        /// into mUserFunctionArray at the increased index. Consumes FUNCTION and the name token.
        /// </summary>
        protected void Reading_01_Function()
        {
            NewFunction NewFunc = new NewFunction(); 
                       
            func_count++;

            List_Head++;

            NewFunc.Name.Append(str_list[List_Head]);

            last_chip_index = NewFunc;
            current_list = mUserFunctionArray[func_count];
            current_list.Add(NewFunc);

            // The slot list is pushed on Working_List_Stack before current_list is switched to the
            // function's FirstArray. The chips that follow therefore go inside the function, while
            // the enclosing list is kept on the stack.
            Working_List_Stack.Push(current_list);

            current_list = NewFunc.FirstArray;

            mFunctionCnt[0]++;
           
            //Add chip to Working function
            ButtonFunction.GetbasechipArray.Add(new BaseChipImg(190));

            // The image that was just added is read back as the last element so its name can be
            // filled in.
            BaseChipImg ibcTemp = (BaseChipImg)ButtonFunction.GetbasechipArray[ButtonFunction.GetbasechipArray.Count - 1];

            ibcTemp.Name.Append(NewFunc.Name.ToString());

            
            List_Head++;
        }

        /// <summary>
        /// Reads four motor slots in order. A slot that starts with ON takes four tokens: ON, one
        /// token that is skipped, the direction, and a number for that slot's combo box. A slot
        /// with any other token takes one token. Example: DIRECTION ON x F 3 OFF OFF OFF checks
        /// motor 1, sets its direction flag to true, selects 3, leaves motors 2 to 4 unchecked, and
        /// ends on the token after the last OFF.
        /// </summary>
        protected void Reading_02_Direction()
        {
            DCMotor mSubChip_DCMotor = new DCMotor();

            List_Head++;

            if (str_list[List_Head] == "ON")
            {
                List_Head++;

                mSubChip_DCMotor.GetDirectionDlg.Check1.Checked = true;

                List_Head++;

                // Only the exact token F sets the flag to true. Every other token sets it to
                // false.
                if (str_list[List_Head] == "F")
                {
                    mSubChip_DCMotor.GetDirectionDlg.DirectionFalg[0] = true;
                }
                else
                {
                    mSubChip_DCMotor.GetDirectionDlg.DirectionFalg[0] = false;
                }

                List_Head++;


                // Parsing through Int16 and back to text normalises the number, so 03 becomes 3
                // before it is matched against the combo items. A value outside the Int16 range
                // throws.
                mSubChip_DCMotor.GetDirectionDlg.Commbo1.SelectedItem = Convert.ToString(Convert.ToInt16(str_list[List_Head]));

                List_Head++;


            }
            else
            {
                List_Head++;
            }

            if (str_list[List_Head] == "ON")
            {
                List_Head++;

                mSubChip_DCMotor.GetDirectionDlg.Check2.Checked = true;

                List_Head++;
                if (str_list[List_Head] == "F")
                {
                    mSubChip_DCMotor.GetDirectionDlg.DirectionFalg[1] = true;
                }
                else
                {
                    mSubChip_DCMotor.GetDirectionDlg.DirectionFalg[1] = false;
                }

                List_Head++;

                mSubChip_DCMotor.GetDirectionDlg.Commbo2.SelectedItem = Convert.ToString(Convert.ToInt16(str_list[List_Head]));

                List_Head++;

            }
            else
            {
                List_Head++;
            }

            if (str_list[List_Head] == "ON")
            {
                List_Head++;

                mSubChip_DCMotor.GetDirectionDlg.Check3.Checked = true;

                List_Head++;

                if (str_list[List_Head] == "F")
                {
                    mSubChip_DCMotor.GetDirectionDlg.DirectionFalg[2] = true;
                }
                else
                {
                    mSubChip_DCMotor.GetDirectionDlg.DirectionFalg[2] = false;
                }

                List_Head++;


                mSubChip_DCMotor.GetDirectionDlg.Commbo3.SelectedItem = Convert.ToString(Convert.ToInt16(str_list[List_Head]));

                List_Head++;
                
            }
            else
            {
                List_Head++;
            }

            if (str_list[List_Head] == "ON")
            {
                List_Head++;

                mSubChip_DCMotor.GetDirectionDlg.Check4.Checked = true;

                List_Head++;

                if (str_list[List_Head] == "F")
                {
                    mSubChip_DCMotor.GetDirectionDlg.DirectionFalg[3] = true;
                }
                else
                {
                    mSubChip_DCMotor.GetDirectionDlg.DirectionFalg[3] = false;
                }

                List_Head++;


                mSubChip_DCMotor.GetDirectionDlg.Commbo4.SelectedItem = Convert.ToString(Convert.ToInt16(str_list[List_Head]));

                List_Head++;

            }
            else
            {
                List_Head++;
            }

            
            
            mChip = mSubChip_DCMotor;
            mChip = null;

            Chip_Link(mSubChip_DCMotor);


        }

        /// <summary>
        /// Reads a single port number. A value of 6 or more sets OUTPORT and returns before any
        /// chip is linked, with the cursor still on the port token. Otherwise port n selects combo
        /// index n - 1, so port 2 selects index 1.
        /// </summary>
        protected void Reading_04_Voice()
        {
            Voice mSubChip_Voice = new Voice();


            List_Head++;

            if (Convert.ToInt16(str_list[List_Head]) >= 6)
            {
                ErrorCode = (int)ENUM_ERRORCODE.OUTPORT;
                return;
            }

            mSubChip_Voice.GetVoiceDlg.Comport.SelectedIndex = Convert.ToInt16(str_list[List_Head]) - 1;

            mChip = mSubChip_Voice;
            mChip = null;

            Chip_Link(mSubChip_Voice);

            List_Head++;
        }

        /// <summary>
        /// Reads five output slots. Each slot is either ON, a skipped token and a value (three
        /// tokens), or a single other token. Three OFF tokens must then follow. Example: SERVO ON a
        /// 90 followed by seven OFF tokens checks slot 1 with 90 and consumes all eleven tokens.
        /// </summary>
        protected void Reading_03_Servo()
        {
            Servo mSubChip_Servo = new Servo();


            List_Head++;

            for (int i = 0; i < 5; i++)
            {
                if (str_list[List_Head] == "ON")
                {

                    List_Head++;
                    List_Head++;

                    mSubChip_Servo.GetServoDlg.CheckBox[i].Checked = true;
                    // The value goes through Int16 before it is shown, so leading zeros are
                    // dropped and values outside the Int16 range throw.
                    mSubChip_Servo.GetServoDlg.TextBox[i].Text = Convert.ToString(Convert.ToInt16(str_list[List_Head]));

                    List_Head++;
                }
                else
                {
                    List_Head++;
                }
            }

            // All three trailing slots must read OFF. Any other token sets OUTPORT and returns
            // without linking the chip.
            for (int i = 0; i < 3; i++)
            {
                if (str_list[List_Head] == "OFF")
                {
                    List_Head++;
                }
                else
                {
                    ErrorCode = (int)ENUM_ERRORCODE.OUTPORT;
                    return;
                }
            }

            mChip = mSubChip_Servo;
            mChip = null;

            Chip_Link(mSubChip_Servo);
        }

        /// <summary>
        /// Reads a port, then either a font glyph (mode token 1) or ten raw numbers (mode token 0),
        /// then a rotation code. It then builds a 5 by 7 grid of cell states from two five-entry
        /// bitmasks held in convMatrix.
        /// </summary>
        protected void Reading_05_Matrix()
        {
            DotMatrix mSubChip_DotMatrix = new DotMatrix();

            int[, ,] tmpMatrix = new int[69, 2, 5];
            int[] convMatrix = new int[10];
            int flagColor = 0;
            bool flagFont = false;

            List_Head++;

            // Port n selects combo index n - 1.
            mSubChip_DotMatrix.GetMatrixDlg.ComboPort.SelectedIndex = Convert.ToInt16(str_list[List_Head]) - 1;

            List_Head++;
            // After the port comes one token that is skipped, and then the mode token.
            List_Head++; // ON

            // Mode 1 takes a glyph from LED_FONT by index, plus a single colour. Mode 0 takes ten
            // literal numbers. Any other mode token leaves convMatrix all zero, so every cell ends
            // up NONE.
            if (str_list[List_Head] == "1")
            {
                flagFont = true;
                List_Head++;
                List_Head++;
                tmpMatrix = mSubChip_DotMatrix.GetMatrixDlg.LED_FONT;

                for (int i = 0; i < 5; i++)
                {
                    // i / 5 is 0 for every i below 5, so only the first plane of the glyph is
                    // copied into entries 0 to 4. Entries 5 to 9 stay 0 in font mode.
                    convMatrix[i] = tmpMatrix[Convert.ToInt16(str_list[List_Head]), i / 5, i % 5];
                }
                List_Head++;
                List_Head++;
                // This colour is later given unchanged to every lit cell of the glyph.
                flagColor = Convert.ToInt16(str_list[List_Head]);
                List_Head++;
                List_Head++;
                List_Head++;
                List_Head++;
                List_Head++;

            }
            else if (str_list[List_Head] == "0")
            {

                // Each raw value sits three tokens after the one before it, so the ten values span
                // thirty tokens. The first five values fill the first bitmask and the last five
                // fill the second.
                for (int i = 0; i < 10; i++)
                {
                    List_Head++;
                    List_Head++;
                    List_Head++;
                    convMatrix[i] = Convert.ToInt16(str_list[List_Head]);
                }
                List_Head++;
            }

            List_Head++;
            mSubChip_DotMatrix.GetMatrixDlg.FlagRotate = Convert.ToInt16(str_list[List_Head]);

            // Each of the four known rotation codes loads its own preview image from the chip
            // image folder, and Image.FromFile throws if that file is missing. An unknown code
            // leaves the preview as it was.
            switch (mSubChip_DotMatrix.GetMatrixDlg.FlagRotate)
            {
                case ((int)ENUM_ROTATE.ROTATE_90):
                    mSubChip_DotMatrix.GetMatrixDlg.PicMatrix.Image = Image.FromFile(mPath + mChipImgPath + "/Matrix_1.png"); // Left
                    break;

                case ((int)ENUM_ROTATE.ROTATE_270):
                    mSubChip_DotMatrix.GetMatrixDlg.PicMatrix.Image = Image.FromFile(mPath + mChipImgPath + "/Matrix_2.png"); //Right
                    break;

                case ((int)ENUM_ROTATE.ROTATE_0):
                    mSubChip_DotMatrix.GetMatrixDlg.PicMatrix.Image = Image.FromFile(mPath + mChipImgPath + "/Matrix_3.png"); //Up
                    break;

                case ((int)ENUM_ROTATE.ROTATE_180):
                    mSubChip_DotMatrix.GetMatrixDlg.PicMatrix.Image = Image.FromFile(mPath + mChipImgPath + "/Matrix_4.png"); //Down
                    break;
            }

            List_Head++;

            // Cell [i, j] looks at bit j of convMatrix[i] and of convMatrix[i + 5]. Both set gives
            // BOTH, only the first gives GREEN, only the second gives RED, and neither gives NONE.
            // In font mode every lit cell takes the colour read earlier instead. Only bits 0 to 6
            // are read. Example: convMatrix[0] = 5 and convMatrix[5] = 4 make column 0 row 0
            // GREEN, row 1 NONE and row 2 BOTH.
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 7; j++)
                {
                    if ((convMatrix[i] & (1 << j)) == (1 << j) && (convMatrix[i + 5] & (1 << j)) == (1 << j))
                    {
                        if (flagFont)
                        {
                            mSubChip_DotMatrix.GetMatrixDlg.ArrayMatrix[i, j] = flagColor;
                        }
                        else
                        {
                            mSubChip_DotMatrix.GetMatrixDlg.ArrayMatrix[i, j] = (int)ENUM_MATRIX.BOTH;//Both all on
                        }

                    }
                    else if ((convMatrix[i] & (1 << j)) == (1 << j))
                    {
                        if (flagFont)
                        {
                            mSubChip_DotMatrix.GetMatrixDlg.ArrayMatrix[i, j] = flagColor;
                        }
                        else
                        {
                            mSubChip_DotMatrix.GetMatrixDlg.ArrayMatrix[i, j] = (int)ENUM_MATRIX.GREEN;//Green all on
                        }
                    }
                    else if ((convMatrix[i + 5] & (1 << j)) == (1 << j))
                    {
                        if (flagFont)
                        {
                            mSubChip_DotMatrix.GetMatrixDlg.ArrayMatrix[i, j] = flagColor;
                        }
                        else
                        {
                            mSubChip_DotMatrix.GetMatrixDlg.ArrayMatrix[i, j] = (int)ENUM_MATRIX.RED;//Red all on
                        }
                    }
                    else
                    {
                        mSubChip_DotMatrix.GetMatrixDlg.ArrayMatrix[i, j] = (int)ENUM_MATRIX.NONE;//Off
                    }
                }
            }


            Chip_Link(mSubChip_DotMatrix);
        }

        /// <summary>
        /// Keeps reading port tokens while their first character is 1 to 5, checking ChkFlag[n - 1]
        /// for each. It stops at the first other token and leaves it as the current token for the
        /// dispatcher. Example: PORT_ON 2 4 DELAY checks flags 1 and 3 and stops on DELAY.
        /// </summary>
        protected void Reading_06_SetON()
        {
            On mSubChip_On = new On();

            while (true)
            {
                List_Head++;

                if (str_list[List_Head][0] > '0' && str_list[List_Head][0] < '6')
                {
                    mSubChip_On.GetOnOffDlg.ChkFlag[Convert.ToInt16(str_list[List_Head]) - 1] = true;
                }
                else
                {
                    break;
                }
            }

            // If the stopping token starts with 6, 7 or 8, OUTPORT is set and no chip is linked.
            if (str_list[List_Head][0] > '5' && str_list[List_Head][0] < '9')
            {
                ErrorCode = (int)ENUM_ERRORCODE.OUTPORT;
                return;
            }
            

            mChip = mSubChip_On;
            mChip = null;

            Chip_Link(mSubChip_On);
        }

        /// <summary>
        /// Uses the same port rules as PORT_ON but reads at most five tokens, and rejects a token
        /// starting with 6 to 8 as soon as it appears. When five ports are read, the cursor stays
        /// on the fifth port, and the dispatcher's default case then skips it.
        /// </summary>
        protected void Reading_07_SetOFF()
        {
            Off mSubChip_Off = new Off();


            for (int i = 0; i < 5; i++)
            {
                List_Head++;

                if (str_list[List_Head][0] > '0' && str_list[List_Head][0] < '6')
                {
                    mSubChip_Off.GetOnOffDlg.ChkFlag[Convert.ToInt16(str_list[List_Head]) - 1] = true;
                }
                else if (str_list[List_Head][0] > '5' && str_list[List_Head][0] < '9')
                {
                    ErrorCode = (int)ENUM_ERRORCODE.OUTPORT;
                    return;
                }
                else
                {
                    break;
                }
            }

            mChip = mSubChip_Off;
            mChip = null;

            Chip_Link(mSubChip_Off);
        }

        /// <summary>
        /// Reads name = value. Every entry in mVarArray with that name gets the new value, and an
        /// unknown name is added as a new entry. The dialog then offers this name, selects it,
        /// shows the value and stores the value in Value. If = does not follow the name, only VAR
        /// is consumed and the chip is linked without settings.
        /// </summary>
        protected void Reading_08_Variable()
        {
            Variable mSubChip_Variable = new Variable();


            bool isFind = false;

            List_Head++;

            // Running past the end of str_list throws ArgumentOutOfRangeException, which is caught
            // here, so a cut-off VAR line still yields a linked chip. A value outside the Int16
            // range throws OverflowException, which this catch does not handle.
            try
            {
            if (str_list[List_Head + 1] == "=")
            {

                foreach (VarInformation mVar in mVarArray)
                {
                    if (mVar.mName == str_list[List_Head])
                    {
                        isFind = true;
                        mVar.mValue = Convert.ToInt16(str_list[List_Head + 2]);
                        mSubChip_Variable.GetVarDlg.ComVar.Items.Add(str_list[List_Head]);
                    }

                }
                if (!isFind)
                {
                    mVarArray.Add(new VarInformation(Convert.ToInt16(str_list[List_Head + 2]), str_list[List_Head]));
                    mSubChip_Variable.GetVarDlg.ComVar.Items.Add(str_list[List_Head]);
                }
                mSubChip_Variable.GetVarDlg.ComVar.SelectedItem = str_list[List_Head];
                mSubChip_Variable.GetVarDlg.TxtVar.Text = str_list[List_Head + 2];
                mSubChip_Variable.GetVarDlg.Value = Convert.ToInt32(mSubChip_Variable.GetVarDlg.TxtVar.Text.ToString());



                // Steps over the name, = and the value, leaving the cursor on the next keyword.
                List_Head++;
                List_Head++;
                List_Head++;
            }
            }
            catch (ArgumentOutOfRangeException)
            {

            }

            mChip = mSubChip_Variable;
            mChip = null;

            Chip_Link(mSubChip_Variable);
        }

        /// <summary>
        /// Reads target = left op right, for example x = a + 3. Every known variable is first
        /// offered in all three combo boxes. The target is selected in the third box and, if it is
        /// new, added to mVarArray with value 0.
        /// </summary>
        protected void Reading_09_Calculate()
        {
            Calculate mSubChip_Calculate = new Calculate();


            bool isFind = false;

            // This list is filled before the target is read, so a target that is new here only
            // appears in the third box.
            if (mVarArray.Count > 0)
            {
                foreach (VarInformation mVar in mVarArray)
                {
                    mSubChip_Calculate.GetCalculateDlg.ComCal[(int)ENUM_VAR.FIRST].Items.Add(mVar.mName);
                    mSubChip_Calculate.GetCalculateDlg.ComCal[(int)ENUM_VAR.SECOND].Items.Add(mVar.mName);
                    mSubChip_Calculate.GetCalculateDlg.ComCal[(int)ENUM_VAR.THIRD].Items.Add(mVar.mName);
                }
            }
            List_Head++;
            try
            {
                if (str_list[List_Head + 1] == "=")
                {

                    foreach (VarInformation mVar in mVarArray)
                    {
                        if (mVar.mName == str_list[List_Head])
                        {
                            isFind = true;
                            mSubChip_Calculate.GetCalculateDlg.ComCal[2].SelectedItem = str_list[List_Head];
                            break;
                        }
                    }
                    if (!isFind)
                    {
                        mVarArray.Add(new VarInformation(0, str_list[List_Head]));
                        mSubChip_Calculate.GetCalculateDlg.ComCal[(int)ENUM_VAR.THIRD].Items.Add(str_list[List_Head]);
                        mSubChip_Calculate.GetCalculateDlg.ComCal[(int)ENUM_VAR.THIRD].SelectedItem = str_list[List_Head];

                    }
                    List_Head++;
                    List_Head++;


                    // An operand that starts with a digit or a minus sign is treated as a literal.
                    // It goes into its text box, which is enabled, and combo index 1 is selected.
                    // Any other operand is looked up as a variable.
                    if ((str_list[List_Head][0] >= '0' && str_list[List_Head][0] <= '9') || str_list[List_Head][0] == '-')
                    {

                        mSubChip_Calculate.GetCalculateDlg.TxtCal[(int)ENUM_VAR.FIRST].Enabled = true;
                        mSubChip_Calculate.GetCalculateDlg.TxtCal[(int)ENUM_VAR.FIRST].Text = str_list[List_Head];
                        mSubChip_Calculate.GetCalculateDlg.ComCal[(int)ENUM_VAR.FIRST].SelectedIndex = 1;

                        if ((str_list[List_Head + 2][0] >= '0' && str_list[List_Head + 2][0] <= '9') || str_list[List_Head + 2][0] == '-')
                        {
                            mSubChip_Calculate.GetCalculateDlg.TxtCal[(int)ENUM_VAR.SECOND].Enabled = true;
                            mSubChip_Calculate.GetCalculateDlg.TxtCal[(int)ENUM_VAR.SECOND].Text = str_list[List_Head + 2];
                            mSubChip_Calculate.GetCalculateDlg.ComCal[(int)ENUM_VAR.SECOND].SelectedIndex = 1;

                        }
                        else
                        {
                            // A known variable shows its stored value. An unknown one is added
                            // with value 0, and its text box is disabled.
                            isFind = false;
                            foreach (VarInformation mVar in mVarArray)
                            {
                                if (mVar.mName == str_list[List_Head + 2])
                                {
                                    isFind = true;
                                    mSubChip_Calculate.GetCalculateDlg.ComCal[(int)ENUM_VAR.SECOND].SelectedItem = str_list[List_Head + 2];
                                    mSubChip_Calculate.GetCalculateDlg.TxtCal[(int)ENUM_VAR.SECOND].Text = mVar.mValue.ToString();
                                    break;
                                }
                            }
                            if (!isFind)
                            {
                                mVarArray.Add(new VarInformation(0, str_list[List_Head + 2]));
                                mSubChip_Calculate.GetCalculateDlg.TxtCal[(int)ENUM_VAR.SECOND].Enabled = false;
                                mSubChip_Calculate.GetCalculateDlg.ComCal[(int)ENUM_VAR.SECOND].Items.Add(str_list[List_Head + 2]);
                                mSubChip_Calculate.GetCalculateDlg.ComCal[(int)ENUM_VAR.SECOND].SelectedItem = str_list[List_Head + 2];
                            }
                        }
                    }
                    else
                    {
                        isFind = false;
                        foreach (VarInformation mVar in mVarArray)
                        {
                            if (mVar.mName == str_list[List_Head])
                            {
                                isFind = true;
                                mSubChip_Calculate.GetCalculateDlg.ComCal[(int)ENUM_VAR.FIRST].SelectedItem = str_list[List_Head];
                                mSubChip_Calculate.GetCalculateDlg.TxtCal[(int)ENUM_VAR.FIRST].Text = mVar.mValue.ToString();
                                break;
                            }
                        }
                        if (!isFind)
                        {
                            mVarArray.Add(new VarInformation(0, str_list[List_Head]));
                            mSubChip_Calculate.GetCalculateDlg.TxtCal[(int)ENUM_VAR.FIRST].Enabled = false;
                            mSubChip_Calculate.GetCalculateDlg.ComCal[(int)ENUM_VAR.FIRST].Items.Add(str_list[List_Head]);
                            mSubChip_Calculate.GetCalculateDlg.ComCal[(int)ENUM_VAR.FIRST].SelectedItem = str_list[List_Head];
                        }


                        if ((str_list[List_Head + 2][0] >= '0' && str_list[List_Head + 2][0] <= '9') || str_list[List_Head + 2][0] == '-')
                        {

                            mSubChip_Calculate.GetCalculateDlg.TxtCal[(int)ENUM_VAR.SECOND].Enabled = true;
                            mSubChip_Calculate.GetCalculateDlg.TxtCal[(int)ENUM_VAR.SECOND].Text = str_list[List_Head + 2];
                            mSubChip_Calculate.GetCalculateDlg.ComCal[(int)ENUM_VAR.SECOND].SelectedIndex = 1;


                        }
                        else
                        {
                            isFind = false;
                            foreach (VarInformation mVar in mVarArray)
                            {
                                if (mVar.mName == str_list[List_Head + 2])
                                {
                                    isFind = true;
                                    mSubChip_Calculate.GetCalculateDlg.ComCal[(int)ENUM_VAR.SECOND].SelectedItem = str_list[List_Head + 2];
                                    mSubChip_Calculate.GetCalculateDlg.TxtCal[(int)ENUM_VAR.SECOND].Text = mVar.mValue.ToString();
                                    break;
                                }
                            }
                            if (!isFind)
                            {
                                mVarArray.Add(new VarInformation(0, str_list[List_Head + 2]));
                                mSubChip_Calculate.GetCalculateDlg.TxtCal[(int)ENUM_VAR.SECOND].Enabled = false;
                                mSubChip_Calculate.GetCalculateDlg.ComCal[(int)ENUM_VAR.SECOND].Items.Add(str_list[List_Head + 2]);
                                mSubChip_Calculate.GetCalculateDlg.ComCal[(int)ENUM_VAR.SECOND].SelectedItem = str_list[List_Head + 2];
                            }
                        }
                    }
                    // The operator sits between the two operands, one token after the left
                    // operand.
                    List_Head++;


                    // An operator other than + - * / leaves Flag unchanged.
                    switch (str_list[List_Head])
                    {

                        case "+":
                            mSubChip_Calculate.GetCalculateDlg.Flag = (int)ENUM_CAL.PLUS;
                            break;
                        case "-":                        
                            mSubChip_Calculate.GetCalculateDlg.Flag = (int)ENUM_CAL.MINUS;
                            break;
                        case "*":
                            mSubChip_Calculate.GetCalculateDlg.Flag = (int)ENUM_CAL.MULTIPLICATION;
                            break;
                        case "/":
                            mSubChip_Calculate.GetCalculateDlg.Flag = (int)ENUM_CAL.DIVISION;
                            break;
                    }

                    // The two steps move over the operator and the right operand, so the cursor
                    // lands on the next keyword.
                    List_Head++;
                    List_Head++;
                }
            }
            catch (ArgumentOutOfRangeException)
            {

            }
            // If the statement had no =, only CALCULATE is consumed and the chip is linked with
            // just the variable lists filled.
            mChip = mSubChip_Calculate;
            mChip = null;

            Chip_Link(mSubChip_Calculate);
        }

        /// <summary>
        /// Reads one number using en-US rules, so a dot is the decimal separator whatever the
        /// machine's culture is. The number is written back with one decimal place, so 2 becomes
        /// 2.0 and 0.5 stays 0.5.
        /// </summary>
        protected void Reading_10_Delay()
        {
            NumberFormatInfo alamInfo = new CultureInfo("en-US", false).NumberFormat;

            Delay mSubChip_Delay = new Delay();

            List_Head++;
            mSubChip_Delay.GetDelayDlg.TxtDelay.Text = string.Format(alamInfo, "{0:F1}", Convert.ToDouble(str_list[List_Head], alamInfo));

            List_Head++;

            mChip = mSubChip_Delay;
            mChip = null;

            Chip_Link(mSubChip_Delay);
        }

        /// <summary>
        /// Consumes only BREAK, because the chip has no operands.
        /// </summary>
        protected void Reading_11_Break()
        {
            Break mSubChip_Break = new Break();

            List_Head++;

            Chip_Link(mSubChip_Break);
        }

        /// <summary>
        /// Reads either an opening brace straight away or var op operand. Each variable name not
        /// yet known is added to mVarArray with value 0 and offered in both combo boxes.
        /// </summary>
        protected void Reading_12_While()
        {
            While mSubChip_While = new While();

            if (mVarArray.Count > 0)
            {
                foreach (VarInformation mVar in mVarArray)
                {
                    mSubChip_While.GetWhileDlg.ComWhile[(int)ENUM_VAR.FIRST].Items.Add(mVar.mName);
                    mSubChip_While.GetWhileDlg.ComWhile[(int)ENUM_VAR.SECOND].Items.Add(mVar.mName);
                }
            }

            List_Head++;
            // The brace is not consumed here, so the dispatcher hands it to Reading_00_Block_Start
            // next. In this form Flag is EQUAL_ZERO and both combos are disabled.
            if (str_list[List_Head] == "{")
            {
                mSubChip_While.GetWhileDlg.Flag = (int)ENUM_FLAG.EQUAL_ZERO;
                mSubChip_While.GetWhileDlg.PicWhile.Image = mSubChip_While.GetWhileDlg.ImgWhile[(int)ENUM_WHILE.EQUAL_ZERO];

                mSubChip_While.GetWhileDlg.ComWhile[(int)ENUM_VAR.FIRST].Enabled = false;
                mSubChip_While.GetWhileDlg.ComWhile[(int)ENUM_VAR.SECOND].Enabled = false;

            }
            else
            {
                bool isFind = false;
                mSubChip_While.GetWhileDlg.ComWhile[(int)ENUM_VAR.FIRST].Enabled = true;
                mSubChip_While.GetWhileDlg.ComWhile[(int)ENUM_VAR.SECOND].Enabled = true;

                foreach (VarInformation mVar in mVarArray)
                {
                    if (mVar.mName == str_list[List_Head])
                    {
                        isFind = true;
                    }
                }
                if (!isFind)
                {
                    mVarArray.Add(new VarInformation(0, str_list[List_Head]));
                    mSubChip_While.GetWhileDlg.ComWhile[(int)ENUM_VAR.FIRST].Items.Add(str_list[List_Head]);
                    mSubChip_While.GetWhileDlg.ComWhile[(int)ENUM_VAR.SECOND].Items.Add(str_list[List_Head]);

                }

                mSubChip_While.GetWhileDlg.ComWhile[(int)ENUM_VAR.FIRST].SelectedItem = str_list[List_Head];
                List_Head++;
                // An unknown comparison leaves Flag unchanged.
                switch (str_list[List_Head])
                {
                    case "==":
                        mSubChip_While.GetWhileDlg.Flag = (int)ENUM_FLAG.EQUAL;
                        break;

                    case "<>":
                        mSubChip_While.GetWhileDlg.Flag = (int)ENUM_FLAG.NOT_EQUAL;
                        break;

                    case "<":
                        mSubChip_While.GetWhileDlg.Flag = (int)ENUM_FLAG.LESS_THAN;
                        break;

                    case "<=":
                        mSubChip_While.GetWhileDlg.Flag = (int)ENUM_FLAG.LESS_EQUA_THAN;
                        break;

                    case ">":
                        mSubChip_While.GetWhileDlg.Flag = (int)ENUM_FLAG.BIGGER_THAN;
                        break;

                    case ">=":
                        mSubChip_While.GetWhileDlg.Flag = (int)ENUM_FLAG.BIGGER_EQUAL_THAN;
                        break;
                }

                List_Head++;
                // A number or a minus-led operand selects combo index 1 and is put into the text
                // box. Any other operand is selected as a variable in the second combo.
                if ((str_list[List_Head][0] >= '0' && str_list[List_Head][0] <= '9') ||
                    str_list[List_Head][0] == '-')
                {
                    mSubChip_While.GetWhileDlg.ComWhile[(int)ENUM_VAR.SECOND].SelectedIndex = 1;
                    mSubChip_While.GetWhileDlg.TxtWhile.Text = str_list[List_Head];
                    List_Head++;
                }
                else
                {
                    isFind = false;
                    foreach (VarInformation mVar in mVarArray)
                    {
                        if (mVar.mName == str_list[List_Head])
                        {
                            isFind = true;
                        }
                    }
                    if (!isFind)
                    {
                        mVarArray.Add(new VarInformation(0, str_list[List_Head]));
                        mSubChip_While.GetWhileDlg.ComWhile[(int)ENUM_VAR.FIRST].Items.Add(str_list[List_Head]);
                        mSubChip_While.GetWhileDlg.ComWhile[(int)ENUM_VAR.SECOND].Items.Add(str_list[List_Head]);
                    }

                    mSubChip_While.GetWhileDlg.ComWhile[(int)ENUM_VAR.SECOND].SelectedItem = str_list[List_Head];
                    List_Head++;
                }
            }
            mChip = mSubChip_While;
            mChip = null;


            Chip_Link(mSubChip_While);

            // Chip_Link is called while current_list still refers to the enclosing list. Only
            // after that does current_list move into this chip's FirstArray, so the chips that
            // follow are collected in the loop body.
            last_chip_index = mSubChip_While;
            current_list = mSubChip_While.FirstArray;

        }


        /// <summary>
        /// Copies one count token into the text box as raw text, with no numeric check, and then
        /// opens its body the same way as WHILE. Example: LOOP 5 { sets 5 and leaves the cursor on
        /// the brace.
        /// </summary>
        protected void Reading_13_Loop()
        {
            Loop mSubChip_Loop = new Loop();

            List_Head++;

            mSubChip_Loop.GetLoopDlg.TxtLoop.Text = str_list[List_Head];

            List_Head++;

            mChip = mSubChip_Loop;
            mChip = null;

            Chip_Link(mSubChip_Loop);

            last_chip_index = mSubChip_Loop;

            current_list = mSubChip_Loop.FirstArray;
        }
    }
}
