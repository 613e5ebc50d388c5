/*
 * Drives a Bluetooth module over a serial port through fixed lists of AT commands, one list per
 * task. InitSquence picks the list from ATDefine, builds the first ATCommand and starts a
 * background thread whose method keeps calling SendCommand on mCurrentCommand; SendCommand writes
 * the bytes and then sleeps so the reply can arrive. The DataReceived handler, on its own thread,
 * gathers the reply text in mStrRead and, when it holds OK, marks the command answered and calls
 * GetNextCommand, which moves mIndex forward through NextCommand. Prompt, Close and ReConnect
 * steps are carried out inside SendCommand and advance at once. When a list runs out with the port
 * open, NextCommand closes the port and aborts the worker thread, whose catch block re-enables the
 * form's controls.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;
using System.Threading;


namespace BTPairingTool
{
    class ATCommunications
    {
        /// <summary>
        /// Text received since the last write; SendCommand clears it before each command, so the
        /// handler matches OK or ERROR only against the current command's echo and reply.
        /// </summary>
        private string mStrRead = String.Empty;

        /// <summary>
        /// Addresses taken from the first and second ATBV replies; NextCommand gives Mac1 to the
        /// first ATDS and Mac2 to the next one, emptying each once it is used.
        /// </summary>
        private string mModuleMac1 = String.Empty;
        private string mModuleMac2 = String.Empty;

        /// <summary>
        /// Index of the form's baud-rate choice; SetBaudrateCommand maps 0, 1 and 2 to ATL1, ATL4
        /// and ATL5, and the default -1 or any other value to STEP1. The port name is used when
        /// scanning rates, and the name and pin become the arguments of ATNS and ATPS.
        /// </summary>
        public int mBaudrateIndex = -1;
        public string mPortName = String.Empty;
        public string mModuleName = String.Empty;
        public string mModulePin = String.Empty;

        /// <summary>
        /// GetNextCommand swaps in ReConnect only when mTryCount exceeds this value, that is on the
        /// third failed reply to one command.
        /// </summary>
        private const Int32 mMaxTry = 2;

        /// <summary>
        /// mFailFlag stays true until NextCommand finishes a list, so a worker's catch shows its
        /// failure message only when the thread stopped for another reason. mStepFlag keeps the
        /// worker loops running until NextCommand returns false.
        /// </summary>
        private Boolean mFailFlag = true;
        private Boolean mStepFlag = true;

        /// <summary>
        /// mIndex is the position of mCurrentCommand in mSquenceCommands, except while a retry
        /// ReConnect has replaced it. mSleepTime is the wait in milliseconds after each write,
        /// giving the reply time to arrive before the worker sends again.
        /// </summary>
        private Int32 mIndex;
        private Int32 mSleepTime = 300;

        /// <summary>
        /// The current task, its list and the command being sent are read both by the worker thread
        /// and by the DataReceived handler, which runs on a separate thread.
        /// </summary>
        private Squence mCurrentSquence;
        private ATCommand.CommandKind[] mSquenceCommands;
        private ATCommand mCurrentCommand;

        private SerialPort mPort;
        /// <summary>
        /// Failed replies to the current command; reset by InitSquence and again each time a retry
        /// ReConnect is substituted.
        /// </summary>
        Int32 mTryCount;

        MainForm mParent;

        // BackGround 작업 Thread 
        Thread mSquenceProcess;

        /// <summary>
        /// Set by the handler when an AT probe is answered during a baud-rate scan;
        /// GetCurrentBaudrate and ModulePairing clear it, try the rates in order and stop at the
        /// first rate that sets it.
        /// </summary>
        Boolean mBaudrateCheckFlag;

        /// <summary>
        /// 작업 순서목록
        /// </summary>
        public enum Squence
        {
            /// <summary>
            /// Each value selects one list in ATDefine in InitSquence and one worker method in
            /// StartProcess.
            /// </summary>
            BluetoothInfo,
            Baudrate,
            Name,
            Device,
            Module
        }

        /// <summary>
        /// Action Event Call 생성자
        /// </summary>
        /// <param name="parent">현재 메인폼</param>
        public ATCommunications(MainForm parent)
        {
            mParent = parent;

            // The port is set to 8 data bits, no parity and one stop bit with DTR and RTS raised;
            // its name and baud rate are set later, when a task opens it.
            mPort = new SerialPort();
            mPort.DataBits  = 8;
            mPort.Parity    = Parity.None;
            mPort.StopBits  = StopBits.One;                       
            mPort.DtrEnable = true;
            mPort.RtsEnable = true;

            // Replies are handled only through this event; the worker threads never read from the
            // port themselves.
            mPort.DataReceived += new SerialDataReceivedEventHandler(mPort_DataReceived);
        }

        /// <summary>
        /// Baudrate Change Command 선택
        /// </summary>
        /// <param name="index">기준 Baudrate Combo Box Index</param>
        /// <returns>선택된 명령어</returns>
        public ATCommand.CommandKind SetBaudrateCommand(int index)
        {
 
            // Example: index 1 yields ATL4. STEP1 for an out-of-range index is not written to the
            // port; SendCommand shows its prompt and advances instead.
            switch (index)
            {
                case 0:
                    return ATCommand.CommandKind.ATL1;
                case 1:
                    return ATCommand.CommandKind.ATL4;
                case 2:
                    return ATCommand.CommandKind.ATL5;
                default:
                    return ATCommand.CommandKind.STEP1;
            }

        }

        /// <summary>
        /// 순서 초기화
        /// </summary>
        /// <param name="sq">초기화할 단계</param>
        public void InitSquence(Squence sq)
        {
            // Every task starts from the first entry with both flags raised; within this class the
            // progress indicator shown here is hidden again only on the not-found path of
            // GetCurrentBaudrate.
            mStepFlag = true;
            mFailFlag = true;
            mIndex = 0;
            mParent.VisibleProgressIndicator(true);

            switch (sq)
            {
                case Squence.BluetoothInfo:
                    mSquenceCommands = ATDefine.mBaudrateInfoSquence;
                    break;
                case Squence.Baudrate:
                    mSquenceCommands = ATDefine.mBaudrateChangeSquence;
                    break;
                case Squence.Name:
                    mSquenceCommands = ATDefine.mModuleNameChangeSquence;
                    break;
                case Squence.Device:
                    mSquenceCommands = ATDefine.mDevicePairingSquence;
                    break;
                case Squence.Module:
                    mSquenceCommands = ATDefine.mModulePairingSquence;
                    break;                
            }

            mCurrentSquence = sq;
            mTryCount = 0;

            // Only the name task needs an argument on its first entry: ATNS is built as ATN=
            // followed by mModuleName. Later ATNS and ATPS entries get their argument from the
            // look-ahead in GetNextCommand.
            if (sq == Squence.Name)
            {
                mCurrentCommand = new ATCommand(mSquenceCommands[0], mModuleName);
            }
            else
            {
                mCurrentCommand = new ATCommand(mSquenceCommands[0], String.Empty);
            }
                
            StartProcess(sq);

        }

        /// <summary>
        /// 요청 작업 별 BackGround Thread를 생성 후, 실행
        /// </summary>
        /// <param name="sq">요청 작업</param>
        public void StartProcess(Squence sq)
        {
            // Each task runs on a new background thread, so it does not keep the process alive
            // after the form closes; the previous thread reference is overwritten.
            switch (sq)
            {
                case Squence.BluetoothInfo:
                    mSquenceProcess =new Thread(new ThreadStart(GetBluetoothInfo));
                    break;
                case Squence.Baudrate:
                    mSquenceProcess = new Thread(new ThreadStart(SetBaudrate));
                    break;
                case Squence.Name:
                    mSquenceProcess = new Thread(new ThreadStart(SetModuleName));
                    break;
                case Squence.Device:
                    mSquenceProcess = new Thread(new ThreadStart(DevicePairing));
                    break;
                case Squence.Module:
                    mSquenceProcess = new Thread(new ThreadStart(ModulePairing));
                    break;
            }
            
            mSquenceProcess.IsBackground = true;
            mSquenceProcess.Start();           
        }

        /// <summary>
        /// PC Serial Port Baudrate Checking
        /// </summary>
        public void GetCurrentBaudrate()
        {
            try
            {
               
                // Probes each rate in ATDefine.mBaudrates in order: open at that rate, send the
                // current command (AT for the info task), wait the send delay, then close. The
                // handler sets the flag if OK or ERROR arrived during that wait.
                mBaudrateCheckFlag = false;
                
                if(mPort.IsOpen)
                {
                    PortClose();
                }
                for (int i = 0; i < ATDefine.mBaudrates.Length; i++)
                {             
                    mPort.PortName = mPortName;
                    PortOpen(ATDefine.mBaudrates[i]);
                  
                    SendCommand(mCurrentCommand);

                    PortClose();

                   // The port is closed after each probe, but BaudRate still holds the rate that
                   // answered, so the parameterless PortOpen reopens at it. Example: no reply at
                   // 9600 and OK at 19200 leaves the port open at 19200.
                   if(mBaudrateCheckFlag)
                   {
                       PortOpen();
                       return;
                   }
                 }
                
            }
            catch (Exception ex)
            {                
                Console.WriteLine(ex.StackTrace);
            }

            // Reached when no rate answered or an exception stopped the scan; only the info task
            // reports the module as not found here.
            if (mCurrentSquence == Squence.BluetoothInfo)
            {
                mParent.VisibleProgressIndicator(false);
                MainForm.ShowMessageBox("모듈을 찾을수 없습니다.");  
            }
        }
           
        /// <summary>
        /// Bluetooth 모듈의 정보(Baudrate, 페어링 정보(모듈/Device))를 확인한다.
        /// </summary>
        public void GetBluetoothInfo()
        {           

            try
            {
                // Steps the two-entry info list by hand rather than looping, because the handler's
                // AT and ATDV branches for this task only update labels and never advance.
                mParent.UpdateControls(false);

                mStrRead = String.Empty;

                GetCurrentBaudrate();
                
                // Moves to ATDV; its reply sets the pairing-mode label inside the handler.
                NextCommand(String.Empty);

                SendCommand(mCurrentCommand);               
                              
                // With the port open, running past the list end closes it and aborts this very
                // thread, which lands in the catch below that re-enables the controls.
                NextCommand(String.Empty);
            }
            catch (Exception ex)
            {
                mParent.UpdateControls(true);

                Console.WriteLine(ex.StackTrace);
            }
        }


        /// <summary>
        /// Bluetooth 모듈의 baudrate를 변경한다.
        /// </summary>
        public void SetBaudrate()
        {
            
            try
            {
                // Opens at the rate the port already holds, such as the one the info scan left
                // set; the loop resends until the handler has walked the whole list.
                mParent.UpdateControls(false);

                PortOpen();

                // Each pass writes the current command and sleeps; the handler may replace
                // mCurrentCommand between passes, and an unanswered command is written again on
                // the next pass.
                while (mStepFlag == true)
                {
                    SendCommand(mCurrentCommand);
                }
  
            }
            catch (Exception ex)
            {
                mParent.UpdateControls(true);
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Bluetooth 모듈의 이름(SPP)을 변경한다.
        /// </summary>
        public void SetModuleName()
        {
            
            try
            {
                // Sends ATN= with the name, then ATP= with the pin; the handler's default branch
                // advances on OK and otherwise counts a failed try.
                mParent.UpdateControls(false);

                PortOpen();

                while (mStepFlag)
                {
                    SendCommand(mCurrentCommand);
                }
               
            }
            catch (Exception ex)
            {
                mParent.UpdateControls(true);
                Console.WriteLine(ex.StackTrace);
            }
        }


        /// <summary>
        /// Bluetooth 설정 후 com Port가 닫혔다가 다시 열리며 생성되는 새로운 Port로 통신On 설정
        /// </summary>
        public void DevicePairing()
        {          
            try
            {
                // Runs AT, ATZ0, ReConnect, AT, the name and pin commands, ATR1 and the baud-rate
                // command. After ATZ0, NextCommand switches the port to 19200 before the ReConnect
                // step reopens it.
                mParent.UpdateControls(false);

                PortOpen();

                while (mStepFlag)
                {
                    SendCommand(mCurrentCommand);
                }
                
            }
            catch (Exception ex)
            {
                mParent.UpdateControls(true);
                // NextCommand clears mFailFlag just before it aborts this thread at the end of the
                // list, so a normal finish lands here without the failure message.
                if(mFailFlag){
                    MainForm.ShowMessageBox("디바이스 페어링에 실패했습니다.");  
                }     
                Console.WriteLine(ex.StackTrace);
            }

        }


        /// <summary>
        /// Bluetooth Slave 연결
        /// </summary>
        public void ModulePairing()
        {

            try
            {
                // Both addresses are emptied so the first ATBV reply fills Mac1 and the second
                // fills Mac2.
                mModuleMac1 = String.Empty;
                mModuleMac2 = String.Empty;
                
                mParent.UpdateControls(false);

                PortOpen();

                while (mStepFlag)
                {
                    // The BluetoothInfo entry marks a rescan after the user swapped modules: the
                    // following AT becomes current, and the rates are tried until the new module
                    // answers.
                    if (mCurrentCommand.GetCommand() == ATCommand.CommandKind.BluetoothInfo)
                    {
                        NextCommand(String.Empty);

                        mBaudrateCheckFlag = false;

                        if (mPort.IsOpen)
                        {
                            PortClose();
                        }

                        // There is no limit on passes over the rate table; each rate gets up to
                        // three AT attempts, and only OK to the AT after the marker sets the flag.
                        while (!mBaudrateCheckFlag)
                        {
                            for (int i = 0; i < ATDefine.mBaudrates.Length; i++)
                            {
                                mPort.PortName = mPortName;
                                PortOpen(ATDefine.mBaudrates[i]);

                                for (int j = 0; j < 3; j++)
                                {
                                    SendCommand(mCurrentCommand);

                                    if (mBaudrateCheckFlag) break;
                                }

                                // On success the port stays open at the found rate and the rate
                                // loop exits; otherwise the port is closed before the next rate.
                                if (mPort.IsOpen)
                                {
                                    if (mBaudrateCheckFlag) break;
                                    else PortClose();
                                }
                                
                            }
                        }                      
                    }
                    System.Console.WriteLine(mCurrentCommand.GetCommand().ToString());      
                    // For ordinary entries this is the only send per pass; after a rescan the
                    // handler has already advanced past the AT, so the entry after it is sent
                    // here.
                    SendCommand(mCurrentCommand);
                }
            }
            catch (Exception ex)
            {
                mParent.UpdateControls(true);
                // The failure message also carries the port's current baud rate; it is skipped
                // when the list finished normally.
                if(mFailFlag){
                    MainForm.ShowMessageBox("모듈 페어링에 실패했습니다." + mPort.BaudRate.ToString());  
                }
                Console.WriteLine(ex.Message);
                Console.WriteLine(ex.StackTrace);
            }
        }


        /// <summary>
        /// 결과 값에서 MAC 주소를 추출
        /// </summary>
        /// <returns>MAC 주소</returns>
        private string GetMacAdderss()
        {
            // Strips the echoed ATB? line, the trailing OK block and the hyphens from the whole
            // reply. Example: "ATB?\r\r\n1234-56-789ABC\r\nOK\r\n" becomes "123456789ABC".
            String tmp = String.Empty;

            tmp = mStrRead.Replace("ATB?\r\r\n", "").Replace("\r\nOK\r\n", "").Replace("-", "");

            return tmp;
        }

        /// <summary>
        /// Response값 처리
        /// </summary>
        /// <param name="sender">SerialPort객체</param>
        /// <param name="e">SerialDataReceived Event Handler</param>
        private void mPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // Acts only when more than three bytes are waiting, then appends everything
                // available; a reply may come in several events, so each later event checks the
                // whole accumulated text again.
                if (mPort.IsOpen && mPort.BytesToRead > 3)
                {
                    mStrRead += mPort.ReadExisting();
                                           

                    switch (mCurrentCommand.GetCommand())
                    {
                        
                        case ATCommand.CommandKind.AT:

                            // In the info task an AT answered with either OK or ERROR shows the
                            // module speaks at this rate; labels are updated with BeginInvoke
                            // because this handler is not on the UI thread.
                            if (mCurrentSquence == Squence.BluetoothInfo)
                            {
                                if (mStrRead.Contains(ATDefine.OK) || mStrRead.Contains(ATDefine.ERROR))
                                {
                                    mBaudrateCheckFlag = true;
                                    // The rate is copied to a local so the queued delegate shows
                                    // this value rather than whatever the port holds when the
                                    // delegate runs.
                                    int baud = mPort.BaudRate;
                                    mParent.mCurrentBaudLabel.BeginInvoke((MethodInvoker)delegate { mParent.mCurrentBaudLabel.Text = baud.ToString(); });
                                }
                            }
                            else if (mCurrentSquence == Squence.Module)
                            {
                                // In the module task only OK counts; when the previous entry is
                                // the BluetoothInfo marker this AT is the rescan probe, so setting
                                // the flag also ends the scan loop in ModulePairing.
                                if (mStrRead.Contains(ATDefine.OK))
                                {
                                    if (mSquenceCommands[mIndex - 1] == ATCommand.CommandKind.BluetoothInfo)
                                    {
                                        mBaudrateCheckFlag = true;
                                        mCurrentCommand.mResponse = true;
                                        GetNextCommand();
                                    }
                                    else
                                    {
                                        mCurrentCommand.mResponse = true;
                                        GetNextCommand();
                                    }

                                }                              
                            }
                            else
                            {
                                // In other tasks an AT without OK is left alone, so the worker
                                // writes it again on its next pass without counting a failed try.
                                if (mStrRead.Contains(ATDefine.OK))
                                {
                                    mCurrentCommand.mResponse = true;
                                    GetNextCommand();
                                }
                             }
                            break;
                        case ATCommand.CommandKind.ATDV:

                            // In the info task ATDV only sets the pairing-mode label from the
                            // reply; the worker thread moves past it on its own.
                            if (mCurrentSquence == Squence.BluetoothInfo)
                            {
                                // A reply holding the default address selects the first mode
                                // label; the branches below select the third or the second.
                                if (mStrRead.Contains(ATDefine.DEFAULT_ADDRESS))
                                {
                                    mParent.mCurrentPairingModeLabel.BeginInvoke((MethodInvoker)delegate { mParent.mCurrentPairingModeLabel.Text = ATDefine.mStrCurrentModes[0]; });
                                }
                                else if (mStrRead.Length < 5 && mStrRead.Contains(ATDefine.ERROR))
                                {
                                    mParent.mCurrentPairingModeLabel.BeginInvoke((MethodInvoker)delegate { mParent.mCurrentPairingModeLabel.Text = ATDefine.mStrCurrentModes[2]; });
                                }
                                else
                                {
                                    mParent.mCurrentPairingModeLabel.BeginInvoke((MethodInvoker)delegate { mParent.mCurrentPairingModeLabel.Text = ATDefine.mStrCurrentModes[1]; });
                                }


                            }
                            else
                            {
                                // Outside the info task ATDV advances on OK and otherwise waits to
                                // be written again.
                                if (mStrRead.Contains(ATDefine.OK))
                                {
                                    mCurrentCommand.mResponse = true;
                                    GetNextCommand();
                                }
                               
                            }
                            break;
                        case ATCommand.CommandKind.ATBV:

                            // ATBV completes only on OK; its address goes to Mac1 while that is
                            // empty and to Mac2 after that.
                            if (mStrRead.Contains(ATDefine.OK))
                            {
                                mCurrentCommand.mResponse = true;

                                if (mModuleMac1 == String.Empty)
                                {
                                    mModuleMac1 = GetMacAdderss();
                                    Console.WriteLine("Mac1 : " + mModuleMac1);
                                }
                                else
                                {
                                    mModuleMac2 = GetMacAdderss();
                                    Console.WriteLine("Mac2 : " + mModuleMac2);
                                }
                                

                               GetNextCommand();
                            }
                            break;
                        case ATCommand.CommandKind.ATDS:
                        default:
                            
                            // ATDS and all other kinds advance on OK, and any other text,
                            // including an echo that arrives before the OK, counts as a failed try
                            // through GetNextCommand.
                            if (mStrRead.Contains(ATDefine.OK))
                            {
                                mCurrentCommand.mResponse = true;
                                GetNextCommand();
                            }
                            else
                            {
                                mCurrentCommand.mResponse = false;
                                GetNextCommand();
                            }


                            break;
                    }
                    
                       
                }
                              
            }
            catch (Exception ex)
            {
                // Exceptions in the handler are only written to the console; the worker then
                // writes the same command again on its next pass.
                Console.WriteLine(ex.StackTrace);
            }
            

        }

        /// <summary>
        /// 존재하는 Serial Port List 구하기
        /// </summary>
        /// <returns>Serial Poot List</returns>
        public string[] GetPortList()
        {
            return SerialPort.GetPortNames();
        }

        /// <summary>
        /// 입력 CMD값과 Response 값 비교하기
        /// </summary>
        /// <param name="bytes1">CMD</param>
        /// <param name="bytes2">Response</param>
        /// <returns>일치여부</returns>
        public Boolean IsCompareBytes(byte[] bytes1, byte[] bytes2)
        {
            // Arrays of different lengths never match; otherwise the first differing byte returns
            // false, so {0x0D, 0x0A} against {0x0D, 0x0B} fails at index 1.
            if (bytes1.Length != bytes2.Length)
                return false;

            for (int i = 0; i < bytes1.Length; i++)
            {
                if (bytes1[i] != bytes2[i])
                    return false;
            }

            return true;

        }

        /// <summary>
        /// Bluetooth Module Pairing 시 commnad 처리
        /// </summary>
        void GetNextCommand()
        {
            // Kinds from AT onward in the enum are real AT commands and advance only after a
            // confirmed reply; the earlier kinds (prompts, ReConnect, Close, BluetoothInfo)
            // advance whenever this is called.
            if (mCurrentCommand.GetCommand() >= ATCommand.CommandKind.AT)
            {
                if (mCurrentCommand.mResponse)
                {
                    // Looks one entry ahead so ATNS is built with the module name and ATPS with
                    // the pin; all other entries get an empty value and become fixed commands. The
                    // bounds check keeps the look-ahead inside the list.
                    if (mIndex < mSquenceCommands.Length - 1 && mSquenceCommands[mIndex + 1] == ATCommand.CommandKind.ATNS)
                    {
                        mStepFlag = NextCommand(mModuleName);
                    }
                    else if (mIndex < mSquenceCommands.Length - 1 && mSquenceCommands[mIndex + 1] == ATCommand.CommandKind.ATPS)
                    {
                        mStepFlag = NextCommand(mModulePin);
                    }
                    else
                    {
                        mStepFlag = NextCommand(String.Empty);
                    }
                }
                else
                {
                    // On the third failure (mTryCount 3 > mMaxTry 2) ReConnect replaces the
                    // command without moving mIndex. When SendCommand runs it, its GetNextCommand
                    // call advances to the entry after the failed one.
                    mTryCount++;

                    if (mTryCount > mMaxTry)
                    {
                        mTryCount = 0;
                        mCurrentCommand = new ATCommand(ATCommand.CommandKind.ReConnect, String.Empty);
                    }
                }
            }
            else
            {
                if (mIndex < mSquenceCommands.Length - 1 && mSquenceCommands[mIndex + 1] == ATCommand.CommandKind.ATNS)
                {
                    mStepFlag = NextCommand(mModuleName);
                }
                else if (mIndex < mSquenceCommands.Length - 1 && mSquenceCommands[mIndex + 1] == ATCommand.CommandKind.ATPS)
                {
                    mStepFlag = NextCommand(mModulePin);
                }
                else
                {
                    mStepFlag = NextCommand(String.Empty);
                }
            }
        }

        /// <summary>
        /// 다음 Command 셋팅하기
        /// </summary>
        /// <param name="strValue">설정에 필요한 문자열</param>
        /// <returns>false : 작업 완료, true : 해야할 작업 남음</returns>
        public Boolean NextCommand(String strValue)
        {
            // Fixed entries are built from the kind's name, so ATBV is sent as ATB?; ATNS, ATPS
            // and ATDS become ATN=, ATP= and ATD= followed by the value.
            mIndex++;

            if (mIndex < mSquenceCommands.Length)
            {               
                switch (mSquenceCommands[mIndex])
                {                    
                    case ATCommand.CommandKind.Close:
                        // Directly after ATZ0, the port rate is set to the table's second entry,
                        // 19200, before the Close or ReConnect step reopens the port.
                        if (mSquenceCommands[mIndex - 1] == ATCommand.CommandKind.ATZ0)
                        {
                            mPort.BaudRate = ATDefine.mBaudrates[1];
                        }
                        mCurrentCommand = new ATCommand(mSquenceCommands[mIndex], strValue);

                        break;
                    case ATCommand.CommandKind.ReConnect:
                        if (mSquenceCommands[mIndex - 1] == ATCommand.CommandKind.ATZ0)
                        {
                            mPort.BaudRate = ATDefine.mBaudrates[1];
                        }
                        mCurrentCommand = new ATCommand(mSquenceCommands[mIndex], strValue);

                        break;
                    case ATCommand.CommandKind.ATL:
                        // ATL is a placeholder: the command actually sent comes from the form's
                        // baud-rate index through SetBaudrateCommand.
                        mCurrentCommand = new ATCommand(SetBaudrateCommand(mBaudrateIndex), String.Empty);
                        break;
                    case ATCommand.CommandKind.ATDS:
                        // The first ATDS uses Mac1 and empties it, so the next one falls back to
                        // Mac2; in the module task this gives each module the other module's
                        // address.
                        if (mModuleMac1 != String.Empty)
                        {
                            mCurrentCommand = new ATCommand(mSquenceCommands[mIndex], mModuleMac1);
                            mModuleMac1 = String.Empty;
                        }
                        else
                        {
                            mCurrentCommand = new ATCommand(mSquenceCommands[mIndex], mModuleMac2);
                            mModuleMac2 = String.Empty;
                        }


                        break;
                    default:
                        mCurrentCommand = new ATCommand(mSquenceCommands[mIndex], strValue);

                        break;
                }

            }
            else
            {
                // End of list: the index and buffer are reset, and if the port is open it is
                // closed, mFailFlag is cleared and the worker is aborted, which surfaces in the
                // worker's catch.
                mIndex = 0;

                mStrRead = String.Empty;

                if (mPort.IsOpen)
                {
                    PortClose();
                    mFailFlag = false;
                    mSquenceProcess.Abort();
                    mSquenceProcess = null;
                }
                // The info task finishes silently; every other task reports completion.
                if (mCurrentSquence != Squence.BluetoothInfo)
                {
                    MainForm.ShowMessageBox("작업이 완료되었습니다.");
                }
                       
                return false;
            } 


            return true;
        }

        /// <summary>
        /// 선택된 Port Open (open단계에서 baudrate 변경됨으로 주의)
        /// </summary>
        private void PortOpen()
        {
            
            // Opens at whatever BaudRate the port already holds, as left by a scan or by
            // NextCommand, and empties both buffers so stale bytes cannot mix into the next reply.
            if (mPort.IsOpen == false)
            {
                mPort.Open();

                mPort.DiscardOutBuffer();
                mPort.DiscardInBuffer();
            }
            
        }


        /// <summary>
        /// 선택된 Port Open (Set Baudrate값 기준)
        /// </summary>
        private void PortOpen(int baudrate)
        {

            // The rate is applied only while the port is closed; if it is already open, the
            // requested rate is ignored.
            if (mPort.IsOpen == false)
            {
                mPort.BaudRate = baudrate;
                mPort.Open();

                mPort.DiscardOutBuffer();
                mPort.DiscardInBuffer();
            }

        }

        /// <summary>
        /// 선택된 Port Close
        /// </summary>
        private void PortClose()
        {           

            if (mPort.IsOpen == true)
            {
                mPort.DiscardOutBuffer();
                mPort.DiscardInBuffer();
                
                mPort.Close();
            }

        }

        /// <summary>
        /// 현재 Baudrate 값 반환
        /// </summary>
        /// <returns>현재 Baudrate</returns>
        public int GetBaudrate()
        {
            return mPort.BaudRate;
        }

        /// <summary>
        /// Set Command
        /// </summary>
        /// <param name="command">상태</param>
        private void SendCommand(ATCommand command)
        {

            // Prompt steps show a message and advance; Close and ReConnect act on the port and
            // advance; the BluetoothInfo marker sends nothing.
            switch (command.GetCommand())
            {
                case ATCommand.CommandKind.STEP1:
                    MainForm.ShowMessageBox("컴퓨터와 블루투스 모듈을 연결 후, Start 버튼을 누르세요.");
                    GetNextCommand();
                    break;
                case ATCommand.CommandKind.STEP2:
                    MainForm.ShowMessageBox("현재 연결된 모듈 제거 후, 다른 모듈을 연결해 주세요.");
                    GetNextCommand();
                    break;
                case ATCommand.CommandKind.STEP3:
                    MainForm.ShowMessageBox("현재 연결되어 있는 모듈 제거 후, 이전에 연결한 모듈을 연결해 주세요.");
                    GetNextCommand();
                    break;                 
                case ATCommand.CommandKind.Close:
                    PortClose();
                    GetNextCommand();
                    break;
                // ReConnect reopens at the port's current BaudRate, which NextCommand may have
                // just changed after ATZ0.
                case ATCommand.CommandKind.ReConnect:
                    PortClose();
                    PortOpen();
                    GetNextCommand();
                    break;

                default:
                    if (command.GetCommand() == ATCommand.CommandKind.BluetoothInfo)
                    {
                        break;
                    }
                    else
                    {
                        // The buffer is cleared before writing so the handler sees only this
                        // command's echo and reply; the bytes go out one Write call per byte.
                        mStrRead = String.Empty;

                        for (int i = 0; i < command.GetATCommand().Length; i++)
                        {
                            mPort.Write(command.GetATCommand(), i, 1);
                        }

                        // This sleep paces the worker loops at one write per 300 ms, and the
                        // handler may advance mCurrentCommand during it.
                        Thread.Sleep(mSleepTime);
                    }
                                      
                    break;
            }            
        }
    }
}
