/*
 * Part of the main editor form: drawing resources, the two constructors, the right-click menu,
 * project-file drag and drop, resize and paint, wheel scrolling and mouse-move hit testing over
 * the chips. The chip lists (mLinkedChipArray, mUnLinkedChipArray), mCommentArray, the scroll bars
 * and mChip are shared by all these handlers. Setting mImageInitailizeFlag to false makes the next
 * paint run ImageInitialize once before it copies mBgImg to the screen. Both constructors add a
 * fresh Start chip before any file is opened, so loaded chips come after it, and they create the
 * progress, download, C-language and editor objects only after that.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Resources;
using System.Threading;
using System.Windows.Forms;

using ChipsDialogue;
using Garvoro.ClientArea.BaseChip;
using Garvoro.ClientArea.BaseChip.SubChips;
using Garvoro.ClientArea.Comment;
using Garvoro.FixedAreaCtrls.Base;
using Garvoro.FixedAreaCtrls.BaseChipImg;
using Garvoro.FixedAreaCtrls.Button;
using Garvoro.FixedAreaCtrls.Menu;
using RogicHelper;

namespace NewRogic
{
    using SUBCHIPKIND = Garvoro.ClientArea.BaseChip.BaseChip.SUBCHIPKIND;

    /// <summary>
    /// MainFrame의 요약 설명입니다.
    /// </summary>
    public partial class MainFrame : System.Windows.Forms.Form
    {
		#region Fields
		private Garvoro.ClientArea.BaseChip.BaseChip tempChip = new Garvoro.ClientArea.BaseChip.BaseChip();

        private bool mSaveFlag = true;

		private int mButtonKind = 1;		// 우측 버튼의 상태를 저장한다. 1 : Function,2 Chips
		private int [] mDragRange = new int[]{0, 0};
        #endregion

        #region Properties

		/// <summary>
		/// The setter ignores any value, so the property only reports where FileMenu is.
		/// </summary>
		public Point FileMenuPt
		{
			get{ return FileMenu.Location; }
			set{}
		}

        public bool SaveFlag
        {
            get { return mSaveFlag; }
            set { mSaveFlag = value; }
        }

        /// <summary>
        /// Read-only in practice: the setter ignores its value and mUserRect is set elsewhere.
        /// </summary>
        public Rectangle UserRect
        {
            get { return mUserRect; }
            set { }
        }

        #endregion

		#region Public Instances
		/// <summary>
		/// A bar's Value times WHEELXRATE or WHEELYRATE is the pixel offset of the canvas. Comment
		/// PrintLocation and the print-screen reset both use this product.
		/// </summary>
		public VScrollBar mVerticalScroll = new VScrollBar();
		public HScrollBar mHorizontalScroll = new HScrollBar();
		// the bar values the chips are shifted to; Mono's Scroll events carry OldValue -1, and one
		// arrow click raises two of them
		public int mVerticalScrollPos, mHorizontalScrollPos;
		
		/// <summary>
		/// Last pointer position, refreshed at the start of every MouseMove. A comment added from
		/// the context menu is placed here.
		/// </summary>
		private Point mMousePt = new Point();
		private Point mDownPt = new Point();
		/// <summary>
		/// The Start chip is moved back here before a print screen, and the chains are repositioned
		/// from it.
		/// </summary>
		public Point mStartChipLocation = new Point(280, 95);
		/// <summary>
		/// While this is empty and no move or rubber-band drag is active, MouseMove does hover hit
		/// testing instead of moving or selecting.
		/// </summary>
		private ArrayList mSelectedChipArray = new ArrayList();
		/// <summary>
		/// Chips inside the rubber-band rectangle. It is emptied and rebuilt on every mouse move
		/// while dragging.
		/// </summary>
		private ArrayList mCopyArray = new ArrayList();
		
		private Rectangle mBaseChipRect = new Rectangle(135, 80, 83, 656);
		
		private GraphicsPath mUserPath = new GraphicsPath();
		private GraphicsPath mUserPath1 = new GraphicsPath();
		
		/// <summary>
		/// Fixed-colour pens and brushes for the frame's bevel edges, the user path and the chip
		/// area. They are created once per form.
		/// </summary>
		private Pen mTopPen1 = new Pen(Color.FromArgb(255, 197, 197, 197), 1);
		private Pen mTopPen2 = new Pen(Color.FromArgb(255, 164, 164, 164), 1);
		private Pen mRightPen1 = new Pen(Color.FromArgb(255, 19, 23, 23), 1);
		private Pen mRightPen2 = new Pen(Color.FromArgb(255, 63, 63, 63), 1);
		private Pen mRightPen3 = new Pen(Color.FromArgb(255, 88, 88, 88), 1);
		private Pen mBottomPen1 = new Pen(Color.FromArgb(255, 21, 24, 25), 1);
		private Pen mBottomPen2 = new Pen(Color.FromArgb(255, 76, 76, 76), 1);
		private Pen mLeftPen1 = new Pen(Color.FromArgb(255, 197, 197, 197), 1);
		private Pen mLeftPen2 = new Pen(Color.FromArgb(255, 172, 172, 172), 1);
		private Pen mLeftPen3 = new Pen(Color.FromArgb(255, 154, 154, 154), 1);
		private Pen mUserPathPen = new Pen(Color.FromArgb(255, 80, 80, 80), 2);
		private Pen mChipAreaPen = new Pen(Color.FromArgb(255, 55, 96, 146), 3);
		
		private SolidBrush mTopBrush = new SolidBrush(Color.FromArgb(255, 205, 205, 205));
		private SolidBrush mBgBrush  = new SolidBrush(Color.FromArgb(255, 100, 100, 100));
		private SolidBrush mChipAreaBrush = new SolidBrush(Color.FromArgb(255, 130, 130, 130));
		
        SaveFileDialog dlg_FileSave = new SaveFileDialog();		// Save As 창
		/// <summary>
		/// The context menu clears this the first time it opens the editor, so the C-language
		/// generator thread is started there only once.
		/// </summary>
		public bool mFirstEditorOpen = true;					// RogicEditor의 초기화를 위해서 사용

		#endregion

		#region Public
		// Control Tab에서 chip information에 대한 내용을 보여준다.
		private Garvoro.ClientArea.BaseChip.BaseChip mDisplayInfoChip = new Garvoro.ClientArea.BaseChip.BaseChip();
		/// <summary>
		/// Screen position of the last move-drag refresh. A repaint happens only when the pointer
		/// has moved at least 2 pixels on an axis since then.
		/// </summary>
		private Point oldPoint = new Point(0, 0);

		#region Make File
		private int func_count = -1;
		private List<string> str_list = new List<string>();
		#endregion
		#endregion

		#region Public Instances
		private ArrayList mUnPackFunctionArray = new ArrayList();

		private ArrayList current_list = new ArrayList();									// list를 재귀방향으로 검색하기 위한 도구
		private Stack<ArrayList> Working_List_Stack = new Stack<ArrayList>();
		private Stack<int> list_kind = new Stack<int>();
		#endregion

        #region Contextmenu
        /// <summary>
        /// Item 0 toggles the editor, item 1 is PrintScreen and item 2 is Comment. The click
        /// handler tells them apart by index, so their order matters.
        /// </summary>
        ContextMenuStrip mStripMenu = new ContextMenuStrip();
        #endregion
        
        public MainFrame()
        {
            Process currentProc = Process.GetCurrentProcess();
            String procName = currentProc.ProcessName;
            // The assembly folder is kept in mPath; the cursor files under RogicRes are loaded
            // relative to it.
            string path = Path.GetDirectoryName(typeof(MainFrame).Assembly.Location);
            
            //이름, 버전
            PRODUCT_NAME = this.ProductName;
            // In this constructor only, the shown version has the assembly description appended.
            PRODUCT_VERSION = this.ProductVersion + GetAssemblyDescrption();

            mPath = path;
            InitLanguage();
            // Holds the whole command line. Below, only its last three characters are compared
            // with "rpj" to decide whether to open it.
            mOpenPath = Environment.CommandLine.ToString();

            //
            // Windows Form 디자이너 지원에 필요합니다.
            //
            InitializeComponent();

            // UserPaint plus double buffering lets Paint copy a ready bitmap in one step.
            this.SetStyle(ControlStyles.UserPaint, true); 
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true); 
			this.SetStyle(ControlStyles.DoubleBuffer, true); 
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true); 
			
			this.DoubleBuffered = true; 

			// DragOver goes to the DragEnter handler, so the drop effect is worked out again on
			// every drag-over event.
			DragOver   += new DragEventHandler(MainFrame_DragEnter);
			DragDrop   += new DragEventHandler(MainFrame_DragDrop);

            // The Start chip goes into the linked list before any file is opened, so loaded chips
            // are added after it.
            mStartChip = new Start();
			mLinkedChipArray.Add(mStartChip);

			mSelectButton = ButtonChips.GetbasechipArray;

			// Each slot gets an empty list; the drop handler later clears these same lists instead
			// of replacing them.
			for(int i = 0; i < mUserFunctionArray.Length; i++)
			{
				mUserFunctionArray[i] = new ArrayList();
			}

			// 에디터에서 로직 파일 불러오기
			if(mOpenPath.Substring(mOpenPath.Length-3, 3) == "rpj")
			{
				// This runs before mProgress, mCommunication, mCLanguage and mRogicEditor are
				// created below.
				Menu_File_Open(mOpenPath);
			}
			
            mProgress = new Dlg_Progress(this);
            mCommunication = new Menu_Downloads(this);
            mCLanguage = new CLanguage();
            
            // The editor is shown, minimized and hidden again, so it starts hidden and minimized;
            // the menu handler sets it back to Normal when opening it.
            mRogicEditor = new RogicEditor(this);               
            mRogicEditor.Visible = true;
            mRogicEditor.WindowState = FormWindowState.Minimized;
            mRogicEditor.Visible = false;           
            // The first item's text is left empty here; the Opening handler fills it in each time
            // the menu is shown.
            mStripMenu.Items.Add("");
            mStripMenu.Items.Add("PrintScreen");
            mStripMenu.Items.Add("Comment");
            mStripMenu.Opening += new CancelEventHandler(mProgramViewerStripMenu_Opening);
            mStripMenu.ItemClicked +=new ToolStripItemClickedEventHandler(mProgramViewerStripMenu_ItemClicked);
            
            this.ContextMenuStrip = mStripMenu;
            // Unlike the other constructor, this one pushes no first undo snapshot.
            mSnapShot = new SnapShot(this);
            mRecentFlag = true;
		}

		/// <summary>
		/// Opens FilePath without checking its extension. It creates the editor hidden but not
		/// minimized, and pushes a first undo snapshot after loading.
		/// </summary>
		public MainFrame(String FilePath)
		{
            Process currentProc = Process.GetCurrentProcess();
            String procName = currentProc.ProcessName;
            string path = Path.GetDirectoryName(typeof(MainFrame).Assembly.Location);
            
            //이름, 버전
            PRODUCT_NAME = this.ProductName;
            // This version string has no assembly description appended.
            PRODUCT_VERSION = this.ProductVersion;

            mPath = path;
            InitLanguage();
            //
            // Windows Form 디자이너 지원에 필요합니다.
            //
            InitializeComponent();

            this.SetStyle(ControlStyles.UserPaint, true); 
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true); 
			this.SetStyle(ControlStyles.DoubleBuffer, true); 
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true); 
			
			this.DoubleBuffered = true; 

			DragOver   += new DragEventHandler(MainFrame_DragEnter);
			DragDrop   += new DragEventHandler(MainFrame_DragDrop);
						        			        
			mStartChip = new Start();
            mLinkedChipArray.Add(mStartChip);

			mSelectButton = ButtonChips.GetbasechipArray;

			for(int i = 0; i < mUserFunctionArray.Length; i++)
			{
				mUserFunctionArray[i] = new ArrayList();
			}

			// Called before the progress dialog, communication object, C-language object and
			// editor exist.
			Menu_File_Open(FilePath);

			mProgress = new Dlg_Progress(this);
			mCommunication = new Menu_Downloads(this);
			mCLanguage = new CLanguage();
			
			mRogicEditor = new RogicEditor(this);
			mRogicEditor.Visible = false;
			mStripMenu.Items.Add("");
            mStripMenu.Items.Add("PrintScreen");
            mStripMenu.Items.Add("Comment");
			mStripMenu.Opening +=new CancelEventHandler(mProgramViewerStripMenu_Opening);
			mStripMenu.ItemClicked +=new ToolStripItemClickedEventHandler(mProgramViewerStripMenu_ItemClicked);			

			this.ContextMenuStrip = mStripMenu;
            mSnapShot = new SnapShot(this);
            mSnapShot.PushUnDo();
		}

		#region Comment Console Contextmenu Event
		/// <summary>
		/// Main Form의 ContextMenuStrip 이벤트 핸들러
		/// </summary>
		private void mProgramViewerStripMenu_Opening(object sender, CancelEventArgs e)
		{
			if(mEditorFlag)
			{
				mStripMenu.Items[0].Text = "RogicEditor Close";
			}
			else
			{
				mStripMenu.Items[0].Text = "RogicEditor Open";
			}
		}

		/// <summary>
		/// Item 0 toggles the editor, item 1 prints the canvas, and any other item (Comment) adds a
		/// comment at the last mouse position.
		/// </summary>
		private void mProgramViewerStripMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			ToolStripItem item = e.ClickedItem;
			if(item == mStripMenu.Items[0])
			{
				if(mEditorFlag)
				{
					mStripMenu.Items[0].Text = "RogicEditor Open";
					mRogicEditor.Visible = false;
					mEditorFlag = false;
				}
				else
				{
					mStripMenu.Items[0].Text = "RogicEditor Close";
					mRogicEditor.Visible = true;
					mRogicEditor.WindowState = FormWindowState.Normal;
					// The editor window is placed over the right third of the form, LINK_HEIGHT
					// below its top; e.g. Right 1200 and Width 900 give X = 900.
					mRogicEditor.Location = new Point(this.Right - this.Width/3, this.Top + LINK_HEIGHT);
					mEditorFlag = true;
					RogicEditor.mSrcEditor.Focus();
					if(mFirstEditorOpen)
					{
						// A background thread builds the C source, so it does not keep the process
						// alive on exit. It starts only on the first opening.
						CLanguage.mCreateProc = new Thread(new ThreadStart(mCLanguage.CreateCLanguage));
						CLanguage.mCreateProc.IsBackground = true;
						CLanguage.mCreateProc.Start();

						mFirstEditorOpen = false;
					}
				}
			}
			else if(item == mStripMenu.Items[1])
			{
				// Before printing, the canvas is scrolled back to the origin. The old bar values
				// are kept so each comment can be shifted back by value times rate.
				int tmp_xpos = mHorizontalScroll.Value;
				int tmp_ypos = mVerticalScroll.Value;

				mHorizontalScroll.Value = 0;
				mVerticalScroll.Value = 0;                   
				mHorizontalScrollPos = mVerticalScrollPos = 0;

				for(int i = 0; i < mCommentArray.Count; i++)
				{
					Comment com = (Comment)mCommentArray[i];
					// With a vertical value of 3, each comment moves down by 3 * WHEELYRATE
					// pixels, undoing the earlier scroll shift.
					com.Location = new Point(com.Location.X + tmp_xpos * WHEELXRATE, com.Location.Y + tmp_ypos * WHEELYRATE);
				}

				// The chains are laid out again from the restored Start chip. Clearing the flag
				// makes the next paint rebuild the background image.
				mStartChip.Location = mStartChipLocation;
				RePosition(mLinkedChipArray);
				RePosition(mUnLinkedChipArray);
				mImageInitailizeFlag = false;
				Invalidate();
				
				// The menu is hidden before the print dialog is shown.
				mStripMenu.Visible = false;
			
				PrintScreenShot printscreen = new PrintScreenShot(this);
				printscreen.ShowDlg();
			}
			else
			{
				mCommentIndex++;
				Comment comment = new Comment(this, mCommentIndex, true);
				comment.Location = new Point(mMousePt.X, mMousePt.Y);
				// PrintLocation is in unscrolled canvas coordinates; e.g. mouse X 100 with
				// horizontal value 2 gives 100 + 2 * WHEELXRATE.
				comment.PrintLocation = new Point(mMousePt.X + WHEELXRATE * mHorizontalScroll.Value, mMousePt.Y + WHEELYRATE * mVerticalScroll.Value);
				comment.Visible = true;
				mCommentArray.Add(comment);
				Controls.Add(comment);
				// Only comments added from the menu push an undo snapshot; AddComment does not.
				mSnapShot.PushUnDo();
			}
		}

		/// <summary>
		/// Adds a comment with a given name and text, passing false to the Comment constructor and
		/// pushing no undo snapshot. Positions are converted to PrintLocation the same way as in
		/// the menu handler.
		/// </summary>
		public void AddComment(Point pt, string name, string text)
		{
			mCommentIndex++;
			Comment comment = new Comment(this, mCommentIndex, false);
			comment.Location = new Point(pt.X, pt.Y);
			comment.PrintLocation = new Point(pt.X + WHEELXRATE * mHorizontalScroll.Value, pt.Y + WHEELYRATE * mVerticalScroll.Value);
			comment.CommentName = name;
			comment.CommentText = text;
			comment.Visible = true;
			Controls.Add(comment);
			mCommentArray.Add(comment);
		}
		#endregion

		#region Set ChipInformation
		/// <summary>
		/// Invoke가 필요없음.
		/// </summary>
		private void SetChipInformation()
		{
			if(mChip != null)
			{
				if(!mChipInfoFlag)
				{
					if (mChip.GetSubChipKind == (int)SUBCHIPKIND.NPDU || mChip.GetSubChipKind == MData.THIN_NPDU)
					{
						mDisplayInfoChip = mChip;
						ChipInfoDraw();
						mChipInfoFlag = true;						
					}
				}
				else
				{
					if(mChip != mDisplayInfoChip )
					{
						mChipInfoFlag = false;
						mDisplayInfoChip = null;
						mCurcualteChipInfoFalg = false;
						mChipInfo.Dispose();
					}
				}
			}	
		}
		#endregion

		#region MainFrame_DragEnter/MainFrame_DragDrop
		/// <summary>
		/// Only single-file drops are handled, and the extension is taken as the last three
		/// characters of the path.
		/// </summary>
		private void MainFrame_DragDrop(object sender, DragEventArgs e)
		{
			string[] fileList = (string[])e.Data.GetData(DataFormats.FileDrop, false);

			if(fileList.Length == 1)
			{
				string sFile = fileList[0];
				int len = sFile.Length;
				string extend = sFile.Substring(len-3);
				if(extend == "rpj")
				{
                    // The save prompt appears only when the linked list holds more than the Start
                    // chip or the unlinked list holds more than one chip.
                    if (mLinkedChipArray.Count > 1 || mUnLinkedChipArray.Count > 1)
                    {
                        DialogResult dr = MessageBox.Show(mResource.GetString("STR_CONTROL_SAVE"), mResource.GetString("STR_SAVE"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (dr == DialogResult.Yes)
                        {
                            Menu_File_Save(true);
                        }
                    }
					
					// The canvas is reset before loading: user functions, both chip lists and
					// variables are cleared, the scroll is set to zero, a new Start chip is added
					// and the function count becomes 1.
					foreach(ArrayList array in mUserFunctionArray)
					{
						array.Clear();
					}

					mLinkedChipArray.Clear();
					mUnLinkedChipArray.Clear();
                    mVarArray.Clear();

                    Garvoro.ClientArea.BaseChip.BaseChip startChip = new Start();
                    mVerticalScroll.Value = 0;
                    mHorizontalScroll.Value = 0;
                    mHorizontalScrollPos = mVerticalScrollPos = 0;
					mLinkedChipArray.Add(startChip);
                    startChip.Draw(mGraphic, startChip.Location, startChip);
                    SaveFlag = true;
					
					mFunctionCnt[0] = 1;
                    ReDraw();
					Menu_File_Open(sFile);
				}

                // This generator thread starts for any single dropped file, whether or not it was
                // a project file.
                CLanguage.mCreateProc = new Thread(new ThreadStart(mCLanguage.CreateCLanguage));
                CLanguage.mCreateProc.IsBackground = true;
                CLanguage.mCreateProc.Start();
			}
		}

		/// <summary>
		/// Any file-list payload is accepted as Move; everything else gets None.
		/// </summary>
		private void MainFrame_DragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
				e.Effect = DragDropEffects.Move;
			else
				e.Effect = DragDropEffects.None;
		}

		#endregion

		#region MainFrame_Paint
		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);

			// The layout is rebuilt only in the Maximized and Normal states, and only after the
			// constructor has created the Start chip. Resize events raised during
			// InitializeComponent are skipped because mStartChip is still null.
			if(this.WindowState == FormWindowState.Maximized && mStartChip != null)
			{
				mRect = this.ClientRectangle;

				DrawMoveBgImage();

				isDrawBgImg = true;
                
				mImageInitailizeFlag = false;
                this.Refresh();
			}
			else if(WindowState == FormWindowState.Normal && mStartChip != null)
			{
				mRect = this.ClientRectangle;

				DrawMoveBgImage();

				isDrawBgImg = true;
				mImageInitailizeFlag = false;
				this.Refresh();
			}
		}

		/// <summary>
		/// The whole client area is drawn by copying mBgImg unscaled at the origin. The image is
		/// rebuilt first if a handler cleared mImageInitailizeFlag.
		/// </summary>
		private void MainFrame_Paint(object sender, PaintEventArgs e)
		{
			mRect =  this.ClientRectangle;

			if(!mImageInitailizeFlag)
			{
				mImageInitailizeFlag = true;
				ImageInitialize();
			}

			if(mBgImg != null)
			{
				e.Graphics.DrawImageUnscaled(mBgImg, 0, 0);
			}
		}
		
		#endregion

		#region MainFrame_MouseWheel
		/// <summary>
		/// Scrolls one bar step per wheel event and sets mWheelPosY to the pixel shift. Comments
		/// and both chip lists move by that shift, then the shift is reset and mVerticalScrollPos
		/// is synced.
		/// </summary>
		private void MainFrame_MouseWheel(object sender, MouseEventArgs e)
		{
 			if(e.Delta > 0)
			{
				// Scrolling up: from value 5 to 4, or from 1 to 0, gives a shift of +WHEELYRATE;
				// at 0 nothing moves.
				if(mVerticalScroll.Value > 1)
				{
					mVerticalScroll.Value -= 1;
					mWheelPosY = WHEELYRATE;
				}
				else if(mVerticalScroll.Value == 0)
				{
					mVerticalScroll.Value = 0;
				}
				else
				{
					mVerticalScroll.Value = 0;
					mWheelPosY = WHEELYRATE;
				}
			}
			else
			{
				// Scrolling down: below Maximum the value goes up by one and mWheelPosY, which is
				// 0 between events, becomes -WHEELYRATE; at Maximum there is no shift.
				if(mVerticalScroll.Value < mVerticalScroll.Maximum)
				{
					mVerticalScroll.Value += 1;
					mWheelPosY -= WHEELYRATE;
				}
				else
				{
					mVerticalScroll.Value = mVerticalScroll.Maximum ;
				}
			}

		    Point pt = new Point(0, mWheelPosY);
		    CommentArrayDraw(pt);
            // mWheelFlag is set before each RePosition call, so both the linked and unlinked
            // passes see it.
            mWheelFlag = true;
            RePosition(mLinkedChipArray);
            mWheelFlag = true;
            RePosition(mUnLinkedChipArray);
            mWheelFlag = true;

			DrawMoveBgImage();

			isDrawBgImg = true;
			ReDraw();
			mWheelPosY = 0;
			mVerticalScrollPos = mVerticalScroll.Value;
		}
		#endregion

		#region MainFrame_MouseMove
		/// <summary>
		/// Works in three modes: hover hit testing when nothing is selected or dragged, move
		/// feedback while a selection is held, and rubber-band selection while dragging an empty
		/// area.
		/// </summary>
		private void MainFrame_MouseMove(object sender, MouseEventArgs e)
		{
			bool searchUnlinked = false;
			mMousePt.X = e.X;
			mMousePt.Y = e.Y;

            // On the function tab, a 12x12 box at each named entry's top right shows the select
            // cursor and ends handling.
            if(mSelectButton.Equals(ButtonFunction.GetbasechipArray))
            {
                for(int i=1; i<mSelectButton.Count; i++)
                {
                    BaseChipImg chipImg = (BaseChipImg)mSelectButton[i];
                    Rectangle rect = chipImg.GetRect;
                    Rectangle dlgRect = new Rectangle(rect.Right - 15, rect.Top + 3, 12, 12);
                    if (dlgRect.Contains(e.X, e.Y) && chipImg.Name.Length > 0)
                    {
                        this.Cursor = new Cursor(mPath + "/RogicRes/H_SELECT.CUR");
                        return;
                    }
                }
            }
			if(mSelectedChipArray.Count == 0 && !mSelectchipFlag && !mDragFlag)
			{
				foreach(Garvoro.ClientArea.BaseChip.BaseChip baseChip in mLinkedChipArray)
				{
					// Hotspots for chip rect (100,200,80,40): dialog box (165,203,12,12) at the
					// top right and visibility box (102,202,12,12) at the top left.
					Rectangle dlgRect = new Rectangle(baseChip.GetRect.Right - 15, baseChip.GetRect.Top + 3, 12, 12);
					Rectangle visibleRect = new Rectangle(baseChip.GetRect.Left + 2, baseChip.GetRect.Top + 2, 12, 12);
					
					if(dlgRect.Contains(mMousePt))
					{
						// The dialog hotspot applies only to kinds below SETTING, excluding START,
						// DEVADDRESS and kinds equal to LINK_HEIGHT.
						if( baseChip.GetSubChipKind != (int)SUBCHIPKIND.START &&
							baseChip.GetSubChipKind != LINK_HEIGHT	&&
							baseChip.GetSubChipKind != (int)SUBCHIPKIND.DEVADDRESS   && 
							baseChip.GetSubChipKind < (int)SUBCHIPKIND.SETTING)
						{
							if(!baseChip.EnableFlag)
							{
								return;
							}
							this.Cursor = new Cursor(mPath + "/RogicRes/H_SELECT.CUR");
							mChip = baseChip;
							mDlgFlag = true;
							return;
						}
					}
					else
					{
						// This runs for every chip not hit, so the flag and cursor reflect the
						// last chip tested unless an earlier hit returned.
						mDlgFlag = false;
						this.Cursor = Cursors.Default;
					}
					
					// Container kinds (between DEVADDRESS and SETTING, or equal to LINK_HEIGHT)
					// search their nested chips. mChip takes whatever DlgCirculation returns, and
					// a set mDlgFlag ends handling.
					if( (baseChip.GetSubChipKind > (int)SUBCHIPKIND.DEVADDRESS && baseChip.GetSubChipKind < (int)SUBCHIPKIND.SETTING) ||
						baseChip.GetSubChipKind == LINK_HEIGHT)
					{
						if(!baseChip.EnableFlag)
						{
							return;
						}
						mChip = DlgCirculation(baseChip);
						
						if(mDlgFlag)
						{
							return;
						}
					}
					
					// The top-left visibility hotspot counts only for container kinds.
					if(visibleRect.Contains(mMousePt))
					{
						if ( ( baseChip.GetSubChipKind > (int)SUBCHIPKIND.DEVADDRESS && baseChip.GetSubChipKind < (int)SUBCHIPKIND.SETTING ) ||
						       baseChip.GetSubChipKind == LINK_HEIGHT )
						{
							if(!baseChip.EnableFlag)
							{
								return;
							}
							mChip = baseChip;
							mVisibleFlag = true;
							return;
						}
					}
					else
					{						
						mVisibleFlag = false;
					}
					
					if( (baseChip.GetSubChipKind > (int)SUBCHIPKIND.DEVADDRESS && baseChip.GetSubChipKind < (int)SUBCHIPKIND.SETTING) || baseChip.GetSubChipKind == LINK_HEIGHT)
					{
						if(!baseChip.EnableFlag)
						{
							return;
						}
						mChip = VisibleCirculation(baseChip);
						if(mVisibleFlag)
						{
							return;
						}
					}
					
					// A hit on the chip body makes it current and may open or close the NPDU info
					// display.
					if(baseChip.GetRect.Contains(mMousePt))
					{
						mChip = baseChip;
						SetChipInformation();
						return;
					}
					
					// When the pointer misses a container, the form is invalidated and Circulation
					// walks its nested chips.
					if( (baseChip.GetSubChipKind > (int)SUBCHIPKIND.DEVADDRESS && baseChip.GetSubChipKind < (int)SUBCHIPKIND.SETTING) || 
						baseChip.GetSubChipKind == LINK_HEIGHT)
					{
						if(!baseChip.EnableFlag)
						{
							return;
						}
						Invalidate();
						Circulation(baseChip);
					}
				}

				// The unlinked pass repeats the same tests, but it clears mCurcualteChipInfoFalg
				// before updating the info display and does not invalidate before Circulation.
				foreach(Garvoro.ClientArea.BaseChip.BaseChip baseChip in mUnLinkedChipArray)
				{
					Rectangle dlgRect = new Rectangle(baseChip.GetRect.Right - 15, baseChip.GetRect.Top + 3, 12, 12);
					Rectangle visibleRect = new Rectangle(baseChip.GetRect.Left + 2, baseChip.GetRect.Top + 2, 12, 12);
					
					if(dlgRect.Contains(mMousePt))
					{
						if(	baseChip.GetSubChipKind != (int)SUBCHIPKIND.START &&
							baseChip.GetSubChipKind != LINK_HEIGHT	&&
							baseChip.GetSubChipKind != (int)SUBCHIPKIND.DEVADDRESS   &&
							baseChip.GetSubChipKind < (int)SUBCHIPKIND.SETTING)
						{
							if(!baseChip.EnableFlag)
							{
								return;
							}
							this.Cursor = new Cursor(mPath + "/RogicRes/H_SELECT.CUR");
							mChip = baseChip;
							mDlgFlag = true;
							return;
						}
					}
					else
					{
						mDlgFlag = false;
						this.Cursor = Cursors.Default;
					}

					if((baseChip.GetSubChipKind > (int)SUBCHIPKIND.DEVADDRESS && baseChip.GetSubChipKind < (int)SUBCHIPKIND.SETTING) ||
						baseChip.GetSubChipKind == LINK_HEIGHT )
					{
						if(!baseChip.EnableFlag)
						{
							return;
						}
						mChip = DlgCirculation(baseChip);
						if(mDlgFlag)
						{
							return;
						}
					}	
					
					if(visibleRect.Contains(mMousePt))
					{
						if ( ( baseChip.GetSubChipKind > (int)SUBCHIPKIND.DEVADDRESS && baseChip.GetSubChipKind < (int)SUBCHIPKIND.SETTING ) ||
						        baseChip.GetSubChipKind == LINK_HEIGHT )
						{
							if(!baseChip.EnableFlag)
							{
								return;
							}
							mChip = baseChip;
							mVisibleFlag = true;
							return;
						}
					}
					else
					{						
						mVisibleFlag = false;
					}
					
					if( (baseChip.GetSubChipKind > (int)SUBCHIPKIND.DEVADDRESS && baseChip.GetSubChipKind < (int)SUBCHIPKIND.SETTING) || baseChip.GetSubChipKind == LINK_HEIGHT)
					{
						if(!baseChip.EnableFlag)
						{
							return;
						}
						mChip = VisibleCirculation(baseChip);
						if(mVisibleFlag)
						{
							return;
						}
					}
					if(baseChip.GetRect.Contains(mMousePt))
					{
						mChip = baseChip;
						mCurcualteChipInfoFalg = false;
						SetChipInformation();
						return;
					}
					
					if( (baseChip.GetSubChipKind > (int)SUBCHIPKIND.DEVADDRESS && baseChip.GetSubChipKind < (int)SUBCHIPKIND.SETTING) || 
						baseChip.GetSubChipKind == LINK_HEIGHT)
					{
						if(!baseChip.EnableFlag)
						{
							return;
						}
						Circulation(baseChip);
					}
				}
			}
            else if (mSelectedChipArray.Count != 0 && mSelectchipFlag && !mDragFlag)
            {
                // Moving a selection: the cursor stays default above the Start chip's top edge.
                // Below it, the move cursor shows and a full refresh runs after a 2-pixel screen
                // move, e.g. (300,200) to (302,200) refreshes but (301,201) does not.
                currPoint = new Point(e.X, e.Y);
                position = this.PointToScreen(currPoint);

                Rectangle tempRect = mStartChip.GetRect;
                if (tempRect.Top > e.Y)
                {
                    this.Cursor = Cursors.Default;
                }
                else
                {
                    this.Cursor = new Cursor(mPath + "/RogicRes/H_MOVE.CUR");
                    if (Math.Abs(oldPoint.X - position.X) >= 2 || Math.Abs(oldPoint.Y - position.Y) >= 2)
                    {
                        oldPoint.X = position.X;
                        oldPoint.Y = position.Y;

                        isDrawBgImg = true;
                        mImageInitailizeFlag = false;
                        this.Refresh();
                    }
                }
			}
            else if ( mSelectedChipArray.Count == 0 && !mSelectchipFlag && mDragFlag )
            {
                // The rectangle is normalized from the down point and the pointer. If they share
                // an X or Y, no branch matches and mDragRect keeps its previous value.
                if (mMousePt.X > mDownPt.X && mMousePt.Y > mDownPt.Y)
                {
                    mDragRect = new Rectangle(mDownPt.X, mDownPt.Y, mMousePt.X - mDownPt.X, mMousePt.Y - mDownPt.Y);
                }
                else if (mMousePt.X > mDownPt.X && mMousePt.Y < mDownPt.Y)
                {
                    mDragRect = new Rectangle(mDownPt.X, mMousePt.Y, mMousePt.X - mDownPt.X, mDownPt.Y - mMousePt.Y);
                }
                else if (mMousePt.X < mDownPt.X && mMousePt.Y > mDownPt.Y)
                {
                    mDragRect = new Rectangle(mMousePt.X, mDownPt.Y, mDownPt.X - mMousePt.X, mMousePt.Y - mDownPt.Y);
                }
                else if (mMousePt.X < mDownPt.X && mMousePt.Y < mDownPt.Y)
                {
                    mDragRect = new Rectangle(mMousePt.X, mMousePt.Y, mDownPt.X - mMousePt.X, mDownPt.Y - mMousePt.Y);
                }

                // The previous band selection is cleared first, including each container's end
                // chip and its nested chips.
                foreach (Garvoro.ClientArea.BaseChip.BaseChip baseChip in mCopyArray)
                {
                    baseChip.SelectFlag = false;

					if ( ( baseChip.GetSubChipKind > (int)SUBCHIPKIND.DEVADDRESS && baseChip.GetSubChipKind < (int)SUBCHIPKIND.SETTING ) ||
					          baseChip.GetSubChipKind == LINK_HEIGHT )
                    {
						baseChip.EndChip.SelectFlag = false;
                        RogicHelper.BaseChipHelper.SetSelectedFlag(baseChip, false);
                    }
                }

                mCopyArray.Clear();

                // A linked chip is selected when its centre lies in the band; otherwise the helper
                // searches its nested chips for ones inside the band.
                foreach (Garvoro.ClientArea.BaseChip.BaseChip baseChip in mLinkedChipArray)
                {
					if (baseChip.GetSubChipKind != (int)Garvoro.ClientArea.BaseChip.BaseChip.SUBCHIPKIND.START)
					{
						if (mDragRect.Contains(new Point(baseChip.Location.X + baseChip.GetRect.Width / 2, baseChip.Location.Y + baseChip.GetRect.Height / 2)))
						{
							mCopyArray.Add((Garvoro.ClientArea.BaseChip.BaseChip)baseChip);
	                
							if (baseChip.GetSubChipKind < (int)SUBCHIPKIND.SETTING)
							{
							    baseChip.SelectFlag = true;
							}
	                        if ((baseChip.GetSubChipKind > (int)SUBCHIPKIND.DEVADDRESS && baseChip.GetSubChipKind < (int)SUBCHIPKIND.SETTING) ||
	                                baseChip.GetSubChipKind == LINK_HEIGHT )
							{
								RogicHelper.BaseChipHelper.SetSelectedFlag(baseChip, true);
	                        }
						}
						else
						{
							RogicHelper.RogicAPI.FindSeletionRegionInParentChip(mCopyArray, baseChip, mDragRect);
						}

						// StartChip상속받은 Chip들도 Selected 된다.(ex.END)
						if ( baseChip.GetSubChipKind > 180 && baseChip.ParentChip.SelectFlag == true )
						{
							baseChip.SelectFlag = true;
						}
					}
				}

				// Unlinked chips are searched only when no linked chip ended up in the band.
				if (mCopyArray.Count == 0)
				{
					searchUnlinked = true;
				}

                if (searchUnlinked)
                {
					bool b_found = false;						//함수정의 chip 중 mCopyArray에 포함시켜야할 chip을 찾았나 여부
					int i_found_func_chip_cnt = 0;					//함수정의 chip중에 mCopyArray 에 넣어줄 chip이 몇개인지 카운트.
                    foreach (Garvoro.ClientArea.BaseChip.BaseChip Parent_chip in mUnLinkedChipArray)
                    {
						if (mDragRect.Contains(new Point(Parent_chip.Location.X + Parent_chip.GetRect.Width / 2, Parent_chip.Location.Y + Parent_chip.GetRect.Height / 2)))
						{
							mCopyArray.Add(Parent_chip);

							if (Parent_chip.GetSubChipKind < (int)SUBCHIPKIND.SETTING)
							{
								Parent_chip.SelectFlag = true;
							}
							if ( ( Parent_chip.GetSubChipKind > (int)SUBCHIPKIND.DEVADDRESS && Parent_chip.GetSubChipKind < (int)SUBCHIPKIND.SETTING ) ||
							         Parent_chip.GetSubChipKind == LINK_HEIGHT )
							{
								RogicHelper.BaseChipHelper.SetSelectedFlag(Parent_chip, true);	
							}
						}
						else if (b_found == false && i_found_func_chip_cnt < 1)
						{
							b_found = RogicHelper.RogicAPI.FindSeletionRegionInParentChip(mCopyArray, Parent_chip, mDragRect);
							if (b_found == true)
							{
								i_found_func_chip_cnt++;
							}

						}

						// In this pass, the kinds above 180 follow OriginParentChip rather than
						// ParentChip.
						if( Parent_chip.GetSubChipKind > 180 &&
						Parent_chip.OriginParentChip.SelectFlag == true )
						{
							Parent_chip.SelectFlag = true;
						}
					}
					// mLinkedChipArray의 배열중 하나라도 selected되면 mUnLinkedChipArray의 모든 배열은 selected되지 않는다.
				}
				ReDraw();
			}

			// If mCurcualteChipInfoFalg is false, the info panel is disposed on this move. If it
			// is true, the flag is used up, so the panel lasts one more move unless the flag is
			// set again.
			if (mChipInfoFlag)
			{
				if(!mCurcualteChipInfoFalg)
				{
					mChipInfoFlag = false;
					mDisplayInfoChip = null;
					mChipInfo.Dispose();
				}
				else
				{
					mCurcualteChipInfoFalg = false;
				}
			}
		}
		#endregion
	}
}
