/*
 * Holds the main form's fixed XML text pieces, layout sizes, control fields and editor state, plus
 * the routines that drop the current chip selection onto the canvas. ChipInsert asks
 * CrashArrayFind to hit-test the drop point against the unlinked top-level chips and then the
 * linked ones. For container chips, CrashComplicateArrayFind searches their nested FirstArray and
 * SecondArray recursively. The Parameter that comes back carries an mnFlag that picks the insert
 * routine. Each insert routine splices the selection into the PreChip/NextChip chain and into the
 * matching ArrayList, treating mSelectedChipArray[0] as the head and its last element as the tail,
 * then clears the selection and calls RePosition.
 */
#region Using Directives 

using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Resources;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.Management;
using System.Runtime.InteropServices;


using RogicHelper;
using Garvoro.ClientArea.BaseChip;
using Garvoro.ClientArea.BaseChip.SubChips;
using Garvoro.FixedAreaCtrls.Button;
using Garvoro.FixedAreaCtrls.Menu;
using ISPDownload;
using ChipsDialogue;


#endregion
namespace NewRogic
{
	public partial class MainFrame : Form
	{
        
        #region GAPDvData
        /// <summary>
        /// Each XML fragment ends exactly where an element's text begins and the next fragment
        /// starts with that element's closing tag. Placing values between mApsProjectName,
        /// mApsObjectFile, mApsSaveFolder, mApsSourceFile, mAspOutPutFileName, mApsLibDir,
        /// mApsFileName and mApsEnd, in that order, therefore yields one complete document.
        /// </summary>
        private const string mApsProjectName = "<AVRStudio><MANAGEMENT><ProjectName>";
        private const string mApsObjectFile = "</ProjectName><Created>21-May-2009 17:46:28</Created><LastEdit>02-Apr-2014 19:13:57</LastEdit><ICON>241</ICON><ProjectType>0</ProjectType><Created>21-May-2009 17:46:28</Created><Version>4</Version><Build>4, 15, 0, 623</Build><ProjectTypeName>AVR GCC</ProjectTypeName></MANAGEMENT><CODE_CREATION><ObjectFile>";
        private const string mApsSaveFolder = "</ObjectFile><EntryFile></EntryFile><SaveFolder>";
        /// <summary>
        /// The leading escaped backslash puts a trailing backslash after whatever save-folder text
        /// comes before this fragment, just ahead of the closing SaveFolder tag.
        /// </summary>
        private const string mApsSourceFile = "\\</SaveFolder></CODE_CREATION><DEBUG_TARGET><CURRENT_TARGET></CURRENT_TARGET><CURRENT_PART></CURRENT_PART><BREAKPOINTS></BREAKPOINTS><IO_EXPAND><HIDE>false</HIDE></IO_EXPAND><REGISTERNAMES><Register>R00</Register><Register>R01</Register><Register>R02</Register><Register>R03</Register><Register>R04</Register><Register>R05</Register><Register>R06</Register><Register>R07</Register><Register>R08</Register><Register>R09</Register><Register>R10</Register><Register>R11</Register><Register>R12</Register><Register>R13</Register><Register>R14</Register><Register>R15</Register><Register>R16</Register><Register>R17</Register><Register>R18</Register><Register>R19</Register><Register>R20</Register><Register>R21</Register><Register>R22</Register><Register>R23</Register><Register>R24</Register><Register>R25</Register><Register>R26</Register><Register>R27</Register><Register>R28</Register><Register>R29</Register><Register>R30</Register><Register>R31</Register></REGISTERNAMES><COM></COM><COMType>0</COMType><WATCHNUM>0</WATCHNUM><WATCHNAMES><Pane0></Pane0><Pane1></Pane1><Pane2></Pane2><Pane3></Pane3></WATCHNAMES><BreakOnTrcaeFull>0</BreakOnTrcaeFull></DEBUG_TARGET><Debugger><Triggers></Triggers></Debugger><AVRGCCPLUGIN><FILES><SOURCEFILE>";
        private const string mAspOutPutFileName = "</SOURCEFILE><HEADERFILE>schoolkits.h</HEADERFILE><OTHERFILE>default\\Makefile</OTHERFILE></FILES><CONFIGS><CONFIG><NAME>default</NAME>" +
                                                    "<USESEXTERNALMAKEFILE>NO</USESEXTERNALMAKEFILE><EXTERNALMAKEFILE></EXTERNALMAKEFILE>" +
                                                      "<PART>atmega8</PART><HEX>1</HEX><LIST>0</LIST><MAP>0</MAP><OUTPUTFILENAME>";
        private const string mApsLibDir = "</OUTPUTFILENAME>" +
                                          "<OUTPUTDIR>default\\</OUTPUTDIR><ISDIRTY>0</ISDIRTY><OPTIONS/>" +
                                          "<INCDIRS/><LIBDIRS><LIBDIR>";
        private const string mApsFileName = "</LIBDIR></LIBDIRS><LIBS><LIB>libKitMD2013.a</LIB><LIB>libm8Api.a</LIB></LIBS>" +
                                              "<LINKOBJECTS/><OPTIONSFORALL>-Wall -gdwarf-2 -std=gnu99       -DF_CPU=8000000UL -Os -funsigned-char -funsigned-bitfields -fpack-struct -fshort-enums</OPTIONSFORALL>" +
                                              "<LINKEROPTIONS></LINKEROPTIONS><SEGMENTS/></CONFIG></CONFIGS><LASTCONFIG>default</LASTCONFIG>" +
                                              "<USES_WINAVR>1</USES_WINAVR>" +
                                              "<GCC_LOC>C:\\WinAVR-20100110\\bin\\avr-gcc.exe</GCC_LOC><MAKE_LOC>C:\\WinAVR-20100110\\utils\\bin\\make.exe</MAKE_LOC>" +
                                              "</AVRGCCPLUGIN><IOView><usergroups/><sort sorted=\"0\" column=\"0\" ordername=\"0\" orderaddress=\"0\" ordergroup=\"0\"/></IOView><Files><File00000><FileId>00000</FileId><FileName>";
        private const string mApsEnd = "</FileName><Status>1</Status></File00000><File00001><FileId>00001</FileId><FileName>schoolKits.h</FileName><Status>1</Status></File00001></Files><Events><Bookmarks></Bookmarks></Events><Trace><Filters></Filters></Trace></AVRStudio>";

        /// <summary>
        /// The workspace fragments are joined in the order mAwsCFileName, a name,
        /// mAwsHeaderFileName, a name, mAwsEnd. Each inserted name lands inside the quoted Name
        /// attribute of one of the two File entries, so it must not contain a double quote.
        /// </summary>
        private const string mAwsCFileName = "<AVRWorkspace><IOSettings><CurrentRegisters/></IOSettings><part name=\"\"/><Files><File00000 Name=\"";
        private const string mAwsHeaderFileName = "\" Position=\"367 191 1431 720\" LineCol=\"54 2\" State=\"Maximized\"/><File00001 Name=\"";
        private const string mAwsEnd = "\" Position=\"400 246 1294 583\" LineCol=\"27 0\" State=\"Maximized\"/></Files></AVRWorkspace>";

        /// <summary>
        /// For a chip of these sizes, the hit rectangles built in the find and insert routines come
        /// out 82 wide and 56 + 10 = 66 high.
        /// </summary>
        private const int CHIP_WHIDTH = 82;
        private const int CHIP_HEIGHT = 56;
        /// <summary>
        /// This height is added below every chip rectangle during hit-testing, so a drop in the gap
        /// just under a chip still counts as a hit on that chip.
        /// </summary>
        private const int LINK_HEIGHT = 10;
        private const int WHEELYRATE = 90;
        private const int WHEELXRATE = 30;
        private const int SCROLLVERINIT = 68;
        private const int SCROLLHORINIT = 28;

        private StreamWriter sw = null;

        private DialogResult saveResult = DialogResult.None;

        #endregion

	    #region Form Member Variable...

		private System.ComponentModel.IContainer components;

	    #region Menu Define...

		private Garvoro.FixedAreaCtrls.Menu.Menu FileMenu;
		private Garvoro.FixedAreaCtrls.Menu.Menu SettingMenu; 
		private Garvoro.FixedAreaCtrls.Menu.Menu ModeMenu;
		private Garvoro.FixedAreaCtrls.Menu.Menu HelpMenu;
		
		#endregion
		
		#region Button Define...

		private Garvoro.FixedAreaCtrls.Button.Button Run;
		private Garvoro.FixedAreaCtrls.Button.Button Stop;
		private Garvoro.FixedAreaCtrls.Button.Button Download;
		private Garvoro.FixedAreaCtrls.Button.Button Web;
		private Garvoro.FixedAreaCtrls.Button.Button Exit;
		private Garvoro.FixedAreaCtrls.Button.Button ScrollUp;
		private Garvoro.FixedAreaCtrls.Button.Button ScrollDown;
		private Garvoro.FixedAreaCtrls.Button.Button ScrollLeft;
		private Garvoro.FixedAreaCtrls.Button.Button ScrollRight;
		private Garvoro.FixedAreaCtrls.Button.Button ScrollVer;
		private Garvoro.FixedAreaCtrls.Button.Button ScrollHor;
		
		public  Garvoro.FixedAreaCtrls.Button.Button ButtonFunction;
		private Garvoro.FixedAreaCtrls.Button.Button ButtonChips;
		private Garvoro.FixedAreaCtrls.Button.Button ButtonDelay; 
		private Garvoro.FixedAreaCtrls.Button.Button ButtonWhile;
		private Garvoro.FixedAreaCtrls.Button.Button ButtonCondition;
		private Garvoro.FixedAreaCtrls.Button.Button ButtonSensors;
		
		#endregion

        #region Global Variable
		private Bitmap			  userBgImg			= null;
		private Bitmap			  BgImgBuffer		= null;
		private Bitmap			  selectedChipBufferImg	= null;
		private Bitmap			  mBgImg			= null;	

		private bool			  isDrawBgImg		= false;	
		private bool			  isUserFuncDeleted		= false;	
		private bool			  isUserFuncModify		= false;		
		
		#endregion
		public	 bool			  mImageInitailizeFlag;
		private  bool			  mDragFlag;		
		private  bool			  mDlgFlag;
		private	 bool			  mWheelFlag;
		private	 bool			  mVisibleFlag;
		private	 bool			  mSelectchipFlag;
		/// <summary>
		/// Read right after FunctionCrashException and assigned from FindFunctionChipOfArray in
		/// InsertToLinked. While it is true, that method returns before touching any links, and the
		/// selection is left as it was.
		/// </summary>
		private	 bool			  mExceptionFlag	= false;
		
		public	 bool			  mConnectFlag;
		public	 bool			  mDownloadFlag;

		/// <summary>
		/// Reset to 0 at the start of every CrashArrayFind. It goes up by one for each container
		/// level a nested hit passes back through, so a direct hit on a top-level chip, or a miss,
		/// leaves it at 0.
		/// </summary>
		private  int			  mDepth;
		private	 int			  mWheelPosX;
		private  int			  mWheelPosY;

		public	 bool			  mRecentFlag;

		#region Resource Variable...
		
		/// <summary>
		/// These are static, so they are shared by every MainFrame instance and can be reached
		/// without one.
		/// </summary>
		public 	 static ResourceManager mResource;
		public 	 static Graphics    mGraphic;

		#endregion
		
		#region Class instance...
		
		public	 SnapShot				mSnapShot;
		public	 CLanguage				mCLanguage;
		
		public	 BaseChip				mStartChip;
		/// <summary>
		/// mChip, mSelectButton and mProgress are static, so one value is shared by every instance
		/// of the form.
		/// </summary>
		public	 static BaseChip		mChip;
		public 	 static ArrayList		mSelectButton;
		public 	 Menu_Downloads			mCommunication;
		public	 static Dlg_Progress	mProgress;
		
		#endregion
        
		#region Region & Rect...
		
		private  Region			mFixedRegion;
		private  Region			mUserRegion;

		public   Rectangle		mRect;
		private  Rectangle		mTopRect;
		private  Rectangle		mTrashRect;
		private	 Rectangle		mUserRect;
		private	 Rectangle		mDragRect;
		private	 Rectangle		mChipMoveRect;

		#endregion	

		public   static RogicEditor mRogicEditor;

		#region Chip Information

		private System.Windows.Forms.Label 			mChipInfo;

		private bool				  mChipInfoFlag;
		private bool				  mCurcualteChipInfoFalg;
		private Point				  position;
		private Point				  currPoint;
		
		private int					  List_Head;
		private	int					  List_Tail;

		private BaseChip				last_chip_index;
		private int					x_position;
		private int					y_position;

		private bool					PART_START;

		private	RemoteControl			current_Remocon;
		private RemoteControl8Key		current_Remocon8Key;
		
		private BluetoothControl		current_BTRemocon;
		private BluetoothControl10Key	current_BTRemocon10Key;
		
		public  int                   ErrorCode;
		public	string				  filename;

		#endregion
		
		#endregion
		#region Main Defind..

		/// <summary>
		/// Win32 entry points: OutputDebugString writes text to an attached debugger, SetCursorPos
		/// moves the mouse pointer to screen coordinates, and SetFocus gives keyboard focus to a
		/// window handle.
		/// </summary>
		[DllImport("Kernel32.dll",EntryPoint="OutputDebugString")]
		static extern void OutputDebugString(string OutputString);

		[DllImport("user32.dll", EntryPoint = "SetCursorPos")]
		private static extern bool SetCursorPos(int x, int y);

		[DllImport("user32.dll",EntryPoint="SetFocus")]
		private static extern IntPtr SetFocus(IntPtr hWnd);

		
		#region 파일에 대한 작업을 하는 함수에 대한 Deletegate
		
        /// <summary>
        /// These static delegate fields start out null and are shared across all form instances.
        /// </summary>
        private static DelegateDownload DownloadCallback = null;

        private static DelegateRun RunCallback = null;

        private static DelegateStop StopCallback = null;
		
		#endregion

		#endregion

		#region Chip Insert Routing ......

		/// <summary>
		/// Dispatches a drop according to CrashArrayFind's mnFlag: 0 means empty canvas, 1 means a
		/// top-level linked chip, 2 means a top-level unlinked chip, and 3 means a chip found
		/// inside a container's nested arrays. Any other value does nothing.
		/// </summary>
		private void ChipInsert( Point downPt)        											//Chip Insert Function
		{
			MainFrame.Parameter param = new MainFrame.Parameter();
			param = CrashArrayFind(downPt);
			
			switch(param.mnFlag)
			{
				case 0:			//	empty area mouse down
					this.InsertToEmpty(downPt);
					break;
				case 1:			//	Crash linkedlist...
					this.InsertToLinked(param);
					break;
				case 2:			//	Crash unlinkedlist...
					this.InsertToUnLinked(param);
					break;
				case 3:
					this.InsertToOtherLinked(param);
					break;
				default:
					break;
			}
		}
		
		/// <summary>
		/// Hit-tests the drop point against every top-level unlinked chip first and every linked
		/// chip second, and the first match wins. Each chip's own extended rectangle is tested
		/// before its nested chips. Nested chips are searched only when that rectangle misses, and
		/// only for kinds 111 to 189 or kind 10.
		/// </summary>
		private MainFrame.Parameter CrashArrayFind(Point downPt)
		{
			MainFrame.Parameter param = new MainFrame.Parameter();

			BaseChip tempChip = new BaseChip();

			int counter		 = 0;
			int nCount		 = 0;
			
			// mDepth is cleared here so that it only reflects the nesting depth of this search's
			// hit.
			mDepth = 0;
			
			#region initialize to empty area mouse down

			nCount = ArrayListHelper.CountEx(mUnLinkedChipArray);

			for( int i = 0; i < nCount; i++)
			{
				tempChip =  (BaseChip)mUnLinkedChipArray[i];
				Rectangle chipRect;
				// The rectangle is extended by LINK_HEIGHT. Example: a chip at (100,200) that is
				// 82x56 accepts drops from y = 200 up to but not including 266.
				chipRect = new Rectangle(tempChip.GetRect.Left, tempChip.GetRect.Top, tempChip.GetRect.Width, tempChip.GetRect.Height + LINK_HEIGHT);

				counter = mUnLinkedChipArray.IndexOf(tempChip);	//selected chip position number...

				// Case : selected chip in Unlinked array....
				if( chipRect.Contains(downPt))
				{
					// A hit on an unlinked top-level chip is reported with mBaseArray false and
					// mArrList pointing at mUnLinkedChipArray, so the insert works on that list.
					param.mnFlag		= 2;					// Insrt to unlinked area
					param.mIndex		= counter;
					param.mPt			= downPt;
					param.mArrList		= mUnLinkedChipArray;
					param.mBaseArray	= false;
					param.mBaseChip		= tempChip;
					
					return param;
				}
				else
				{
					// Only chips in kinds 111 to 189, or kind 10, own nested arrays that are worth
					// searching.
					if(( tempChip.GetSubChipKind > 110 && tempChip.GetSubChipKind < 190 ) || ( tempChip.GetSubChipKind == 10 ))
					{
                        // On a miss the nested search returns a Parameter with mbFlag false. The
                        // loop then moves on, and the final lines turn the result into mnFlag 0.
                        param = CrashComplicateArrayFind(tempChip, downPt);
						// mBaseArray is set after the call because the nested search does not
						// record which top-level list the container came from.
						param.mBaseArray = false;

						if(param.mbFlag)
						{
							mDepth++;
							return param;
						}
					}
				}
			}
			#endregion
			#region initialize to Linked mouse down

            // The linked list is scanned only after every unlinked chip has missed, so where an
            // unlinked and a linked chip overlap, the unlinked one wins.
            counter = 0;
            nCount = ArrayListHelper.CountEx(mLinkedChipArray);
			
            for (int i = 0; i < nCount; i++)
			{
				tempChip	= (BaseChip)mLinkedChipArray[i];
				Rectangle chipRect;
				chipRect	= new Rectangle(tempChip.GetRect.Left, tempChip.GetRect.Top, tempChip.GetRect.Width, tempChip.GetRect.Height + LINK_HEIGHT);
				counter		= mLinkedChipArray.IndexOf(tempChip);
				
				if( chipRect.Contains(downPt))
				{
					param.mnFlag		= 1;					// Insrt to Linked area
					param.mIndex		= counter;
					param.mPt			= downPt;
					param.mArrList		= mLinkedChipArray;
					param.mBaseArray	= true;
					param.mBaseChip		= tempChip;
					return param;
				}
				else
				{
					if(( tempChip.GetSubChipKind > 110 && tempChip.GetSubChipKind < 190 ) || ( tempChip.GetSubChipKind == 10 ))
					{
						param = CrashComplicateArrayFind(tempChip, downPt);
						param.mBaseArray = true;
						if(param.mbFlag)
						{
							mDepth++;
							return param;
						}
					}
				}
			}
            #endregion

            // No chip was hit, so mnFlag 0 sends ChipInsert to InsertToEmpty with the raw point.
            param.mnFlag = 0;
            param.mPt = downPt;

			return param;	
		}
		/// <summary>
		/// Searches thisChip.FirstArray and then, if present, thisChip.SecondArray for a child
		/// containing the point, recursing into container children. Every hit returns mnFlag 3 and
		/// mbFlag true. mIndex is the child's position in the array being scanned, while mArrList
		/// is the list the caller should insert into.
		/// </summary>
		private MainFrame.Parameter CrashComplicateArrayFind(BaseChip thisChip, Point downPt)
		{
			MainFrame.Parameter param = new MainFrame.Parameter();
			BaseChip clickedChip;
			int counter;
			int nCount;
			
			#region TRUE..FALSE Area Free downPt Check..............................

			nCount = ArrayListHelper.CountEx(thisChip.FirstArray);
				
			for( int i = 0; i < nCount; i++)
			{
                clickedChip = (BaseChip)thisChip.FirstArray[i];
				counter = thisChip.FirstArray.IndexOf(clickedChip);
                Rectangle chipRect, trueRect, falseRect;
                chipRect = new Rectangle(clickedChip.GetRect.Left, clickedChip.GetRect.Top, clickedChip.GetRect.Width, clickedChip.GetRect.Height + LINK_HEIGHT);
                // The rectangle is split into halves. Example: for an 82-wide chip at x = 100,
                // trueRect covers 100 to 140 and falseRect covers 141 to 181.
                trueRect = new Rectangle(chipRect.X, chipRect.Y, clickedChip.GetRect.Width / 2, chipRect.Height);
                falseRect = new Rectangle(clickedChip.GetRect.Left + clickedChip.GetRect.Width / 2, chipRect.Y, clickedChip.GetRect.Width / 2, chipRect.Height);

                #region TRUE..FALSE Area FIRST Area Check.............. //-- Function ousider....
            
                // For kind 140 the half that was hit chooses the target: the left half selects the
                // clicked chip's FirstArray with mBranchFlag true, and the right half selects its
                // SecondArray with mBranchFlag false.
                if (clickedChip.GetSubChipKind == 140)
                {
                    if (trueRect.Contains(downPt))
                    {
                        param.mbFlag = true;
                        param.mnFlag = 3;
                        param.mPt = downPt;
                        param.mIndex = counter;
                        param.mBaseChip = clickedChip;
                        param.mInsertFlag = true;
                        param.mBranchFlag = true;
                        param.mArrList = clickedChip.FirstArray;

                        return param;
                    }
                    else if (falseRect.Contains(downPt))
                    {
                        param.mbFlag = true;
                        param.mnFlag = 3;
                        param.mPt = downPt;
                        param.mIndex = counter;
                        param.mBaseChip = clickedChip;
                        param.mInsertFlag = true;
                        param.mBranchFlag = false;
                        param.mArrList = clickedChip.SecondArray;
                        return param;
                    }
                }
                else if(clickedChip.GetSubChipKind != 140 && clickedChip.GetSubChipKind > 110 && clickedChip.GetSubChipKind < 190 || clickedChip.GetSubChipKind == 10)
                {
                    if (chipRect.Contains(downPt))
                    {
                        param.mbFlag = true;
                        param.mnFlag = 3;
                        param.mPt = downPt;
                        param.mIndex = counter;
                        param.mBaseChip = clickedChip;
                        param.mInsertFlag = true;
                        param.mBranchFlag = true;
                        param.mArrList = clickedChip.FirstArray;

                        return param;
                    }
                }
                else
                {
                    // A plain chip is not a target by itself, so mBaseChip becomes the parent
                    // thisChip, mArrList becomes thisChip.FirstArray, and mInsertFlag stays false.
                    // The caller then inserts next to the plain chip at mIndex.
                    if (chipRect.Contains(downPt))
                    {
                        param.mbFlag = true;
                        param.mnFlag = 3;
                        param.mPt = downPt;
                        param.mIndex = counter;
                        param.mBaseChip = thisChip;
                        param.mBranchFlag = true;
                        param.mArrList = thisChip.FirstArray;

                        return param;
                    }
                }
                #endregion
                #region Find Again Free downPt Check.............. //-- Function ousider....

                // This point is reached only when the child's own rectangle missed, because the
                // two halves of kind 140 together cover its full rectangle. The search therefore
                // descends only for points lying outside the container chip itself.
                if ((clickedChip.GetSubChipKind > 110 && clickedChip.GetSubChipKind < 190) || (clickedChip.GetSubChipKind == 10))
				{
                    param = CrashComplicateArrayFind(clickedChip, downPt);
					if (param.mbFlag)
					{
						mDepth++;
						return param;
					}
				}				
				#endregion				
			}

        
			#endregion

            #region TRUE..FALSE Area SEC Area Check..............
            // SecondArray is checked for null here, so containers without a second list skip this
            // whole block.
            if(thisChip.SecondArray != null)
			{
				
				nCount = ArrayListHelper.CountEx(thisChip.SecondArray);
				
				for( int i = 0; i < nCount; i++)
				{
                    clickedChip = (BaseChip)thisChip.SecondArray[i];
					counter = thisChip.SecondArray.IndexOf(clickedChip);

                    Rectangle chipRect, trueRect, falseRect;
                    chipRect = new Rectangle(clickedChip.GetRect.Left, clickedChip.GetRect.Top, clickedChip.GetRect.Width, clickedChip.GetRect.Height + LINK_HEIGHT);
                    
					// In the second array the split moves 8 left. Example: for an 82-wide chip at
					// x = 100, trueRect covers 100 to 132 (width 33) and falseRect covers 133 to
					// 181 (width 49).
					trueRect = new Rectangle(chipRect.X, chipRect.Y, clickedChip.GetRect.Width / 2 - 8, chipRect.Height);
                    falseRect = new Rectangle(clickedChip.GetRect.Left + clickedChip.GetRect.Width / 2 - 8, chipRect.Y, clickedChip.GetRect.Width / 2 + 8, chipRect.Height);
                    
					#region TRUE..FALSE Area Second Area Check........... //-- Function ousider....
                    
					if (clickedChip.GetSubChipKind == 140)
                    {
						if (trueRect.Contains(downPt))
						{
							param.mbFlag = true;
							param.mnFlag = 3;
							param.mPt = downPt;
							param.mIndex = counter;
							param.mBaseChip = clickedChip;
							param.mInsertFlag = true;
							param.mBranchFlag = true;
							param.mArrList = clickedChip.FirstArray;

							return param;
						}
						else if (falseRect.Contains(downPt))
						{
							param.mbFlag = true;
							param.mnFlag = 3;
							param.mPt = downPt;
							param.mIndex = counter;
							param.mBaseChip = clickedChip;
							param.mInsertFlag = true;
							param.mBranchFlag = false;
							param.mArrList = clickedChip.SecondArray;
							return param;
						}
					}
                    else if(clickedChip.GetSubChipKind != 140 && clickedChip.GetSubChipKind > 110 && clickedChip.GetSubChipKind < 190 || clickedChip.GetSubChipKind == 10)
					{
						if ( chipRect.Contains(downPt) )
						{
							param.mbFlag = true;
							param.mnFlag = 3;
							param.mPt = downPt;
							param.mIndex = counter;
							param.mBaseChip = clickedChip;
							param.mInsertFlag = true;
							param.mBranchFlag = true;
							param.mArrList = clickedChip.FirstArray;
							return param;
						}
					}														
                    else
                    {
						if ( chipRect.Contains(downPt) )
						{
							param.mbFlag = true;
							param.mnFlag = 3;
							param.mPt = downPt;
							param.mIndex = counter;
							param.mBaseChip = thisChip;
							// mBranchFlag false marks that the plain chip was found in the
							// parent's SecondArray, which is also the list returned for insertion.
							param.mBranchFlag = false;
							param.mArrList = thisChip.SecondArray;
							return param;
						}
					}																
					#endregion
					#region Find Again Free downPt Check.............. //-- Function ousider....
                    
					if ((clickedChip.GetSubChipKind > 110 && clickedChip.GetSubChipKind < 190) || (clickedChip.GetSubChipKind == 10))
					{
                        param = CrashComplicateArrayFind(clickedChip, downPt);
						if (param.mbFlag)
						{
							mDepth++;
							return param;
						}
					}				
					#endregion
				}
			}
			#endregion

			// When nothing matched, the result is either the fresh Parameter or the last failed
			// nested result, and in both cases mbFlag is false.
			return param;	
		}

        /// <summary>
        /// Splices the selection in after thisChip.EndChip rather than after thisChip, and adds it
        /// to a list starting two places past mIndex. It then clears the selection and
        /// mSelectchipFlag and repositions both top-level lists.
        /// </summary>
        private void InsertInvisible(BaseChip thisChip, MainFrame.Parameter param)   //Delete or Function의 끝(Invisible)에 Insert할때...
		{
			
			int k				= 0;			//ArrayList index...

			BaseChip temp = new BaseChip();
			
			// SetParent runs on both top-level lists before any ParentChip is read below.
			SetParent(mLinkedChipArray);
			SetParent(mUnLinkedChipArray);

            temp = (BaseChip)mSelectedChipArray[mSelectedChipArray.Count - 1];

            // The old successor of EndChip is handed to the selection's tail only when one exists.
            // Otherwise the tail's NextChip is left unchanged.
            if (thisChip.EndChip.NextChip != null)
			{
				thisChip.EndChip.NextChip.PreChip	= temp;
				temp.NextChip						= thisChip.EndChip.NextChip;
			}

			// The head is linked after EndChip only after the old successor has been saved into
			// the tail. Reversing these steps would lose that successor.
			temp = (BaseChip)mSelectedChipArray[0];
			thisChip.EndChip.NextChip	= temp;
			temp.PreChip				= thisChip.EndChip;



			// Positions start at mIndex + 2 and keep the selection's order. Example: mIndex 3 with
			// two selected chips places them at 5 and 6.
			for( int i = param.mIndex + 2; i < ArrayListHelper.CountEx(mSelectedChipArray) + param.mIndex + 2; i++)
			{
				// Without a parent the chips go into param.mArrList. With one, they go into the
				// parent's FirstArray if thisChip sits there, otherwise into the parent's
				// SecondArray.
				if (param.mBaseChip.ParentChip == null)
				{
					param.mArrList.Insert(i, mSelectedChipArray[k]);
				}
				else
				{
					if (thisChip.ParentChip.FirstArray.Contains(thisChip))
					{
                        param.mBaseChip.ParentChip.FirstArray.Insert(i, mSelectedChipArray[k]);
					}
					else
					{
                        param.mBaseChip.ParentChip.SecondArray.Insert(i, mSelectedChipArray[k]);
					}
				}
				k++;
			}

            // This runs only when thisChip belongs to a function or has a name, and it calls
            // FunctionCrashRenew for the chip and for both top-level lists.
            if (thisChip.BelongFunction.ToString() != "" || thisChip.Name.ToString() != "")
			{
				FunctionCrashRenew(thisChip);
				FunctionCrashRenew(thisChip,mLinkedChipArray);
				FunctionCrashRenew(thisChip,mUnLinkedChipArray);
			}

			mSelectedChipArray.Clear();
			mSelectchipFlag	= false;
			
			RePosition(mLinkedChipArray);
			RePosition(mUnLinkedChipArray);
		}	

		/// <summary>
		/// Drops the selection onto empty canvas by appending every selected chip, in order, to
		/// mUnLinkedChipArray. PreChip and NextChip links are not changed, and an empty selection
		/// returns before any work is done.
		/// </summary>
		private void InsertToEmpty(Point downPt)         
		{   //Insert All(Unlinked to Unlinked and Linked to Unlinked)...
			if (ArrayListHelper.CountEx(mSelectedChipArray) < 1)
			{
				return;
			}

            for (int i = 0; i < ArrayListHelper.CountEx(mSelectedChipArray); i++)
			{
				mUnLinkedChipArray.Add(mSelectedChipArray[i]);
			}
			
			mSelectedChipArray.Clear();
			
			RePosition(mUnLinkedChipArray);
		}



		#region Insert OF Linked Area 		
		
		/// <summary>
		/// Places the selection relative to the chip at linkParam.mArrList[mIndex]. It branches on
		/// that chip's kind: 140 splits by half, kinds 111 to 189 or 10 insert at the front of
		/// FirstArray, and anything else inserts directly after the chip. Every path that reaches
		/// the end clears the selection, repositions three lists and may start C-code generation.
		/// </summary>
		private void InsertToLinked(MainFrame.Parameter linkParam ) 
		{  
			//BaseChip: Clicked tmprevchip index also...
			if (ArrayListHelper.CountEx(mSelectedChipArray) < 1)
			{
				return;
			}

            BaseChip tempChip = new BaseChip();
            tempChip = (BaseChip)linkParam.mArrList[linkParam.mIndex];

			#region Branch Case...True..False ..장길이 주의............... 

			// When BreakException reports true, the method returns before clearing
			// mSelectedChipArray, so the selection survives for another attempt.
			if (BreakException(tempChip))
			{
				return;
			}			
			
            Rectangle chipRect, trueRect, falseRect;
            chipRect = new Rectangle(tempChip.GetRect.Left, tempChip.GetRect.Top, tempChip.GetRect.Width, tempChip.GetRect.Height + LINK_HEIGHT);

            trueRect = new Rectangle(chipRect.X, chipRect.Y, tempChip.GetRect.Width / 2, chipRect.Height);
            falseRect = new Rectangle(tempChip.GetRect.Left + tempChip.GetRect.Width / 2, chipRect.Y, tempChip.GetRect.Width / 2, chipRect.Height);

            #region Case if(){}

            if (tempChip.GetSubChipKind == 140)
            {
				//-----------visible = false...----------------------------------
				
				if (tempChip.VisibleFlag == false)
				{
					InsertInvisible(tempChip, linkParam);
					return;
				}
				
				//-----------visible = true...-----------------------------------
                else
                {
                    // Dropping the selection onto its own head chip is excluded, so a chip is
                    // never linked after itself.
                    if (trueRect.Contains(linkParam.mPt) && tempChip != (BaseChip)mSelectedChipArray[0])
                    {
                        BaseChip moveChip;
                        moveChip = (BaseChip)mSelectedChipArray[mSelectedChipArray.Count - 1];
                        // The selection is spliced between tempChip and its NextChip: the tail
                        // first takes over the old successor, then the head becomes tempChip's
                        // next chip.
                        tempChip.NextChip.PreChip = moveChip;
                        moveChip.NextChip = tempChip.NextChip;

                        moveChip = (BaseChip)mSelectedChipArray[0];
                        tempChip.NextChip = moveChip;
                        moveChip.PreChip = tempChip;

                        #region temp's FirstArray Insert

                        for (int i = 0; i < ArrayListHelper.CountEx(mSelectedChipArray); i++)
                        {
                            // The chips go to the front of FirstArray in selection order, so the
                            // i-th selected chip lands at index i.
                            tempChip.FirstArray.Insert(i, mSelectedChipArray[i]);
                        }
                        #endregion
                    }
                    else if (falseRect.Contains(linkParam.mPt) && tempChip != (BaseChip)mSelectedChipArray[0])
                    {
                        BaseChip moveChip;
                        moveChip = (BaseChip)mSelectedChipArray[mSelectedChipArray.Count - 1];
                        // The right half does the same splice through NoNextChip, and the chips
                        // are inserted at the front of SecondArray.
                        tempChip.NoNextChip.PreChip = moveChip;
                        moveChip.NextChip = tempChip.NoNextChip;

                        moveChip = (BaseChip)mSelectedChipArray[0];
                        tempChip.NoNextChip = moveChip;
                        moveChip.PreChip = tempChip;

                        #region temp's NoneArray Insert

                        for (int i = 0; i < ArrayListHelper.CountEx(mSelectedChipArray); i++)
                        {
                            tempChip.SecondArray.Insert(i, mSelectedChipArray[i]);
                        }
                        #endregion
                    }
                }
            }
			#endregion
			
			#region Case While()

            else if (tempChip.GetSubChipKind > 110 && tempChip.GetSubChipKind < 190 || tempChip.GetSubChipKind == 10)
			{
				// For kind 10, or for a chip inside a function, FunctionCrashException must leave
				// mExceptionFlag false or the drop is abandoned.
				if (tempChip.GetSubChipKind == 10 || tempChip.BelongFunction.ToString() != "")
				{
					FunctionCrashException(tempChip, mSelectedChipArray);
					if (mExceptionFlag == true)
					{
						return;
					}
				}
				else if (tempChip.BelongFunction.Length > 0)
				{
					mExceptionFlag = FindFunctionChipOfArray(mSelectedChipArray);
					if (mExceptionFlag == true)
					{
						return;
					}
				}

				// A hidden container again defers to InsertInvisible, and the rest of this method
				// is skipped.
				if (chipRect.Contains(linkParam.mPt) && tempChip != (BaseChip)mSelectedChipArray[0])
				{
					if (tempChip.VisibleFlag == false)
					{
						InsertInvisible(tempChip, linkParam);
						return;
					}


                    BaseChip joinChip;
                    BaseChip moveChip;
                    
					joinChip = (BaseChip)mSelectedChipArray[0];
                    moveChip = (BaseChip)mSelectedChipArray[mSelectedChipArray.Count - 1];
                    joinChip.PreChip = tempChip;
                    // tempChip.NextChip is read into the tail before it is replaced by the head.
                    // Doing it in the other order would make the tail point at its own head.
                    moveChip.NextChip = tempChip.NextChip;
                    tempChip.NextChip.PreChip = moveChip;
                    tempChip.NextChip = joinChip;
					
					
					string fnName = string.Empty;
					//************** Function SubChip..

                    if (tempChip.BelongFunction.Length > 0 || tempChip.GetSubChipKind == 10)
					{

						// A kind-10 chip supplies its own Name as the function name, while any
						// other chip supplies its BelongFunction. Every selected chip is then
						// tagged with that name through SetFunctionName.
						if (tempChip.GetSubChipKind == 10)
						{
							fnName = tempChip.Name.ToString();
						}
						else
						{
							fnName = tempChip.BelongFunction.ToString();
						}

                        foreach (BaseChip aChip in mSelectedChipArray)
                        {
                            this.SetFunctionName(fnName, aChip);
                        }
					}

					#region temp's FirstArray Insert
                    // InsertRange at index 0 places the whole selection, in order, ahead of the
                    // existing children.
                    tempChip.FirstArray.InsertRange(0, mSelectedChipArray);


					
					#endregion
				}
				
				// This runs even when the hit test above failed, as long as the target chip has a
				// function or a name.
				if (tempChip.BelongFunction.ToString() != "" || tempChip.Name.ToString() != "")
				{
                
					FunctionCrashRenew(tempChip);
					FunctionCrashRenew(tempChip,mLinkedChipArray);
					FunctionCrashRenew(tempChip,mUnLinkedChipArray);
				}
			}
			#endregion
			#endregion
			
			#region	Insert nonBranch chip
            else
            {
				if (chipRect.Contains(linkParam.mPt) && tempChip != (BaseChip)mSelectedChipArray[0])
				{
					#region Nothing After This Function... only add all selected Item 
					// When the target is the tail of its chain, the selection is linked after it
					// and appended to the end of mArrList.
					if( tempChip.NextChip == null )
					{
						BaseChip addChip;
						addChip = (BaseChip)mSelectedChipArray[0];
						tempChip.NextChip = addChip;
						addChip.PreChip = tempChip;

                        for (int i = 0; i < ArrayListHelper.CountEx(mSelectedChipArray); i++)
						{
							linkParam.mArrList.Add(mSelectedChipArray[i]);
						}
					}
						#endregion
					else
					{	
						int t = 0;

						BaseChip joinChip;
						BaseChip moveChip;

						// The tail takes over the target's old successor first, and then the head
						// is linked after the target, which keeps the chain unbroken.
						joinChip = (BaseChip)mSelectedChipArray[mSelectedChipArray.Count - 1];
						moveChip = (BaseChip)tempChip.NextChip;
						
                        moveChip.PreChip = joinChip;
                        joinChip.NextChip = moveChip;

                        joinChip = (BaseChip)mSelectedChipArray[0];
                        tempChip.NextChip = joinChip;
                        joinChip.PreChip = tempChip;

                        // Insertion starts just past the target. Example: mIndex 2 with three
                        // selected chips fills positions 3, 4 and 5 and shifts later entries back
                        // by three.
                        for (int i = linkParam.mIndex + 1; i < ArrayListHelper.CountEx(mSelectedChipArray) + linkParam.mIndex + 1; i++)
						{
							linkParam.mArrList.Insert(i, mSelectedChipArray[t]);
							t++;
						}
            
					}
            
				}
			}
			#endregion

			// The selection is cleared on every path that reaches this line, including drops that
			// match no region. A drop like that still empties the selection.
			mSelectedChipArray.Clear();

			// The target list is repositioned first, followed by both top-level lists, so nested
			// chips and the top-level chains are both laid out again.
			RePosition(linkParam.mArrList);					//Same Position Order...
			RePosition(mLinkedChipArray);					//Linked Chip Order...
			RePosition(mUnLinkedChipArray);
			
			// Only when the source editor is read-only is the C source regenerated, on a new
			// background thread stored in the static CLanguage.mCreateProc. Being a background
			// thread, it does not keep the process alive after the form closes.
			if(RogicEditor.mSrcEditor.ReadOnly == true)
			{
				CLanguage.mCreateProc = new Thread( new ThreadStart( this.mCLanguage.CreateCLanguage ) );
				CLanguage.mCreateProc.IsBackground = true;
				CLanguage.mCreateProc.Start();
			}
		}

		#endregion
		
		#endregion
		
	}

}
