/*
 * Drives an in-system programming session for a robot's controller over a serial port, with a
 * progress bar and a status log. PortCheck runs on its own thread: it makes sure a .hex image
 * exists, signs on to each COM port in turn, enters programming mode and reads the signature,
 * which DeviceCheck turns into page and chip sizes. DownLoadProcess then erases the chip and
 * writes flash and fuses, and ReadFlashProcess reads the flash back, verifies it and writes the
 * lock byte. Each Command_ method sends a frame through MakeBodyMsg and blocks in WaitAnswer.
 * Isp_DataReceived, through Isp_Answer and a Response_ method, updates the shared flags and sets
 * mFlagRcv.
 */
#region

using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Interop;
using NewRogic;
using STK500;
using Convert = System.Convert;
using Monitor = System.Threading.Monitor;

#endregion

namespace ISPDownload
{
    public class ISPDownloader : Form, ICommand, IResponse
    {
        /// <summary>
        /// Standard Windows values for the device-change notification message, its arrival and
        /// removal events and the port device type.
        /// </summary>
        private const int WM_DEVICECHANGE = 0x0219;
        private const int DBT_DEVICEARRIVAL = 0x8000;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        private const int DBT_DEVTYP_PORT = 0x0003;
        /// <summary>
        /// Path of the project file. PortCheck and GetBody replace its extension with ".hex" to
        /// find the firmware image, so it must contain a '.'.
        /// </summary>
        public string mProjectPath = string.Empty;
        /// <summary>
        /// One serial port object is reused for every probed COM port. The constructor fixes its
        /// settings and PortCheck sets PortName for each attempt.
        /// </summary>
        public SerialPort mIsp = new SerialPort();

        /// <summary>
        /// Expected signature bytes as hex text. The constructor copies them into mDeviceInfo and
        /// DeviceCheck parses them back to bytes.
        /// </summary>
        private readonly string[] mAtmel8Signature = new[] {"1e", "93", "07"};
        /// <summary>
        /// Fuse values as hex text. GetFuseBit stores them in reverse order, so mFuseBit[0] comes
        /// from element 1 and mFuseBit[1] from element 0.
        /// </summary>
        private readonly string[] mAtmel8Fuse = new[] {"c1", "bf"};

        /// <summary>
        /// Lock byte as hex text. GetLockBit parses it and Command_LockProg writes it at the end of
        /// ReadFlashProcess.
        /// </summary>
        private readonly string mAtmel8Lock = "f0";
        /// <summary>
        /// Length of the image buffer mRHFBodyByte. With a 64-byte page, DownLoadProcess sends 8193
        /// / 64 = 128 pages (integer division), which is 8192 bytes. The verify loop likewise stops
        /// one byte short of this length.
        /// </summary>
        private int mObjectCount = 8192 + 1;
        /// <summary>
        /// Guards only the mStep increment in Response_ReadSignature; the other responses increment
        /// mStep without it.
        /// </summary>
        private object mStepLock = new object();

        /// <summary>
        /// Source buffer for Command_EepromProg, which copies 128 bytes from offset mEepromAddress
        /// on each call.
        /// </summary>
        private byte[] mRogicHex = new byte[512];
        /// <summary>
        /// Outgoing frame buffer. MakeBodyMsg writes it in full and zeroes it afterwards, so
        /// header, body and checksum must fit in 400 bytes.
        /// </summary>
        private byte[] mWriteByte = new byte[400];
        private DeviceInfo mDeviceInfo;

        /// <summary>
        /// Body staging area for the next command. MakeBodyMsg copies size bytes from it and then
        /// clears it.
        /// </summary>
        private byte[] mMsgBody = new byte[400];
        /// <summary>
        /// Receives the three signature bytes, one per ReadSignature reply, at index mReadSignCnt.
        /// </summary>
        private byte[] mSignByte = new byte[3];

        /// <summary>
        /// Fuse bytes in the order Command_FuseProg sends them.
        /// </summary>
        private byte[] mFuseBit = new byte[2];
        /// <summary>
        /// Directory of the running executable, with its trailing separator, set by ProcessPath.
        /// </summary>
        private string mPath = string.Empty;

        /// <summary>
        /// Last received frame: 0x1B at index 0, body size at 2–3, command id at 5, status at 6 and
        /// payload from 7. This leaves room for the 256 flash bytes of a read reply.
        /// </summary>
        private byte[] mReadISP = new byte[265];
        /// <summary>
        /// Number of bytes of the frame being assembled in mReadISP.
        /// </summary>
        private int mReadISPCnt;
        /// <summary>
        /// Set to the device type only when DeviceCheck matches the signature. Otherwise it stays
        /// empty and the name comparison before a download fails.
        /// </summary>
        private string mDeviceName = string.Empty;

        /// <summary>
        /// Delegates used with Control.Invoke so that worker threads update the progress bar and
        /// the status text on the UI thread.
        /// </summary>
        private ProgressValue mProgressDelegate;
        private ISPStateText mISPStateDelegate;

        /// <summary>
        /// Worker threads for the port search, the flash write and the read-back with verify.
        /// AllThread_Abort aborts whichever of them exist.
        /// </summary>
        private Thread mPortThread;
        private Thread mDownLoadThread;
        private Thread mReadFlashThread;

        private bool mOsVersionFlag = true;

        /// <summary>
        /// Sequence byte that MakeBodyMsg writes at frame index 1. Each successful response
        /// increments it, and as a byte it wraps after 255.
        /// </summary>
        private byte mStep;
        /// <summary>
        /// DeviceCheck sets these: mPageSize is the number of bytes per flash frame, mFuseCount the
        /// number of fuse frames and mChipSize the flash size in KiB. They stay zero until a
        /// signature matches, and VarInit resets the page and chip size to zero.
        /// </summary>
        private byte mPageSize;
        private byte mFuseCount;
        private byte mChipSize;
        private byte mTypeGetParam;
        private byte mTypeSetParam;
        /// <summary>
        /// mRHFBodyByte holds the image parsed by GetBody and has mObjectCount bytes. mReadHex
        /// holds the flash read back by Response_ReadFlash and has mChipSize * 1024 bytes,
        /// allocated in DeviceCheck.
        /// </summary>
        private byte[] mRHFBodyByte;
        private byte[] mReadHex;
        /// <summary>
        /// Reply counters for commands that send several frames: three signature replies, two fuse
        /// reads and two fuse writes.
        /// </summary>
        private byte mReadSignCnt;
        private byte mReadFuseCnt;
        private byte mFuseProgCnt;
        private byte mLockBit;
        /// <summary>
        /// Write offset into mReadHex, advanced by 256 for each read reply. VarInit clears it.
        /// </summary>
        private long mReadFlashPageCnt;
        private long mEepromAddress;
        private string[] mPortArray;
        /// <summary>
        /// mDownloadCnt counts the flash pages sent and mReadFlashCnt the read requests. mEndPage
        /// is the image offset of the next page to send.
        /// </summary>
        private int mDownloadCnt;
        private int mEepromCnt;
        private int mReadFlashCnt;
        private int mEndPage;
        private int mPortCnt;
        /// <summary>
        /// mConnected is set only when the sign-on reply carries the expected identifier.
        /// mRobotConnected is set only after all three signature bytes have arrived.
        /// </summary>
        private bool mConnected;
        private bool mRobotConnected;
        /// <summary>
        /// mFlagRcv is cleared before each wait and set by Isp_Answer after any valid frame, which
        /// ends WaitAnswer early. Each of the other flags records whether the last reply to its
        /// command reported status 0x00.
        /// </summary>
        private bool mFlagRcv;
        private bool mFlagSignOn;
        private bool mFlagGetParam;
        private bool mFlagSetParam;
        private bool mFlagEnteringProg;
        private bool mFlagReadSignature;
        private bool mFlagLeavingProg;
        private bool mFlagEraseChip;
        private bool mFlagLoadAddress;
        private bool mFlagFlashProg;
        private bool mFlagEepromProg;
        private bool mFlagReadFuse;
        private bool mFlagReadLock;
        private bool mFlagProgFuse;
        private bool mFlagProgLock;
        private bool mFlagAllocation;
        private bool mFlagFlashRead;
        private bool mFlagErrDevCheck;
        private bool mFlagVerify;
        private bool mFlagDownloadComplete;
        private bool mEndFuseProg;
        private bool mFlagDownloading;

        /// <summary>
        /// Fixes the port settings (115200 baud, 8 data bits, no parity, one stop bit) and hooks up
        /// the receive handler. It also fills mDeviceInfo with the one supported device, as text
        /// that DeviceCheck later parses. The port is opened later by PortCheck, not here.
        /// </summary>
        public ISPDownloader(string projectPath)
        {
            InitializeComponent();
            mProjectPath = projectPath;
            mIsp.DataReceived += Isp_DataReceived;
            mIsp.BaudRate = 115200;
            mIsp.Parity = Parity.None;
            mIsp.DataBits = 8;
            mIsp.StopBits = StopBits.One;
            mISPProgressBar.Minimum = 0;
            mISPProgressBar.Maximum = 100;
            mProgressDelegate = ProgressValChange;
            mISPStateDelegate = SetISPStateText;
            mDeviceInfo.DeviceType = new StringBuilder("ATmega8");
            mDeviceInfo.SignatureByte = new StringBuilder[3];
            for (int i = 0; i < mDeviceInfo.SignatureByte.Length; i++)
                mDeviceInfo.SignatureByte[i] = new StringBuilder(mAtmel8Signature[i]);
            mDeviceInfo.SendByte = new StringBuilder("64");
            mDeviceInfo.FuseCount = new StringBuilder("2");
            mDeviceInfo.Size = new StringBuilder("8");
            ProcessPath();
        }

        /// <summary>
        /// Win32 imports. GetTickCount gives the milliseconds the wait loops measure. PeekMessage
        /// with remove flag 1, followed by TranslateMessage and DispatchMessage, pumps the calling
        /// thread's message queue while it waits.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern uint GetPrivateProfileString(string section, string key, string def,
                                                          StringBuilder retVal, int size, string filePath);

        [DllImport("kernel32.dll")]
        public static extern uint GetTickCount();

        [DllImport("user32.dll")]
        public static extern bool PeekMessage(ref System.Windows.Interop.MSG lpMsg, IntPtr hWnd, uint wMsgFilterMin,
                                              uint wMsgFilterMax, uint wRemoveMsg);

        [DllImport("user32.dll")]
        public static extern bool TranslateMessage([In, Out] ref System.Windows.Interop.MSG lpMsg);

        [DllImport("user32.dll")]
        public static extern long DispatchMessage([In, Out] ref System.Windows.Interop.MSG lpMsg);

        public static string mProgramFilesPath = string.Empty;

        /// <summary>
        /// Starts the port search on a separate thread as soon as the form loads, so that
        /// PortCheck's waits do not block the UI thread.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            mPortThread = new Thread(PortCheck);
            mPortThread.Start();
        }

        /// <summary>
        /// Busy-waits for ms milliseconds while dispatching pending messages, so that windows owned
        /// by the calling thread keep responding.
        /// </summary>
        private void WaitSystem(ulong ms)
        {
            var msg = new System.Windows.Interop.MSG();
            uint tick = 0;
            tick = GetTickCount();
            while (GetTickCount() - tick < ms)
            {
                while (PeekMessage(ref msg, IntPtr.Zero, 0, 0, 1))
                {
                    TranslateMessage(ref msg);
                    DispatchMessage(ref msg);
                }
            }
        }

        /// <summary>
        /// Works like WaitSystem but also ends as soon as mFlagRcv turns true. It returns silently
        /// on timeout, so callers learn the outcome only from the Response_ flags. For example,
        /// Command_EraseChip waits up to 3000 ms.
        /// </summary>
        private void WaitAnswer(ulong ms)
        {
            var msg = new System.Windows.Interop.MSG();
            uint tick = 0;
            tick = GetTickCount();
            while ((GetTickCount() - tick < ms) && !mFlagRcv)
            {
                while (PeekMessage(ref msg, IntPtr.Zero, 0, 0, 1))
                {
                    TranslateMessage(ref msg);
                    DispatchMessage(ref msg);
                }
            }
        }

        /// <summary>
        /// Removes the module file name from the end of the full executable path, leaving the
        /// directory. For example, a 40-character path with a 12-character module name keeps its
        /// first 28 characters.
        /// </summary>
        private void ProcessPath()
        {
            string path = string.Empty;
            string strPath = string.Empty;
            path = Process.GetCurrentProcess().MainModule.FileName;
            strPath = Process.GetCurrentProcess().MainModule.ModuleName;
            mPath = path.Remove(path.Length - strPath.Length, strPath.Length);
        }

        /// <summary>
        /// Runs on the UI thread through Invoke. The value must stay within 0–100, the range set in
        /// the constructor, or ProgressBar throws.
        /// </summary>
        private void ProgressValChange(int value)
        {
            mISPProgressBar.Value = value;
        }

        /// <summary>
        /// Appends status text on the UI thread. A false bStatus marks an error and switches the
        /// box to red bold text. The caret then moves to the end so that the newest line is
        /// visible.
        /// </summary>
        private void SetISPStateText(string value, bool bStatus)
        {
            if (bStatus)
                mISPDownloadStateText.ForeColor = Color.Blue;
            else
            {
                mISPDownloadStateText.ForeColor = Color.Red;
                mISPDownloadStateText.Font = new Font(mISPDownloadStateText.Font, FontStyle.Bold);
            }
            mISPDownloadStateText.AppendText(value);
            mISPDownloadStateText.SelectionStart = mISPDownloadStateText.Text.Length;
            mISPDownloadStateText.ScrollToCaret();
        }

        /// <summary>
        /// Runs on the serial port's event thread and gathers the waiting bytes in mReadISP until a
        /// whole frame has arrived, one frame at a time. A frame is accepted when it starts with 0x1B and the XOR over
        /// its header and body equals the byte after the body. For example, with body size 2 it
        /// XORs bytes 0..6 and compares the result with byte 7. A mismatch shows an error, aborts
        /// the worker threads and closes the form.
        /// </summary>
        private void Isp_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            lock (mReadISP)
            {
                while (mIsp.IsOpen && mIsp.BytesToRead > 0)
                {
                    byte bWorking = 0;
                    int nBodySize = 0;
                    int nFrameSize = 4;
                    // The buffer is cleared before each frame, so a short frame leaves zeros instead
                    // of bytes from the previous one. The first byte is read alone and dropped
                    // unless it is 0x1B.
                    if (mReadISPCnt == 0)
                    {
                        for (int i = 0; i < 265; i++)
                            mReadISP[i] = 0;
                        nFrameSize = 1;
                    }
                    else if (mReadISPCnt >= 4)
                    {
                        // The body length is big-endian in bytes 2 and 3.
                        nBodySize = mReadISP[2] << 8;
                        nBodySize |= mReadISP[3];
                        nFrameSize = nBodySize + 6;
                    }
                    if (nFrameSize > mReadISP.Length)
                    {
                        mReadISPCnt = 0;
                        continue;
                    }
                    mReadISPCnt += mIsp.Read(mReadISP, mReadISPCnt, Math.Min(nFrameSize - mReadISPCnt, mIsp.BytesToRead));
                    if (mReadISP[0] != '\x1b')
                        mReadISPCnt = 0;
                    if (mReadISPCnt <= 4 || mReadISPCnt < nFrameSize)
                        continue;
                    mReadISPCnt = 0;
                    for (int i = 0; i < nBodySize + 5; i++)
                        bWorking ^= Convert.ToByte(mReadISP[i]);
                    if (bWorking == Convert.ToByte(mReadISP[5 + nBodySize]))
                        Isp_Answer();
                    else
                    {
                        if (
                            MessageBox.Show(MainFrame.mResource.GetString("STR_WRONG_DATA_DOWNLOAD_FAIL"),
                                            MainFrame.mResource.GetString("STR_ERROR"), MessageBoxButtons.OK,
                                            MessageBoxIcon.Error) == DialogResult.OK)
                        {
                            AllThread_Abort();
                            if (InvokeRequired)
                                BeginInvoke(new MethodInvoker(Close));
                            else
                                Close();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on mPortThread. It builds the hex image if it is missing, then tries each COM port
        /// in order: open it, send the sign-on, and close it again unless the reply set mConnected.
        /// Once connected, it enters programming mode and reads the signature. If the device name
        /// matches, it starts DownLoadProcess on its own thread.
        /// </summary>
        private void PortCheck()
        {
            int nCnt = 0;
            // On the worker thread InvokeRequired is true, so this block runs there. The image
            // path is the project path with its extension replaced, e.g. C:\p\main.src becomes
            // C:\p\main.hex.
            if (mISPDownloadStateText.InvokeRequired)
            {
                string strRhdPath = mProjectPath;
                int nLastPos = strRhdPath.LastIndexOf(".");
                strRhdPath = strRhdPath.Remove(nLastPos);
                strRhdPath += ".hex";
                if (!File.Exists(strRhdPath))
                {
                    // Compiles the source. A non-empty error text is reported and the search ends.
                    // The success text is shown and then cleared so that it does not appear again
                    // on the next build.
                    MainFrame.mRogicEditor.BuildSrc(false);
                    if (MainFrame.mRogicEditor.mErrorStr.ToString() != string.Empty)
                    {
                        mISPDownloadStateText.Invoke(mISPStateDelegate,
                                                     MainFrame.mRogicEditor.mErrorStr.ToString() +
                                                     "\nCompile Failure...\n", false);
                        MainFrame.mRogicEditor.mErrorStr.Remove(0, MainFrame.mRogicEditor.mErrorStr.Length);
                        return;
                    }
                    else
                    {
                        mISPDownloadStateText.Invoke(mISPStateDelegate,
                                                     MainFrame.mRogicEditor.mSuccessStr.ToString() +
                                                     "\nCompile Success...\n", true);
                        MainFrame.mRogicEditor.mSuccessStr.Remove(0, MainFrame.mRogicEditor.mSuccessStr.Length);
                    }
                }
            }

            if (mISPDownloadStateText.InvokeRequired)
                mISPDownloadStateText.Invoke(mISPStateDelegate, "포트를 찾는 중 입니다...\n", true);
            // Blanks the previous port list before a fresh enumeration replaces it.
            if (mPortArray != null)
            {
                for (int j = 0; j < mPortArray.Length; j++)
                    mPortArray[j] = "";
            }
            mPortArray = SerialPort.GetPortNames();
            mPortCnt = mPortArray.Length;
            // No serial port was found, so this is reported and the search stops.
            if (mPortArray.Length <= 0)
            {
                if (mISPDownloadStateText.InvokeRequired)
                    mISPDownloadStateText.Invoke(mISPStateDelegate, "연결된 포트가 없습니다...\n", true);
                mPortThread.Abort();
                if (
                    MessageBox.Show("연결된 포트가 없습니다.", "Information", MessageBoxButtons.OK,
                                    MessageBoxIcon.Information) == DialogResult.OK)
                    Close();
            }
            // Loops until a port is open. nCnt advances after each failed attempt and stops at the
            // last index.
            while (!mIsp.IsOpen)
            {
                mIsp.PortName = mPortArray[nCnt];
                try
                {
                    mIsp.Open();
                }
                catch (UnauthorizedAccessException excep)
                {
                    Trace.WriteLine(excep.Message);
                    if (mISPDownloadStateText.InvokeRequired)
                        mISPDownloadStateText.Invoke(mISPStateDelegate, "포트가 이미 사용중 입니다...\n", true);
                    mPortThread.Abort();
                    if (
                        MessageBox.Show("포트가 이미 사용중 입니다.", "Information", MessageBoxButtons.OK,
                                        MessageBoxIcon.Information) == DialogResult.OK)
                        Close();
                }
                catch (IOException excep)
                {
                    Trace.WriteLine(excep.Message);
                }
                // Blocks up to 500 ms for the sign-on reply. Response_SignOn sets mConnected when
                // the identifier matches.
                if (mIsp.IsOpen)
                    Command_SignOn();

                if (!mConnected)
                    mIsp.Close();
                // After the last port has been tried without a connection, the failure is reported
                // and this thread is aborted.
                if (nCnt == mPortArray.Length - 1)
                {
                    if (!mConnected)
                    {
                        if (mISPDownloadStateText.InvokeRequired)
                        {
                            mISPDownloadStateText.Invoke(mISPStateDelegate, "포트 연결을 실패했습니다...\n", true);
                            mPortThread.Abort();
                            if (
                                MessageBox.Show("포트 연결을 실패했습니다.", "Information", MessageBoxButtons.OK,
                                                MessageBoxIcon.Information) == DialogResult.OK)
                                Close();
                        }
                    }
                }
                else
                    nCnt++;
            }
            if (mConnected)
            {
                if (mISPDownloadStateText.InvokeRequired)
                    mISPDownloadStateText.Invoke(mISPStateDelegate, "포트가 연결 됐습니다...\n", true);
                // Waits up to 500 ms for the programming-mode reply. The signature is read only if
                // that reply reported success.
                Command_EnteringProg();
            }
            if (mFlagEnteringProg)
            {
                // Sends three signature reads. mRobotConnected and mFlagReadSignature become true
                // only after the third reply, when DeviceCheck has run.
                Command_ReadSignature();
                mFlagEnteringProg = false;
            }
            if (mRobotConnected)
            {
                if (mISPDownloadStateText.InvokeRequired)
                    mISPDownloadStateText.Invoke(mISPStateDelegate, "로봇이 연결 됐습니다...\n", true);
                if (mISPDownloadStateText.InvokeRequired)
                    mISPDownloadStateText.Invoke(mISPStateDelegate, "Start Download...\n", true);
                if (mFlagReadSignature)
                {
                    // Only a matching signature in DeviceCheck sets mDeviceName, so a different
                    // chip leaves it empty and stops here.
                    if (mDeviceName != mDeviceInfo.DeviceType.ToString())
                    {
                        MessageBox.Show(MainFrame.mResource.GetString("STR_DEVICE_NOT_MATCH"),
                                        MainFrame.mResource.GetString("STR_ERROR"), MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                        mPortThread.Abort();
                    }
                    else
                    {
                        mDownLoadThread = new Thread(DownLoadProcess);
                        mDownLoadThread.Start();
                    }
                    mFlagReadSignature = false;
                }
            }
            else
            {
                if (mISPDownloadStateText.InvokeRequired)
                {
                    mISPDownloadStateText.Invoke(mISPStateDelegate, "로봇이 연결되지 않았습니다...\n", true);
                    mPortThread.Abort();
                }
                if (
                    MessageBox.Show("로봇이 연결되지 않았습니다.", "Information", MessageBoxButtons.OK,
                                    MessageBoxIcon.Information) == DialogResult.OK)
                    Close();
            }
        }

        /// <summary>
        /// Runs on mDownLoadThread after a matching signature, in a fixed order. It erases the
        /// chip, loads address 0, parses the image and the fuse and lock values, writes every page,
        /// loads address 0 again and programs the fuses. It loads address 0 once more so the
        /// read-back starts there, starts ReadFlashProcess on a new thread and aborts itself.
        /// </summary>
        private void DownLoadProcess()
        {
            int nPageNo = 0;
            mFlagDownloading = true;
            // Set to true so that the first page goes out at once; after that only
            // Response_FlashProg sets it again.
            mFlagFlashProg = true;

            if (mISPProgressBar.InvokeRequired)
                mISPProgressBar.Invoke(mProgressDelegate, new object[] {0});

            if (mISPDownloadStateText.InvokeRequired)
                mISPDownloadStateText.Invoke(mISPStateDelegate, "EraseChip...\n", true);
            Command_EraseChip();

            if (mISPDownloadStateText.InvokeRequired)
                mISPDownloadStateText.Invoke(mISPStateDelegate, "LoadAddress...\n", true);
            Command_LoadAddress(0x00, 0x00, 0x00, 0x00);

            if (mISPDownloadStateText.InvokeRequired)
                mISPDownloadStateText.Invoke(mISPStateDelegate, "GetBody...\n", true);
            GetBody();

            if (mISPDownloadStateText.InvokeRequired)
                mISPDownloadStateText.Invoke(mISPStateDelegate, "GetFuseBit...\n", true);
            GetFuseBit();

            if (mISPDownloadStateText.InvokeRequired)
                mISPDownloadStateText.Invoke(mISPStateDelegate, "GetLockBit...\n", true);
            GetLockBit();

            // With mObjectCount 8193 and a 64-byte page this gives 8193 / 64 = 128 pages.
            // mPageSize is non-zero only after DeviceCheck has matched.
            nPageNo = mObjectCount / mPageSize;

            if (mISPDownloadStateText.InvokeRequired)
                mISPDownloadStateText.Invoke(mISPStateDelegate, "FlashProgram...\n", true);
            // Each page is sent only after the reply to the previous one set mFlagFlashProg;
            // otherwise the download is reported as failed. Progress is 100 * sent / pages + 1, so page 64 of 128 shows
            // 51.
            while (mDownloadCnt < nPageNo)
            {
                if (mISPProgressBar.InvokeRequired)
                    mISPProgressBar.Invoke(mProgressDelegate, new object[] {100*mDownloadCnt/nPageNo + 1});
                if (mFlagFlashProg)
                {
                    Command_FlashProg(mRHFBodyByte);
                    mDownloadCnt++;
                }
                else
                {
                    if (mISPDownloadStateText.InvokeRequired)
                        mISPDownloadStateText.Invoke(mISPStateDelegate, "Download Fail...\n", false);
                    VarInit();
                }
            }
            if (mISPDownloadStateText.InvokeRequired)
                mISPDownloadStateText.Invoke(mISPStateDelegate, "LoadAddress...\n", true);
            Command_LoadAddress(0x00, 0x00, 0x00, 0x00);
            if (mISPDownloadStateText.InvokeRequired)
                mISPDownloadStateText.Invoke(mISPStateDelegate, "FuseProgram...\n", true);
            Command_FuseProg(mFuseBit);
            if (mISPDownloadStateText.InvokeRequired)
                mISPDownloadStateText.Invoke(mISPStateDelegate, "LoadAddress...\n", true);
            Command_LoadAddress(0x00, 0x00, 0x00, 0x00);

            mReadFlashThread = new Thread(ReadFlashProcess);
            mReadFlashThread.Start();

            // Ends this thread; the read-back continues on mReadFlashThread.
            mDownLoadThread.Abort();
        }

        /// <summary>
        /// Builds mRHFBodyByte from the Intel HEX file beside the project file. Each line loses its
        /// first 9 characters (start code, byte count, address and record type) and its last 2 (the
        /// record checksum), and the final two lines are skipped. The remaining data hex is joined
        /// and parsed two digits at a time. Record addresses are not used, so bytes land in file
        /// order from index 0.
        /// </summary>
        private void GetBody()
        {
            int nByteCnt = 0;

            StringBuilder str = new StringBuilder();
            StringBuilder str2 = new StringBuilder();
            string strFileName = mProjectPath.Substring(0, (mProjectPath.LastIndexOf(".")));
            string strFullPath = strFileName + ".hex";
            StreamReader sr = null;
            try
            {
                sr = new StreamReader(strFullPath);
            }
            catch (FileNotFoundException exp)
            {
                Trace.WriteLine(exp.Message);
                MessageBox.Show(MainFrame.mResource.GetString(""), MainFrame.mResource.GetString(""),
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            ArrayList arr = new ArrayList();

            while (!sr.EndOfStream)
            {
                // For example, ":0200000012347C" keeps "12347C" here, and dropping the last two
                // characters below leaves "1234".
                string line = sr.ReadLine().Substring(9);
                arr.Add(line);
            }
            sr.Close();
            for (int i = 0; i < arr.Count - 2; i++)
            {
                string temp = (string) arr[i];
                str2.Append(temp.Substring(0, temp.Length - 2));
            }

            // Sized by mObjectCount, not by the file. The data text "1234" yields 0x12 and 0x34 at
            // indexes 0 and 1, and every later byte stays 0.
            mRHFBodyByte = new byte[mObjectCount];
            for (int i = 0; i < str2.Length; i = i + 2)
            {
                int nResult = 0;
                str.Append(str2[i].ToString());
                str.Append(str2[i + 1].ToString());
                nResult = int.Parse(str.ToString(), NumberStyles.HexNumber);
                mRHFBodyByte[nByteCnt] = (byte) nResult;
                str.Remove(0, str.Length);
                nByteCnt++;
            }
        }

        /// <summary>
        /// Stores the fuses in reverse order: with "c1" and "bf", mFuseBit becomes {0xBF, 0xC1},
        /// and Command_FuseProg sends them in that order.
        /// </summary>
        private void GetFuseBit()
        {
            for (int i = 0; i < 2; i++)
            {
                int result = 0;
                if (i == 0)
                    result = int.Parse(mAtmel8Fuse[1], NumberStyles.HexNumber);
                else
                    result = int.Parse(mAtmel8Fuse[0], NumberStyles.HexNumber);
                mFuseBit[i] = (byte) result;
            }
        }

        /// <summary>
        /// Parses the lock text into mLockBit. VarInit resets mLockBit to 0, so this must run
        /// before Command_LockProg in each session.
        /// </summary>
        private void GetLockBit()
        {
            int result = 0;
            result = int.Parse(mAtmel8Lock, NumberStyles.HexNumber);
            mLockBit = (byte) result;
        }

        /// <summary>
        /// Refused while a download is running. Otherwise it resets the counters, which also aborts
        /// any worker threads, and starts a fresh port search.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (mFlagDownloading)
            {
                MessageBox.Show(MainFrame.mResource.GetString("STR_DOWNLOADING"),
                                MainFrame.mResource.GetString("STR_WARNING"), MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                return;
            }
            VarInit();
            mPortThread = new Thread(PortCheck);
            mPortThread.Start();
        }

        /// <summary>
        /// Repeats PortCheck's final steps on the port that is already open. On the UI thread
        /// InvokeRequired is false, so the status line is not written, and WaitAnswer pumps
        /// messages while it blocks.
        /// </summary>
        private void mDownloadBtn_Click(object sender, EventArgs e)
        {
            if (mISPDownloadStateText.InvokeRequired)
                mISPDownloadStateText.Invoke(mISPStateDelegate, "Start Download...\n", true);
            Command_EnteringProg();
            if (mFlagEnteringProg)
            {
                Command_ReadSignature();
                mFlagEnteringProg = false;
            }
            if (mFlagReadSignature)
            {
                if (mDeviceName != mDeviceInfo.DeviceType.ToString())
                {
                    MessageBox.Show(MainFrame.mResource.GetString("STR_DEVICE_NOT_MATCH"),
                                    MainFrame.mResource.GetString("STR_ERROR"), MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                }
                else
                {
                    mDownLoadThread = new Thread(DownLoadProcess);
                    mDownLoadThread.Start();
                }
                mFlagReadSignature = false;
            }
        }

        /// <summary>
        /// Runs on mReadFlashThread. It reads the whole flash in 256-byte blocks into mReadHex and
        /// compares it byte by byte with the image. It then programs the lock byte, and once that
        /// reply sets mFlagDownloadComplete it leaves programming mode and reports completion.
        /// </summary>
        private void ReadFlashProcess()
        {
            int nChipSize = 0;
            int nDownloadSize = 0;
            mFlagFlashRead = true;

            if (mISPProgressBar.InvokeRequired)
                mISPProgressBar.Invoke(mProgressDelegate, new object[] {0});

            // mChipSize 8 gives 8192 bytes, so 8192 / 256 = 32 read requests. Progress is measured
            // against the image length, so block 16 shows 100 * 4096 / 8193 + 1 = 50.
            nChipSize = mChipSize*1024;
            nDownloadSize = mRHFBodyByte.Length;
            if (mISPDownloadStateText.InvokeRequired)
                mISPDownloadStateText.Invoke(mISPStateDelegate, "ReadFlash...\n", true);
            while (mReadFlashCnt < (nChipSize/256))
            {
                if (mISPProgressBar.InvokeRequired)
                    mISPProgressBar.Invoke(mProgressDelegate,
                                           new object[] {100*(mReadFlashCnt*256)/nDownloadSize + 1});
                if (mFlagFlashRead)
                {
                    Command_ReadFlash();
                    mReadFlashCnt++;
                }
                else
                {
                    if (mISPDownloadStateText.InvokeRequired)
                        mISPDownloadStateText.Invoke(mISPStateDelegate, "Download Fail...\n", false);
                    VarInit();
                }
            }
            if (mISPProgressBar.InvokeRequired)
                mISPProgressBar.Invoke(mProgressDelegate, new object[] {0});
            if (mISPDownloadStateText.InvokeRequired)
                mISPDownloadStateText.Invoke(mISPStateDelegate, "Program Verify...\n", true);
            // Stops at Length - 1, so with the 8193-byte image exactly the 8192 bytes read back
            // are compared. Once a byte differs, mFlagVerify stays true and the failure is
            // reported. VarInit then aborts the worker threads, this one included.
            for (int i = 0; i < (mRHFBodyByte.Length - 1); i++)
            {
                if (mISPProgressBar.InvokeRequired)
                    mISPProgressBar.Invoke(mProgressDelegate, new object[] {100*i/nDownloadSize + 1});
                if (mRHFBodyByte[i] != mReadHex[i])
                    mFlagVerify = true;
                if (mFlagVerify)
                {
                    if (mISPProgressBar.InvokeRequired)
                        mISPProgressBar.Invoke(mProgressDelegate, new object[] {0});
                    mFlagDownloading = false;
                    if (mISPProgressBar.InvokeRequired)
                        mISPProgressBar.Invoke(mProgressDelegate, new object[] {0});
                    if (
                        MessageBox.Show("Download Fail", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information) ==
                        DialogResult.OK)
                        if (InvokeRequired)
                            BeginInvoke(new MethodInvoker(Close));
                        else
                            Close();
                    VarInit();
                }
            }
            if (mISPDownloadStateText.InvokeRequired)
                mISPDownloadStateText.Invoke(mISPStateDelegate, "LockProgram...\n", true);
            // Waits up to 5000 ms. Response_LockProg sets mFlagDownloadComplete, and only that
            // leads to leaving programming mode and the completion message.
            Command_LockProg(mLockBit);
            if (mFlagDownloadComplete)
            {
                if (mISPDownloadStateText.InvokeRequired)
                    mISPDownloadStateText.Invoke(mISPStateDelegate, "LeavingProgram...\n", true);
                // Sends the leave command without waiting for its reply.
                Command_LeavingProg();
                if (mISPDownloadStateText.InvokeRequired)
                    mISPDownloadStateText.Invoke(mISPStateDelegate, "Download Complete...\n", true);
                if (
                    MessageBox.Show("Download Complete", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information) ==
                    DialogResult.OK)
                    if (InvokeRequired)
                        BeginInvoke(new MethodInvoker(Close));
                    else
                        Close();
                mFlagDownloading = false;
                VarInit();
            }
        }

        /// <summary>
        /// Dispatches on byte 5, the command id the programmer echoes as the first body byte, to
        /// the Response_ method for that command. Ids 0x16, 0x18 and 0x1a only reach the final
        /// assignment. mFlagRcv is set last, so a waiting WaitAnswer sees the flags already
        /// updated.
        /// </summary>
        private void Isp_Answer()
        {
            switch (mReadISP[5])
            {
                case 0x01:
                    Response_SignOn();
                    break;
                case 0x10:
                    Response_EnteringProg();
                    break;
                case 0x11:
                    Response_LeavingProg();
                    break;
                case 0x1b:
                    Response_ReadSignature();
                    break;
                case 0x12:
                    Response_EraseChip();
                    break;
                case 0x06:
                    Response_LoadAddress();
                    break;
                case 0x13:
                    Response_FlashProg();
                    break;
                case 0x17:
                    Response_FuseProg();
                    break;
                case 0x14:
                    Response_ReadFlash();
                    break;
                case 0x19:
                    Response_LockProg();
                    break;
                case 0x15:
                    ResponseEepromProg();
                    break;
                case 0x16:
                    break;
                case 0x18:
                    break;
                case 0x1a:
                    break;
            }
            mFlagRcv = true;
        }

        /// <summary>
        /// Aborts each worker thread that has been created. When the calling thread is one of them,
        /// ThreadAbortException is raised in it and ends it.
        /// </summary>
        private void AllThread_Abort()
        {
            if (mPortThread != null)
                mPortThread.Abort();
            if (mDownLoadThread != null)
                mDownLoadThread.Abort();
            if (mReadFlashThread != null)
                mReadFlashThread.Abort();
        }

        /// <summary>
        /// Resets counters and per-device values between sessions. mPageSize and mChipSize go back
        /// to zero, so DeviceCheck must match again before the next download. It aborts all worker
        /// threads last, so code after a VarInit call on one of those threads does not run.
        /// </summary>
        private void VarInit()
        {
            mDownloadCnt = 0;
            mEepromCnt = 0;
            mReadFlashCnt = 0;
            mPageSize = 0;
            mEndPage = 0;
            mFlagVerify = false;
            mFlagDownloadComplete = false;
            mFlagDownloading = false;
            mEndFuseProg = false;
            mReadFlashPageCnt = 0;
            mEepromAddress = 0;
            mPortCnt = 0;
            mReadSignCnt = 0;
            mReadFuseCnt = 0;
            mFuseProgCnt = 0;
            mLockBit = 0;
            mChipSize = 0;
            AllThread_Abort();
        }

        /// <summary>
        /// Closes the port and stops the worker threads when the window closes.
        /// </summary>
        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (mIsp.IsOpen)
                mIsp.Close();
            AllThread_Abort();
        }

        /// <summary>
        /// Stores the "(x86)" Program Files folder in the static mProgramFilesPath when it exists,
        /// and the plain one otherwise.
        /// </summary>
        private void OsVersionCheck()
        {
            if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + " (x86)"))
                mProgramFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + " (x86)";
            else
                mProgramFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        }

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ProgressBar mISPProgressBar;
        public System.Windows.Forms.RichTextBox mISPDownloadStateText;

        private void InitializeComponent()
        {
            this.mISPProgressBar = new System.Windows.Forms.ProgressBar();
            this.mISPDownloadStateText = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // mISPProgressBar
            // 
            this.mISPProgressBar.ForeColor = System.Drawing.SystemColors.ControlText;
            this.mISPProgressBar.Location = new System.Drawing.Point(12, 175);
            this.mISPProgressBar.Name = "mISPProgressBar";
            this.mISPProgressBar.Size = new System.Drawing.Size(454, 23);
            this.mISPProgressBar.Step = 1;
            this.mISPProgressBar.TabIndex = 0;
            // 
            // mISPDownloadStateText
            // 
            this.mISPDownloadStateText.BackColor = System.Drawing.Color.White;
            this.mISPDownloadStateText.Location = new System.Drawing.Point(12, 8);
            this.mISPDownloadStateText.Name = "mISPDownloadStateText";
            this.mISPDownloadStateText.ReadOnly = true;
            this.mISPDownloadStateText.Size = new System.Drawing.Size(454, 161);
            this.mISPDownloadStateText.TabIndex = 1;
            this.mISPDownloadStateText.Text = "";
            // 
            // ISPDownloader
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(478, 210);
            this.Controls.Add(this.mISPDownloadStateText);
            this.Controls.Add(this.mISPProgressBar);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(600, 800);
            this.MinimizeBox = false;
            this.Name = "ISPDownloader";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Device description held as text: hex signature bytes, page size in decimal bytes, fuse
        /// count in hex and flash size in decimal KiB. DeviceCheck parses each field with the
        /// matching number style.
        /// </summary>
        public struct DeviceInfo
        {
            public StringBuilder DeviceType;
            public StringBuilder[] SignatureByte;
            public StringBuilder SendByte;
            public StringBuilder FuseCount;
            public StringBuilder Size;
        }

        private delegate void ProgressValue(int value);

        private delegate void ISPStateText(string value, bool bStatus);

        #region ICommand

        /// <summary>
        /// Sends the sign-on request and waits up to 500 ms. Whether mConnected becomes true
        /// depends on the identifier in the reply.
        /// </summary>
        public void Command_SignOn()
        {
            mMsgBody[0] = 0x01;
            MakeBodyMsg(1, mMsgBody);
            mFlagSignOn = false;
            mFlagRcv = false;
            WaitAnswer(500);
        }

        /// <summary>
        /// Command_GetParam and Command_SetParam only send; they neither clear mFlagRcv nor wait
        /// for a reply.
        /// </summary>
        public void Command_GetParam(byte param)
        {
            mTypeGetParam = param;
            mMsgBody[0] = 0x03;
            mMsgBody[1] = param;
            MakeBodyMsg(2, mMsgBody);
        }

        public void Command_SetParam(byte param, byte value)
        {
            mTypeSetParam = param;
            mMsgBody[0] = 0x02;
            mMsgBody[1] = param;
            mMsgBody[2] = value;
            MakeBodyMsg(3, mMsgBody);
        }

        /// <summary>
        /// Sends the programming-mode entry with fixed parameter bytes and waits up to 500 ms. The
        /// result is in mFlagEnteringProg.
        /// </summary>
        public void Command_EnteringProg()
        {
            mMsgBody[0] = 0x10;
            mMsgBody[1] = 0xC8;
            mMsgBody[2] = 0x64;
            mMsgBody[3] = 0x19;
            mMsgBody[4] = 0x20;
            mMsgBody[5] = 0x00;
            mMsgBody[6] = 0x53;
            mMsgBody[7] = 0x03;
            mMsgBody[8] = 0xAC;
            mMsgBody[9] = 0x53;
            mMsgBody[10] = 0x00;
            mMsgBody[11] = 0x00;
            MakeBodyMsg(12, mMsgBody);
            mFlagEnteringProg = false;
            mFlagRcv = false;
            WaitAnswer(500);
        }

        public void Command_LeavingProg()
        {
            mMsgBody[0] = 0x11;
            mMsgBody[1] = 0x01;
            mMsgBody[2] = 0x01;
            MakeBodyMsg(3, mMsgBody);
            mFlagLeavingProg = false;
        }

        /// <summary>
        /// Sends three signature reads, with index 0, 1 and 2 in byte 4, and waits for the reply
        /// after each one. Each successful reply stores one byte.
        /// </summary>
        public void Command_ReadSignature()
        {
            mFlagReadSignature = false;
            for (byte i = 0; i < 3; i++)
            {
                mMsgBody[0] = 0x1b;
                mMsgBody[1] = 0x04;
                mMsgBody[2] = 0x30;
                mMsgBody[3] = 0x00;
                mMsgBody[4] = i;
                mMsgBody[5] = 0x00;
                mFlagRcv = false;
                MakeBodyMsg(6, mMsgBody);
                WaitAnswer(500);
            }
        }

        /// <summary>
        /// Sends the erase command and waits up to 3000 ms for its reply.
        /// </summary>
        public void Command_EraseChip()
        {
            mMsgBody[0] = 0x12;
            mMsgBody[1] = 0x2d;
            mMsgBody[2] = 0x01;
            mMsgBody[3] = 0xAC;
            mMsgBody[4] = 0x80;
            mMsgBody[5] = 0x00;
            mMsgBody[6] = 0x00;
            MakeBodyMsg(7, mMsgBody);
            mFlagEraseChip = false;
            mFlagRcv = false;
            WaitAnswer(3000);
        }

        /// <summary>
        /// Sends the four address bytes in the order given. Every call in this class passes zeros.
        /// </summary>
        public void Command_LoadAddress(byte addrByte1, byte addrByte2, byte addrByte3, byte addrByte4)
        {
            mMsgBody[0] = 0x06;
            mMsgBody[1] = addrByte1;
            mMsgBody[2] = addrByte2;
            mMsgBody[3] = addrByte3;
            mMsgBody[4] = addrByte4;
            MakeBodyMsg(5, mMsgBody);
            mFlagLoadAddress = false;
            mFlagRcv = false;
            WaitAnswer(3000);
        }

        /// <summary>
        /// Sends one page: fixed header bytes, then mPageSize bytes of downHex starting at
        /// mEndPage, which then advances by a page. With 64-byte pages the third call sends bytes
        /// 128..191. The body is 10 + mPageSize bytes, which must fit the byte size parameter.
        /// </summary>
        public void Command_FlashProg(byte[] downHex)
        {
            int nCnt = 0;

            mMsgBody[0] = 0x13;
            mMsgBody[1] = 0x00;
            mMsgBody[2] = mPageSize;
            mMsgBody[3] = 0xA1;
            mMsgBody[4] = 0x0A;
            mMsgBody[5] = 0x40;
            mMsgBody[6] = 0x4C;
            mMsgBody[7] = 0x20;
            mMsgBody[8] = 0xFF;
            mMsgBody[9] = 0x00;
            nCnt = 0;
            for (; nCnt < mPageSize; nCnt++)
                mMsgBody[10 + nCnt] = downHex[nCnt + mEndPage];
            MakeBodyMsg((byte) (10 + mPageSize), mMsgBody);
            mEndPage = mEndPage + mPageSize;
            mFlagFlashProg = false;
            mFlagRcv = false;
            WaitAnswer(5000);
        }

        /// <summary>
        /// Sends 128 bytes of mRogicHex from mEepromAddress and advances it by 128, so four calls
        /// cover the 512-byte buffer.
        /// </summary>
        private void Command_EepromProg()
        {
            mMsgBody[0] = 0x15;
            mMsgBody[1] = 0x00;
            mMsgBody[2] = 0x80;
            mMsgBody[3] = 0x04;
            mMsgBody[4] = 0x14;
            mMsgBody[5] = 0xC0;
            mMsgBody[6] = 0x00;
            mMsgBody[7] = 0xA0;
            mMsgBody[8] = 0xFF;
            mMsgBody[9] = 0xFF;
            int i = 0;
            for (; i < 128; i++)
                mMsgBody[10 + i] = mRogicHex[i + mEepromAddress];
            MakeBodyMsg(138, mMsgBody);
            mEepromAddress += i;
            mFlagEepromProg = false;
            mFlagRcv = false;
            WaitAnswer(5000);
        }

        /// <summary>
        /// Sends two fuse-read frames, with 0x50/0x00 and 0x58/0x08 in bytes 2 and 3, then waits
        /// once.
        /// </summary>
        public void Command_ReadFuse()
        {
            int nCnt = 0;
            nCnt = 0;
            for (; nCnt < 2; nCnt++)
            {
                mMsgBody[0] = 0x18;
                mMsgBody[1] = 0x04;
                mMsgBody[2] = (byte) (0x50 + (0x08*nCnt));
                mMsgBody[3] = (byte) (nCnt*0x08);
                mMsgBody[4] = 0x00;
                mMsgBody[5] = 0x00;
                MakeBodyMsg(6, mMsgBody);
            }
            mFlagReadFuse = false;
            mFlagRcv = false;
            WaitAnswer(5000);
        }

        public void Command_ReadLock()
        {
            mMsgBody[0] = 0x1a;
            mMsgBody[1] = 0x04;
            mMsgBody[2] = 0x58;
            mMsgBody[3] = 0x00;
            mMsgBody[4] = 0x00;
            mMsgBody[5] = 0x00;
            MakeBodyMsg(6, mMsgBody);
            mFlagReadLock = false;
            mFlagRcv = false;
            WaitAnswer(5000);
        }

        /// <summary>
        /// Sends one frame per fuse: i = 0 uses 0xA0 with fuseByte[0] and i = 1 uses 0xA8 with
        /// fuseByte[1]; a third would use 0xA4 with 0xFF. Byte 3 is set in every frame because
        /// MakeBodyMsg clears the body. mFuseCount is 0 until DeviceCheck matches, and then nothing
        /// is sent.
        /// </summary>
        public void Command_FuseProg(byte[] fuseByte)
        {
            for (int i = 0; i < mFuseCount; i++)
            {
                mMsgBody[0] = 0x17;
                mMsgBody[1] = 0xAC;
                mMsgBody[3] = 0x00;
                if (i == 2)
                {
                    mMsgBody[2] = 0xA4;
                    mMsgBody[4] = 0xFF;
                }
                else
                {
                    mMsgBody[2] = (byte) (0xA0 + (0x08*i));
                    mMsgBody[4] = fuseByte[i];
                }
                MakeBodyMsg(5, mMsgBody);
            }
            mFlagProgFuse = false;
            mFlagRcv = false;
            WaitAnswer(5000);
        }

        /// <summary>
        /// Programs lockByte and waits up to 5000 ms. A successful reply sets
        /// mFlagDownloadComplete.
        /// </summary>
        public void Command_LockProg(byte lockByte)
        {
            mMsgBody[0] = 0x19;
            mMsgBody[1] = 0xAC;
            mMsgBody[2] = 0xE0;
            mMsgBody[3] = 0x00;
            mMsgBody[4] = lockByte;
            MakeBodyMsg(5, mMsgBody);
            mFlagProgLock = false;
            mFlagRcv = false;
            WaitAnswer(5000);
        }

        /// <summary>
        /// Its size field is 0x01, 0x00, i.e. 256, matching the 256 bytes Response_ReadFlash copies
        /// per reply.
        /// </summary>
        public void Command_ReadFlash()
        {
            mMsgBody[0] = 0x14;
            mMsgBody[1] = 0x01;
            mMsgBody[2] = 0x00;
            mMsgBody[3] = 0x20;
            MakeBodyMsg(4, mMsgBody);
            mFlagFlashRead = false;
            mFlagRcv = false;
            WaitAnswer(5000);
        }

        /// <summary>
        /// Frames the body as 0x1B, mStep, the 16-bit size high byte first, 0x0E, the body and an
        /// XOR checksum. It then writes the whole 400-byte buffer, so zero bytes follow each frame.
        /// Because size is a byte, the high size byte is always 0. Both buffers are cleared
        /// afterwards, so each Command_ method must set every body byte it uses.
        /// </summary>
        public void MakeBodyMsg(byte size, byte[] body)
        {
            mWriteByte[0] = 0x1B;
            mWriteByte[1] = mStep;
            mWriteByte[2] = (byte) (size >> 8);
            mWriteByte[3] = (byte) (size & 0xFF);
            mWriteByte[4] = 0x0E;

            for (int i = 0; i < size; i++)
                mWriteByte[5 + i] = body[i];
            mWriteByte[5 + size] = ChkSum(mWriteByte);

            mIsp.Write(mWriteByte, 0, mWriteByte.Length);

            for (int i = 0; i < mWriteByte.Length; i++)
            {
                mMsgBody[i] = 0x00;
                mWriteByte[i] = 0x00;
            }
        }

        /// <summary>
        /// XORs the whole buffer. At call time mWriteByte is zero outside the frame and at the
        /// checksum slot, so the result equals the XOR of header and body. For a sign-on with step
        /// 1: 0x1B ^ 0x01 ^ 0x00 ^ 0x01 ^ 0x0E ^ 0x01 = 0x14.
        /// </summary>
        public byte ChkSum(byte[] wbuf)
        {
            byte byte_xor = 0;
            for (int i = 0; i < wbuf.Length; i++)
                byte_xor ^= wbuf[i];
            return byte_xor;
        }

        #endregion

        #region IResponse

        /// <summary>
        /// In every Response_ method, status byte 6 equal to 0x00 means success. Here bytes 8–13
        /// are appended as decimal numbers and compared with a fixed digit string; only an exact
        /// match sets mConnected.
        /// </summary>
        public void Response_SignOn()
        {
            if (mReadISP[6] == 0x00)
            {
                mFlagSignOn = true;
                StringBuilder signOn = new StringBuilder();
                for (int i = 8; i < 14; i++)
                    signOn.Append(mReadISP[i]);
                if (signOn.ToString() == "658682738380")
                    mConnected = true;
                mStep++;
            }
            else
                mFlagSignOn = false;
        }

        public void Response_GetParam()
        {
            if (mReadISP[6] == 0x00)
            {
                mStep++;
                mFlagGetParam = true;
            }
            else
                mFlagGetParam = false;
        }

        public void Response_SetParam()
        {
            if (mReadISP[6] == 0x00)
            {
                mFlagSetParam = true;
                mStep++;
            }
            else
                mFlagSetParam = false;
        }

        public void Response_EnteringProg()
        {
            if (mReadISP[6] == 0x00)
            {
                mFlagEnteringProg = true;
                mStep++;
            }
            else
                mFlagEnteringProg = false;
        }

        /// <summary>
        /// Unlike the other handlers, this one does not advance mStep.
        /// </summary>
        public void Response_LeavingProg()
        {
            if (mReadISP[6] == 0x00)
                mFlagLeavingProg = true;
            else
                mFlagLeavingProg = false;
        }

        /// <summary>
        /// Stores byte 7 of each successful reply at mReadSignCnt. After the third byte it sets the
        /// success flags, resets the counter and runs DeviceCheck. Any failure resets the counter,
        /// so all three bytes must arrive in one successful run.
        /// </summary>
        public void Response_ReadSignature()
        {
            if (mReadISP[6] == 0x00)
            {
                mSignByte[mReadSignCnt] = mReadISP[7];
                mReadSignCnt++;
                if (mReadSignCnt > 2)
                {
                    mFlagReadSignature = true;
                    mRobotConnected = true;
                    mReadSignCnt = 0;
                    DeviceCheck(mSignByte);
                }
                lock (mStepLock)
                {
                    mStep++;
                }
            }
            else
            {
                mReadSignCnt = 0;
                mFlagReadSignature = false;
            }
        }

        public void Response_EraseChip()
        {
            if (mReadISP[6] == 0x00)
            {
                mFlagEraseChip = true;
                mStep++;
            }
            else
                mFlagEraseChip = false;
        }

        public void Response_LoadAddress()
        {
            if (mReadISP[6] == 0x00)
            {
                mFlagLoadAddress = true;
                mStep++;
            }
            else
                mFlagLoadAddress = false;
        }

        public void Response_FlashProg()
        {
            if (mReadISP[6] == 0x00)
            {
                mFlagFlashProg = true;
                mStep++;
            }
            else
                mFlagFlashProg = false;
        }

        public void ResponseEepromProg()
        {
            if (mReadISP[6] == 0x00)
            {
                mFlagEepromProg = true;
                mStep++;
            }
            else
                mFlagEepromProg = false;
        }

        /// <summary>
        /// Sets mFlagReadFuse only after two successful fuse-read replies.
        /// </summary>
        public void Response_ReadFuse()
        {
            if (mReadISP[6] == 0x00)
            {
                mStep++;
                mReadFuseCnt++;
                if (mReadFuseCnt > 1)
                {
                    mReadFuseCnt = 0;
                    mFlagReadFuse = true;
                }
            }
            else
            {
                mReadFuseCnt = 0;
                mFlagReadFuse = false;
            }
        }

        public void Response_ReadLock()
        {
            if (mReadISP[6] == 0x00)
            {
                mStep++;
                mFlagReadLock = true;
            }
            else
                mFlagReadLock = false;
        }

        /// <summary>
        /// mEndFuseProg becomes true on the second successful fuse write, and the counter then
        /// restarts at 0.
        /// </summary>
        public void Response_FuseProg()
        {
            if (mReadISP[6] == 0x00)
            {
                mFuseProgCnt++;
                mFlagProgFuse = true;
                mStep++;
                if (mFuseProgCnt == 2)
                    mEndFuseProg = true;
                if (mFuseProgCnt > 1)
                    mFuseProgCnt = 0;
            }
            else
                mFlagProgFuse = false;
        }

        /// <summary>
        /// A successful reply here is the only thing that sets mFlagDownloadComplete to true.
        /// </summary>
        public void Response_LockProg()
        {
            if (mReadISP[6] == 0x00)
            {
                mStep++;
                mFlagProgLock = true;
                mFlagDownloadComplete = true;
            }
            else
                mFlagProgLock = false;
        }

        /// <summary>
        /// Copies the 256 payload bytes from index 7 into mReadHex at mReadFlashPageCnt.
        /// DeviceCheck must already have allocated mReadHex, and 32 replies fill its 8192 bytes
        /// exactly.
        /// </summary>
        public void Response_ReadFlash()
        {
            if (mReadISP[6] == 0x00)
            {
                mStep++;
                mFlagFlashRead = true;
                for (int i = 0; i < 256; i++)
                    mReadHex[mReadFlashPageCnt + i] = mReadISP[i + 7];
                mReadFlashPageCnt += 256;
            }
            else
                mFlagFlashRead = false;
        }

        /// <summary>
        /// Parses the expected signature from mDeviceInfo and compares it with mSignByte, the same
        /// array that is passed in. On a match it sets the device name, fuse count, page size and
        /// chip size and allocates mReadHex. On a mismatch nothing changes, so mDeviceName stays
        /// empty.
        /// </summary>
        public void DeviceCheck(byte[] signByte)
        {
            byte[] deviceSign = new byte[3];
            for (int i = 0; i < mDeviceInfo.SignatureByte.Length; i++)
                deviceSign[i] = byte.Parse(mDeviceInfo.SignatureByte[i].ToString(), NumberStyles.AllowHexSpecifier);
            if (mSignByte[0] == deviceSign[0] && mSignByte[1] == deviceSign[1] && mSignByte[2] == deviceSign[2])
            {
                mDeviceName = mDeviceInfo.DeviceType.ToString();
                mFuseCount = byte.Parse(mDeviceInfo.FuseCount.ToString(), NumberStyles.AllowHexSpecifier);
                mPageSize = byte.Parse(mDeviceInfo.SendByte.ToString(), NumberStyles.Integer);
                mChipSize = byte.Parse(mDeviceInfo.Size.ToString(), NumberStyles.Integer);
                mReadHex = new byte[mChipSize*1024];
            }
        }

        #endregion
    }
}
