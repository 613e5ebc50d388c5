/*
 * Saves the current chip-block program to disk as a text project file, then writes companion files
 * next to it. Menu_File_Save picks the target path. It either reuses the current file name or asks
 * through a save dialog, and the dialog path also creates a project folder and copies a header
 * into it. The program is then streamed through the shared writer field sw in this order: a
 * header, every user function, the MAIN chain, free-standing chip groups and comments.
 * save_Parsing walks a chip list recursively and hands each chip, by its kind code, to a Parsing_
 * method that reads the chip's settings dialog and writes lines. The Parsing_ methods depend on sw
 * being open and on tempChip being set by save_Parsing before they run.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using Garvoro.ClientArea;
using ChipsDialogue;
using BaseChip = Garvoro.ClientArea.BaseChip;
using Comment = Garvoro.ClientArea.Comment;
 
namespace NewRogic
{
	public partial class MainFrame : System.Windows.Forms.Form
	{
        /// <summary>
        /// isSave true means save over the current file without a dialog; false means Save As.
        /// Returns true only when the project file was written. It returns false when the dialog is
        /// cancelled or any exception is thrown while writing the project file.
        /// </summary>
        public bool Menu_File_Save( bool isSave ) 
        {
            // A null or empty filename can only be saved through the dialog, so the plain-save
            // request is turned into Save As here.
            if (filename == null || filename.Length == 0)
                isSave = false;

            if (isSave == true)
            {
                // Loading the current path into the dialog lets the code below read
                // dlg_FileSave.FileName the same way in both branches.
                dlg_FileSave.FileName   = filename;
                // Setting OK by hand makes the plain-save path fall into the same writing block as
                // a confirmed dialog.
                saveResult              = DialogResult.OK;
            } 
            else if (isSave == false)
            {
                // The filter is set only on the Save As path, because that is the only branch that
                // shows the dialog.
                dlg_FileSave.Filter = "Rogic Files (*.rpj) |*.rpj|All Files (*.*) |*.*";
                saveResult = dlg_FileSave.ShowDialog();
            }
                
            if (saveResult == DialogResult.OK)
            {   
                // saveResult is a field, so it is reset to Cancel once consumed and does not keep
                // OK after this save.
                saveResult = DialogResult.Cancel;

                string fileFolder           = String.Empty;
                int getDot                  = 0;
                string getForder            = String.Empty;
                string getFullFile     = String.Empty;

                //다른이름저장으로 들어왔을때 폴더 이름이랑 파일 변환과 폴더 생성 및 헤더 파일 카피
                if (!isSave)
                {
                    // Drops the last four characters, which assumes a four-character extension
                    // such as ".rpj". Example: C:\work\robot.rpj gives the folder C:\work\robot.
                    fileFolder  = dlg_FileSave.FileName.Substring(0, dlg_FileSave.FileName.Length - 4);
                    // Index of the last path separator. In the example it points just before
                    // "robot.rpj".
                    getDot      = dlg_FileSave.FileName.LastIndexOf(Path.DirectorySeparatorChar);
                    // Gives "\robot.rpj", the file name with a leading separator, to be appended
                    // to the new folder.
                    getForder   = Path.DirectorySeparatorChar + dlg_FileSave.FileName.Substring(getDot + 1);

                    // CreateDirectory does nothing if the folder already exists, so saving again
                    // into the same name does not fail here.
                    System.IO.Directory.CreateDirectory(fileFolder);
                    // The default and default\dep subfolders are built with literal backslashes
                    // rather than Path.DirectorySeparatorChar.
                    System.IO.Directory.CreateDirectory(fileFolder + @"\default");
                    System.IO.Directory.CreateDirectory(fileFolder + @"\default\dep");
                    // The overwrite flag set to true replaces a header left from an earlier save
                    // into the same folder.
                    System.IO.File.Copy( mPath + @"\Lib\schoolkits.h", fileFolder + @"\schoolkits.h", true );

                    // The project file ends up inside a folder named after itself. Example:
                    // C:\work\robot\robot.rpj.
                    getFullFile = fileFolder + getForder;
                }
                else // 따로 저장 하지 않았을 땐 파일 이름을 여기에 대입
                {
                    // On a plain save this is the existing filename, copied into the dialog above.
                    getFullFile = dlg_FileSave.FileName;
                }

                try
                {   
                    // sw is a field, not a local, because Function_Init, Parts_Init, SaveComment
                    // and every Parsing_ method write through it. The using block disposes it when
                    // writing ends.
                    using(sw = new StreamWriter( getFullFile ))
                    { 
                        // The first two lines are a fixed format tag and a version string, written
                        // before any program content.
                        sw.WriteLine( "RogicCode" );
                        sw.WriteLine( "004" );

                        // User functions are written before MAIN. Free-standing parts and comments
                        // follow after MAIN's closing brace.
                        Function_Init();

                        sw.WriteLine( "MAIN" );
                        sw.WriteLine( "{" );
                        // mLinkedChipArray is the chain written as the body of MAIN.
                        save_Parsing( mLinkedChipArray );

                        sw.WriteLine( "}" );
                        
                        Parts_Init();   
                        SaveComment();
                    }

                    // The window title shows product name, version and the full path just written.
                    this.Text = String.Format( "{0} {1} - {2}", PRODUCT_NAME, PRODUCT_VERSION, getFullFile);
                    this.FileName = getFullFile;
                }
                catch ( System.Exception ex )
                {
                    // Any exception from the writing block ends up here, including parse errors
                    // raised inside Parsing_ methods. The stack trace is shown first, then a
                    // localized message.
                    MessageBox.Show( ex.StackTrace.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
                    MessageBox.Show( mResource.GetString( "STR_FILE_USING" ), mResource.GetString( "STR_INFORMATION" ), 
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk );    
                    return false;
                }

                if (sw != null)
                    sw.Close();

                // The companion files are written only after the project file succeeds. Each has
                // its own error handling and none of them changes the return value.
                SaveCLanguage();    
                SaveAPS();  
                SaveAWS();  

                // Shown even if one of the companion files failed, because those failures are
                // handled inside their own methods.
                MessageBox.Show( mResource.GetString( "STR_SAVE" ), mResource.GetString( "STR_SAVE" ) );    
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the editor's C source to filename with its four-character extension replaced by
        /// ".c". In editor mode, the editor text is written as is. If the editor is read-only,
        /// mCLanguage.CreateCLanguage runs first and then the editor text is written. If neither
        /// holds, StreamWriter still creates or truncates the file, so it is left empty.
        /// </summary>
        private void SaveCLanguage()
        {
            StreamWriter sw         = null;

            // Example: C:\work\robot\robot.rpj gives C:\work\robot\robot.c.
            string cFileName       = filename.Substring( 0, filename.Length - 4 ) + ".c";

            try
            {  
                sw = new StreamWriter( cFileName );

                if (mEditorFlag == true)
                {   
                    sw.Write( RogicEditor.mSrcEditor.Text );
                }
                else if (RogicEditor.mSrcEditor.ReadOnly == true)
                {
                    mCLanguage.CreateCLanguage();
                    sw.Write( RogicEditor.mSrcEditor.Text );
                }


            }
            catch
            {
                // Errors opening or writing the file are reported with the same localized message
                // as the project save. The method does not return a failure.
                MessageBox.Show( mResource.GetString( "STR_FILE_USING" ), mResource.GetString( "STR_INFORMATION" ), 
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk );    
            }

            if (sw != null)
                sw.Close();
        }

        /// <summary>
        /// Builds the .aps file by joining fixed text fields (the mAps and mAsp members) with
        /// values derived from filename. Write adds no separators, so the file is exactly these
        /// pieces in this order.
        /// </summary>
        private void SaveAPS()
        {
            StreamWriter sw     = null;

            // The number of characters removed as the extension, matching the Length - 4 used
            // elsewhere.
            int headerfileType  = 4;
            int getDot          = filename.LastIndexOf(Path.DirectorySeparatorChar);

            string apsFileName      = filename.Substring( 0, filename.Length - 4 ) + ".aps";
            // Takes the text between the last separator and the extension. Example: for
            // C:\work\robot\robot.rpj, getDot is 13 and the length is 23 - 4 - 13 - 1 = 5, giving
            // "robot".
            string projectName      = filename.Substring(getDot + 1, filename.Length - headerfileType - getDot - 1);

            // Relative path of the build output inside the default folder created by Save As, for
            // example "default\robot.elf".
            string tempReplace      = "default\\" + projectName + ".elf";            
            // The folder that holds the project file, for example C:\work\robot.
            string tempSaveFolder   = filename.Substring( 0, getDot );

            string mChangeFile      = projectName + ".c";
            string mSave            = projectName + ".elf";
            // Library folder under the application path, the same place the header is copied from
            // during Save As.
            string mLib             = mPath + @"\Lib";
        
            try
            { 
                sw = new StreamWriter( apsFileName );
                
                // Each fixed field is followed by its value: project name, object file, save
                // folder, source file, output name, library dir, then the source file name again.
                // The end marker comes last.
                sw.Write( mApsProjectName );
                sw.Write( projectName );

                sw.Write( mApsObjectFile );

                sw.Write( tempReplace );

                sw.Write( mApsSaveFolder );

                sw.Write( tempSaveFolder );                       

                sw.Write( mApsSourceFile );

                sw.Write( mChangeFile );

                sw.Write( mAspOutPutFileName );

                sw.Write( mSave );

                sw.Write( mApsLibDir );

                sw.Write( mLib );                                          

                sw.Write( mApsFileName );

                sw.Write( mChangeFile );

                sw.Write( mApsEnd );
            }
            catch
            {
                MessageBox.Show( mResource.GetString( "STR_FILE_USING" ), mResource.GetString( "STR_INFORMATION" ), 
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk );    
            }
            
            if (sw != null)
                sw.Close();

            // The editor's source tab is renamed to the .c file name even when writing the .aps
            // file failed.
            RogicEditor.mEditorSrcPage.Text = mChangeFile;
        }

        /// <summary>
        /// Writes the .aws file with the full path of the generated .c file and of schoolkits.h in
        /// the project folder, each preceded by its fixed text field. The closing field comes last.
        /// </summary>
        private void SaveAWS()
        {
            StreamWriter sw     = null; 
            int getDot          = filename.LastIndexOf(Path.DirectorySeparatorChar);

            string avrFileName      = filename.Substring( 0, filename.Length - 4 ) + ".aws";
            
            string cFileName        = filename.Substring( 0, filename.Length - 4 ) + ".c";
            // The header is expected in the same folder as the project file, which is where Save
            // As copies it.
            string hFileName        = filename.Substring( 0, getDot ) + @"\schoolkits.h";

            try
            {
                sw = new StreamWriter( avrFileName );

                sw.Write( mAwsCFileName );
                sw.Write( cFileName );
                sw.Write( mAwsHeaderFileName );
                sw.Write( hFileName );
                sw.Write( mAwsEnd );
            }
            catch
            {
                MessageBox.Show( mResource.GetString( "STR_FILE_USING" ), mResource.GetString( "STR_INFORMATION" ), 
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk );    
            }

            if (sw != null)
                sw.Close();
        }
        
        /// <summary>
        /// Each entry of mUserFunctionArray is an ArrayList whose first element is the function's
        /// chip. Its Name heads a FUNCTION block and its FirstArray supplies the body. Empty lists
        /// write nothing. sw must already be open.
        /// </summary>
        public void Function_Init()
        {
            BaseChip.BaseChip tempFunc;

            foreach ( ArrayList functionArray in mUserFunctionArray )
            {
                if (functionArray.Count > 0)
                {
                    // Only element 0 is read. The rest of the function's chips are reached through
                    // that chip's FirstArray.
                    tempFunc = (BaseChip.BaseChip)functionArray[0];

                    sw.WriteLine( "FUNCTION {0}", tempFunc.Name );
                    sw.WriteLine( "{" );
                    save_Parsing( tempFunc.FirstArray );
                    sw.WriteLine( "}" );
                }
            }
       
        }

        /// <summary>
        /// Writes one COMMENT record per comment control. Each record has a POINT line and then a
        /// line with the name and the text. Positions are turned from visible coordinates into
        /// canvas coordinates by adding the scroll offset.
        /// </summary>
        public void SaveComment()
        {
            // The offset is the scroll value times its rate. Example: with a horizontal value of 3
            // and a rate of 10, a comment shown at X = 40 is saved at X = 70.
            int tempCountX  = mHorizontalScroll.Value * WHEELXRATE;
            int tempCountY  = mVerticalScroll.Value * WHEELYRATE;
            Comment.Comment tempComment;

            for ( int i=0; i<mCommentArray.Count; ++i )
            {
                sw.WriteLine("COMMENT");

                tempComment = (Comment.Comment)mCommentArray[i];
                sw.WriteLine("POINT {0} {1}", 
                    ((Control)tempComment).Location.X + tempCountX, ((Control)tempComment).Location.Y + tempCountY);

                // For empty text the name is still followed by a space, so the line keeps the same
                // name-plus-separator shape.
                if ( tempComment.CommentText == String.Empty ) {
                    sw.WriteLine(tempComment.CommentName + " ");   
                } else { 
				    sw.WriteLine(tempComment.CommentName + " " + tempComment.CommentText);
                }
            }
        }


        /// <summary>
        /// Writes the chips that are not linked into MAIN as PARTS blocks. It assumes each chain
        /// sits in mUnLinkedChipArray in order: a head (no PreChip), then middle chips, then a tail
        /// (no NextChip). dummyArray collects one chain and is cleared after each flush.
        /// </summary>
        public void Parts_Init()
        {
            ArrayList dummyArray    = new ArrayList();
            BaseChip.BaseChip tempChip;
            // The scroll offset is added as in SaveComment, so POSITION is stored in canvas
            // coordinates.
            int tempCountX          = mHorizontalScroll.Value * WHEELXRATE;
            int tempCountY          = mVerticalScroll.Value * WHEELYRATE;

            for ( int i=0; i<mUnLinkedChipArray.Count; i++)
            {
                tempChip = (BaseChip.BaseChip)mUnLinkedChipArray[i];

                // A chip with no links is a group on its own. Its whole PARTS block is opened,
                // written and closed here.
                if (tempChip.PreChip == null && tempChip.NextChip == null)
                {
                    sw.WriteLine("PARTS");
                    sw.WriteLine("{");
                    sw.WriteLine("POSITION {0} {1}", tempChip.Location.X + tempCountX, tempChip.Location.Y + tempCountY);
                    dummyArray.Add(tempChip);
                    save_Parsing(dummyArray);
                    dummyArray.Clear();
                    sw.WriteLine("}");
                } 

                // This check is separate from the one above. An isolated chip fails every branch
                // below, because each of them needs at least one link.
                if (tempChip.PreChip == null && tempChip.NextChip != null)
                {
                    // The head opens the block and records the chain's position. Nothing is
                    // written for the chain until the tail arrives.
                    sw.WriteLine("PARTS");
                    sw.WriteLine("{");
                    sw.WriteLine("POSITION {0} {1}", tempChip.Location.X + tempCountX, tempChip.Location.Y + tempCountY);
                    dummyArray.Add(tempChip);
                }
                else if (tempChip.PreChip != null && tempChip.NextChip != null)
                {
                    // Middle chips are only collected.
                    dummyArray.Add(tempChip);  
                }
                else if (tempChip.PreChip != null && tempChip.NextChip == null)
                {
                    // The tail completes the chain. Example: head A, middle B, tail C gives PARTS,
                    // {, A's POSITION, then lines for A, B and C, then }.
                    dummyArray.Add(tempChip);
                    save_Parsing(dummyArray);
                    dummyArray.Clear();
                    sw.WriteLine("}");
                }
            }
        }

        /// <summary>
        /// Walks a chip list in order. For each chip it writes the chip's own lines, then recurses
        /// into its nested body, then into any else body. Indentation comes from the fixed strings
        /// in each Parsing_ method, not from recursion depth.
        /// </summary>
        public void save_Parsing(ArrayList get_list )
        {
            BaseChip.BaseChip nodeSelectChip = new BaseChip.BaseChip();

            for ( int i = 0; i < get_list.Count; i++ )
            { 
                nodeSelectChip =  (BaseChip.BaseChip)get_list[i];
                // The field tempChip is what every Parsing_ method reads, so it must be set before
                // the switch.
                tempChip = nodeSelectChip;

                // Several kind codes lead to Parsing_END, which only writes a closing brace. Code
                // 0, and any code not listed, writes nothing for that chip.
                switch ( nodeSelectChip.GetSubChipKind ) 
                {
                    case 10 :
                        Parsing_01_NewFunction( tempChip );
                        break;
                    case 20 :
                        Parsing_02_Direction();
                        break;
                    case 30 :
                        Parsing_03_Servo();
                        break;
                    case 40 :
                        Parsing_04_Voice();
                        break;
                    case 50 :
                         Parsing_05_Matrix();
                        break;
                    case 60 :
                        Parsing_06_ON();
                        break;
                    case 70 :
                        Parsing_07_OFF();
                        break;
                    case 80 :
                        Parsing_08_Variable();
                        break;
                    case 90  :
                        Parsing_09_Calculator();
                        break;
                    case 100 :
                        Parsing_10_Delay();
                        break;
                    case 110 :
                        Parsing_11_Break();
                        break;
                    case 120 :
                        Parsing_12_While();
                        break;
                    case 130 :
                        Parsing_13_Loop();
                        break;
                    case 140 :
                        Parsing_14_If();
                        break;
                    case 150 :
                        Parsing_15_Remocon();
                        break;
					case 151 :
                        Parsing_15_1_Remocon8Key();
                        break;
                    case 152 :
                        Parsing_15_2_BTRemocon();
                        break;
                    case 153 :
                        Parsing_15_2_BTRemocon10();
                        break;
                    case 160 :
                        Parsing_16_Sensor();
                        break;
                    case 161 :
                        Parsing_16_1_MagneticSensor();
                        break;
                    case 162 :
                        Parsing_16_2_PIRSensor();
                        break;
                    case 163 :
                        Parsing_16_3_TiltSensor();
                        break;
                    case 164 :
                        Parsing_16_4_ColorSensor();
                        break;
                    case 234 :
                        Parsing_END();
                        break;
                    case 231 :
                        Parsing_END();
                        break;
                    case 170 :
                        Parsing_17_Contact();
                        break;
                    case 180 :
                        Parsing_18_Rand();
                        break;
                    case 190 :
                        Parsing_END();
                        break;
                    case 200 :
                        Parsing_END();
                        break;
                    case 210 :
                        Parsing_21_IfEND();
                        break;
                    case 220 :
                        Parsing_END();
                        break;
                    case 230 :
                        Parsing_END();
                        break;
                    case 240 :
                        Parsing_END();
                        break;
                    case 250 :
                        Parsing_END();
                        break;
                    case 0 :
                        break;
                }              

                // A chip's FirstArray holds its nested body. It is written right after the chip's
                // opening line, except for chips whose kind equals LINK_HEIGHT.
                if ( (nodeSelectChip.FirstArray != null) && (nodeSelectChip.FirstArray.Count > 0) && (nodeSelectChip.GetSubChipKind != LINK_HEIGHT) )
                {
                    save_Parsing( nodeSelectChip.FirstArray );
                }

                // A non-empty SecondArray closes the first body and opens an else block, then
                // writes the second body. This method writes no closing brace for that else block.
                if (nodeSelectChip.SecondArray != null && nodeSelectChip.SecondArray.Count > 0) 
                {
                    sw.WriteLine("    }");

                    sw.WriteLine("    else");
                    sw.WriteLine("    {");
                    save_Parsing(nodeSelectChip.SecondArray);
                }
            }
        }
        
        /// <summary>
        /// The chip is passed in as an argument here, while the other Parsing_ methods read
        /// tempChip.
        /// </summary>
        protected void Parsing_01_NewFunction(BaseChip.BaseChip temp_function )
        {  
            sw.WriteLine( "        CALL     " + temp_function.Name );  
        }

        protected void Parsing_02_Direction()
        {
            Dlg_SetDirection temp = new Dlg_SetDirection();

            // The chip's own dialog object holds its saved settings. The cast must match the
            // dialog type used for this kind code.
            temp = (Dlg_SetDirection)tempChip.GetDialog;

            // Exactly four lines always follow, one per port in order 1 to 4, so each port's line
            // position is fixed.
            sw.WriteLine( "DIRECTION" );

            //port 1
            if (temp.Check1.Checked == true)
            {   
                // A true flag writes F, a false flag writes B, and the combo text follows.
                // Example: port 1 checked, flag false, combo "5" gives "ON 1 B 5".
                if (temp.DirectionFalg[0] == true)
                    sw.WriteLine( "ON 1 F " + temp.Commbo1.Text );
                else
                    sw.WriteLine( "ON 1 B " + temp.Commbo1.Text );                
            }
            else
            {
                // An unchecked port still takes up its line, as a bare OFF.
                sw.WriteLine( "OFF" );
            }
            //port 2
            if (temp.Check2.Checked == true)
            {   
                if (temp.DirectionFalg[1] == true)
                    sw.WriteLine( "ON 2 F " + temp.Commbo2.Text );
                else
                    sw.WriteLine( "ON 2 B " + temp.Commbo2.Text );
            }
            else
            {
                sw.WriteLine( "OFF" );
            }
            //port 3
            if (temp.Check3.Checked == true)
            {   
                if (temp.DirectionFalg[2] == true)
                    sw.WriteLine( "ON 3 F " + temp.Commbo3.Text );
                else
                    sw.WriteLine( "ON 3 B " + temp.Commbo3.Text );
            }
            else
            {
                sw.WriteLine( "OFF" );
            }
            //port 4
            if (temp.Check4.Checked == true)
            {   
                if (temp.DirectionFalg[3] == true)
                    sw.WriteLine( "ON 4 F " + temp.Commbo4.Text );
                else
                    sw.WriteLine( "ON 4 B " + temp.Commbo4.Text );
            }
            else
            {
                sw.WriteLine( "OFF" );
            }
        }

        protected void Parsing_03_Servo()
        {
            Dlg_SetServo temp = new Dlg_SetServo();
            
            temp = (Dlg_SetServo)tempChip.GetDialog;

            // Eight lines always follow SERVO: five from the check boxes, then three fixed OFF
            // lines.
            sw.WriteLine( "SERVO" );

            for ( int i=0; i<5; i++ )
            {
                if (temp.CheckBox[i].Checked == true)
                {
                    // Channels are numbered from 1. Example: box 0 checked with text "90" writes
                    // "ON 1 90".
                    sw.WriteLine( "ON {0} {1}", i + 1, temp.TextBox[i].Text );
                }
                else
                {
                    sw.WriteLine( "OFF" );
                }
            }

            for ( int i=0; i<3; i++ )
            {
                sw.WriteLine( "OFF" );
            }
        }

        protected void Parsing_04_Voice()
        {
            Dlg_SetVoice temp = new Dlg_SetVoice();
            temp = (Dlg_SetVoice)tempChip.GetDialog;   
 
            // The zero-based combo index is written plus 1, so the first entry is port 1.
            sw.WriteLine( "VOICE    {0}", temp.Comport.SelectedIndex+1 );
        }

        protected void Parsing_05_Matrix()
        {
            Dlg_SetMatrix temp = new Dlg_SetMatrix();
            temp = (Dlg_SetMatrix)tempChip.GetDialog; 

            int[] led_bin = new int[LINK_HEIGHT];  

            // The port is written as combo index plus 1.
            sw.WriteLine( "LED_MATRIX    {0}", temp.ComboPort.SelectedIndex+1 );
            
            sw.WriteLine( "DATA_TYPE 0" );
            for (int i=0; i<LINK_HEIGHT; i++)
            {
                for (int j=0; j<5; j++)
                {
                    led_bin[j] = 0;
                    led_bin[j+5] = 0;

                    for (int k=0; k<7; k++)
                    {
                        // Cell value 1 or 3 sets bit k of entry j, and 2 or 3 sets bit k of entry
                        // j + 5, so 3 sets both. Example: cells k = 0 and k = 2 equal to 1 in
                        // column 0 give entry 0 = 1 + 4 = 5.
                        if ((temp.ArrayMatrix[j, k] == 1) || (temp.ArrayMatrix[j, k] == 3))
                            led_bin[j] = led_bin[j] + (int)Math.Pow(2, k);

                        if ((temp.ArrayMatrix[j, k] == 2) || (temp.ArrayMatrix[j, k] == 3))
                            led_bin[j+5] = led_bin[j+5] + (int)Math.Pow(2, k);
                    }
                }

                // Each outer pass rebuilds entries 0 to 9 from the matrix and then writes entry i
                // as FONT_DATA i value.
                sw.WriteLine("FONT_DATA {0} {1}", i, led_bin[i]);
            }

            sw.WriteLine("ROTATE {0}", temp.FlagRotate);
        }

        protected void Parsing_06_ON()
        {
            Dlg_SetOnOff temp = new Dlg_SetOnOff(true);
            temp = (Dlg_SetOnOff)tempChip.GetDialog; 
            
            sw.Write( "PORT_ON    " );
            
            // Only the checked ports among 1 to 5 are listed, each followed by two spaces.
            // Example: flags true, false, true give "PORT_ON    1  3  ".
            for (int i=0; i<5; i++)
            {
                if (temp.ChkFlag[i] == true)
                    sw.Write( "{0}  ", i+1 );
            }
            
            // Ends the line, since Write above adds no newline.
            sw.WriteLine("");
        }

        protected void Parsing_07_OFF()
        {
            Dlg_SetOnOff temp = new Dlg_SetOnOff(false);
            temp = (Dlg_SetOnOff)tempChip.GetDialog; 
            
            sw.Write( "PORT_OFF    " );
            
            // Same layout as PORT_ON: the checked port numbers 1 to 5, each followed by two
            // spaces.
            for (int i=0; i<5; i++)
            {
                if (temp.ChkFlag[i] == true)
                    sw.Write( "{0}  ", i+1 );
            }
            
            sw.WriteLine("");
        }

        protected void Parsing_08_Variable()
        {
            Dlg_SetVar  temp = new Dlg_SetVar();
            temp = (Dlg_SetVar)tempChip.GetDialog; 
            
            sw.Write( "VAR    " );
            
            // The assignment is written only for a variable index of 2 or more. Otherwise the line
            // holds just the "VAR" prefix.
            if (temp.ComVar.SelectedIndex >= 2)
            {   
                sw.Write( "{0} = {1}", temp.ComVar.Text , temp.TxtVar.Text  );         
            }

            sw.WriteLine("");
        }

        protected void Parsing_09_Calculator()
        {
            Dlg_Calculate temp = new Dlg_Calculate();
            temp = (Dlg_Calculate)tempChip.GetDialog; 

            char tempComboString = '+';

            sw.Write( "CALCULATE    " );

            // Flag 0 to 3 picks +, -, * or /. Any other value keeps the initial +.
            switch ( temp.Flag )
            {
                case 0:
                    tempComboString = '+';
                    break;
                case 1:
                    tempComboString = '-';
                    break;
                case 2:
                    tempComboString = '*';
                    break;
                case 3:
                    tempComboString = '/';
                    break;
            }

            // A result variable must be chosen (index 1 or more). If it is not, only the CALCULATE
            // prefix is written.
            if (temp.ComCal[2].SelectedIndex >= 1)
            {
                // For each operand, a combo index of 2 or more uses the combo's text, and index 1
                // uses the matching TxtCal box. Example: result "a", operand 0 at index 1 with
                // text "5", operand 1 "b", Flag 2 gives "a = 5 * b". If either operand index is 0,
                // nothing matches and only the prefix is written.
                if( temp.ComCal[0].SelectedIndex >= 2 && temp.ComCal[1].SelectedIndex >= 2 )
                {    
                    sw.Write( "{0} = {1} {2} {3}", temp.ComCal[2].Text, temp.ComCal[0].Text, tempComboString, temp.ComCal[1].Text  );                    
                }
                else if ( temp.ComCal[0].SelectedIndex == 1 && temp.ComCal[1].SelectedIndex >= 2 )
                {
                    sw.Write( "{0} = {1} {2} {3}", temp.ComCal[2].Text, temp.TxtCal[0].Text, tempComboString, temp.ComCal[1].Text );  
                }
                else if ( temp.ComCal[0].SelectedIndex >= 2 && temp.ComCal[1].SelectedIndex == 1 )
                {
                    sw.Write( "{0} = {1} {2} {3}", temp.ComCal[2].Text, temp.ComCal[0].Text, tempComboString, temp.TxtCal[1].Text );  
                }
                else if ( temp.ComCal[0].SelectedIndex == 1 && temp.ComCal[1].SelectedIndex == 1 )
                {
                    sw.Write( "{0} = {1} {2} {3}", temp.ComCal[2].Text, temp.TxtCal[0].Text, tempComboString, temp.TxtCal[1].Text );  
                }
            }

            sw.WriteLine("");
        }

        protected void Parsing_10_Delay()
        {
            Dlg_SetDelay temp = new Dlg_SetDelay();
            temp = (Dlg_SetDelay)tempChip.GetDialog; 

            // The delay text is written exactly as typed, with no number check.
            sw.WriteLine( "DELAY    {0}", temp.TxtDelay.Text );
        }

        protected void Parsing_11_Break()
        {
            sw.WriteLine( "BREAK" );
        }

        protected void Parsing_12_While()
        {
            Dlg_SetWhile temp = new Dlg_SetWhile();
            temp = (Dlg_SetWhile)tempChip.GetDialog; 

            string comboText    = "==";

            sw.Write( "    WHILE    " );

            // Flag 1 to 6 picks ==, <>, <, <=, > or >=. Any other value keeps the initial ==.
            if (temp.Flag == 1)
            {
                comboText = "==";
            }
            else if (temp.Flag == 2)
            {
                comboText = "<>";
            }
            else if (temp.Flag == 3)
            {
                comboText = "<";
            }
            else if (temp.Flag == 4)
            {
                comboText = "<=";
            }
            else if (temp.Flag == 5)
            {
                comboText = ">";
            }
            else if (temp.Flag == 6)
            {
                comboText = ">=";
            }

            // The left combo needs an index above 0. A right index of 1 compares with the typed
            // text. Example: Flag 4, left "x", text "10" gives "(x <= 10)".
            if (temp.ComWhile[0].SelectedIndex > 0 && temp.ComWhile[1].SelectedIndex == 1)
            {
                sw.Write( "({0} {1} {2})", temp.ComWhile[0].SelectedItem.ToString(), comboText, temp.TxtWhile.Text );  
            }
            else if (temp.ComWhile[0].SelectedIndex > 0 && temp.ComWhile[1].SelectedIndex > 1)
            {
                sw.Write( "({0} {1} {2})", temp.ComWhile[0].SelectedItem.ToString(), comboText, temp.ComWhile[1].SelectedItem.ToString() );  
            }

            // The line is ended and the body brace opened even when no condition was written.
            sw.WriteLine("");
            sw.WriteLine("    {");
        }

        protected void Parsing_13_Loop()
        {
            Dlg_SetLoop temp = new Dlg_SetLoop();
            temp = (Dlg_SetLoop)tempChip.GetDialog; 

            // The loop count text is written as typed and is followed by the opening brace of the
            // body.
            sw.WriteLine( "    LOOP    {0}", temp.TxtLoop.Text );
            sw.WriteLine( "    {" );
        }

        protected void Parsing_14_If()
        {
            Dlg_SetIfElse temp = new Dlg_SetIfElse();
            temp = (Dlg_SetIfElse)tempChip.GetDialog; 

            // ImgFlag indexes this table, so it must be 0 to 5. Example: 3 selects "<=".
            string[] tempIf = new string[6] { "==", "<>", "<", "<=", ">", ">=" };

            // With ChkFlag false the condition is an input port: index 0 writes "(INPUT_PORT 01)".
            if (temp.ChkFlag == false)
            {
                sw.WriteLine( "    IF     (INPUT_PORT 0{0})", temp.ComIfElse[0].SelectedIndex+1 );
            }
            else if (temp.ComIfElse[1].SelectedIndex < 1 || temp.ComIfElse[2].SelectedIndex < 1 )
            {
                sw.WriteLine( "    IF    " );
            }
            else if ( temp.ComIfElse[1].SelectedIndex >= 1 && temp.ComIfElse[2].SelectedIndex == 1 )
            {
                sw.WriteLine( "    IF     ({0} {1} {2})", temp.ComIfElse[1].Text, tempIf[temp.ImgFlag], temp.TxtIfElse.Text );  
            }
            else if ( temp.ComIfElse[1].SelectedIndex >= 1 && temp.ComIfElse[2].SelectedIndex >= 2 )
            {
                sw.WriteLine( "    IF     ({0} {1} {2})", temp.ComIfElse[1].Text, tempIf[temp.ImgFlag], temp.ComIfElse[2].Text ); 
            }
            // Always opens the IF body, whichever condition form was written above.
            sw.WriteLine( "    {" );
        }

        protected void Parsing_15_Remocon()
        {
            Dlg_SetRemocon temp = new Dlg_SetRemocon();
            temp = (Dlg_SetRemocon)tempChip.GetDialog; 

            sw.WriteLine( "    REMOCON    (INPUT_PORT {0})", temp.ComRemocon.SelectedIndex+1 );
            sw.WriteLine( "    {" );
            // KEY is followed by the numbers (1 to 5) of the keys whose ImgFlag is set, on the
            // same line.
            sw.Write      ( "KEY" );

            for (int i=0; i<5; i++ )
            {
                if (temp.ImgFlag[i] == true)
                {
                    sw.Write( "  {0}", i+1 );
                }
            }

            sw.WriteLine("");
        }

		protected void Parsing_15_1_Remocon8Key()
        {
            Dlg_SetRemocon8Key temp = new Dlg_SetRemocon8Key();
            temp = (Dlg_SetRemocon8Key)tempChip.GetDialog; 

            sw.WriteLine( "    REMOCON8Key    (INPUT_PORT {0})", temp.com_remocon.SelectedIndex+1 );
            sw.WriteLine( "    {" );
            sw.Write      ( "KEY8" );

            // Eight keys are checked here through getPressedKey, written as numbers 1 to 8.
            for (int i=0; i<8; i++ )
            {
                if (temp.getPressedKey(i) == true)
                {
                    sw.Write( "  {0}", i+1 );
                }
            }

            sw.WriteLine("");
        }
        protected void Parsing_15_2_BTRemocon()
        {
            Dlg_SetBluetoothRemocon temp = new Dlg_SetBluetoothRemocon();
            temp = (Dlg_SetBluetoothRemocon)tempChip.GetDialog; 

            sw.WriteLine( "    BTREMOCON" );
            sw.WriteLine( "    {" );
            sw.Write      ( "BTKEY" );

            // Twelve key flags are checked, written as numbers 1 to 12. No port is written for
            // this kind.
            for (int i=0; i<12; i++ )
            {
                if (temp.ImgFlag[i] == true)
                {
                    sw.Write( "  {0}", i+1 );
                }
            }

            sw.WriteLine("");
        }

        protected void Parsing_15_2_BTRemocon10()
        {
            Dlg_SetBluetoothRemocon10Key temp = new Dlg_SetBluetoothRemocon10Key();
            temp = (Dlg_SetBluetoothRemocon10Key)tempChip.GetDialog; 

            sw.WriteLine( "    BTREMOCON10" );
            sw.WriteLine( "    {" );
            sw.Write      ( "BT10KEY" );

            // This also checks twelve flags, like BTREMOCON, but uses the BT10KEY prefix.
            for (int i=0; i<12; i++ )
            {
                if (temp.ImgFlag[i] == true)
                {
                    sw.Write( "  {0}", i+1 );
                }
            }

            sw.WriteLine("");
        }

        protected void Parsing_16_Sensor()
        {
            Dlg_SetIR temp = new Dlg_SetIR();
            temp = (Dlg_SetIR)tempChip.GetDialog;

            // Port is index plus 1. The second combo's selected item is formatted as text, and a
            // null item formats as empty.
            sw.WriteLine( "    IR_SENSOR (INPUT_PORT {0}) {1}", temp.ComIr[0].SelectedIndex+1, temp.ComIr[1].SelectedItem );
            sw.WriteLine( "    {" );
        }

        protected void Parsing_16_1_MagneticSensor()
        {
            Dlg_SetIR temp = new Dlg_SetIR();
            // Reads Dlg_SetIR like the other sensor kinds. Only the keyword written differs.
            temp = (Dlg_SetIR)tempChip.GetDialog;

            sw.WriteLine( "    Magnetic_SENSOR (INPUT_PORT {0}) {1}", temp.ComIr[0].SelectedIndex+1, temp.ComIr[1].SelectedItem );
            sw.WriteLine( "    {" );
        }

        protected void Parsing_16_2_PIRSensor()
        {
            Dlg_SetIR temp = new Dlg_SetIR();
            // Same dialog and layout as the IR sensor, with the PIR_SENSOR keyword.
            temp = (Dlg_SetIR)tempChip.GetDialog;

            sw.WriteLine( "    PIR_SENSOR (INPUT_PORT {0}) {1}", temp.ComIr[0].SelectedIndex+1, temp.ComIr[1].SelectedItem );
            sw.WriteLine( "    {" );
        }

        protected void Parsing_16_3_TiltSensor()
        {
            Dlg_SetIR temp = new Dlg_SetIR();
            // Same dialog and layout as the IR sensor, with the Tilt_SENSOR keyword.
            temp = (Dlg_SetIR)tempChip.GetDialog;

            sw.WriteLine( "    Tilt_SENSOR (INPUT_PORT {0}) {1}", temp.ComIr[0].SelectedIndex+1, temp.ComIr[1].SelectedItem );
            sw.WriteLine( "    {" );
        }
        protected void Parsing_16_4_ColorSensor()
        {
            Dlg_SetColor temp = new Dlg_SetColor();
            temp = (Dlg_SetColor)tempChip.GetDialog;

            // The colour index picks one of six fixed names, for example 2 writes Red. An index
            // outside 0 to 5 throws IndexOutOfRangeException, which Menu_File_Save's catch
            // reports.
            sw.WriteLine( "    Color_SENSOR (INPUT_PORT {0}) {1}", temp.ComboPort.SelectedIndex+1, new[] { "White", "Yellow", "Red", "Green", "Blue", "Black" }[temp.ComboColor.SelectedIndex] );
            sw.WriteLine( "    {" );
        }


        protected void Parsing_17_Contact()
        {
            Dlg_SetContact temp = new Dlg_SetContact();
            temp = (Dlg_SetContact)tempChip.GetDialog;

            // Same layout as the sensors: the port number and then the second combo's selected
            // item.
            sw.WriteLine( "    CONTACT_SW (INPUT_PORT {0}) {1}", temp.ComContact[0].SelectedIndex+1, temp.ComContact[1].SelectedItem );
            sw.WriteLine( "    {" );
        }

        protected void Parsing_18_Rand()
        {
            Dlg_SetRandom temp = new Dlg_SetRandom();
            temp = (Dlg_SetRandom)tempChip.GetDialog;

            // Parsing with en-US format makes "." the decimal point whatever the UI culture is.
            NumberFormatInfo n = new CultureInfo("en-US", false).NumberFormat;
            // The value is written times ten. Example: "1.5" becomes 15. Text that is not a number
            // throws FormatException, which Menu_File_Save's catch handles.
            sw.WriteLine( "    RAND (INPUT_DELAY {0}) ON", Convert.ToDouble(temp.TxtRandom.Text,n)  * 10);
            sw.WriteLine( "    {" );
        }

        protected void Parsing_21_IfEND()
        {
            Dlg_SetIfElse temp = new Dlg_SetIfElse();
            temp = (Dlg_SetIfElse)tempChip.GetDialog; 

            // If the parent IF has a non-empty else body, save_Parsing has already opened the else
            // block, so only a closing brace is needed.
            if (tempChip.ParentChip.SecondArray != null && tempChip.ParentChip.SecondArray.Count > 0)
            {
                sw.WriteLine( "    }" );
            }
            else
            {
                // Otherwise the IF body is closed and an empty else block is written.
                sw.WriteLine( "    }" );
                sw.WriteLine( "    else" );
                sw.WriteLine( "    {" );
                sw.WriteLine( "    }" );
            }
        }
        protected void Parsing_END()
        {
            // Closes a block opened by an earlier line, using the same four-space indent as the
            // opening braces.
            sw.WriteLine( "    }" );
        }

        /// <summary>
        /// Write-only property that stores the value in isDrawBgImg.
        /// </summary>
        public bool IsDrawBgImg { set { isDrawBgImg = value; } }
    }
}
