/*
 * Hosts the kit's C editor window: a read-only tab shows the library header, and a source tab
 * becomes editable when the mode box is switched to its second entry. Typing in the source editor
 * drives per-line syntax colouring, a prefix-filtered completion list and a signature tip. The two
 * nested popup classes reach the editor directly through the static mSrcEditor. A build saves the
 * source, writes six avr-gcc toolchain commands, pipes them into a hidden cmd session inside a
 * fresh default folder beside the project, and reports the collected output. A download hands the
 * resulting .hex path to the ISPDownload.ISPDownloader dialog.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace NewRogic
{
    /// <summary>
    /// Closing the form hides it instead of destroying it, so one instance and its editors persist.
    /// F7/F8 in the source editor and the toolbar buttons both route into BuildSrc and
    /// DownloadProgram here.
    /// </summary>
    public class RogicEditor : Form
    {
        /// <summary>
        /// Owner form. It supplies the current project filename, the save prompt used when no file
        /// is named yet, and the mCLanguage object started by the mode switch.
        /// </summary>
        private MainFrame mParent;

        /// <summary>
        /// Six toolchain command lines, filled in order by BuildSrc: compile, link, hex extraction,
        /// EEPROM extraction, listing and size report. The array length drives both the command
        /// file loop and the cmd input loop.
        /// </summary>
        string[] mCommand = new string[6];

        /// <summary>
        /// Recreated on every download with the hex path; the previous dialog object is simply
        /// replaced.
        /// </summary>
        private ISPDownload.ISPDownloader mIspDownloader;
        public SyntaxEditor mHeaderEditor;
        /// <summary>
        /// Static so that Intellisense and FunctionInfomation can reach the source editor without
        /// holding a reference. Each new RogicEditor overwrites it, so those popups always act on
        /// the most recently constructed editor.
        /// </summary>
        public static SyntaxEditor mSrcEditor;

        /// <summary>
        /// Output buffers filled by CommandResult and shown by BuildSrc. CommandResult only appends
        /// to them, and BuildSrc clears them before each build and again after showing a dialog.
        /// </summary>
        public StringBuilder mSuccessStr = new StringBuilder();
        public StringBuilder mErrorStr = new StringBuilder();

        private System.ComponentModel.IContainer components;
        private ToolStrip mToolStrip;
        private ToolStripButton mStripSaveBtn;
        private ToolStripButton mStripBuildBtn;
        private ToolStripButton mStripDownBtn;
        private ToolStripLabel mStripLabel;
        private ToolStripComboBox mStripComboBox;
        private ToolStripSeparator mStripSeparator;
        private ToolStripSeparator mStripSeparator1;
        private HelpProvider helpProvider1;
        private TabControl mEditorTab;
        private TabPage mEditorHeaderPage;
        /// <summary>
        /// Static like mSrcEditor and assigned in InitializeComponent without this., so every
        /// instance shares the last page created.
        /// </summary>
        public static TabPage mEditorSrcPage;

        public RogicEditor(MainFrame parent)
        {
            // Must run first, because the tab pages that the editors are added to are created
            // here.
            InitializeComponent();

            mParent = parent;

            // The header tab is a read-only viewer that only ever receives the text loaded by
            // WriteHeader.
            mHeaderEditor = new SyntaxEditor(this);
            mHeaderEditor.Dock = DockStyle.Fill;
            mHeaderEditor.ReadOnly = true;
            mEditorHeaderPage.Controls.Add(mHeaderEditor);
            mHeaderEditor.AcceptsTab = true;

            // The source tab starts read-only with the grey control background, matching the combo
            // box's first entry selected below. mStripComboBox_SelectedIndexChanged flips both
            // properties.
            mSrcEditor = new SyntaxEditor(this);
            mSrcEditor.Dock = DockStyle.Fill;
            mSrcEditor.ReadOnly = true;
            mSrcEditor.BackColor = System.Drawing.SystemColors.Control;
            mEditorSrcPage.Controls.Add(mSrcEditor);
            mSrcEditor.AcceptsTab = true;
            mEditorTab.SelectedTab = mEditorSrcPage;

            // Image.FromFile throws if any of these files is missing under MainFrame.mPath plus
            // mBaseImgPath, which stops construction.
            mStripSaveBtn.Image = Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/Editor_Save.png");
            mStripBuildBtn.Image = Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/Editor_Build.png");
            mStripDownBtn.Image = Image.FromFile(MainFrame.mPath + MainFrame.mBaseImgPath + "/Editor_Download.png");

            // The index is set before the handler is attached, so construction does not run the
            // Viewer branch and does not start the background thread.
            mStripComboBox.SelectedIndex = 0;
            mStripComboBox.SelectedIndexChanged += new EventHandler(mStripComboBox_SelectedIndexChanged);

            // Runs last because it needs mHeaderEditor to exist.
            WriteHeader();
        }

        /// <summary>
        /// Cancels the close and hides the form instead, so the editors, their text and the static
        /// mSrcEditor stay alive. MainFrame.mEditorFlag is cleared so the owner sees the editor as
        /// closed.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            MainFrame.mEditorFlag = false;
            e.Cancel = true;
            Visible = false;
            base.OnClosing(e);
        }

        /// <summary>
        /// Reads schoolkits.h from the Lib folder under MainFrame.mPath line by line into the
        /// header view, ending every line with \n, then colours the whole text once. A missing file
        /// throws from the StreamReader constructor. Calling it a second time appends another copy
        /// rather than replacing the text.
        /// </summary>
        public void WriteHeader()
        {
            StreamReader sr = null;
            string headerPath = MainFrame.mPath + "\\Lib\\schoolkits.h";

            sr = new StreamReader(headerPath);

            while (sr.EndOfStream != true)
            {
                mHeaderEditor.AppendText(sr.ReadLine() + "\n");
            }
            sr.Close();
            // AppendText colours nothing because mPopulatingFlag starts true, so this single full
            // pass is what highlights the header.
            mHeaderEditor.ParseAllText();
        }

        /// <summary>
        /// Sends each entry of command as a typed line into a hidden cmd session started in
        /// directory, then collects the output. Stderr is read to its end before stdout is read
        /// line by line. Only stdout lines at zero-based positions 14, 15, 16, 18 and 21 are kept
        /// and appended to mSuccessStr, while all stderr text goes to mErrorStr. The return value
        /// is the whole of mErrorStr, including anything left over from earlier calls.
        /// </summary>
        public string CommandResult(string directory, string[] command)
        {
            ProcessStartInfo psi; Process p;

            psi = new ProcessStartInfo();
            p = new Process();

            try
            {
                psi.FileName = "cmd";
                psi.WindowStyle = ProcessWindowStyle.Hidden;
                psi.CreateNoWindow = false;
                psi.UseShellExecute = false;
                psi.RedirectStandardOutput = true;
                psi.RedirectStandardInput = true;
                psi.RedirectStandardError = true;
                psi.WorkingDirectory = directory;

                p.EnableRaisingEvents = true;
                p.StartInfo = psi;
                p.Start();

                for (int i = 0; i < command.Length; ++i)
                    p.StandardInput.Write(command[i] + Environment.NewLine);

                // Closing stdin lets cmd reach end of input and exit. Without it, the reads below
                // would wait for more commands.
                p.StandardInput.Close();

                // Read before stdout, so this call returns only once cmd has closed its error
                // stream.
                string strErr = p.StandardError.ReadToEnd();
                mErrorStr.Append(strErr);

                // cnt is the zero-based index of the stdout line being read. Every branch reads
                // exactly one line, so cnt stays in step with the stream.
                int cnt = 0;

                while (!p.StandardOutput.EndOfStream)
                {
                    string mStr = string.Empty;

                    if (MainFrame.mKORFalg == true)
                    {
                        switch (cnt)
                        {
                            case 14:
                                if (p.StandardOutput.ReadLine().Length > 0)
                                    mStr = "Memory";
                                break;
                            case 15:
                                mStr = p.StandardOutput.ReadLine();
                                break;
                            case 16:
                                mStr = p.StandardOutput.ReadLine();
                                mStr = "Device" + mStr.Substring(6 - 0);
                                break;
                            case 18:
                                mStr = p.StandardOutput.ReadLine();
                                mStr = "Program" + mStr.Substring(7 - 0);
                                break;
                            case 21:
                                mStr = p.StandardOutput.ReadLine();
                                mStr = "Data" + mStr.Substring(4 - 0);
                                break;
                            default:
                                p.StandardOutput.ReadLine();
                                break;
                        }
                    }
                    else
                    {
                        // Otherwise the same five lines are kept unchanged.
                        switch (cnt)
                        {
                            case 14:
                                mStr = p.StandardOutput.ReadLine();
                                break;
                            case 15:
                                mStr = p.StandardOutput.ReadLine();
                                break;
                            case 16:
                                mStr = p.StandardOutput.ReadLine();
                                break;
                            case 18:
                                mStr = p.StandardOutput.ReadLine();
                                break;
                            case 21:
                                mStr = p.StandardOutput.ReadLine();
                                break;
                            default:
                                p.StandardOutput.ReadLine();
                                break;
                        }
                    }

                    // Empty results, including kept lines that were blank in the output, are not
                    // appended. So mSuccessStr stays empty when none of the kept positions
                    // produced text, which is what BuildSrc tests.
                    if (mStr.Equals(string.Empty) == false)
                        mSuccessStr.AppendLine(mStr);

                    ++cnt;
                }

                p.WaitForExit();
                p.Close();
            }
            catch (Exception)
            {
            }

            // Any exception while starting or reading the process is swallowed above, so the
            // caller only ever sees the error text gathered so far.
            return (mErrorStr.ToString());
        }

        /// <summary>
        /// Overwrites sourcePath with the source editor's text. An IOException, including a file
        /// held open elsewhere or a missing folder, is reported with the STR_FILE_USING and
        /// STR_INFORMATION resource strings, and the caller carries on. UnauthorizedAccessException
        /// is not an IOException and propagates.
        /// </summary>
        private void SaveSrc(string sourcePath)
        {
            StreamWriter sw = null;

            SaveFileDialog saveDialog = new SaveFileDialog();

            try
            {
                sw = new StreamWriter(sourcePath);
                sw.Write(mSrcEditor.Text);
            }
            catch (IOException)
            {
                MessageBox.Show(MainFrame.mResource.GetString("STR_FILE_USING"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            // The writer is closed only if its constructor succeeded. Closing flushes the text to
            // disk before the compiler reads it.
            if (sw != null)
                sw.Close();
        }

        /// <summary>
        /// Saves the source as a .c file beside the project file, rebuilds an empty default folder,
        /// writes the six commands to a file and runs them through CommandResult with default as
        /// the working directory. With dlgMode true the result is shown in a message box and the
        /// matching buffer is cleared; with false nothing is shown and the output is kept. Success
        /// is judged only by whether mSuccessStr received any text.
        /// </summary>
        public void BuildSrc(bool dlgMode)
        {
            // Menu_File_Save is only asked when there is no filename yet. If it returns false,
            // nothing is built.
            if (mParent.filename == null && mParent.Menu_File_Save(mParent.SaveFlag) == false)
                return;

            // Path pieces traced for filename C:\p\robot.abc: projectPath C:\p, defaultPath
            // C:\p\default, sourcePath C:\p\robot.c, noExtendName robot, downloadName
            // C:\p\robot.hex.
            int filenameIdx = mParent.filename.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
            string projectPath = mParent.filename.Substring(0, filenameIdx);
            projectPath.Replace("\\", "/");

            string defaultPath = projectPath + "\\default";
            // Dropping the last four characters expects a dot plus a three-character extension on
            // the project file. DownloadProgram cuts three characters and appends hex, so both
            // land on the same base name.
            string sourcePath = mParent.filename.Substring(0, mParent.filename.Length - 4) + ".c";
            sourcePath.Replace("\\", "/");

            string libPath = MainFrame.mPath + "\\Lib";
            libPath.Replace("\\", "/");

            // Takes the name after the last backslash and cuts it at its last dot. A name without
            // a dot makes LastIndexOf return -1 and Substring throw.
            string noExtendName = mParent.filename.Substring(filenameIdx + 1);
            filenameIdx = noExtendName.LastIndexOf(".");
            noExtendName = noExtendName.Substring(0, filenameIdx);

            string downloadName = sourcePath;
            int pointIdx = downloadName.LastIndexOf(".");
            downloadName = downloadName.Remove(pointIdx);
            downloadName += ".hex";

            // Removing the old default folder and hex first means a failed build leaves no stale
            // hex for DownloadProgram and no old objects in the build folder.
            if (Directory.Exists(defaultPath))
                Directory.Delete(defaultPath, true);
            if (File.Exists(downloadName))
                File.Delete(downloadName);

            SaveSrc(sourcePath);

            // Puts the library header beside the .c file, which the compile command reads as
            // ../name.c from inside default. Any earlier copy is overwritten.
            File.Copy(libPath + "\\schoolkits.h", projectPath + "\\schoolkits.h", true);

            // default must exist before cmd starts in it, and the dep subfolder receives the -MF
            // dependency file from the first command.
            Directory.CreateDirectory(defaultPath);
            Directory.CreateDirectory(defaultPath + "\\dep");

            // All paths in these commands are relative to default. The .o, .elf, .eep and .lss
            // files stay there, while the hex is written one level up next to the source, which is
            // where DownloadProgram looks for it.
            mCommand[0] = "avr-gcc -mmcu=atmega8 -Wall -gdwarf-2 -std=gnu99 -DF_CPU=8000000UL -Os -funsigned-char -funsigned-bitfields -fpack-struct -fshort-enums -MD -MP -MT \"" + noExtendName + ".o\" -MF \"dep/" + noExtendName + ".o.d\"  -c \"../" + noExtendName + ".c\"";
            mCommand[1] = "avr-gcc -mmcu=atmega8 \"" + noExtendName + ".o\" -L\"" + libPath + "\\.\" -lKitMD2013 -lm8Api -o \"" + noExtendName + ".elf\"";
            mCommand[2] = "avr-objcopy -O ihex -R .eeprom -R .fuse -R .lock -R .signature \"" + noExtendName + ".elf\" \"../" + noExtendName + ".hex\"";
            mCommand[3] = "avr-objcopy -j .eeprom --set-section-flags=.eeprom=\"alloc,load\" --change-section-lma .eeprom=0 --no-change-warnings -O ihex \"" + noExtendName + ".elf\" \"" + noExtendName + ".eep\" || exit 0";
            mCommand[4] = "avr-objdump -h -S \"" + noExtendName + ".elf\" > \"" + noExtendName + ".lss\"";
            mCommand[5] = "avr-size -C --mcu=atmega8 \"" + noExtendName + ".elf\"";

            // Writes the same command lines into a file inside default named after the source,
            // with no extension. This method does not read it back.
            FileStream fs = new FileStream(defaultPath + "\\" + noExtendName, FileMode.Create, FileAccess.ReadWrite);
            StreamWriter writer = new StreamWriter(fs);

            for (int i = 0; i < mCommand.Length ; i++)
            {
                writer.WriteLine(mCommand[i]);
            }
            writer.Close();

            // Output left from an earlier non-dialog build is dropped first, so the return value
            // holds only this build's error text.
            mSuccessStr.Remove(0, mSuccessStr.Length);
            mErrorStr.Remove(0, mErrorStr.Length);
            string returnStr = CommandResult(defaultPath, mCommand);

            // An error box appears only when there is error text and no success text. Stderr
            // output that accompanies kept stdout lines still counts as success.
            if (returnStr != String.Empty && mSuccessStr.Length == 0)
            {
                if (dlgMode == true)
                {
                    MessageBox.Show(returnStr, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    mErrorStr.Remove(0, mErrorStr.Length);
                }
            }
            // Checked independently of the error branch. When both buffers hold text, only the
            // success box is shown and mErrorStr keeps its text.
            if (mSuccessStr.Length > 0)
            {
                if (dlgMode == true)
                {
                    MessageBox.Show(mSuccessStr.ToString(), "Build Succeeded!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    mSuccessStr.Remove(0, mSuccessStr.Length);
                }
            }
        }

        /// <summary>
        /// Opens the ISPDownload.ISPDownloader dialog modally for a hex path made by replacing the
        /// filename's last three characters with hex; for example, C:\p\robot.abc becomes
        /// C:\p\robot.hex, the file BuildSrc writes. With no project filename it only shows an
        /// error box. This method does not check that the hex exists.
        /// </summary>
        public void DownloadProgram()
        {
            if (mParent.filename == null)
            {
                MessageBox.Show("다운로드 할 파일이 없습니다.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                string downloadName;

                downloadName = mParent.filename.Substring(0, mParent.filename.Length - 3) + "hex";

                mIspDownloader = new ISPDownload.ISPDownloader(downloadName);
                mIspDownloader.ShowDialog();
                mIspDownloader.Dispose();
            }
        }

        /// <summary>
        /// Signature tip shown under the caret after an opening parenthesis. The constructor looks
        /// the typed name up in the source editor's mIntellisenseHash, and OnPaint draws a fixed
        /// green caption above the signature. Size is 20 pixels per signature character by 38 high,
        /// so void on(unsigned char portOut); at 31 characters gives 620 by 38. An unknown name
        /// leaves the text empty and the width 0.
        /// </summary>
        public class FunctionInfomation : Control
        {
            private const string strFormat = "Function Format";
            private string mInputStr = string.Empty;
            private string mDisplayValue = string.Empty;

            public FunctionInfomation(string text)
            {
                mInputStr = text;
                if (RogicEditor.mSrcEditor.mIntellisenseHash.ContainsKey(mInputStr))
                    mDisplayValue = (string)RogicEditor.mSrcEditor.mIntellisenseHash[mInputStr];

                this.Size = new Size(mDisplayValue.Length * 20, 38);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                // The caption sits at y 1 and the signature at y 12 within the 38-pixel height.
                using (Font captionFont = new Font("Arial", 10, FontStyle.Bold), signatureFont = new Font("Arial", 12, FontStyle.Regular))
                {
                    e.Graphics.DrawString(strFormat, captionFont, Brushes.Green, new PointF(0, 1));
                    e.Graphics.DrawString(mDisplayValue, signatureFont, Brushes.Black, new PointF(0, 12));
                }
            }
        }

        /// <summary>
        /// Completion list that SyntaxEditor places under the caret. It is created hidden and
        /// filled by AddItems with mFunctionStr names that start with the typed prefix. It disposes
        /// itself on Enter after inserting, on Left, Right or Escape, or when it loses focus; each
        /// path also clears mIntellisenseFlag and returns focus to the source editor.
        /// </summary>
        public class Intellisense : ListBox
        {
            /// <summary>
            /// Length of the prefix last passed to AddItems. OnKeyUp uses it to insert only the
            /// untyped rest of the chosen name.
            /// </summary>
            private int mInputLength;

            public Intellisense()
            {
                this.Font = new Font("Arial", 11, FontStyle.Regular);
            }

            /// <summary>
            /// Left, Right and Escape close the list. Up and Down fall through to the ListBox and
            /// move its selection.
            /// </summary>
            protected override void OnKeyDown(KeyEventArgs e)
            {
                if ((e.KeyCode == Keys.Left) || (e.KeyCode == Keys.Right) || (e.KeyCode == Keys.Escape))
                {
                    RogicEditor.mSrcEditor.Focus();
                    RogicEditor.mSrcEditor.mIntellisenseFlag = false;
                    this.Dispose();
                }
                base.OnKeyDown(e);
            }

            /// <summary>
            /// Losing focus by any means, including a click back in the editor, closes the list, so
            /// it never stays open without focus.
            /// </summary>
            protected override void OnLostFocus(EventArgs e)
            {
                RogicEditor.mSrcEditor.Focus();
                RogicEditor.mSrcEditor.mIntellisenseFlag = false;
                this.Dispose();
                base.OnLostFocus(e);
            }

            /// <summary>
            /// Rebuilds the list from a case-sensitive prefix match, leaving out the final 48
            /// entries of mFunctionStr. Example: prefix mo matches motorspeed, motor and motor1 to
            /// motor4 but not MOTORSPEED. Six items give height 6 × 20 = 120, and the longest,
            /// motorspeed, gives width 10 × 16 = 160. One or zero matches gets a fixed height of
            /// 25.
            /// </summary>
            public void AddItems(string str)
            {
                int maxItemWidth = 0;
                mInputLength = str.Length;

                Items.Clear();

                for (int i = 0; i < RogicEditor.mSrcEditor.mFunctionStr.Length - 48; i++)
                {
                    string mStr = RogicEditor.mSrcEditor.mFunctionStr[i];
                    string mRecommendString = string.Empty;

                    // Names shorter than the prefix cannot match, and skipping them keeps
                    // Substring in range.
                    if (mStr.Length >= str.Length)
                    {
                        mRecommendString = mStr.Substring(0, str.Length);
                        if (mRecommendString.Equals(str) == true)
                        {
                            Items.Add(mStr);

                            if (mStr.Length > maxItemWidth)
                                maxItemWidth = mStr.Length;
                        }
                    }
                }

                if (Items.Count > 1)
                    Height = Items.Count * 20;
                else
                    Height = 25;

                Width = maxItemWidth * 16;
            }

            /// <summary>
            /// Enter inserts the rest of the selected name after what was typed. Example: with mo
            /// typed from position 10 and motor1 selected, tor1 goes in at 12 and the caret moves
            /// to mSelectionStart + 6 = 16. The whole Text is reassigned, so mPopulatingFlag is
            /// raised to stop per-line colouring during the swap, and ParseAllText recolours
            /// everything afterwards.
            /// </summary>
            protected override void OnKeyUp(KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Enter)
                {
                    string inserted = (string)Items[this.SelectedIndex];

                    RogicEditor.mSrcEditor.mPopulatingFlag = true;

                    RogicEditor.mSrcEditor.Text = RogicEditor.mSrcEditor.Text.Insert(RogicEditor.mSrcEditor.mIntellisenseStart + mInputLength, inserted.Substring(mInputLength));
                    RogicEditor.mSrcEditor.SelectionStart = RogicEditor.mSrcEditor.mSelectionStart + inserted.Length;
                    RogicEditor.mSrcEditor.ParseAllText();

                    RogicEditor.mSrcEditor.mPopulatingFlag = false;
                    RogicEditor.mSrcEditor.mIntellisenseFlag = false;
                    this.Dispose();
                }
                base.OnKeyUp(e);
            }
        }

        /// <summary>
        /// RichTextBox with keyword colouring plus the completion and signature popups.
        /// SetDynamicWordColor recolours only the caret's line on each TextChanged, while
        /// SetStaticWordColor recolours the whole text on load, after a paste and after a
        /// completion. Both hold off painting through mPaintFlag while they move the selection
        /// around, and both restore the user's selection afterwards.
        /// </summary>
        public class SyntaxEditor : RichTextBox
        {
            /// <summary>
            /// One token from ParseDynamic. Position is relative to the string that was tokenised,
            /// so single-line colouring adds the line start.
            /// </summary>
            private struct WordInformation
            {
                public string Word;
                public int Position;
                public int Length;
            }

            private const short WM_PAINT = 0xF;

            /// <summary>
            /// False while colouring is in progress. WndProc drops paint messages during that time,
            /// so the many select-and-colour steps do not repaint one by one.
            /// </summary>
            private bool mPaintFlag = true;

            /// <summary>
            /// Index where the word being completed begins, and the caret index when the list was
            /// opened. Both are set in OnKeyDown and read by Intellisense.OnKeyUp and by this
            /// class's OnKeyUp.
            /// </summary>
            public int mIntellisenseStart;
            public int mSelectionStart;

            /// <summary>
            /// Starts true, so text added before the first full colouring pass, such as
            /// WriteHeader's AppendText, triggers no per-line work. SetStaticWordColor sets it
            /// false when it finishes, and until then TextChanged does nothing.
            /// </summary>
            public bool mPopulatingFlag = true;
            /// <summary>
            /// Set on any Ctrl key-down and consumed by OnKeyUp when V is released. It triggers a
            /// whole-text recolour after a paste.
            /// </summary>
            private bool mPasteFlag = false;
            /// <summary>
            /// True while a completion list exists for the current word. OnKeyDown only opens a new
            /// list when it is false.
            /// </summary>
            public bool mIntellisenseFlag = false;

            /// <summary>
            /// Constants coloured DeepSkyBlue. None of these string lists may contain duplicates,
            /// because their table builders use Hashtable.Add, which throws on a repeated key.
            /// </summary>
            private string[] mDefineStr = new string[] {"OUT1", "OUT2", "OUT3", "OUT4", "OUT5",
                                                        "in1", "in2", "in3", "in4", "in5", "in6", "in7",
                                                        "IN1", "IN2", "IN3", "IN4", "IN5", "IN6", "IN7",
                                                        "DIR_CW", "DIR_CCW",
                                                        "PS2_SELECT", "PS2_L_SW", "PS2_R_SW", "PS2_START",
                                                        "PS2_L_FF", "PS2_L_RR", "PS2_L_BB", "PS2_L_LL",
                                                        "PS2_R_FF", "PS2_R_RR", "PS2_R_BB", "PS2_R_LL",
                                                        "PS2_L_2", "PS2_R_2", "PS2_L_1", "PS2_R_1",
                                                        "remocon1", "remocon2", "remocon3", "remocon4", 
                                                        "remocon5", "remocon6", "remocon7", "remocon8", 
                                                        "REMOCON1", "REMOCON2", "REMOCON3", "REMOCON4",
                                                        "REMOCON5", "REMOCON6", "REMOCON7", "REMOCON8",
                                                        "REMOCON",
                                                        "BTN1", "BTN2", "BTN3", "BTN4", "BTN5",
                                                        "BRAKE", "brake", "STOP", "stop"};

            /// <summary>
            /// Words coloured blue. OnKeyDown also checks them, so no completion list opens for a
            /// name typed right after one of them, such as a variable after int.
            /// </summary>
            private string[] mReservedStr = new string[] { "#", "include", "ifdef", "ifndef", "elif", "if", "else", "endif", "define", "undef", "error", "line",
                                                           "using", "namespace", "void", "extern", "static", "const", "volatile", "sizeof", "typeid",
                                                            "type_info", "explicit", "struct", "union", "typedef", "template", "class", "private", "protected",
                                                            "public", "virtual", "static_cast", "dynamic_cast", "const_cast", "reinterpret_cast", "new",
                                                            "delete", "try", "catch", "finally", "throw", "signed", "unsigned", "char", "short", "int", "long",
                                                            "float", "double", "enum", "for", "while", "break", "switch", "case", "continue", "goto", "return",
                                                            "default" };

            /// <summary>
            /// Line-comment marker looked up by IsComment. Colouring itself finds comments directly
            /// in Comment, SetDynamicWordColor and SetStaticWordColor.
            /// </summary>
            private string[] mCommentStr = new string[] { "//" };

            /// <summary>
            /// Completion source and red-colour list. The first 40 entries are paired by index with
            /// mIntellisenseInfoStr, so their order must match it entry for entry, and AddItems
            /// leaves out the final 48 entries. Words that also appear in the reserved or define
            /// lists take those colours instead, because SetWordColor checks them later.
            /// </summary>
            public string[] mFunctionStr = new string[] {"start", "START", "end", "END", "on", "ON", "off", "OFF", "delay", "DELAY", "ffspeed", "FFSPEED",
                                                         "bbspeed", "BBSPEED", "motorspeed", "MOTORSPEED", "motor", "motor1" , "MOTOR1", "motor2", "MOTOR2", 
                                                          "motor3", "MOTOR3", "motor4", "MOTOR4", "wheel12", "wheel34",
                                                        "servo1" , "SERVO1", "servo2", "SERVO2", "servo3", "SERVO3", "servo4", "SERVO4", "servo5", "SERVO5", "voice", "sleep",
                                                        "rand", "include", "ifdef", "ifndef", "elif", "if", "else", "endif", "define", "undef", "error", "line",
                                                        "using", "namespace", "void", "extern", "static", "const", "volatile", "sizeof", "typeid",
                                                        "type_info", "explicit", "struct", "union", "typedef", "template", "class", "private", "protected",
                                                        "public", "virtual", "static_cast", "dynamic_cast", "const_cast", "reinterpret_cast", "new",
                                                        "delete", "try", "catch", "finally", "throw", "signed", "unsigned", "char", "short", "int", "long",
                                                        "float", "double", "enum", "for", "while", "break", "switch", "case", "continue", "goto", "return",
                                                        "default", 
                                                        "OUT1", "OUT2", "OUT3", "OUT4", "OUT5",
                                                        "in1", "in2", "in3", "in4", "in5", "in6", "in7", "IN1", "IN2", "IN3", "IN4", "IN5", "IN6", "IN7",
                                                        "DIR_CW", "DIR_CCW",
                                                        "PS2_SELECT", "PS2_L_SW", "PS2_R_SW", "PS2_START",
                                                        "PS2_L_FF", "PS2_L_RR", "PS2_L_BB", "PS2_L_LL",
                                                        "PS2_R_FF", "PS2_R_RR", "PS2_R_BB", "PS2_R_LL",
                                                        "PS2_L_2", "PS2_R_2", "PS2_L_1", "PS2_R_1",
                                                        "remocon1", "remocon2", "remocon3", "remocon4", 
                                                        "remocon5", "remocon6", "remocon7", "remocon8", 
                                                        "REMOCON1", "REMOCON2", "REMOCON3", "REMOCON4",
                                                        "REMOCON5", "REMOCON6", "REMOCON7", "REMOCON8",
                                                        "REMOCON",
                                                        "BTN1", "BTN2", "BTN3", "BTN4", "BTN5",
                                                        "BRAKE", "brake", "STOP", "stop", 
                                                        "initInput", "getIn", "getIn1", "getIn2", "getIn3", "getIn4", "getIn5", "getIn6", "getIn7",
                                                        "initOutput", "clearOut", "getOutFlag", "setOut", "setMotor", "setOut1", 
                                                        "setOut2", "setOut3", "setOut4", "setOut5", "setOut6", "setOut7", "setOut8", "setOut9",
                                                        "initRemocon", "getRemocon", "setRemoconPort",
                                                        "initDelay", "delayMs", "resetTime", "getTime", 
                                                        "doDcMotor", "doServoMotor", "doPortOn", "doPortOff",
                                                        "setUserTimer", "getUserTimer", "setSegment", "setMsecTimer", "setSecTimer", "getSecTimer",
                                                        "startCounter", "endCounter", "timeCounter", "ledOnOff",
                                                        "timerstart", "timerend", "timecounter", "ledonoff"};

            /// <summary>
            /// Signatures shown by FunctionInfomation, in the same order as the first 40 names of
            /// mFunctionStr. A signature added here is paired with whatever name sits at the same
            /// index there.
            /// </summary>
            public string[] mIntellisenseInfoStr = new string[] {"void start(void);",
                                                                    "void START(void);",
                                                                    "void end(void);",
                                                                    "void END(void);",
                                                                    "void on(unsigned char portOut);",
                                                                    "void ON(unsigned char portOut);",
                                                                    "void off(unsigned char portOut);",
                                                                    "void OFF(unsigned char portOut);",
                                                                    "void delay(volatile unsigned int msTime);",
                                                                    "void DELAY(volatile unsigned int msTime);",
                                                                    "void ffspeed(unsigned char lSpd, unsigned char rSpd);",
                                                                    "void FFSPEED(unsigned char lSpd, unsigned char rSpd);",
                                                                    "void bbspeed(unsigned char lSpd, unsigned char rSpd);",
                                                                    "void BBSPEED(unsigned char lSpd, unsigned char rSpd);",
                                                                    "void motorspeed(unsigned char mode);",
                                                                    "void MOTORSPEED(unsigned char mode);",
                                                                    "void motor(char mtPort, char mtDir, char mtSpd);",
                                                                    "void motor1(signed char mtSpd);",
                                                                    "void MOTOR1(signed char mtSpd);",
                                                                    "void motor2(signed char mtSpd);",
                                                                    "void MOTOR2(signed char mtSpd);",
                                                                    "void motor3(signed char mtSpd);",
                                                                    "void MOTOR3(signed char mtSpd);",
                                                                    "void motor4(signed char mtSpd);",
                                                                    "void MOTOR4(signed char mtSpd);",
                                                                    "void wheel12(signed char mt1Spd, signed char mt2Spd);",
                                                                    "void wheel34(signed char mt3Spd, signed char mt4Spd);",
                                                                    "void servo1(unsigned char servoPos);",
                                                                    "void SERVO1(unsigned char servoPos);",
                                                                    "void servo2(unsigned char servoPos);",
                                                                    "void SERVO2(unsigned char servoPos);",
                                                                    "void servo3(unsigned char servoPos);",
                                                                    "void SERVO3(unsigned char servoPos);",
                                                                    "void servo4(unsigned char servoPos);",
                                                                    "void SERVO4(unsigned char servoPos);",
                                                                    "void servo5(unsigned char servoPos);",
                                                                    "void SERVO5(unsigned char servoPos);",
                                                                    "void voice(unsigned char portOut);",
                                                                    "void sleep(volatile unsigned char time);",
                                                                    "unsigned int rand(volatile unsigned char time);"};

            /// <summary>
            /// Token buffer reused by every ParseDynamic call. It starts with room for 4096 tokens
            /// and grows when a text yields more.
            /// </summary>
            private WordInformation[] mWordInformation = new WordInformation[4096];

            /// <summary>
            /// A token is a run of word characters, or any single character that is not a letter,
            /// digit, underscore or space. Spaces vanish, while tabs, newlines and punctuation each
            /// become one token. Example: x=a//b gives x, =, a, /, /, b.
            /// </summary>
            private string mPattern = @"\w+|[^A-Za-z0-9_ ]";

            /// <summary>
            /// Keyed and valued by the same strings. The Is* methods search values, which gives the
            /// same answer as a key lookup here.
            /// </summary>
            private Hashtable mReservedHash;
            public Hashtable mFunctionHash;
            private Hashtable mCommentHash;
            /// <summary>
            /// Maps a function name to its signature text; read by FunctionInfomation.
            /// </summary>
            public Hashtable mIntellisenseHash;
            private Hashtable mDefineHash;

            /// <summary>
            /// Current completion list and signature tip. Both are children of this editor and are
            /// replaced each time a new one opens.
            /// </summary>
            private Intellisense mIntellisense;
            private FunctionInfomation mFunctionInfo;

            RogicEditor mParent;

            /// <summary>
            /// The five tables are filled before TextChanged is hooked up, so colouring never runs
            /// against empty tables. Word wrap is off, so each text line is one visual line.
            /// </summary>
            public SyntaxEditor(RogicEditor parent)
            {
                mParent = parent;
                this.ScrollBars = RichTextBoxScrollBars.ForcedBoth;
                this.WordWrap = false;

                mReservedHash = new Hashtable();
                mFunctionHash = new Hashtable();
                mCommentHash = new Hashtable();
                mIntellisenseHash = new Hashtable();
                mDefineHash = new Hashtable();

                SetReservedHashTable();
                SetFunctionHashTable();
                SetCommentHashTable();
                SetIntellisenseHashTable();
                SetDefineHashTable();

                this.TextChanged += new EventHandler(SyntaxEditor_TextChanged);
            }

            private void SetReservedHashTable()
            {
                for (int i = 0; i < mReservedStr.Length; i++)
                    mReservedHash.Add(mReservedStr[i], mReservedStr[i]);
            }

            private void SetFunctionHashTable()
            {
                for (int i = 0; i < mFunctionStr.Length; i++)
                    mFunctionHash.Add(mFunctionStr[i], mFunctionStr[i]);
            }

            private void SetCommentHashTable()
            {
                for (int i = 0; i < mCommentStr.Length; i++)
                    mCommentHash.Add(mCommentStr[i], mCommentStr[i]);
            }

            /// <summary>
            /// Pairs names with signatures by index, taking only as many names as there are
            /// signatures.
            /// </summary>
            private void SetIntellisenseHashTable()
            {
                for (int i = 0; i < mIntellisenseInfoStr.Length; i++)
                    mIntellisenseHash.Add(mFunctionStr[i], mIntellisenseInfoStr[i]);
            }

            private void SetDefineHashTable()
            {
                for (int i = 0; i < mDefineStr.Length; i++)
                    mDefineHash.Add(mDefineStr[i], mDefineStr[i]);
            }

            /// <summary>
            /// While mPaintFlag is false, WM_PAINT is answered with a zero result and skips base
            /// handling, so nothing repaints until colouring finishes. All other messages pass
            /// through.
            /// </summary>
            protected override void WndProc(ref Message m)
            {
                if (m.Msg == SyntaxEditor.WM_PAINT)
                {
                    if (mPaintFlag == true)
                    {
                        base.WndProc(ref m);
                    }
                    else
                    {
                        m.Result = IntPtr.Zero;
                    }
                }
                else
                {
                    base.WndProc(ref m);
                }
            }

            /// <summary>
            /// Acts only when the editor is writable, and runs before the typed character reaches
            /// the text. Any key first discards the signature tip. F7 builds with dialogs; F8
            /// downloads without building. Up or Down with a list open moves focus into the list.
            /// Letter and digit keys open a completion list at the start of the current word unless
            /// the previous word is reserved, and Shift+9 shows the signature tip for the word
            /// before the caret.
            /// </summary>
            protected override void OnKeyDown(KeyEventArgs e)
            {
                if (this.ReadOnly == false)
                {
                    if (mFunctionInfo != null)
                        mFunctionInfo.Dispose();

                    // Any Ctrl combination sets the paste flag. OnKeyUp only acts on it when the
                    // released key is V, and otherwise the flag stays set.
                    if (e.Control == true)
                        mPasteFlag = true;

                    if (e.KeyCode == Keys.F7)
                    {
                        mParent.BuildSrc(true);
                    }
                    else if (e.KeyCode == Keys.F8)
                    {
                        mParent.DownloadProgram();
                    }
                    else if ((e.KeyCode == Keys.Back) || (e.KeyCode == Keys.Delete))
                    {
                        // Backspace or Delete closes the list only when text is selected. A
                        // single-character delete leaves it open.
                        if (mIntellisense != null)
                            if (this.SelectedText != string.Empty)
                            {
                                mIntellisense.Dispose();
                                mIntellisenseFlag = false;
                            }
                    }
                    else if (e.KeyCode == Keys.Escape)
                    {
                        if (mIntellisense != null)
                            mIntellisense.Dispose();
                        mIntellisenseFlag = false;
                    }
                    else if ((e.KeyCode == Keys.Up) || (e.KeyCode == Keys.Down))
                    {
                        if (mIntellisenseFlag == true)
                        {
                            // Selects the first item, and e.Handled keeps the arrow from also
                            // moving the caret. The list's own key handlers take over from here.
                            mIntellisense.Focus();
                            mIntellisense.SelectedIndex = 0;
                            e.Handled = true;
                        }
                    }
                    else if ((e.KeyCode == Keys.Left) || (e.KeyCode == Keys.Right) || (e.KeyCode == Keys.Space) || (e.KeyCode == Keys.Enter))
                    {
                        // Caret moves and word-ending keys close the list without inserting
                        // anything.
                        if (mIntellisenseFlag == true)
                        {
                            mIntellisense.Dispose();
                            mIntellisenseFlag = false;
                        }
                    }

                    // Key codes for A–Z and 0–9 equal their uppercase character codes, which is
                    // what this cast relies on.
                    if (Char.IsLetterOrDigit((char)e.KeyValue) == true)
                    {
                        if (mIntellisenseFlag == false)
                        {
                            int backFlag = 0;
                            bool preprocessor = false;
                            // Both start at the caret. The loop walks mIntellisenseStart back over
                            // the word already typed, stopping after whitespace, a brace, a
                            // parenthesis or #. Example: typing after on(ab with the caret at 5
                            // gives mIntellisenseStart 3, just after the parenthesis.
                            mSelectionStart = this.SelectionStart;
                            mIntellisenseStart = this.SelectionStart;

                            while (mIntellisenseStart > 0)
                            {
                                if ((this.Text[mIntellisenseStart - 1] != '\n') && (this.Text[mIntellisenseStart - 1] != ' ') && (this.Text[mIntellisenseStart - 1] != '\t') &&
                                    (this.Text[mIntellisenseStart - 1] != '{') && (this.Text[mIntellisenseStart - 1] != '}') && (this.Text[mIntellisenseStart - 1] != '(') &&
                                    (this.Text[mIntellisenseStart - 1] != ')') && (this.Text[mIntellisenseStart - 1] != '#'))
                                    mIntellisenseStart--;
                                else
                                    break;
                            }

                            // The character before the word decides whether a list opens. After #,
                            // a brace or a parenthesis, or at the start of the text, it opens.
                            // After whitespace, the previous word is read, and a reserved word
                            // there suppresses the list; in int count the word starts at 4,
                            // backFlag walks from 3 to 0, tempStr is int, and no list opens.
                            if (mIntellisenseStart > 0)
                            {
                                if (this.Text[mIntellisenseStart - 1] == '#')
                                {
                                    preprocessor = false;
                                }
                                else if ((this.Text[mIntellisenseStart - 1] == '\n') || (this.Text[mIntellisenseStart - 1] == ' ') || (this.Text[mIntellisenseStart - 1] == '\t'))
                                {
                                    backFlag = mIntellisenseStart - 1;
                                    while (backFlag > 0)
                                    {
                                        if ((this.Text[backFlag - 1] != '\n') && (this.Text[backFlag - 1] != ' ') && (this.Text[backFlag - 1] != '\t') && 
                                            (this.Text[backFlag - 1] != '{') && (this.Text[backFlag - 1] != '}') && (this.Text[backFlag - 1] != ';') && 
                                            (this.Text[backFlag - 1] != '#') && (this.Text[backFlag - 1] != '(') && (this.Text[backFlag - 1] != ')'))
                                            backFlag--;
                                        else
                                            break;
                                    }

                                    string tempStr = string.Empty;
                                    // The length excludes the single separator before the word.
                                    // Two spaces in a row make it zero, so tempStr is empty and
                                    // matches nothing.
                                    int temp = mIntellisenseStart - backFlag - 1;
                                    tempStr = this.Text.Substring(backFlag, temp);
                                    preprocessor = mReservedHash.Contains(tempStr);
                                }
                            }
                            if (preprocessor == false)
                            {
                                // The list is created hidden at the caret, one font height lower
                                // so it sits below the current line. OnKeyUp fills it and only
                                // then shows it.
                                Point intellisensePoint = GetPositionFromCharIndex(this.SelectionStart);
                                mIntellisense = new Intellisense();
                                mIntellisense.Visible = false;

                                this.Controls.Add(mIntellisense);
                                mIntellisense.Location = new Point(intellisensePoint.X, intellisensePoint.Y + this.FontHeight);
                                mIntellisenseFlag = true;
                            }
                        }
                        // Matches on the key code only, so it stands for ( only on layouts where
                        // Shift+9 types it. The word before the caret is read with the same stop
                        // characters as above, including ;. The completion list, possibly the one
                        // this keystroke just opened, is then closed.
                        if (e.Shift == true && e.KeyValue == (int)Keys.D9)
                        {
                            string functionStr = string.Empty;
                            int idx = this.SelectionStart;

                            while ((idx > 0) && (this.Text[idx - 1] != '\n') && (this.Text[idx - 1] != ' ') && (this.Text[idx - 1] != '\t') &&
                                    (this.Text[idx - 1] != '{') && (this.Text[idx - 1] != '}') && (this.Text[idx - 1] != ';') && 
                                    (this.Text[idx - 1] != '#') && (this.Text[idx - 1] != '(') && (this.Text[idx - 1] != ')'))
                            {
                                idx--;
                            }

                            functionStr = this.Text.Substring(idx, this.SelectionStart - idx);
                            Point functionPoint = GetPositionFromCharIndex(this.SelectionStart);

                            mFunctionInfo = new FunctionInfomation(functionStr);
                            this.Controls.Add(mFunctionInfo);
                            mFunctionInfo.Location = new Point(functionPoint.X, functionPoint.Y + this.FontHeight);

                            mIntellisense.Dispose();
                            mIntellisenseFlag = false;
                        }
                    }
                }
                base.OnKeyDown(e);
            }

            /// <summary>
            /// Finishes the work OnKeyDown started, now that the character is in the text.
            /// ProcessKey closes both popups. A V released after a Ctrl press recolours the whole
            /// text. For letters and digits, while a list is flagged open, it is refiltered with the
            /// text from mIntellisenseStart to the caret. It is closed when nothing matches and
            /// otherwise made visible.
            /// </summary>
            protected override void OnKeyUp(KeyEventArgs e)
            {
                string inputChar = string.Empty;

                if (this.ReadOnly == false)
                {
                    if (e.KeyCode == Keys.ProcessKey)
                    {
                        if (mIntellisense != null)
                        {
                            mIntellisense.Dispose();
                            mIntellisenseFlag = false;
                        }

                        if (mFunctionInfo != null)
                            mFunctionInfo.Dispose();
                    }

                    if ((mPasteFlag == true) && (e.KeyCode == Keys.V))
                    {
                        ParseAllText();
                        mPasteFlag = false;
                    }

                    if (Char.IsLetterOrDigit((char)e.KeyValue) == true && e.KeyCode != Keys.ProcessKey && mIntellisenseFlag == true)
                    {
                        // Example: with the word starting at 3 and ab typed, the caret is at 5
                        // and the prefix is ab. Moving the caret back to 3 or earlier gives a
                        // difference of 0 or less and closes the list.
                        int intellisenseDif = SelectionStart - mIntellisenseStart;
                        if (intellisenseDif > 0)
                        {
                            inputChar = this.Text.Substring(mIntellisenseStart, intellisenseDif);
                            mIntellisense.AddItems(inputChar);
                        }
                        else
                        {
                            if (mIntellisense != null)
                            {
                                mIntellisense.Dispose();
                                mIntellisenseFlag = false;
                            }
                        }

                        if ((mIntellisense != null) && (mIntellisense.Items.Count < 1))
                        {
                            mIntellisense.Dispose();
                            mIntellisenseFlag = false;
                        }
                        else
                        {
                            mIntellisense.Visible = true;
                        }
                    }
                }
                base.OnKeyUp(e);
            }

            /// <summary>
            /// Recolours only the caret's line on each change, with painting held off. It is
            /// skipped while mPopulatingFlag is set, so assigning Text during a completion does not
            /// run a line pass before the full recolour.
            /// </summary>
            private void SyntaxEditor_TextChanged(object sender, EventArgs e)
            {
                if (mPopulatingFlag)
                    return;

                mPaintFlag = false;
                SetDynamicWordColor();
                mPaintFlag = true;
            }

            /// <summary>
            /// True when a line, ignoring surrounding whitespace, starts with //. Used for
            /// whole-line comments in SetDynamicWordColor.
            /// </summary>
            private bool Comment(string str)
            {
                string mStr = str.Trim();

                if (mStr.Length >= 2 && mStr[0] == '/' && mStr[1] == '/')
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// ContainsValue scans every entry. Because the values equal the keys, this matches an
            /// exact, case-sensitive lookup.
            /// </summary>
            public bool IsReserved(string str)
            {
                return mReservedHash.ContainsValue(str);
            }

            public bool IsFunction(string str)
            {
                return mFunctionHash.ContainsValue(str);
            }

            public bool IsComment(string str)
            {
                return mCommentHash.ContainsValue(str);
            }

            public bool IsDefine(string str)
            {
                return mDefineHash.ContainsValue(str);
            }

            /// <summary>
            /// Checks run in order and later matches overwrite earlier ones, so define beats
            /// reserved, which beats function. int is in both the function and reserved lists and
            /// comes out blue; OUT1 is in the function and define lists and comes out DeepSkyBlue.
            /// start is red, and anything else is black.
            /// </summary>
            private Color SetWordColor(string str)
            {
                Color color = Color.Black;

                if (IsFunction(str))
                {
                    color = Color.Red;
                }
                if (IsReserved(str))
                {
                    color = Color.Blue;
                }
                if (IsDefine(str))
                {
                    color = Color.DeepSkyBlue;
                }
                return color;
            }

            /// <summary>
            /// Tokenises str into mWordInformation and returns the token count. Callers must read
            /// only that many entries, because the buffer is shared across calls.
            /// </summary>
            private int ParseDynamic(string str)
            {
                mWordInformation.Initialize();

                int wn = 0;

                Regex reg = new Regex(mPattern, RegexOptions.Compiled | RegexOptions.IgnoreCase);
                Match m = reg.Match(str);
                while (m.Success)
                {
                    if (wn == mWordInformation.Length)
                        Array.Resize(ref mWordInformation, wn * 2);
                    mWordInformation[wn].Word = m.Value;
                    mWordInformation[wn].Position = m.Index;
                    mWordInformation[wn].Length = m.Length;
                    wn++;
                    m = m.NextMatch();
                }

                return wn;
            }

            /// <summary>
            /// Finds the line around the caret by scanning back and forward to the nearest \n, then
            /// colours that line. A line whose trimmed text starts with // is painted green whole.
            /// Otherwise each token is coloured by SetWordColor, and two / tokens in a row turn
            /// everything from the first slash to the line end green. Example: with the line
            /// starting at 50, delay(10); // wait has its second slash at 12, so green starts at
            /// 61.
            /// </summary>
            private void SetDynamicWordColor()
            {
                int selectionStart = this.SelectionStart;
                int selectionLength = this.SelectionLength;

                int startIdx = selectionStart;

                while (startIdx > 0 && this.Text[startIdx - 1] != '\n')
                {
                    startIdx--;
                }

                int endIdx = selectionStart;

                while (endIdx < this.Text.Length && this.Text[endIdx] != '\n')
                {
                    endIdx++;
                }

                string pickOut = this.Text.Substring(startIdx, endIdx - startIdx);

                if (Comment(pickOut))
                {
                    this.Select(startIdx, endIdx - startIdx);
                    this.SelectionColor = Color.Green;
                }
                else
                {
                    string tempStr = "";

                    int maxn = ParseDynamic(pickOut);

                    for (int i = 0; i < maxn; i++)
                    {
                        WordInformation wi = mWordInformation[i];

                        // tempStr holds the previous token. Spaces are not tokens, so slashes
                        // separated only by spaces also count as a pair.
                        if (wi.Word == "/" && tempStr == "/")
                        {
                            int comentBegin = wi.Position - 1;
                            int comentend = endIdx;

                            // The line holds no \n token, so this runs i to the end of the tokens
                            // and skips the rest of the line. The i-- and the for loop's i++ then
                            // end the outer loop.
                            while (wi.Word != "\n" && i < maxn)
                            {
                                wi = mWordInformation[i];
                                i++;
                            }
                            i--;

                            comentend = endIdx;

                            this.Select((comentBegin + startIdx), (comentend) - (comentBegin + startIdx));
                            this.SelectionColor = Color.Green;
                        }
                        else
                        {
                            Color color = SetWordColor(wi.Word);

                            this.Select(wi.Position + startIdx, wi.Length);
                            this.SelectionColor = color;
                        }

                        tempStr = wi.Word;
                    }
                }

                // SelectionStart is never negative, so the user's caret and selection are always
                // restored after colouring moved them.
                if (selectionStart >= 0)
                {
                    this.Select(selectionStart, selectionLength);
                }
            }

            /// <summary>
            /// Recolours the entire text. It is called after the header loads, after a paste and
            /// after a completion is inserted.
            /// </summary>
            public void ParseAllText()
            {
                SetStaticWordColor(this.Text);
            }

            /// <summary>
            /// Tokenises the whole text and colours every token, with painting and per-line work
            /// suspended through mPaintFlag and mPopulatingFlag. A // pair turns green from the
            /// first slash up to the next newline token, which is itself skipped. Example: in
            /// on(OUT1); // x\nend(); the slashes are at 10 and 11 and the newline is at 14, so 10
            /// to 13 turns green. At the end both flags are cleared rather than returned to earlier
            /// values.
            /// </summary>
            private void SetStaticWordColor(string str)
            {

                mPopulatingFlag = true;
                mPaintFlag = false;

                int selectionStart = this.SelectionStart;
                int selectionLength = this.SelectionLength;


                int maxn = ParseDynamic(str);

                string secondToken = "";
                for (int i = 0; i < maxn; i++)
                {
                    WordInformation wi = mWordInformation[i];

                    if (secondToken == "/" && wi.Word == "/")
                    {
                        int comentBegin = wi.Position - 1;
                        int comentend = wi.Position;

                        // The loop stops with wi at the newline token, and i-- makes the outer
                        // loop resume just after it.
                        while (wi.Word != "\n" && i < maxn)
                        {
                            wi = mWordInformation[i];
                            i++;
                        }
                        i--;

                        comentend = wi.Position;
                        this.Select(comentBegin, comentend - comentBegin);
                        this.SelectionColor = Color.Green;
                    }
                    else if (wi.Word != "\n") // Mono throws colouring the line break of an empty line
                    {
                        Color color = SetWordColor(wi.Word);

                        this.Select(wi.Position, wi.Length);
                        this.SelectionColor = color;
                    }
                    secondToken = wi.Word;
                }

                if (selectionStart >= 0)
                {
                    this.Select(selectionStart, selectionLength);
                }

                mPopulatingFlag = false;
                mPaintFlag = true;
            }
        }

        /// <summary>
        /// Saves the source under the project name with a .c extension, asking for a project file
        /// first if none is named. It uses the same four-character cut as BuildSrc.
        /// </summary>
        private void mStripSaveBtn_Click(object sender, EventArgs e)
        {
            if (mParent.filename == null && mParent.Menu_File_Save(mParent.SaveFlag) == false)
                return;

            string sourcePath = mParent.filename.Substring(0, mParent.filename.Length - 4) + ".c";

            SaveSrc(sourcePath);
        }

        private void mStripBuildBtn_Click(object sender, EventArgs e)
        {
            BuildSrc(true);
        }

        /// <summary>
        /// Builds without dialogs, so the build output stays in the buffers, then opens the
        /// download dialog whatever the build result.
        /// </summary>
        private void mStripDownBtn_Click(object sender, EventArgs e)
        {
            BuildSrc(false);
            DownloadProgram();
        }

        /// <summary>
        /// Index 0 is Viewer: read-only and grey, and a new background thread running
        /// mParent.mCLanguage.CreateCLanguage is stored in CLanguage.mCreateProc, with each switch
        /// back to Viewer starting another. Index 1 is Editor: writable, with the normal window
        /// background. The items in InitializeComponent must stay in the order Viewer, Editor.
        /// </summary>
        private void mStripComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (mStripComboBox.SelectedIndex == 0)
            {
                mSrcEditor.ReadOnly = true;
                mSrcEditor.BackColor = System.Drawing.SystemColors.Control;

                CLanguage.mCreateProc = new Thread(new ThreadStart(mParent.mCLanguage.CreateCLanguage));
                // IsBackground lets the process exit without waiting for this thread.
                CLanguage.mCreateProc.IsBackground = true;
                CLanguage.mCreateProc.Start();
            }
            else
            {
                mSrcEditor.ReadOnly = false;
                mSrcEditor.BackColor = System.Drawing.SystemColors.Window;
            }
            mSrcEditor.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a toolbar above a tab control that fills the rest, with the header page
        /// titled schoolkits.h and the static source page. The combo box items Viewer and Editor
        /// fix the index meanings the mode handler uses. Toolbar icons are loaded later, in the
        /// constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mToolStrip = new System.Windows.Forms.ToolStrip();
            this.mStripSaveBtn = new System.Windows.Forms.ToolStripButton();
            this.mStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mStripBuildBtn = new System.Windows.Forms.ToolStripButton();
            this.mStripDownBtn = new System.Windows.Forms.ToolStripButton();
            this.mStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.mStripLabel = new System.Windows.Forms.ToolStripLabel();
            this.mStripComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.mEditorTab = new System.Windows.Forms.TabControl();
            this.mEditorHeaderPage = new System.Windows.Forms.TabPage();
            mEditorSrcPage = new System.Windows.Forms.TabPage();
            this.mToolStrip.SuspendLayout();
            this.mEditorTab.SuspendLayout();
            this.SuspendLayout();
            // 
            // mToolStrip
            // 
            this.mToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mStripSaveBtn,
            this.mStripSeparator1,
            this.mStripBuildBtn,
            this.mStripDownBtn,
            this.mStripSeparator,
            this.mStripLabel,
            this.mStripComboBox});
            this.mToolStrip.Location = new System.Drawing.Point(0, 0);
            this.mToolStrip.Name = "mToolStrip";
            this.mToolStrip.Size = new System.Drawing.Size(584, 25);
            this.mToolStrip.TabIndex = 1;
            this.mToolStrip.Text = "toolStrip";
            // 
            // mStripSaveBtn
            // 
            this.mStripSaveBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mStripSaveBtn.Name = "mStripSaveBtn";
            this.mStripSaveBtn.Size = new System.Drawing.Size(36, 22);
            this.mStripSaveBtn.Text = "Save";
            this.mStripSaveBtn.ToolTipText = "현재 Text를 .c 파일로 저장합니다.";
            this.mStripSaveBtn.Click += new System.EventHandler(this.mStripSaveBtn_Click);
            // 
            // mStripSeparator1
            // 
            this.mStripSeparator1.Name = "mStripSeparator1";
            this.mStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // mStripBuildBtn
            // 
            this.mStripBuildBtn.AutoToolTip = false;
            this.mStripBuildBtn.Name = "mStripBuildBtn";
            this.mStripBuildBtn.Size = new System.Drawing.Size(63, 22);
            this.mStripBuildBtn.Text = "Build (F7)";
            this.mStripBuildBtn.Click += new System.EventHandler(this.mStripBuildBtn_Click);
            // 
            // mStripDownBtn
            // 
            this.mStripDownBtn.AutoToolTip = false;
            this.mStripDownBtn.Name = "mStripDownBtn";
            this.mStripDownBtn.Size = new System.Drawing.Size(91, 22);
            this.mStripDownBtn.Text = "Download (F8)";
            this.mStripDownBtn.Click += new System.EventHandler(this.mStripDownBtn_Click);
            // 
            // mStripSeparator
            // 
            this.mStripSeparator.Name = "mStripSeparator";
            this.mStripSeparator.Size = new System.Drawing.Size(6, 25);
            // 
            // mStripLabel
            // 
            this.mStripLabel.Name = "mStripLabel";
            this.mStripLabel.Size = new System.Drawing.Size(38, 22);
            this.mStripLabel.Text = "Mode";
            // 
            // mStripComboBox
            // 
            this.mStripComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mStripComboBox.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.mStripComboBox.Font = new System.Drawing.Font("Arial", 9F);
            this.mStripComboBox.Items.AddRange(new object[] {
            "Viewer",
            "Editor"});
            this.mStripComboBox.Name = "mStripComboBox";
            this.mStripComboBox.Size = new System.Drawing.Size(75, 25);
            // 
            // mEditorTab
            // 
            this.mEditorTab.Controls.Add(this.mEditorHeaderPage);
            this.mEditorTab.Controls.Add(mEditorSrcPage);
            this.mEditorTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mEditorTab.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mEditorTab.Location = new System.Drawing.Point(0, 25);
            this.mEditorTab.Margin = new System.Windows.Forms.Padding(0);
            this.mEditorTab.Name = "mEditorTab";
            this.mEditorTab.SelectedIndex = 0;
            this.mEditorTab.Size = new System.Drawing.Size(584, 537);
            this.mEditorTab.TabIndex = 2;
            // 
            // mEditorHeaderPage
            // 
            this.mEditorHeaderPage.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mEditorHeaderPage.Location = new System.Drawing.Point(4, 24);
            this.mEditorHeaderPage.Margin = new System.Windows.Forms.Padding(0);
            this.mEditorHeaderPage.Name = "mEditorHeaderPage";
            this.mEditorHeaderPage.Size = new System.Drawing.Size(576, 509);
            this.mEditorHeaderPage.TabIndex = 0;
            this.mEditorHeaderPage.Text = "schoolkits.h";
            this.mEditorHeaderPage.UseVisualStyleBackColor = true;
            // 
            // mEditorSrcPage
            // 
            mEditorSrcPage.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            mEditorSrcPage.Location = new System.Drawing.Point(4, 24);
            mEditorSrcPage.Margin = new System.Windows.Forms.Padding(0);
            mEditorSrcPage.Name = "mEditorSrcPage";
            mEditorSrcPage.Size = new System.Drawing.Size(576, 509);
            mEditorSrcPage.TabIndex = 1;
            mEditorSrcPage.UseVisualStyleBackColor = true;
            // 
            // RogicEditor
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CausesValidation = false;
            this.ClientSize = new System.Drawing.Size(584, 562);
            this.Controls.Add(this.mEditorTab);
            this.Controls.Add(this.mToolStrip);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximumSize = new System.Drawing.Size(1920, 1080);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(600, 600);
            this.Name = "RogicEditor";
            this.ShowIcon = false;
            this.Text = "RogicEditor";
            this.mToolStrip.ResumeLayout(false);
            this.mToolStrip.PerformLayout();
            this.mEditorTab.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
