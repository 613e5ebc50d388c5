/*
 * Tests of Download, Run and Stop (MainFrame's buttons -> Menu_Downloads) against the robot
 * controller stand-in stubs/out/robot on a pseudo-terminal, of the port chosen in the Setting menu
 * (Dlg_232Setting), and of the byte code Menu_Downloads.Get_Size builds from the canvas.
 * Needs LD_PRELOAD=libptyioctl.so (stubs/ptyioctl), root (the stand-in links /dev/ttyUSB3x) and an
 * X display. Each test runs on its own thread with a time limit, so that a handshake that never
 * ends fails the test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ChipsDialogue;
using NewRogic;
using Xunit;

namespace Tests
{
    public class DownloadTests
    {
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "DownloadTests");

        const string Blink = "PORT_ON 1\nDELAY 1.0\nPORT_OFF 1";

        const string Function = "FUNCTION BLINK\n{\nPORT_ON 5\nDELAY 1.0\nPORT_OFF 5\n}\n";

        const string LoopIfCall = "LOOP 3\n{\nPORT_OFF 1\n}\nIF (INPUT_PORT 02)\n{\nPORT_ON 2\n}\nelse\n{\nPORT_OFF 2\n}\nCALL BLINK";

        /// <summary>The canvas built in the editor for the run check, as the editor saved it.</summary>
        static readonly string Canvas = Function + Main("DIRECTION\nON 1 F 15\nOFF\nOFF\nOFF\nPORT_ON 1 3\nDELAY 2.5\n" + LoopIfCall);

        [Fact]
        public void DownloadDeliversFramedChecksummedProgram()
        {
            using (var robot = new Robot(36))
                Editor(Canvas, form =>
                {
                    Choose(form, robot.Port);
                    Assert.Equal(new[] { Text("STR_DOWNLOAD_COMPLETE") }, Press(form, "Download"));
                    // The stand-in acknowledges only blocks with a right checksum and records the
                    // program after the end command; these are the bytes the editor recorded too.
                    Assert.Equal(new[] { "PROGRAM 01 00 0A 12 10 02 0A 13 10 31 10 1F 12 03 12 05 02 19 60 50 10 00 51 10 "
                        + "54 03 41 03 00 25 13 01 4C 10 03 00 16 61 20 02 03 00 30 12 02 03 00 32 13 02 30 00 03 1F" }, robot.Lines);
                    Assert.Equal(4 * 17, Framed(form).Count);
                });
        }

        [Fact]
        public void RunAndStopSendTheirCommands()
        {
            using (var robot = new Robot(36))
                Editor(Main(Blink), form =>
                {
                    Choose(form, robot.Port);
                    Assert.Empty(Press(form, "Run"));
                    Assert.Equal(new[] { "RUN" }, robot.Lines);
                    Assert.Empty(Press(form, "Stop"));
                    Assert.Equal(new[] { "RUN", "STOP", "STOP", "STOP" }, robot.Lines);
                });
        }

        [Fact]
        public void ChosenPortIsUsed()
        {
            using (var a = new Robot(37))
            using (var b = new Robot(38))
                Editor(Main(Blink), form =>
                {
                    // The chosen port is the one a scan of the port list reaches second.
                    List<string> names = SerialPort.GetPortNames().ToList();
                    Robot first = names.IndexOf(a.Port) < names.IndexOf(b.Port) ? a : b, chosen = first == a ? b : a;
                    Choose(form, chosen.Port);
                    Assert.Equal(new[] { Text("STR_DOWNLOAD_COMPLETE") }, Press(form, "Download"));
                    Assert.Equal(new[] { "PROGRAM 01 00 03 12 01 02 0A 13 01 1F" }, chosen.Lines);
                    Assert.Empty(first.Lines);
                });
        }

        [Fact]
        public void DownloadWithoutProgramOrRobotSaysSo()
        {
            Editor(Main(""), form =>
            {
                using (var robot = new Robot(39))
                {
                    Choose(form, robot.Port);
                    Assert.Equal(new[] { Text("STR_PROGRAM_NOT_EXIST") }, Press(form, "Download"));
                    Assert.Empty(robot.Lines);
                }
                // The last exchange before the robot goes away is a Stop.
                using (var robot = new Robot(39))
                    Assert.Empty(Press(form, "Stop"));
                Assert.Equal(new[] { Text("STR_PORT_NOT_CONNECTED") }, Press(form, "Run"));
                Assert.Equal(new[] { Text("STR_PORT_NOT_CONNECTED") }, Press(form, "Download"));
            });
        }

        [Fact]
        public void ByteCodeJumpsToTheRightOffsets()
        {
            Editor(Function + Main(LoopIfCall), form =>
            {
                form.mCommunication.Get_Size(MainFrame.mLinkedChipArray);
                string code = string.Join(" ", Framed(form).Where((x, i) => i % 17 != 16).Select(x => x.ToString("X2")));
                // BLINK at 03, main at 0A. Loop: the counter test at 0E exits to 1D (POP), the body
                // jumps back to 0E. If: after the input test at 1E a jump to the NO branch at 28;
                // the YES branch jumps past it to 2A, the call of BLINK at 03.
                Assert.Equal("01 00 0A 12 10 02 0A 13 10 31 60 50 10 00 51 10 54 03 41 03 00 1D 13 01 4C 10 03 00 0E 61 "
                    + "20 02 03 00 28 12 02 03 00 2A 13 02 30 00 03 1F 00 00", code);
            });
        }

        [Fact]
        public void MainStartPastByte255IsInHeader()
        {
            // A 261-byte function body with its RET: main starts at 0x0108.
            Editor("FUNCTION BLINK\n{\n" + string.Join("\n", Enumerable.Repeat("PORT_ON 1", 130)) + "\n}\n" + Main("CALL BLINK"), form =>
            {
                form.mCommunication.Get_Size(MainFrame.mLinkedChipArray);
                Assert.Equal(new byte[] { 0x01, 0x01, 0x08 }, Framed(form).Take(3));
            });
        }

        [Fact]
        public void BreaksAroundNestedWhileLeaveTheOuterWhile()
        {
            Editor(Main("WHILE\n{\nBREAK\nWHILE\n{\nPORT_ON 1\n}\nBREAK\n}"), form =>
            {
                form.mCommunication.Get_Size(MainFrame.mLinkedChipArray);
                string code = string.Join(" ", Framed(form).Where((x, i) => i % 17 != 16).Take(18).Select(x => x.ToString("X2")));
                // Both breaks jump to 11, past the outer While's jump back to 03.
                Assert.Equal("01 00 03 03 00 11 12 01 03 00 06 03 00 11 03 00 03 1F", code);
            });
        }

        [Fact]
        public void ProgramOver512BytesIsRefused()
        {
            // 240 ON chips: 484 program bytes, 31 blocks, 527 framed bytes.
            using (var robot = new Robot(36))
                Editor(Main(string.Join("\n", Enumerable.Repeat("PORT_ON 1", 240))), form =>
                {
                    Choose(form, robot.Port);
                    Assert.Equal(new[] { Text("STR_DATA_OVERFLOW") }, Press(form, "Download"));
                    Assert.Equal(527, Framed(form).Count);
                    Assert.Empty(robot.Lines);
                });
        }

        [Fact]
        public void DownloadEndsWhenRobotStopsAnswering()
        {
            using (var robot = new Robot(36))
                Editor(Canvas, form =>
                {
                    Choose(form, robot.Port);
                    // The robot falls silent while the blocks are sent.
                    using (new System.Threading.Timer(_ => Process.Start("kill", "-STOP " + robot.Pid).WaitForExit(), null, 1500, Timeout.Infinite))
                        Assert.Equal(new[] { Text("STR_PORT_NOT_CONNECTED") }, Press(form, "Download"));
                    Process.Start("kill", "-CONT " + robot.Pid).WaitForExit();
                    Assert.Empty(robot.Lines);
                });
        }

        [Fact]
        public void DownloadOfUnconvertibleChipSaysSoAndRunStillWorks()
        {
            // A delay of 30.0 s makes byte 300, which does not convert.
            using (var robot = new Robot(36))
                Editor(Main("DELAY 30.0"), form =>
                {
                    Choose(form, robot.Port);
                    Assert.Single(Press(form, "Download"));
                    Assert.False(Menu_Downloads.mPort.IsOpen);
                    Thread.Sleep(2500); // the robot drops the started transfer
                    Assert.Empty(Press(form, "Run"));
                    Assert.Equal(new[] { "RUN" }, robot.Lines);
                });
        }

        [Fact]
        public void DownloadStepsStartOverAfterEmptyProgram()
        {
            // The step machine (DownloadProcess) on its own thread, as the download flag drives it.
            using (var robot = new Robot(36))
                Editor(Main(""), form =>
                {
                    Choose(form, robot.Port);
                    Menu_Downloads md = form.mCommunication;
                    var threads = new[] { new Thread(md.mPort_DataReceived), new Thread(md.DownloadProcess) };
                    foreach (Thread t in threads) { t.IsBackground = true; t.Start(); }
                    try
                    {
                        form.mDownloadFlag = true;
                        Assert.Equal(new[] { Text("STR_PROGRAM_NOT_EXIST") }, EditorSupport.Answering(() =>
                        {
                            for (int i = 0; i < 500 && form.mDownloadFlag; i++) { Application.DoEvents(); Thread.Sleep(10); }
                        }));
                        Thread.Sleep(100);
                        Assert.Equal(0, md.mStep);
                        Assert.False(Menu_Downloads.mPort.IsOpen);
                    }
                    finally { foreach (Thread t in threads) t.Abort(); }
                });
        }

        static string Text(string key)
        {
            return MainFrame.mResource.GetString(key);
        }

        static List<byte> Framed(MainFrame form)
        {
            return (List<byte>)EditorSupport.Field(form.mCommunication, "mParsingData");
        }

        static string Main(string chips)
        {
            return "MAIN\n{\n" + chips + "\n}\n";
        }

        /// <summary>
        /// Opens the .rpj program in a new editor on a thread of its own and runs the test there,
        /// within a time limit. MainFrame's button events are static, so the handlers of earlier
        /// editors are dropped first.
        /// </summary>
        static void Editor(string program, Action<MainFrame> test)
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    foreach (string name in new[] { "DownloadCallback", "RunCallback", "StopCallback" })
                        typeof(MainFrame).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                    Directory.CreateDirectory(Dir);
                    string rpj = Path.Combine(Dir, "in.rpj");
                    File.WriteAllText(rpj, "RogicCode\n004\n" + program);
                    MainFrame form = EditorSupport.StartEditor(rpj);
                    try { test(form); }
                    finally { form.Dispose(); MainFrame.mForcedPortOpen = false; }
                }
                catch (Exception e) { error = e; }
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(30000), "timed out");
            if (error != null) throw new Exception(error.Message, error);
        }

        /// <summary>Presses the button; returns the messages shown. The buttons are enabled again after it.</summary>
        static List<string> Press(MainFrame form, string button)
        {
            List<string> seen = EditorSupport.Answering(() =>
                EditorSupport.Call(form, button + "_MouseClick", form, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
            Assert.True(((Control)EditorSupport.Field(form, button)).Enabled);
            return seen;
        }

        /// <summary>Setting menu: picks the port in Dlg_232Setting's list and presses OK.</summary>
        static void Choose(MainFrame form, string port)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Dlg_232Setting d = Application.OpenForms.OfType<Dlg_232Setting>().FirstOrDefault(f => f.Visible);
                if (d == null) return;
                timer.Stop();
                d.BeginInvoke((Action)(() =>
                {
                    ((ComboBox)EditorSupport.Field(d, "mPortName")).SelectedItem = port;
                    EditorSupport.Call(d, "pic_OK_MouseDown", d, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                    EditorSupport.Call(d, "pic_OK_Click", d, EventArgs.Empty);
                }));
            };
            timer.Start();
            try { EditorSupport.Call(form, "SettingMenu_MouseClick", form, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)); }
            finally { timer.Dispose(); }
            Assert.Equal(port, Menu_Downloads.mPort.PortName);
        }

        /// <summary>The robot controller stand-in on /dev/ttyUSB&lt;n&gt;, recording to a file.</summary>
        internal sealed class Robot : IDisposable
        {
            public readonly string Port;
            readonly string mRecord;
            readonly Process mProcess;

            public Robot(int n)
            {
                string root = Path.GetDirectoryName(typeof(DownloadTests).Assembly.Location);
                while (!File.Exists(Path.Combine(root, "stubs/out/robot")))
                    root = Path.GetDirectoryName(root);
                Port = "/dev/ttyUSB" + n;
                Directory.CreateDirectory(Dir);
                mRecord = Path.Combine(Dir, "robot" + n + ".txt");
                File.Delete(mRecord);
                mProcess = Process.Start(new ProcessStartInfo(Path.Combine(root, "stubs/out/robot"), Port + " " + mRecord) { UseShellExecute = false });
                for (int i = 0; i < 100 && !(File.Exists(Port) && File.Exists(mRecord)); i++)
                    Thread.Sleep(20);
            }

            public int Pid
            {
                get { return mProcess.Id; }
            }

            public string[] Lines
            {
                get { return File.ReadAllLines(mRecord); }
            }

            /// <summary>SIGTERM, so the stand-in removes its link.</summary>
            public void Dispose()
            {
                Process.Start("kill", mProcess.Id.ToString()).WaitForExit();
                mProcess.WaitForExit(2000);
            }
        }
    }
}
