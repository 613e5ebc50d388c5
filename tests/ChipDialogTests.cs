/*
 * Tests of the chip-settings dialogs, driven through the chips that own them: a program is opened
 * from an .rpj, the chip's dialog is opened through MainFrame's hover spot and mouse-down handlers,
 * a value is set in it and OK pressed; the value must then reach the C code (CLanguage), the byte
 * code (Menu_Downloads.Get_Size) and a saved and reopened .rpj (Menu_File_Save / Menu_File_Open).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ChipsDialogue;
using Garvoro.ClientArea.BaseChip;
using NewRogic;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test opens a program with one chip of the kind it tests, edits that chip's dialog
    /// through Edit, and compares three outputs: the generated C text, the byte code from Bytes,
    /// and the saved .rpj. Every output is checked again after the .rpj is reopened.
    /// </summary>
    public class ChipDialogTests
    {
        /// <summary>
        /// Every test shares this temp folder, both for the program Open starts with and for the
        /// out.rpj that Check saves and reopens. Each Check overwrites that out.rpj.
        /// </summary>
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "ChipDialogTests");

        [Fact]
        public void DirectionSetsEachMotorOwnSpeed()
        {
            // Chip kind 20 starts with only the first motor on. The step turns on motors 2 to 4
            // with their own speeds and clears DirectionFalg[2]. The expected output shows this
            // flips only the third motor: motor(4, DIR_CCW, 9) and "ON 3 B 9".
            Run("DIRECTION\nON 1 F 5\nOFF\nOFF\nOFF", 20, d =>
            {
                var x = (Dlg_SetDirection)d;
                x.Check2.Checked = x.Check3.Checked = x.Check4.Checked = true;
                x.Commbo2.SelectedItem = "7";
                x.Commbo3.SelectedItem = "9";
                x.Commbo4.SelectedItem = "12";
                x.DirectionFalg[2] = false;
            }, "motor(0, DIR_CW, 5);\n       motor(2, DIR_CW, 7);\n       motor(4, DIR_CCW, 9);\n       motor(6, DIR_CW, 12);",
            "10 15 10 57 10 89 10 DC 12 FF", "ON 3 B 9");
        }

        [Fact]
        public void MatrixSetsPortCellsAndRotation()
        {
            // Builds ten lines "FONT_DATA 0 0" to "FONT_DATA 9 0", so the opened matrix chip has
            // every font row.
            string fonts = string.Concat(Enumerable.Range(0, 10).Select(i => "FONT_DATA " + i + " 0\n"));
            // The C text is not checked here (null). The after check runs after the reopen and
            // reads chip 50's dialog again, to show that FlagRotate = 1 came back from the saved
            // "ROTATE 1".
            Run("LED_MATRIX    1\nDATA_TYPE 0\n" + fonts + "ROTATE 2", 50, d =>
            {
                var x = (Dlg_SetMatrix)d;
                x.ComboPort.SelectedIndex = 2;
                x.ArrayMatrix[0, 0] = 1;
                x.ArrayMatrix[1, 2] = 2;
                x.ArrayMatrix[4, 6] = 3;
                x.FlagRotate = 1;
            }, null, "70 05 01 00 00 00 40 00 04 00 00 40", "ROTATE 1",
            () => Assert.Equal(1, ((Dlg_SetMatrix)EditorSupport.Chip(50).GetDialog).FlagRotate));
        }

        [Fact]
        public void OnSetsPortsAndCancelLeavesChip()
        {
            MainFrame form = Open("PORT_ON    1");
            try
            {
                // Cancel after setting a fourth port must leave the chip as it was, so OUT4 never
                // reaches the C code.
                Edit(form, 60, d => { ((Dlg_SetOnOff)d).ChkFlag[3] = true; Cancel(d); });
                Assert.DoesNotContain("OUT4", C(form));
                // Replaces the whole ChkFlag array. Ports 2 and 5 are on, so the result is
                // on(OUT2), on(OUT5) and "PORT_ON    2  5  ".
                Check(form, 60, d => ((Dlg_SetOnOff)d).ChkFlag = new[] { false, true, false, false, true },
                    "start();\n       on(OUT2);\n       on(OUT5);\n", "12 12", "PORT_ON    2  5  ");
            }
            finally { form.Dispose(); }
        }

        [Fact]
        public void DelaySetsSeconds()
        {
            // The dialog takes seconds and the C code milliseconds: 2.5 gives delay(2500). The
            // .rpj keeps 2.5.
            Run("DELAY    1.0", 100, d => ((Dlg_SetDelay)d).TxtDelay.Text = "2.5", "delay(2500);", "02 19", "DELAY    2.5");
        }

        [Fact]
        public void LoopSetsCount()
        {
            Run("LOOP    3\n{\n}", 130, d => ((Dlg_SetLoop)d).TxtLoop.Text = "200", "for(int i = 0; i < 200; i++)", "54 C8 41", "LOOP    200");
        }

        [Fact]
        public void IfElseSetsComparison()
        {
            // ChkFlag, the variable "a" in ComIfElse[1], operator index 1 and the text "-5"
            // together give if(a > -5). ImgFlag is set as the dialog needs it.
            Run("VAR    a = 3\nIF     (INPUT_PORT 01)\n{\n}\nelse\n{\n}", 140, d =>
            {
                var x = (Dlg_SetIfElse)d;
                x.ChkFlag = true;
                x.ComIfElse[1].SelectedItem = "a";
                x.ComIfElse[2].SelectedIndex = 1;
                x.TxtIfElse.Text = "-5";
                x.ImgFlag = 4;
            }, "if(a > -5)", "51 00 54 FB 40", "IF     (a > -5)");
        }

        /// <summary>An If comparing two variables that Var chips made reopens with both, in the chip and in its dialog.</summary>
        [Fact]
        public void IfComparingTwoVariablesReopensWithBoth()
        {
            MainFrame form = Open("VAR    cnt = 0\nVAR    lim = 0\nIF     (lim == cnt)\n{\n}\nelse\n{\n}");
            try
            {
                // Repaints the form before the chip's ChipInfo text is read.
                form.Refresh();
                Assert.Equal("lim == cnt", EditorSupport.Chip(140).ChipInfo.ToString());
                string[] chosen = null;
                // The step only records the texts of every combo box after the first and changes
                // nothing. Check still presses OK, so the unchanged comparison must survive OK,
                // save and reopen.
                Check(form, 140, d => chosen = ((Dlg_SetIfElse)d).ComIfElse.Skip(1).Select(c => c.Text).ToArray(), "if(lim == cnt)", "51 01 53 00 42", "IF     (lim == cnt)");
                Assert.Equal(new[] { "lim", "cnt" }, chosen);
            }
            finally { form.Dispose(); }
        }

        [Fact]
        public void IRSetsPortAndState()
        {
            // Both combo indexes count from zero: port index 4 is IN5, and state index 1 turns ON
            // into OFF, which the C code tests as !IN5.
            Run("IR_SENSOR (INPUT_PORT 1) ON\n{\n}", 160, d =>
            {
                ((Dlg_SetIR)d).ComIr[0].SelectedIndex = 4;
                ((Dlg_SetIR)d).ComIr[1].SelectedIndex = 1;
            }, "if(!IN5) // IR Sensor", "20 10", "IR_SENSOR (INPUT_PORT 5) OFF");
        }

        [Fact]
        public void ContactSetsPortAndState()
        {
            // Port index 3 is IN4, and state index 1 gives OFF, tested as !IN4.
            Run("CONTACT_SW (INPUT_PORT 1) ON\n{\n}", 170, d =>
            {
                ((Dlg_SetContact)d).ComContact[0].SelectedIndex = 3;
                ((Dlg_SetContact)d).ComContact[1].SelectedIndex = 1;
            }, "if(!IN4) // Contact S/W", "20 08", "CONTACT_SW (INPUT_PORT 4) OFF");
        }

        [Fact]
        public void RandomSetsSeconds()
        {
            // The .rpj stores tenths of a second: the starting 10 is 1.0 s, and 3.5 is saved as
            // 35. The C text is not checked.
            Run("RAND (INPUT_DELAY 10) ON\n{\n}", 180, d => ((Dlg_SetRandom)d).TxtRandom.Text = "3.5", null, "80 23", "RAND (INPUT_DELAY 35) ON");
        }

        [Theory]
        [InlineData(100, "25.6", "STR_DELAY_OUT_RANGE")]
        [InlineData(130, "256", "STR_LOOP_OUT_RANGE")]
        [InlineData(140, "128", "STR_IFELSE_OUT_RANGE")]
        [InlineData(180, "25.6", "STR_RANDOM_OUT_RANGE")]
        public void OutOfRangeIsRefusedOnOk(int kind, string value, string message)
        {
            // One program holds a Delay (100), Loop (130), If (140) and Random (180) chip, so kind
            // alone picks which dialog each case opens.
            MainFrame form = Open("DELAY    1.0\nLOOP    3\n{\n}\nVAR    a = 3\nIF     (a == 2)\n{\n}\nelse\n{\n}\nRAND (INPUT_DELAY 10) ON\n{\n}");
            try
            {
                // A snapshot taken before the edit; the refused value must leave both outputs
                // exactly as they were.
                string c = C(form), code = Bytes(form);
                List<string> seen = null;
                bool open = false;
                Edit(form, kind, d =>
                {
                    // Single() makes the case fail unless the dialog has exactly one TextBox among
                    // its direct controls.
                    d.Controls.OfType<TextBox>().Single().Text = value;
                    // Collects the text of each message shown while OK is pressed, answering each
                    // with OK.
                    seen = EditorSupport.Answering(() => Ok(d), DialogResult.OK);
                    // Visibility is read right after the refused OK. Cancel then closes the dialog
                    // so Edit can go on.
                    open = d.Visible;
                    Cancel(d);
                });
                // Exactly one message, the range message for this chip kind.
                Assert.Equal(new[] { MainFrame.mResource.GetString(message) }, seen);
                Assert.True(open);
                Assert.Equal(c, C(form));
                Assert.Equal(code, Bytes(form));
            }
            finally { form.Dispose(); }
        }

        /// <summary>A Calculate operand out of -128..127 is refused on OK and on Return, and the dialog is not left closing as OK.</summary>
        [Fact]
        public void CalculateOutOfRangeIsRefusedOnOkAndReturn()
        {
            MainFrame form = Open("VAR    a = 3\nCALCULATE    a = 5 + 0");
            try
            {
                string c = C(form);
                var seen = new List<string>();
                var results = new List<DialogResult>();
                // Chip kind 90 is the Calculate chip. The operand 200 lies above 127.
                Edit(form, 90, d =>
                {
                    ((Dlg_Calculate)d).TxtCal[1].Text = "200";
                    seen.AddRange(EditorSupport.Answering(() => Ok(d), DialogResult.OK));
                    // After a refused OK, DialogResult must stay None; otherwise the modal dialog
                    // would close as OK.
                    results.Add(d.DialogResult);
                    // Return goes through form_keydown. It is checked as a second, separate path
                    // that must give the same message and result.
                    seen.AddRange(EditorSupport.Answering(() => EditorSupport.Call(d, "form_keydown", d, new KeyEventArgs(Keys.Return)), DialogResult.OK));
                    results.Add(d.DialogResult);
                    Cancel(d);
                });
                string message = MainFrame.mResource.GetString("STR_CALCULATE_OUT_RANGE");
                Assert.Equal(new[] { message, message }, seen);
                Assert.Equal(new[] { DialogResult.None, DialogResult.None }, results.ToArray());
                Assert.Equal(c, C(form));
            }
            finally { form.Dispose(); }
        }

        /// <summary>
        /// Opens body, runs Check, and then runs after while the form is still open. The form is
        /// disposed even when an assertion fails.
        /// </summary>
        static void Run(string body, int kind, Action<BaseForm> set, string c, string code, string rpj, Action after = null)
        {
            MainFrame form = Open(body);
            try
            {
                Check(form, kind, set, c, code, rpj);
                after?.Invoke();
            }
            finally { form.Dispose(); }
        }

        /// <summary>
        /// Sets the chip's dialog with set and OK, checks the C code, the byte code and the saved
        /// .rpj, reopens it and checks that C and byte code come out the same.
        /// </summary>
        static void Check(MainFrame form, int kind, Action<BaseForm> set, string c, string code, string rpj)
        {
            // set must not close the dialog itself, because Ok is pressed right after it.
            Edit(form, kind, d => { set(d); Ok(d); });
            string c1 = C(form), b1 = Bytes(form);
            // A null c skips the C check, for chips whose dialog does not change the C text.
            if (c != null) Assert.Contains(c, c1);
            // Padding with spaces makes code match whole bytes only. Without it, an expected "2
            // 19" would also match inside "02 19".
            Assert.Contains(" " + code + " ", " " + b1 + " ");
            string file = Path.Combine(Dir, "out.rpj");
            form.FileName = file;
            // Setting FileName first sends the save to Dir/out.rpj. Any message the save shows is
            // answered with OK.
            EditorSupport.Answering(() => form.Menu_File_Save(true), DialogResult.OK);
            // Carriage returns are stripped so the check holds for either line ending. The
            // trailing "\n" means the expected text must run to the end of its line.
            Assert.Contains(rpj + "\n", File.ReadAllText(file).Replace("\r", ""));
            // Reopening replaces the canvas, so C and Bytes below read the reloaded program. Both
            // must equal the values from before the save.
            form.Menu_File_Open(file);
            Assert.Equal(c1, C(form));
            Assert.Equal(b1, Bytes(form));
        }

        static MainFrame Open(string body)
        {
            // Wraps body in a MAIN block, the form the editor opens.
            return EditorSupport.StartWith(Dir, "MAIN\n{\n" + body + "\n}\n");
        }

        /// <summary>
        /// Hovers the chip's dialog spot and presses the mouse there; step gets the dialog that
        /// MainFrame shows and must close it. Then waits for the C generation MainFrame starts.
        /// </summary>
        static void Edit(MainFrame form, int kind, Action<BaseForm> step)
        {
            // The press lands 9 pixels in from the chip's top-right corner, where the dialog spot
            // is.
            Rectangle r = EditorSupport.Chip(kind).GetRect;
            var at = new MouseEventArgs(MouseButtons.Left, 1, r.Right - 9, r.Top + 9, 0);
            // MouseMove comes first so MainFrame has the hover spot set before the mouse-down.
            EditorSupport.Call(form, "MainFrame_MouseMove", form, at);
            Exception error = null;
            // A WinForms timer ticks in this thread's message loop, which keeps running while the
            // mouse-down handler shows the dialog modally.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // The first visible modal BaseForm is taken as the chip's dialog. Until one shows
                // up, each tick returns and tries again.
                BaseForm d = Application.OpenForms.OfType<BaseForm>().FirstOrDefault(f => f.Visible && f.Modal);
                if (d == null) return;
                timer.Stop();
                // The step is posted rather than run in the tick, so it runs inside the dialog's
                // own loop.
                d.BeginInvoke((Action)(() =>
                {
                    // Exceptions are kept, not thrown, because they would be raised inside the
                    // modal loop. The finally closes a dialog the step left open, so the
                    // mouse-down call can return.
                    try { step(d); }
                    catch (Exception ex) { error = ex; }
                    finally { if (d.Visible) d.Close(); }
                }));
            };
            timer.Start();
            try { EditorSupport.Call(form, "MainFrame_MouseDown", form, at); }
            finally { timer.Dispose(); }
            // Rethrown here so that an assertion failing inside step fails the test.
            if (error != null) throw error;
            WaitC();
        }

        static void Ok(BaseForm d)
        {
            EditorSupport.Call(d, "pic_OK_Click", d, EventArgs.Empty);
        }

        static void Cancel(BaseForm d)
        {
            EditorSupport.Call(d, "pic_Cancel_Click", d, EventArgs.Empty);
        }

        static void WaitC()
        {
            // Pumps messages until the C generation thread in CLanguage.mCreateProc ends. After 5
            // seconds it returns even if that thread is still running.
            DateTime end = DateTime.Now.AddSeconds(5);
            while (CLanguage.mCreateProc != null && CLanguage.mCreateProc.IsAlive && DateTime.Now < end) Application.DoEvents();
        }

        static string C(MainFrame form)
        {
            // Waits for the background generation so it does not race the direct call below.
            WaitC();
            ((CLanguage)EditorSupport.Field(form, "mCLanguage")).CreateCLanguage();
            return RogicEditor.mSrcEditor.Text.Replace("\r", "");
        }

        /// <summary>The program Get_Size frames, without the checksum slot of each 17-byte block, in hex.</summary>
        static string Bytes(MainFrame form)
        {
            form.mCommunication.Get_Size(MainFrame.mLinkedChipArray);
            var framed = (List<byte>)EditorSupport.Field(form.mCommunication, "mParsingData");
            // Get_Size frames the program in 17-byte blocks whose slot 16 is the checksum. Index
            // 16 is dropped, then 33, and so on; indexes 0 to 15 and 17 to 32 are kept.
            return string.Join(" ", framed.Where((b, i) => i % 17 != 16).Select(b => b.ToString("X2")));
        }
    }
}
