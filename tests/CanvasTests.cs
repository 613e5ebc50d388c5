/*
 * The canvas jobs of the editor driven through MainFrame's own mouse and key handlers: start,
 * palette, placing and linking chips, lifting, discarding, rubber-band selection, undo/redo,
 * collapse, chip information and scrolling.
 */
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Garvoro.ClientArea.BaseChip;
using Garvoro.FixedAreaCtrls.BaseChipImg;
using NewRogic;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test drives MainFrame through its own private mouse, key, wheel and palette handlers,
    /// called by name through EditorSupport, and then reads the chip lists and fields those
    /// handlers changed, so a renamed handler or field breaks these tests rather than the build.
    /// </summary>
    public class CanvasTests
    {
        static MainFrame Start(string rpj = null)
        {
            // mChip is static, so it is cleared here so that a chip left in it by an earlier test
            // in the same process is not seen by the new editor.
            MainFrame.mChip = null;
            return EditorSupport.StartEditor(rpj);
        }

        /// <summary>
        /// A left-button event with one click; delta is used only by the wheel handler, where 120
        /// is one notch up and -120 one notch down.
        /// </summary>
        static MouseEventArgs At(int x, int y, int delta = 0) { return new MouseEventArgs(MouseButtons.Left, 1, x, y, delta); }

        static void Move(MainFrame f, int x, int y)
        {
            // No button is held, so the handler sees a hover. A Click first hovers its point so
            // the down handler finds the chip under the pointer as a real mouse would leave it.
            EditorSupport.Call(f, "MainFrame_MouseMove", f, new MouseEventArgs(MouseButtons.None, 0, x, y, 0));
            // Lets the form handle the paints and label changes that the move queued before the
            // next step reads them.
            Application.DoEvents();
        }

        /// <summary>Moves to x, y, presses and releases there; (x1, y1) releases elsewhere (a rubber band).</summary>
        static void Click(MainFrame f, int x, int y, int x1 = -1, int y1 = -1)
        {
            Move(f, x, y);
            EditorSupport.Call(f, "MainFrame_MouseDown", f, At(x, y));
            // For a rubber band, two moves (midpoint, then end) reach the handler while the button
            // is down, and the release is then reported at the end point rather than the press
            // point.
            if (x1 >= 0) { Move(f, (x + x1) / 2, (y + y1) / 2); Move(f, x1, y1); x = x1; y = y1; }
            EditorSupport.Call(f, "MainFrame_MouseUp", f, At(x, y));
            // Every click can start the C-code thread, so the test waits for it before asserting
            // anything.
            Settle();
        }

        /// <summary>
        /// ProcessCmdKey gets an empty Message and the key with its modifiers, e.g. Keys.Z |
        /// Keys.Control for undo; only the key value matters to these tests.
        /// </summary>
        static void Key(MainFrame f, Keys k) { EditorSupport.Call(f, "ProcessCmdKey", new Message(), k); Settle(); }

        /// <summary>
        /// Calls the handler named after the category, e.g. "BaseChips_MouseClick", which fills
        /// MainFrame.mSelectButton with that category's tiles.
        /// </summary>
        static void Palette(MainFrame f, string kind) { EditorSupport.Call(f, "Base" + kind + "_MouseClick", f, At(5, 5)); Settle(); }

        /// <summary>Takes tile number tile of the palette category and drops it at x, y.</summary>
        static void Place(MainFrame f, string kind, int tile, int x, int y)
        {
            Palette(f, kind);
            // Tiles are 41 px tall from y 82 and span x 136 to 219 (see the rectangle check
            // below), so y = 100 + 41 * tile lands 18 px inside tile number tile: tile 1 gives
            // 141, within 123 to 164.
            Click(f, 175, 100 + 41 * tile);
            // The second click drops whatever the first one picked up.
            Click(f, x, y);
        }

        /// <summary>Waits for the C-code thread a change starts, and lets the form paint.</summary>
        static void Settle()
        {
            // The thread is read once, so a change that starts no thread only gets the final
            // DoEvents; the wait is at most 100 × 20 ms.
            var t = CLanguage.mCreateProc;
            for (int i = 0; i < 100 && t != null && t.IsAlive; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
            Application.DoEvents();
        }

        static ArrayList Carried(MainFrame f) { return (ArrayList)EditorSupport.Field(f, "mSelectedChipArray"); }
        static BaseChip Chip(ArrayList a, int i) { return (BaseChip)a[i]; }
        /// <summary>
        /// Joins the chips' kind numbers, e.g. "0 20 100", so one string assertion checks both the
        /// order and the kinds of a list.
        /// </summary>
        static string Kinds(ArrayList a) { return string.Join(" ", a.Cast<BaseChip>().Select(c => c.GetSubChipKind)); }
        static string Text(string key) { return MainFrame.mResource.GetString(key); }

        [Fact]
        public void StartOpensTheGivenFileAndDrawsThePaletteButtons()
        {
            string rpj = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "canvas_start.rpj");
            // The MAIN block loads into the linked chain after the start chip, and the PARTS block
            // loads as a loose chip at its POSITION.
            System.IO.File.WriteAllText(rpj, "RogicCode\n004\nMAIN\n{\nDIRECTION\nON 1 F 5\nOFF\nOFF\nOFF\nDELAY    1.5\n}\nPARTS\n{\nPOSITION 600 300\nDELAY    2\n}\n");
            MainFrame f = Start(rpj);
            try
            {
                // Kind 0 is the start chip that heads every chain in these tests.
                Assert.Equal("0 20 100", Kinds(MainFrame.mLinkedChipArray));
                Assert.Equal(new Point(600, 300), Chip(MainFrame.mUnLinkedChipArray, 0).Location);
                Assert.EndsWith(rpj, f.Text);
                foreach (string name in new[] { "BaseFunction", "BaseChips", "BaseDelay", "BaseWhile", "BaseCondition", "BaseSensors" })
                {
                    Control button = f.Controls[name];
                    // Each button paints into an off-screen bitmap through its own OnPaint, so the
                    // check does not depend on the window being visible.
                    var face = new Bitmap(button.Width, button.Height);
                    using (Graphics g = Graphics.FromImage(face))
                        EditorSupport.Call(button, "OnPaint", new PaintEventArgs(g, button.ClientRectangle));
                    // A transparent pixel at (2, 2) would mean the button drew nothing there.
                    Assert.NotEqual(0, face.GetPixel(2, 2).A);
                }
            }
            finally { f.Dispose(); }
        }

        [Fact]
        public void PaletteButtonsShowTheirTilesAndATileIsTakenOnlyWithEmptyHands()
        {
            MainFrame f = Start();
            try
            {
                string[] kinds = { "Function", "Chips", "Delay", "While", "Condition", "Sensors" };
                // Tile counts per category, in the same order as kinds.
                int[] counts = { 1, 8, 1, 3, 7, 5 };
                for (int i = 0; i < kinds.Length; i++)
                {
                    Palette(f, kinds[i]);
                    Assert.Equal(counts[i], MainFrame.mSelectButton.Count);
                    var last = (BaseChipImg)MainFrame.mSelectButton[counts[i] - 1];
                    // The last tile's top is 82 + 41 * (count - 1), e.g. 82 + 41 * 7 = 369 for the
                    // eight Chips tiles.
                    Assert.Equal(new Rectangle(136, 82 + 41 * (counts[i] - 1), 83, 41), last.GetRect);
                }
                // The Sensors category is still open from the loop. The second click lands on tile
                // 1 while tile 0 is carried, and the carried kinds are checked after both clicks.
                Click(f, 175, 100);
                Click(f, 175, 141);
                Assert.Equal("160 230", Kinds(Carried(f)));
            }
            finally { f.Dispose(); }
        }

        [Fact]
        public void ChipsLinkIntoTheChainTheIfBranchesAContainerAndALooseGroup()
        {
            MainFrame f = Start();
            try
            {
                Place(f, "Condition", 0, 300, 120);
                // The if chip (kind 140) dropped at 300, 120 links in right after the start chip.
                BaseChip ifChip = Chip(MainFrame.mLinkedChipArray, 1);
                Assert.Equal(140, ifChip.GetSubChipKind);
                // A drop in the left half of the if chip goes into its FirstArray; the next drop,
                // in the right half, goes into its SecondArray.
                Place(f, "Chips", 0, ifChip.GetRect.Left + 10, ifChip.GetRect.Top + 20);
                Place(f, "Chips", 1, ifChip.GetRect.Right - 10, ifChip.GetRect.Top + 20);
                Assert.Equal("20", Kinds(ifChip.FirstArray));
                Assert.Equal("30", Kinds(ifChip.SecondArray));

                // Dropped away from the chain, the loop becomes a loose group. The delay dropped
                // inside it goes into that loop's FirstArray, not into the loose list, which holds
                // only kinds 120 and 190.
                Place(f, "While", 0, 600, 150);
                Place(f, "Delay", 0, 610, 170);
                Assert.Equal("120 190", Kinds(MainFrame.mUnLinkedChipArray));
                Assert.Equal("100", Kinds(Chip(MainFrame.mUnLinkedChipArray, 0).FirstArray));

                // The C code of the canvas is coloured in the editor window without error.
                f.mCLanguage.CreateCLanguage();
                Assert.Contains("start();", RogicEditor.mSrcEditor.Text);
            }
            finally { f.Dispose(); }
        }

        [Fact]
        public void BreakIsRefusedOutsideALoopAndTakenInside()
        {
            MainFrame f = Start();
            try
            {
                Place(f, "While", 0, 300, 120);
                // Tile 1 of the While category gives the break chip (kind 110), which is checked
                // once it is carried.
                Palette(f, "While");
                Click(f, 175, 141);
                // Dropped onto the loop chip itself, outside the loop's body, the break is refused
                // with a message box; it stays carried and the chain is unchanged.
                var seen = EditorSupport.Answering(() => Click(f, 300, 120), DialogResult.OK);
                Assert.Equal(new[] { Text("STR_CHIP_CRASH_BREAK") }, seen);
                Assert.Equal("110", Kinds(Carried(f)));
                Assert.Equal("0 120 190", Kinds(MainFrame.mLinkedChipArray));

                // Dropped lower, inside the loop's body, the same break goes into the loop's
                // FirstArray and the hands are empty.
                Click(f, 300, 180);
                Assert.Equal("110", Kinds(Chip(MainFrame.mLinkedChipArray, 1).FirstArray));
                Assert.Empty(Carried(f));
            }
            finally { f.Dispose(); }
        }

        [Fact]
        public void ClickingAChipLiftsItWithWhatFollowsButNotTheStartChip()
        {
            MainFrame f = Start();
            try
            {
                Place(f, "Chips", 0, 300, 120);
                Place(f, "Chips", 1, 300, 190);
                // The point 300, 120 falls on the start chip, which is never lifted, so nothing is
                // carried.
                Click(f, 300, 120);
                Assert.Empty(Carried(f));

                // Lifting a chip in the chain also carries every chip after it, leaving only the
                // start chip linked.
                Click(f, 300, 190);
                Assert.Equal("20 30", Kinds(Carried(f)));
                Assert.Equal("0", Kinds(MainFrame.mLinkedChipArray));
                Click(f, 600, 300);
                Assert.Equal("20 30", Kinds(MainFrame.mUnLinkedChipArray));
                // The dropped pair stays linked as a loose group: the second chip's PreChip is the
                // first.
                Assert.Same(MainFrame.mUnLinkedChipArray[0], Chip(MainFrame.mUnLinkedChipArray, 1).PreChip);

                BaseChip servo = Chip(MainFrame.mUnLinkedChipArray, 1);
                // Clicking the last chip of the loose group lifts only it (nothing follows it);
                // dropping it on the start chip links it there and leaves kind 20 alone in the
                // loose list.
                Click(f, servo.GetRect.Left + 40, servo.GetRect.Top + 30);
                Click(f, 300, 120);
                Assert.Equal("0 30", Kinds(MainFrame.mLinkedChipArray));
                Assert.Equal("20", Kinds(MainFrame.mUnLinkedChipArray));
            }
            finally { f.Dispose(); }
        }

        [Fact]
        public void CarriedChipsAreDiscardedByEscapeDeleteAndTheTrashUnlessCancelled()
        {
            MainFrame f = Start();
            try
            {
                Palette(f, "Chips");
                // Escape and Delete each discard the carried tile; the same tile is taken again
                // before each key.
                foreach (Keys key in new[] { Keys.Escape, Keys.Delete })
                {
                    Click(f, 175, 100);
                    Assert.NotEmpty(Carried(f));
                    Key(f, key);
                    Assert.Empty(Carried(f));
                }
                Click(f, 175, 100);
                Rectangle trash = (Rectangle)EditorSupport.Field(f, "mTrashRect");
                // Dropping on the trash asks first; Cancel keeps the chips in hand, and OK on the
                // next drop discards them without touching the chain.
                var seen = EditorSupport.Answering(() => Click(f, trash.X + 40, trash.Y + 40), DialogResult.Cancel);
                Assert.Equal(new[] { Text("STR_MAIN_DELETE_CHIP") }, seen);
                Assert.NotEmpty(Carried(f));
                EditorSupport.Answering(() => Click(f, trash.X + 40, trash.Y + 40), DialogResult.OK);
                Assert.Empty(Carried(f));
                Assert.Equal("0", Kinds(MainFrame.mLinkedChipArray));
                Assert.Empty(MainFrame.mUnLinkedChipArray);
            }
            finally { f.Dispose(); }
        }

        [Fact]
        public void RubberBandSelectsChipsToCopyAsAChainOrToDelete()
        {
            MainFrame f = Start();
            try
            {
                Place(f, "Chips", 0, 300, 120);
                Place(f, "Chips", 1, 300, 190);
                Place(f, "Delay", 0, 300, 250);
                // The band from 250, 140 to 400, 260 selects the two chips placed first; Ctrl+C
                // then carries copies of them, linked as a chain and not taken from the canvas.
                Click(f, 250, 140, 400, 260);
                Key(f, Keys.C | Keys.Control);
                Assert.Equal("20 30", Kinds(Carried(f)));
                Assert.Same(Carried(f)[0], Chip(Carried(f), 1).PreChip);
                Assert.DoesNotContain(Carried(f)[0], MainFrame.mLinkedChipArray.Cast<object>());
                // Copying again while copies are carried only shows a message, which is answered
                // OK.
                var seen = EditorSupport.Answering(() => Key(f, Keys.C | Keys.Control), DialogResult.OK);
                Assert.Equal(new[] { Text("STR_MAIN_CANCEL") }, seen);
                Click(f, 600, 150);
                // The copies drop as a loose pair, the second placed 10 px under the first one's
                // bottom edge.
                Assert.Equal(new Point(Chip(MainFrame.mUnLinkedChipArray, 0).Location.X, Chip(MainFrame.mUnLinkedChipArray, 0).GetRect.Bottom + 10), Chip(MainFrame.mUnLinkedChipArray, 1).Location);

                Click(f, 250, 140, 400, 260);
                // Deleting the same selection relinks the delay (kind 100) directly after the
                // start chip.
                Key(f, Keys.Delete);
                Assert.Equal("0 100", Kinds(MainFrame.mLinkedChipArray));
                Assert.Same(MainFrame.mLinkedChipArray[0], Chip(MainFrame.mLinkedChipArray, 1).PreChip);
            }
            finally { f.Dispose(); }
        }

        [Fact]
        public void UndoAndRedoStepThroughChangesButNotWhileCarrying()
        {
            MainFrame f = Start();
            try
            {
                Place(f, "Chips", 0, 300, 120);
                Place(f, "Chips", 1, 300, 190);
                // Each Ctrl+Z undoes one placement, and Ctrl+Y puts the last undone one back.
                Key(f, Keys.Z | Keys.Control);
                Assert.Equal("0 20", Kinds(MainFrame.mLinkedChipArray));
                Key(f, Keys.Z | Keys.Control);
                Assert.Equal("0", Kinds(MainFrame.mLinkedChipArray));
                Key(f, Keys.Y | Keys.Control);
                Assert.Equal("0 20", Kinds(MainFrame.mLinkedChipArray));

                // The Chips palette is still open, so this takes tile 0; an undo while carrying
                // changes neither the chain nor the hands.
                Click(f, 175, 100);
                Key(f, Keys.Z | Keys.Control);
                Assert.Equal("0 20", Kinds(MainFrame.mLinkedChipArray));
                Assert.NotEmpty(Carried(f));
            }
            finally { f.Dispose(); }
        }

        [Fact]
        public void TheCornerSpotOfAContainerCollapsesAndExpandsIt()
        {
            MainFrame f = Start();
            try
            {
                Place(f, "While", 0, 300, 120);
                Place(f, "Chips", 0, 300, 190);
                BaseChip loop = Chip(MainFrame.mLinkedChipArray, 1), motor = Chip(loop.FirstArray, 0);
                // A click 5 px inside a container's top-left corner toggles collapse. Collapsed,
                // the loop is hidden, its body is disabled and its end chip moves to the loop's
                // bottom + 10; expanded, the end chip sits under the motor's bottom + 10.
                Click(f, loop.GetRect.Left + 5, loop.GetRect.Top + 5);
                Assert.False(loop.VisibleFlag);
                Assert.False(motor.EnableFlag);
                Assert.Equal(loop.GetRect.Bottom + 10, loop.EndChip.Location.Y);
                Click(f, loop.GetRect.Left + 5, loop.GetRect.Top + 5);
                Assert.True(motor.EnableFlag);
                Assert.Equal(motor.GetRect.Bottom + 10, loop.EndChip.Location.Y);
            }
            finally { f.Dispose(); }
        }

        [Fact]
        public void HoveringAMotorOrServoChipShowsItsSettingsAndOtherChipsNone()
        {
            MainFrame f = Start();
            try
            {
                Place(f, "Chips", 0, 300, 120);
                Place(f, "Chips", 1, 300, 190);
                Place(f, "Delay", 0, 300, 250);
                var motor = (ChipsDialogue.Dlg_SetDirection)Chip(MainFrame.mLinkedChipArray, 1).GetDialog;
                // Settings go into the chips' own dialogs. Checkbox 1 with value 7 shows "Motor1 :
                // 7", while servo index 1 shows as "Servo2 : 45".
                motor.Check1.Checked = true;
                motor.Commbo1.Text = "7";
                var servo = (ChipsDialogue.Dlg_SetServo)Chip(MainFrame.mLinkedChipArray, 2).GetDialog;
                servo.CheckBox[1].Checked = true;
                servo.TextBox[1].Text = "45";
                string[] expected = { "Motor1 : 7", "Servo2 : 45" };
                for (int i = 0; i < 2; i++)
                {
                    // Two 1 px apart moves over one chip bring up its info label; the label is
                    // added to the form's controls.
                    Move(f, 320, 180 + 66 * i);
                    Move(f, 321, 181 + 66 * i);
                    var info = (Label)EditorSupport.Field(f, "mChipInfo");
                    Assert.Equal(expected[i], info.Text);
                    Assert.Contains(info, f.Controls.Cast<Control>());
                }
                // Hovering the delay chip (at 310) disposes the label instead of showing one.
                Move(f, 320, 310);
                Move(f, 321, 311);
                Assert.True(((Label)EditorSupport.Field(f, "mChipInfo")).IsDisposed);
            }
            finally { f.Dispose(); }
        }

        [Fact]
        public void WheelMovesTheCanvasButNotAboveItsTop()
        {
            MainFrame f = Start();
            try
            {
                BaseChip start = Chip(MainFrame.mLinkedChipArray, 0);
                // A notch up at the top changes nothing: the start chip stays at (280, 95).
                EditorSupport.Call(f, "MainFrame_MouseWheel", f, At(600, 400, 120));
                Assert.Equal(new Point(280, 95), start.Location);
                // One notch down sets the bar to 1 and moves every chip up 90 px: 95 - 90 = 5.
                EditorSupport.Call(f, "MainFrame_MouseWheel", f, At(600, 400, -120));
                Assert.Equal(1, f.mVerticalScroll.Value);
                Assert.Equal(new Point(280, 5), start.Location);
                EditorSupport.Call(f, "MainFrame_MouseWheel", f, At(600, 400, 120));
                Assert.Equal(new Point(280, 95), start.Location);
                // Dragging the thumb past the bar's end scrolls to the maximum; a notch up
                // followed by a notch down there must come back to the same maximum and the same
                // chip position.
                Press(f.mVerticalScroll, 8, 20, 8, f.mVerticalScroll.Height + 100);
                Point bottom = start.Location;
                EditorSupport.Call(f, "MainFrame_MouseWheel", f, At(600, 400, 120));
                EditorSupport.Call(f, "MainFrame_MouseWheel", f, At(600, 400, -120));
                Assert.Equal(f.mVerticalScroll.Maximum, f.mVerticalScroll.Value);
                Assert.Equal(bottom, start.Location);
            }
            finally { f.Dispose(); }
        }

        /// <summary>
        /// Arrow clicks, a page click and a thumb drag on the real scroll bars (mouse messages posted
        /// as the X server's come) move a loose chip by as many steps (90 down, 30 across) as the bar
        /// moved, also after a wheel step, and a save after scrolling writes the chip's own position.
        /// </summary>
        [Fact]
        public void ScrollBarsMoveTheChipsAsFarAsTheBarMoved()
        {
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "CanvasTests");
            MainFrame f = EditorSupport.StartWith(dir, "MAIN\n{\n}\nPARTS\n{\nPOSITION 700 200\nDELAY    1.0\n}\n");
            try
            {
                BaseChip delay = Chip(MainFrame.mUnLinkedChipArray, 0);
                VScrollBar v = f.mVerticalScroll;
                // 8 px from the bar's bottom is the down arrow, and 8 px from its top is the up
                // arrow.
                int bottom = v.Height - 8;
                Press(v, 8, bottom, 8, bottom);
                Assert.Equal(1, v.Value);
                // One arrow step moves the chip 90 px: 200 - 90 = 110.
                Assert.Equal(new Point(700, 110), delay.Location);
                Press(v, 8, 8, 8, 8);
                Assert.Equal(new Point(700, 200), delay.Location);
                // A thumb drag from y 20 to 60 moves the bar several steps, and the chip by 90 for
                // each one.
                Press(v, 8, 20, 8, 60);
                Assert.True(v.Value > 1);
                Assert.Equal(new Point(700, 200 - 90 * v.Value), delay.Location);
                int dragged = v.Value;
                // A click in the track just above the down arrow moves one step further: 200 - 90
                // * (dragged + 1) = 110 - 90 * dragged.
                Press(v, 8, bottom - 20, 8, bottom - 20);
                Assert.Equal(dragged + 1, v.Value);
                Assert.Equal(new Point(700, 110 - 90 * dragged), delay.Location);
                // The right arrow of the horizontal bar moves chips 30 px left: 700 to 670.
                Press(f.mHorizontalScroll, f.mHorizontalScroll.Width - 8, 8, f.mHorizontalScroll.Width - 8, 8);
                Assert.Equal(new Point(670, 110 - 90 * dragged), delay.Location);
                // A wheel step down and an up-arrow step cancel out, so the chip does not move.
                EditorSupport.Call(f, "MainFrame_MouseWheel", f, At(600, 400, -120));
                Press(v, 8, 8, 8, 8);
                Assert.Equal(new Point(670, 110 - 90 * dragged), delay.Location);

                string saved = System.IO.Path.Combine(dir, "out.rpj");
                f.FileName = saved;
                EditorSupport.Answering(() => f.Menu_File_Save(true), DialogResult.OK);
                // The save writes the position before any scrolling (700, 200), not the scrolled
                // screen position.
                Assert.Contains("POSITION 700 200\n", System.IO.File.ReadAllText(saved).Replace("\r", ""));
            }
            finally { f.Dispose(); }
        }

        /// <summary>Presses the left button on the bar at x, y, moves to x1, y1 and releases there.</summary>
        static void Press(Control bar, int x, int y, int x1, int y1)
        {
            // 0x0201, 0x0200 and 0x0202 are the Win32 left-button-down, mouse-move and
            // left-button-up messages; posting them lets the real scroll bar react.
            EditorSupport.Post(bar, 0x0201, x, y);
            // The move is posted only for a drag, so a click stays a plain press and release at
            // one point.
            if (x1 != x || y1 != y) EditorSupport.Post(bar, 0x0200, x1, y1);
            EditorSupport.Post(bar, 0x0202, x1, y1);
            Settle();
        }
    }
}
