/*
 * Tests of the chip-kind helpers (RogicHelper: CountEx, DoFunction, DeleteChip, SetSelectedFlag;
 * the end-chip kinds of the byte-code switch) and of the fixed-area and remote-key controls (the
 * palette buttons, the 8-key remote dialog's keys, the virtual remotes of the Mode menu), driven
 * through MainFrame's handlers on programs opened from an .rpj.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ChipsDialogue;
using Garvoro.ClientArea.BaseChip;
using Garvoro.FixedAreaCtrls.BaseChipImg;
using NewRogic;
using REMOCON8KEY;
using Xunit;

namespace Tests
{
    public class KindsAndControlsTests
    {
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "KindsAndControlsTests");

        static readonly MouseEventArgs Left = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);

        [Fact]
        public void DeletingFunctionPassesOverBreakWithoutSecondArray()
        {
            // The Break inside the While has no chip lists: the delete walks into it (CountEx of null).
            MainFrame form = EditorSupport.StartWith(Dir, "FUNCTION F\n{\nPORT_ON 1\n}\nMAIN\n{\nWHILE\n{\nBREAK\n}\nCALL F\n}\n");
            try
            {
                EditorSupport.Call(form, "BaseFunction_MouseClick", form, Left);
                form.Refresh();
                BaseChipImg tile = MainFrame.mSelectButton.Cast<BaseChipImg>().Single(t => t.Name.ToString() == "F");
                EditorSupport.Call(form, "MainFrame_MouseDown", form, new MouseEventArgs(MouseButtons.Left, 1, tile.GetRect.Right - 9, tile.GetRect.Top + 9, 0));
                Assert.Equal(new[] { 0, 120, 190 }, Kinds(MainFrame.mLinkedChipArray));
                Assert.Null(EditorSupport.Chip(190).NextChip);
                Assert.Equal(new[] { 110 }, Kinds(EditorSupport.Chip(120).FirstArray));
                Assert.DoesNotContain(tile, MainFrame.mSelectButton.Cast<BaseChipImg>());
            }
            finally { form.Dispose(); }
        }

        [Fact]
        public void DownloadStopsWhenNoPortAnswers()
        {
            MainFrame form = EditorSupport.StartWith(Dir, "MAIN\n{\nPORT_ON 1\n}\n");
            try
            {
                MainFrame.mForcedPortOpen = true;
                Menu_Downloads.mPort.PortName = "/dev/ttyUSB99";
                List<string> seen = EditorSupport.Answering(() => form.mCommunication.Downloading(), DialogResult.OK);
                // PortDetect alone ran: no start command on a closed port, no program built.
                Assert.Equal(new[] { MainFrame.mResource.GetString("STR_PORT_NOT_CONNECTED") }, seen);
                Assert.Empty((List<byte>)EditorSupport.Field(form.mCommunication, "mParsingData"));
            }
            finally { MainFrame.mForcedPortOpen = false; form.Dispose(); }
        }

        [Fact]
        public void RubberBandSelectsNestedContainerAndDeleteRelinksAroundIt()
        {
            MainFrame form = EditorSupport.StartWith(Dir, "MAIN\n{\nPORT_ON 1\nWHILE\n{\nLOOP 2\n{\nPORT_ON 2\nBREAK\n}\nPORT_OFF 1\n}\nPORT_OFF 3\n}\n");
            try
            {
                BaseChip loop = (BaseChip)EditorSupport.Chip(120).FirstArray[0];
                Band(form, EditorSupport.Chip(120).GetRect);
                Assert.Contains(loop.EndChip, Nested(EditorSupport.Chip(120)));
                Assert.All(Nested(EditorSupport.Chip(120)).Concat(new[] { EditorSupport.Chip(190) }), c => Assert.True(c.SelectFlag, c.GetType().Name));
                Band(form, new Rectangle(600, 100, 50, 50));
                Assert.All(Nested(EditorSupport.Chip(120)).Concat(new[] { EditorSupport.Chip(120), EditorSupport.Chip(190) }), c => Assert.False(c.SelectFlag, c.GetType().Name));
                Band(form, EditorSupport.Chip(120).GetRect);
                EditorSupport.Call(form, "ProcessCmdKey", new Message(), Keys.Delete);
                Assert.Equal(new[] { 0, 60, 70 }, Kinds(MainFrame.mLinkedChipArray));
                Assert.Same(EditorSupport.Chip(70), EditorSupport.Chip(60).NextChip);
                Assert.Same(EditorSupport.Chip(60), EditorSupport.Chip(70).PreChip);
            }
            finally { form.Dispose(); }
        }

        [Theory]
        // IR: the jump after the test at 03 goes to 0D, which leaves at 13; the body's jump goes
        // to 10, which goes back to the test.
        [InlineData("IR_SENSOR (INPUT_PORT 1) ON\n{\nPORT_ON 3\n}", "01 00 03 20 01 03 00 0D 12 04 03 00 10 03 00 13 03 00 03 1F")]
        // Colour: the jump after the test at 03 goes to 0F, which leaves at 15; the end at 0C
        // goes to 12, which goes back to the test.
        [InlineData("Color_SENSOR (INPUT_PORT 2) Red\n{\nPORT_ON 4\n}", "01 00 03 26 02 27 04 03 00 0F 12 08 03 00 12 03 00 15 03 00 03 1F")]
        public void SensorBlocksCloseTheirJumps(string sensor, string code)
        {
            // Both end chips are in the byte-code switch; only the colour sensor pushes a jump to patch.
            MainFrame form = EditorSupport.StartWith(Dir, "MAIN\n{\n" + sensor + "\n}\n");
            try { Assert.StartsWith(code + " 00", Bytes(form)); }
            finally { form.Dispose(); }
        }

        [Fact]
        public void PaletteButtonsHoldTheirTilesInOrderInOneList()
        {
            MainFrame form = EditorSupport.StartEditor();
            try
            {
                var expected = new Dictionary<string, int[]>
                {
                    { "BaseFunction", new[] { 10 } },
                    { "BaseChips", new[] { 20, 30, 40, 50, 60, 70, 80, 90 } },
                    { "BaseDelay", new[] { 100 } },
                    { "BaseWhile", new[] { 110, 120, 130 } },
                    { "BaseCondition", new[] { 140, 150, 151, 152, 153, 170, 180 } },
                    { "BaseSensors", new[] { 160, 161, 162, 163, 164 } },
                };
                foreach (var kind in expected)
                {
                    var button = (Garvoro.FixedAreaCtrls.Button.Button)form.Controls[kind.Key];
                    EditorSupport.Call(form, kind.Key + "_MouseClick", form, Left);
                    ArrayList tiles = MainFrame.mSelectButton;
                    Assert.Same(button.GetbasechipArray, tiles);
                    Assert.Equal(kind.Value, tiles.Cast<BaseChipImg>().Select(t => t.BaseChipKind));
                    EditorSupport.Call(form, kind.Key + "_MouseClick", form, Left);
                    Assert.Same(tiles, MainFrame.mSelectButton);
                }
            }
            finally { form.Dispose(); }
        }

        [Fact]
        public void RemoteKeysStayWithChipThroughSaveAndReachByteCode()
        {
            MainFrame form = EditorSupport.StartWith(Dir, "MAIN\n{\nREMOCON8Key (INPUT_PORT 7)\n{\nKEY8\n}\n}\n");
            try
            {
                // UP, then DOWN (a second direction key) is refused, V, then X (a third key) is
                // refused; UP is released and RIGHT pressed: RIGHT (4) and V (5) stay.
                Remote8(form, d =>
                {
                    foreach (int key in new[] { 0, 1, 4, 5, 0, 3 })
                        EditorSupport.Call(d.GetImgButton[key], "RCImageButton_MouseDown", d, Left);
                    EditorSupport.Call(d, "pic_OK_Click", d, EventArgs.Empty);
                });
                Assert.Equal(new[] { 3, 4 }, Pressed((Dlg_SetRemocon8Key)EditorSupport.Chip(151).GetDialog));
                string code = Bytes(form);
                Assert.Contains(" 23 40 24 18 03 ", " " + code);
                string file = Path.Combine(Dir, "out.rpj");
                form.FileName = file;
                EditorSupport.Answering(() => form.Menu_File_Save(true), DialogResult.OK);
                Assert.Contains("KEY8  4  5\n", File.ReadAllText(file).Replace("\r", ""));
                form.Menu_File_Open(file);
                Assert.Equal(code, Bytes(form));
                // Reopened, the dialog shows both keys down and still refuses a further direction key.
                Remote8(form, d =>
                {
                    Assert.Equal(new[] { 3, 4 }, d.GetImgButton.Select((b, i) => b.isPressed ? i : -1).Where(i => i >= 0));
                    EditorSupport.Call(d.GetImgButton[4], "RCImageButton_MouseDown", d, Left);
                    EditorSupport.Call(d.GetImgButton[0], "RCImageButton_MouseDown", d, Left);
                    Assert.Equal(new[] { 3 }, Pressed(d));
                });
                Assert.Equal(new[] { 3, 4 }, Pressed((Dlg_SetRemocon8Key)EditorSupport.Chip(151).GetDialog));
            }
            finally { form.Dispose(); }
        }

        [Theory]
        [InlineData(2, typeof(Dlg_VirtualRemocon12))]
        [InlineData(3, typeof(Dlg_VirtualRemocon10))]
        public void VirtualRemoteCountsKeysAndCloses(int item, Type type)
        {
            MainFrame form = EditorSupport.StartEditor();
            try
            {
                var counts = new List<string>();
                bool closed = false;
                With<Dlg_MenuMode>(() => EditorSupport.Call(form, "ModeMenu_MouseClick", form, Left), menu =>
                {
                    PictureBox pic = ((PictureBox[])EditorSupport.Field(menu, "pic_Menu"))[item];
                    With<Form>(() => EditorSupport.Call(menu, "pic_Menu_MouseUp", pic, Left), r =>
                    {
                        var counter = (IPressCounter.ICountControl)r;
                        Control pad = r.Controls[0];
                        // UP, DOWN (refused: a direction key is down), V, X (refused: two keys are down), UP again.
                        foreach (string key in new[] { "UP", "DOWN", "V", "X", "UP" })
                        {
                            ((System.Windows.Forms.Button)pad.Controls["key_" + key]).PerformClick();
                            counts.Add(counter.GetPressedCount() + (counter.GetPressedDir() ? "d" : ""));
                        }
                        r.FormClosed += (s, e) => closed = true;
                        ((System.Windows.Forms.Button)pad.Controls["key_Close"]).PerformClick();
                        counts.Add(closed ? "closed" : "open");
                    }, type);
                });
                Assert.Equal(new[] { "1d", "1d", "2d", "2d", "1", "closed" }, counts);
            }
            finally { form.Dispose(); }
        }

        static int[] Kinds(ArrayList list)
        {
            return list.Cast<BaseChip>().Select(c => c.GetSubChipKind).ToArray();
        }

        static IEnumerable<BaseChip> Nested(BaseChip chip)
        {
            foreach (ArrayList list in new[] { chip.FirstArray, chip.SecondArray })
                foreach (BaseChip c in list ?? new ArrayList())
                    foreach (BaseChip n in new[] { c }.Concat(Nested(c)))
                        yield return n;
        }

        static int[] Pressed(Dlg_SetRemocon8Key d)
        {
            return Enumerable.Range(0, 8).Where(d.getPressedKey).ToArray();
        }

        /// <summary>Drags a selection band over the rectangle with MainFrame's mouse handlers.</summary>
        static void Band(MainFrame form, Rectangle r)
        {
            r.Inflate(5, 5);
            EditorSupport.Call(form, "MainFrame_MouseDown", form, new MouseEventArgs(MouseButtons.Left, 1, r.Left, r.Top, 0));
            EditorSupport.Call(form, "MainFrame_MouseMove", form, new MouseEventArgs(MouseButtons.Left, 0, r.Right, r.Bottom, 0));
            EditorSupport.Call(form, "MainFrame_MouseUp", form, new MouseEventArgs(MouseButtons.Left, 1, r.Right, r.Bottom, 0));
        }

        /// <summary>Opens the 8-key chip's dialog through its settings spot; step gets the dialog.</summary>
        static void Remote8(MainFrame form, Action<Dlg_SetRemocon8Key> step)
        {
            Rectangle r = EditorSupport.Chip(151).GetRect;
            var at = new MouseEventArgs(MouseButtons.Left, 1, r.Right - 9, r.Top + 9, 0);
            EditorSupport.Call(form, "MainFrame_MouseMove", form, at);
            With(() => EditorSupport.Call(form, "MainFrame_MouseDown", form, at), step);
        }

        /// <summary>
        /// Runs open while a timer waits for a visible T (of the given type, if any) and runs step on
        /// it; the form is closed after step if still open, and any modal form left after 10 s.
        /// </summary>
        static void With<T>(Action open, Action<T> step, Type type = null) where T : Form
        {
            Exception error = null;
            DateTime end = DateTime.Now.AddSeconds(10);
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T d = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (type == null || f.GetType() == type));
                if (d == null)
                {
                    if (DateTime.Now > end)
                        foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList()) f.Close();
                    return;
                }
                timer.Stop();
                d.BeginInvoke((Action)(() =>
                {
                    try { step(d); }
                    catch (Exception ex) { error = ex; }
                    finally { if (d.Visible) d.Close(); }
                }));
            };
            timer.Start();
            try { open(); }
            finally { timer.Dispose(); }
            if (error != null) throw error;
        }

        /// <summary>The program Get_Size frames, without the checksum slot of each 17-byte block, in hex.</summary>
        static string Bytes(MainFrame form)
        {
            form.mCommunication.Get_Size(MainFrame.mLinkedChipArray);
            var framed = (List<byte>)EditorSupport.Field(form.mCommunication, "mParsingData");
            return string.Join(" ", framed.Where((b, i) => i % 17 != 16).Select(b => b.ToString("X2")));
        }
    }
}
