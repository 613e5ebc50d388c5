/*
 * Draws the chips being dragged on the canvas, builds the form's fixed menus and buttons, and
 * reads the assembly description. DrawSelectedChip walks mSelectedChipArray and draws each enabled
 * chip on the shared static mGraphic. A head chip is drawn at the mouse point, and every other
 * chip is stacked under its predecessor. Container chips are passed to ComplicateMoveDraw, which
 * recurses through their FirstArray and SecondArray children and then draws each nested
 * container's end chip. ReDraw only marks the cached image as stale and invalidates the canvas
 * region, so the real painting happens later in the Paint handler.
 */
namespace NewRogic
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class MainFrame : Form
    {
        /// <summary>
        /// Draws every enabled child of a container chip, first from FirstArray and then from
        /// SecondArray. Each call starts with RePosition on mSelectedChipArray, so the positions
        /// are refreshed again at every level of the recursion. Chips of kind 190 and above match
        /// none of the branches below, so they are never drawn.
        /// </summary>
        private void ComplicateMoveDraw(Garvoro.ClientArea.BaseChip.BaseChip chip)
        {
            Garvoro.ClientArea.BaseChip.BaseChip baseChip1 = chip;
            Garvoro.ClientArea.BaseChip.BaseChip extendHeadChild;
            int num1 = 0;
            this.RePosition(this.mSelectedChipArray);
            num1 = RogicHelper.ArrayListHelper.CountEx(baseChip1.FirstArray);
            if (baseChip1.FirstArray != null)
            {
                for (int num = 0; num < num1; num++)
                {
                    extendHeadChild = (Garvoro.ClientArea.BaseChip.BaseChip)baseChip1.FirstArray[num];
                    if (extendHeadChild.EnableFlag)
                    {
                        if (extendHeadChild.GetSubChipKind < 190)
                        {
                            extendHeadChild.Draw(NewRogic.MainFrame.mGraphic, extendHeadChild.Location, extendHeadChild);
                        }
                        // For kind 140, the end chip is drawn with the container itself as the
                        // third argument. Other containers pass the end chip.
                        if (extendHeadChild.GetSubChipKind == 140)
                        {
                            this.ComplicateMoveDraw(extendHeadChild);
                            extendHeadChild.EndChip.Draw(NewRogic.MainFrame.mGraphic, extendHeadChild.EndChip.Location, extendHeadChild);
                        }
                        else if (extendHeadChild.GetSubChipKind > 110 && extendHeadChild.GetSubChipKind < 190 || extendHeadChild.GetSubChipKind == 10)
                        {
                            // Kinds 111 to 189 (except 140) and kind 10 are treated as containers.
                            // Their children are drawn before their end chip, so the end chip
                            // lands on top of the nested body.
                            this.ComplicateMoveDraw(extendHeadChild);
                            if (extendHeadChild.VisibleFlag)
                            {
                                extendHeadChild.EndChip.Draw(NewRogic.MainFrame.mGraphic, extendHeadChild.EndChip.Location, extendHeadChild.EndChip);
                            }
                            else
                            {
                                // When the container's VisibleFlag is off, the end chip keeps its
                                // own X and sits 10 pixels under the container's rectangle. For
                                // example, a bottom edge of 120 puts it at y 130.
                                extendHeadChild.EndChip.Draw(NewRogic.MainFrame.mGraphic, new Point(extendHeadChild.EndChip.Location.X, extendHeadChild.GetRect.Bottom + 10), extendHeadChild.EndChip);
                            }
                        }
                    }
                }
            }
            // The second branch list is optional. It is counted and walked only when it exists,
            // using the same kind rules as FirstArray.
            if (baseChip1.SecondArray != null)
            {
                num1 = RogicHelper.ArrayListHelper.CountEx(baseChip1.SecondArray);
                for (int num = 0; num < num1; num++)
                {
                    extendHeadChild = (Garvoro.ClientArea.BaseChip.BaseChip)baseChip1.SecondArray[num];
                    if (extendHeadChild.EnableFlag)
                    {
                        if (extendHeadChild.GetSubChipKind < 190)
                        {
                            if (num == 0)
                            {
                                extendHeadChild.Draw(NewRogic.MainFrame.mGraphic, extendHeadChild.Location, extendHeadChild);
                            }
                            else
                            {
                                extendHeadChild.Draw(NewRogic.MainFrame.mGraphic, extendHeadChild.Location, extendHeadChild);
                            }
                        }
                        if (extendHeadChild.GetSubChipKind == 140)
                        {
                            this.ComplicateMoveDraw(extendHeadChild);
                            extendHeadChild.EndChip.Draw(NewRogic.MainFrame.mGraphic, new Point(extendHeadChild.EndChip.Location.X, extendHeadChild.EndChip.Location.Y), extendHeadChild);
                        }
                        else if (extendHeadChild.GetSubChipKind > 110 && extendHeadChild.GetSubChipKind < 190 || extendHeadChild.GetSubChipKind == 10)
                        {
                            this.ComplicateMoveDraw(extendHeadChild);
                            extendHeadChild.EndChip.Draw(NewRogic.MainFrame.mGraphic, new Point(extendHeadChild.EndChip.Location.X, extendHeadChild.EndChip.Location.Y), extendHeadChild.EndChip);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs once per repaint while chips are being dragged. It draws only the enabled entries
        /// of mSelectedChipArray.
        /// </summary>
        private void DrawSelectedChip()
        {
            Garvoro.ClientArea.BaseChip.BaseChip currChip = new Garvoro.ClientArea.BaseChip.BaseChip();
            int num1 = 0;
            num1 = RogicHelper.ArrayListHelper.CountEx(this.mSelectedChipArray);
            for (int num = 0; num < num1; num++)
            {
                currChip = (Garvoro.ClientArea.BaseChip.BaseChip)this.mSelectedChipArray[num];
                if (currChip.EnableFlag)
                {
                    if (currChip.PreChip == null)
                    {
                        if (currChip.GetSubChipKind < 190)
                        {
                            // The head chip is offset from the cursor so the cursor stays inside
                            // the chip. For example, a mouse point of (100, 50) draws the chip at
                            // (59, 36).
                            Point point1 = new Point(this.mMousePt.X - 41, this.mMousePt.Y - 14);
                            Point point = point1;
                            currChip.Draw(NewRogic.MainFrame.mGraphic, point, currChip);
                        }
                        if (currChip.GetSubChipKind == 140)
                        {
                            this.ComplicateMoveDraw(currChip);
                            currChip.EndChip.Draw(NewRogic.MainFrame.mGraphic, new Point(currChip.EndChip.Location.X, currChip.EndChip.Location.Y), currChip);
                        }
                        else if (currChip.GetSubChipKind > 110 && currChip.GetSubChipKind < 190 || currChip.GetSubChipKind == 10)
                        {
                            this.ComplicateMoveDraw(currChip);
                            if (currChip.VisibleFlag)
                            {
                                // When VisibleFlag is set, the end chip is placed 10 pixels under
                                // whichever chip currently precedes it, not under the container.
                                currChip.EndChip.Draw(NewRogic.MainFrame.mGraphic, new Point(currChip.EndChip.PreChip.Location.X, currChip.EndChip.PreChip.GetRect.Bottom + 10), currChip.EndChip);
                            }
                            else
                            {
                                currChip.EndChip.Draw(NewRogic.MainFrame.mGraphic, new Point(currChip.Location.X, currChip.GetRect.Bottom + 10), currChip.EndChip);
                            }
                        }
                    }
                    else
                    {
                        if (currChip.GetSubChipKind < 190)
                        {
                            // A chip with a predecessor ignores its own Location and is stacked 10
                            // pixels under it at the same X. For example, a predecessor bottom of
                            // 80 gives y 90.
                            currChip.Draw(NewRogic.MainFrame.mGraphic, new Point(currChip.PreChip.Location.X, currChip.PreChip.GetRect.Bottom + 10), currChip);
                        }
                        if (currChip.GetSubChipKind == 140)
                        {
                            this.ComplicateMoveDraw(currChip);
                            currChip.EndChip.Draw(NewRogic.MainFrame.mGraphic, new Point(currChip.EndChip.Location.X, currChip.EndChip.Location.Y), currChip);
                        }
                        else if (currChip.GetSubChipKind > 110 && currChip.GetSubChipKind < 190 || currChip.GetSubChipKind == 10)
                        {
                            this.ComplicateMoveDraw(currChip);
                            // If the chip before the end chip is disabled, the end chip is
                            // anchored under ParentChip instead. This keeps it from being placed
                            // under a chip that is not drawn.
                            if (currChip.EndChip.PreChip.EnableFlag)
                            {
                                currChip.EndChip.Draw(NewRogic.MainFrame.mGraphic, new Point(currChip.EndChip.PreChip.Location.X, currChip.EndChip.PreChip.GetRect.Bottom + 10), currChip.EndChip);
                            }
                            else
                            {
                                currChip.EndChip.Draw(NewRogic.MainFrame.mGraphic, new Point(currChip.EndChip.ParentChip.Location.X, currChip.EndChip.ParentChip.GetRect.Bottom + 10), currChip.EndChip);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears mImageInitailizeFlag and invalidates only a fixed rectangle. That rectangle is
        /// derived from mRect and begins to the right of the chip-category button column.
        /// </summary>
        public void ReDraw()
        {
            this.mImageInitailizeFlag = false;
            base.Invalidate(new Rectangle(0xe8, 50, this.mRect.Width - 0xfd, this.mRect.Height - 0x12));
        }

        /// <summary>
        /// Disposes the designer components container before the base form releases its own
        /// resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the four menus, the five action buttons and the six chip-category buttons, and
        /// wires each one's MouseClick handler. The action buttons get no Location here. The scroll
        /// bars are configured but not created here, so mVerticalScroll and mHorizontalScroll must
        /// already exist before this runs. Image.FromFile throws if an image under mPath plus
        /// mChipImgPath is missing. StartPosition is Manual, so the window position is not set in
        /// this method.
        /// </summary>
        private void InitializeComponent()
        {
            this.FileMenu = new Garvoro.FixedAreaCtrls.Menu.Menu();
            this.SettingMenu = new Garvoro.FixedAreaCtrls.Menu.Menu();
            this.ModeMenu = new Garvoro.FixedAreaCtrls.Menu.Menu();
            this.HelpMenu = new Garvoro.FixedAreaCtrls.Menu.Menu();
            this.Run = new Garvoro.FixedAreaCtrls.Button.Button();
            this.Stop = new Garvoro.FixedAreaCtrls.Button.Button();
            this.Download = new Garvoro.FixedAreaCtrls.Button.Button();
            this.Web = new Garvoro.FixedAreaCtrls.Button.Button();
            this.Exit = new Garvoro.FixedAreaCtrls.Button.Button();
            this.ScrollUp = new Garvoro.FixedAreaCtrls.Button.Button();
            this.ScrollDown = new Garvoro.FixedAreaCtrls.Button.Button();
            this.ScrollLeft = new Garvoro.FixedAreaCtrls.Button.Button();
            this.ScrollRight = new Garvoro.FixedAreaCtrls.Button.Button();
            this.ScrollVer = new Garvoro.FixedAreaCtrls.Button.Button();
            this.ScrollHor = new Garvoro.FixedAreaCtrls.Button.Button();
            this.ButtonFunction = new Garvoro.FixedAreaCtrls.Button.Button(Garvoro.FixedAreaCtrls.Button.Button.ButtonKind.BaseFunction);
            this.ButtonChips = new Garvoro.FixedAreaCtrls.Button.Button(Garvoro.FixedAreaCtrls.Button.Button.ButtonKind.BaseChips);
            this.ButtonDelay = new Garvoro.FixedAreaCtrls.Button.Button(Garvoro.FixedAreaCtrls.Button.Button.ButtonKind.BaseDelay);
            this.ButtonWhile = new Garvoro.FixedAreaCtrls.Button.Button(Garvoro.FixedAreaCtrls.Button.Button.ButtonKind.BaseWhile);
            this.ButtonCondition = new Garvoro.FixedAreaCtrls.Button.Button(Garvoro.FixedAreaCtrls.Button.Button.ButtonKind.BaseCondition);
            this.ButtonSensors = new Garvoro.FixedAreaCtrls.Button.Button(Garvoro.FixedAreaCtrls.Button.Button.ButtonKind.BaseSensors);
            base.SuspendLayout();
            this.FileMenu.BackColor = Color.Transparent;
            this.FileMenu.Font = new Font("Arial", 11f);
            this.FileMenu.ForeColor = SystemColors.ControlText;
            this.FileMenu.Location = new Point(12, 0x26);
            this.FileMenu.Name = "FileMenu";
            this.FileMenu.Size = new Size(0x2d, 20);
            this.FileMenu.State = Garvoro.FixedAreaCtrls.Menu.Menu.MenuState.NORAL;
            this.FileMenu.TabStop = false;
            this.FileMenu.Label = "File";
            this.FileMenu.Parent = this;
            this.FileMenu.MenuForeColor1 = Color.FromArgb(0xff, 0x41, 0x40, 0x3d);
            this.FileMenu.MenuForeColor2 = Color.FromArgb(0xff, 160, 0x9f, 0x9c);
            this.FileMenu.MouseClick += new MouseEventHandler(this.FileMenu_MouseClick);
            this.SettingMenu.BackColor = Color.Transparent;
            this.SettingMenu.Font = new Font("Arial", 11f);
            this.SettingMenu.Location = new Point(0x3f, 0x26);
            this.SettingMenu.Name = "SettingMenu";
            this.SettingMenu.Size = new Size(80, 20);
            this.SettingMenu.State = Garvoro.FixedAreaCtrls.Menu.Menu.MenuState.NORAL;
            this.SettingMenu.TabStop = false;
            this.SettingMenu.Label = "Setting";
            this.SettingMenu.Parent = this;
            this.SettingMenu.MenuForeColor1 = Color.FromArgb(0xff, 0x41, 0x40, 0x3d);
            this.SettingMenu.MenuForeColor2 = Color.FromArgb(0xff, 160, 0x9f, 0x9c);
            this.SettingMenu.MouseClick += new MouseEventHandler(this.SettingMenu_MouseClick);
            this.ModeMenu.BackColor = Color.Transparent;
            this.ModeMenu.Font = new Font("Arial", 11f);
            this.ModeMenu.Location = new Point(0x95, 0x26);
            this.ModeMenu.Name = "ModeMenu";
            this.ModeMenu.Size = new Size(0x41, 20);
            this.ModeMenu.State = Garvoro.FixedAreaCtrls.Menu.Menu.MenuState.NORAL;
            this.ModeMenu.TabStop = false;
            this.ModeMenu.Label = "Mode";
            this.ModeMenu.Parent = this;
            this.ModeMenu.MenuForeColor1 = Color.FromArgb(0xff, 0x41, 0x40, 0x3d);
            this.ModeMenu.MenuForeColor2 = Color.FromArgb(0xff, 160, 0x9f, 0x9c);
            this.ModeMenu.MouseClick += new MouseEventHandler(this.ModeMenu_MouseClick);
            this.HelpMenu.BackColor = Color.Transparent;
            this.HelpMenu.Font = new Font("Arial", 11f);
            this.HelpMenu.Location = new Point(220, 0x26);
            this.HelpMenu.Name = "HelpMenu";
            this.HelpMenu.Size = new Size(0x41, 20);
            this.HelpMenu.State = Garvoro.FixedAreaCtrls.Menu.Menu.MenuState.NORAL;
            this.HelpMenu.TabStop = false;
            this.HelpMenu.Label = "About";
            this.HelpMenu.Parent = this;
            this.HelpMenu.MenuForeColor1 = Color.FromArgb(0xff, 0x41, 0x40, 0x3d);
            this.HelpMenu.MenuForeColor2 = Color.FromArgb(0xff, 160, 0x9f, 0x9c);
            this.HelpMenu.MouseClick += new MouseEventHandler(this.HelpMenu_MouseClick);
            this.Run.BackColor = Color.Transparent;
            this.Run.Name = "Run";
            this.Run.NormalImg = Image.FromFile(mPath + mChipImgPath + @"/Run_Up.png");
            this.Run.PressImg = Image.FromFile(mPath + mChipImgPath + @"/Run_Down.png");
            this.Run.Size = new Size(0x3e, 0x3e);
            this.Run.State = Garvoro.FixedAreaCtrls.Button.Button.ButtonState.NORAL;
            this.Run.TabStop = false;
            this.Run.Parent = this;
            this.Run.MouseClick += new MouseEventHandler(this.Run_MouseClick);
            this.Stop.BackColor = Color.Transparent;
            this.Stop.Name = "Stop";
            this.Stop.NormalImg = Image.FromFile(mPath + mChipImgPath + @"/Stop_Up.png");
            this.Stop.PressImg = Image.FromFile(mPath + mChipImgPath + @"/Stop_Down.png");
            this.Stop.Size = new Size(0x3e, 0x3e);
            this.Stop.State = Garvoro.FixedAreaCtrls.Button.Button.ButtonState.NORAL;
            this.Stop.TabStop = false;
            this.Stop.Parent = this;
            this.Stop.MouseClick += new MouseEventHandler(this.Stop_MouseClick);
            this.Download.BackColor = Color.Transparent;
            this.Download.Name = "Download";
            this.Download.NormalImg = Image.FromFile(mPath + mChipImgPath + @"/Download_Up.png");
            this.Download.PressImg = Image.FromFile(mPath + mChipImgPath + @"/Download_Down.png");
            this.Download.Size = new Size(0x3e, 0x3e);
            this.Download.State = Garvoro.FixedAreaCtrls.Button.Button.ButtonState.NORAL;
            this.Download.TabStop = false;
            this.Download.Parent = this;
            this.Download.MouseClick += new MouseEventHandler(this.Download_MouseClick);
            this.Web.BackColor = Color.Transparent;
            this.Web.Name = "Web";
            this.Web.NormalImg = Image.FromFile(mPath + mChipImgPath + @"/WWW_Up.png");
            this.Web.PressImg = Image.FromFile(mPath + mChipImgPath + @"/WWW_Down.png");
            this.Web.Size = new Size(0x3e, 0x3e);
            this.Web.State = Garvoro.FixedAreaCtrls.Button.Button.ButtonState.NORAL;
            this.Web.TabStop = false;
            this.Web.Parent = this;
            this.Web.MouseClick += new MouseEventHandler(this.WWW_MouseClick);
            this.Exit.BackColor = Color.Transparent;
            this.Exit.Name = "Exit";
            this.Exit.NormalImg = Image.FromFile(mPath + mChipImgPath + @"/Exit_Up.png");
            this.Exit.PressImg = Image.FromFile(mPath + mChipImgPath + @"/Exit_Down.png");
            this.Exit.Size = new Size(0x3e, 0x3e);
            this.Exit.State = Garvoro.FixedAreaCtrls.Button.Button.ButtonState.NORAL;
            this.Exit.TabStop = false;
            this.Exit.Parent = this;
            this.Exit.MouseClick += new MouseEventHandler(this.Exit_MouseClick);
            this.ButtonFunction.BackColor = Color.Transparent;
            this.ButtonFunction.Location = new Point(0x1e, 80);
            this.ButtonFunction.Name = "BaseFunction";
            this.ButtonFunction.Size = new Size(0x62, 0x2a);
            this.ButtonFunction.State = Garvoro.FixedAreaCtrls.Button.Button.ButtonState.NORAL;
            this.ButtonFunction.TabStop = false;
            this.ButtonFunction.Parent = this;
            this.ButtonFunction.MouseClick += new MouseEventHandler(this.BaseFunction_MouseClick);
            this.ButtonChips.BackColor = Color.Transparent;
            this.ButtonChips.Location = new Point(0x1e, 0x80);
            this.ButtonChips.Name = "BaseChips";
            this.ButtonChips.Size = new Size(0x62, 0x2a);
            this.ButtonChips.State = Garvoro.FixedAreaCtrls.Button.Button.ButtonState.NORAL;
            this.ButtonChips.TabStop = false;
            this.ButtonChips.Parent = this;
            this.ButtonChips.MouseClick += new MouseEventHandler(this.BaseChips_MouseClick);
            this.ButtonDelay.BackColor = Color.Transparent;
            this.ButtonDelay.Location = new Point(30, 0xb0);
            this.ButtonDelay.Name = "BaseDelay";
            this.ButtonDelay.Size = new Size(0x62, 0x2a);
            this.ButtonDelay.State = Garvoro.FixedAreaCtrls.Button.Button.ButtonState.NORAL;
            this.ButtonDelay.TabStop = false;
            this.ButtonDelay.Parent = this;
            this.ButtonDelay.MouseClick += new MouseEventHandler(this.BaseDelay_MouseClick);
            this.ButtonWhile.BackColor = Color.Transparent;
            this.ButtonWhile.Location = new Point(30, 0xde);
            this.ButtonWhile.Name = "BaseWhile";
            this.ButtonWhile.Size = new Size(0x62, 0x2a);
            this.ButtonWhile.State = Garvoro.FixedAreaCtrls.Button.Button.ButtonState.NORAL;
            this.ButtonWhile.TabStop = false;
            this.ButtonWhile.Parent = this;
            this.ButtonWhile.MouseClick += new MouseEventHandler(this.BaseWhile_MouseClick);
            this.ButtonCondition.BackColor = Color.Transparent;
            this.ButtonCondition.Location = new Point(30, 0x110);
            this.ButtonCondition.Name = "BaseCondition";
            this.ButtonCondition.Size = new Size(0x62, 0x2a);
            this.ButtonCondition.State = Garvoro.FixedAreaCtrls.Button.Button.ButtonState.NORAL;
            this.ButtonCondition.TabStop = false;
            this.ButtonCondition.Parent = this;
            this.ButtonCondition.MouseClick += new MouseEventHandler(this.BaseCondition_MouseClick);
            this.ButtonSensors.BackColor = Color.Transparent;
            this.ButtonSensors.Location = new Point(30, 0x142);
            this.ButtonSensors.Name = "BaseSensors";
            this.ButtonSensors.Size = new Size(0x62, 0x2a);
            this.ButtonSensors.State = Garvoro.FixedAreaCtrls.Button.Button.ButtonState.NORAL;
            this.ButtonSensors.TabStop = false;
            this.ButtonSensors.Parent = this;
            this.ButtonSensors.MouseClick += new MouseEventHandler(this.BaseSensors_MouseClick);
            this.mVerticalScroll.Parent = this;
            this.mVerticalScroll.Minimum = 0;
            this.mVerticalScroll.Maximum = 550;
            this.mVerticalScroll.SmallChange = 1;
            this.mVerticalScroll.LargeChange = 1;
            this.mVerticalScroll.Scroll += new ScrollEventHandler(this.VerticalScroll_Scroll);
            this.mHorizontalScroll.Parent = this;
            this.mHorizontalScroll.Minimum = 0;
            this.mHorizontalScroll.Maximum = 20;
            this.mHorizontalScroll.SmallChange = 1;
            this.mHorizontalScroll.LargeChange = 1;
            this.mHorizontalScroll.Scroll += new ScrollEventHandler(this.HorizontalScroll_Scroll);
            base.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = SystemColors.Control;
            base.ClientSize = new Size(400, 0x13c);
            base.Controls.Add(this.Exit);
            base.Controls.Add(this.Web);
            base.Controls.Add(this.Download);
            base.Controls.Add(this.Stop);
            base.Controls.Add(this.Run);
            base.Controls.Add(this.HelpMenu);
            base.Controls.Add(this.ModeMenu);
            base.Controls.Add(this.SettingMenu);
            base.Controls.Add(this.FileMenu);
            base.Controls.Add(this.ButtonFunction);
            base.Controls.Add(this.ButtonChips);
            base.Controls.Add(this.ButtonDelay);
            base.Controls.Add(this.ButtonWhile);
            base.Controls.Add(this.ButtonCondition);
            base.Controls.Add(this.ButtonSensors);
            this.AllowDrop = true;
            base.FormBorderStyle = FormBorderStyle.Sizable;
            this.Text = PRODUCT_NAME + " " + PRODUCT_VERSION;
            base.Icon = new Icon(mPath + @"/RogicRes/RRE.ico");
            base.MinimumSize = new Size(800, 600);
            base.Name = "MainFrame";
            base.StartPosition = FormStartPosition.Manual;
            base.Load += new EventHandler(this.MainFrame_Load);
            base.Paint += new PaintEventHandler(this.MainFrame_Paint);
            base.FormClosed += new FormClosedEventHandler(this.MainFrame_FormClosed);
            base.MouseMove += new MouseEventHandler(this.MainFrame_MouseMove);
            base.MouseDown += new MouseEventHandler(this.MainFrame_MouseDown);
            base.MouseUp += new MouseEventHandler(this.MainFrame_MouseUp);
            base.MouseWheel += new MouseEventHandler(this.MainFrame_MouseWheel);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Returns the Description of the first AssemblyDescriptionAttribute on the executing
        /// assembly. It returns an empty string when the attribute is absent.
        /// </summary>
        private string GetAssemblyDescrption()
        {
            string str = "";
            System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            object[] customAttributes = executingAssembly.GetCustomAttributes(typeof(System.Reflection.AssemblyDescriptionAttribute), false);
            if (customAttributes.Length > 0)
            {
                System.Reflection.AssemblyDescriptionAttribute attribute = (System.Reflection.AssemblyDescriptionAttribute)customAttributes[0];
                str = attribute.Description;
            }
            return str;
        }
    }
}
