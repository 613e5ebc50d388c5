/*
 * Tests of the print pages (context menu PrintScreen), the Mode menu (the programs it starts and the
 * virtual remotes it opens), the Web button, the About box and the language choice, driven through
 * MainFrame's own handlers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ChipsDialogue;
using Garvoro.ClientArea.Comment;
using IPressCounter;
using Microsoft.Win32;
using NewRogic;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test starts its own editor and disposes it in finally, driving MainFrame's private
    /// handlers through EditorSupport.Call; modal windows are handled through Driving or
    /// EditorSupport.Answering rather than by hand.
    /// </summary>
    public class MenuTests
    {
        /// <summary>
        /// A single left click at (5, 5), used both on MainFrame's handlers and on the Mode menu's
        /// pictures.
        /// </summary>
        static readonly MouseEventArgs Left = new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);

        /// <summary>
        /// Runs the action while each of the (at most two) modal forms it opens is handed to act,
        /// which leaves the closing to the program; true when none was still open after 5 s.
        /// </summary>
        static bool Driving(Action action, Action<Form> act)
        {
            // The same act is passed for both the first and the second modal form, and the test
            // tells them apart by type; Drive's report holds "stuck" when a form outlived the
            // wait.
            return !EditorSupport.Drive(action, act, act).Contains("stuck");
        }

        /// <summary>
        /// Presses and releases Mode menu item 0 Robot, 1 BT, 2 RC12 or 3 RC10 (the Robot item's
        /// release goes to the ISP prompt its press opens).
        /// </summary>
        static void ModeItem(Form menu, int item)
        {
            PictureBox pic = ((PictureBox[])EditorSupport.Field(menu, "pic_Menu"))[item];
            EditorSupport.Call(menu, "pic_Menu_MouseDown", pic, Left);
            // The Robot item gets only the press, because its release belongs to the ISP prompt
            // that the press opens; the caller answers that prompt with Return.
            if (item != 0) EditorSupport.Call(menu, "pic_Menu_MouseUp", pic, Left);
        }

        /// <summary>Counts the chips (coloured runs at least 20 pixels high) down column x of a page.</summary>
        static int ChipsOn(Bitmap page, int x)
        {
            // A pixel counts as coloured when its highest and lowest channels differ by more than
            // 60: grey (128,128,128) gives 0 and is skipped, while pure blue gives 255 and counts.
            int runs = 0, height = 0;
            // The loop runs one step past the last row and reads that step as white, so a run that
            // reaches the bottom edge is still closed and counted.
            for (int y = 0; y <= page.Height; y++)
            {
                Color c = y < page.Height ? page.GetPixel(x, y) : Color.White;
                if (Math.Max(c.R, Math.Max(c.G, c.B)) - Math.Min(c.R, Math.Min(c.G, c.B)) > 60) height++;
                else { if (height >= 20) runs++; height = 0; }
            }
            // Runs shorter than 20 pixels, such as text or lines, are dropped.
            return runs;
        }

        [Fact]
        public void PrintPagesHoldSixteenChipsEachAndTheComment()
        {
            string rpj = Path.Combine(Path.GetTempPath(), "MenuTestsPrint.rpj");
            // Twenty DELAY chips and a comment at 520,300; with the start chip the column holds 21
            // chips, which the test expects as pages of 16 and 5.
            File.WriteAllText(rpj, "RogicCode\n004\nMAIN\n{\n" + string.Concat(Enumerable.Repeat("DELAY    1.0\n", 20))
                + "}\n\nCOMMENT\nPOINT 520 300\nMemo first comment\n");
            MainFrame form = EditorSupport.StartEditor(rpj);
            try
            {
                var print = new PrintScreenShot(form);
                EditorSupport.Answering(() => print.ShowDlg());
                var doc = (PrintDocument)EditorSupport.Field(print, "mPrintDoc");
                Point memo = ((Comment)MainFrame.mCommentArray[0]).PrintLocation;
                // Five pixels inside the start chip's column, with the same 150-pixel left shift
                // that the comment check applies to memo.X.
                int chipX = form.mStartChip.Location.X - 150 + 5;
                // The preview draws the pages, and its Print button draws them again.
                for (int run = 0; run < 2; run++)
                {
                    // Restarts the document before each run, as a print job would, so both runs
                    // must produce the same two pages.
                    EditorSupport.Call(doc, "OnBeginPrint", new PrintEventArgs());
                    var pages = new List<Bitmap>();
                    PrintPageEventArgs e;
                    do
                    {
                        // A4 in hundredths of an inch (8.27 x 11.69), with 100-unit margins on
                        // every side.
                        var page = new Bitmap(827, 1169);
                        Graphics g = Graphics.FromImage(page);
                        g.Clear(Color.White);
                        e = new PrintPageEventArgs(g, new Rectangle(100, 100, 627, 969), new Rectangle(0, 0, 827, 1169), null);
                        EditorSupport.Call(print, "mPrintDoc_PrintPage", doc, e);
                        pages.Add(page);
                    } while (e.HasMorePages && pages.Count < 5);
                    Assert.Equal(new[] { 16, 5 }, pages.Select(p => ChipsOn(p, chipX)));
                    int ink = 0;
                    // Counts dark pixels in a 120 x 16 box at the comment's print location; more
                    // than 20 means its text was drawn.
                    for (int x = memo.X - 150; x < memo.X - 30; x++)
                        for (int y = memo.Y; y < memo.Y + 16; y++)
                            if (pages[0].GetPixel(x, y).GetBrightness() < 0.4) ink++;
                    Assert.True(ink > 20, "comment not drawn");
                }
            }
            finally { form.Dispose(); }
        }

        [Theory]
        [InlineData(0, "FirmDownload/FirmDownload.exe")]
        [InlineData(1, "Bluetooth/BTPairingTool.exe")]
        public void ModeItemStartsTheProgramLaidOutBesideTheEditor(int item, string program)
        {
            MainFrame form = EditorSupport.StartEditor();
            string dir = Path.GetDirectoryName(typeof(MainFrame).Assembly.Location);
            string cwd = Environment.CurrentDirectory;
            // Relative program paths resolve against the assembly's folder; the old directory is
            // restored in finally.
            Environment.CurrentDirectory = dir;
            var started = new List<string[]>();
            try
            {
                Assert.True(Driving(() => EditorSupport.Call(form, "ModeMenu_MouseClick", form, Left), f =>
                {
                    if (f is Dlg_MenuMode) ModeItem(f, item);
                    else if (f is MsgDlg_IspMsg) EditorSupport.Call(f, "form_keydown", f, new KeyEventArgs(Keys.Return));
                }), "the menu stayed open");
                // Children of this process: pid, then the command line (mono and the .exe), once the child has started it.
                for (int i = 0; i < 100 && !started.Any(p => p[1].EndsWith(program)); i++, System.Threading.Thread.Sleep(50))
                {
                    started.Clear();
                    foreach (string proc in Directory.GetDirectories("/proc").Where(d => char.IsDigit(Path.GetFileName(d)[0])))
                    {
                        string stat = null;
                        try { stat = File.ReadAllText(proc + "/stat"); } catch (IOException) { }
                        // In /proc/<pid>/stat, the text after the last ")" of the command name
                        // starts with the state and then the parent pid; LastIndexOf copes with
                        // names that contain ")".
                        if (stat == null || stat.Substring(stat.LastIndexOf(')') + 2).Split(' ')[1] != Process.GetCurrentProcess().Id.ToString()) continue;
                        // cmdline is NUL-separated, and under mono the second entry is the .exe.
                        string[] cmd = File.ReadAllText(proc + "/cmdline").Split('\0');
                        if (cmd.Length > 1 && cmd[1].EndsWith(".exe")) started.Add(new[] { Path.GetFileName(proc), cmd[1].Replace('\\', '/') });
                    }
                }
                // Exactly one child is expected, at the folder-relative path.
                Assert.Equal(new[] { Path.Combine(dir, program) }, started.Select(p => p[1]));
            }
            finally
            {
                // Children found by the scan are killed even when the assertion fails.
                foreach (string[] p in started) Process.GetProcessById(int.Parse(p[0])).Kill();
                Environment.CurrentDirectory = cwd;
                form.Dispose();
            }
        }

        [Fact]
        public void WebStartsTheBrowserWithTheKitsAddress()
        {
            // The browser stand-in (stubs/browser, put where Mono looks for iexplore.exe) records each address it is started with.
            string record = Path.Combine(Path.GetTempPath(), "MenuTestsWeb.txt");
            // Removed first, so that only addresses from this run are read.
            File.Delete(record);
            Environment.SetEnvironmentVariable("IEXPLORE_RECORD", record);
            MainFrame form = EditorSupport.StartEditor();
            try
            {
                EditorSupport.Call(form, "WWW_MouseClick", form, Left);
                // Waits up to 5 s for the file to end in a newline, so a half-written line is not
                // read.
                for (int i = 0; i < 100 && !(File.Exists(record) && File.ReadAllText(record).EndsWith("\n")); i++) System.Threading.Thread.Sleep(50);
                // Exactly one start with one address.
                Assert.Equal(new[] { "http://www.robotkit.example" }, File.ReadAllLines(record));
            }
            finally { form.Dispose(); }
        }

        [Theory]
        [InlineData(2)]
        [InlineData(3)]
        public void ModeRemoteKeyPressesReachItsCounter(int item)
        {
            MainFrame form = EditorSupport.StartEditor();
            // Starts at -1, so a counter window that never appeared fails the assertion.
            int count = -1;
            try
            {
                Assert.True(Driving(() => EditorSupport.Call(form, "ModeMenu_MouseClick", form, Left), f =>
                {
                    if (f is Dlg_MenuMode) ModeItem(f, item);
                    else if (f is ICountControl)
                    {
                        // The keys sit on the form's first child control.
                        Control.ControlCollection keys = f.Controls[0].Controls;
                        ((Button)keys["key_UP"]).PerformClick();
                        ((Button)keys["key_V"]).PerformClick();
                        count = ((ICountControl)f).GetPressedCount();
                        ((Button)keys["key_Close"]).PerformClick();
                    }
                }), "a window stayed open");
                // UP and V are both accepted, so the count is two.
                Assert.Equal(2, count);
            }
            finally { form.Dispose(); }
        }

        [Fact]
        public void AboutClosesOnAClick()
        {
            MainFrame form = EditorSupport.StartEditor();
            try
            {
                Assert.True(Driving(() => EditorSupport.Call(form, "HelpMenu_MouseClick", form, Left), f =>
                {
                    // A press and then a cursor move inside the box; only the box itself can close
                    // it, since act never calls Close.
                    EditorSupport.Call(f, "OnMouseDown", Left);
                    Cursor.Position = f.PointToScreen(new Point(50, 50));
                    Cursor.Position = f.PointToScreen(new Point(60, 60));
                }), "About stayed open");
            }
            finally
            {
                // Parks the cursor at the screen's bottom-right corner, away from the points this
                // test moved it to.
                Cursor.Position = new Point(Screen.PrimaryScreen.Bounds.Right - 1, Screen.PrimaryScreen.Bounds.Bottom - 1);
                form.Dispose();
            }
        }

        [Fact]
        public void RegistryLanguageLoadsThatLanguagesStrings()
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Galbetro\Rogic");
            // The earlier value is kept, so the finally block can restore it or remove the value
            // the test added.
            object old = key.GetValue("Language");
            key.SetValue("Language", MainFrame.RUS);
            MainFrame form = null;
            try
            {
                form = EditorSupport.StartEditor();
                // Every exit prompt is answered No, so the editor stays open; the strings shown
                // are collected.
                List<string> seen = EditorSupport.Answering(() => EditorSupport.Call(form, "Exit_MouseClick", form, Left), DialogResult.No, DialogResult.No);
                // The exit question in Russian proves the strings came from the language read from
                // the registry.
                Assert.Contains("Выйти из программы?", seen);
                // The chip images follow the same language choice.
                Assert.Equal("/ChipImg/RUS", MainFrame.mChipImgPath);
            }
            finally
            {
                if (old == null) key.DeleteValue("Language", false);
                else key.SetValue("Language", old);
                if (form != null) form.Dispose();
            }
        }
    }
}
