/*
 * The editor's jobs around the program, driven through MainFrame's own handlers the way a user
 * reaches them: chip settings through the hover spot, user functions, variables, comments, the
 * File menu (New, Open, Save As, Exit), a project file dropped on the window, the C-code window
 * and the language chosen by the registry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ChipsDialogue;
using Garvoro.ClientArea.BaseChip;
using Garvoro.ClientArea.Comment;
using Garvoro.FixedAreaCtrls.BaseChipImg;
using Microsoft.Win32;
using NewRogic;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test builds its own editor in f through EditorSupport.StartEditor, drives it through
    /// handlers reached by reflection, and leaves Dispose to wait for any C-code thread, dispose
    /// the editor and run finalizers. The temp folder is wiped and recreated before every test, so
    /// the Save As test can check which files appear in it.
    /// </summary>
    public class EditorJobsTests : IDisposable
    {
        /// <summary>
        /// The editor under test; it stays null in a test that never starts one, and Dispose skips
        /// it then.
        /// </summary>
        MainFrame f;
        readonly string dir = Path.Combine(Path.GetTempPath(), "EditorJobsTests");

        public EditorJobsTests()
        {
            // Deletes recursively so that a prog folder left by an earlier run cannot show up in
            // the Save As test, which asserts the folder is empty after a cancelled save.
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            MainFrame.mEditorFlag = false;      // static: each new editor's C-code window starts hidden
        }

        public void Dispose()
        {
            WaitForCode();      // a C-code thread still running would Invoke into the disposed editor
            if (f != null) f.Dispose();
            // Runs finalizers only after the editor is gone, so nothing is drawing while they free
            // fonts and images.
            EditorSupport.Collect();
        }

        /// <summary>
        /// Reads from the editor's current resource set, so the expected message texts follow
        /// whatever language the editor chose at start.
        /// </summary>
        static string Str(string key) { return MainFrame.mResource.GetString(key); }
        /// <summary>
        /// Builds a single-click event with zero wheel delta at the given point; the left button is
        /// the default.
        /// </summary>
        static MouseEventArgs At(int x, int y, MouseButtons b = MouseButtons.Left) { return new MouseEventArgs(b, 1, x, y, 0); }
        static object Call(object target, string name, params object[] args) { return EditorSupport.Call(target, name, args); }

        /// <summary>
        /// Sends move, down and up at the same point, so the handlers see the mouse over the spot
        /// before it is pressed. PlaceOnStart and Settings depend on this hover.
        /// </summary>
        void Click(int x, int y)
        {
            Call(f, "MainFrame_MouseMove", f, At(x, y));
            Call(f, "MainFrame_MouseDown", f, At(x, y));
            Call(f, "MainFrame_MouseUp", f, At(x, y));
        }

        /// <summary>
        /// Calling a palette handler fills MainFrame.mSelectButton with that palette's tiles.
        /// Refresh paints them before the requested tile is read back by index.
        /// </summary>
        BaseChipImg Tile(string palette, int index)
        {
            Call(f, palette, f, At(0, 0));
            f.Refresh();
            return (BaseChipImg)MainFrame.mSelectButton[index];
        }

        /// <summary>Takes the palette tile of the kind and drops it on the start chip; returns the chip.</summary>
        BaseChip PlaceOnStart(string palette, int kind)
        {
            // Opens the palette only so its tiles are listed; the returned tile is not needed
            // here.
            Tile(palette, 0);
            foreach (BaseChipImg t in MainFrame.mSelectButton)
                if (t.BaseChipKind == kind) Click(t.GetRect.X + 40, t.GetRect.Y + 20);
            // Drops the held tile at a canvas point on the start chip. The new chip is then linked
            // straight after the start chip, which sits at index 0, so it is read back from index
            // 1.
            Click(310, 120);
            WaitForCode();      // Save and New build the code on this thread and would wait for that one
            return (BaseChip)MainFrame.mLinkedChipArray[1];
        }

        /// <summary>Hovers the settings spot at the chip's top right and clicks it.</summary>
        List<string> Settings(BaseChip chip, params Action<Form>[] steps)
        {
            // The settings spot is taken as 9 pixels in from the chip's right and top edges. Any
            // modal form that the click opens is answered by the steps in order.
            List<string> seen = EditorSupport.Drive(() => Click(chip.GetRect.Right - 9, chip.GetRect.Top + 9), steps);
            // The settings dialogs leave fonts and images behind, so they are finalized here while
            // nothing is drawing.
            EditorSupport.Collect();
            return seen;
        }

        /// <summary>
        /// Polls at most 250 times with 20 ms sleeps, about 5 seconds, while the C-code thread in
        /// CLanguage.mCreateProc is alive. DoEvents keeps the UI thread pumping so that thread's
        /// calls onto it can finish. The last DoEvents runs whatever it posted just before ending.
        /// </summary>
        static void WaitForCode()
        {
            for (int i = 0; i < 250 && CLanguage.mCreateProc != null && CLanguage.mCreateProc.IsAlive; i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Application.DoEvents();
        }

        /// <summary>
        /// Calls the dialog's OK handler directly, as a press on its OK picture would.
        /// </summary>
        static void Ok(Form g) { Call(g, "pic_OK_Click", g, EventArgs.Empty); }

        /// <summary>Puts the name in a function or comment name dialog and clicks OK.</summary>
        static Action<Form> Name(string name)
        {
            // Dlg_NewFunction exposes FunctionName, while any other dialog is assumed to expose
            // CommentName. This lets one helper serve the new-function dialog, the function rename
            // through CommentNameDlg and the comment dialogs.
            return g => { g.GetType().GetProperty(g is Dlg_NewFunction ? "FunctionName" : "CommentName").SetValue(g, name); Ok(g); };
        }

        /// <summary>Types into the box as the keyboard does (one WM_CHAR a character), so its limits apply.</summary>
        static void Type(TextBox box, string text)
        {
            // WndProc is protected on TextBox, so it is fetched by reflection.
            MethodInfo wndProc = typeof(TextBox).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
            // Selecting all first makes the first character typed replace whatever the box held.
            box.SelectAll();
            // Each character goes in as WM_CHAR with its code in wParam, so the box's own length
            // limit applies. For example, typing "ABCDEFG" into the function name box keeps
            // "ABCDEF".
            foreach (char c in text) wndProc.Invoke(box, new object[] { Message.Create(box.Handle, 0x0102, (IntPtr)c, IntPtr.Zero) });
        }

        /// <summary>Presses a button of a file dialog, after typing the file name when one is given.</summary>
        static Action<Form> FileDialog(string button, string file = null)
        {
            return g =>
            {
                // Breadth-first gathering of every nested control: the loop bound is re-read while
                // the list grows, so children of children are reached too.
                var all = new List<Control> { g };
                for (int i = 0; i < all.Count; i++) all.AddRange(all[i].Controls.Cast<Control>());
                // The file name field is taken to be the editable combo box, the only one with the
                // DropDown style.
                if (file != null) all.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                // The button's text is compared with its & mnemonic marks removed. First throws if
                // no button matches, which fails the test inside the dialog step.
                all.OfType<IButtonControl>().First(b => ((Control)b).Text.Replace("&", "") == button).PerformClick();
            };
        }

        /// <summary>
        /// Releases the File menu dialog's picture at the index. As these tests use them, 0 is New,
        /// 1 Open, 2 Save, 3 Save As and 4 Exit.
        /// </summary>
        static Action<Form> MenuItem(int index)
        {
            return g => Call(g, "pic_Menu_MouseUp", ((PictureBox[])EditorSupport.Field(g, "pic_Menu"))[index], At(1, 1));
        }

        /// <summary>
        /// The File menu opens Dlg_MenuFile as a modal form, so the first step answers the menu and
        /// later steps answer what its items open.
        /// </summary>
        List<string> FileMenu(params Action<Form>[] steps)
        {
            return EditorSupport.Drive(() => Call(f, "FileMenu_MouseClick", f, At(1, 1)), steps);
        }

        /// <summary>
        /// Lists the chain's chips as their GetSubChipKind values, in chain order.
        /// </summary>
        static int[] Kinds(System.Collections.ArrayList chips)
        {
            return chips.Cast<BaseChip>().Select(c => c.GetSubChipKind).ToArray();
        }

        /// <summary>
        /// Keys are the placed chip's GetSubChipKind, and values are the type name of the settings
        /// dialog it must open. Several kinds share a dialog, such as 60 and 70, or 160 to 163.
        /// </summary>
        static readonly Dictionary<int, string> dialogs = new Dictionary<int, string>
        {
            { 20, "Dlg_SetDirection" }, { 30, "Dlg_SetServo" }, { 40, "Dlg_SetVoice" }, { 50, "Dlg_SetMatrix" },
            { 60, "Dlg_SetOnOff" }, { 70, "Dlg_SetOnOff" }, { 80, "Dlg_SetVar" }, { 90, "Dlg_Calculate" },
            { 100, "Dlg_SetDelay" }, { 120, "Dlg_SetWhile" }, { 130, "Dlg_SetLoop" }, { 140, "Dlg_SetIfElse" },
            { 150, "Dlg_SetRemocon" }, { 151, "Dlg_SetRemocon8Key" }, { 152, "Dlg_SetBluetoothRemocon" },
            { 153, "Dlg_SetBluetoothRemocon10Key" }, { 160, "Dlg_SetIR" }, { 161, "Dlg_SetIR" }, { 162, "Dlg_SetIR" },
            { 163, "Dlg_SetIR" }, { 164, "Dlg_SetColor" }, { 170, "Dlg_SetContact" }, { 180, "Dlg_SetRandom" },
        };

        /// <summary>
        /// Places every tile of the five palettes in turn and checks the dialog each one opens. The
        /// final sorted comparison fails on a kind missing from the table, a kind never placed, or
        /// a kind placed twice.
        /// </summary>
        [Fact]
        public void EachChipOpensItsSettingsDialogFromTheHoverSpot()
        {
            f = EditorSupport.StartEditor();
            var opened = new List<int>();
            foreach (string palette in new[] { "BaseChips_MouseClick", "BaseDelay_MouseClick", "BaseWhile_MouseClick", "BaseCondition_MouseClick", "BaseSensors_MouseClick" })
            {
                // Opens the palette only so that its tile kinds can be listed.
                Tile(palette, 0);
                // every tile but Break, which has no settings
                foreach (int kind in MainFrame.mSelectButton.Cast<BaseChipImg>().Select(t => t.BaseChipKind).Where(k => k != 120).ToArray())
                {
                    BaseChip chip = PlaceOnStart(palette, kind);
                    // With no steps given, Drive answers the dialog with Cancel, so only its name
                    // is recorded.
                    Assert.Equal(new[] { dialogs[chip.GetSubChipKind] }, Settings(chip));
                    opened.Add(chip.GetSubChipKind);
                }
            }
            Assert.Equal(dialogs.Keys.OrderBy(k => k), opened.OrderBy(k => k));
        }

        /// <summary>
        /// The servo dialog's Connect finds the robot stand-in by its version answer; servo 2 and 5
        /// ticked and typed move the robot's servos as each key comes up; OK stops the robot.
        /// </summary>
        [Fact]
        public void ServoDialogConnectsAndMovesTheRobotsServos()
        {
            // The robot records each line it receives in Lines, which is checked after the dialog
            // closes.
            using (var robot = new DownloadTests.Robot(42))
            {
                f = EditorSupport.StartEditor();
                BaseChip servo = PlaceOnStart("BaseChips_MouseClick", 30);
                // ServoPort runs the step with its port pump, so the dialog's replies from the
                // robot are handled while the step runs.
                Assert.Equal(new[] { "Dlg_SetServo" }, Settings(servo, g => ServoPort((Dlg_SetServo)g, d =>
                {
                    ((Button)EditorSupport.Field(d, "mConnectionBtn")).PerformClick();
                    // Box indexes start at 0, so indexes 1 and 4 are the servos counted as 2 and 5
                    // in the summary.
                    TypeServo(d, 1, "120");
                    TypeServo(d, 4, "30");
                    Ok(d);
                })));
                // Each key that comes up sends one SERVO line with the value typed so far, so
                // "120" gives three lines and "30" gives two. The STOP lines come after them.
                Assert.Equal(new[] { "SERVO 02 01", "SERVO 02 0C", "SERVO 02 78", "SERVO 10 03", "SERVO 10 1E", "STOP", "STOP", "STOP" }, robot.Lines);
            }
        }

        /// <summary>
        /// With no robot, Connect says the port is not connected and the dialog stays usable; a
        /// value out of range is refused on OK and the chip keeps what it had.
        /// </summary>
        [Fact]
        public void ServoDialogWithoutRobotSaysSoAndRefusesAValueOutOfRange()
        {
            f = EditorSupport.StartEditor();
            BaseChip servo = PlaceOnStart("BaseChips_MouseClick", 30);
            bool open = false;
            // Each message box the dialog raises is answered OK, so the dialog carries on after
            // each one.
            Action<Form> ok = EditorSupport.Answer(DialogResult.OK);
            Assert.Equal(new[] { "Dlg_SetServo", Str("STR_PORT_NOT_CONNECTED"), Str("STR_SERVO_OUT_RANGE"), Str("STR_SERVO_OUT_RANGE") },
                Settings(servo, g => ServoPort((Dlg_SetServo)g, d =>
                {
                    ((Button)EditorSupport.Field(d, "mConnectionBtn")).PerformClick();
                    TypeServo(d, 4, "250");
                    Ok(d);
                    // Read right after OK to show that the refused value left the dialog open
                    // instead of closing it.
                    open = d.Visible;
                    Call(d, "pic_Cancel_Click", d, EventArgs.Empty);
                }), ok, ok, ok));
            Assert.True(open);
            // The chip's own dialog state is checked after Cancel: box 4 stays unticked, so
            // nothing typed in the cancelled visit was kept.
            Assert.False(((Dlg_SetServo)servo.GetDialog).CheckBox[4].Checked);

            // A second visit with an in-range value is accepted on OK and stays in the chip's
            // dialog.
            Settings(servo, g => { TypeServo((Dlg_SetServo)g, 1, "45"); Ok(g); });
            Assert.Equal("45", ((Dlg_SetServo)servo.GetDialog).TextBox[1].Text);
        }

        /// <summary>
        /// Connect goes past a listed port it cannot open to the robot; presses on the dial out of
        /// range with a value over range in the box send nothing; Escape or Return then stops the
        /// robot and frees the port, as Cancel and OK do.
        /// </summary>
        [Theory]
        [InlineData(Keys.Escape)]
        [InlineData(Keys.Return)]
        public void ServoDialogSendsNoValueOutOfRangeAndKeysFreeThePort(Keys key)
        {
            string[] dead = { "/dev/ttyUSB41", "/dev/ttyUSB43" };   // made before and after the robot's, so one is listed first
            try
            {
                // A symlink to a missing target gives a device name that can be listed but not
                // opened. Creating it calls the ln command.
                System.Diagnostics.Process.Start("ln", "-sf /nonexistent " + dead[0]).WaitForExit();
                using (var robot = new DownloadTests.Robot(42))
                {
                    System.Diagnostics.Process.Start("ln", "-sf /nonexistent " + dead[1]).WaitForExit();
                    f = EditorSupport.StartEditor();
                    BaseChip servo = PlaceOnStart("BaseChips_MouseClick", 30);
                    // Captured inside the step so that the port can still be checked after the
                    // dialog has closed.
                    System.IO.Ports.SerialPort port = null;
                    Assert.Equal(new[] { "Dlg_SetServo" }, Settings(servo, g => ServoPort((Dlg_SetServo)g, d =>
                    {
                        ((Button)EditorSupport.Field(d, "mConnectionBtn")).PerformClick();
                        port = (System.IO.Ports.SerialPort)EditorSupport.Field(d, "mPort");
                        // Only servo 0 is ticked, so every press below concerns that servo alone.
                        d.CheckBox[0].Checked = true;
                        // The three values are typed in turn with a dial press after each. Only
                        // "90" gives a SERVO line in the expected list, so the two over-range
                        // presses send nothing.
                        foreach (string value in new[] { "300", "250", "90" })
                        {
                            d.TextBox[0].Text = value;
                            Call(d, "picturebox_MouseDown", ((PictureBox[])EditorSupport.Field(d, "picturebox"))[0], At(56, 64));
                        }
                        // The theory's key, Escape or Return, goes to the dialog's own key
                        // handler.
                        Call(d, "form_keydown", d, new KeyEventArgs(key));
                    })));
                    // The port held after Connect must be closed once the key has ended the
                    // dialog.
                    Assert.False(port.IsOpen);
                    Assert.Equal(new[] { "SERVO 01 5A", "STOP", "STOP", "STOP" }, robot.Lines);
                }
            }
            finally { foreach (string name in dead) File.Delete(name); }
        }

        /// <summary>Ticks the servo's box and types the value, each key coming up as on the keyboard.</summary>
        static void TypeServo(Dlg_SetServo d, int servo, string value)
        {
            // Each prefix of the value is typed in full, since Type selects all first, and then
            // the key of its last digit comes up. The value must be digits, because the key is
            // built as D0 plus the digit.
            d.CheckBox[servo].Checked = true;
            for (int i = 1; i <= value.Length; i++)
            {
                Type(d.TextBox[servo], value.Substring(0, i));
                Call(d, "Dlg_SetServo_KeyUp", d.TextBox[servo], new KeyEventArgs(Keys.D0 + (value[i - 1] - '0')));
            }
        }

        /// <summary>
        /// Runs the step while a pump stands in for DataReceived (Mono never raises it): the dialog's
        /// own mPort_DataReceived is called while bytes wait on its port.
        /// </summary>
        static void ServoPort(Dlg_SetServo d, Action<Dlg_SetServo> step)
        {
            // The port is read once at start, so the pump follows the object the dialog held when
            // the step began.
            var port = (System.IO.Ports.SerialPort)EditorSupport.Field(d, "mPort");
            bool stop = false;
            var pump = new Thread(() =>
            {
                while (!stop)
                {
                    // The handler is called only when more than two bytes are waiting. Exceptions
                    // are swallowed so that a port closing between the check and the read does not
                    // end the pump.
                    try { if (port.IsOpen && port.BytesToRead > 2) Call(d, "mPort_DataReceived", port, null); }
                    catch (Exception) { }
                    Thread.Sleep(5);
                }
            }) { IsBackground = true };
            pump.Start();
            try { step(d); }
            finally { stop = true; pump.Join(1000); }
        }

        [Fact]
        public void UserFunctionIsMadePlacedRenamedAndDeleted()
        {
            f = EditorSupport.StartEditor();
            // The loop and if-else chips are placed so the test can check below that renaming a
            // function leaves other chips' names alone.
            BaseChip loop = PlaceOnStart("BaseWhile_MouseClick", 130);
            BaseChip ifElse = PlaceOnStart("BaseCondition_MouseClick", 140);
            BaseChipImg add = Tile("BaseFunction_MouseClick", 0);
            // Palette tile 0 adds a function: its dialog gets the name ABC, and the click on the
            // canvas then drops the new function chip, which stays unlinked.
            Assert.Equal(new[] { "Dlg_NewFunction" }, EditorSupport.Drive(() => Click(add.GetRect.X + 40, add.GetRect.Y + 25), Name("ABC")));
            Click(500, 300);
            BaseChip placed = (BaseChip)MainFrame.mUnLinkedChipArray[0];
            Assert.Equal("ABC", placed.Name.ToString());

            BaseChipImg tile = Tile("BaseFunction_MouseClick", 1);
            Assert.Equal(new[] { "CommentNameDlg" }, EditorSupport.Drive(() => Click(tile.GetRect.X + 5, tile.GetRect.Y + 5), Name("XYZ")));
            // The tile is read again after the rename, so its name is checked on the palette as it
            // now stands.
            tile = Tile("BaseFunction_MouseClick", 1);
            Assert.Equal(new[] { "XYZ", "XYZ", "XYZ" }, new[] { tile.Name.ToString(), ((BaseChip)MainFrame.mUserFunctionArray[0][0]).Name.ToString(), placed.Name.ToString() });
            Assert.Equal(new[] { "", "" }, new[] { loop.Name.ToString(), ifElse.Name.ToString() });

            // A click at the function tile's top right deletes the function. The palette is back
            // to the add tile alone, and the placed chip leaves the unlinked list.
            Click(tile.GetRect.Right - 9, tile.GetRect.Y + 9);
            Assert.Single(MainFrame.mSelectButton);
            Assert.Empty(MainFrame.mUnLinkedChipArray);
            // StartEditor sets mFunctionCnt[0] to 1 with no functions made, so 1 here means the
            // one made function is gone.
            Assert.Equal(1, MainFrame.mFunctionCnt[0]);
        }

        [Fact]
        public void FunctionNameMistakesAreRefused()
        {
            f = EditorSupport.StartEditor();
            BaseChipImg add = Tile("BaseFunction_MouseClick", 0);
            Func<Action<Form>, List<string>> newFunction = step =>
            {
                List<string> seen = EditorSupport.Drive(() => Click(add.GetRect.X + 40, add.GetRect.Y + 25), step);
                // Escape is sent through the editor's key handler after each attempt, where the
                // previous test clicks the canvas instead.
                Call(f, "ProcessCmdKey", new Message(), Keys.Escape);
                return seen;
            };
            // After the empty-name message, Name's OK has left the dialog open, so the step closes
            // it.
            Assert.Equal(new[] { "Dlg_NewFunction", Str("STR_ENTER_FUNCTION_NAME") }, newFunction(g => { Name("")(g); g.Close(); }));
            newFunction(g => { Type((TextBox)EditorSupport.Field(g, "mFunctionName"), "ABCDEFG"); Ok(g); });
            Assert.Equal("ABCDEF", ((BaseChip)MainFrame.mUserFunctionArray[0][0]).Name.ToString());
            Assert.Equal(new[] { "Dlg_NewFunction", Str("STR_FUNCTION_NAME_EXIST") }, newFunction(g => { Name("ABCDEF")(g); g.Close(); }));
            // Makes F2 to F15, fourteen more, for fifteen functions. F16 is then refused with the
            // count message.
            for (int i = 2; i <= 15; i++) newFunction(Name("F" + i));
            Assert.Equal(new[] { "Dlg_NewFunction", Str("STR_FUNCTION_COUNT_ERROR") }, newFunction(Name("F16")));
            // The count is 1 plus the fifteen functions made. The sixteen tiles are the add tile
            // plus one for each function.
            Assert.Equal(16, MainFrame.mFunctionCnt[0]);
            Assert.Equal(16, MainFrame.mSelectButton.Count);
        }

        [Fact]
        public void VariableIsMadeAndSetFromTheVariableChip()
        {
            f = EditorSupport.StartEditor();
            BaseChip chip = PlaceOnStart("BaseChips_MouseClick", 80);
            // Choosing entry 1 and OK with "A1" raises the new-variable question, which is
            // answered Yes. A second OK with "5" sets its value.
            var seen = Settings(chip, g => { var d = (Dlg_SetVar)g; d.ComVar.SelectedIndex = 1; d.TxtVar.Text = "A1"; Ok(d); d.TxtVar.Text = "5"; Ok(d); }, EditorSupport.Answer(DialogResult.Yes));
            Assert.Equal(new[] { "Dlg_SetVar", Str("STR_NEW_VAR_DLG") }, seen);
            var v = (MainFrame.VarInformation)Assert.Single(MainFrame.mVarArray);
            Assert.Equal("A1 5", v.mName + " " + v.mValue);
            // The C code is built on another thread, so it is waited for before the source text is
            // read.
            WaitForCode();
            Assert.Contains("char A1 = 5;", RogicEditor.mSrcEditor.Text);
        }

        [Fact]
        public void VariableMistakesAreRefused()
        {
            f = EditorSupport.StartEditor();
            BaseChip chip = PlaceOnStart("BaseChips_MouseClick", 80);
            var seen = Settings(chip, g =>
            {
                var d = (Dlg_SetVar)g;
                d.ComVar.SelectedIndex = 1;
                // Each text gets its own OK. The answers go in order: the first new-variable
                // question gets Yes, the four message boxes after it get Cancel, and the second
                // new-variable question gets Yes.
                foreach (string text in new[] { "1A", "ABC", "A1", "", "200" }) { d.TxtVar.Text = text; Ok(d); }
                d.ComVar.SelectedIndex = 1;
                d.TxtVar.Text = "A1";
                Ok(d);
                Call(d, "pic_Cancel_Click", d, EventArgs.Empty);
            }, EditorSupport.Answer(DialogResult.Yes), null, null, null, null, EditorSupport.Answer(DialogResult.Yes));
            Assert.Equal(new[] { "Dlg_SetVar", Str("STR_NEW_VAR_DLG"), Str("STR_VAR_WRONG_FORMAT"), Str("STR_VAR_MAXIMUM"), Str("STR_ENTER_VAR"),
                Str("STR_VAR_OUT_RANGE"), Str("STR_NEW_VAR_DLG"), Str("STR_VAR_NAME_EXIST") }, seen);
            var v = (MainFrame.VarInformation)Assert.Single(MainFrame.mVarArray);
            // Only the first A1 survives, with value 0, because the second attempt to make it was
            // refused.
            Assert.Equal("A1 0", v.mName + " " + v.mValue);
        }

        [Fact]
        public void CommentIsAddedRenamedMovedAndDeleted()
        {
            f = EditorSupport.StartEditor();
            // The last mouse position sets where the comment made from the context menu is placed,
            // here 400, 300.
            Call(f, "MainFrame_MouseMove", f, At(400, 300));
            var menu = (ContextMenuStrip)EditorSupport.Field(f, "mStripMenu");
            EditorSupport.Drive(() => { Call(f, "mProgramViewerStripMenu_ItemClicked", menu, new ToolStripItemClickedEventArgs(menu.Items[2])); Application.DoEvents(); }, Name("Note1"));
            var comment = (Comment)Assert.Single(MainFrame.mCommentArray);
            Assert.Equal("Note1", comment.CommentName);
            Assert.Equal(new Point(400, 300), comment.Location);

            // Painted first so the comment's client rectangle is ready before its edge is clicked.
            comment.Refresh();
            // A click 5 pixels in from the right edge and 8 down opens the rename dialog.
            EditorSupport.Drive(() => Call(comment, "Comment_MouseClick", comment, At(comment.ClientRectangle.Right - 5, 8)), Name("Note2"));
            Assert.Equal("Note2", comment.CommentName);

            Control label = comment.Controls[0];
            Call(comment, "mLabel_MouseDown", label, At(10, 10));
            Call(comment, "mLabel_MouseMove", label, At(60, 40));
            // The label is dragged from 10, 10 to 60, 40, a move of 50, 30, so the comment goes
            // from 400, 300 to 450, 330.
            Call(comment, "mLabel_MouseUp", label, At(60, 40));
            Assert.Equal(new Point(450, 330), comment.Location);

            // A right press on the label asks to delete; Yes removes the comment from
            // mCommentArray and disposes it.
            EditorSupport.Drive(() => Call(comment, "mLabel_MouseDown", label, At(10, 10, MouseButtons.Right)), EditorSupport.Answer(DialogResult.Yes));
            Assert.Empty(MainFrame.mCommentArray);
            Assert.True(comment.IsDisposed);
        }

        [Fact]
        public void SaveAsWritesTheProjectFolderAndFileMenuNewAndOpenUseIt()
        {
            f = EditorSupport.StartEditor();
            PlaceOnStart("BaseChips_MouseClick", 20);
            // The chosen name is dir/prog.rpj, but the project is written into a folder named
            // after it, as dir/prog/prog.rpj.
            string rpj = Path.Combine(dir, "prog", "prog.rpj");
            ((SaveFileDialog)EditorSupport.Field(f, "dlg_FileSave")).FileName = Path.Combine(dir, "prog.rpj");

            // A "stuck" entry would mean some form was still open 5 seconds on. The cancelled save
            // must leave the temp folder empty.
            Assert.DoesNotContain("stuck", FileMenu(MenuItem(3), FileDialog("Cancel")));
            Assert.Empty(Directory.GetFileSystemEntries(dir));

            // The file dialog appears as DialogForm. STR_SAVE is the message box shown after a
            // successful save.
            Assert.Equal(new[] { "Dlg_MenuFile", "DialogForm", Str("STR_SAVE") }, FileMenu(MenuItem(3), FileDialog("Save")));
            Assert.Equal(new[] { "prog.aps", "prog.aws", "prog.c", "prog.rpj", "schoolkits.h" },
                Directory.GetFiles(Path.GetDirectoryName(rpj)).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Contains("DIRECTION", File.ReadAllText(rpj));
            Assert.Contains("motor(", File.ReadAllText(Path.ChangeExtension(rpj, ".c")));
            Assert.Contains("<ProjectName>prog</ProjectName>", File.ReadAllText(Path.ChangeExtension(rpj, ".aps")));
            Assert.Equal(rpj, EditorSupport.Field(f, "filename"));

            // Right after a save, New asks nothing more and leaves only the start chip on the
            // chain.
            Assert.Equal(new[] { "Dlg_MenuFile" }, FileMenu(MenuItem(0)));
            Assert.Equal(new[] { 0 }, Kinds(MainFrame.mLinkedChipArray));

            // Open reads the saved project back, restoring the direction chip, and titles the
            // source page after the C file.
            Assert.DoesNotContain("stuck", FileMenu(MenuItem(1), FileDialog("Open", rpj)));
            Assert.Equal(new[] { 0, 20 }, Kinds(MainFrame.mLinkedChipArray));
            Assert.Equal("prog.c", RogicEditor.mEditorSrcPage.Text);
            File.Delete(rpj);
            // The code thread that Open started must end before Save, which builds the code on
            // this thread.
            WaitForCode();
            // With a file name already held, Save (item 2) writes again without a file dialog,
            // recreating the deleted .rpj.
            Assert.Equal(new[] { "Dlg_MenuFile", Str("STR_SAVE") }, FileMenu(MenuItem(2)));
            Assert.Contains("DIRECTION", File.ReadAllText(rpj));
        }

        [Fact]
        public void DroppedProjectFileReplacesTheProgramAfterAskingToSave()
        {
            string rpj = Path.Combine(dir, "drop.rpj");
            // A minimal project: the two header lines as StartWith writes them, then a MAIN block
            // holding one DELAY, which loads as kind 100.
            File.WriteAllText(rpj, "RogicCode\n004\nMAIN\n{\nDELAY    1.0\n}\n");
            // An empty file that is not a project, dropped first to show that dropping it asks
            // nothing and changes nothing.
            File.WriteAllText(Path.ChangeExtension(rpj, ".txt"), "");
            f = EditorSupport.StartEditor();
            PlaceOnStart("BaseChips_MouseClick", 20);
            Func<string, List<string>> drop = file => EditorSupport.Drive(() =>
            {
                // The drop carries one file path, with no key state, at 0, 0, allowing and asking
                // for Move. The code thread it starts is waited for before Drive returns.
                Call(f, "OnDragDrop", new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { file }), 0, 0, 0, DragDropEffects.Move, DragDropEffects.Move));
                WaitForCode();
            }, EditorSupport.Answer(DialogResult.No));

            Assert.Empty(drop(Path.ChangeExtension(rpj, ".txt")));
            Assert.Equal(new[] { 0, 20 }, Kinds(MainFrame.mLinkedChipArray));
            // The project replaces the program only after the save question, answered No, so the
            // unsaved direction chip is simply dropped.
            Assert.Equal(new[] { Str("STR_CONTROL_SAVE") }, drop(rpj));
            Assert.Equal(new[] { 0, 100 }, Kinds(MainFrame.mLinkedChipArray));
        }

        [Fact]
        public void ExitWithUnsavedChangesAsksToSaveAndThenToExit()
        {
            f = EditorSupport.StartEditor();
            PlaceOnStart("BaseChips_MouseClick", 20);
            // Placing a chip leaves the program unsaved, which is why Exit asks to save first.
            Assert.False(f.SaveFlag);
            var seen = EditorSupport.Drive(() => Call(f, "Exit_MouseClick", f, At(1, 1)), EditorSupport.Answer(DialogResult.No), EditorSupport.Answer(DialogResult.No));
            Assert.Equal(new[] { Str("STR_CONTROL_SAVE"), Str("STR_CONTROL_EXIT") }, seen);
            Assert.False(f.IsDisposed);

            // Reads the message text to answer Yes only to the exit question and No to anything
            // else, such as the save question.
            Action<Form> yesToExit = g => EditorSupport.Answer((string)EditorSupport.Field(g, "msgbox_text") == Str("STR_CONTROL_EXIT") ? DialogResult.Yes : DialogResult.No)(g);
            Assert.Contains(Str("STR_CONTROL_EXIT"), EditorSupport.Drive(() => Call(f, "Exit_MouseClick", f, At(1, 1)), yesToExit, yesToExit, yesToExit));
            Assert.True(f.IsDisposed);
        }

        /// <summary>
        /// File > Exit > Yes ends the main loop run as Program.Main runs it. The Exit item gets its
        /// press and release posted as messages, as a click comes, not as a call from inside the
        /// menu's loop.
        /// </summary>
        [Fact]
        public void FileExitEndsTheMainLoop()
        {
            // Runs a second editor in its own STA thread with a real message loop, as the start
            // class does. BeginInvoke queues the menu drive to run once Application.Run is
            // pumping. Join fails the test if Exit has not ended the loop within 20 seconds.
            // IsBackground keeps a hung loop from holding the process open.
            var loop = new Thread(() =>
            {
                MainFrame main = EditorSupport.StartEditor();
                main.BeginInvoke((Action)(() => EditorSupport.Drive(() => Call(main, "FileMenu_MouseClick", main, At(1, 1)),
                    menu =>
                    {
                        PictureBox exit = ((PictureBox[])EditorSupport.Field(menu, "pic_Menu"))[4];
                        // The press and release go through the message queue, as the summary
                        // requires, instead of a direct call from inside the menu.
                        EditorSupport.Post(exit, 0x0201, 5, 5);
                        EditorSupport.Post(exit, 0x0202, 5, 5);
                    },
                    EditorSupport.Answer(DialogResult.Yes))));
                Application.Run(main);
            });
            loop.SetApartmentState(ApartmentState.STA);
            loop.IsBackground = true;
            loop.Start();
            Assert.True(loop.Join(20000));
        }

        [Fact]
        public void CCodeWindowShowsTheProgramAndItsEditorModeSavesTheSource()
        {
            f = EditorSupport.StartEditor();
            PlaceOnStart("BaseChips_MouseClick", 20);
            var menu = (ContextMenuStrip)EditorSupport.Field(f, "mStripMenu");
            var editor = (RogicEditor)EditorSupport.Field(f, "mRogicEditor");
            var mode = (ToolStripComboBox)EditorSupport.Field(editor, "mStripComboBox");
            string c = Path.Combine(dir, "prog", "prog.c");
            ((SaveFileDialog)EditorSupport.Field(f, "dlg_FileSave")).FileName = Path.Combine(dir, "prog.rpj");

            // Context menu item 0 shows the C-code window. Its code is built on another thread, so
            // that thread is waited for.
            Call(f, "mProgramViewerStripMenu_ItemClicked", menu, new ToolStripItemClickedEventArgs(menu.Items[0]));
            WaitForCode();
            Assert.True(editor.Visible);
            Assert.Contains("motor(", RogicEditor.mSrcEditor.Text);

            // Entry 1 of the mode combo makes the source editable, so a hand edit can be saved.
            mode.SelectedIndex = 1;
            Assert.False(RogicEditor.mSrcEditor.ReadOnly);
            RogicEditor.mSrcEditor.Text = "// mine\n" + RogicEditor.mSrcEditor.Text;
            // A cancelled save must write no file.
            EditorSupport.Drive(() => Call(editor, "mStripSaveBtn_Click", editor, EventArgs.Empty), FileDialog("Cancel"));
            Assert.False(File.Exists(c));
            EditorSupport.Drive(() => Call(editor, "mStripSaveBtn_Click", editor, EventArgs.Empty), FileDialog("Save"));
            Assert.StartsWith("// mine", File.ReadAllText(c));

            // Going back to entry 0 rebuilds the source from the program. It turns read-only
            // again, and the hand-written first line is gone.
            mode.SelectedIndex = 0;
            WaitForCode();
            Assert.True(RogicEditor.mSrcEditor.ReadOnly);
            Assert.StartsWith("#include", RogicEditor.mSrcEditor.Text);
            // Item 0 again hides the window, so the item toggles it.
            Call(f, "mProgramViewerStripMenu_ItemClicked", menu, new ToolStripItemClickedEventArgs(menu.Items[0]));
            Assert.False(editor.Visible);
        }

        [Fact]
        public void LanguageComesFromTheRegistryOrAKoreanCulture()
        {
            const string path = @"Software\Galbetro\Rogic";
            // The user's own Language value is kept so the finally block can put it back.
            RegistryKey old = Registry.CurrentUser.OpenSubKey(path);
            object kept = old == null ? null : old.GetValue("Language");
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // A Korean culture wins over the value (with no Rogic key at all the editor falls back to English)
                foreach (string[] c in new[] { new[] { null, "ENG" }, new[] { "1028", "CN" }, new[] { "ko-KR", "KOR" } })
                {
                    // The three cases run in order, and the Korean case keeps the "1028" value set
                    // just before it, so that case shows the culture beating the registry.
                    if (c[0] == null) Registry.CurrentUser.DeleteSubKeyTree(path, false);
                    else if (c[0] == "ko-KR") Thread.CurrentThread.CurrentCulture = new CultureInfo(c[0]);
                    else Registry.CurrentUser.CreateSubKey(path).SetValue("Language", c[0]);
                    if (f != null) f.Dispose();
                    f = EditorSupport.StartEditor();
                    // Each case starts a new editor and checks the resource base name and both
                    // image folders it chose.
                    Assert.Equal(new[] { "NewRogic." + c[1], "/ChipImg/" + c[1], "/BaseImg/" + c[1] }, new[] { MainFrame.mResource.BaseName, MainFrame.mChipImgPath, MainFrame.mBaseImgPath });
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                // mKORFalg is static, so it is cleared here so that the Korean choice does not
                // carry into later tests.
                MainFrame.mKORFalg = false;
                if (kept != null) Registry.CurrentUser.CreateSubKey(path).SetValue("Language", kept);
                else Registry.CurrentUser.DeleteSubKeyTree(path, false);
            }
        }
    }
}
