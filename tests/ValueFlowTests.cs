/*
 * Tests of values written one way and read another: the program kept through .rpj save and
 * reopen and through undo/redo, File > New, the restored last session, comments moved or
 * cancelled, Escape in a menu dialog and Exit answered "save". Each drives MainFrame's own
 * handlers and the dialogs they open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using ChipsDialogue;
using Garvoro.ClientArea.BaseChip;
using Garvoro.ClientArea.BaseChip.SubChips;
using Garvoro.ClientArea.Comment;
using NewRogic;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test drives MainFrame through its own private handlers by name and answers the dialogs
    /// they open, and the asserts then read the chips and comments that MainFrame keeps in static
    /// arrays.
    /// </summary>
    public class ValueFlowTests
    {
        /// <summary>
        /// The folder under the system temp path where the test programs and their saved .rpj
        /// copies are written; every test in this class shares it.
        /// </summary>
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "ValueFlowTests");

        /// <summary>
        /// A program opened with the Korean strings (localized colour names) is written and read
        /// back through the .rpj file, or through SnapShot by a comment added, Ctrl+Z and Ctrl+Y
        /// (under a comma-decimal culture): port and key lists, a bare IF, an IF of two variables,
        /// a constant then a variable (also one not yet known), a WHILE of a known and an unknown
        /// variable, the colour, the delay and random times, and the comments' words (the last
        /// comment ending the file with one word) must all come back.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ProgramComesBackFromSaveAndFromUndoRedo(bool undo)
        {
            // The Chip numbers asserted below look up chips that come from these lines; PORT_ON 1
            // 3 must come back as flags at indexes 0 and 2, and KEY8 2 5 as keys 1 and 4, each one
            // less than the number written.
            MainFrame form = EditorSupport.StartWith(Dir, "MAIN\n{\nVAR    a = 3\nVAR    b = 4\nPORT_ON    1  3\nPORT_OFF    2  4\n" +
                "REMOCON    (INPUT_PORT 1)\n{\nKEY  1  3\n}\nREMOCON8Key    (INPUT_PORT 1)\n{\nKEY8  2  5\n}\n" +
                "BTREMOCON\n{\nBTKEY  1  11\n}\nBTREMOCON10\n{\nBT10KEY  3  12\n}\nIF\n{\nDELAY    1.0\n}\nelse\n{\n}\nIF     (b == a)\n{\n}\nelse\n{\n}\n" +
                "CALCULATE    a = 5 + b\nCALCULATE    a = 5 + 0\nCALCULATE    a = -5 * b\nColor_SENSOR (INPUT_PORT 2) Blue\n{\n}\n" +
                "CALCULATE    a = 5 + c\nWHILE    (a == d)\n{\n}\nRAND (INPUT_DELAY 15) ON\n{\n}\n}\nCOMMENT\nPOINT 500 200\nnote hello big world\nCOMMENT\nPOINT 500 400\nmemo one\n");
            // MainFrame.mResource is static, so the strings in use are kept here and put back in
            // the finally block; otherwise later tests would run with the Korean strings.
            ResourceManager strings = MainFrame.mResource;
            try
            {
                // The program is opened only after the switch, so the colour names are read with
                // the localized strings.
                MainFrame.mResource = new ResourceManager("NewRogic.KOR", typeof(MainFrame).Assembly);
                form.Menu_File_Open(Path.Combine(Dir, "in.rpj"));
                if (undo)
                {
                    // Adding a comment gives the undo history a step, so Ctrl+Z and Ctrl+Y have
                    // something to undo and redo; the redo rebuilds the whole program from the
                    // snapshot.
                    AddComment(form, "x");
                    System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
                    // de-DE writes decimals with a comma, yet the delay and random times are still
                    // expected back as "1.0" and "1.5".
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                    try
                    {
                        Key(form, Keys.Control | Keys.Z);
                        Key(form, Keys.Control | Keys.Y);
                    }
                    finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
                }
                else
                {
                    form.FileName = Path.Combine(Dir, "out.rpj");
                    // Saving under a FileName shows a dialog, and it is answered OK.
                    EditorSupport.Answering(() => form.Menu_File_Save(true), DialogResult.OK);
                    // The negative constant must be written out as typed, sign and operator
                    // included, before the file is reopened.
                    Assert.Contains("CALCULATE    a = -5 * b", File.ReadAllText(Path.Combine(Dir, "out.rpj")));
                    form.Menu_File_Open(Path.Combine(Dir, "out.rpj"));
                }
                // PORT_OFF 2 4 must come back as flags 1 and 3 on the next line, and REMOCON's KEY
                // 1 3 as 0 and 2.
                Assert.Equal(new[] { true, false, true, false, false }, ((On)EditorSupport.Chip(60)).GetOnOffDlg.ChkFlag);
                Assert.Equal(new[] { false, true, false, true, false }, ((Off)EditorSupport.Chip(70)).GetOnOffDlg.ChkFlag);
                Assert.Equal(new[] { true, false, true, false, false }, ((RemoteControl)EditorSupport.Chip(150)).GetRemoteControlDlg.ImgFlag);
                var key8 = ((RemoteControl8Key)EditorSupport.Chip(151)).GetRemoteControlDlg;
                Assert.Equal(new[] { 1, 4 }, Enumerable.Range(0, 8).Where(key8.getPressedKey));
                // BTKEY 1 11 becomes indexes 0 and 10, and BT10KEY 3 12 becomes 2 and 11.
                Assert.Equal(new[] { 0, 10 }, Pressed(((BluetoothControl)EditorSupport.Chip(152)).GetRemoteControlDlg.ImgFlag));
                Assert.Equal(new[] { 2, 11 }, Pressed(((BluetoothControl10Key)EditorSupport.Chip(153)).GetRemoteControlDlg.ImgFlag));
                Assert.True(((IfElse)EditorSupport.Chip(140)).GetIfElseDlg.ChkFlag);
                // The inner chip of the bare IF must keep its kind; it is the Delay whose text is
                // checked further down.
                Assert.Equal(100, ((BaseChip)EditorSupport.Chip(140).FirstArray[0]).GetSubChipKind);
                // The last IfElse comes from IF (b == a); its first combo is skipped, and the
                // other two must hold b and a in the written order.
                Assert.Equal(new[] { "b", "a" }, MainFrame.mLinkedChipArray.OfType<IfElse>().Last().GetIfElseDlg.ComIfElse.Skip(1).Select(c => c.Text));
                // Calculate chips are taken in program order, so calc[0] to calc[3] match the four
                // CALCULATE lines.
                var calc = MainFrame.mLinkedChipArray.OfType<Calculate>().Select(c => c.GetCalculateDlg).ToArray();
                Assert.Equal("b", calc[0].ComCal[1].Text);
                // In a = 5 + 0 the literal 0 must come back as text, with its combo at index 1,
                // the same index the literal -5 gets below.
                Assert.Equal(1, calc[1].ComCal[1].SelectedIndex);
                Assert.Equal("0", calc[1].TxtCal[1].Text);
                Assert.Equal(new[] { "1", "-5", "b" }, new[] { calc[2].ComCal[0].SelectedIndex.ToString(), calc[2].TxtCal[0].Text, calc[2].ComCal[1].Text });
                // The constant -5 must not have been added to the variable list while it was read.
                Assert.DoesNotContain(MainFrame.mVarArray.Cast<MainFrame.VarInformation>(), v => v.mName == "-5");
                // Blue, read back with the Korean strings loaded, must select colour index 4.
                Assert.Equal(4, ((ColorSensor)EditorSupport.Chip(164)).GetColorSensorDlg.ComboColor.SelectedIndex);
                // c was never declared with VAR, yet it must still come back as the second
                // operand.
                Assert.Equal("c", calc[3].ComCal[1].Text);
                Assert.Equal(new[] { "a", "d" }, ((While)EditorSupport.Chip(120)).GetWhileDlg.ComWhile.Select(c => c.Text));
                Assert.Equal("1.0", ((Delay)EditorSupport.Chip(140).FirstArray[0]).GetDelayDlg.TxtDelay.Text);
                // The 15 written in the RAND line must show as 1.5.
                Assert.Equal("1.5", ((Rand)EditorSupport.Chip(180)).GetRandDlg.TxtRandom.Text);
                // The first word after each COMMENT's POINT line is the name, so only the rest is
                // the text; Take(2) skips the comment added by the undo run.
                Assert.Equal(new[] { "hello big world", "one" }, MainFrame.mCommentArray.Cast<Comment>().Take(2).Select(c => c.CommentText));
            }
            finally
            {
                form.Dispose();
                MainFrame.mResource = strings;
            }
        }

        /// <summary>
        /// After File > New the editor's Save button asks for a file, and printing after a wheel
        /// step puts the new Start chip back where the scroll bar says.
        /// </summary>
        [Fact]
        public void NewProgramSavesFromTheEditorAndPrintsFromItsStartChip()
        {
            MainFrame form = Open("DELAY    1.0");
            try
            {
                // Item 0 of the File menu is New.
                FileMenu(form, 0);
                // The editor's Save handler is called directly, and every dialog it opens is
                // answered Cancel.
                List<string> seen = EditorSupport.Answering(() => EditorSupport.Call(MainFrame.mRogicEditor, "mStripSaveBtn_Click", null, EventArgs.Empty), DialogResult.Cancel);
                Assert.Equal(new[] { "DialogForm" }, seen);
                // A wheel delta of -120 is one step, which scrolls the view before anything is
                // printed.
                EditorSupport.Call(form, "MainFrame_MouseWheel", form, new MouseEventArgs(MouseButtons.None, 0, 400, 300, -120));
                ContextMenuStrip menu = (ContextMenuStrip)EditorSupport.Field(form, "mStripMenu");
                // The print item is pressed, and Answering closes whatever dialogs it opens.
                EditorSupport.Answering(() => EditorSupport.Call(form, "mProgramViewerStripMenu_ItemClicked", menu, new ToolStripItemClickedEventArgs(menu.Items[1])));
                // After printing, the Start chip must be back at the location MainFrame records
                // for it.
                Assert.Equal(form.mStartChipLocation, ((BaseChip)MainFrame.mLinkedChipArray[0]).Location);
            }
            finally { form.Dispose(); }
        }

        [Fact]
        public void RestoredLastSessionHasOneStartChip()
        {
            // An editor is started and disposed first; the session file is then written under
            // MainFrame.mPath.
            EditorSupport.StartEditor().Dispose();
            File.WriteAllText(Path.Combine(MainFrame.mPath, "recent"), "RogicCode\n004\nMAIN\n{\nDELAY    1.0\nDELAY    2.0\n}\n");
            // The static chip list still holds the disposed editor's chips, so it is emptied
            // before the new form loads.
            MainFrame.mLinkedChipArray.Clear();
            MainFrame form = new MainFrame();
            try
            {
                // Showing the form asks whether to restore the last session, and Yes is answered;
                // DoEvents lets the load finish before the check.
                EditorSupport.Answering(() => { form.Show(); Application.DoEvents(); }, DialogResult.Yes);
                // Kind 0 must appear only once, followed by the two DELAY lines; a second Start
                // chip would add another 0.
                Assert.Equal(new[] { 0, 100, 100 }, MainFrame.mLinkedChipArray.Cast<BaseChip>().Select(c => c.GetSubChipKind));
            }
            finally { form.Dispose(); }
        }

        /// <summary>A dragged comment is printed where it now lies; a cancelled one leaves nothing to undo into.</summary>
        [Fact]
        public void CommentIsPrintedWhereDraggedAndGoneWhenCancelled()
        {
            MainFrame form = EditorSupport.StartEditor();
            try
            {
                AddComment(form, "note");
                Comment comment = (Comment)Assert.Single(MainFrame.mCommentArray);
                Label label = comment.Controls.OfType<Label>().Single();
                // The label is dragged from (5, 5) to (45, 65), a move of (40, 60), so the comment
                // added at (400, 300) must end at (440, 360).
                EditorSupport.Call(comment, "mLabel_MouseDown", label, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                EditorSupport.Call(comment, "mLabel_MouseMove", label, new MouseEventArgs(MouseButtons.Left, 0, 45, 65, 0));
                EditorSupport.Call(comment, "mLabel_MouseUp", label, new MouseEventArgs(MouseButtons.Left, 1, 45, 65, 0));
                Assert.Equal(new Point(440, 360), comment.Location);
                Assert.Equal(comment.Location, comment.PrintLocation);

                // A cancelled name dialog must leave the first comment as the only one.
                AddComment(form, null);
                Assert.Same(comment, Assert.Single(MainFrame.mCommentArray));
                AddComment(form, "other");
                // One undo must remove "other" and leave the dragged "note" in place.
                Key(form, Keys.Control | Keys.Z);
                Assert.Equal("note", ((Comment)Assert.Single(MainFrame.mCommentArray)).CommentName);
            }
            finally { form.Dispose(); }
        }

        [Fact]
        public void EscapeClosesTheFileMenuBeforeAnyChipDialog()
        {
            MainFrame form = EditorSupport.StartEditor();
            // CopyChip holds a chip before the menu opens; Escape must still close the menu
            // without an exception.
            BaseForm.CopyChip = new BaseChip();
            Exception error = null;
            bool closed = false;
            // The menu click does not return while the dialog is open, so a 50 ms timer finds the
            // dialog and sends Escape from inside its message loop.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Dlg_MenuFile d = Application.OpenForms.OfType<Dlg_MenuFile>().FirstOrDefault(f => f.Visible);
                if (d == null) return;
                // The timer stops at the first visible dialog, so Escape is sent only once.
                timer.Stop();
                d.BeginInvoke((Action)(() =>
                {
                    try { EditorSupport.Call(d, "form_keydown", d, new KeyEventArgs(Keys.Escape)); closed = !d.Visible; }
                    catch (Exception ex) { error = ex; }
                    finally { if (d.Visible) d.Close(); }
                }));
            };
            try
            {
                timer.Start();
                EditorSupport.Call(form, "FileMenu_MouseClick", form, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                Assert.Null(error);
                Assert.True(closed);
            }
            finally { timer.Dispose(); form.Dispose(); }
        }

        /// <summary>Exit, by the Exit button or File > Exit, with "save" answered saves, asks to exit, and closes.</summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ExitAnsweredSaveSavesAndExits(bool button)
        {
            MainFrame form = Open("DELAY    1.0");
            try
            {
                string file = Path.Combine(Dir, "exit.rpj");
                // Deleting the file first means File.Exists can only pass if the exit path saved
                // it.
                File.Delete(file);
                form.FileName = file;
                // With SaveFlag false, the exit path asks about saving first, as the recorded
                // prompts show.
                form.SaveFlag = false;
                bool closed = false;
                form.FormClosed += (s, e) => closed = true;
                Action exit = () => EditorSupport.Call(form, "Exit_MouseClick", form, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                // Four answers are queued, but only the three prompts below may be seen, in that
                // order, whether exit comes from the button or from File menu item 4.
                List<string> seen = button ? EditorSupport.Answering(exit, DialogResult.Yes, DialogResult.OK, DialogResult.Yes, DialogResult.Yes)
                    : FileMenu(form, 4, DialogResult.Yes, DialogResult.OK, DialogResult.Yes, DialogResult.Yes);
                // The expected prompts are read from the resource strings in use, so the check
                // holds under any loaded language.
                Assert.Equal(new[] { "STR_CONTROL_SAVE", "STR_SAVE", "STR_CONTROL_EXIT" }.Select(MainFrame.mResource.GetString), seen);
                Assert.True(File.Exists(file));
                // DoEvents lets the close finish and raise FormClosed.
                Application.DoEvents();
                Assert.True(closed);
            }
            finally { form.Dispose(); }
        }

        static MainFrame Open(string body)
        {
            return EditorSupport.StartWith(Dir, "MAIN\n{\n" + body + "\n}\n");
        }

        static IEnumerable<int> Pressed(bool[] keys)
        {
            // Returns the indexes whose flag is true; for example, flags set at 0 and 10 give 0
            // and 10.
            return Enumerable.Range(0, keys.Length).Where(i => keys[i]);
        }

        static void Key(MainFrame form, Keys keys)
        {
            // The key is sent through ProcessCmdKey with an empty Message, as the form would
            // receive it.
            EditorSupport.Call(form, "ProcessCmdKey", new Message(), keys);
            // If the key started CLanguage.mCreateProc, messages are pumped until that thread ends
            // or five seconds pass, so the asserts see its result.
            DateTime end = DateTime.Now.AddSeconds(5);
            while (CLanguage.mCreateProc != null && CLanguage.mCreateProc.IsAlive && DateTime.Now < end) Application.DoEvents();
        }

        /// <summary>Presses an item of the File menu dialog (0 New ... 4 Exit) as its mouse-up does.</summary>
        static List<string> FileMenu(MainFrame form, int item, params DialogResult[] answers)
        {
            // The dialog is built but never shown; only its mouse-up handler runs, on the picture
            // at the given index.
            Dlg_MenuFile d = new Dlg_MenuFile(form);
            PictureBox pic = ((PictureBox[])EditorSupport.Field(d, "pic_Menu"))[item];
            return EditorSupport.Answering(() => EditorSupport.Call(d, "pic_Menu_MouseUp", pic, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)), answers);
        }

        /// <summary>
        /// Adds a comment at (400, 300) from the context menu and answers each name dialog with
        /// the name and OK, or with Cancel when name is null.
        /// </summary>
        static void AddComment(MainFrame form, string name)
        {
            // The mouse is moved to (400, 300) first, so the comment is added at that point.
            EditorSupport.Call(form, "MainFrame_MouseMove", form, new MouseEventArgs(MouseButtons.None, 0, 400, 300, 0));
            ContextMenuStrip menu = (ContextMenuStrip)EditorSupport.Field(form, "mStripMenu");
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // A handled dialog stays open until its click runs, so mResult is set to Abort to
                // keep later ticks from answering it again.
                CommentNameDlg d = Application.OpenForms.OfType<CommentNameDlg>().FirstOrDefault(f => f.Visible && f.mResult == DialogResult.None);
                if (d == null) return;
                d.mResult = DialogResult.Abort;
                if (name != null) d.CommentName = name;
                // The OK or Cancel click is posted into the dialog's own loop, because the menu
                // call waits in it.
                d.BeginInvoke((Action)(() => EditorSupport.Call(d, name == null ? "pic_Cancel_Click" : "pic_OK_Click", d, EventArgs.Empty)));
            };
            timer.Start();
            // Item 2 of the context menu adds a comment; the timer is disposed even if the call
            // throws.
            try { EditorSupport.Call(form, "mProgramViewerStripMenu_ItemClicked", menu, new ToolStripItemClickedEventArgs(menu.Items[2])); }
            finally { timer.Dispose(); }
            // DoEvents runs any work the dialog's close has left queued.
            Application.DoEvents();
        }
    }
}
