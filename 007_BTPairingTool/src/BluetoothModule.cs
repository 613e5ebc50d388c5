/*
 * Drives an AT-command Bluetooth module through the shared SerialManager singleton and carries out
 * three workflows: four-step mutual pairing of two modules, a short Android setup, and writing a
 * new module name and password. Run launches the chosen workflow on a background thread. Each
 * workflow turns on the receiver thread, probes for the baud rate by sending AT until an OK comes
 * back, sends commands through WaitForACKMessage, closes the port and reports results to the view.
 * Pairing steps share state through the MAC fields and BaudRateValue, so they must run in order,
 * with the user prompted between some of them.
 */
using System;


using System.Threading;
using System.IO.Ports;

using System.Drawing;
using System.Windows.Forms;

using System.Reflection;

namespace BTPairingTool
{
    public class BluetoothModule : BluetoothModel, IBluetoothModel
    {
        /// <summary>
        /// Milliseconds passed to each send; SendCommandToBluetooth sleeps this twice per attempt
        /// and then waits up to 300 ms for an OK.
        /// </summary>
        private readonly int DELAY = 100;
        private string resultString = string.Empty;

        private IView view;
        private Thread threadRun;
        private SerialManager serialMgr;
        /// <summary>
        /// Result of the final master check in step four; it decides between the success banner and
        /// the failure banner.
        /// </summary>
        private bool isFinished;

        /// <summary>
        /// Starts at 19200 baud, 8 data bits, no parity, one stop bit and no handshake;
        /// FindBaudRate may switch the rate to 9600.
        /// </summary>
        public BluetoothModule()
        {
            this.serialMgr = SerialManager.Instance;
            this.BaudRateValue = 19200;
            this.ParityValue = Parity.None;
            this.StopBitsValue = StopBits.One;
            this.DataBitsValue = 8;
            this.HandShakeValue = Handshake.None;
        }

        public void SetView(IView paramView)
        {
            this.view = paramView;
        }

        /// <summary>
        /// Forwards progress text to the view; SetView must have been called first, because the
        /// view field is used without a check.
        /// </summary>
        public void Update(string result)
        {
            this.view.UpdateResultString(result);
        }

        public void Update(string result, Color paramColor)
        {
            this.view.UpdateResultString(result, paramColor);
        }

        public override void SetPortName(string paramPort)
        {
            this.PortName = paramPort;
        }

        public override void SetModuleName(string paramName)
        {
            this.moduleName = paramName;
        }

        public override void SetModulePW(string paramPW)
        {
            this.modulePW = paramPW;
        }

        #region Mutual Pairing (As-Is)
        ///////////////////////////////////////////////////////////////////
        // Step
        // 1. Find BR_Num 확인
        // 2. ATZ0 -> Module을 초기상태
        // 3. ATR0 -> 명령Mod
        // 4. ATO1 -> AutoConnection Disable
        // 5. ATB? -> MAC Address 확인
        // 6. ATL1 -> BR :: 9600
        // 
        // 7. ATR1 -> Slave Mode
        // 8. ATO0 -> Autoconnection Enable
        // 9. ATD -> Setting MAC Address
        // 10.ATL1 -> BR :: 9600
        ///////////////////////////////////////////////////////////////////
        public override void FindBaudRate()
        {
            string result = string.Empty;

            // Alternates between 9600 and 19200 baud until the module answers OK. For example,
            // starting at 19200 with no reply, the port is closed, the rate is set to 9600 and the
            // probe repeats, then goes back to 19200. On success the port is left open at the
            // found rate for the caller's commands.
            while (true)
            {
                // The result of OpenPort is not checked; if the port is not open afterwards, the
                // Write in SendCommandToBluetooth throws, and that method turns the exception into
                // "Exit".
                this.serialMgr.OpenPort(this.BaudRateValue, this.ParityValue, this.StopBitsValue, DataBitsValue, HandShakeValue, this.PortName);
                Thread.Sleep(100);

                result = serialMgr.SendCommandToBluetooth(this.COMMAND_AT, this.DELAY);
                Thread.Sleep(100);
                result = serialMgr.SendCommandToBluetooth(this.COMMAND_AT, this.DELAY);

                // Success to Find Baud Rate
                if (result.ToUpper().Contains("OK"))
                {
                    break;
                }
                // Exit All Threads
                else if (result.Contains("Exit"))
                {
                    // "Exit" comes back after repeated empty replies or a failed write; the user
                    // is told to check the connection, and the running workflow is stopped.
                    MessageBox.Show("연결을 확인해 주세요!!");
                    this.StopProcess();
                }
                // Still Finding Baud Rate
                else
                {
                    this.serialMgr.Close();
                    result = string.Empty;
                    if (this.BaudRateValue == 9600)
                    {
                        this.BaudRateValue = 19200;
                    }
                    else
                    {
                        this.BaudRateValue = 9600;
                    }
                }
            }
        }

        public override Boolean Perform_1ST_STEP()
        {
            this.Update("  ■ Initializing Master Module...");
            this.FindBaudRate();
            this.resultString = this.serialMgr.WaitForACKMessage(this.COMMAND_ATZ0, this.DELAY);

            // The probe runs again after the ATZ0 reset, so the port is open at a rate the module
            // answers before further commands; the reply reported below is the one from the reset.
            this.FindBaudRate();

            this.Update("     - " + this.resultString);

            this.Update("  ■ Configuring...");
            this.resultString = this.serialMgr.WaitForACKMessage(this.COMMAND_ATR0, this.DELAY);
            this.Update("     - " + this.resultString);

            this.Update("  ■ Disabling Auto Connection...");
            this.resultString = this.serialMgr.WaitForACKMessage(this.COMMAND_ATO1, this.DELAY);
            this.Update("     - " + this.resultString);

            this.Update("  ■ Getting MAC Address...");
            this.resultString = this.serialMgr.WaitForACKMessage(this.COMMAND_ATB, this.DELAY);
            // Takes the second line of the ATB? reply as the address: a reply of
            // "X\r\nAA-BB-CC-DD-EE-FF\r\nOK" yields "AA-BB-CC-DD-EE-FF" (uppercased by
            // WaitForACKMessage). With no newline, the step reports the raw reply, closes the port
            // and returns false, which ends the pairing.
            string[] macCodePart = this.resultString.Split('\n');
            if (macCodePart.Length < 2)
            {
                this.Update("     - " + this.resultString);
                this.serialMgr.Close();
                return false;
            }
            this.MASTER_MAC = macCodePart[1].Trim('\r');
            this.Update("   - Master's MAC Address : " + this.MASTER_MAC + "\n");

            this.Update("  ■ Changing Baudrate...");
            this.resultString = this.serialMgr.WaitForACKMessage(this.COMMAND_ATL1, this.DELAY);
            this.Update("     - " + this.resultString);

            // The port is closed at the end of every step because the next step's FindBaudRate
            // opens it again.
            this.serialMgr.Close();
            return true;
        }

        /// <summary>
        /// Repeats the step-one setup on the second module, stores its address in SLAVE_MAC and
        /// writes part of MASTER_MAC to it with ATD, so Perform_1ST_STEP must have succeeded first.
        /// </summary>
        public override Boolean Perform_2ND_STEP()
        {
            this.Update("  ■ Initializing Master Module...");
            this.FindBaudRate();
            this.resultString = this.serialMgr.WaitForACKMessage(this.COMMAND_ATZ0, this.DELAY);

            this.FindBaudRate();

            this.Update("     - " + this.resultString);

            this.Update("  ■ Configuring...");
            this.resultString = this.serialMgr.WaitForACKMessage(this.COMMAND_ATR0, this.DELAY);
            this.Update("     - " + this.resultString);

            this.Update("  ■ Disabling Auto Connection...");
            this.resultString = this.serialMgr.WaitForACKMessage(this.COMMAND_ATO1, this.DELAY);
            this.Update("     - " + this.resultString);

            // ATB?
            this.resultString = string.Empty;
            this.Update("  ■ Getting MAC Address...");
            this.resultString = this.serialMgr.WaitForACKMessage(this.COMMAND_ATB, this.DELAY);
            string[] macCodePart = this.resultString.Split('\n');
            if (macCodePart.Length < 2)
            {
                this.Update("     - " + this.resultString);
                this.serialMgr.Close();
                return false;
            }
            this.SLAVE_MAC = macCodePart[1].Trim('\r');
            this.Update("   - Slave's MAC Address : " + this.SLAVE_MAC + "\n");

            // ATD
            this.Update("  ■ Setting MAC Address...");
            // Only the first three dash groups are sent: a MASTER_MAC of "AA-BB-CC-DD-EE-FF" gives
            // "ATD=AABBCC\r". The address must have at least three groups for the indexing to
            // succeed.
            string[] parts = this.MASTER_MAC.Split('-');
            this.resultString = this.serialMgr.WaitForACKMessage(this.COMMAND_ATD + parts[0] + parts[1] + parts[2] + "\r", this.DELAY);
            this.Update("   - " + this.resultString + "\n");

            // ATL1
            this.resultString = string.Empty;
            this.Update("  ■ Changing Baudrate...");
            this.resultString = this.serialMgr.WaitForACKMessage(this.COMMAND_ATL1, this.DELAY);
            this.Update("     - " + this.resultString);

            this.serialMgr.Close();
            return true;
        }

        public override Boolean Perform_3RD_STEP()
        {
            // Probing starts at 9600, the rate that step two set with ATL1, so the first attempt
            // matches it; the probe still falls back to 19200 if no OK comes back. This step
            // returns true whatever the replies are.
            this.BaudRateValue = 9600;
            this.FindBaudRate();

            this.Update("  ■ Enabling Slave's Auto Connection...");
            this.resultString = this.serialMgr.WaitForACKMessage(this.COMMAND_ATO0, this.DELAY);
            this.Update("     - " + this.resultString);

            this.resultString = string.Empty;
            this.Update("  ■ Changing Slave Mode...");
            this.resultString = this.serialMgr.WaitForACKMessage(this.COMMAND_ATR1, this.DELAY);
            this.Update("     - " + this.resultString);

            this.resultString = string.Empty;
            this.serialMgr.Close();
            return true;
        }

        public override Boolean Perform_4TH_STEP()
        {
            // Probes from whatever BaudRateValue step three left, then programs the first three
            // groups of SLAVE_MAC into the module, in the same way step two used MASTER_MAC.
            this.FindBaudRate();

            // ATD
            string[] parts = this.SLAVE_MAC.Split('-');
            this.Update("  ■ Setting Slave's MAC Address...");
            this.resultString = this.serialMgr.WaitForACKMessage(this.COMMAND_ATD + parts[0] + parts[1] + parts[2] + "\r", this.DELAY);
            this.Update("     - " + this.resultString);

            // Make Sure
            this.Update("  ■ Enabling Master's Auto Connection...");
            // CheckMasterACK sends ATO0 once without retrying, and only an OK in the received text
            // counts as success; the line below is written in either case.
            this.isFinished = this.serialMgr.CheckMasterACK(this.COMMAND_ATO0, this.DELAY);
            this.Update("     - Auto Connection Enabled\n");
            if (this.isFinished == true)
            {
                this.Update(" ━━━━━━━━━━━━━━━━━━━━━━━━ ", Color.Goldenrod);
                this.Update("               " + this.view.GetResourceString("textPairingComplete"), Color.Goldenrod);
                this.Update(" ━━━━━━━━━━━━━━━━━━━━━━━━ ", Color.Goldenrod);
            }
            else
            {
                this.Update(" ━━━━━━━━━━━━━━━━━━━━━━━━ ", Color.IndianRed);
                this.Update("               " + this.view.GetResourceString("textPairingFail"), Color.IndianRed);
                this.Update(" ━━━━━━━━━━━━━━━━━━━━━━━━ ", Color.IndianRed);
                this.serialMgr.Close();
                return false;
            }
            this.serialMgr.Close();

            return true;
        }

        /// <summary>
        /// Runs on the worker thread started by Run. Controls are disabled and the receiver thread
        /// is started for the whole sequence, and every return path re-enables the controls and
        /// stops the receiver.
        /// </summary>
        public override void Perform_Process()
        {
            this.view.SetEnableContolrs(false);
            this.serialMgr.SetDataReceiver(true);

            string msg = string.Empty;
            msg = this.view.GetResourceString("textStep1ST");
            // MessageBox.Show blocks this worker thread until the user dismisses it, so each step
            // waits for the user's confirmation.
            MessageBox.Show(msg, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);

            this.view.ShowProgress();
            this.Update("1. 1ST Step Started!");
            // A false result from step one or step two ends the sequence after the UI is restored;
            // the results of steps three and four are not checked.
            if (!Perform_1ST_STEP())
            {
                this.view.StopProgress();
                this.serialMgr.SetDataReceiver(false);
                this.view.SetEnableContolrs(true);
                return;
            }
            this.Update("");
            this.view.StopProgress();

            msg = this.view.GetResourceString("textStep2ND");
            MessageBox.Show(msg, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);

            this.view.ShowProgress();
            this.Update("2. 2ND Step Started");
            if (!Perform_2ND_STEP())
            {
                this.view.StopProgress();
                this.serialMgr.SetDataReceiver(false);
                this.view.SetEnableContolrs(true);
                return;
            }

            // Step three follows step two directly, with no prompt, under the progress indicator
            // that was started for step two.
            this.Update("3. 3RD Step Started!");
            Perform_3RD_STEP();
            this.Update("");
            this.view.StopProgress();

            msg = this.view.GetResourceString("textStep3RD");
            MessageBox.Show(msg, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);

            this.view.ShowProgress();
            this.Update("4. 4TH Step Started!");
            Perform_4TH_STEP();
            this.Update("");
            this.view.StopProgress();

            this.serialMgr.SetDataReceiver(false);
            this.view.SetEnableContolrs(true);
        }
        #endregion

        /// <summary>
        /// Resets one module and sends it ATR1 and ATL1, then closes the port and restores the UI.
        /// The reply strings are not inspected, so the completion banner is written once the
        /// commands return.
        /// </summary>
        public override void AndroidPairing()
        {
            this.view.ShowProgress();
            this.view.SetEnableContolrs(false);
            this.serialMgr.SetDataReceiver(true);
            this.Update("* Android Configuration Started ");
            
            this.Update("  ■ Initializing Master Module...");
            this.FindBaudRate();
            this.serialMgr.WaitForACKMessage(this.COMMAND_ATZ0, this.DELAY);

            this.FindBaudRate();
            this.serialMgr.WaitForACKMessage(this.COMMAND_ATR1, this.DELAY);
            this.serialMgr.WaitForACKMessage(this.COMMAND_ATL1, this.DELAY);

            this.serialMgr.Close();
            this.view.SetEnableContolrs(true);
            this.serialMgr.SetDataReceiver(false);
            this.view.StopProgress();

            this.Update(" ━━━━━━━━━━━━━━━━━━━━━━━ ");
            this.Update("               " + this.view.GetResourceString("textPairingComplete"));       
            this.Update(" ━━━━━━━━━━━━━━━━━━━━━━━ ");
        }

        /// <summary>
        /// Uses the name and password stored on the model before Run; FindBaudRate leaves the port
        /// open for the writes.
        /// </summary>
        public override void UpdateSettings()
        {
            this.view.ShowProgress();
            this.view.SetEnableContolrs(false);
            this.serialMgr.SetDataReceiver(true);
            this.Update("* Updating Settings... ");

            this.FindBaudRate();

            // Empty fields are skipped; a name of "ABC" is sent as "ATN=ABC\r", and a password is
            // sent the same way with ATP=.
            if (this.moduleName.Length > 0)
            {
                this.serialMgr.WaitForACKMessage(this.COMMAND_ATN + this.moduleName + "\r", this.DELAY);
                this.Update("  - Module Name : " + this.moduleName);
            }

            if (this.modulePW.Length > 0)
            {
                this.serialMgr.WaitForACKMessage(this.COMMAND_ATP + this.modulePW + "\r", this.DELAY);
                this.Update("  - Module PW : " + this.modulePW);
            }

            this.serialMgr.Close();
            this.serialMgr.SetDataReceiver(false);

            this.view.SetEnableContolrs(true);
            this.view.StopProgress();

            this.Update(" ━━━━━━━━━━━━━━━━━━━━━━━━━ ", Color.LightPink);
            this.Update("               " + this.view.GetResourceString("textUpdateComplete"), Color.LightPink);
            this.Update(" ━━━━━━━━━━━━━━━━━━━━━━━━━ ", Color.LightPink);
        }        

        public override void Run(RunMode mode)
        {
            // Each mode starts a new background thread and overwrites threadRun, which StopProcess
            // later aborts; background threads do not keep the process alive on exit, and Run
            // returns immediately.
            switch (mode)
            {
                case RunMode.Between:
                    this.threadRun = new Thread(new ThreadStart(this.Perform_Process));
                    this.threadRun.IsBackground = true;
                    this.threadRun.Start();
                    break;

                case RunMode.Android:
                    this.threadRun = new Thread(new ThreadStart(this.AndroidPairing));
                    this.threadRun.IsBackground = true;
                    this.threadRun.Start();                    
                    break;

                case RunMode.Setting:
                    this.threadRun = new Thread(new ThreadStart(this.UpdateSettings));
                    this.threadRun.IsBackground = true;
                    this.threadRun.Start();
                    break;
            }
        }

        /// <summary>
        /// Restores the UI and stops the receiver before the worker thread is aborted; a receiver
        /// thread must exist, since SetDataReceiver(false) uses it without a check.
        /// </summary>
        public void StopProcess()
        {
            this.view.StopProgress();
            this.serialMgr.SetDataReceiver(false);
            this.view.SetEnableContolrs(true);

            threadRun.Abort();
            threadRun.Join();
            threadRun = null;
        }
    }
}
