/*
 * The RogicEditor window's C build and ISP download: the generated C of a canvas program built with
 * avr-gcc through the cmd stand-in (stubs/cmd, put on PATH here), the Download button and F8 handing
 * the built .hex to ISPDownloader, F8 downloading it through the downloader's own port search,
 * download and read-back into a programmer stand-in (ProgrammerRig, needs root), and ISPDownloader's
 * frames, .hex reading and reply handling with a programmer on a pseudo-terminal. Mono never raises
 * DataReceived, so Reply and ProgrammerRig call the downloader's Isp_DataReceived as the port would.
 * Needs MONO_IOMAP=all, LD_PRELOAD=libptyioctl.so and an X display.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using ISPDownload;
using NewRogic;
using Xunit;

namespace Tests
{
    public class CBuildTests
    {
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "cbuild_tests");
        static readonly string Hex = Path.Combine(Dir, "prog.hex");

        static CBuildTests()
        {
            string root = Path.GetDirectoryName(typeof(CBuildTests).Assembly.Location);
            while (!File.Exists(Path.Combine(root, "stubs/cmd/cmd")))
                root = Path.GetDirectoryName(root);
            Environment.SetEnvironmentVariable("PATH", Path.Combine(root, "stubs/cmd") + ":" + Environment.GetEnvironmentVariable("PATH"));
        }

        /// <summary>Starts the editor on a saved program (ON out1, Delay 1.5 s, OFF out1) in a fresh
        /// folder and opens the RogicEditor window with the context menu's first item.</summary>
        static MainFrame OpenEditor()
        {
            if (Directory.Exists(Dir))
                Directory.Delete(Dir, true);
            Directory.CreateDirectory(Dir);
            File.WriteAllText(Path.Combine(Dir, "prog.rpj"), "RogicCode\n004\nMAIN\n{\nPORT_ON    1  \nDELAY    1.5\nPORT_OFF    1  \n}\n");
            MainFrame.mEditorFlag = false;
            MainFrame f = EditorSupport.StartEditor(Path.Combine(Dir, "prog.rpj"));
            var menu = (ContextMenuStrip)EditorSupport.Field(f, "mStripMenu");
            EditorSupport.Call(f, "mProgramViewerStripMenu_ItemClicked", menu, new ToolStripItemClickedEventArgs(menu.Items[0]));
            for (int i = 0; i < 250 && CLanguage.mCreateProc.IsAlive; i++) { Application.DoEvents(); Thread.Sleep(20); }
            Assert.Contains("on(OUT1);\n       delay(1500);\n       off(OUT1);", RogicEditor.mSrcEditor.Text);
            return f;
        }

        static void Close(MainFrame f) { MainFrame.mRogicEditor.Dispose(); f.Dispose(); }

        static void EditorMode() { ((ToolStripComboBox)EditorSupport.Field(MainFrame.mRogicEditor, "mStripComboBox")).SelectedIndex = 1; }

        static void Key(Keys k) { EditorSupport.Call(RogicEditor.mSrcEditor, "OnKeyDown", new KeyEventArgs(k)); }

        [Fact]
        public void BuildOfCanvasProgramWritesHexBesideTheC()
        {
            MainFrame f = OpenEditor();
            try
            {
                var seen = EditorSupport.Answering(() => EditorSupport.Call(MainFrame.mRogicEditor, "mStripBuildBtn_Click", null, EventArgs.Empty));
                Assert.Single(seen);
                Assert.StartsWith("AVR Memory Usage", seen[0]);
                Assert.Contains("Device: atmega8", seen[0]);
                Assert.True(File.Exists(Hex));
                Assert.StartsWith(":10000000", File.ReadAllText(Hex));
            }
            finally { Close(f); }
        }

        [Fact]
        public void BrokenCInEditorModeIsReportedAsError()
        {
            MainFrame f = OpenEditor();
            try
            {
                EditorMode();
                RogicEditor.mSrcEditor.Text = RogicEditor.mSrcEditor.Text.Replace("on(OUT1);", "on(OUT1)");
                var seen = EditorSupport.Answering(() => Key(Keys.F7));
                Assert.Single(seen);
                Assert.Contains("error: expected ';' before 'delay'", seen[0].Replace('‘', '\'').Replace('’', '\''));
                Assert.Contains("on(OUT1)\n", File.ReadAllText(Path.Combine(Dir, "prog.c")));
                Assert.False(File.Exists(Hex));

                // A build without dialogs, as Download runs, leaves no success text for the next one.
                RogicEditor.mSrcEditor.Text = RogicEditor.mSrcEditor.Text.Replace("on(OUT1)", "on(OUT1);");
                MainFrame.mRogicEditor.BuildSrc(false);
                RogicEditor.mSrcEditor.Text = RogicEditor.mSrcEditor.Text.Replace("on(OUT1);", "on(OUT1)");
                Assert.Contains("error:", Assert.Single(EditorSupport.Answering(() => Key(Keys.F7))));
            }
            finally { Close(f); }
        }

        /// <summary>The downloader's port search (started by its Load) would open the machine's
        /// serial ports: it is detached while ShowDialog disables the other windows, before the
        /// dialog loads.</summary>
        static void NoPortSearch(object sender, EventArgs e)
        {
            var d = (ISPDownloader)EditorSupport.Field(MainFrame.mRogicEditor, "mIspDownloader");
            if (d != null)
                d.Load -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), d, typeof(ISPDownloader).GetMethod("Form1_Load", BindingFlags.NonPublic | BindingFlags.Instance));
        }

        [Fact]
        public void DownloadButtonAndF8HandTheBuiltHexToTheDownloader()
        {
            MainFrame f = OpenEditor();
            MainFrame.mRogicEditor.EnabledChanged += NoPortSearch;
            try
            {
                Assert.Equal(new[] { "ISPDownloader" }, EditorSupport.Answering(() => EditorSupport.Call(MainFrame.mRogicEditor, "mStripDownBtn_Click", null, EventArgs.Empty)));
                var first = (ISPDownloader)EditorSupport.Field(MainFrame.mRogicEditor, "mIspDownloader");
                Assert.Equal(Hex, first.mProjectPath);
                Assert.True(File.Exists(Hex));
                Assert.Null(EditorSupport.Field(first, "mPortThread"));

                EditorMode();
                Assert.Equal(new[] { "ISPDownloader" }, EditorSupport.Answering(() => Key(Keys.F8)));
                var second = (ISPDownloader)EditorSupport.Field(MainFrame.mRogicEditor, "mIspDownloader");
                Assert.NotSame(first, second);
                Assert.Equal(Hex, second.mProjectPath);
                Assert.Null(EditorSupport.Field(second, "mPortThread"));
            }
            finally { Close(f); }
        }

        /// <summary>
        /// F8 in the editor's window after its Build: the downloader's own port search finds the
        /// programmer stand-in, and its download and read-back leave the built hex in the
        /// programmer's flash, with the fuses and the lock byte; the window reports completion.
        /// </summary>
        [Fact]
        public void F8DownloadsTheBuiltHexIntoTheProgrammer()
        {
            MainFrame f = OpenEditor();
            try
            {
                using (var programmer = new ProgrammerRig(40))
                {
                    ISPDownloader isp = null;
                    Assert.Equal(new[] { "ISPDownloader", "Download Complete" }, BuildAndPressF8(d => isp = d, EditorSupport.Answer(DialogResult.OK)));
                    byte[] image = File.ReadAllLines(Hex).Where(l => l.Substring(7, 2) == "00").SelectMany(l =>
                        Enumerable.Range(0, Convert.ToInt32(l.Substring(1, 2), 16)).Select(i => Convert.ToByte(l.Substring(9 + 2 * i, 2), 16))).ToArray();
                    Assert.True(image.Length > 100);
                    Assert.Equal(image, programmer.Flash.Take(image.Length));
                    Assert.Equal(new byte[] { 0xBF, 0xC1 }, new[] { programmer.Fuses[0xA0], programmer.Fuses[0xA8] });
                    Assert.Equal((byte)0xF0, programmer.Lock);
                    Assert.EndsWith("LockProgram...\nLeavingProgram...\nDownload Complete...\n", isp.mISPDownloadStateText.Text);
                }
            }
            finally { Close(f); }
        }

        /// <summary>A programmer with another chip's signature: the downloader says so and writes no page.</summary>
        [Fact]
        public void F8StopsAtAnotherChipsSignature()
        {
            MainFrame f = OpenEditor();
            try
            {
                using (var programmer = new ProgrammerRig(41) { Signature = new byte[] { 0x1E, 0x94, 0x03 } })
                {
                    ISPDownloader isp = null;
                    var seen = BuildAndPressF8(d => isp = d, g => { EditorSupport.Answer(DialogResult.OK)(g); isp.BeginInvoke((Action)isp.Close); });
                    Assert.Equal(new[] { "ISPDownloader", MainFrame.mResource.GetString("STR_DEVICE_NOT_MATCH") }, seen);
                    Assert.Equal(new[] { "01", "10", "1B", "1B", "1B" }, programmer.Commands);
                    Assert.All(programmer.Flash, b => Assert.Equal(0xFF, b));
                }
            }
            finally { Close(f); }
        }

        /// <summary>Builds in the editor's window, then presses F8 there; shown gets the downloader
        /// window, message the box its worker shows. Returns the forms seen.</summary>
        static List<string> BuildAndPressF8(Action<ISPDownloader> shown, Action<Form> message)
        {
            EditorSupport.Answering(() => EditorSupport.Call(MainFrame.mRogicEditor, "mStripBuildBtn_Click", null, EventArgs.Empty));
            EditorMode();
            return EditorSupport.Drive(60, () => Key(Keys.F8), d => shown((ISPDownloader)d), message);
        }

        [Fact]
        public void HexImageIsReadIntoZeroFilledBuffer()
        {
            Directory.CreateDirectory(Dir);
            File.WriteAllText(Hex, ":1000000012C02CC02BC0ADC229C028C039C226C026\n:0C09D60001073F065B4F666D7D077F6FD9\n:040000030000005E9B\n:00000001FF\n");
            using (var isp = new ISPDownloader(Hex))
            {
                EditorSupport.Call(isp, "GetBody");
                var image = (byte[])EditorSupport.Field(isp, "mRHFBodyByte");
                Assert.Equal(8193, image.Length);
                Assert.Equal("12C02CC02BC0ADC229C028C039C226C001073F065B4F666D7D077F6F", BitConverter.ToString(image, 0, 28).Replace("-", ""));
                Assert.All(image.Skip(28), b => Assert.Equal(0, b));
            }
        }

        [Fact]
        public void FramesCarrySequenceAndXorOfTheirOwnBytes()
        {
            using (var p = new Programmer())
            {
                byte[] enter = { 0x10, 0xC8, 0x64, 0x19, 0x20, 0x00, 0x53, 0x03, 0xAC, 0x53, 0x00, 0x00 };
                p.Isp.MakeBodyMsg(12, (byte[])enter.Clone());
                byte[] frame = p.Read(400);
                Assert.Equal(new byte[] { 0x1B, 0x00, 0x00, 0x0C, 0x0E }.Concat(enter).Concat(new byte[] { 0x33 }), frame.Take(18));
                Assert.All(frame.Skip(18), b => Assert.Equal(0, b));

                p.Reply(0x01, 0x00, 0x08, 0x41, 0x56, 0x52, 0x49, 0x53, 0x50, 0x5F, 0x32);
                p.Isp.MakeBodyMsg(1, new byte[] { 0x01 });
                frame = p.Read(400);
                Assert.Equal(new byte[] { 0x1B, 0x01, 0x00, 0x01, 0x0E, 0x01, 0x14 }, frame.Take(7));
                Assert.All(frame.Skip(7), b => Assert.Equal(0, b));
                Assert.Equal(0x14, p.Isp.ChkSum(frame.Take(6).ToArray()));
            }
        }

        [Fact]
        public void ProgrammerRepliesFindTheATmega8AndFillTheReadBack()
        {
            using (var p = new Programmer())
            {
                p.Reply(0x01, 0x00, 0x08, 0x41, 0x56, 0x52, 0x49, 0x53, 0x50, 0x5F, 0x32); // "AVRISP_2"
                Assert.True((bool)EditorSupport.Field(p.Isp, "mConnected"));
                p.Reply(0x10, 0x00);
                Assert.True((bool)EditorSupport.Field(p.Isp, "mFlagEnteringProg"));
                foreach (byte sign in new byte[] { 0x1E, 0x93, 0x07 })
                    p.Reply(0x1B, 0x00, sign, 0x00);
                Assert.True((bool)EditorSupport.Field(p.Isp, "mRobotConnected"));
                Assert.Equal("ATmega8", EditorSupport.Field(p.Isp, "mDeviceName"));
                Assert.Equal((byte)64, EditorSupport.Field(p.Isp, "mPageSize"));
                Assert.Equal((byte)2, EditorSupport.Field(p.Isp, "mFuseCount"));
                Assert.Equal(8192, ((byte[])EditorSupport.Field(p.Isp, "mReadHex")).Length);

                byte[] flash = Enumerable.Range(0, 256).Select(i => (byte)(i * 7 + 1)).ToArray();
                p.Split = 100;      // the long read-back reply arrives in two pieces
                Assert.Empty(EditorSupport.Drive(() => p.Reply(new byte[] { 0x14, 0x00 }.Concat(flash).Concat(new byte[] { 0x00 }).ToArray())));
                p.Split = 0;
                Assert.Equal(flash, ((byte[])EditorSupport.Field(p.Isp, "mReadHex")).Take(256));
                p.Reply(0x19, 0x00, 0x00);
                Assert.True((bool)EditorSupport.Field(p.Isp, "mFlagDownloadComplete"));
                Assert.Equal((byte)7, EditorSupport.Field(p.Isp, "mStep"));
            }
        }

        [Fact]
        public void FailedForeignOrCorruptRepliesAreRefused()
        {
            using (var p = new Programmer())
            {
                p.Reply(0x01, 0x00, 0x08, 0x53, 0x54, 0x4B, 0x35, 0x30, 0x30, 0x5F, 0x32); // "STK500_2"
                Assert.False((bool)EditorSupport.Field(p.Isp, "mConnected"));
                p.Reply(0x10, 0xC0);
                Assert.False((bool)EditorSupport.Field(p.Isp, "mFlagEnteringProg"));
                Assert.Equal((byte)1, EditorSupport.Field(p.Isp, "mStep"));
                foreach (byte sign in new byte[] { 0x1E, 0x94, 0x03 })
                    p.Reply(0x1B, 0x00, sign, 0x00);
                Assert.Equal("", EditorSupport.Field(p.Isp, "mDeviceName"));
                Assert.Equal((byte)0, EditorSupport.Field(p.Isp, "mPageSize"));

                p.Corrupt = true;
                var seen = EditorSupport.Answering(() => p.Reply(0x10, 0x00), DialogResult.OK);
                Assert.Equal(new[] { MainFrame.mResource.GetString("STR_WRONG_DATA_DOWNLOAD_FAIL") }, seen);
                Assert.False((bool)EditorSupport.Field(p.Isp, "mFlagEnteringProg"));
            }
        }

        /// <summary>A programmer on the master side of a pseudo-terminal; the downloader's port is
        /// opened on the slave side.</summary>
        sealed class Programmer : IDisposable
        {
            public readonly ISPDownloader Isp;
            readonly Pty mPty = new Pty();
            public bool Corrupt;
            public int Split;

            public Programmer()
            {
                if (MainFrame.mResource == null)
                    MainFrame.mResource = new ResourceManager("NewRogic.ENG", typeof(MainFrame).Assembly);
                Isp = new ISPDownloader(Hex);
                Isp.mIsp.PortName = mPty.Path;
                Isp.mIsp.Open();
            }

            public byte[] Read(int n)
            {
                var got = new byte[n];
                int have = 0;
                for (int i = 0; i < 200 && have < n; i++)
                {
                    var buf = new byte[n - have];
                    int r = mPty.Read(buf);
                    if (r > 0) { Array.Copy(buf, 0, got, have, r); have += r; }
                    else Thread.Sleep(10);
                }
                Assert.Equal(n, have);
                return got;
            }

            /// <summary>Frames body as the programmer does (its sequence byte echoed, the XOR last, made
            /// wrong when Corrupt is set) and hands it to the downloader's receive handler, in two
            /// pieces when Split is set.</summary>
            public void Reply(params byte[] body)
            {
                var frame = new byte[] { 0x1B, (byte)EditorSupport.Field(Isp, "mStep"), (byte)(body.Length >> 8), (byte)body.Length, 0x0E }.Concat(body).ToList();
                frame.Add(frame.Aggregate((byte)0, (x, b) => (byte)(x ^ b)));
                if (Corrupt)
                    frame[frame.Count - 1] ^= 0xFF;
                foreach (byte[] piece in Split > 0 ? new[] { frame.Take(Split).ToArray(), frame.Skip(Split).ToArray() } : new[] { frame.ToArray() })
                {
                    mPty.Write(piece);
                    for (int i = 0; i < 200 && Isp.mIsp.BytesToRead < piece.Length; i++)
                        Thread.Sleep(5);
                    EditorSupport.Call(Isp, "Isp_DataReceived", null, null);
                }
            }

            public void Dispose()
            {
                Isp.mIsp.Close();
                Isp.Dispose();
                mPty.Dispose();
            }
        }
    }
}
