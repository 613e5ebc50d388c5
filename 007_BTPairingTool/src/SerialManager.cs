/*
 * Wraps one process-wide serial port in a request/reply exchange for AT commands. A sender writes
 * a command, then opens the RECEIVE gate so the receiver thread copies incoming text into the
 * shared strResult buffer. The receiver sets the WRITE event when it sees OK, which lets the
 * sender stop waiting early; the sender then closes the gate and returns the buffer. The receiver
 * must be started with SetDataReceiver(true), and the port opened, before commands are sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Threading;
using System.IO.Ports;
using System.Windows.Forms;

namespace BTPairingTool
{
    public class SerialManager : SerialPort
    {
        private static readonly object singletonLock = new object();
        private static SerialManager _instance = null;

        /// <summary>
        /// Created on first access and returned on every later access, so all callers share the
        /// same port, buffer and receiver thread.
        /// </summary>
        public static SerialManager Instance
        {
            get
            {
                lock (singletonLock)
                {
                    if (null == _instance)
                    {
                        lock (typeof(SerialManager))
                        {
                            _instance = new SerialManager();
                        }
                    }
                    return _instance;
                }
            }
        }

        // Threads
        internal enum LockFlag { WRITE, RECEIVE };
        /// <summary>
        /// Two events coordinate the threads: while RECEIVE is set, the receiver loop polls the
        /// port, and WRITE is set by the receiver when an OK arrives.
        /// </summary>
        private ManualResetEvent[] threadLock = new ManualResetEvent[3];

        // Buffers
        private StringBuilder strResult = new StringBuilder();
        private string tmpResult = string.Empty;

        /// <summary>
        /// Counts consecutive empty replies across all commands; any non-empty reply resets it to
        /// zero.
        /// </summary>
        private int sendMsgCount;
        private int getBytes;
        
        /// <summary>
        /// Cleared by SetDataReceiver(false) so that the receiver loop exits.
        /// </summary>
        private bool isReceive = true;
        public Thread threadReceiver;

        public SerialManager()
        {
            this.threadLock[(int)LockFlag.WRITE] = new ManualResetEvent(false);
            this.threadLock[(int)LockFlag.RECEIVE] = new ManualResetEvent(false);
        }

        public void Update(string date)
        {
        }

        /// <summary>
        /// Open Serial Port
        /// </summary>
        public bool OpenPort(int BuadRateValue, Parity ParityValue, StopBits StopBitsValue, int DataBitsValue, Handshake HandShakeValue, string strPortName)
        {
            // Applies all the settings and opens the port; any exception, such as the port being
            // in use or already open, yields false.
            try
            {
                this.BaudRate = BuadRateValue;
                this.Parity = ParityValue;
                this.StopBits = StopBitsValue;
                this.DataBits = DataBitsValue;
                this.Handshake = HandShakeValue;

                this.PortName = strPortName;

                this.Open();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>        
        /// Send a command to Bluetooth Module
        /// </summary>
        /// <param name="command">Command String</param>
        /// <param name="delay">Delay in milliseconds</param>
        /// <returns></returns>
        public string SendCommandToBluetooth(string command, int delay)
        {
            // Init
            this.strResult.Remove(0, this.strResult.Length);

            // Discarding leftover data keeps an earlier reply from being read as this command's
            // answer.
            if (this.IsOpen)
            {
                this.DiscardInBuffer();
                this.DiscardOutBuffer();
            }

            // Both events are reset so the receiver is paused and a stale OK signal cannot end
            // this wait early.
            this.threadLock[(int)LockFlag.RECEIVE].Reset();
            this.threadLock[(int)LockFlag.WRITE].Reset();

            try
            {
                this.Write(command);
                Thread.Sleep(delay);

                // The receiver starts reading only after the command has been written and one
                // delay has passed; it then polls every 10 ms.
                this.threadLock[(int)LockFlag.RECEIVE].Set();
                Thread.Sleep(delay);

                // Waits at most 300 ms for an OK, so with DELAY at 100 each attempt takes roughly
                // 200 to 500 ms. Resetting the events afterwards pauses the receiver again.
                this.threadLock[(int)LockFlag.WRITE].WaitOne(300);
                this.threadLock[(int)LockFlag.RECEIVE].Reset();
                this.threadLock[(int)LockFlag.WRITE].Reset();

                if (this.strResult.Length == 0)
                {
                    // The counter is tested before it is incremented, so the twelfth empty reply
                    // in a row returns "Exit" and resets the counter.
                    if (this.sendMsgCount > 10)
                    {
                        this.sendMsgCount = 0;
                        return "Exit";
                    }
                    this.sendMsgCount++;
                }
                else
                {
                    this.sendMsgCount = 0;
                }

                return this.strResult.ToString();
            }
            catch (Exception)
            {
                // A failed write, for example on a closed port, is reported as "Exit", the same as
                // a lost connection.
                return "Exit";
            }
        }

        /// <summary>
        /// Wait for ACK Message
        /// </summary>
        /// <param name="command">Command String</param>
        /// <param name="delay">Delay in milliseconds</param>
        /// <returns></returns>
        public string WaitForACKMessage(string command, int delay)
        {
            // Repeats the command until the uppercased reply contains OK or equals EXIT. ERROR and
            // any other reply are retried, and a run of empty replies ends in EXIT once the
            // counter in SendCommandToBluetooth runs out.
            while (true)
            {
                this.strResult.Remove(0, this.strResult.Length);

                string tempResult = this.SendCommandToBluetooth(command, delay);
                tempResult = tempResult.ToUpper();
                // Trim removes '\r' and then '\n' only from the ends of the reply, and "Exit" has
                // already become "EXIT" before the comparison.
                tempResult = tempResult.Trim('\r');
                tempResult = tempResult.Trim('\n');

                if (tempResult.Contains("OK"))
                {
                    return tempResult;
                }
                    
                else if (tempResult.Contains("ERROR"))
                    continue;

                else if (tempResult == "EXIT")
                    return tempResult;
            }
        }

        /// <summary>
        /// Check Whether the command has been succeeded or not
        /// </summary>
        /// <param name="command"></param>
        /// <param name="delay"></param>
        /// <returns></returns>
        public bool CheckMasterACK(string command, int delay)
        {
            this.strResult.Remove(0, this.strResult.Length);
            this.SendCommandToBluetooth(command, delay);
            // Reads the shared buffer rather than the returned string, so an "Exit" result counts
            // as failure and a lowercase ok counts as success.
            string result = this.strResult.ToString().ToUpper();

            // Success
            if (result.Contains(@"OK"))
            {
                return true;
            }
            // Failure
            else
            {
                return false;
            }
        }

        /// <summary> Data Reveive Thread</summary>
        public void Thread_Recevier2()
        {
            while (this.threadLock[(int)LockFlag.RECEIVE].WaitOne())
            {
                try
                {
                    this.getBytes = this.BytesToRead;

                    if (this.getBytes > 0)
                    {
                        byte[] tempStringData = new byte[getBytes];
                        this.Read(tempStringData, 0, getBytes);
                        lock (strResult)
                        {
                            for (int cont = 0; cont < getBytes; cont++)
                            {
                                if (tempStringData[cont] == 'O' && cont + 1 < getBytes && tempStringData[cont + 1] == 'K')
                                {
                                    this.strResult.Append("OK");
                                    this.threadLock[(int)LockFlag.WRITE].Set();
                                }
                                else if (tempStringData[cont] == 'x' && tempStringData[cont] == 0xf8)
                                {
                                    this.threadLock[(int)LockFlag.WRITE].Set();
                                    break;
                                }
                                else
                                {
                                    char tempResult = Convert.ToChar(tempStringData[cont]);
                                    this.strResult.Append(tempResult);
                                }
                            }
                        }
                    }

                    Thread.Sleep(10);
                }
                catch (Exception)
                {

                }
            }
        }

        public void Thread_Recevier()
        {
            // WaitOne blocks while RECEIVE is reset; because the event stays set until the sender
            // resets it, the loop keeps polling every 10 ms during that window.
            while (this.threadLock[(int)LockFlag.RECEIVE].WaitOne())
            {
                try
                {
                    if (!isReceive)
                    {
                        break;
                    }

                    this.getBytes = this.BytesToRead;

                    if (this.getBytes > 0)
                    {
                        // ReadExisting returns whatever text has arrived. An OK split across two
                        // reads does not set WRITE, so the sender waits out its full 300 ms,
                        // although the text is still in the buffer.
                        string tempStringData = this.ReadExisting();
                        this.strResult.Append(tempStringData);

                        lock (strResult)
                        {
                            if (tempStringData.Contains("OK"))
                            {
                                this.threadLock[(int)LockFlag.WRITE].Set();
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Passing true starts the receiver only if none exists. Passing false sets RECEIVE so a
        /// blocked receiver wakes, clears isReceive so it leaves its loop, then aborts and joins
        /// it. It needs an existing receiver, because threadReceiver is used without a check.
        /// </summary>
        public void SetDataReceiver(bool mode)
        {
            if (mode == true)
            {
                this.isReceive = true;
                if (this.threadReceiver == null)
                {
                    this.threadReceiver = new Thread(new ThreadStart(this.Thread_Recevier));
                    this.threadReceiver.IsBackground = true;
                    this.threadReceiver.Start();
                }
            }
            else if (mode == false)
            {
                this.threadLock[(int)LockFlag.RECEIVE].Set();
                this.isReceive = false;

                this.threadReceiver.Abort();
                this.threadReceiver.Join();
                this.threadReceiver = null;
            }
        }
    }
}
