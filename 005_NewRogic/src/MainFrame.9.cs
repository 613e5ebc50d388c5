/*
 * Rebuilds linked chip objects for the editor from a flat token list: str_list is read through the
 * shared cursor List_Head, with one reader method per chip kind. Each reader builds a chip and
 * fills its dialog from the tokens that follow. It then calls Chip_Link to append the chip to
 * current_list and wire PreChip/NextChip, records it as last_chip_index, and makes its FirstArray
 * the list that later chips fill. Block start and end readers push and pop Working_List_Stack, and
 * on close attach the owner's end chip according to the kind on top of list_kind. Key readers mark
 * buttons on the remote chip read most recently.
 */
using System;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Media;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Globalization;


using ISPDownload;


using Garvoro.ClientArea.BaseChip;
using Garvoro.ClientArea.BaseChip.SubChips;

namespace NewRogic
{
    public partial class MainFrame : System.Windows.Forms.Form
    {
        #region Delegate
        /// <summary>
        /// Adding a handler combines it into the static DownloadCallback delegate, so every
        /// subscriber is shared by all MainFrame instances.
        /// </summary>
        public static event DelegateDownload DownloadEvent
        {
            add { DownloadCallback += value; }
            remove { DownloadCallback -= value; }
        }
        /// <summary>
        /// Handlers are combined into and removed from the static RunCallback delegate.
        /// </summary>
        public static event DelegateRun RunEvent
        {
            add { RunCallback += value; }
            remove { RunCallback -= value; }
        }
        /// <summary>
        /// Handlers are combined into and removed from the static StopCallback delegate.
        /// </summary>
        public static event DelegateStop StopEvent
        {
            add { StopCallback += value; }
            remove { StopCallback -= value; }
        }
        #endregion

        #region Protected Function

        #region 14 If/else
        /// <summary>
        /// Reads an IF header in one of three forms (port, bare, variable comparison) or an else
        /// token, and points current_list at the matching branch of the IfElse chip.
        /// </summary>
        protected void Reading_14_If_Else()
        {
            // The new chip is only linked in the IF branch; the else branch replaces this variable
            // with the IfElse read earlier.
            IfElse tem_ifelse = new IfElse();

            // Only "IF", "else" and "ELSE" are handled; any other token leaves List_Head and the
            // chip lists untouched.
            if (str_list[List_Head] == "IF")//if
            {
                List_Head++;
                // Port form: ChkFlag is set false here and true in the two other forms.
                if (str_list[List_Head] == "INPUT_PORT")// === true, Input port.
                {
                    tem_ifelse.GetIfElseDlg.ChkFlag = false;
                    List_Head++;
                    // Ports are 1-based in the token stream and 0-based in the combo box, so token
                    // "3" selects index 2; List_Head is left on the port number.
                    tem_ifelse.GetIfElseDlg.ComIfElse[0].SelectedIndex = Convert.ToInt16(str_list[List_Head]) - 1;
                }
                else if (str_list[List_Head] == "{") // a bare IF: the variable form with no condition chosen
                {
                    // List_Head is not advanced, so it stays on the "{" token.
                    tem_ifelse.GetIfElseDlg.ChkFlag = true;
                }
                else
                {
                    // Variable form, read as name, operator, operand.
                    tem_ifelse.GetIfElseDlg.ChkFlag = true;
                    // Both combo boxes get every known variable so the left and right operands
                    // choose from the same names.
                    foreach (VarInformation num in mVarArray)
                    {
                        tem_ifelse.GetIfElseDlg.ComIfElse[1].Items.Add(num.mName);
                        tem_ifelse.GetIfElseDlg.ComIfElse[2].Items.Add(num.mName);
                    }
                    // A name not yet declared is registered with value 0 and added to both combos,
                    // so SelectedItem below can find it; a name already present is not added
                    // twice.
                    if (!mVarArray.Cast<VarInformation>().Any(num => num.mName == str_list[List_Head]))
                    {
                        mVarArray.Add(new VarInformation(0, str_list[List_Head]));
                        tem_ifelse.GetIfElseDlg.ComIfElse[1].Items.Add(str_list[List_Head]);
                        tem_ifelse.GetIfElseDlg.ComIfElse[2].Items.Add(str_list[List_Head]);
                    }
                    tem_ifelse.GetIfElseDlg.ComIfElse[1].SelectedItem = str_list[List_Head];
                    List_Head++;
                    // Operators map to ImgFlag in the order ==, <>, <, <=, >, >= as 0 to 5, so
                    // "<=" gives 3; an unknown operator leaves ImgFlag as the new dialog set it.
                    switch (str_list[List_Head])
                    {
                        case "==":
                            tem_ifelse.GetIfElseDlg.ImgFlag = 0;
                            break;
                        case "<>":
                            tem_ifelse.GetIfElseDlg.ImgFlag = 1;
                            break;
                        case "<":
                            tem_ifelse.GetIfElseDlg.ImgFlag = 2;
                            break;
                        case "<=":
                            tem_ifelse.GetIfElseDlg.ImgFlag = 3;
                            break;
                        case ">":
                            tem_ifelse.GetIfElseDlg.ImgFlag = 4;
                            break;
                        case ">=":
                            tem_ifelse.GetIfElseDlg.ImgFlag = 5;
                            break;
                    }
                    List_Head++;

                    // The right operand is a constant when its first character is a digit or '-',
                    // e.g. "12" or "-5"; a token starting with a letter is a variable name. An
                    // empty token would throw on the [0] index.
                    if ((str_list[List_Head][0] >= '0' && str_list[List_Head][0] <= '9') || (str_list[List_Head][0] == '-')) // If second variable is Constant.
                    {
                        // For a constant, index 1 of the right combo is selected and the literal
                        // goes into TxtIfElse as text, without being parsed.
                        tem_ifelse.GetIfElseDlg.ComIfElse[2].SelectedIndex = 1;
                        tem_ifelse.GetIfElseDlg.TxtIfElse.Text = str_list[List_Head];
                        List_Head++;
                    }
                    else// If second variable is Variable.
                    {
                        // Same register-if-missing step as for the left operand, written as a loop
                        // instead of Any.
                        Boolean flag = false;
                        foreach (VarInformation num in mVarArray)
                        {
                            if (num.mName == str_list[List_Head])
                                flag = true;
                        }
                        if (flag == false)
                        {
                            mVarArray.Add(new VarInformation(0, str_list[List_Head]));
                            tem_ifelse.GetIfElseDlg.ComIfElse[1].Items.Add(str_list[List_Head]);
                            tem_ifelse.GetIfElseDlg.ComIfElse[2].Items.Add(str_list[List_Head]);
                        }

                        tem_ifelse.GetIfElseDlg.ComIfElse[2].SelectedItem = str_list[List_Head];
                        // In the variable form the cursor ends one past the right operand.
                        List_Head++;
                    }
                }
                mChip = tem_ifelse;
                mChip = null;

                // Chip_Link must run before last_chip_index is replaced, because for an empty
                // current_list it hooks the new chip onto the previous last_chip_index.
                Chip_Link(tem_ifelse);

                last_chip_index = tem_ifelse;
                // Chips read next go into FirstArray, the true branch.
                current_list = tem_ifelse.FirstArray;
            }
            else if (str_list[List_Head] == "else" || str_list[List_Head] == "ELSE")
            {
                // The else reopens the IfElse, expected in the second-to-last slot of
                // current_list; the cast throws if a chip of another type sits there.
                tem_ifelse = (IfElse)current_list[current_list.Count - 2];
                List_Head++;
                last_chip_index = tem_ifelse;
                // Chips read next fill SecondArray, the else branch; only the else token itself is
                // consumed.
                current_list = tem_ifelse.SecondArray;
            }
        }
        #endregion

        

        #region 15 Remocon
        /// <summary>
        /// 12key Remocon.
        /// </summary>
        protected void Reading_15_Remocon()
        {
            // Kept in current_Remocon so the KEY tokens that follow can mark pressed buttons on
            // this chip.
            RemoteControl tem_Remocon = new RemoteControl();
            current_Remocon = tem_Remocon;
            List_Head++;
            if (str_list[List_Head] == "INPUT_PORT")
            {
                List_Head++;
                // The 1-based port token becomes a 0-based combo index; the cursor stays on the
                // port number.
                tem_Remocon.GetRemoteControlDlg.ComRemocon.SelectedIndex = Convert.ToInt16(str_list[List_Head]) - 1;
            }
            Chip_Link(tem_Remocon);
            last_chip_index = tem_Remocon;
            // Chips read next belong to this remote's FirstArray until the block closes.
            current_list = tem_Remocon.FirstArray;
        }

        /// <summary>
        /// 12key Remocon Button Click Image show.
        /// </summary>
        protected void Reading_15_KEY()
        {
            // With no remote read before, the KEY token is ignored and List_Head does not move.
            if (current_Remocon != null)
            {
                List_Head++;
                // At most five key tokens are read. A non-numeric token does not advance
                // List_Head, so the remaining iterations all see it and do nothing, and reading in
                // effect stops at the first non-key token.
                for (int i = 0; i < 5; i++)
                {
                    string s = str_list[List_Head][0].ToString();
                    int n;
                    // Only the first character is tested; the whole token then goes to
                    // Convert.ToInt16, so "1x" passes this test and then throws FormatException.
                    bool isNumeric = int.TryParse(s, out n);
                    if (isNumeric)
                    {
                        // Keys are 1-based: token "3" sets ImgFlag[2]. A numeric token outside 1
                        // to 5, such as "7", matches no case but is still consumed.
                        int key = Convert.ToInt16(str_list[List_Head]) - 1;
                        switch (key)
                        {
                            case 0:
                                current_Remocon.GetRemoteControlDlg.ImgFlag[0] = true;
                                break;
                            case 1:
                                current_Remocon.GetRemoteControlDlg.ImgFlag[1] = true;
                                break;
                            case 2:
                                current_Remocon.GetRemoteControlDlg.ImgFlag[2] = true;
                                break;
                            case 3:
                                current_Remocon.GetRemoteControlDlg.ImgFlag[3] = true;
                                break;
                            case 4:
                                current_Remocon.GetRemoteControlDlg.ImgFlag[4] = true;
                                break;
                        }
                        List_Head++;
                    }
                    else
                    {
                        continue;
                    }
                }
                mChip = current_Remocon;
                mChip = null;
            }
        }
        #endregion

        #region 15_1 8key Remocon

        /// <summary>
        /// 8key Remocon.
        /// </summary>
        protected void Reading_15_1_Remocon8Key()
        {
            RemoteControl8Key tem_Remocon = new RemoteControl8Key();
            current_Remocon8Key = tem_Remocon;
            List_Head++;
            if (str_list[List_Head] == "INPUT_PORT")
            {
                List_Head++;
                // The 1-based port token becomes a 0-based index in com_remocon; the cursor stays
                // on the port number.
                tem_Remocon.GetRemoteControlDlg.com_remocon.SelectedIndex = Convert.ToInt16(str_list[List_Head]) - 1;
            }
            Chip_Link(tem_Remocon);
            last_chip_index = tem_Remocon;
            current_list = tem_Remocon.FirstArray;
        }

        /// <summary>
        /// 8key Remocon Button Click Image show.
        /// </summary>
        protected void Reading_15_1_KEY8()
        {
            if (current_Remocon8Key != null)
            {
                List_Head++;
                // Up to eight key tokens. The range test on the first character admits '1' to '8',
                // so "10" passes, yields key 9, matches no case and is still consumed.
                for (int i = 0; i < 8; i++)
                {
                    string s = str_list[List_Head][0].ToString();
                    int n;
                    bool isNumeric = int.TryParse(s, out n);
                    if (str_list[List_Head][0] >= '1' && str_list[List_Head][0] <= '8')
                    {
                        int key = Convert.ToInt16(str_list[List_Head]) - 1;
                        switch (key)
                        {
                            case 0:
                                // Every case passes key unchanged to setPressedKey, so keys 0 to 7
                                // behave alike.
                                current_Remocon8Key.GetRemoteControlDlg.setPressedKey(key);
                                break;
                            case 1:
                                current_Remocon8Key.GetRemoteControlDlg.setPressedKey(key);
                                break;
                            case 2:
                                current_Remocon8Key.GetRemoteControlDlg.setPressedKey(key);
                                break;
                            case 3:
                                current_Remocon8Key.GetRemoteControlDlg.setPressedKey(key);
                                break;
                            case 4:
                                current_Remocon8Key.GetRemoteControlDlg.setPressedKey(key);
                                break;
                            case 5:
                                current_Remocon8Key.GetRemoteControlDlg.setPressedKey(key);
                                break;
                            case 6:
                                current_Remocon8Key.GetRemoteControlDlg.setPressedKey(key);
                                break;
                            case 7:
                                current_Remocon8Key.GetRemoteControlDlg.setPressedKey(key);
                                break;
                        }
                        List_Head++;
                    }
                    else
                    {
                        continue;
                    }
                }
                mChip = current_Remocon8Key;
                mChip = null;
            }
        }
        #endregion

        #region 15_2 Bluetooth Remocon

        /// <summary>
        /// 12Key BT Remocon.
        /// </summary>
        protected void Reading_15_2_BTRemocon()
        {
            // Unlike the wired remotes, no INPUT_PORT token is read; only the chip token is
            // skipped before linking.
            BluetoothControl tem_BTRemocon = new BluetoothControl();
            current_BTRemocon = tem_BTRemocon;
            List_Head++;
            Chip_Link(tem_BTRemocon);
            last_chip_index = tem_BTRemocon;
            current_list = tem_BTRemocon.FirstArray;
        }

        /// <summary>
        /// 10Key BT Remocon.
        /// </summary>
        protected void Reading_15_2_BTRemocon10()
        {
            // Same as the 12-key Bluetooth reader, but the chip is kept in current_BTRemocon10Key
            // for the 10-key KEY reader.
            BluetoothControl10Key tem_BTRemocon = new BluetoothControl10Key();
            current_BTRemocon10Key = tem_BTRemocon;
            List_Head++;
            Chip_Link(tem_BTRemocon);
            last_chip_index = tem_BTRemocon;
            current_list = tem_BTRemocon.FirstArray;
        }

        /// <summary>
        /// 12 Key BT Key.
        /// </summary>
        protected void Reading_15_2_BTKEY()
        {
            // With no 12-key Bluetooth remote read before, the key token is ignored and the cursor
            // does not move.
            if (current_BTRemocon != null)
            {
                List_Head++;
                // Up to twelve key tokens. Each key from 1 to 12 sets its ImgFlag and adds one to
                // PressedKeyCnt, so a key repeated in the stream is counted twice while its flag
                // simply stays true.
                for (int i = 0; i < 12; i++)
                {
                    string s = str_list[List_Head][0].ToString();
                    int n;
                    bool isNumeric = int.TryParse(s, out n);
                    if (isNumeric)
                    {
                        int key = Convert.ToInt16(str_list[List_Head]) - 1;
                        switch (key)
                        {
                            case 0:
                                current_BTRemocon.GetRemoteControlDlg.ImgFlag[0] = true;
                                current_BTRemocon.GetRemoteControlDlg.PressedKeyCnt += 1;
                                break;
                            case 1:
                                current_BTRemocon.GetRemoteControlDlg.ImgFlag[1] = true;
                                current_BTRemocon.GetRemoteControlDlg.PressedKeyCnt += 1;
                                break;
                            case 2:
                                current_BTRemocon.GetRemoteControlDlg.ImgFlag[2] = true;
                                current_BTRemocon.GetRemoteControlDlg.PressedKeyCnt += 1;
                                break;
                            case 3:
                                current_BTRemocon.GetRemoteControlDlg.ImgFlag[3] = true;
                                current_BTRemocon.GetRemoteControlDlg.PressedKeyCnt += 1;
                                break;
                            case 4:
                                current_BTRemocon.GetRemoteControlDlg.ImgFlag[4] = true;
                                current_BTRemocon.GetRemoteControlDlg.PressedKeyCnt += 1;
                                break;
                            case 5:
                                current_BTRemocon.GetRemoteControlDlg.ImgFlag[5] = true;
                                current_BTRemocon.GetRemoteControlDlg.PressedKeyCnt += 1;
                                break;
                            case 6:
                                current_BTRemocon.GetRemoteControlDlg.ImgFlag[6] = true;
                                current_BTRemocon.GetRemoteControlDlg.PressedKeyCnt += 1;
                                break;
                            case 7:
                                current_BTRemocon.GetRemoteControlDlg.ImgFlag[7] = true;
                                current_BTRemocon.GetRemoteControlDlg.PressedKeyCnt += 1;
                                break;
                            case 8:
                                current_BTRemocon.GetRemoteControlDlg.ImgFlag[8] = true;
                                current_BTRemocon.GetRemoteControlDlg.PressedKeyCnt += 1;
                                break;
                            case 9:
                                current_BTRemocon.GetRemoteControlDlg.ImgFlag[9] = true;
                                current_BTRemocon.GetRemoteControlDlg.PressedKeyCnt += 1;
                                break;
                            case 10:
                                current_BTRemocon.GetRemoteControlDlg.ImgFlag[10] = true;
                                current_BTRemocon.GetRemoteControlDlg.PressedKeyCnt += 1;
                                break;
                            case 11:
                                current_BTRemocon.GetRemoteControlDlg.ImgFlag[11] = true;
                                current_BTRemocon.GetRemoteControlDlg.PressedKeyCnt += 1;
                                break;
                        }
                        List_Head++;
                    }
                    else
                    {
                        continue;
                    }
                }
                mChip = current_BTRemocon;
                mChip = null;
            }

        }

        /// <summary>
        /// 10 Key BT Key.
        /// </summary>
        protected void Reading_15_2_BT10KEY()
        {
            if (current_BTRemocon10Key != null)
            {
                List_Head++;
                // Reads up to twelve keys and accepts keys 1 to 12 exactly as the 12-key reader
                // does, writing to the 10-key dialog's ImgFlag and PressedKeyCnt.
                for (int i = 0; i < 12; i++)
                {
                    string s = str_list[List_Head][0].ToString();
                    int n;
                    bool isNumeric = int.TryParse(s, out n);
                    if (isNumeric)
                    {
                        int key = Convert.ToInt16(str_list[List_Head]) - 1;
                        switch (key)
                        {
                            case 0:
                                current_BTRemocon10Key.GetRemoteControlDlg.ImgFlag[0] = true;
                                current_BTRemocon10Key.GetRemoteControlDlg.PressedKeyCnt += 1;
                                break;
                            case 1:
                                current_BTRemocon10Key.GetRemoteControlDlg.ImgFlag[1] = true;
                                current_BTRemocon10Key.GetRemoteControlDlg.PressedKeyCnt += 1;
                                break;
                            case 2:
                                current_BTRemocon10Key.GetRemoteControlDlg.ImgFlag[2] = true;
                                current_BTRemocon10Key.GetRemoteControlDlg.PressedKeyCnt += 1;
                                break;
                            case 3:
                                current_BTRemocon10Key.GetRemoteControlDlg.ImgFlag[3] = true;
                                current_BTRemocon10Key.GetRemoteControlDlg.PressedKeyCnt += 1;
                                break;
                            case 4:
                                current_BTRemocon10Key.GetRemoteControlDlg.ImgFlag[4] = true;
                                current_BTRemocon10Key.GetRemoteControlDlg.PressedKeyCnt += 1;
                                break;
                            case 5:
                                current_BTRemocon10Key.GetRemoteControlDlg.ImgFlag[5] = true;
                                current_BTRemocon10Key.GetRemoteControlDlg.PressedKeyCnt += 1;
                                break;
                            case 6:
                                current_BTRemocon10Key.GetRemoteControlDlg.ImgFlag[6] = true;
                                current_BTRemocon10Key.GetRemoteControlDlg.PressedKeyCnt += 1;
                                break;
                            case 7:
                                current_BTRemocon10Key.GetRemoteControlDlg.ImgFlag[7] = true;
                                current_BTRemocon10Key.GetRemoteControlDlg.PressedKeyCnt += 1;
                                break;
                            case 8:
                                current_BTRemocon10Key.GetRemoteControlDlg.ImgFlag[8] = true;
                                current_BTRemocon10Key.GetRemoteControlDlg.PressedKeyCnt += 1;
                                break;
                            case 9:
                                current_BTRemocon10Key.GetRemoteControlDlg.ImgFlag[9] = true;
                                current_BTRemocon10Key.GetRemoteControlDlg.PressedKeyCnt += 1;
                                break;
                            case 10:
                                current_BTRemocon10Key.GetRemoteControlDlg.ImgFlag[10] = true;
                                current_BTRemocon10Key.GetRemoteControlDlg.PressedKeyCnt += 1;
                                break;
                            case 11:
                                current_BTRemocon10Key.GetRemoteControlDlg.ImgFlag[11] = true;
                                current_BTRemocon10Key.GetRemoteControlDlg.PressedKeyCnt += 1;
                                break;
                        }
                        List_Head++;
                    }
                    else
                    {
                        continue;
                    }
                }
                mChip = current_BTRemocon10Key;
                mChip = null;
            }
        }

        #endregion

        #region 16 IR Sensor
        /// <summary>
        /// IR sensor.
        /// This chip is querying for sensor result data value.
        /// </summary>
        protected void Reading_16_IR()
        {
            IRSensor tem_IR = new IRSensor();
            // Without an INPUT_PORT token the dialog keeps its defaults and only the chip token is
            // consumed.
            List_Head++;
            if (str_list[List_Head] == "INPUT_PORT")
            {
                List_Head++;
                // The 1-based port token becomes a 0-based index in ComIr[0].
                tem_IR.GetIRSensorDlg.ComIr[0].SelectedIndex = Convert.ToInt16(str_list[List_Head]) - 1;
                List_Head++;
                // Any state token other than "ON" selects index 1; the cursor stays on that state
                // token.
                if (str_list[List_Head] == "ON")
                {
                    tem_IR.GetIRSensorDlg.ComIr[1].SelectedIndex = 0;
                }
                else
                {
                    tem_IR.GetIRSensorDlg.ComIr[1].SelectedIndex = 1;
                }
            }

            mChip = tem_IR;
            mChip = null;
            Chip_Link(tem_IR);

            last_chip_index = tem_IR;
            // Chips read next until the block end go into this sensor's FirstArray.
            current_list = tem_IR.FirstArray;
        }
        #endregion

        #region 17 Contact Sensor
        /// <summary>
        /// Contact sensor.
        /// This chip is querying for sensor result data value.
        /// </summary>
        protected void Reading_17_Contact()
        {
            ContactSW tem_Contact = new ContactSW();
            List_Head++;
            if (str_list[List_Head] == "INPUT_PORT")
            {
                List_Head++;
                // The 1-based port token becomes a 0-based index in ComContact[0].
                tem_Contact.GetContactSWDlg.ComContact[0].SelectedIndex = Convert.ToInt16(str_list[List_Head]) - 1;
                List_Head++;
                if (str_list[List_Head] == "ON")
                {
                    tem_Contact.GetContactSWDlg.ComContact[1].SelectedIndex = 0;
                }
                else
                {
                    tem_Contact.GetContactSWDlg.ComContact[1].SelectedIndex = 1;
                }
                // Unlike the IR, magnetic, PIR and tilt readers, this one also steps past the
                // state token.
                List_Head++;
            }

            mChip = tem_Contact;
            mChip = null;
            Chip_Link(tem_Contact);

            last_chip_index = tem_Contact;
            current_list = tem_Contact.FirstArray;
        }
        #endregion

        #region 16_1 Magnetic Sensor
        /// <summary>
        /// Magnetic sensor.
        /// This chip is querying for sensor result data value.
        /// </summary>
        protected void Reading_16_1_MagneticSensor()
        {
            MagneticSensor tem_Magnetic = new MagneticSensor();
            List_Head++;
            if (str_list[List_Head] == "INPUT_PORT")
            {
                List_Head++;
                // The magnetic chip's dialog is reached through GetIRSensorDlg and is filled
                // exactly like the IR sensor: port, then "ON" or anything else.
                tem_Magnetic.GetIRSensorDlg.ComIr[0].SelectedIndex = Convert.ToInt16(str_list[List_Head]) - 1;
                List_Head++;
                if (str_list[List_Head] == "ON")
                {
                    tem_Magnetic.GetIRSensorDlg.ComIr[1].SelectedIndex = 0;
                }
                else
                {
                    tem_Magnetic.GetIRSensorDlg.ComIr[1].SelectedIndex = 1;
                }
            }

            mChip = tem_Magnetic;
            mChip = null;
            Chip_Link(tem_Magnetic);

            last_chip_index = tem_Magnetic;
            current_list = tem_Magnetic.FirstArray;
        }
        #endregion

        #region 16_2 PIR Sensor.
        /// <summary>
        /// PIR sensor. 
        /// This chip is querying for sensor result data value.
        /// </summary>
        protected void Reading_16_2_PIRSensor()
        {
            PIRSensor tem_IR = new PIRSensor();
            List_Head++;
            if (str_list[List_Head] == "INPUT_PORT")
            {
                List_Head++;
                // Port and ON/other state are read the same way as for the IR sensor; the cursor
                // ends on the state token.
                tem_IR.GetIRSensorDlg.ComIr[0].SelectedIndex = Convert.ToInt16(str_list[List_Head]) - 1;
                List_Head++;
                if (str_list[List_Head] == "ON")
                {
                    tem_IR.GetIRSensorDlg.ComIr[1].SelectedIndex = 0;
                }
                else
                {
                    tem_IR.GetIRSensorDlg.ComIr[1].SelectedIndex = 1;
                }
            }

            mChip = tem_IR;
            mChip = null;
            Chip_Link(tem_IR);

            last_chip_index = tem_IR;
            current_list = tem_IR.FirstArray;
        }
        #endregion

        #region 16_3 Tilt Sensor
        /// <summary>
        /// Tilt sensor. 
        /// This chip is querying for sensor result data value.
        /// </summary>
        protected void Reading_16_3_TiltSensor()
        {
            TiltSensor tem_IR = new TiltSensor();
            List_Head++;
            if (str_list[List_Head] == "INPUT_PORT")
            {
                List_Head++;
                // Port and ON/other state are read the same way as for the IR sensor; the cursor
                // ends on the state token.
                tem_IR.GetIRSensorDlg.ComIr[0].SelectedIndex = Convert.ToInt16(str_list[List_Head]) - 1;
                List_Head++;
                if (str_list[List_Head] == "ON")
                {
                    tem_IR.GetIRSensorDlg.ComIr[1].SelectedIndex = 0;
                }
                else
                {
                    tem_IR.GetIRSensorDlg.ComIr[1].SelectedIndex = 1;
                }
            }

            mChip = tem_IR;
            mChip = null;
            Chip_Link(tem_IR);

            last_chip_index = tem_IR;
            current_list = tem_IR.FirstArray;
        }

        #endregion

        #region 16_4 Color Sensor
        /// <summary>
        /// Color Sensor.
        /// This chip is querying for sensor result data value.
        /// </summary>
        protected void Reading_16_4_ColorSensor()
        {
            // For this chip the port token is followed by a color name, not an ON/OFF state.
            ColorSensor tem_Color = new ColorSensor();

            List_Head++;
            if (str_list[List_Head] == "INPUT_PORT")
            {
                List_Head++;
                tem_Color.GetColorSensorDlg.ComboPort.SelectedIndex = Convert.ToInt16(str_list[List_Head]) - 1;

                List_Head++;
                // Names map to combo indices White 0, Yellow 1, Red 2, Green 3, Blue 4, Black 5.
                // Matching is case-sensitive, an unknown name leaves the selection unchanged, and
                // the cursor stays on the name.
                switch (str_list[List_Head])
                {
                    case "White":
                        tem_Color.GetColorSensorDlg.ComboColor.SelectedIndex = 0;
                        break;
                    case "Yellow":
                        tem_Color.GetColorSensorDlg.ComboColor.SelectedIndex = 1;
                        break;
                    case "Red":
                        tem_Color.GetColorSensorDlg.ComboColor.SelectedIndex = 2;
                        break;
                    case "Green":
                        tem_Color.GetColorSensorDlg.ComboColor.SelectedIndex = 3;
                        break;
                    case "Blue":
                        tem_Color.GetColorSensorDlg.ComboColor.SelectedIndex = 4;
                        break;
                    case "Black":
                        tem_Color.GetColorSensorDlg.ComboColor.SelectedIndex = 5;
                        break;
                }
            }

            Chip_Link(tem_Color);

            last_chip_index = tem_Color;
            current_list = tem_Color.FirstArray;
        }
        #endregion

        #region 18 Rand
        /// <summary>
        /// Random function.
        /// </summary>
        protected void Reading_18_Rand()
        {
            // The delay is optional; without INPUT_DELAY the dialog keeps its default and only the
            // chip token is skipped.
            Rand tem_Random = new Rand();
            List_Head++;
            if (str_list[List_Head] == "INPUT_DELAY")
            {
                List_Head++;
                // en-US formatting fixes '.' as the decimal separator, so the value parses and
                // prints the same under any system culture.
                NumberFormatInfo numberFormat = new CultureInfo("en-US", false).NumberFormat;
                // The stored token is ten times the shown value: "25" becomes 2.5 and is shown as
                // "2.5" with one decimal.
                double num = (double.Parse(str_list[List_Head], numberFormat)) / 10;
                tem_Random.GetRandDlg.TxtRandom.Text = string.Format(numberFormat, "{0:F1}", num);

                // These two steps leave the cursor two tokens past the value.
                List_Head++;
                List_Head++;
            }

            mChip = tem_Random;
            mChip = null;
            Chip_Link(tem_Random);

            last_chip_index = tem_Random;
            current_list = tem_Random.FirstArray;
        }
        #endregion

        #region 00 Start Block/ End Block
        /// <summary>
        /// Opens a block: the list in use is pushed so the matching Block_End can restore the
        /// enclosing list.
        /// </summary>
        protected void Reading_00_Block_Start()
        {
            List_Head++;
            if (str_list[List_Head] == ("POSITION"))
            {
                // Skips POSITION and the two tokens after it. PART_START makes the next Parts-kind
                // Chip_Link place its chip at x_position/y_position as the head of a new chain.
                List_Head += 3;
                PART_START = true;

            }
            Working_List_Stack.Push(current_list);
            // ElementAt(0) on a stack returns its top, which is the list just pushed, so
            // current_list names the same list after this line.
            current_list = Working_List_Stack.ElementAt(0);
        }

        /// <summary>
        /// Closes a block: restores the enclosing list, attaches the owner's end chip according to
        /// the kind on top of list_kind, then pops that kind.
        /// </summary>
        protected void Reading_00_Block_End()
        {
            // last_chip_index becomes the block's final chip. For an empty block it keeps the chip
            // that opened the block, so the end chip is then linked straight from the owner.
            if (current_list.Count > 0)
                last_chip_index = (BaseChip)current_list[current_list.Count - 1];

            // When the stack empties, current_list keeps the list of the block just closed.
            Working_List_Stack.Pop();
            if (Working_List_Stack.Count > 0)
                current_list = Working_List_Stack.ElementAt(0);

            // Kind 3: the function head is current_list[0]. Its EndChip is appended and linked
            // after the last chip, and a second Pop drops one more list from Working_List_Stack.
            if (list_kind.ElementAt(0) == 3)
            {
                current_list.Add(((BaseChip)current_list[0]).EndChip);

                last_chip_index.NextChip = (BaseChip)current_list[current_list.Count - 1];
                ((BaseChip)current_list[current_list.Count - 1]).PreChip = last_chip_index;
                Working_List_Stack.Pop();
            }

            // Kind 4: the owning chip is the last element of the restored list, since Chip_Link
            // appended it there. Its EndChip goes after it and is linked from the block's last
            // chip.
            if (list_kind.ElementAt(0) == 4)
            {
                current_list.Add(((BaseChip)current_list[current_list.Count - 1]).EndChip);

                last_chip_index.NextChip = (BaseChip)current_list[current_list.Count - 1];
                ((BaseChip)current_list[current_list.Count - 1]).PreChip = last_chip_index;
            }
            else if (list_kind.ElementAt(0) == 5)
            {
                // Kind 5: the IfElse is expected second-to-last. When the last chip's
                // GetSubChipKind is 140, the link to NoEndChip goes through NoNextChip; otherwise
                // it goes through NextChip.
                if (last_chip_index.GetSubChipKind == 140)
                {
                    last_chip_index.NoNextChip = ((BaseChip)current_list[current_list.Count - 2]).NoEndChip;
                }
                else
                {
                    last_chip_index.NextChip = ((BaseChip)current_list[current_list.Count - 2]).NoEndChip;
                }
                ((BaseChip)current_list[current_list.Count - 2]).NoEndChip.PreChip = last_chip_index;
            }

            // The kind is popped last because the branches above read it; List_Head then steps
            // past the end token.
            list_kind.Pop();
            List_Head++;
        }
        #endregion

        #region Protected Chips_Link
        /// <summary>
        /// This Function Design Chip and Main Chip.
        /// </summary>
        /// <param name="this_chip"></param>
        protected void Chip_Link(BaseChip this_chip)
        {
            // The first element of list_kind gives the kind of the innermost open block and
            // decides how the chip is attached; kinds 0 and 6 neither link nor add the chip.
            switch (list_kind.ElementAt(0))
            {
                case 0: //File Open
                    break;
                case 1: // Start Block
                    // Appends after the list's last chip and links both ways. The list must not be
                    // empty, since index Count-1 on an empty list throws.
                    this_chip.PreChip = (BaseChip)current_list[current_list.Count - 1];
                    ((BaseChip)current_list[current_list.Count - 1]).NextChip = this_chip;
                    current_list.Add(this_chip);
                    break;
                case 2: // Parts
                    // The first chip after a POSITION header starts a free-standing chain at
                    // x_position/y_position with no PreChip; clearing PART_START makes later chips
                    // chain normally.
                    if (PART_START)
                    {
                        this_chip.Location = new Point(x_position, y_position);
                        current_list.Add(this_chip);
                        PART_START = false;
                    }
                    else
                    {
                        this_chip.PreChip = (BaseChip)current_list[current_list.Count - 1];
                        ((BaseChip)current_list[current_list.Count - 1]).NextChip = this_chip;
                        current_list.Add(this_chip);
                    }
                    break;
                case 3: // function declear
                    // BelongFunction takes the Name of whatever last_chip_index holds at this
                    // moment; the readers reset it to each new chip right after linking.
                    this_chip.BelongFunction = last_chip_index.Name;
                    // The first chip in an empty body takes the body's owner, last_chip_index, as
                    // predecessor and is reached from it through NextChip.
                    if (current_list.Count == 0)
                    {
                        this_chip.PreChip = last_chip_index;
                        current_list.Add(this_chip);
                        last_chip_index.NextChip = this_chip;
                    }
                    else
                    {
                        this_chip.PreChip = (BaseChip)current_list[current_list.Count - 1];
                        ((BaseChip)current_list[current_list.Count - 1]).NextChip = this_chip;
                        current_list.Add(this_chip);
                    }
                    break;
                case 4:
                    // Same linking as kind 3, without setting BelongFunction.
                    if (current_list.Count == 0)
                    {
                        this_chip.PreChip = last_chip_index;
                        current_list.Add(this_chip);
                        last_chip_index.NextChip = this_chip;
                    }
                    else
                    {
                        this_chip.PreChip = (BaseChip)current_list[current_list.Count - 1];
                        ((BaseChip)current_list[current_list.Count - 1]).NextChip = this_chip;
                        current_list.Add(this_chip);
                    }
                    break;
                case 5: // if statement
                    // The first chip of an empty list hangs off last_chip_index through NoNextChip
                    // instead of NextChip; later chips chain through NextChip.
                    if (current_list.Count == 0)
                    {
                        this_chip.PreChip = last_chip_index;
                        current_list.Add(this_chip);
                        last_chip_index.NoNextChip = this_chip;
                    }
                    else
                    {
                        this_chip.PreChip = (BaseChip)current_list[current_list.Count - 1];
                        ((BaseChip)current_list[current_list.Count - 1]).NextChip = this_chip;
                        current_list.Add(this_chip);
                    }
                    break;
                case 6: //End Block
                    break;
            }
        }
        #endregion

        #endregion
    }
}
