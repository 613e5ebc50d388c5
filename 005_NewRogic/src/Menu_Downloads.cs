/*
 * Compiles the linked block chips into a byte program for the controller and carries out the
 * serial exchange that delivers it. Serial_Parsing walks the chip lists recursively. Each handler
 * appends opcode bytes to mParsingData and leaves two-byte jump placeholders, whose offsets wait
 * on stacks until the matching end chip patches them. Get_Size then frames the result into 17-byte
 * blocks, each with a checksum byte. Every handshake writes a command, then wakes the
 * mPort_DataReceived thread through the Receive event and waits on the Write event while that
 * thread moves bytes into the shared mRcvQueue. A download must run in this order, either through
 * the DownloadProcess step machine or through Downloading: version check, start, parse and size,
 * block writes, end command, then the two ACK exchanges.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows.Forms;

using NewRogic;
using ChipsDialogue;
using Garvoro.ClientArea.BaseChip;
using System.ComponentModel;
using System.Resources;

using Timer = System.Threading.Timer;
using FunctionStartAddress = System.Collections.Generic.KeyValuePair<string, int>;
using System.Diagnostics;
using RogicHelper;

namespace NewRogic
{
    /// <summary>
    /// The form holds no controls of its own. It owns the download state and the handlers for the
    /// MainFrame run, stop and download events.
    /// </summary>
    public class Menu_Downloads : Form
    {
        /// <summary>
        /// Timeout in milliseconds for every wait on the Write event. Version_Check also sleeps
        /// this long after its command, and PortDetect uses it as the port's write timeout.
        /// </summary>
        private const int RECEIVE_TIME = 300;

        /// <summary>
        /// Three-byte command written as-is to the controller. Each handshake method writes one
        /// command and then compares the next three queued bytes with the reply it expects.
        /// </summary>
        private byte[] mVersion_chk = { 0x8c, 0xa4, 0x73 };
        private byte[] mStart = { 0x20, 0x8A, 0x4F };
        private byte[] mEnd = { 0x8F, 0x2A, 0x40 };
        /// <summary>
        /// Sent by both Serial_ACK and Serial_ACK_AFTER. Only the second one checks the reply.
        /// </summary>
        private byte[] mACK = { 0x3C, 0x76, 0xA5 };
        /// <summary>
        /// Sent three times in a row by Cpu_Stop, which waits for no reply.
        /// </summary>
        private byte[] mCpu_Stop = { 0xDA, 0xB8, 0x83 };
        /// <summary>
        /// Sent once by Cpu_Run, followed by one receiver wait whose bytes are not inspected.
        /// </summary>
        private byte[] mCpu_Run = { 0xE1, 0x9A, 0xB5 };
        private byte[] mRcvByte = new byte[3];
        /// <summary>
        /// Payload length sent by Get_Size, high byte first. It is mArraySize times 16, so two
        /// blocks give 0x00, 0x20.
        /// </summary>
        private byte[] mSize = new byte[2];

        public ArrayList mGetList = new ArrayList();
        /// <summary>
        /// Program under construction. Parse handlers append to it and patch jump placeholders
        /// inside it by offset. Get_Size finally replaces it with the framed buffer that Data_Write
        /// sends and Serial_ACK measures.
        /// </summary>
        private List<byte> mParsingData = new List<byte>();
        /// <summary>
        /// Holds three entries per open Loop chip, pushed by Serial_Parsing_13_Loop and popped in
        /// reverse by Serial_Parsing_20_LoopEND: the low part of the test address, its high part,
        /// then the exit placeholder offset.
        /// </summary>
        private Stack<int> mLoopAddress = new Stack<int>();
        /// <summary>
        /// Offsets of the exit-jump placeholders of conditional While chips. Entries are pushed
        /// only when the While has a condition, matching the Flag test in
        /// Serial_Parsing_19_WhileEND.
        /// </summary>
        private Stack<int> mWhileJumpAddress = new Stack<int>();
        /// <summary>
        /// Start offset of every While block. Serial_Parsing_19_WhileEND pops it to emit the jump
        /// back.
        /// </summary>
        private Stack<int> mWhileStartAddress = new Stack<int>();
        /// <summary>
        /// Remote chips and the color chip push their exit placeholder offset here and their start
        /// offset on mRemoconStartAddress. Serial_Parsing_22_Remocon_END pops one of each.
        /// </summary>
        private Stack<int> mRemoconJumpAddress = new Stack<int>();
        private Stack<int> mRemoconStartAddress = new Stack<int>();
        /// <summary>
        /// Offset of the JUMP placeholder written right after an If condition. Serial_Parsing pops
        /// it when it reaches that chip's SecondArray and points it at the NO branch.
        /// </summary>
        private Stack<int> mYesAddress = new Stack<int>();
        /// <summary>
        /// Offset of the JUMP placeholder that closes the YES branch. Serial_Parsing_21_IfEND pops
        /// it and points it past the NO branch.
        /// </summary>
        private Stack<int> mNoAddress = new Stack<int>();
        /// <summary>
        /// Chip currently being emitted. Serial_Parsing sets it before dispatch because the
        /// handlers take no chip argument and read their dialog from this field.
        /// </summary>
        private BaseChip mTempChip = new BaseChip();

        /// <summary>
        /// Maps each function name to the program offset of its body. Function_Init fills it before
        /// the main chips are parsed, so every CALL can be emitted with a known target.
        /// </summary>
        private Dictionary<string, int> mFunctionStartAddress = new Dictionary<string, int>();

        /// <summary>
        /// Holds the registered download methods; Downloading drives a download through this
        /// object.
        /// </summary>
        RogicHelper.RogicAPI rogicAPI = new RogicHelper.RogicAPI();

        enum LockFlag
        {
            Write,
            Receive
        };

        /// <summary>
        /// Handshake between a sender and the receiver thread. Setting Receive lets
        /// mPort_DataReceived read the port; it sets Write once bytes are queued, so the waiting
        /// sender can inspect mRcvQueue.
        /// </summary>
        private ManualResetEvent[] eventLock = new ManualResetEvent[2];

        private ManualResetEvent eventdownloadLock = new ManualResetEvent(false);

        #region Define

        /// <summary>
        /// Opcode bytes written into the program. Some handlers write the same values as literals:
        /// 0x70 equals LDM, 0x41 RIGHTB, 0x03 JUMP, 0x26 CPRT, 0x27 CDATA, 0x01 START and 0x1F END.
        /// </summary>
        private const byte DC = 0x10;
        private const byte PWM = 0x11;
        private const byte ON = 0x12;
        private const byte OFF = 0x13;
        private const byte DELAY = 0x02;
        private const byte START = 0x01;
        private const byte END = 0x1F;
        private const byte JUMP = 0x03;
        private const byte CALL = 0x30;
        private const byte RET = 0x31;
        private const byte INPUT = 0x20;
        private const byte RPORT = 0x21;
        private const byte RKEY = 0x22;
        private const byte CPRT = 0x26;
        private const byte CDATA = 0x27;
        private const byte LEFTB = 0x40;
        private const byte RIGHTB = 0x41;
        private const byte EQUAL = 0x42;
        private const byte LEFTBE = 0x43;
        private const byte RIGHTBE = 0x44;
        private const byte NOTEQ = 0x45;
        private const byte ADD = 0x4A;
        private const byte SUBT = 0x4B;
        private const byte INC = 0x4C;
        private const byte DEC = 0x4D;
        private const byte MULT = 0x4E;
        private const byte DIVD = 0x4F;
        private const byte VAR = 0x50;
        private const byte LDAR = 0x51;
        private const byte LDAV = 0x52;
        private const byte LDBR = 0x53;
        private const byte LDBV = 0x54;
        private const byte PUSH = 0x60;
        private const byte POP = 0x61;
        private const byte LDM = 0x70;
        private const byte IMG = 0x71;
        private const byte RAND = 0x80;
        private const byte RANDEND = 0x81;

        #endregion

        private const int MAX_CHIP_COUNT = 2500;
        private const int MAX_FILE = 512000;

        /// <summary>
        /// States of the DownloadProcess step machine, one run per pass. Any other value, such as
        /// the -1 set after a receive error, falls to the default case, which stops the session.
        /// </summary>
        private const int VERSIONCHK = 0;
        private const int STARTDOWNLOAD = 1;
        private const int PARSING = 2;
        private const int DOWNLOAD = 3;
        private const int ENDDOWNLOAD = 4;
        private const int ACK = 5;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Set true only by Version_Check on the expected reply, and cleared by mPort_DataReceived
        /// on every wake. It must therefore be read straight after Version_Check returns, as
        /// PortDetect and DownloadProcess do.
        /// </summary>
        private bool bDownloadStat;

        public int mStep;
        /// <summary>
        /// Number of 17-byte blocks in the framed program, set by Get_Size. It also fixes the size
        /// bytes sent to the controller.
        /// </summary>
        private int mArraySize;
        /// <summary>
        /// Break placeholders still waiting for their target, each above a -1 that marks the open
        /// While it leaves. Serial_Parsing_12_While pushes the mark, and WhileEND patches the
        /// placeholders down to it and pops it, so nested Whiles keep their own Breaks.
        /// </summary>
        private Stack<int> mBreakAddress = new Stack<int>();
        /// <summary>
        /// Single slot for the Rand chip's jump placeholder, patched by Serial_Parsing_25_Rand_End.
        /// </summary>
        private int mRandomJumpAddress;

        private int mReadTime;

        /// <summary>
        /// After a successful version check, these flags make DownloadProcess send the run or stop
        /// command instead of downloading. Cpu_Run and Cpu_Stop clear them.
        /// </summary>
        public bool mRunFlag;
        public bool mStopFlag;
        /// <summary>
        /// Owner window. Its mDownloadFlag gates DownloadProcess, and its mConnectFlag is set while
        /// a verified port is in use.
        /// </summary>
        public MainFrame mParent;
        /// <summary>
        /// mCommThread runs mPort_DataReceived for the length of one exchange; the event handlers
        /// create, start, abort and join it.
        /// </summary>
        public Thread mCommThread;
        public Thread mDownloadThread;
        public Thread mPortThread;

        /// <summary>
        /// Static, so all instances share one port and one receive queue. The queue is locked on
        /// itself while it is filled or dequeued.
        /// </summary>
        public static SerialPort mPort = new SerialPort();
        public static Queue<byte> mRcvQueue = new Queue<byte>();

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Menu_Downloads
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(285, 429);
            this.Name = "Menu_Downloads";
            this.Text = "Menu_Downloads";
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #region Proc

        /// <summary>
        /// Menu_Download의 생성자 <n/>
        /// parent : Main Class의 Pointer
        /// </summary>
        /// <param name="parent"></param>
        public Menu_Downloads(MainFrame parent)
        {
            InitializeComponent();
            // Fixed line settings of 9600 baud, 8 data bits, no parity, one stop bit. PortDetect
            // and DownloadProcess change only PortName.
            mPort.BaudRate = 9600;
            mPort.DataBits = 8;
            mPort.Parity = Parity.None;
            mPort.StopBits = StopBits.One;

            // Turns off the cross-thread check, so the worker threads can update the progress
            // dialog and menus directly.
            Control.CheckForIllegalCrossThreadCalls = false;

            mParent = parent;

            // Both events start unsignalled, so the receiver thread blocks until a sender sets
            // Receive.
            eventLock[(int)LockFlag.Write] = new ManualResetEvent(false);
            eventLock[(int)LockFlag.Receive] = new ManualResetEvent(false);

            // Registers the parse and handshake methods with rogicAPI before the MainFrame events
            // are attached.
            ResigterFunctions();

            // Static MainFrame events. Each handler runs its whole exchange before it returns and
            // then re-enables the menu controls.
            MainFrame.DownloadEvent += DownloadEventHandler;
            MainFrame.RunEvent += RunEventHandler;
            MainFrame.StopEvent += StopEventHandler;
        }

        #region mPortThread

        /// <summary>
        /// Polls every millisecond while forced-port mode is on. It closes the port once mReadTime
        /// exceeds 100, or drops forced mode if the port is already closed; both paths clear the
        /// connect flag and reset mReadTime.
        /// </summary>
        public void PortObserver()
        {
            while (true)
            {
                if (MainFrame.mForcedPortOpen)
                {
                    if (mPort.IsOpen)
                    {
                        if (mReadTime > 100)
                        {
                            mPort.Close();
                            MainFrame.mForcedPortOpen = false;
                            mParent.mConnectFlag = false;
                            mReadTime = 0;
                        }
                    }
                    else
                    {
                        MainFrame.mForcedPortOpen = false;
                        mParent.mConnectFlag = false;
                        mReadTime = 0;
                    }
                }
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Receiver loop run on mCommThread. Each time a sender sets Receive, it reads whatever is
        /// buffered, queues it and sets Write. With nothing buffered, Receive stays set, so it
        /// polls again every 10 ms until bytes arrive or the sender stops waiting.
        /// </summary>
        public void mPort_DataReceived()
        {
            while (eventLock[(int)LockFlag.Receive].WaitOne())
            {
                try
                {
                    eventLock[(int)LockFlag.Write].Reset();
                    // Cleared on every wake. Version_Check sets it true again only after it has
                    // read the matching reply.
                    bDownloadStat = false;

                    // Reads only the bytes already buffered. A reply split across two reads is
                    // joined in the queue, which is why callers wait until at least three bytes
                    // are present.
                    int rcv_bytes = mPort.BytesToRead;
                    if (rcv_bytes > 0)
                    {
                        byte[] rcv = new byte[rcv_bytes];
                        mPort.Read(rcv, 0, rcv_bytes);

                        lock (mRcvQueue)
                        {
                            for (int cnt = 0; cnt < rcv_bytes; cnt++)
                            {
                                // Bytes equal to 0x55 are dropped before queuing, so they never
                                // count towards a three-byte reply.
                                if (rcv[cnt] == 0x55)
                                {
                                    continue;
                                }
                                mRcvQueue.Enqueue(rcv[cnt]);
                            }
                        }
                        // Write wakes the sender only after the bytes are queued. Resetting
                        // Receive then blocks this thread until the next request.
                        eventLock[(int)LockFlag.Write].Set();
                        eventLock[(int)LockFlag.Receive].Reset();
                    }
                }
                catch
                {
                    // On a read error the sender is released at once, the download flag drops and
                    // mStep becomes -1, which sends DownloadProcess to its default case. A
                    // Thread.Abort that lands inside the try also passes through this catch before
                    // the thread ends.
                    eventLock[(int)LockFlag.Receive].Reset();
                    eventLock[(int)LockFlag.Write].Set();
                    mParent.mDownloadFlag = false;
                    mStep = -1;
                }
                // Pause between polls while Receive is still set and no bytes have arrived.
                Thread.Sleep(10);
            }
        }

        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {

        }

        #endregion

        #region mDownloadThread

        /// <summary>
        /// Download 동작에 대한 Thread Function
        /// </summary>
        public void DownloadProcess()
        {
            // Step machine polled every 10 ms. Nothing happens while mParent.mDownloadFlag is
            // false; otherwise each pass runs one step and sets the next, from VERSIONCHK through
            // ACK and back to VERSIONCHK.
            int nErrorCount = 0;
            String[] strPorts = SerialPort.GetPortNames();

            // Leftover bytes from an earlier exchange would be read as a reply, so the queue
            // starts empty.
            mRcvQueue.Clear();
            while (true)
            {
                if (mParent.mDownloadFlag == true)
                {
                    switch (mStep)
                    {
                        case VERSIONCHK:
                            try
                            {
                                // Forced mode opens the port whose PortName is already set,
                                // instead of scanning the device list.
                                if (MainFrame.mForcedPortOpen == true)
                                {
                                    // If Version_Check does not accept the reply, the port is
                                    // closed again at once.
                                    mPort.Open();
                                    Version_Check();
                                    if (bDownloadStat == false)
                                        mPort.Close();
                                    mParent.mConnectFlag = false;
                                }
                                else
                                {
                                    // Tries each listed device in turn. The first one that answers
                                    // Version_Check stays open and ends the scan.
                                    ManagementObjectSearcher manage = RogicHelper.RogicAPI.GetDeviceList();
                                    foreach (ManagementObject mo3 in manage.Get())
                                    {
                                        string szPath = mo3.GetPropertyValue("Name").ToString();
                                        int nStartIdx = szPath.IndexOf('(');
                                        int nEndIdx = szPath.IndexOf(')');
                                        // Takes the text after '(' up to the last character, so
                                        // the closing parenthesis must end the name. For "Device
                                        // (COM3)", '(' is at 7 and the length is 13, so
                                        // Substring(8, 4) gives "COM3".
                                        String szPortNumber = szPath.Substring(nStartIdx + 1, szPath.Length - nStartIdx - 1 - 1);
                                        try
                                        {
                                            mPort.PortName = szPortNumber;
                                            mPort.Open();
                                            if(mPort.IsOpen)
                                            {
                                                Version_Check();
                                                if (bDownloadStat == true)
                                                {
                                                    mParent.mDownloadFlag = true;
                                                    mParent.mConnectFlag = false;
                                                    break;
                                                }
                                                else
                                                {
                                                    mPort.Close();
                                                    mParent.mConnectFlag = false;
                                                    mParent.mDownloadFlag = false;
                                                }
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            // A port that fails to open or to answer is skipped,
                                            // and the scan goes on with the next device.
                                            mParent.mDownloadFlag = false;
                                            mParent.mConnectFlag = false;
                                        }
                                    }
                                }

                                // A pending run or stop request uses the open connection for that
                                // command alone and ends the session without downloading.
                                if (mRunFlag == true)
                                {
                                    // Cpu_Run clears mRunFlag, so the request is served only once.
                                    Cpu_Run();
                                    Thread.Sleep(10);
                                    mParent.mDownloadFlag = false;
                                    mPort.Close();
                                    mParent.mConnectFlag = false;
                                    nErrorCount = 0;
                                }
                                else if (mStopFlag == true)
                                {
                                    Cpu_Stop();
                                    Thread.Sleep(10);
                                    mParent.mDownloadFlag = false;
                                    mPort.Close();
                                    mParent.mConnectFlag = false;
                                }
                                else if (bDownloadStat == true)
                                {
                                    // A verified controller moves the machine on to the download
                                    // steps, and the connection is marked.
                                    mStep = STARTDOWNLOAD;
                                    mParent.mConnectFlag = true;
                                }
                                else
                                {
                                    // No controller answered, so the machine resets to the first
                                    // step, drops both flags and reports the missing port.
                                    mStep = VERSIONCHK;
                                    mParent.mConnectFlag = false;
                                    mParent.mDownloadFlag = false;
                                    PortOpenError();
                                }
                                nErrorCount++;
                            }
                            catch (System.IO.IOException er)
                            {

                            }
                            catch (UnauthorizedAccessException er_1)
                            {

                            }
                            // IOException and UnauthorizedAccessException from opening the port
                            // leave mStep at VERSIONCHK. While the download flag stays set, the
                            // next pass retries.
                            break;
                        case STARTDOWNLOAD:
                            // The controller is confirmed once more before the start command is
                            // sent and acknowledged.
                            Version_Check();
                            Serial_Start();
                            mStep = NextStep(PARSING);
                            break;
                        case PARSING:
                            // Builds, frames and sizes the program. DOWNLOAD relies on
                            // mParsingData already being the framed buffer.
                            Get_Size(MainFrame.mLinkedChipArray);
                            mStep = NextStep(DOWNLOAD);
                            break;
                        case DOWNLOAD:
                            // Sends the framed program, waiting for an acknowledgement after every
                            // 17 bytes.
                            Data_Write();
                            mStep = NextStep(ENDDOWNLOAD);
                            break;
                        case ENDDOWNLOAD:
                            Serial_END();
                            mStep = NextStep(ACK);
                            break;
                        case ACK:
                            // The dialog stays visible while Serial_ACK sleeps for a time set by
                            // the program length, and then while Serial_ACK_AFTER waits for the
                            // final acknowledgement.
                            MainFrame.mProgress.mLabel.Text = "Waiting...";
                            MainFrame.mProgress.Show();
                            MainFrame.mProgress.TopMost = true;
                            MainFrame.mProgress.Update();
                            try
                            {
                                Serial_ACK();
                                Serial_ACK_AFTER();
                            }
                            catch (Exception e)
                            {
                                // A port error or a final acknowledgement that does not come ends
                                // the session as CommunicationError does, instead of the thread.
                                MainFrame.mProgress.Hide();
                                CommunicationError(e.Message);
                                break;
                            }
                            // 100 is shown only here. Data_Write holds its last value at 99.
                            MainFrame.mProgress.pValue = 100;
                            MainFrame.mProgress.SetProgressText(100);
                            MainFrame.mProgress.Update();
                            MainFrame.mProgress.Hide();
                            
                            // Buffers and queue are emptied around the close, so no leftover byte
                            // is taken as a reply in the next session.
                            mPort.DiscardInBuffer();
                            mPort.DiscardOutBuffer();
                            mPort.Close();
                            Thread.Sleep(500);
                            mRcvQueue.Clear();
                            MessageBox.Show(MainFrame.mResource.GetString("STR_DOWNLOAD_COMPLETE"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);

                            // The machine returns to its first step and idles until the download
                            // flag is raised again.
                            mStep = VERSIONCHK;
                            mParent.mDownloadFlag = false;
                            mParent.mConnectFlag = false;
                            break;
                        default:
                            // Reached for mStep -1 after a receive error, or for any unknown
                            // value. The machine stays in this case until something sets mStep
                            // back to VERSIONCHK, as CommunicationError does.
                            mParent.mDownloadFlag = false;
                            mParent.mConnectFlag = false;
                            mStep = -1;
                            break;
                    }
                }

                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Waits for the receiver to take in a reply. A wait that times out with nothing at the
        /// port, or a receive error (mStep -1), throws TimeoutException; a reply still in the port
        /// after a timed-out wait (the receiver missed the request) is left to the caller's next
        /// wait.
        /// </summary>
        private void WaitForReply()
        {
            if ((!eventLock[(int)LockFlag.Write].WaitOne(RECEIVE_TIME) && mPort.BytesToRead == 0) || mStep == -1)
                throw new TimeoutException();
        }

        /// <summary>
        /// The step DownloadProcess sets after running a step. A failed step has dropped the
        /// download flag, so the session ends there, whatever step its error handler left: the
        /// port is closed and the next request starts again from the version check.
        /// </summary>
        private int NextStep(int next)
        {
            if (mParent.mDownloadFlag == true)
                return next;
            mPort.Close();
            return VERSIONCHK;
        }

        /// <summary>
        /// Reports a missing controller and ends the session by clearing the download and connect
        /// flags and closing the port.
        /// </summary>
        public void PortOpenError()    //Serial port error message box
        {
            mParent.mDownloadFlag = false;
            MessageBox.Show(MainFrame.mResource.GetString("STR_PORT_NOT_CONNECTED"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
            mPort.Close();
            mParent.mConnectFlag = false;
        }

        /// <summary>
        /// Shows the given message and stops the download. In forced mode the connect flag is left
        /// alone and the port is closed only if open, followed by a 100 ms pause; in both modes
        /// mStep returns to VERSIONCHK.
        /// </summary>
        public void CommunicationError(string str)
        {
            MessageBox.Show(str, MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
            mParent.mDownloadFlag = false;
            if(MainFrame.mForcedPortOpen == false)
            {
                mPort.Close();
                mParent.mConnectFlag = false;
            }
            else if(mPort.IsOpen)
            {
                mPort.Close();
                Thread.Sleep(100);
            }
            mStep = VERSIONCHK;
        }

        /// <summary>
        /// Sends the run command once, clears mRunFlag and allows the receiver one wait of up to
        /// RECEIVE_TIME. Any reply stays in the queue unread, and errors are swallowed.
        /// </summary>
        public void Cpu_Run() //Cpu를 시작 시킨다.
        {
            try
            {
                mPort.Write(mCpu_Run, 0, 3);
                Thread.Sleep(20);
                mRunFlag = false;
                eventLock[(int)LockFlag.Write].Reset();
                eventLock[(int)LockFlag.Receive].Set();
                eventLock[(int)LockFlag.Write].WaitOne(RECEIVE_TIME);
                eventLock[(int)LockFlag.Write].Reset();
            }
            catch
            {

            }
        }

        public void Cpu_Stop()  //Cpu를 멈춘다.
        {
            try
            {
                // Emptying both buffers first keeps unsent or unread bytes from earlier traffic
                // from mixing with the stop commands.
                mPort.DiscardInBuffer();
                mPort.DiscardOutBuffer();
                mPort.Write(mCpu_Stop, 0, 3);
                Thread.Sleep(30);
                mPort.Write(mCpu_Stop, 0, 3);
                Thread.Sleep(30);
                mPort.Write(mCpu_Stop, 0, 3);
                Thread.Sleep(30);
                mStopFlag = false;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Makes up to two attempts to get the expected reply to mVersion_chk. Success sets
        /// bDownloadStat and empties the port buffers.
        /// </summary>
        public void Version_Check()
        {
            for (int nCnt = 0; nCnt < 2; nCnt++)
            {
                try
                {
                    mPort.Write(mVersion_chk, 0, 3);
                    // Gives the controller RECEIVE_TIME to answer before asking the receiver
                    // thread to read.
                    Thread.Sleep(RECEIVE_TIME);

                    // Write is reset first, so a set left over from an earlier wait cannot end
                    // this one; setting Receive then requests one read.
                    eventLock[(int)LockFlag.Write].Reset();
                    eventLock[(int)LockFlag.Receive].Set();
                    bool temp = false;

                    temp = eventLock[(int)LockFlag.Write].WaitOne(RECEIVE_TIME);
                    eventLock[(int)LockFlag.Write].Reset();
                    // Receiving no bytes at all within the wait ends the check at once, without a
                    // second attempt, and clears the download flag. Fewer than three bytes, or
                    // three wrong ones, lead to the second attempt instead.
                    if (temp == false)
                    {
                        mPort.DiscardInBuffer();
                        mPort.DiscardOutBuffer();
                        mRcvQueue.Clear();
                        mParent.mDownloadFlag = false;
                        break;
                    }

                    lock (mRcvQueue)
                    {
                        if (mRcvQueue.Count >= 3)
                        {
                            byte[] rcv = new byte[3] { 0, 0, 0 };
                            rcv[0] = mRcvQueue.Dequeue();
                            rcv[1] = mRcvQueue.Dequeue();
                            rcv[2] = mRcvQueue.Dequeue();
                            // The three bytes are consumed whether or not they match, so a wrong
                            // reply does not block the second attempt.
                            if (rcv[0] == 0xAA && rcv[1] == 0x14 && rcv[2] == 0xAA)
                            {
                                // After a match, both buffers are discarded, so bytes the
                                // controller sends later are not mistaken for the next reply.
                                mPort.DiscardInBuffer();
                                mPort.DiscardOutBuffer();
                                bDownloadStat = true;
                                break;
                            }
                        }
                    }
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// 보드에 다운로드 코드 전송을 진행할 것임을 인식시켜주는 함수
        /// </summary>
        public void Serial_Start()
        {
            try
            {
                // Sends the start command, then repeats receiver waits until the expected
                // acknowledgement is dequeued. A wait that times out with nothing received, or a
                // receive error (mStep -1), throws, so an unplugged or silent controller ends the
                // loop through the catch below. A reply still in the port after a timed-out wait
                // (the receiver missed the request) is waited for again.
                mPort.Write(mStart, 0, 3);
                Thread.Sleep(30);

                while (true)
                {
                    // Reset, set, wait, reset: the same four-step request used by every handshake.
                    // It ends with Write cleared, so the next request starts from a known state.
                    eventLock[(int)LockFlag.Write].Reset();
                    eventLock[(int)LockFlag.Receive].Set();
                    WaitForReply();
                    eventLock[(int)LockFlag.Write].Reset();

                    lock (mRcvQueue)
                    {
                        if (mRcvQueue.Count >= 3)
                        {
                            byte[] rcv = new byte[3];

                            rcv[0] = mRcvQueue.Dequeue();
                            rcv[1] = mRcvQueue.Dequeue();
                            rcv[2] = mRcvQueue.Dequeue();
                            
                            // Triples that do not match are discarded and the wait repeats. The
                            // same three reply bytes acknowledge the start command, the size and
                            // every data block.
                            if (rcv[0] == 0xC3 && rcv[1] == 0x67 && rcv[2] == 0x5A)
                            {
                                mPort.DiscardInBuffer();
                                mPort.DiscardOutBuffer();
                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
                // A port error or a reply that does not come ends the wait and clears the download
                // and connect flags.
                mParent.mDownloadFlag = false;
                mParent.mConnectFlag = false;
            }
        }

        /// <summary>
        /// Compiles the chip list into mParsingData and frames it into 17-byte blocks, each with a
        /// checksum byte. It then sends the payload length and waits for the acknowledgement; an
        /// empty program is reported instead.
        /// </summary>
        public void Get_Size(ArrayList get_temp)
        {
            int nSlice;
            int nSum;
            byte remainData = 0;

            List<byte> queue_temp = new List<byte>();
            nSlice = 0;

            mParsingData.Clear();
            // Only mLoopAddress is cleared here. The other address stacks depend on every opener
            // being closed by its end chip during the parse.
            mLoopAddress.Clear();

            // Three header bytes follow: 0x01 (the START value), then two bytes, 0x00 0x03 with no
            // functions, that Function_Init overwrites with the offset where the function bodies
            // end, high byte first.
            mParsingData.Add(0x01);
            mParsingData.Add(0x00);
            mParsingData.Add(0x03);

            // The order matters. Function bodies come first, so their offsets are known when the
            // main program emits CALL. Variable initialisation follows, then the main chips and
            // the 0x1F (END) byte.
            Function_Init();
            Variable_Init();
            Serial_Parsing(get_temp);
            mParsingData.Add(0x1F);


            nSlice = mParsingData.Count;
            int nCnt = 1;
            // Inserts a 0x00 slot after every 16th program byte, so each block holds 16 program
            // bytes and one checksum slot. For example, 20 program bytes become 16 bytes, a slot,
            // then 4 bytes, 21 in all.
            for (int index = 0; index < nSlice; index++)
            {
                queue_temp.Add(mParsingData[index]);

                if (nCnt % 16 == 0)
                {
                    queue_temp.Add((byte)0x00);
                }
                nCnt++;
            }

            nSlice = queue_temp.Count;
            // Header plus END is exactly 4 bytes. A program with no variables, functions or chips
            // therefore fails this test and is reported as missing.
            if(nSlice > 4)
            {
                // Pads with zeros up to the next multiple of 17; when the count is already a
                // multiple, the inner test adds nothing. The 21 bytes above gain 13 zeros and
                // become 34.
                for (int index = 0; index < 17 - nSlice % 17; index++)
                {
                    if(nSlice % 17 != 0)
                    queue_temp.Add((byte)0x00);
                }
                
                // After padding, the count is always a multiple of 17, so the decrement leaves
                // mArraySize equal to count / 17. For 34 bytes that is 2.
                mArraySize = queue_temp.Count / 17 + 1;
                if (queue_temp.Count % 17 == 0)
                    mArraySize--;
                // Length of the program bytes without checksum slots, high byte first. Two blocks
                // give 32, sent as 0x00, 0x20.
                mSize[0] = Convert.ToByte((mArraySize * 16) / 256);
                mSize[1] = Convert.ToByte((mArraySize * 16) % 256);

                for (int arraycnt = 0; arraycnt < mArraySize; arraycnt++)
                {
                    // The checksum is the sum modulo 256 of all 17 bytes of a block, with the slot
                    // still zero. It is stored in the slot at 16 + 17 × block. A block of sixteen
                    // 0x10 bytes sums to 256 and stores 0x00.
                    for (int bytecnt = (17 * arraycnt); bytecnt < 17 + (17 * arraycnt); bytecnt++)
                    {
                        nSum = remainData + (byte)queue_temp[bytecnt];
                        nSum = nSum % 256;
                        remainData = (byte)nSum;
                    }
                    queue_temp[(16 + arraycnt * 17)] = remainData;
                    remainData = 0;
                }
                try
                {
                    // The two size bytes go out raw. The controller answers with the same
                    // acknowledgement used for the start command and for data blocks.
                    mPort.Write(mSize, 0, 2);
                    Thread.Sleep(30);
                    while (true)
                    {
                        eventLock[(int)LockFlag.Write].Reset();
                        eventLock[(int)LockFlag.Receive].Set();
                        WaitForReply();
                        eventLock[(int)LockFlag.Write].Reset();

                        lock (mRcvQueue)
                        {
                            if (mRcvQueue.Count >= 3)
                            {
                                byte[] rcv = new byte[3];

                                rcv[0] = mRcvQueue.Dequeue();
                                rcv[1] = mRcvQueue.Dequeue();
                                rcv[2] = mRcvQueue.Dequeue();

                                if (rcv[0] == 0xC3 && rcv[1] == 0x67 && rcv[2] == 0x5A)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // A port error, or a size acknowledgement that never comes, clears the download
                    // and connect flags after a short pause. The framed buffer below is kept either
                    // way.
                    mParent.mDownloadFlag = false;
                    mParent.mConnectFlag = false;
                    Thread.Sleep(100);
                }
                // From here on mParsingData is the framed buffer: Data_Write sends it, and
                // Serial_ACK bases its wait on its length.
                mParsingData = queue_temp;
            }
            else
            {
                // CommunicationError also resets mStep and closes the port as its mode requires.
                // mParsingData is left unframed.
                CommunicationError(MainFrame.mResource.GetString("STR_PROGRAM_NOT_EXIST"));    //프로그램없음
            }
        }

        /// <summary>
        /// Sends the framed program one byte at a time, pausing for an acknowledgement after every
        /// 17-byte block and updating the progress dialog. Returns false for an oversized program,
        /// a port error or a block acknowledgement that does not come.
        /// </summary>
        public bool Data_Write()
        {
            byte[] data = new byte[mParsingData.Count];
            int nRatio = 0;

            // The framed buffer may hold at most 512 bytes, which is 30 full blocks of 17 (510
            // bytes). A 31st block would bring it to 527 and is refused.
            if (mParsingData.Count > 512)
            {
                CommunicationError(MainFrame.mResource.GetString("STR_DATA_OVERFLOW"));    //용량초과
                return false;
            }

            // The first three bytes go out on their own, 50 ms apart, before the progress dialog
            // is shown. A port that fails is therefore reported before any dialog opens.
            for (int index = 0; index < 3; index++)
            {
                data[index] = mParsingData[index];
            }

            try
            {
                for (int index = 0; index < 3; index++)
                {
                    mPort.Write(data, index, 1);
                    Thread.Sleep(50);
                }
            }
            catch
            {
                mParent.mDownloadFlag = false;
                MessageBox.Show(MainFrame.mResource.GetString("STR_PORT_NOT_CONNECTED"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification); //연결되어있지않음
                mParent.mConnectFlag = false;
                return false;
            }
            // The dialog is created only when needed, because Downloading closes, disposes and
            // nulls it at the end of each download.
            if(MainFrame.mProgress == null)
            {
                MainFrame.mProgress = new Dlg_Progress();
            }
             MainFrame.mProgress.SetParent(mParent);
            MainFrame.mProgress.Show();
            MainFrame.mProgress.TopMost = true;
            MainFrame.mProgress.Update();
            for (int index = 3; index < mParsingData.Count; index++)
            {
                // Bytes are copied into data only as they are sent. Each single-byte write is
                // followed by a 30 ms pause.
                data[index] = mParsingData[index];
                try
                {
                    mPort.Write(data, index, 1);
                    Thread.Sleep(30);

                    // Framing starts at offset 0, so indices 16, 33, 50 and so on end a block,
                    // checksum included. The sender then waits for the block acknowledgement
                    // before sending the next byte.
                    if ((index + 1) % 17 == 0)
                    {
                        Thread.Sleep(50);

                        while (true)
                        {
                            eventLock[(int)LockFlag.Write].Reset();
                            eventLock[(int)LockFlag.Receive].Set();
                            WaitForReply();
                            eventLock[(int)LockFlag.Write].Reset();

                            lock (mRcvQueue)
                            {
                                if (mRcvQueue.Count >= 3)
                                {
                                    byte[] rcv = new byte[3];
                                    rcv[0] = mRcvQueue.Dequeue();
                                    rcv[1] = mRcvQueue.Dequeue();
                                    rcv[2] = mRcvQueue.Dequeue();

                                    if (rcv[0] == 0xC3 && rcv[1] == 0x67 && rcv[2] == 0x5A)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // A port error, or a block acknowledgement that never comes, ends the transfer,
                    // closes the port if it is still open and is reported. The progress dialog
                    // stays shown.
                    mParent.mDownloadFlag = false;
                    mParent.mConnectFlag = false;
                    if (mPort.IsOpen)
                    {
                        mPort.Close();
                    }
                    MessageBox.Show(MainFrame.mResource.GetString("STR_PORT_NOT_CONNECTED"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification); //연결되어있지않음
                    return false;
                }

                // Progress is the share of bytes sent, held at 99 on the last byte, so 100 appears
                // only after the final acknowledgement. Byte index 16 of 34 shows 47.
                nRatio = index * 100 / mParsingData.Count;
                if (index == mParsingData.Count - 1)
                {
                    nRatio = 99;
                }
                MainFrame.mProgress.pValue = nRatio;
                MainFrame.mProgress.SetProgressText(nRatio);
                MainFrame.mProgress.Update();
            }
            
            // The label reads as complete at this point. Both callers later change it to a waiting
            // text for the two ACK exchanges.
            MainFrame.mProgress.mLabel.Text = MainFrame.mResource.GetString("STR_DOWNLOAD_COMPLETE");
            return true;
        }

        /// <summary>
        /// Sends the end command and repeats receiver waits until its own three-byte reply is
        /// dequeued; this reply differs from the block acknowledgement. Port errors, a wait that
        /// times out with nothing received and a receive error end the wait and clear the download
        /// and connect flags.
        /// </summary>
        public void Serial_END()
        {
            try
            {
                mPort.Write(mEnd, 0, 3);
                Thread.Sleep(30);

                while (true)
                {
                    eventLock[(int)LockFlag.Write].Reset();
                    eventLock[(int)LockFlag.Receive].Set();
                    WaitForReply();
                    eventLock[(int)LockFlag.Write].Reset();

                    lock (mRcvQueue)
                    {
                        byte[] rcv = new byte[3];
                        if (mRcvQueue.Count >= 3)
                        {
                            rcv[0] = mRcvQueue.Dequeue();
                            rcv[1] = mRcvQueue.Dequeue();
                            rcv[2] = mRcvQueue.Dequeue();
                            if (rcv[0] == 0x37 && rcv[1] == 0xB1 && rcv[2] == 0xD5)
                            {
                                mPort.DiscardInBuffer();
                                mPort.DiscardOutBuffer();
                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
                // A port error or a reply that does not come clears the download and connect
                // flags, as in Serial_Start, so DownloadProcess ends the session.
                mParent.mDownloadFlag = false;
                mParent.mConnectFlag = false;
            }
        }
        
        /// <summary>
        /// Sends mACK again and loops until the usual acknowledgement arrives. Any other triple
        /// clears the whole queue; a match empties the buffers and queue. There is no catch here,
        /// so a port error, or the TimeoutException thrown when a wait brings nothing or the
        /// receiver failed, reaches the caller.
        /// </summary>
        public void Serial_ACK_AFTER()
        {
            mPort.Write(mACK, 0, 3);
            Thread.Sleep(30);

            while (true)
            {
                eventLock[(int)LockFlag.Write].Reset();
                eventLock[(int)LockFlag.Receive].Set();
                WaitForReply();
                eventLock[(int)LockFlag.Write].Reset();

                lock (mRcvQueue)
                {
                    if (mRcvQueue.Count >= 3)
                    {
                        byte[] rcv = new byte[3];
                        rcv[0] = mRcvQueue.Dequeue();
                        rcv[1] = mRcvQueue.Dequeue();
                        rcv[2] = mRcvQueue.Dequeue();

                        if (rcv[0] == 0xc3 && rcv[1] == 0x67 && rcv[2] == 0x5A)
                        {
                            mPort.DiscardInBuffer();
                            mPort.DiscardOutBuffer();
                            mRcvQueue.Clear();
                            break;
                        }
                        else
                        {
                            mRcvQueue.Clear();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 보드의 C언어 변환을 기다리는데 대기시간만큼 현재의 Thread가 Sleep에 걸리게 만드는 함수
        /// </summary>
        public void Serial_ACK()
        {
            // Sleeps 10 ms per framed byte, so 34 bytes wait 340 ms. It then allows one receiver
            // wait and clears the queue without looking at what arrived.
            mPort.Write(mACK, 0, 3);
            int wait = mParsingData.Count * 10;

            Thread.Sleep(wait);

            eventLock[(int)LockFlag.Write].Reset();
            eventLock[(int)LockFlag.Receive].Set();
            eventLock[(int)LockFlag.Write].WaitOne(RECEIVE_TIME);
            eventLock[(int)LockFlag.Write].Reset();

            mRcvQueue.Clear();
        }

        /// <summary>
        /// Emits every user function body ahead of the main program. Each body's start offset is
        /// recorded and the body ends with RET; then header bytes 1 and 2 receive the offset after
        /// the last body, high byte first. One function with a 5-byte body gives 3 + 5 + 1 = 9.
        /// </summary>
        public void Function_Init()
        {
            mFunctionStartAddress.Clear();
            foreach (ArrayList temp in MainFrame.mUserFunctionArray)
            {
                // Empty function lists are skipped. The first chip names the function, and its
                // FirstArray holds the body. A second function with the same name makes
                // Dictionary.Add throw.
                if (temp.Count > 0)
                {
                    BaseChip temp_chip = (BaseChip)temp[0];
                    // The offset is taken before the body is emitted, so CALL targets the body's
                    // first byte.
                    mFunctionStartAddress.Add(temp_chip.Name.ToString(), mParsingData.Count);
                    Serial_Parsing(temp_chip.FirstArray);
                    mParsingData.Add(RET);
                }
            }
            try
            {
                // High byte first, as in every jump address, so bodies past 255 bytes are reached.
                mParsingData[1] = Convert.ToByte(mParsingData.Count / 256);
                mParsingData[2] = Convert.ToByte(mParsingData.Count % 256);
            }
            catch (System.OverflowException e)
            {
                Trace.WriteLine(e.Message);
                Trace.WriteLine(MainFrame.mResource.GetString("STR_DATA_OVERFLOW"));
            }
        }

        /// <summary>
        /// Emits one VAR, index, initial-value triple per declared variable. A variable is
        /// therefore addressed by its position in mVarArray, the same index Get_Address returns.
        /// </summary>
        protected void Variable_Init()
        {
            for (int index = 0; index < MainFrame.mVarArray.Count; index++)
            {
                MainFrame.VarInformation var_information;
                var_information = (MainFrame.VarInformation)MainFrame.mVarArray[index];
                mParsingData.Add(VAR);
                // Convert.ToByte throws once a variable's index passes 255.
                mParsingData.Add(Convert.ToByte(index));
                mParsingData.Add(Convert.ToByte((byte)var_information.mValue));
            }
        }

        /// <summary>
        /// Recursive emitter. For each chip it runs the handler for the chip's kind, then descends
        /// into FirstArray and SecondArray. Inner chips are written in place, so a placeholder
        /// pushed by an opener is patched by its end chip after everything between them has been
        /// emitted.
        /// </summary>
        public void Serial_Parsing(ArrayList get_list)
        {
            BaseChip tempobject = new BaseChip();

            int CntNumber;
            int CntSize = 0;
            CntSize = get_list.Count;
            for (CntNumber = 0; CntNumber < CntSize; CntNumber++)
            {
                tempobject = (BaseChip)get_list[CntNumber];
                // Handlers read the chip from this field, so it must be set before dispatch. The
                // sensor and contact handlers read their dialog before they recurse, and they get
                // the chip as an argument for its FirstArray.
                mTempChip = tempobject;

                // Kinds with no case here, and the end chips routed to Serial_Parsing_END, add no
                // bytes of their own.
                switch (tempobject.GetSubChipKind)
                {
                    case (int)BaseChip.CHP_SUBKIND.NewFunction:
                        Serial_Parsing_01_NewFunction();
                        break;
                    case (int)BaseChip.CHP_SUBKIND.Direction:
                        Serial_Parsing_02_Direction();
                        break;
                    case (int)BaseChip.CHP_SUBKIND.Servo:
                        Serial_Parsing_03_Servo();
                        break;
                    case (int)BaseChip.CHP_SUBKIND.Vocie:
                        Serial_Parsing_04_Voice();
                        break;
                    case (int)BaseChip.CHP_SUBKIND.Matrix:
                        Serial_Parsing_05_Matrix();
                        break;
                    case (int)BaseChip.CHP_SUBKIND.ON:
                        Serial_Parsing_06_ON();
                        break;
                    case (int)BaseChip.CHP_SUBKIND.OFF:
                        Serial_Parsing_07_OFF();
                        break;
                    case (int)BaseChip.CHP_SUBKIND.Variable:
                        Serial_Parsing_08_Variable();
                        break;
                    case (int)BaseChip.CHP_SUBKIND.Calculator:
                        Serial_Parsing_09_Calculator();
                        break;
                    case (int)BaseChip.CHP_SUBKIND.Delay:
                        Serial_Parsing_10_Delay();
                        break;
                    case (int)BaseChip.CHP_SUBKIND.Break:
                        Serial_Parsing_11_Break();
                        break;
                    case (int)BaseChip.CHP_SUBKIND.While:
                        Serial_Parsing_12_While();
                        break;
                    case (int)BaseChip.CHP_SUBKIND.Loop:
                        Serial_Parsing_13_Loop();
                        break;
                    case (int)BaseChip.CHP_SUBKIND.If:
                        Serial_Parsing_14_If();
                        break;
                    case (int)BaseChip.CHP_SUBKIND.Remocon:
                        Serial_Parsing_15_Remocon();
                        break;
                    case (int)BaseChip.CHP_SUBKIND.Remocon8Key:
                        Serial_Parsing_15_1_Remocon8Key();
                        break;
                    case (int)BaseChip.CHP_SUBKIND.BTRemocon:
                        Serial_Parsing_15_2_BTRemocon();
                        break;
                    case (int)BaseChip.CHP_SUBKIND.BTRemocon10Key:
                        Serial_Parsing_15_3_BTRemocon10Key();
                        break;
                    // Sensor, Live_Sensor, DMSensor and Average all use the Dlg_SetIR settings and
                    // the same jump layout.
                    case (int)BaseChip.CHP_SUBKIND.Sensor: //IR
                        Serial_Parsing_16_Sensor(tempobject);
                        break;
                    case (int)BaseChip.CHP_SUBKIND.Live_Sensor: //IR
                        Serial_Parsing_16_Sensor(tempobject);
                        break;
                    case (int)BaseChip.CHP_SUBKIND.DMSensor: //IR
                        Serial_Parsing_16_Sensor(tempobject);
                        break;
                    case (int)BaseChip.CHP_SUBKIND.Average: //IR
                        Serial_Parsing_16_Sensor(tempobject);
                        break;
                    case (int)BaseChip.CHP_SUBKIND.DualIR_END: //IR 시작칩 Jump
                        Serial_Parsing_END();
                        break;

                    // The color handler pushes onto the remote stacks, like the remote chips.
                    case (int)BaseChip.CHP_SUBKIND.Color: //Color
                        Serial_Parsing_16_ColorSensor(tempobject);
                        break;
                    // IR_END closes its block the same way as Remocon_END.
                    case (int)BaseChip.CHP_SUBKIND.IR_END: //IR 시작칩 Jump
                        Serial_Parsing_22_Remocon_END();
                        break;

                    case (int)BaseChip.CHP_SUBKIND.Contact: //contact
                        Serial_Parsing_17_Contact(tempobject);
                        break;
                    case (int)BaseChip.CHP_SUBKIND.Rand: //Rand
                        Serial_Parsing_18_Rand();
                        break;
                    case (int)BaseChip.CHP_SUBKIND.While_END: //while 시작칩 Jump
                        Serial_Parsing_19_WhileEND();
                        break;
                    case (int)BaseChip.CHP_SUBKIND.Loop_END: //Loop 시작칩 Jump
                        Serial_Parsing_20_LoopEND();
                        break;
                    case (int)BaseChip.CHP_SUBKIND.If_END:
                        Serial_Parsing_21_IfEND();
                        break;
                    case (int)BaseChip.CHP_SUBKIND.Remocon_END: //Rmc 시작칩 Jump
                        Serial_Parsing_22_Remocon_END();
                        break;
                    case (int)BaseChip.CHP_SUBKIND.Color_END: //color 시작칩 Jump
                        Serial_Parsing_END();
                        break;
                    case (int)BaseChip.CHP_SUBKIND.Contact_End://contact 시작칩 Jump
                        Serial_Parsing_END();
                        break;
                    case (int)BaseChip.CHP_SUBKIND.Rand_End://Rand 시작칩 Jump
                        Serial_Parsing_25_Rand_End();
                        break;
                    case (int)BaseChip.CHP_SUBKIND.LCD://LCD 시작칩 Jump
                        Serial_Parsing_END();
                        break;

                }

                // Sensor, Contact, Live_Sensor, DMSensor and Average chips emit their FirstArray
                // inside their own handlers, wrapped in jumps, so they stay out of the generic
                // descent here. Color chips descend here.
                if (tempobject.GetSubChipKind != (int)BaseChip.CHP_SUBKIND.Sensor
					&& tempobject.GetSubChipKind != (int)BaseChip.CHP_SUBKIND.Contact
					&& tempobject.GetSubChipKind != (int)BaseChip.CHP_SUBKIND.Live_Sensor
					&& tempobject.GetSubChipKind != (int)BaseChip.CHP_SUBKIND.DMSensor
					&& tempobject.GetSubChipKind != (int)BaseChip.CHP_SUBKIND.Average
					|| tempobject.GetSubChipKind == (int)BaseChip.CHP_SUBKIND.Color)
				{
					// NewFunction chips are skipped, because Function_Init already emitted the
					// body once and the call site holds only CALL.
					if (tempobject.FirstArray != null && tempobject.GetSubChipKind != (int)BaseChip.CHP_SUBKIND.NewFunction)
					{
						if (tempobject.GetSubChipKind == (int)BaseChip.CHP_SUBKIND.If) //if문은 YES JUMP칩의 주소를 지정해 준뒤 NO JUMP칩의 위치를 Stack에 저장한다.
						{

							mParsingData.Add(JUMP);
							// The placeholder offset is pushed before the YES branch is emitted.
							// Its target is written only when the SecondArray is reached.
							mYesAddress.Push(mParsingData.Count);
							mParsingData.Add(0x00);
							mParsingData.Add(0x00);
						}
						Serial_Parsing(tempobject.FirstArray);
					}
				}
                
                if (tempobject.SecondArray != null) //if문의 NO에 연결된 노드일때 YES에 연결된 노드 다음 파싱을 시작한다.
                {
                    // An If with both branches is laid out as: condition, JUMP to the NO branch,
                    // YES branch, JUMP past the NO branch, NO branch. With the first placeholder
                    // at 20 and the NO branch starting at 40, bytes 20 and 21 become 0x00, 0x28.
                    int nYesAddress = mYesAddress.Pop();
                    mParsingData.Add(JUMP);
                    mNoAddress.Push(mParsingData.Count);
                    mParsingData.Add(0x00);
                    mParsingData.Add(0x00);
                    // Addresses are stored high byte first, so offset 300 becomes 0x01, 0x2C.
                    mParsingData[nYesAddress] = Convert.ToByte(mParsingData.Count / 256);
                    mParsingData[nYesAddress + 1] = Convert.ToByte(mParsingData.Count % 256);

                    // The NO branch follows the second placeholder, which If_END patches once the
                    // NO branch is complete.
                    Serial_Parsing(tempobject.SecondArray);
                }

            }
        }

        protected void Serial_Parsing_01_NewFunction()
        {
            // Finds the chip's name in the table built by Function_Init and emits CALL with the
            // body's offset, high byte first. A name with no entry emits nothing.
            foreach(FunctionStartAddress function in mFunctionStartAddress)
            {
                if(Comparer.DefaultInvariant.Compare(function.Key , mTempChip.Name.ToString()) == 0)
                {
                    mParsingData.Add(CALL);
                    mParsingData.Add(Convert.ToByte(function.Value / 256));
                    mParsingData.Add(Convert.ToByte(function.Value % 256));
                }
            }
        }

        protected void Serial_Parsing_02_Direction()
        {
            Dlg_SetDirection dlg_direction = new Dlg_SetDirection();
            dlg_direction = (Dlg_SetDirection)mTempChip.GetDialog;

            bool nCheckFlag = false;
            byte nPortCode = 0;
            byte nPortCodeTemp = 0;
            byte nDirection = 0;
            byte nPort1 = 0;
            byte nPort2 = 0;

            // Each checked row emits DC and one byte: the row's base (0x00, 0x40, 0x80, 0xC0),
            // ORed with 0x10 when its direction flag is set and with the port number from the
            // combo text. Row 2 with port 3 and the flag set gives 0x53.
            if (dlg_direction.Check1.Checked == true)
            {
                mParsingData.Add(DC);
                // Convert.ToByte on the combo text throws for text that is not a number from 0 to
                // 255.
                nPort1 = Convert.ToByte(dlg_direction.Commbo1.Text);
                if (dlg_direction.DirectionFalg[0] == true)
                {
                    nDirection = 0x10;
                }
                else
                {
                    nDirection = 0x00;
                }
                nPort2 = Convert.ToByte(nDirection | nPort1);
                mParsingData.Add(nPort2);

                // Each row also sets its own two bits in the ON mask. Rows 1 and 3 give 0x03 |
                // 0x30 = 0x33.
                nPortCodeTemp = 0x03;
                nPortCode = Convert.ToByte(nPortCode | nPortCodeTemp);
                nCheckFlag = true;
            }
            
            if (dlg_direction.Check2.Checked == true)
            {
                mParsingData.Add(DC);
                nPort1 = Convert.ToByte(dlg_direction.Commbo2.Text);
                if (dlg_direction.DirectionFalg[1] == true)
                {
                    nDirection = 0x50;
                }
                else
                {
                    nDirection = 0x40;
                }
                nPort2 = Convert.ToByte(nDirection | nPort1);
                mParsingData.Add(nPort2);

                nPortCodeTemp = 0x0C;
                nPortCode = Convert.ToByte(nPortCode | nPortCodeTemp);
                nCheckFlag = true;
            }
            
            if (dlg_direction.Check3.Checked == true)
            {
                mParsingData.Add(DC);
                nPort1 = Convert.ToByte(dlg_direction.Commbo3.Text);
                if (dlg_direction.DirectionFalg[2] == true)
                {
                    nDirection = 0x90;
                }
                else
                {
                    nDirection = 0x80;
                }
                nPort2 = Convert.ToByte(nDirection | nPort1);
                mParsingData.Add(nPort2);

                nPortCodeTemp = 48;
                nPortCode = Convert.ToByte(nPortCode | nPortCodeTemp);
                nCheckFlag = true;
            }
            
            if (dlg_direction.Check4.Checked == true)
            {
                mParsingData.Add(DC);
                nPort1 = Convert.ToByte(dlg_direction.Commbo4.Text);
                if (dlg_direction.DirectionFalg[3] == true)
                {
                    nDirection = 0xD0;
                }
                else
                {
                    nDirection = 0xC0;
                }
                nPort2 = Convert.ToByte(nDirection | nPort1);
                mParsingData.Add(nPort2);

                nPortCodeTemp = 192;
                nPortCode = Convert.ToByte(nPortCode | nPortCodeTemp);
                nCheckFlag = true;
            }

            // ON and the mask follow only if at least one row was checked.
            if (nCheckFlag == true)
            {
                mParsingData.Add(ON);
                mParsingData.Add(nPortCode);
            }
        }

        protected void Serial_Parsing_03_Servo()
        {
            Dlg_SetServo dlg_servo = new Dlg_SetServo();
            dlg_servo = (Dlg_SetServo)mTempChip.GetDialog;
            byte nPortCode = 0;
            byte nPortCodeTemp = 1;
            byte nPortNum = 0;

            // Bit n stands for output n of five. A checked output emits PWM, its bit, and its text
            // value plus 5, so output 2 set to 10 gives PWM, 0x04, 15.
            for (int index = 0; index < 5; index++)
            {
                if (dlg_servo.CheckBox[index].Checked == true)
                {
                    mParsingData.Add(PWM);
                    mParsingData.Add(nPortCodeTemp);
                    nPortNum = Convert.ToByte(Convert.ToInt16(dlg_servo.TextBox[index].Text) + 5);
                    mParsingData.Add(nPortNum);
                    
                    nPortCode |= nPortCodeTemp;
                }
                // The bit shifts left on every pass, checked or not, so each bit position keeps
                // matching its output number.
                nPortCodeTemp = Convert.ToByte(nPortCodeTemp << 1);
            }
            
            // ON with the combined mask is emitted even when no box is checked; the mask is then
            // 0.
            mParsingData.Add(ON);
            mParsingData.Add(nPortCode);
        }
        
        protected void Serial_Parsing_04_Voice()
        {
            Dlg_SetVoice dlg_voice = new Dlg_SetVoice();
            dlg_voice = (Dlg_SetVoice)mTempChip.GetDialog;
            // Turns the selected port's bit on, waits with DELAY 2 (what the Delay chip emits for
            // 0.2), then turns the same bit off.
            mParsingData.Add(ON);
            mParsingData.Add(Convert.ToByte(1 << dlg_voice.Comport.SelectedIndex));
            mParsingData.Add(DELAY);
            mParsingData.Add(0x02);
            mParsingData.Add(OFF);
            mParsingData.Add(Convert.ToByte(1 << dlg_voice.Comport.SelectedIndex));
        }

        protected void Serial_Parsing_05_Matrix()
        {
            Dlg_SetMatrix dlg_matrix = new Dlg_SetMatrix();
            dlg_matrix = (Dlg_SetMatrix)mTempChip.GetDialog;
            int[] port_data = new int[10];
            // 0x70 is the LDM value. The next byte is the port index shifted left by one with bit
            // 0 set, so port index 2 gives 0x05.
            mParsingData.Add(0x70);
            byte code = Convert.ToByte((dlg_matrix.ComboPort.SelectedIndex << 1) | 1);
            mParsingData.Add(code);
            // Ten data bytes follow. For column c of five, bit r is set in byte c when cell (c, r)
            // is 1 or 3, and in byte c + 5 when it is 2 or 3. A column whose rows 0 and 2 hold 3
            // yields 5 in both of its bytes.
            for (int index = 0; index < 10; index++)
            {
                for (int index2 = 0; index2 < 5; index2++)
                {
                    port_data[index2] = 0;
                    port_data[index2 + 5] = 0;

                    for (int index3 = 0; index3 < 7; index3++)
                    {
                        if (dlg_matrix.ArrayMatrix[index2, index3] == 1
                            || dlg_matrix.ArrayMatrix[index2, index3] == 3)
                        {
                            // Math.Pow(2, r) adds bit r. Rows 0 to 6 keep each byte below 128.
                            port_data[index2] = port_data[index2] + (int)Math.Pow(2, index3);
                        }

                        if (dlg_matrix.ArrayMatrix[index2, index3] == 2
                            || dlg_matrix.ArrayMatrix[index2, index3] == 3)
                        {
                            port_data[index2 + 5] = port_data[index2 + 5] + (int)Math.Pow(2, index3);
                        }
                    }
                }

                mParsingData.Add(Convert.ToByte(port_data[index]));
            }
        }

        protected void Serial_Parsing_06_ON()
        {
            Dlg_SetOnOff dlg_onoff = new Dlg_SetOnOff(true);
            dlg_onoff = (Dlg_SetOnOff)mTempChip.GetDialog;
            byte nPortCode = 0;

            for (int index = 0; index < 5; index++)
            {
                if (dlg_onoff.ChkFlag[index] == true)
                {
                    // Bit n is set for each checked output n of five, so outputs 0 and 4 give
                    // 0x11.
                    nPortCode = Convert.ToByte(nPortCode | (1 << index));
                }
            }

            mParsingData.Add(ON);
            mParsingData.Add(nPortCode);
        }

        protected void Serial_Parsing_07_OFF()
        {
            Dlg_SetOnOff dlg_onoff = new Dlg_SetOnOff(true);
            dlg_onoff = (Dlg_SetOnOff)mTempChip.GetDialog;
            byte nPortCode = 0;

            for (int index = 0; index < 5; index++)
            {
                if (dlg_onoff.ChkFlag[index] == true)
                {
                    // Same five-bit mask as the ON chip, sent after OFF.
                    nPortCode = Convert.ToByte(nPortCode | (1 << index));
                }
            }

            mParsingData.Add(OFF);
            mParsingData.Add(nPortCode);
        }

        protected void Serial_Parsing_08_Variable()
        {
            Dlg_SetVar dlg_setVar = new Dlg_SetVar();
            dlg_setVar = (Dlg_SetVar)mTempChip.GetDialog;
            mParsingData.Add(VAR);
            // The variable's index comes from Get_Address, followed by the new value.
            mParsingData.Add(Get_Address(dlg_setVar.ValName));
            mParsingData.Add(Convert.ToByte((byte)dlg_setVar.Value));
        }

        protected void Serial_Parsing_09_Calculator()
        {
            Dlg_Calculate dlg_calculate = new Dlg_Calculate();
            dlg_calculate = (Dlg_Calculate)mTempChip.GetDialog;

            // All three selectors must be set, otherwise the chip emits nothing. Index 1 in an
            // operand selector means a constant from its text box; higher indices name a variable.
            if (dlg_calculate.ComCal[0].SelectedIndex > 0 && dlg_calculate.ComCal[1].SelectedIndex > 0 && dlg_calculate.ComCal[2].SelectedIndex > 0)
            {
                if (dlg_calculate.ComCal[0].SelectedIndex == 1 && dlg_calculate.ComCal[1].SelectedIndex == 1) // A : Const ,B : Const
                {
                    mParsingData.Add(LDAV);
                    // Constants go through Convert.ToByte, so text outside 0 to 255 throws.
                    mParsingData.Add(Convert.ToByte(dlg_calculate.TxtCal[0].Text));

                    mParsingData.Add(LDBV);
                    mParsingData.Add(Convert.ToByte(dlg_calculate.TxtCal[1].Text));

                }
                else if (dlg_calculate.ComCal[0].SelectedIndex == 1 && dlg_calculate.ComCal[1].SelectedIndex > 1) // A: Const , B : Var
                {
                    mParsingData.Add(LDAV);
                    mParsingData.Add(Convert.ToByte(dlg_calculate.TxtCal[0].Text));

                    mParsingData.Add(LDBR);
                    mParsingData.Add(Get_Address(dlg_calculate.ComCal[1].SelectedItem));

                }
                else if (dlg_calculate.ComCal[0].SelectedIndex > 1 && dlg_calculate.ComCal[1].SelectedIndex == 1) // A : Var, B : Const
                {
                    mParsingData.Add(LDAR);
                    mParsingData.Add(Get_Address(dlg_calculate.ComCal[0].SelectedItem));

                    mParsingData.Add(LDBV);
                    mParsingData.Add(Convert.ToByte(dlg_calculate.TxtCal[1].Text));

                }
                else if (dlg_calculate.ComCal[0].SelectedIndex > 1 && dlg_calculate.ComCal[1].SelectedIndex > 1) // A : Var, B : Var
                {
                    mParsingData.Add(LDAR);
                    mParsingData.Add(Get_Address(dlg_calculate.ComCal[0].SelectedItem));

                    mParsingData.Add(LDBR);
                    mParsingData.Add(Get_Address(dlg_calculate.ComCal[1].SelectedItem));

                }

                // The operation byte from Flag comes next, then the destination variable. A =
                // constant 5, B = variable at index 2, Flag 0 and destination index 3 give LDAV 5
                // LDBR 2 ADD 3.
                mParsingData.Add(Get_Cal_Operation(dlg_calculate.Flag));
                mParsingData.Add(Get_Address(dlg_calculate.ComCal[2].SelectedItem));
            }
        }

        protected void Serial_Parsing_10_Delay()
        {
            Dlg_SetDelay dlg_setDelay = new Dlg_SetDelay();
            dlg_setDelay = (Dlg_SetDelay)mTempChip.GetDialog;
            mParsingData.Add(DELAY);
            // Parsed with en-US rules, so '.' is the decimal separator whatever the system
            // culture. The value is scaled by 10 and rounded by Convert.ToByte: "1.5" gives 15,
            // "1.26" gives 13, and 26 throws.
            NumberFormatInfo nfi = new CultureInfo("en-US", false).NumberFormat;

            mParsingData.Add(Convert.ToByte(Convert.ToDouble(dlg_setDelay.TxtDelay.Text, nfi) * 10));
        }

        protected void Serial_Parsing_11_Break()
        {
            // Break counts only inside a While; elsewhere it emits nothing. Its placeholder offset
            // goes on mBreakAddress for WhileEND to point past the loop.
            if (mBreakAddress.Count > 0)
            {
                mParsingData.Add(JUMP);
                mBreakAddress.Push(mParsingData.Count);
                mParsingData.Add(0x00);
                mParsingData.Add(0x00);
            }
        }

        protected void Serial_Parsing_12_While()
        {
            Dlg_SetWhile dlg_setWhile = new Dlg_SetWhile();
            dlg_setWhile = (Dlg_SetWhile)mTempChip.GetDialog;
            int nConstValue = 0;
            // Marks this While on mBreakAddress; its WhileEND pops the mark again.
            mBreakAddress.Push(-1);

            if (dlg_setWhile.Flag == 0) // true 일 경우 JUMP만 넣어줌
            {
                // An unconditional loop records only its start; WhileEND's jump back makes it
                // repeat.
                mWhileStartAddress.Push(mParsingData.Count);
            }
            else if (dlg_setWhile.ComWhile[0].SelectedIndex > 0 && dlg_setWhile.ComWhile[1].SelectedIndex > 0)
            {
                // A conditional loop starts at the comparison, so every pass evaluates it again:
                // LDAR variable, LDBV constant or LDBR variable, the comparison, then an exit JUMP
                // placeholder.
                mWhileStartAddress.Push(mParsingData.Count);

                if (dlg_setWhile.ComWhile[1].SelectedIndex == 1) //상수+ 조건
                {
                    nConstValue = Convert.ToInt32(dlg_setWhile.TxtWhile.Text);
                    mParsingData.Add(LDAR);
                    mParsingData.Add(Get_Address(dlg_setWhile.ComWhile[0].SelectedItem));

                    mParsingData.Add(LDBV);
                    mParsingData.Add(Convert.ToByte((byte)nConstValue));

                    // Flag 0 is the unconditional case, so comparisons start at Flag 1 and go
                    // through Get_Operation as Flag - 1.
                    mParsingData.Add(Get_Operation(dlg_setWhile.Flag - 1));
                }
                else //변수 + 조건
                {
                    mParsingData.Add(LDAR);
                    mParsingData.Add(Get_Address(dlg_setWhile.ComWhile[0].SelectedItem));

                    mParsingData.Add(LDBR);
                    mParsingData.Add(Get_Address(dlg_setWhile.ComWhile[1].SelectedItem));

                    mParsingData.Add(Get_Operation(dlg_setWhile.Flag - 1));
                }

                mParsingData.Add(JUMP);
                mWhileJumpAddress.Push(mParsingData.Count);
                mParsingData.Add(0x00);
                mParsingData.Add(0x00);
            }
            else
            {
                // With an incomplete condition, the dialog's Flag is reset to 0. WhileEND reads
                // the same dialog, so it will not pop mWhileJumpAddress for a placeholder that was
                // never pushed.
                dlg_setWhile.Flag = 0;
                mWhileStartAddress.Push(mParsingData.Count);
            }
        }

        protected void Serial_Parsing_13_Loop()
        {
            Dlg_SetLoop dlg_setLoop = new Dlg_SetLoop();
            dlg_setLoop = (Dlg_SetLoop)mTempChip.GetDialog;

            // The loop counter lives in variable slot 0x10. PUSH comes first, then VAR 0x10 0x00
            // sets the counter to zero before the test; a count above 255 makes Convert.ToByte
            // throw.
            byte set_loop = Convert.ToByte(Convert.ToInt16(dlg_setLoop.TxtLoop.Text));
            mParsingData.Add(PUSH);
            mParsingData.Add(VAR);
            mParsingData.Add(0x10);
            mParsingData.Add(0x00);
            // The test's address is pushed split into its low part and its unshifted high part.
            // LoopEND divides the high part by 256 and takes the low part % 256. At offset 300
            // this pushes 0x2C and then 0x100, which gives 0x01, 0x2C.
            mLoopAddress.Push(mParsingData.Count & 0x00FF);
            mLoopAddress.Push(mParsingData.Count & 0xFF00);
            //=========
            mParsingData.Add(LDAR);
            mParsingData.Add(0x10);
            mParsingData.Add(LDBV);
            mParsingData.Add(set_loop);
            mParsingData.Add(0x41);
            mParsingData.Add(0x03);
            mLoopAddress.Push(mParsingData.Count);
            mParsingData.Add(0x00);
            mParsingData.Add(0x00);
        }

        protected void Serial_Parsing_14_If()
        {
            Dlg_SetIfElse dlg_setIfElse = new Dlg_SetIfElse();
            dlg_setIfElse = (Dlg_SetIfElse)mTempChip.GetDialog;
            int nConstValue = 0;

            if (dlg_setIfElse.ChkFlag == false) //Rd Sensor
            {
                // Sensor form: INPUT and the port bit 1 << selected index, so the third port gives
                // 0x04.
                mParsingData.Add(INPUT);

                byte nportNumber = Convert.ToByte(1 << dlg_setIfElse.ComIfElse[0].SelectedIndex);
                mParsingData.Add(nportNumber);
            }
            else
            {
                // The comparison form needs both operand selectors set; index 1 in the second
                // means a constant from the text box. With either unset, no condition bytes are
                // written, but Serial_Parsing still adds the JUMP placeholder.
                if (dlg_setIfElse.ComIfElse[1].SelectedIndex != 0 && dlg_setIfElse.ComIfElse[2].SelectedIndex != 0)
                {
                    if (dlg_setIfElse.ComIfElse[2].SelectedIndex == 1)
                    {
                        nConstValue = Convert.ToInt32(dlg_setIfElse.TxtIfElse.Text);
                        mParsingData.Add(LDAR);
                        mParsingData.Add(Get_Address(dlg_setIfElse.ComIfElse[1].SelectedItem));

                        mParsingData.Add(LDBV);
                        mParsingData.Add(Convert.ToByte((byte)nConstValue));

                        // ImgFlag selects the comparison directly, without the offset of one used
                        // by the While chip.
                        mParsingData.Add(Get_Operation(dlg_setIfElse.ImgFlag));
                    }
                    else
                    {
                        mParsingData.Add(LDAR);
                        mParsingData.Add(Get_Address(dlg_setIfElse.ComIfElse[1].SelectedItem));

                        mParsingData.Add(LDBR);
                        mParsingData.Add(Get_Address(dlg_setIfElse.ComIfElse[2].SelectedItem));

                        mParsingData.Add(Get_Operation(dlg_setIfElse.ImgFlag));
                    }
                }
            }
        }

        protected void Serial_Parsing_15_Remocon()
        {
            Dlg_SetRemocon dlg_setRemocon = new Dlg_SetRemocon();
            dlg_setRemocon = (Dlg_SetRemocon)mTempChip.GetDialog;
            byte set_Remocon = 0;

            // The start offset is kept, so Remocon_END can jump back to RPORT and read the remote
            // again.
            mRemoconStartAddress.Push(mParsingData.Count);
            mParsingData.Add(RPORT);
            mParsingData.Add(Convert.ToByte(1 << dlg_setRemocon.ComRemocon.SelectedIndex));
            mParsingData.Add(RKEY);
            // One bit per selected key of five: keys 0 and 2 give 0x05. The exit JUMP placeholder
            // follows and is patched by Remocon_END.
            for (int index = 0; index < 5; index++)
            {
                if (dlg_setRemocon.ImgFlag[index] == true)
                {
                    set_Remocon = Convert.ToByte(set_Remocon | (1 << index));
                }
            }
            mParsingData.Add(set_Remocon);
            mParsingData.Add(JUMP);
            mRemoconJumpAddress.Push(mParsingData.Count);
            mParsingData.Add(0x00);
            mParsingData.Add(0x00);
        }

        protected void Serial_Parsing_15_1_Remocon8Key()
        {
            Dlg_SetRemocon8Key dlg_setRemocon = new Dlg_SetRemocon8Key();
            dlg_setRemocon = (Dlg_SetRemocon8Key)mTempChip.GetDialog;
            byte set_Remocon = 0;

            mRemoconStartAddress.Push(mParsingData.Count);

            // Same shape as the five-key chip, with its own port and key opcodes and an eight-bit
            // key mask.
            mParsingData.Add(0x23);
            mParsingData.Add(Convert.ToByte(1 << dlg_setRemocon.com_remocon.SelectedIndex));

            mParsingData.Add(0x24);
            for (int index = 0; index < 8; index++)
            {
                if (dlg_setRemocon.getPressedKey(index))
                {
                    set_Remocon = Convert.ToByte(set_Remocon | (1 << index));
                }
            }
            mParsingData.Add(set_Remocon);
            mParsingData.Add(JUMP);
            mRemoconJumpAddress.Push(mParsingData.Count);
            mParsingData.Add(0x00);
            mParsingData.Add(0x00);
        }

        protected void Serial_Parsing_15_2_BTRemocon()
        {
            Dlg_SetBluetoothRemocon dlg_setBTRemocon = new Dlg_SetBluetoothRemocon();
            dlg_setBTRemocon = (Dlg_SetBluetoothRemocon)mTempChip.GetDialog;
            byte set_BTRemocon = 0;

            mRemoconStartAddress.Push(mParsingData.Count);
            mParsingData.Add(0x25);

            // Flags 8 to 11 fill bits 4 to 7 of the first mask byte, so flag 9 gives 0x20. Flags 0
            // to 7 fill the second byte; a 0x00 byte and the exit JUMP placeholder follow.
            for (int index = 8; index <= 11; index++)
            {
                if (dlg_setBTRemocon.ImgFlag[index] == true)
                {
                    set_BTRemocon = Convert.ToByte(set_BTRemocon | (1 << (index - 4)));
                }
            }
            mParsingData.Add(set_BTRemocon);

            set_BTRemocon = 0;

            for (int index = 0; index <= 7; index++)
            {
                if (dlg_setBTRemocon.ImgFlag[index] == true)
                {
                    set_BTRemocon = Convert.ToByte(set_BTRemocon | (1 << index));
                }
            }
            mParsingData.Add(set_BTRemocon);

            mParsingData.Add(0x00);
            mParsingData.Add(JUMP);
            mRemoconJumpAddress.Push(mParsingData.Count);
            mParsingData.Add(0x00);
            mParsingData.Add(0x00);
        }

        protected void Serial_Parsing_15_3_BTRemocon10Key()
        {
            Dlg_SetBluetoothRemocon10Key dlg_setBTRemocon = new Dlg_SetBluetoothRemocon10Key();
            dlg_setBTRemocon = (Dlg_SetBluetoothRemocon10Key)mTempChip.GetDialog;
            byte set_BTRemocon = 0;

            mRemoconStartAddress.Push(mParsingData.Count);
            // Encoded exactly like the Bluetooth remote chip above.
            mParsingData.Add(0x25);

            for (int index = 8; index <= 11; index++)
            {
                if (dlg_setBTRemocon.ImgFlag[index] == true)
                {
                    set_BTRemocon = Convert.ToByte(set_BTRemocon | (1 << (index - 4)));
                }
            }
            mParsingData.Add(set_BTRemocon);

            set_BTRemocon = 0;

            for (int index = 0; index <= 7; index++)
            {
                if (dlg_setBTRemocon.ImgFlag[index] == true)
                {
                    set_BTRemocon = Convert.ToByte(set_BTRemocon | (1 << index));
                }
            }
            mParsingData.Add(set_BTRemocon);

            mParsingData.Add(0x00);
            mParsingData.Add(JUMP);
            mRemoconJumpAddress.Push(mParsingData.Count);
            mParsingData.Add(0x00);
            mParsingData.Add(0x00);
        }

        /// <summary>
        /// Emits an input test and wraps the chip's FirstArray in jumps, so the block returns to
        /// the INPUT test after each pass. The second selector chooses between two layouts. Any
        /// other selection emits only the INPUT pair and no body.
        /// </summary>
        protected void Serial_Parsing_16_Sensor(BaseChip Sensor_Start_Chip)
        {
            Dlg_SetIR dlg_setIr = new Dlg_SetIR();
            dlg_setIr = (Dlg_SetIR)mTempChip.GetDialog;
            List<int> FlagArray = new List<int>();
            int Sensor_Address_End_Chip;

            // The block's start, the INPUT byte, is the target of the final jump back.
            Sensor_Address_End_Chip = mParsingData.Count;
            mParsingData.Add(INPUT);
            mParsingData.Add(Convert.ToByte(1 << dlg_setIr.ComIr[0].SelectedIndex));

            if (dlg_setIr.ComIr[1].SelectedIndex == 0) // Sensor Read에 연결된 Chip 없을 때
            {
                // Traced with the block at 10 and a 4-byte body: INPUT at 10–11, JUMP at 12 (slot
                // 13), body at 15–18, JUMP at 19 (slot 20), JUMP at 22 (slot 23), JUMP 10 at 25.
                // Slot 13 gets 22, slot 20 gets 25, and slot 23 gets 28, the first byte after the
                // block.
                mParsingData.Add(JUMP);
                FlagArray.Add(mParsingData.Count);
                mParsingData.Add(0x00);
                mParsingData.Add(0x00);

                Serial_Parsing(Sensor_Start_Chip.FirstArray); // Sensor Read에 연결된 Chip 없을 때 FirstArray는 Live Sensor Chip

                mParsingData.Add(JUMP);
                FlagArray.Add(mParsingData.Count);
                mParsingData.Add(0x00);
                mParsingData.Add(0x00);

                mParsingData[FlagArray[0]] = Convert.ToByte(mParsingData.Count / 256); //Sensor Chip 이 작동하지 않을때 DmSensor , DualIr End Chip 으로 Jump
                mParsingData[FlagArray[0] + 1] = Convert.ToByte(mParsingData.Count % 256); //따라서 First Array가 될것임

                mParsingData.Add(JUMP);
                FlagArray.Add(mParsingData.Count);
                mParsingData.Add(0x00);
                mParsingData.Add(0x00);
                mParsingData[FlagArray[1]] = Convert.ToByte(mParsingData.Count / 256);//Sensor Chip 이 작동할때 Dm Sensor , DualIr End Chip으로 Jump(CPUT)
                mParsingData[FlagArray[1] + 1] = Convert.ToByte(mParsingData.Count % 256);

                mParsingData.Add(JUMP);
                mParsingData.Add(Convert.ToByte(Sensor_Address_End_Chip / 256));
                mParsingData.Add(Convert.ToByte(Sensor_Address_End_Chip % 256));//Dual Sensor Chip에서 Sensor Chip으로 Jump(CPUF)
                mParsingData[FlagArray[2]] = Convert.ToByte(mParsingData.Count / 256);
                mParsingData[FlagArray[2] + 1] = Convert.ToByte(mParsingData.Count % 256);

            }
            else if (dlg_setIr.ComIr[1].SelectedIndex == 1) // Sensor Read에 연결된 Chip 있을 때
            {
                // Same start at 10 and same 4-byte body: three JUMPs at 12, 15 and 18, with slots
                // 13, 16 and 19. Slot 13 gets 21, where the body starts; slot 19 gets 25, where
                // JUMP 10 sits; slot 16 gets 28, just after the block.
                mParsingData.Add(JUMP);
                FlagArray.Add(mParsingData.Count);
                mParsingData.Add(0x00);
                mParsingData.Add(0x00);

                mParsingData.Add(JUMP);
                FlagArray.Add(mParsingData.Count);
                mParsingData.Add(0x00);
                mParsingData.Add(0x00);

                mParsingData.Add(JUMP);
                FlagArray.Add(mParsingData.Count);
                mParsingData.Add(0x00);
                mParsingData.Add(0x00);

                mParsingData[FlagArray[0]] = Convert.ToByte(mParsingData.Count / 256);
                mParsingData[FlagArray[0] + 1] = Convert.ToByte(mParsingData.Count % 256);

                Serial_Parsing(Sensor_Start_Chip.FirstArray);

                mParsingData[FlagArray[2]] = Convert.ToByte(mParsingData.Count / 256);
                mParsingData[FlagArray[2] + 1] = Convert.ToByte(mParsingData.Count % 256);    //Sensor에 연결된 Chip 파싱 후 Dual Sensor 칩으로 Jump 시킴.
                mParsingData.Add(JUMP);
                mParsingData.Add(Convert.ToByte(Sensor_Address_End_Chip / 256));
                mParsingData.Add(Convert.ToByte(Sensor_Address_End_Chip % 256)); //그 후 Dual Sensor 칩에서 Sensor 칩으로 Jump 시킴
                mParsingData[FlagArray[1]] = Convert.ToByte(mParsingData.Count / 256);
                mParsingData[FlagArray[1] + 1] = Convert.ToByte(mParsingData.Count % 256);
            }

            
        }

        protected void Serial_Parsing_16_ColorSensor(BaseChip Sensor_Start_Chip)
        {
            Dlg_SetColor dlg_setColor = new Dlg_SetColor();
            dlg_setColor = (Dlg_SetColor)mTempChip.GetDialog;
            byte set_Color = 0;

            // Uses the remote stacks like the remote chips. It emits 0x26 (the CPRT value), the
            // port bit, 0x27 (the CDATA value), the color bit 1 << selected index, and 0x03 (the
            // JUMP value) with its placeholder.
            mRemoconStartAddress.Push(mParsingData.Count);
            mParsingData.Add(0x26);
            mParsingData.Add(Convert.ToByte(1 << dlg_setColor.ComboPort.SelectedIndex));
            mParsingData.Add(0x27);

            set_Color = Convert.ToByte(1 << dlg_setColor.ComboColor.SelectedIndex);

            mParsingData.Add(set_Color);
            mParsingData.Add(0x03);
            mRemoconJumpAddress.Push(mParsingData.Count);
            mParsingData.Add(0x00);
            mParsingData.Add(0x00);
        }

        /// <summary>
        /// Same two jump layouts as Serial_Parsing_16_Sensor, chosen by the second contact
        /// selector, with the port taken from the first.
        /// </summary>
        protected void Serial_Parsing_17_Contact(BaseChip Contact_Start_Chip)
        {
            Dlg_SetContact dlg_setContact = new Dlg_SetContact();
            dlg_setContact = (Dlg_SetContact)mTempChip.GetDialog;
            List<int> FlagArray = new List<int>();
            int Sensor_Address_End_Chip;

            // The INPUT byte's offset is the target of the final jump back, as in the sensor
            // layout.
            Sensor_Address_End_Chip = mParsingData.Count;
            mParsingData.Add(INPUT);
            mParsingData.Add(Convert.ToByte(1 << dlg_setContact.ComContact[0].SelectedIndex));

            if (dlg_setContact.ComContact[1].SelectedIndex == 0) // Contact Sensor에 연결된 Chip 없을 때
            {
                mParsingData.Add(JUMP);
                FlagArray.Add(mParsingData.Count);
                mParsingData.Add(0x00);
                mParsingData.Add(0x00);

                Serial_Parsing(Contact_Start_Chip.FirstArray); // const Sensor에 연결된 Chip 없을 때 FirstArray는 const Sensor Chip

                mParsingData.Add(JUMP);
                FlagArray.Add(mParsingData.Count);
                mParsingData.Add(0x00);
                mParsingData.Add(0x00);

                mParsingData[FlagArray[0]] = Convert.ToByte(mParsingData.Count / 256); //Contact Sensor Chip 이 작동하지 않을때 Contact End Chip 으로 Jump
                mParsingData[FlagArray[0] + 1] = Convert.ToByte(mParsingData.Count % 256); //따라서 First Array가 될것임
                mParsingData.Add(JUMP);
                FlagArray.Add(mParsingData.Count);
                mParsingData.Add(0x00);
                mParsingData.Add(0x00);
                mParsingData[FlagArray[1]] = Convert.ToByte(mParsingData.Count / 256);//Sensor Chip 이 작동할때 Contact End Chip으로 Jump(CPUT)
                mParsingData[FlagArray[1] + 1] = Convert.ToByte(mParsingData.Count % 256);
                mParsingData.Add(JUMP);
                mParsingData.Add(Convert.ToByte(Sensor_Address_End_Chip / 256));
                mParsingData.Add(Convert.ToByte(Sensor_Address_End_Chip % 256));//const 
                mParsingData[FlagArray[2]] = Convert.ToByte(mParsingData.Count / 256);
                mParsingData[FlagArray[2] + 1] = Convert.ToByte(mParsingData.Count % 256);

            }
            else if (dlg_setContact.ComContact[1].SelectedIndex == 1) // Contact Sensor에 연결된 Chip 있을 때
            {
                mParsingData.Add(JUMP);
                FlagArray.Add(mParsingData.Count);
                mParsingData.Add(0x00);
                mParsingData.Add(0x00);

                mParsingData.Add(JUMP);
                FlagArray.Add(mParsingData.Count);
                mParsingData.Add(0x00);
                mParsingData.Add(0x00);

                mParsingData.Add(JUMP);
                FlagArray.Add(mParsingData.Count);
                mParsingData.Add(0x00);
                mParsingData.Add(0x00);

                mParsingData[FlagArray[0]] = Convert.ToByte(mParsingData.Count / 256);
                mParsingData[FlagArray[0] + 1] = Convert.ToByte(mParsingData.Count % 256);

                Serial_Parsing(Contact_Start_Chip.FirstArray);

                mParsingData[FlagArray[2]] = Convert.ToByte(mParsingData.Count / 256);
                mParsingData[FlagArray[2] + 1] = Convert.ToByte(mParsingData.Count % 256);    //const에 연결된 Chip 파싱 후 contact End 칩으로 Jump 시킴.
                mParsingData.Add(JUMP);
                mParsingData.Add(Convert.ToByte(Sensor_Address_End_Chip / 256));
                mParsingData.Add(Convert.ToByte(Sensor_Address_End_Chip % 256)); //그 후 Contact End 칩에서 Sensor 칩으로 Jump 시킴
                mParsingData[FlagArray[1]] = Convert.ToByte(mParsingData.Count / 256);
                mParsingData[FlagArray[1] + 1] = Convert.ToByte(mParsingData.Count % 256);
            }
        }

        protected void Serial_Parsing_18_Rand()
        {
            Dlg_SetRandom dlg_setDelay = new Dlg_SetRandom();
            dlg_setDelay = (Dlg_SetRandom)mTempChip.GetDialog;
            // RAND and the text value times 10, using the same en-US parsing and rounding as
            // Delay. A JUMP placeholder follows, kept in the single mRandomJumpAddress slot.
            mParsingData.Add(RAND);
            NumberFormatInfo nfi = new CultureInfo("en-US", false).NumberFormat;

            mParsingData.Add(Convert.ToByte(Convert.ToDouble(dlg_setDelay.TxtRandom.Text, nfi) * 10));

            mParsingData.Add(JUMP);
            
            mRandomJumpAddress = mParsingData.Count;
            mParsingData.Add(0x00);
            mParsingData.Add(0x00);
        }

        protected void Serial_Parsing_19_WhileEND()
        {
            Dlg_SetWhile dlg_setWhile = new Dlg_SetWhile();
            // Settings come from the While chip that opened the block, so the Flag reset done in
            // Serial_Parsing_12_While is seen here.
            dlg_setWhile = (Dlg_SetWhile)mTempChip.OriginParentChip.GetDialog;
            int nTempAddress;

            // The jump back targets the While's start, which is the comparison in a conditional
            // loop. The exit placeholder and any Break are then pointed at the byte after that
            // jump.
            nTempAddress = mWhileStartAddress.Pop();
            mParsingData.Add(JUMP);
            mParsingData.Add(Convert.ToByte(nTempAddress / 256));
            mParsingData.Add(Convert.ToByte(nTempAddress % 256));

            if (dlg_setWhile.Flag > 0) // false 일 경우만
            {
                int nTempAddress2 = mWhileJumpAddress.Pop();
                mParsingData[nTempAddress2] = Convert.ToByte(mParsingData.Count / 256);
                mParsingData[nTempAddress2 + 1] = Convert.ToByte(mParsingData.Count % 256);
            }

            // Every Break of this While, down to its mark; the mark's removal leaves the enclosing
            // While, if any, as the one a later Break leaves.
            while (mBreakAddress.Peek() != -1)
            {
                int nBreakAddress = mBreakAddress.Pop();
                mParsingData[nBreakAddress] = Convert.ToByte(mParsingData.Count / 256);
                mParsingData[nBreakAddress + 1] = Convert.ToByte(mParsingData.Count % 256);
            }
            mBreakAddress.Pop();
        }

        protected void Serial_Parsing_20_LoopEND()
        {
            // Pops in the reverse of Serial_Parsing_13_Loop's pushes: first the exit placeholder
            // offset, then the high and low parts of the test address.
            int nTempAddress = mLoopAddress.Pop(); //반복자 로딩 시작 
            // INC on slot 0x10 counts the finished pass before the jump back to the test.
            mParsingData.Add(INC);
            mParsingData.Add(0x10);

            mParsingData.Add(JUMP);
            mParsingData.Add(Convert.ToByte(mLoopAddress.Pop() / 256));
            mParsingData.Add(Convert.ToByte(mLoopAddress.Pop() % 256));
            //=========
            mParsingData.Add(POP);

            // The exit placeholder points at Count - 1, the POP byte just written, so leaving the
            // loop still runs POP. With POP at 57, the slot gets 0x00, 0x39.
            mParsingData[nTempAddress] = Convert.ToByte((mParsingData.Count - 1) / 256);
            mParsingData[nTempAddress + 1] = Convert.ToByte((mParsingData.Count - 1) % 256);
        }

        protected void Serial_Parsing_21_IfEND()
        {
            // Points the JUMP that closes the YES branch at the first byte after the NO branch.
            int nTempAddress = mNoAddress.Pop();

            mParsingData[nTempAddress] = Convert.ToByte(mParsingData.Count / 256);
            mParsingData[nTempAddress + 1] = Convert.ToByte(mParsingData.Count % 256);
        }

        protected void Serial_Parsing_22_Remocon_END()
        {
            // Emits three jumps. With the end at 40: JUMP 46 at 40, JUMP 49 at 43, and JUMP start
            // at 46. The chip's placeholder is pointed at 43, so that route leaves the block at
            // 49, while reaching 40 leads through 46 back to the start.
            int nTempStartAddress = mRemoconStartAddress.Pop();
            int nTempJumpAddress = mRemoconJumpAddress.Pop();
            int nTempEndAddress;
            int nTempJumpAddress2;

            int Remocon_End = mParsingData.Count;
            mParsingData.Add(JUMP);
            mParsingData.Add(Convert.ToByte((Remocon_End + 6) / 256));
            mParsingData.Add(Convert.ToByte((Remocon_End + 6) % 256));

            nTempEndAddress = mParsingData.Count;
            mParsingData[nTempJumpAddress] = Convert.ToByte(nTempEndAddress / 256);
            mParsingData[nTempJumpAddress + 1] = Convert.ToByte(nTempEndAddress % 256);

            mParsingData.Add(JUMP);
            mParsingData.Add(Convert.ToByte((nTempEndAddress + 6) / 256));
            mParsingData.Add(Convert.ToByte((nTempEndAddress + 6) % 256));

            mParsingData.Add(JUMP);
            mParsingData.Add(Convert.ToByte(nTempStartAddress / 256));
            mParsingData.Add(Convert.ToByte(nTempStartAddress % 256));
        }

        protected void Serial_Parsing_25_Rand_End()
        {
            // Points the Rand jump at the RANDEND byte added next.
            mParsingData[mRandomJumpAddress] = Convert.ToByte(mParsingData.Count / 256);
            mParsingData[mRandomJumpAddress + 1] = Convert.ToByte(mParsingData.Count % 256);

            mParsingData.Add(RANDEND);
        }
        #endregion

        #region Util

        /// <summary>
        /// Maps the calculator's Flag values 0 to 3 to ADD, SUBT, MULT and DIVD; any other value
        /// yields 0x00.
        /// </summary>
        protected byte Get_Cal_Operation(int mImgFlag)
        {
            int nTempValue = mImgFlag;

            switch (nTempValue)
            {
                case 0:
                    return ADD;
                case 1:
                    return SUBT;
                case 2:
                    return MULT;
                case 3:
                    return DIVD;
                default:
                    break;
            }

            return 0x00;
        }

        /// <summary>
        /// Maps 0 to 5 to EQUAL, NOTEQ, RIGHTB, RIGHTBE, LEFTB and LEFTBE; any other value yields
        /// 0x00.
        /// </summary>
        protected byte Get_Operation(int mImgFlag)
        {
            int nTempValue = mImgFlag;

            switch (nTempValue)
            {
                case 0:
                    return EQUAL;
                case 1:
                    return NOTEQ;
                case 2:
                    return RIGHTB;
                case 3:
                    return RIGHTBE;
                case 4:
                    return LEFTB;
                case 5:
                    return LEFTBE;
                default:
                    break;
            }

            return 0x00;
        }

        /// <summary>
        /// Linear search of mVarArray by name, returning the same index Variable_Init used. An
        /// unknown name returns 0, the first variable's slot. The argument is cast to string, so an
        /// item of another type throws InvalidCastException.
        /// </summary>
        protected byte Get_Address(Object address_temp)
        {
            for (int index = 0; index < MainFrame.mVarArray.Count; index++)
            {
                MainFrame.VarInformation var_information;
                var_information = (MainFrame.VarInformation)MainFrame.mVarArray[index];
                if (var_information.mName == (string)address_temp)
                {
                    return Convert.ToByte(index);
                }
            }

            return 0x00;
        }

        /// <summary>
        /// End chips routed here add no bytes to the program.
        /// </summary>
        protected void Serial_Parsing_END()
        {

        }

        #endregion

        private void ResigterFunctions()
        {
            // Registered in this order: Serial_Start, Serial_ACK, Get_Size with mLinkedChipArray
            // as its argument, PortDetect, Data_Write, Serial_END, Serial_ACK_AFTER.
            rogicAPI.SetFunction("Serial_Start", new RogicHelper.RogicAPI.delegateFunction(Serial_Start));
            rogicAPI.SetFunction("Serial_ACK", new RogicHelper.RogicAPI.delegateFunction(Serial_ACK));
            rogicAPI.SetFunctionGetSize(new RogicHelper.RogicAPI.delegateGetSize(Get_Size), MainFrame.mLinkedChipArray);
            rogicAPI.SetFunction("PortDetect", new RogicHelper.RogicAPI.delegateFunction(PortDetect));
            rogicAPI.SetFunctionDataWrite(new RogicHelper.RogicAPI.delegateDataWrite(Data_Write));
            rogicAPI.SetFunction("Serial_END", new RogicHelper.RogicAPI.delegateFunction(Serial_END));
            rogicAPI.SetFunction("Serial_ACK_AFTER", new RogicHelper.RogicAPI.delegateFunction(Serial_ACK_AFTER));
        }

        #region Eventhandlers

        /// <summary>
        /// Starts the receiver thread, finds the controller and sends the run command. It then
        /// aborts the receiver and re-enables the menu controls.
        /// </summary>
        public void RunEventHandler()
        {

            // A new thread is created only when none exists. It is aborted, joined and set to null
            // at the end, so the next call creates a fresh one.
            if (mCommThread == null)
                mCommThread = new Thread(mPort_DataReceived);
            mCommThread.IsBackground = true;
            mCommThread.Start();

            // PortDetect sets bDownloadStat, and leaves the port open, only when a controller
            // answered, so the run command is sent only then.
            PortDetect();
            if (bDownloadStat)
            {
                Cpu_Run();
                mPort.Close();
                Thread.Sleep(50);
            }

            // Abort raises ThreadAbortException in the receiver wherever it is waiting. Join
            // returns only once that thread has ended.
            mCommThread.Abort();
            mCommThread.Join();
            mCommThread = null;
            
            mParent.mConnectFlag = false;
            mParent.SetMenuControls(true);
        }

        /// <summary>
        /// Same flow as RunEventHandler, but it sends the stop command and pauses 100 ms after
        /// closing the port.
        /// </summary>
        public void StopEventHandler()
        {
            if (mCommThread == null)
                mCommThread = new Thread(mPort_DataReceived);
            mCommThread.IsBackground = true;
            mCommThread.Start();

            PortDetect();
            if (bDownloadStat)
            {
                Cpu_Stop();
                mPort.Close();
                Thread.Sleep(100);
            }

            mCommThread.Abort();
            mCommThread.Join();
            mCommThread = null;
            
            mParent.mConnectFlag = false;
            mParent.SetMenuControls(true);
        }

        /// <summary>
        /// Runs Downloading with a receiver thread alive for its whole length. An exception (a
        /// chip setting that does not convert, or a port error in the final acknowledgement) is
        /// reported through CommunicationError, which closes the port; the receiver is stopped and
        /// the menus re-enabled either way.
        /// </summary>
        public void DownloadEventHandler()
        {
            try
            {
                // A new receiver thread is created for every download. mStep -1 is the receive
                // error state the handshakes check, so one left by an earlier download is cleared.
                mStep = VERSIONCHK;
                mCommThread = new Thread(mPort_DataReceived);
                mCommThread.IsBackground = true;
                mCommThread.Start();

                Downloading();
            }
            catch (Exception e)
            {
                CommunicationError(e.Message);
            }
            mCommThread.Abort();
            mCommThread.Join();
            mCommThread = null;

            mParent.SetMenuControls(true);
            mParent.Activate();
        }

        /// <summary>
        /// Tries every listed serial device (in forced mode only the chosen one) with Version_Check
        /// and leaves the first one that answers open, with the connect flag set. It reports a
        /// missing controller when the list is empty or no device answers.
        /// </summary>
        private void PortDetect()
        {
            // A Stop leaves the flag set from its version check; with no port tried it would pass.
            bDownloadStat = false;
            ManagementObjectSearcher manage = RogicHelper.RogicAPI.GetDeviceList();

            // Get() runs the device query. An empty result means there is no candidate port at
            // all.
            if (manage.Get().Count == 0)
            {
                MessageBox.Show(MainFrame.mResource.GetString("STR_PORT_NOT_CONNECTED"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            foreach (ManagementObject mo in manage.Get())
            {
                string szPath = mo.GetPropertyValue("Name").ToString();
                int nStartIdx = szPath.IndexOf('(');
                int nEndIdx = szPath.IndexOf(')');
                // Same name parsing as DownloadProcess: "Device (COM3)" yields "COM3".
                String szPortNumber = szPath.Substring(nStartIdx + 1, szPath.Length - nStartIdx - 1 - 1);
                // A port chosen in the Setting menu (forced mode) is the only one tried.
                if (MainFrame.mForcedPortOpen && szPortNumber != mPort.PortName)
                    continue;
                try
                {
                    mPort.PortName = szPortNumber;
                    // With this write timeout a stalled write throws, and Version_Check's catch
                    // counts that as a failed attempt.
                    mPort.WriteTimeout = RECEIVE_TIME;
                    mPort.Open();
                    
                    if (mPort.IsOpen)
                    {
                        Version_Check();
                        if (bDownloadStat == true)
                        {
                            mParent.mConnectFlag = true;
                            break;
                        }
                        else
                        {
                            // A port that did not answer is closed, with a short pause before the
                            // next device is tried.
                            mPort.Close();
                            Thread.Sleep(100);
                            mParent.mConnectFlag = false;
                        }
                    }
                }
                catch (Exception)
                {
                    mParent.mDownloadFlag = false;
                    mParent.mConnectFlag = false;
                }
            }

            // bDownloadStat is set only by a Version_Check here that got its reply, so false means
            // no device answered.
            if (bDownloadStat == false)
            {
                MessageBox.Show(MainFrame.mResource.GetString("STR_PORT_NOT_CONNECTED"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Calls rogicAPI.DoFunction with the indices 0 to 6 in order. It stops early if
        /// bDownloadStat is false after the first call, if the chip list holds at most one entry,
        /// or if the fourth call returns false.
        /// </summary>
        public void Downloading()
        {
            int nRetry = 0;
            rogicAPI.DoFunction(nRetry++);
            if (bDownloadStat == false)
            {
                return;
            }
            rogicAPI.DoFunction(nRetry++); 

            rogicAPI.DoFunction(nRetry++);
            // A chip list with one entry or none counts as having no program, so the port is
            // closed and the session ends.
            if (MainFrame.mLinkedChipArray.Count <= 1)
            {
                mPort.Close();
                Thread.Sleep(100);
                return;
            }
            if (rogicAPI.DoFunction(nRetry++) == false)
            {
                return;
            }
 
            rogicAPI.DoFunction(nRetry++);

            // The label changes before the last two calls, so the dialog shows a waiting text
            // while they run.
            MainFrame.mProgress.mLabel.Text = "Waiting...";
            MainFrame.mProgress.Refresh();
            rogicAPI.DoFunction(nRetry++);
            rogicAPI.DoFunction(nRetry++);

            // The dialog is closed, disposed and nulled, so Data_Write creates a new one for the
            // next download.
            MainFrame.mProgress.Close();
            MainFrame.mProgress.Dispose();
            MainFrame.mProgress = null;

            // Buffers and queue are emptied around the close, so no leftover reply is taken for
            // the next handshake.
            mPort.DiscardInBuffer();
            mPort.DiscardOutBuffer();
            mPort.Close();
            mParent.mConnectFlag = false;
            Thread.Sleep(100);
            mRcvQueue.Clear();
            MessageBox.Show(MainFrame.mResource.GetString("STR_DOWNLOAD_COMPLETE"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        #endregion
        #endregion
    }
}
