/*
 * Tests of the Bluetooth pairing tool's jobs, driven through MainForm and ATCommunications, and of
 * the MVC version's SerialManager (007).
 * A fake module answers the AT commands on a pseudo-terminal; since Mono never raises
 * SerialPort.DataReceived, ModuleRig calls the tool's own mPort_DataReceived while bytes wait,
 * and closes the message boxes the tool shows, keeping their text.
 * Needs LD_PRELOAD=libptyioctl.so (stubs/ptyioctl) and an X display (xvfb-run).
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BTPairingTool;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drives the pairing tool's jobs end to end: each test builds a ModuleRig, picks the pty as
    /// the port so the tool detects the module, sets fields and clicks buttons on the UI thread,
    /// then waits for a message box text and checks the fake Module's state or command Log. Buttons
    /// are clicked with BeginInvoke because their handlers may block in a modal box that only the
    /// rig's watcher closes. The last test opens the MVC SerialManager directly on a bare pty, with
    /// no module thread answering.
    /// </summary>
    public class BTPairingToolTests
    {
        /// <summary>
        /// Message text every job test waits for before it reads the module's state.
        /// </summary>
        const string Done = "작업이 완료되었습니다.";

        [Fact]
        public void PickPortFindsBaudAndPairingMode()
        {
            using (var rig = new ModuleRig())
            {
                // The module answers only while the pty runs at 57600, so commands the tool sends
                // at other speeds never reach Answer and the Log holds just the two commands
                // answered at the found speed.
                rig.Current = new ModuleRig.Module { Baud = 57600, Peer = "0012-6F-BBBBBB" };
                rig.PickPort();
                Assert.Equal("57600", rig.Form.mCurrentBaudLabel.Text);
                Assert.Equal("Module Pairing", rig.Form.mCurrentPairingModeLabel.Text);
                Assert.Equal(new[] { "AT", "ATD?" }, rig.Current.Log);
            }
        }

        [Fact]
        public void ChangeBaudrateSetsModuleBaud()
        {
            using (var rig = new ModuleRig())
            {
                rig.PickPort();
                // Index 2 of the baud box is the speed asserted below; the tests use index 0 for
                // 9600 and index 1 for 57600.
                rig.Do(() => rig.Form.mBaudRateCombo.SelectedIndex = 2);
                rig.Click("mBaudrateChangeBtn");
                rig.WaitMessage(Done);
                Assert.Equal(115200, rig.Current.Baud);
            }
        }

        [Fact]
        public void ChangeModuleNameSetsNameAndPin()
        {
            using (var rig = new ModuleRig())
            {
                rig.PickPort();
                rig.Do(() => { rig.Form.mModuleNameText.Text = "Robot7"; rig.Form.mModulePinText.Text = "4321"; });
                rig.Click("mModuleNameChangeBtn");
                rig.WaitMessage(Done);
                Assert.Equal("Robot7", rig.Current.Name);
                Assert.Equal("4321", rig.Current.Pin);
            }
        }

        [Fact]
        public void DevicePairingResetsAndSetsSlave()
        {
            using (var rig = new ModuleRig())
            {
                // Role 0 and a non-empty peer start the module as if paired; the job must bring
                // back role 1 and NoPeer.
                rig.Current.Role = 0;
                rig.Current.Peer = "0012-6F-BBBBBB";
                rig.PickPort();
                rig.Do(() =>
                {
                    rig.Form.mBaudRateCombo.SelectedIndex = 1;
                    rig.Form.mModuleNameText.Text = "Kit01";
                    rig.Form.mModulePinText.Text = "0000";
                });
                rig.Click("mDevicePairingBtn");
                rig.WaitMessage(Done);
                var m = rig.Current;
                // Compared as one array so a failure shows every field at once.
                Assert.Equal(new object[] { "Kit01", "0000", 1, 57600, ModuleRig.Module.NoPeer },
                    new object[] { m.Name, m.Pin, m.Role, m.Baud, m.Peer });
            }
        }

        [Fact]
        public void ModulePairingCrossSetsAddresses()
        {
            using (var rig = new ModuleRig())
            {
                var a = new ModuleRig.Module { Mac = "0012-6F-AAAAAA" };
                var b = new ModuleRig.Module { Mac = "0012-6F-BBBBBB", Baud = 115200 };
                rig.Current = a;
                // The user swaps the modules when the tool asks for it.
                rig.OnMessage = text =>
                {
                    if (text.StartsWith("현재 연결된")) rig.Current = b;
                    if (text.StartsWith("현재 연결되어")) rig.Current = a;
                };
                rig.PickPort();
                rig.Do(() => rig.Form.mBaudRateCombo.SelectedIndex = 0);
                rig.Click("mModulePairingBtn");
                rig.WaitMessage(Done);
                // Each module's peer is the other's Mac without its dashes; b starts at 115200 and
                // ends at 9600 from index 0.
                Assert.Equal(new object[] { 0, "00126FBBBBBB", 9600 }, new object[] { a.Role, a.Peer, a.Baud });
                Assert.Equal(new object[] { 1, "00126FAAAAAA", 9600 }, new object[] { b.Role, b.Peer, b.Baud });
            }
        }

        [Fact]
        public void InputFiltersKeepLettersAndDigits()
        {
            using (var rig = new ModuleRig())
            {
                // Typed keeps only characters whose KeyPress the box left unhandled, so "a Z-7_"
                // gives "aZ7".
                Assert.Equal("aZ7", Typed(rig, rig.Form.mModuleNameText, "a Z-7_"));
                Assert.Equal("12", Typed(rig, rig.Form.mModulePinText, "1a2."));
            }
        }

        [Fact]
        public void EmptyFieldsStartNoSequence()
        {
            using (var rig = new ModuleRig())
            {
                rig.PickPort();
                rig.Do(() => rig.Form.mModulePinText.Text = "1234");
                rig.Click("mModuleNameChangeBtn");
                rig.WaitMessage("모듈 이름을 입력해주세요.");
                rig.Do(() => { rig.Form.mBaudRateCombo.SelectedIndex = 0; rig.Form.mModuleNameText.Text = "Kit"; rig.Form.mModulePinText.Text = ""; });
                rig.Click("mDevicePairingBtn");
                rig.WaitMessage("모듈 비밀번호를 입력해주세요.");
                // Gives a wrongly started sequence time to send a command before the Log is
                // checked.
                Thread.Sleep(500);
                Assert.Equal(new[] { "AT", "ATD?" }, rig.Current.Log);
            }
        }

        // A port pick that found no module leaves the command index behind, so the next pick must
        // still ask ATD?.
        [Fact]
        public void SequenceAfterFailedOneStartsAtFirstCommand()
        {
            using (var rig = new ModuleRig())
            {
                var module = rig.Current;
                // With no module nothing is answered or logged, so the later Log holds only the
                // second pick's commands.
                rig.Current = null;
                rig.PickPort();
                rig.WaitMessage("모듈을 찾을수 없습니다.");
                rig.Current = module;
                rig.PickPort();
                Assert.Equal(new[] { "AT", "ATD?" }, module.Log);
                // Current's Peer is still NoPeer, hence the device mode.
                Assert.Equal("Device Pairing", rig.Form.mCurrentPairingModeLabel.Text);
            }
        }

        /// <summary>The MVC version (007): waiting for OK from a module that never answers gives up with the exit marker.</summary>
        [Fact]
        public void WaitForAckGivesUpWhenModuleNeverAnswers()
        {
            using (var pty = new Pty())
            using (var serial = new SerialManager())
            {
                // No module thread serves this pty, so no command the manager sends is answered.
                Assert.True(serial.OpenPort(19200, Parity.None, StopBits.One, 8, Handshake.None, pty.Path));
                string result = null;
                var wait = new Thread(() => result = serial.WaitForACKMessage("ATZ0\r", 10)) { IsBackground = true };
                wait.Start();
                // The wait runs on its own thread so a hang fails the test after 15 s instead of
                // blocking it; a stuck thread is aborted.
                bool ended = wait.Join(15000);
                if (!ended) wait.Abort();
                Assert.True(ended, "the wait for OK never ended");
                Assert.Equal("EXIT", result);
            }
        }

        /// <summary>Types the keys through the box's KeyPress filter and returns what it kept.</summary>
        static string Typed(ModuleRig rig, TextBox box, string keys)
        {
            // OnKeyPress is protected; calling it raises the box's KeyPress handlers, which reject
            // a key by setting Handled.
            var onKeyPress = typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance);
            var kept = new StringBuilder();
            rig.Do(() =>
            {
                foreach (char c in keys)
                {
                    var e = new KeyPressEventArgs(c);
                    onKeyPress.Invoke(box, new object[] { e });
                    if (!e.Handled) kept.Append(c);
                }
            });
            return kept.ToString();
        }
    }

    /// <summary>
    /// MainForm on its own UI thread, a fake module on a pty, a pump calling the tool's receive
    /// handler and a watcher closing message boxes.
    /// </summary>
    class ModuleRig : IDisposable
    {
        /// <summary>
        /// A module as the tool expects it: ATL1/ATL4/ATL5 give 9600/57600/115200 (the tool's baud
        /// box) and ATZ0 returns it to 19200 (the tool reconnects at 19200 after ATZ0).
        /// </summary>
        public class Module
        {
            /// <summary>
            /// Peer value after ATZ0; a module with this peer is reported as in device pairing
            /// mode.
            /// </summary>
            public const string NoPeer = "0000-00-000000";
            /// <summary>
            /// ATLn indexes this table by its digit: ATL1 gives 9600, ATL4 57600, ATL5 115200.
            /// </summary>
            static readonly int[] Bauds = { 4800, 9600, 19200, 38400, 57600, 115200 };
            public int Baud = 9600, Role = 1;
            public string Name = "BT-Module", Pin = "1234", Peer = NoPeer, Mac = "0012-6F-123456";
            public List<string> Log = new List<string>();

            /// <summary>The module's answer to one command line: echo, then the result.</summary>
            public string Answer(string cmd)
            {
                Log.Add(cmd);
                string result = "OK";
                // ATZ0 restores the name, pin, peer and 19200 baud but leaves Role and Mac.
                if (cmd == "ATZ0") { Baud = 19200; Name = "BT-Module"; Pin = "1234"; Peer = NoPeer; }
                else if (cmd == "ATR0" || cmd == "ATR1") Role = cmd[3] - '0';
                else if (cmd.StartsWith("ATL") && cmd.Length == 4) Baud = Bauds[cmd[3] - '0'];
                else if (cmd == "ATB?") result = Mac + "\r\nOK";
                else if (cmd == "ATD?") result = Peer + "\r\nOK";
                else if (cmd.StartsWith("ATN=")) Name = cmd.Substring(4);
                else if (cmd.StartsWith("ATP=")) Pin = cmd.Substring(4);
                else if (cmd.StartsWith("ATD=")) Peer = cmd.Substring(4);
                else if (cmd != "AT" && cmd != "ATO0") result = "ERROR";
                // For "ATD?" with peer 0012-6F-BBBBBB this gives
                // "ATD?\r\r\n0012-6F-BBBBBB\r\nOK\r\n".
                return cmd + "\r\r\n" + result + "\r\n";
            }
        }

        /// <summary>
        /// Volatile because the watcher thread swaps it through OnMessage while the module thread
        /// reads it.
        /// </summary>
        public volatile Module Current = new Module();
        public MainForm Form;
        public Action<string> OnMessage;
        public readonly List<string> Messages = new List<string>();

        readonly Pty mPty = new Pty();
        readonly Thread mUi, mModuleThread, mPump, mWatcher;
        volatile bool mStop, mStopWatcher;

        public ModuleRig()
        {
            // Set on Shown, so the form's handle exists before any Invoke below.
            var shown = new ManualResetEventSlim();
            mUi = new Thread(() =>
            {
                Form = new MainForm();
                Form.Shown += (s, e) => shown.Set();
                Application.Run(Form);
            });
            // Windows Forms needs a single-threaded apartment on the thread running the form.
            mUi.SetApartmentState(ApartmentState.STA);
            mUi.Start();
            Assert.True(shown.Wait(10000), "MainForm did not open");

            mModuleThread = Start(RunModule);
            mPump = Start(RunPump);
            mWatcher = Start(RunWatcher);
        }

        /// <summary>
        /// Read again on each call through reflection, since the field is private.
        /// </summary>
        public ATCommunications Comm { get { return (ATCommunications)Field(Form, "mATCommunication"); } }

        /// <summary>
        /// Invoke blocks until the action has run on the UI thread.
        /// </summary>
        public void Do(Action action) { Form.Invoke(action); }

        /// <summary>Clicks a button without waiting, as its handler may show a modal box.</summary>
        public void Click(string button) { Form.BeginInvoke((Action)((Button)Field(Form, button)).PerformClick); }

        /// <summary>Lists the pty in the port box, picks it and waits for the sequence to end.</summary>
        public void PickPort()
        {
            Do(() =>
            {
                var combo = (ComboBox)Field(Form, "mPortCombo");
                combo.Items.Clear();
                combo.Items.Add(mPty.Path);
                combo.SelectedIndex = 0;
            });
            // The pick counts as done once the tool's sequence thread is absent or has ended.
            Wait(() => { var t = (Thread)Field(Comm, "mSquenceProcess"); return t == null || !t.IsAlive; }, "port pick");
        }

        public void WaitMessage(string text) { Wait(() => { lock (Messages) return Messages.Contains(text); }, text); }

        static void Wait(Func<bool> done, string what)
        {
            // Polls every 20 ms and fails the test after 15 s, naming what it waited for.
            var until = DateTime.Now.AddSeconds(15);
            while (!done())
            {
                Assert.True(DateTime.Now < until, "timed out waiting for " + what);
                Thread.Sleep(20);
            }
        }

        static object Field(object o, string name)
        {
            // A wrong name makes GetField return null, so GetValue throws NullReferenceException.
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        static Thread Start(ThreadStart body)
        {
            // Background threads cannot keep the test process alive if one never stops.
            var t = new Thread(body) { IsBackground = true };
            t.Start();
            return t;
        }

        /// <summary>Reads command lines from the pty; the current module answers at its own baud.</summary>
        void RunModule()
        {
            var line = new StringBuilder();
            var buf = new byte[256];
            while (!mStop)
            {
                int n = mPty.Read(buf);
                // Nothing to read: sleep briefly and poll again.
                if (n <= 0) { Thread.Sleep(5); continue; }
                for (int i = 0; i < n; i++)
                {
                    // Bytes build one command line up to a carriage return; the line is cleared
                    // even when no module answers.
                    if (buf[i] != '\r') { line.Append((char)buf[i]); continue; }
                    var module = Current;
                    // A module answers only when the pty's speed equals its own baud, the way a
                    // real module ignores a wrong speed.
                    if (module != null && SpeedOf(mPty.Speed()) == module.Baud)
                    {
                        byte[] answer = Encoding.ASCII.GetBytes(module.Answer(line.ToString()));
                        mPty.Write(answer);
                    }
                    line.Clear();
                }
            }
        }

        /// <summary>
        /// Maps the pty speed code to a baud; an unknown code gives 0, which matches no module, so
        /// nothing is answered.
        /// </summary>
        static int SpeedOf(uint code)
        {
            switch (code)
            {
                case 12: return 4800;
                case 13: return 9600;
                case 14: return 19200;
                case 15: return 38400;
                case 0x1001: return 57600;
                case 0x1002: return 115200;
                default: return 0;
            }
        }

        /// <summary>
        /// Stands in for DataReceived: calls the tool's handler while bytes wait, on the UI thread,
        /// as Mono's forms crash (libgdiplus double free) when the handler resizes a label from
        /// another thread while the UI thread lays it out.
        /// </summary>
        void RunPump()
        {
            var handler = typeof(ATCommunications).GetMethod("mPort_DataReceived", BindingFlags.NonPublic | BindingFlags.Instance);
            while (!mStop)
            {
                try
                {
                    var port = (SerialPort)Field(Comm, "mPort");
                    // More than three waiting bytes means an answer has begun arriving.
                    if (port.IsOpen && port.BytesToRead > 3)
                    {
                        // Lets the rest of the answer arrive so the handler reads it whole.
                        Thread.Sleep(20);
                        // Called with the port as sender and null event args.
                        Form.Invoke((Action)(() => handler.Invoke(Comm, new object[] { port, null })));
                        // Skips the idle sleep to check again for more bytes at once.
                        continue;
                    }
                }
                catch (Exception) { }
                Thread.Sleep(5);
            }
        }

        /// <summary>Closes every open form but MainForm, keeping the message box text.</summary>
        void RunWatcher()
        {
            var seen = new HashSet<Form>();
            // Mono keeps a message box's text in this private field of its nested MessageBoxForm;
            // other forms report their Text.
            var textField = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic)
                .GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            while (!mStopWatcher)
            {
                Thread.Sleep(50);
                try
                {
                    // OpenForms is copied first because closing forms changes it during the loop.
                    var forms = new Form[Application.OpenForms.Count];
                    ((System.Collections.ICollection)Application.OpenForms).CopyTo(forms, 0);
                    foreach (var f in forms)
                    {
                        // Each form is reported once, and only after its handle exists, so
                        // BeginInvoke can reach it.
                        if (f is MainForm || !f.IsHandleCreated || !seen.Add(f)) continue;
                        string text = f.GetType() == textField.DeclaringType ? (string)textField.GetValue(f) : f.Text;
                        // The callback runs before the box closes, while the tool is still waiting
                        // on it.
                        OnMessage?.Invoke(text);
                        lock (Messages) Messages.Add(text);
                        f.BeginInvoke((Action)f.Close);
                    }
                }
                catch (Exception) { }
            }
        }

        public void Dispose()
        {
            // The sequence thread is aborted first so it stops writing to the port being closed.
            var worker = (Thread)Field(Comm, "mSquenceProcess");
            if (worker != null && worker.IsAlive) worker.Abort();
            ((SerialPort)Field(Comm, "mPort")).Close();
            // The pump and module threads stop before the form closes, so neither calls into a
            // closed form.
            mStop = true;
            mPump.Join(2000);
            mModuleThread.Join(2000);
            Form.BeginInvoke((Action)Form.Close);
            mUi.Join(5000);
            // The watcher stops only after the UI thread has ended, so a box shown while closing
            // is still dismissed.
            mStopWatcher = true;
            mWatcher.Join(2000);
            // The pty is disposed last, after the module thread has stopped reading it.
            mPty.Dispose();
        }
    }
}
