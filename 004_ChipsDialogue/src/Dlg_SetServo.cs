/*
 * A five-channel servo angle editor: each channel has a text box, a dial image, plus and minus
 * buttons and an enable check box, and its value runs from 1 to 214. A value changed by typing,
 * arrow keys, the wheel, the plus and minus buttons or dragging on the dial is turned into a
 * needle endpoint by find_coordinate, stored in Grid_temp and drawn by Redraw_Servo. When a serial
 * connection is open, SendServoValue writes each accepted change to the port. The connection
 * button scans the COM ports for one that answers a handshake. OK or Return validates the values
 * and hands the dialog to MainFrame.mChip, and every close path calls ClosePort first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System.IO.Ports;

using NewRogic;

namespace ChipsDialogue
{
    public class Dlg_SetServo : BaseForm
    {
        private System.ComponentModel.IContainer components;
        #region Rogic provide variables
        /// <summary>
        /// These properties return the arrays themselves, so a caller that reads them after OK sees
        /// the controls' final text and check state and the last needle endpoints.
        /// </summary>
        public TextBox[] TextBox
        {
            get { return textbox; }
        }
        public CheckBox[] CheckBox
        {
            get { return checkbox; }
        }
        public Point[] GridTemp
        {
            get { return Grid_temp; }
        }
        #endregion

        #region given variables
        /// <summary>
        /// Pen for the needle that Redraw_Servo draws from the dial centre to the channel's
        /// endpoint.
        /// </summary>
        Pen m_pen = new Pen(Color.Brown, 3);
        private Point Grid_center = new Point(); //큰 바둑판 모양의 원 중심좌표
        /// <summary>
        /// Needle endpoint per channel, in dial pixel coordinates. Redraw_Servo draws only when X
        /// is non-zero, so a channel draws nothing until one of the handlers has seeded this.
        /// </summary>
        private Point[] Grid_temp = new Point[5];    //큰 바둑판 모양의 원의 원주 임시 좌표
        TextBox[] textbox = new TextBox[5];
        CheckBox[] checkbox = new CheckBox[5];
        PictureBox[] picturebox = new PictureBox[5];
        PictureBox[] picturebox_plus = new PictureBox[5];
        PictureBox[] picturebox_minus = new PictureBox[5];
        /// <summary>
        /// x_axis and y_axis are shared scratch outputs of find_coordinate, with y positive
        /// upwards. Callers copy them into Grid_temp right after the call, before any other call
        /// can overwrite them.
        /// </summary>
        int x_axis = new int();  //조이스틱 원의 x 좌표
        int y_axis = new int();  //조이스틱 원의 y 좌표
        /// <summary>
        /// Holds the angle written by find_theta. picturebox_DrawImage then shifts it into the
        /// 1..214 value range.
        /// </summary>
        int set_degree = new int(); //큰원의 중심좌표에서 /작은 원의 각도

        /// <summary>
        /// Set by MouseDown and cleared by MouseUp on any dial. MouseMove keeps dragging the needle
        /// only while it is set.
        /// </summary>
        bool flag_mouse = false; //마우스가 현재 다운인지 업인지 판단
        #endregion

        #region Resource Image
        /// <summary>
        /// Index 0 is shown while disconnected and index 1 after a successful handshake.
        /// </summary>
        Image[] mButtonImg = new Image[2];
        Button mConnectionBtn = new Button();
        #endregion

        /// <summary>
        /// Used both as the write timeout in milliseconds and as the wait for a handshake reply on
        /// each candidate port.
        /// </summary>
        private const int RECEIVE_TIME = 300;
        /// <summary>
        /// First byte of every servo packet built by SendServoValue.
        /// </summary>
        private const byte mServoMoveHeader = 0x61;
        #region UART 관련 판단변수
        private bool mConnectionFlag = false;
        /// <summary>
        /// mVersion_chk is written to each candidate port when connecting. mCpu_Stop is written
        /// three times by ClosePort before the port closes.
        /// </summary>
        byte[] mVersion_chk = { 0x8c, 0xa4, 0x73 };
        byte[] mCpu_Stop = { 0xDA, 0xB8, 0x83 };
        /// <summary>
        /// Receive buffer, filled on the serial event thread by mPort_DataReceived.
        /// </summary>
        byte[] mRcvByte = new byte[3];
        #endregion

        /// <summary>
        /// One image instance shared by all five dial picture boxes and reassigned on each redraw
        /// to wipe the old needle.
        /// </summary>
        private Image Servo_Grid_Img = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Servo_Dlg_Grid.png");
        System.Drawing.Graphics g;

        System.IO.Ports.SerialPort mPort;
        /// <summary>
        /// Builds all controls in code, configures the port without opening it, and lays the five
        /// channels out in columns 115 px apart.
        /// </summary>
        public Dlg_SetServo()
        {
            InitializeComponent();

            #region 큰 그리드 이미지 상의 중심좌표 설정 
            // Pixel centre of the dial inside each 112x66 picture box. Every needle starts here
            // and find_theta measures mouse angles around it.
            Grid_center.X = 56;
            Grid_center.Y = 54;

            #endregion
            // Overrides the 600x375 client size set in InitializeComponent.
            this.SetBounds(0, 0, 600, 320);
            this.StartPosition = FormStartPosition.CenterParent;
            this.pic_OK.SetBounds(177, 240, 102, 39);                 //ok, cancel 버튼 위치 이동.
            this.pic_Cancel.SetBounds(329, 240, 102, 39);
            this.BackgroundImage = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Servo_DlgBG_5PORT.png"); //배경스크린 바꿈

            // 9600 baud, 8 data bits, no parity, one stop bit. The port name is chosen later,
            // during the connection scan.
            mPort = new System.IO.Ports.SerialPort();
            mPort.WriteTimeout = RECEIVE_TIME;
            mPort.BaudRate = 9600;
            mPort.DataBits = 8;
            mPort.Parity = System.IO.Ports.Parity.None;
            mPort.StopBits = System.IO.Ports.StopBits.One;
            // SerialPort raises DataReceived on a secondary thread, so mConnectionFlag can change
            // while the click handler sleeps on the UI thread.
            mPort.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(mPort_DataReceived);

            #region TextBox & CheckBox & PictureBox 타입 선언 및 초기화

            // Column x positions grow by 115 px per channel; for channel 2 the text box sits at x
            // = 40 + 2 * 115 = 270.
            for (int i = 0; i < 5; i++)
            {
                #region TextBox
                textbox[i] = new TextBox();  //textbox 타입 선언
                // KeyUp uses TabIndex as the channel index while other handlers use Tag, so both
                // must stay equal to i.
                textbox[i].TabIndex = i;
                textbox[i].SetBounds(40 + i * 115, 136, 54, 21); //서보 텍스트박스끼리 xpos 간격 공백 +5  // yPos 138 -> 136
                textbox[i].Text = "0";
                // Three characters together with the digit-only KeyPress filter keep typed text to
                // at most 999; the range checks then reject anything above 214.
                textbox[i].MaxLength = 3;
                textbox[i].SelectionStart = textbox[i].Text.Length;
                textbox[i].TextAlign = HorizontalAlignment.Center;
                textbox[i].KeyDown += new System.Windows.Forms.KeyEventHandler(textbox_KeyDowns);
                textbox[i].KeyUp += new KeyEventHandler(Dlg_SetServo_KeyUp);
                textbox[i].KeyPress += new KeyPressEventHandler(Dlg_SetServo_KeyPress);       //숫자만 입력하게 만드는 것
                textbox[i].MouseWheel += new MouseEventHandler(Dlg_SetServo_MouseWheel);
                textbox[i].Tag = i;
                textbox[i].TabStop = false;

                this.Controls.Add(this.textbox[i]);
                #endregion
                #region PictureBox
                picturebox[i] = new PictureBox();  //picturebox 타입 선언
                picturebox[i].SetBounds(10 + i * 115, 64, 112, 66); //서보  간격 공백 +5  //yPos 55 -> 64 //height 76 -> 66
                picturebox[i].MouseDown += new MouseEventHandler(picturebox_MouseDown);
                picturebox[i].MouseMove += new MouseEventHandler(picturebox_MouseMove);
                picturebox[i].MouseUp += new MouseEventHandler(picturebox_MouseUp);
                // Every dial starts with the same shared grid image; needles are drawn over it,
                // not into it.
                picturebox[i].Image = Servo_Grid_Img;
                picturebox[i].Tag = i;

                this.Controls.Add(this.picturebox[i]);
                #endregion
                #region PictureBox_plus

                picturebox_plus[i] = new PictureBox();  //picturebox 타입 선언
                picturebox_plus[i].SetBounds(26 + i * 115, 141, 12, 12);    //서보 간격 공백 +5  //yPos 143 -> 141
                picturebox_plus[i].MouseDown += new MouseEventHandler(picturebox_plus_MouseDown);
                picturebox_plus[i].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Plus.png");
                picturebox_plus[i].Tag = i;
                this.Controls.Add(this.picturebox_plus[i]);
                #endregion

                picturebox_minus[i] = new PictureBox();  //picturebox 타입 선언
                picturebox_minus[i].SetBounds(96 + i * 115, 141, 12, 12);   //서보 간격 공백 +5  //yPos 143 -> 141
                picturebox_minus[i].MouseDown += new MouseEventHandler(picturebox_minus_MouseDown);
                picturebox_minus[i].Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Minus.png");
                picturebox_minus[i].Tag = i;
                this.Controls.Add(this.picturebox_minus[i]);

                #region CheckBox
                checkbox[i] = new CheckBox();  //CheckBox 타입 선언
                checkbox[i].SetBounds(33 + i * 115, 164, 15, 15);   //서보 간격 공백 +6 //yPos 163 -> 164
                checkbox[i].CheckStateChanged += new EventHandler(checkbox_CheckStateChanged);
                // The check box's Tag is set, but checkbox_CheckStateChanged finds its channel by
                // searching the checkbox array.
                checkbox[i].Tag = i;
                this.Controls.Add(this.checkbox[i]);
                #endregion


            }

            #region UART 통신관련

            mButtonImg[0] = Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + @"/Disconnection.png");
            mButtonImg[1] = Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + @"/Connection.png");
            mConnectionBtn.FlatStyle = FlatStyle.Flat;
            mConnectionBtn.ForeColor = Color.FromArgb(111, 179, 240);
            mConnectionBtn.BackColor = Color.FromArgb(111, 179, 240);
            mConnectionBtn.BackgroundImage = mButtonImg[0];
            mConnectionBtn.BackgroundImageLayout = ImageLayout.Center;
            // Eight pixels wider than the image so the flat button has some border around the
            // centred picture.
            mConnectionBtn.Size = new Size((mButtonImg[0].Size.Width) + 8, mButtonImg[0].Size.Height);
            // Right is 600 here because SetBounds(0, 0, 600, 320) ran earlier, so the button sits
            // 10 px from the right edge at y 10.
            mConnectionBtn.Location = new Point(this.Right - mConnectionBtn.Width - 10, 10);
            mConnectionBtn.Click += new EventHandler(mConnectionBtn_Click);

            this.Controls.Add(this.mConnectionBtn);
            #endregion
            #endregion
        }

        #region UART 관련 method

        /// <summary>
        /// Acts only once at least three bytes are waiting and reads exactly three. If they match
        /// the expected reply it flushes both buffers and sets mConnectionFlag; any other triple is
        /// read and dropped.
        /// </summary>
        private void mPort_DataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            if (mPort.IsOpen && mPort.BytesToRead > 2) //IR data received
            {
                mPort.Read(mRcvByte, 0, 3);
                if (mRcvByte[0] == 0xAA && mRcvByte[1] == 0x14 && mRcvByte[2] == 0xAA)
                {
                    mPort.DiscardInBuffer();
                    mPort.DiscardOutBuffer();
                    mConnectionFlag = true;
                }
            }
        }
        /// <summary>
        /// With no ports, or when none answers, it shows the not-connected message. Otherwise it
        /// tries ports in order: open, write the handshake, sleep RECEIVE_TIME, then keep the first
        /// port whose reply set mConnectionFlag. Clicking while the port is open disconnects.
        /// </summary>
        private void mConnectionBtn_Click(object sender, EventArgs e)
        {
            string[] objectArr = System.IO.Ports.SerialPort.GetPortNames();
            if (objectArr.Length == 0)
            {
                MessageBox.Show(MainFrame.mResource.GetString("STR_PORT_NOT_CONNECTED"), MainFrame.mResource.GetString("STR_INFORMATION"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return;
            }
            if (!mPort.IsOpen)
            {
                try
                {
                    for (int i = 0; i < objectArr.Length; i++)
                    {
                        mPort.PortName = objectArr[i];
                        try
                        {
                            // An open or write failure closes the port and moves on to the next
                            // name, so a busy port does not stop the scan.
                            mPort.Open();
                            mPort.Write(mVersion_chk, 0, 3); //Register Write - Version ADDR
                        }
                        catch
                        {
                            mPort.Close();
                            continue;
                        }
                        // Blocks the UI thread; the reply must arrive within 300 ms or the port is
                        // closed and the next one is tried.
                        System.Threading.Thread.Sleep(RECEIVE_TIME);
                        if (mConnectionFlag)
                        {
                            mConnectionBtn.BackgroundImage = mButtonImg[1];
                            break;
                        }
                        else mPort.Close();
                    }
                    // The outer catch reports the same message for errors outside the per-port
                    // try, such as a failed Close.
                    if (!mConnectionFlag) MessageBox.Show(MainFrame.mResource.GetString("STR_PORT_NOT_CONNECTED"), MainFrame.mResource.GetString("STR_INFORMATION"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);

                }
                catch
                {
                    MessageBox.Show(MainFrame.mResource.GetString("STR_PORT_NOT_CONNECTED"), MainFrame.mResource.GetString("STR_INFORMATION"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                }
            }
            else
            {
                mConnectionBtn.BackgroundImage = mButtonImg[0];
                ClosePort();
            }
        }
        /// <summary>
        /// Sends the stop command three times, 30 ms apart (0x1E), then closes and clears
        /// mConnectionFlag. It does nothing when the port is not open, so each exit handler can
        /// call it whether or not a connection was made.
        /// </summary>
        private void ClosePort()
        {
            if (mPort.IsOpen)
            {
                mPort.Write(mCpu_Stop, 0, 3);
                System.Threading.Thread.Sleep(0x1E);
                mPort.Write(mCpu_Stop, 0, 3);
                System.Threading.Thread.Sleep(0x1E);
                mPort.Write(mCpu_Stop, 0, 3);
                System.Threading.Thread.Sleep(0x1E);
                mPort.Close();
                mConnectionFlag = false;
            }
        }
        /// <summary>
        /// Sends nothing unless the port is open, the channel is checked and its text parses to
        /// 1..214. Example: channel 2 at 90 gives the bytes 61 04 5A.
        /// </summary>
        private void SendServoValue(int index)
        {
            byte[] mData = new byte[3];
            int value;
            //0. Header                   : 61
            //1. Servo PORT Number        : 01, 02, 04, 08, 10
            //2. Value
            if (mPort.IsOpen && checkbox[index].Checked && int.TryParse(textbox[index].Text, out value) && value >= 1 && value <= 214)
            {
                mData[0] = mServoMoveHeader; //Write command

                // The port byte is one bit per channel, 1 shifted left by index, so channel 3
                // gives 0x08.
                switch (index)
                {
                    case 0: mData[1] = 0x01; break;
                    case 1: mData[1] = 0x02; break;
                    case 2: mData[1] = 0x04; break;
                    case 3: mData[1] = 0x08; break;
                    case 4: mData[1] = 0x10; break;
                }

                // The range check above guarantees the value fits in one byte.
                mData[2] = (byte)value;
                mPort.Write(mData, 0, 3);
            }
        }


        #endregion

        /// <summary>
        /// One wheel notch up is Delta 120 and gives 1, which increases the value. A smaller
        /// positive Delta divides to 0 and, like any negative Delta, takes the decrease branch.
        /// </summary>
        private void Dlg_SetServo_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta / 120 > 0)
            {
                EncreaseValue(sender);
            }
            else
            {
                DecreaseValue(sender);
            }
        }

        /// <summary>
        /// Swallows every character except digits and Backspace, so the text boxes hold only
        /// unsigned digits.
        /// </summary>
        private void Dlg_SetServo_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (Char.IsDigit(e.KeyChar) == false)
            {
                if (e.KeyChar == Convert.ToChar(Keys.Back))
                {
                    return;
                }
                e.Handled = true;
            }
        }
        /// <summary>
        /// Checks only the enabled channels. Empty text is rewritten to "0" and counts as 0, which
        /// passes because this check accepts 0..214, while check_Value requires 1..214.
        /// </summary>
        private bool InvalidateValueCheck()
        {
            for (int i = 0; i < 5; i++)
            {
                if (checkbox[i].Checked)
                {
                    int mTextSavedVal = 0;
                    if (textbox[i].Text.Length == 0) textbox[i].Text = "0";
                    else mTextSavedVal = Convert.ToInt32(textbox[i].Text);
                    if (mTextSavedVal < 0 || mTextSavedVal > 214)
                    {
                        MessageBox.Show(MainFrame.mResource.GetString("STR_SERVO_OUT_RANGE"), MainFrame.mResource.GetString("STR_INFORMATION"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Closes the port, then validates. On success it makes this dialog MainFrame.mChip's
        /// dialog, calls FunctionDlgRenew on the chip and closes.
        /// </summary>
        protected override void pic_OK_Click(object sender, System.EventArgs e)
        {
            ClosePort();
            if (!InvalidateValueCheck()) return;
            this.DialogResult = DialogResult.OK;
            MainFrame.mChip.GetDialog = this;
            FunctionDlgRenew(MainFrame.mChip);
            Close();

        }

        /// <summary>
        /// Return follows the OK path but closes the port after the renew step. Escape closes
        /// without setting DialogResult.
        /// </summary>
        protected override void form_keydown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (!InvalidateValueCheck()) return;

                this.DialogResult = DialogResult.OK;
                MainFrame.mChip.GetDialog = this;
                FunctionDlgRenew(MainFrame.mChip);

                ClosePort();
                Close();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                ClosePort();
                Close();
            }
        }
        #region Method 모음
        /// <summary>
        /// Finds the channel by searching the array. Checking it turns empty or "0" text into "1",
        /// and unchecking it resets the text to "0". Both cases redraw.
        /// </summary>
        private void checkbox_CheckStateChanged(object sender, EventArgs e)
        {
            int i = 0;
            CheckBox checkbox_select = (CheckBox)sender;  //이벤트를 발생(마우스 클릭)시킨 객체로 우선순위가 낮은 버튼 번호임.
            for (i = 0; i < 5; i++)
            {
                if (checkbox[i] == checkbox_select)
                {
                    break;
                }
            }
            if (checkbox[i].Checked)
            {
                // Seeds Grid_temp with the endpoint for value 0, about (93, 65), so X is non-zero
                // and Redraw_Servo draws; Redraw_Servo then recomputes the needle from the text.
                find_coordinate(-17);
                #region 만약 텍스트박스가 비어 있다면
                if ((textbox[i].Text == string.Empty) || (textbox[i].Text == "0"))
                {
                    textbox[i].Text = "1";
                }
                else textbox[i].Text = textbox[i].Text;

                // Focusing the box and selecting its text lets the next typed digits replace the
                // value.
                textbox[i].Focus();                                  //디그리 값이 0일 때, 0으로 초기화 되지 않는 버그 수정
                textbox[i].SelectAll();

                Grid_temp[i].X = Grid_center.X + x_axis;//
                Grid_temp[i].Y = Grid_center.Y - y_axis;//
                Redraw_Servo();
                #endregion
            }
            else
            {
                textbox[i].Text = "0";
                Redraw_Servo();
            }

        }
        /// <summary>
        /// Steps the value up by one, capped at 214, only for a checked channel. It recomputes the
        /// needle, redraws and sends the new value. It finds the channel through the public TextBox
        /// property but sends to the channel named by the sender's Tag.
        /// </summary>
        private void EncreaseValue(object sender)
        {
            int mIdx = 0, text2num = 0;
            TextBox tBx = (TextBox)sender;
            for (int i = 0; i < 5; i++)
            {
                if (TextBox[i] == tBx)
                {
                    mIdx = i;
                }
            }
            text2num = Convert.ToInt16(textbox[mIdx].Text);
            if (text2num < 214 && checkbox[mIdx].Checked)
            {
                // A value v is drawn at the math angle v - 17 degrees. Example: 107 gives 90
                // degrees, so x_axis is 0 and y_axis is 38, and the endpoint is (56, 16), straight
                // up.
                find_coordinate(text2num + 1 - 17);
                textbox[mIdx].Text = Convert.ToString(text2num + 1);

                Grid_temp[mIdx].X = Grid_center.X + x_axis;//
                Grid_temp[mIdx].Y = Grid_center.Y - y_axis;//

                Redraw_Servo();
                SendServoValue((int)tBx.Tag);
            }
        }
        /// <summary>
        /// Mirror of EncreaseValue: it steps down by one, stops at 1, and acts only when the
        /// channel is checked.
        /// </summary>
        private void DecreaseValue(object sender)
        {
            int mIdx = 0, text2num = 0;
            TextBox tBx = (TextBox)sender;
            for (int i = 0; i < 5; i++)
            {
                if (TextBox[i] == tBx)
                {
                    mIdx = i;
                }
            }
            text2num = Convert.ToInt16(textbox[mIdx].Text);
            if (text2num > 1 && checkbox[mIdx].Checked)
            {
                find_coordinate(text2num - 1 - 17);
                textbox[mIdx].Text = Convert.ToString(text2num - 1);

                Grid_temp[mIdx].X = Grid_center.X + x_axis;//
                Grid_temp[mIdx].Y = Grid_center.Y - y_axis;//

                Redraw_Servo();
                SendServoValue((int)tBx.Tag);

            }
        }

        #region picturebox up/down 한 값 넣기
        /// <summary>
        /// Same step as EncreaseValue, but the channel comes from searching picturebox_plus and the
        /// packet goes to the button's Tag.
        /// </summary>
        private void picturebox_plus_MouseDown(object sender, MouseEventArgs e) //서보 모터 옆 + 버튼 눌렀을 때
        {
            int i = 0;
            int text2num = 0;
            PictureBox pictureBox_select = (PictureBox)sender;  //이벤트를 발생(마우스 클릭)시킨 객체로 우선순위가 낮은 버튼 번호임.
            for (i = 0; i < 5; i++)
            {
                if (picturebox_plus[i] == pictureBox_select)
                {
                    break;
                }
            }
            text2num = Convert.ToInt16(textbox[i].Text);
            if (text2num < 214 && checkbox[i].Checked)
            {
                find_coordinate(text2num + 1 - 17);
                textbox[i].Text = Convert.ToString(text2num + 1);
                Grid_temp[i].X = Grid_center.X + x_axis;//
                Grid_temp[i].Y = Grid_center.Y - y_axis;//
                Redraw_Servo();
                SendServoValue((int)pictureBox_select.Tag);
            }

        }
        /// <summary>
        /// Same step as DecreaseValue, with the channel found in picturebox_minus.
        /// </summary>
        private void picturebox_minus_MouseDown(object sender, MouseEventArgs e)//서보 모터 옆 - 버튼 눌렀을 때
        {
            int i = 0;                           // 몇번째 텍스트 박스 인지 몇번째 번호의 키입력이 들어갔는지
            int text2num = 0;
            PictureBox pictureBox_select = (PictureBox)sender;  //이벤트를 발생(마우스 클릭)시킨 객체로 우선순위가 낮은 버튼 번호임.
            for (i = 0; i < 5; i++)
            {
                if (picturebox_minus[i] == pictureBox_select)
                {
                    break;
                }
            }
            text2num = Convert.ToInt16(textbox[i].Text);
            if (text2num > 1 && checkbox[i].Checked)
            {
                find_coordinate(text2num - 1 - 17);
                textbox[i].Text = Convert.ToString(text2num - 1);
                Grid_temp[i].X = Grid_center.X + x_axis;//
                Grid_temp[i].Y = Grid_center.Y - y_axis;//
                Redraw_Servo();
                SendServoValue((int)pictureBox_select.Tag);
            }

        }


        #endregion

        #endregion


        #region Method 모음
        /// <summary>
        /// Closes any open connection before reporting Cancel.
        /// </summary>
        protected override void pic_Cancel_Click(object sender, System.EventArgs e)
        {
            ClosePort();
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Converts degrees to a point 38.3 px from the centre. Convert.ToInt16 rounds to the
        /// nearest integer, and y is positive upwards; for example -17 degrees gives x 37 and y
        /// -11.
        /// </summary>
        private void find_coordinate(int theta)  //벡터 업데이트 함수
        {
            x_axis = Convert.ToInt16(System.Math.Cos(theta * System.Math.PI / 180.0) * 38.3); //원주가 74 이므로 .. 14 -> 38.3 수정
            y_axis = Convert.ToInt16(System.Math.Sin(theta * System.Math.PI / 180.0) * 38.3);
        }

        /// <summary>
        /// Inverse of find_coordinate: the screen Y difference is flipped so that up is positive,
        /// and Atan2 returns -180..180 degrees, which is rounded into set_degree. It also refreshes
        /// x_axis and y_axis for that angle.
        /// </summary>
        private void find_theta(int point_x, int point_y)
        {
            set_degree = Convert.ToInt16((Math.Atan2(Grid_center.Y - point_y, point_x - Grid_center.X)) * 180.0 / Math.PI);
            find_coordinate(set_degree);
        }

        /// <summary>
        /// Up and Down arrows step the value through the same paths as the plus and minus buttons.
        /// </summary>
        private void textbox_KeyDowns(object sender, KeyEventArgs e)
        {
            TextBox tBx = (TextBox)sender;
            if (e.KeyCode == Keys.Up)
            {
                EncreaseValue(sender);
            }
            else if (e.KeyCode == Keys.Down)
            {
                DecreaseValue(sender);
            }

        }
        /// <summary>
        /// Runs after every key release. check_Value is evaluated before the check box test, so an
        /// out-of-range entry shows the message even on an unchecked channel. Typing 250 sends 2,
        /// then 25, then warns at 250.
        /// </summary>
        private void Dlg_SetServo_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)  //키가 Up 되었을 때 이벤트
        {
            TextBox select = (TextBox)sender;           //이벤트를 발생시킨 객체로 우선순위가 낮은 버튼 번호임.
            if ((select.Text != "") && ((check_Value(Convert.ToInt16(select.Text)) && checkbox[select.TabIndex].Checked)))
            {
                find_coordinate(Convert.ToInt16(select.Text) - 17);
                Grid_temp[select.TabIndex].X = Grid_center.X + x_axis;//
                Grid_temp[select.TabIndex].Y = Grid_center.Y - y_axis;//
                Redraw_Servo();
                SendServoValue((int)select.Tag);
            }
        }

        /// <summary>
        /// While a button is held, each move re-aims the needle and sends the channel's current
        /// text, including when the drag was rejected.
        /// </summary>
        private void picturebox_MouseMove(object sender, MouseEventArgs e)  //마우스 커서 무브에 관한 이벤트
        {
            PictureBox select = (PictureBox)sender;
            int textNum = (int)select.Tag;
            if (flag_mouse == true)
            {
                picturebox_DrawImage(sender, e);
                SendServoValue(textNum);
            }

        }
        /// <summary>
        /// The mouse angle plus 17 becomes the value, and negatives wrap by 360. Clicking straight
        /// left gives 180 + 17 = 197, which is accepted. Clicking straight down gives -90 + 17 =
        /// -73, which wraps to 287 and is ignored. The needle uses find_theta's unshifted angle,
        /// which matches value - 17.
        /// </summary>
        private void picturebox_DrawImage(object sender, MouseEventArgs e)  //마우스 클릭에 관한 이벤트
        {
            PictureBox select = (PictureBox)sender;           //이벤트를 발생시킨 객체로 우선순위가 낮은 버튼 번호임.
            int mIdx = 0;
            for (int i = 0; i < 5; i++)
            {
                if (picturebox[i] == select)
                {
                    mIdx = i;
                }
            }
            find_theta(e.X, e.Y);
            set_degree += 17;
            if (set_degree < 0) set_degree += 360;
            if (set_degree >= 1 && set_degree <= 214 && checkbox[mIdx].Checked)  //각도 범위설정
            {
                Grid_temp[mIdx].X = Grid_center.X + x_axis;//
                Grid_temp[mIdx].Y = Grid_center.Y - y_axis;//
                Redraw_Servo();

                textbox[mIdx].Text = Convert.ToString(set_degree); //textBox로
                textbox[mIdx].SelectAll();


            }
        }

        /// <summary>
        /// Starts a drag and applies the click point at once, so a plain click also sets and sends
        /// a value.
        /// </summary>
        private void picturebox_MouseDown(object sender, MouseEventArgs e)
        {
            PictureBox select = (PictureBox)sender;
            flag_mouse = true;
            picturebox_DrawImage(sender, e);
            Redraw_Servo();
            SendServoValue((int)select.Tag);
        }
        private void picturebox_MouseUp(object sender, MouseEventArgs e)
        {
            flag_mouse = false;
        }

        /// <summary>
        /// Shared range check for typed values: 1..214 passes, and anything else shows the
        /// out-of-range message and fails.
        /// </summary>
        private bool check_Value(int check_number)
        {
            if (check_number < 1 || check_number > 214)
            {
                MessageBox.Show(MainFrame.mResource.GetString("STR_SERVO_OUT_RANGE"), MainFrame.mResource.GetString("STR_INFORMATION"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return false;
            }
            else return true;
        }
        #endregion

        /// <summary>
        /// Needles are drawn straight onto the picture boxes, not into their images, so each form
        /// repaint must draw them again.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Redraw_Servo();
        }
        //이미지 redraw 하는 함수.. checkbox 상태 변화 시에도 선도 redraw하게 바꿈
        public void Redraw_Servo()
        {
            // The text is the source of truth: each checked channel with a seeded endpoint gets
            // its needle recomputed from the text. Unchecked channels get a plain grid. A checked
            // channel whose endpoint X is 0 is left untouched.
            for (int i = 0; i < 5; i++)
            {
                // 텍스트 박스가 비워져 있거나, 벡터값이 0일때 처음 상태로 remind 함.
                if (Grid_temp[i].X != 0 && checkbox[i].Checked)
                {
                    // Reassigning the image and calling Update repaints the bare grid at once,
                    // erasing the previous needle before the new line is drawn.
                    picturebox[i].Image = Servo_Grid_Img;
                    picturebox[i].Update();
                    if (textbox[i].Text == string.Empty) textbox[i].Text = "0";
                    find_coordinate(Convert.ToInt16(textbox[i].Text) - 17);
                    Grid_temp[textbox[i].TabIndex].X = Grid_center.X + x_axis;
                    Grid_temp[textbox[i].TabIndex].Y = Grid_center.Y - y_axis;
                    // The line is drawn on a temporary surface, so it lasts only until the picture
                    // box next repaints itself.
                    g = picturebox[i].CreateGraphics();
                    g.DrawLine(m_pen, Grid_center.X, Grid_center.Y, Grid_temp[i].X, Grid_temp[i].Y);
                }
                else if (!checkbox[i].Checked)
                {
                    picturebox[i].Image = Servo_Grid_Img;
                    picturebox[i].Update();
                }
            }

        }

        /// <summary>
        /// Returns a new dialog in its initial state; no channel values, check states or connection
        /// are carried over.
        /// </summary>
        public override object Clone()
        {
            Dlg_SetServo dialog = new Dlg_SetServo();

            return dialog;
        }


        // 객체 소멸 함수
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Borderless and double-buffered. The 600x375 client size set here is replaced by the
        /// constructor's SetBounds.
        /// </summary>
        private void InitializeComponent()
        {
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(600, 375);
            this.Controls.Add(this.pic_Cancel);
            this.Controls.Add(this.pic_OK);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Dlg_SetServo";
            this.Text = "Dlg_SetServo";
            ((System.ComponentModel.ISupportInitialize)(this.pic_Cancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_OK)).EndInit();
            this.ResumeLayout(false);

        }


    }
}
