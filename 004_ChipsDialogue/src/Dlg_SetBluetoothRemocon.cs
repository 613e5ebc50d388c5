/*
 * Shows a dialog that pictures a Bluetooth remote's twelve buttons as picture boxes, where each
 * click toggles a button between its up and down image so the user can select up to two of them.
 * Both constructors load a 24-entry image table indexed by RCButtons, show every button in its up
 * state, and route the six left-side boxes to one mouse handler and the six right-side boxes to
 * another. The handlers share PressedKeyCnt, DirectionCnt and the ButtonFlag-indexed mImgFlag
 * array, which allow at most two pressed buttons and at most one of the four direction buttons.
 * OnPaint reapplies the down images from mImgFlag, and OK or Enter hands this dialog to
 * MainFrame.mChip before closing.
 */
namespace ChipsDialogue
{
  using NewRogic;


  using System;
  using System.Drawing;
  using System.Windows.Forms;

  
  /// <summary>
  /// Dlg_SetBluetoothRemocon에 대한 요약 설명입니다.
  /// </summary>
  public class Dlg_SetBluetoothRemocon : BaseForm
      {
      private System.ComponentModel.IContainer components;
      /// <summary>
      /// One public picture box per remote button, each showing either the up or the down image of
      /// its button from img_remocon; L1, L2, R1 and R2 are 31x16 while the other eight are 31x31.
      /// </summary>
      public System.Windows.Forms.PictureBox picBtnUp;
      public System.Windows.Forms.PictureBox picBtnLeft;
      public System.Windows.Forms.PictureBox picBtnRight;
      public System.Windows.Forms.PictureBox picBtnDown;
      public System.Windows.Forms.PictureBox picBtnV;
      public System.Windows.Forms.PictureBox picBtnE;
      public System.Windows.Forms.PictureBox picBtnO;
      public System.Windows.Forms.PictureBox picBtnX;
      public System.Windows.Forms.PictureBox picBtnL1;
      public System.Windows.Forms.PictureBox picBtnL2;
      public System.Windows.Forms.PictureBox picBtnR2;
      public System.Windows.Forms.PictureBox picBtnR1;
      /// <summary>
      /// Returns the image array itself, not a copy, so a caller that changes an entry also changes
      /// what the handlers compare against.
      /// </summary>
      public Image[] ImgRemocon
          {
          get { return this.img_remocon; }
          }
      /// <summary>
      /// Returns the live mImgFlag array, indexed by ButtonFlag, where true means that button is
      /// currently selected; callers see later toggles and can change the flags directly.
      /// </summary>
      public bool[] ImgFlag
          {
          get { return this.mImgFlag; }
          }
      /// <summary>
      /// Number of buttons currently shown pressed; the handlers only raise it while it is below 2
      /// and lower it on each release, so clicks alone keep it between 0 and 2.
      /// </summary>
      public int PressedKeyCnt = 0;
      /// <summary>
      /// True while one of Up, Left, Right or Down is pressed, which stops a second direction
      /// button from being pressed alongside it.
      /// </summary>
      private bool DirectionCnt = false;

      /// <summary> 
      /// 사용 중인 모든 리소스를 정리합니다.
      /// </summary>
      protected override void Dispose(bool disposing)
          {
          // The background image is read before base.Dispose runs so it can still be disposed
          // afterwards; when called from the finalizer path (disposing false) nothing managed is
          // touched.
          Image bgImage = disposing ? this.BackgroundImage : null;
          if( disposing && components != null )
              {
              components.Dispose();
              }
          base.Dispose( disposing );
          // Images are freed only after base.Dispose has disposed the form and its child picture
          // boxes, which still reference these images; null slots are skipped.
          if( disposing )
              {
              if( bgImage != null )
                  bgImage.Dispose();
              foreach( Image img in img_remocon )
                  {
                  if( img != null )
                      img.Dispose();
                  }
              }
          }

      /// <summary> 
      /// 디자이너 지원에 필요한 메서드입니다.
      /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
      /// </summary>
      private void InitializeComponent()
          {
          this.picBtnUp = new System.Windows.Forms.PictureBox();
          this.picBtnLeft = new System.Windows.Forms.PictureBox();
          this.picBtnRight = new System.Windows.Forms.PictureBox();
          this.picBtnDown = new System.Windows.Forms.PictureBox();
          this.picBtnE = new System.Windows.Forms.PictureBox();
          this.picBtnO = new System.Windows.Forms.PictureBox();
          this.picBtnX = new System.Windows.Forms.PictureBox();
          this.picBtnV = new System.Windows.Forms.PictureBox();
          this.picBtnL1 = new System.Windows.Forms.PictureBox();
          this.picBtnL2 = new System.Windows.Forms.PictureBox();
          this.picBtnR2 = new System.Windows.Forms.PictureBox();
          this.picBtnR1 = new System.Windows.Forms.PictureBox();
          ((System.ComponentModel.ISupportInitialize)(this.pic_OK)).BeginInit();
          ((System.ComponentModel.ISupportInitialize)(this.pic_Cancel)).BeginInit();
          ((System.ComponentModel.ISupportInitialize)(this.picBtnUp)).BeginInit();
          ((System.ComponentModel.ISupportInitialize)(this.picBtnLeft)).BeginInit();
          ((System.ComponentModel.ISupportInitialize)(this.picBtnRight)).BeginInit();
          ((System.ComponentModel.ISupportInitialize)(this.picBtnDown)).BeginInit();
          ((System.ComponentModel.ISupportInitialize)(this.picBtnE)).BeginInit();
          ((System.ComponentModel.ISupportInitialize)(this.picBtnO)).BeginInit();
          ((System.ComponentModel.ISupportInitialize)(this.picBtnX)).BeginInit();
          ((System.ComponentModel.ISupportInitialize)(this.picBtnV)).BeginInit();
          ((System.ComponentModel.ISupportInitialize)(this.picBtnL1)).BeginInit();
          ((System.ComponentModel.ISupportInitialize)(this.picBtnL2)).BeginInit();
          ((System.ComponentModel.ISupportInitialize)(this.picBtnR2)).BeginInit();
          ((System.ComponentModel.ISupportInitialize)(this.picBtnR1)).BeginInit();
          this.SuspendLayout();
          // 
          // pic_OK
          // 
          this.pic_OK.Location = new System.Drawing.Point(215, 338);
          // 
          // pic_Cancel
          // 
          this.pic_Cancel.Location = new System.Drawing.Point(103, 338);
          // 
          // picBtnUp
          // 
          this.picBtnUp.Location = new System.Drawing.Point(82, 134);
          this.picBtnUp.Name = "picBtnUp";
          this.picBtnUp.Size = new System.Drawing.Size(31, 31);
          this.picBtnUp.TabIndex = 3;
          this.picBtnUp.TabStop = false;
          // 
          // picBtnLeft
          // 
          this.picBtnLeft.Location = new System.Drawing.Point(51, 165);
          this.picBtnLeft.Name = "picBtnLeft";
          this.picBtnLeft.Size = new System.Drawing.Size(31, 31);
          this.picBtnLeft.TabIndex = 4;
          this.picBtnLeft.TabStop = false;
          // 
          // picBtnRight
          // 
          this.picBtnRight.Location = new System.Drawing.Point(113, 165);
          this.picBtnRight.Name = "picBtnRight";
          this.picBtnRight.Size = new System.Drawing.Size(31, 31);
          this.picBtnRight.TabIndex = 5;
          this.picBtnRight.TabStop = false;
          // 
          // picBtnDown
          // 
          this.picBtnDown.Location = new System.Drawing.Point(82, 196);
          this.picBtnDown.Name = "picBtnDown";
          this.picBtnDown.Size = new System.Drawing.Size(31, 31);
          this.picBtnDown.TabIndex = 6;
          this.picBtnDown.TabStop = false;
          // 
          // picBtnE
          // 
          this.picBtnE.Location = new System.Drawing.Point(179, 165);
          this.picBtnE.Name = "picBtnE";
          this.picBtnE.Size = new System.Drawing.Size(31, 31);
          this.picBtnE.TabIndex = 8;
          this.picBtnE.TabStop = false;
          // 
          // picBtnO
          // 
          this.picBtnO.Location = new System.Drawing.Point(241, 165);
          this.picBtnO.Name = "picBtnO";
          this.picBtnO.Size = new System.Drawing.Size(31, 31);
          this.picBtnO.TabIndex = 9;
          this.picBtnO.TabStop = false;
          // 
          // picBtnX
          // 
          this.picBtnX.Location = new System.Drawing.Point(210, 196);
          this.picBtnX.Name = "picBtnX";
          this.picBtnX.Size = new System.Drawing.Size(31, 31);
          this.picBtnX.TabIndex = 10;
          this.picBtnX.TabStop = false;
          // 
          // picBtnV
          // 
          this.picBtnV.Location = new System.Drawing.Point(210, 134);
          this.picBtnV.Name = "picBtnV";
          this.picBtnV.Size = new System.Drawing.Size(31, 31);
          this.picBtnV.TabIndex = 11;
          this.picBtnV.TabStop = false;
          // 
          // picBtnL1
          // 
          this.picBtnL1.Location = new System.Drawing.Point(62, 105);
          this.picBtnL1.Name = "picBtnL1";
          this.picBtnL1.Size = new System.Drawing.Size(31, 16);
          this.picBtnL1.TabIndex = 12;
          this.picBtnL1.TabStop = false;
          // 
          // picBtnL2
          // 
          this.picBtnL2.Location = new System.Drawing.Point(103, 105);
          this.picBtnL2.Name = "picBtnL2";
          this.picBtnL2.Size = new System.Drawing.Size(31, 16);
          this.picBtnL2.TabIndex = 12;
          this.picBtnL2.TabStop = false;
          // 
          // picBtnR2
          // 
          this.picBtnR2.Location = new System.Drawing.Point(229, 105);
          this.picBtnR2.Name = "picBtnR2";
          this.picBtnR2.Size = new System.Drawing.Size(31, 16);
          this.picBtnR2.TabIndex = 12;
          this.picBtnR2.TabStop = false;
          // 
          // picBtnR1
          // 
          this.picBtnR1.Location = new System.Drawing.Point(188, 105);
          this.picBtnR1.Name = "picBtnR1";
          this.picBtnR1.Size = new System.Drawing.Size(31, 16);
          this.picBtnR1.TabIndex = 12;
          this.picBtnR1.TabStop = false;
          // 
          // Dlg_SetBluetoothRemocon
          // 
          this.ClientSize = new System.Drawing.Size(330, 400);
          this.Controls.Add(this.picBtnL1);
          this.Controls.Add(this.picBtnDown);
          this.Controls.Add(this.picBtnR1);
          this.Controls.Add(this.picBtnL2);
          this.Controls.Add(this.picBtnR2);
          this.Controls.Add(this.picBtnX);
          this.Controls.Add(this.picBtnO);
          this.Controls.Add(this.picBtnE);
          this.Controls.Add(this.picBtnUp);
          this.Controls.Add(this.picBtnV);
          this.Controls.Add(this.picBtnRight);
          this.Controls.Add(this.picBtnLeft);
          this.Name = "Dlg_SetBluetoothRemocon";
          this.Controls.SetChildIndex(this.picBtnLeft, 0);
          this.Controls.SetChildIndex(this.picBtnRight, 0);
          this.Controls.SetChildIndex(this.picBtnV, 0);
          this.Controls.SetChildIndex(this.picBtnUp, 0);
          this.Controls.SetChildIndex(this.picBtnE, 0);
          this.Controls.SetChildIndex(this.picBtnO, 0);
          this.Controls.SetChildIndex(this.picBtnX, 0);
          this.Controls.SetChildIndex(this.picBtnR2, 0);
          this.Controls.SetChildIndex(this.picBtnL2, 0);
          this.Controls.SetChildIndex(this.picBtnR1, 0);
          this.Controls.SetChildIndex(this.picBtnDown, 0);
          this.Controls.SetChildIndex(this.picBtnL1, 0);
          this.Controls.SetChildIndex(this.pic_Cancel, 0);
          this.Controls.SetChildIndex(this.pic_OK, 0);
          ((System.ComponentModel.ISupportInitialize)(this.pic_OK)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.pic_Cancel)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.picBtnUp)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.picBtnLeft)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.picBtnRight)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.picBtnDown)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.picBtnE)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.picBtnO)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.picBtnX)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.picBtnV)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.picBtnL1)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.picBtnL2)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.picBtnR2)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.picBtnR1)).EndInit();
          this.ResumeLayout(false);    
          }
      
      /// <summary>
      /// Index into the 12-entry mImgFlag array, one slot per button; its order differs from
      /// RCButtons, so the two enums must never be used for each other's array.
      /// </summary>
      public enum ButtonFlag
          {
          L2_BTNDOWN = 0,
          R2_BTNDOWN,
          L1_BTNDOWN,
          R1_BTNDOWN,
          V_BTNDOWN,
          O_BTNDOWN,
          X_BTNDOWN,
          E_BTNDOWN,
          UP_BTNDOWN,
          RIGHT_BTNDOWN,
          DOWN_BTNDOWN,
          LEFT_BTNDOWN
          };

      /// <summary>
      /// Index into the 24-entry img_remocon array: each button has its up image at an even value
      /// and its down image at the next odd value, e.g. UP_BTNUP is 4 and UP_BTNDOWN is 5.
      /// </summary>
      public enum RCButtons
      {
        L1_BTNUP = 0,
        L1_BTNDOWN,
        L2_BTNUP,
        L2_BTNDOWN,
        UP_BTNUP,
        UP_BTNDOWN,
        RIGHT_BTNUP,
        RIGHT_BTNDOWN,
        DOWN_BTNUP,
        DOWN_BTNDOWN,
        LEFT_BTNUP,
        LEFT_BTNDOWN,
        R1_BTNUP,
        R1_BTNDOWN,
        R2_BTNUP,
        R2_BTNDOWN,
        V_BTNUP,
        V_BTNDOWN,
        O_BTNUP,
        O_BTNDOWN,
        X_BTNUP,
        X_BTNDOWN,
        E_BTNUP,
        E_BTNDOWN
      }

      #region Constructor
      /// <summary>
      /// Filled by the constructors in RCButtons order; the handlers detect a button's state by
      /// reference equality against these exact Image objects.
      /// </summary>
      private Image[] img_remocon = new Image[24];
      private bool[] mImgFlag = new bool[12]; // ButtonFlag를 사용

      /// <summary>
      /// Builds the dialog with nothing selected: PressedKeyCnt is 0, DirectionCnt is false and
      /// every mImgFlag slot is false.
      /// </summary>
      public Dlg_SetBluetoothRemocon()
					{
	        // 이 호출은 Windows Form 디자이너에 필요합니다.
					InitializeComponent();

					// These run after InitializeComponent, so the bounds set here replace the
					// designer values.
					this.StartPosition = FormStartPosition.CenterParent;
					this.SetBounds( 0, 0, 330, 400);
					// Image.FromFile throws if the file is missing or not a valid image, so a
					// missing asset under MainFrame.mPath + MainFrame.mChipImgPath makes
					// construction fail.
					this.BackgroundImage = Image.FromFile( MainFrame.mPath + MainFrame.mChipImgPath + @"/BTRemoconKey_Set_DlgBG.png");

          // The designer placed OK at x 215 and Cancel at x 103; these calls swap them, putting OK
          // on the left at 103 and Cancel at 215.
          this.pic_OK.SetBounds( 103, 338, 102, 39);
					this.pic_Cancel.SetBounds( 215, 338, 102, 39);

          // Literal slots here follow the RCButtons layout, e.g. RIGHT is 6 and 7 and E is 22 and
          // 23, so every later lookup by RCButtons finds the matching picture.
          img_remocon[0] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_L1_BTNUP.png");
          img_remocon[1] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_L1_BTNDOWN.png");
          img_remocon[2] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_L2_BTNUP.png");
          img_remocon[3] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_L2_BTNDOWN.png");
          img_remocon[4] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_UP_BTNUP.png");
          img_remocon[5] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_UP_BTNDOWN.png");
          img_remocon[8] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_DOWN_BTNUP.png");
          img_remocon[9] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_DOWN_BTNDOWN.png");
          img_remocon[10] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_LEFT_BTNUP.png");
          img_remocon[11] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_LEFT_BTNDOWN.png");
          img_remocon[6] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_RIGHT_BTNUP.png");
          img_remocon[7] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_RIGHT_BTNDOWN.png");
          img_remocon[12] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_R1_BTNUP.png");
          img_remocon[13] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_R1_BTNDOWN.png");
          img_remocon[14] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_R2_BTNUP.png");
          img_remocon[15] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_R2_BTNDOWN.png");
          img_remocon[16] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_V_BTNUP.png");
          img_remocon[17] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_V_BTNDOWN.png");
          img_remocon[22] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_E_BTNUP.png");
          img_remocon[23] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_E_BTNDOWN.png");
          img_remocon[18] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_O_BTNUP.png");
          img_remocon[19] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_O_BTNDOWN.png");
          img_remocon[20] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_X_BTNUP.png");
          img_remocon[21] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_X_BTNDOWN.png");

          // Each box must start with exactly its cached up image, because the handlers compare
          // references; any other Image object would match neither the press nor the release
          // branch and the box could never toggle.
          picBtnL1.Image = img_remocon[(int)RCButtons.L1_BTNUP];
          picBtnL2.Image = img_remocon[(int)RCButtons.L2_BTNUP];
          picBtnUp.Image = img_remocon[(int)RCButtons.UP_BTNUP];
          picBtnLeft.Image = img_remocon[(int)RCButtons.LEFT_BTNUP];
          picBtnRight.Image = img_remocon[(int)RCButtons.RIGHT_BTNUP];
          picBtnDown.Image = img_remocon[(int)RCButtons.DOWN_BTNUP];
          picBtnR1.Image = img_remocon[(int)RCButtons.R1_BTNUP];
          picBtnR2.Image = img_remocon[(int)RCButtons.R2_BTNUP];
          picBtnV.Image = img_remocon[(int)RCButtons.V_BTNUP];
          picBtnE.Image = img_remocon[(int)RCButtons.E_BTNUP];
          picBtnO.Image = img_remocon[(int)RCButtons.O_BTNUP];
          picBtnX.Image = img_remocon[(int)RCButtons.X_BTNUP];


          // L1, L2 and the four direction buttons go to the left handler, which also applies the
          // one-direction rule; R1, R2, V, E, O and X go to the right handler.
          picBtnL1.MouseDown += new MouseEventHandler(this.pic_LeftRemocon_MouseDown);
          picBtnL2.MouseDown += new MouseEventHandler(this.pic_LeftRemocon_MouseDown);
          picBtnUp.MouseDown += new MouseEventHandler(this.pic_LeftRemocon_MouseDown);
          picBtnDown.MouseDown += new MouseEventHandler(this.pic_LeftRemocon_MouseDown);
          picBtnLeft.MouseDown += new MouseEventHandler(this.pic_LeftRemocon_MouseDown);
          picBtnRight.MouseDown += new MouseEventHandler(this.pic_LeftRemocon_MouseDown);
          picBtnR1.MouseDown += new MouseEventHandler(this.pic_RightRemocon_MouseDown);
          picBtnR2.MouseDown += new MouseEventHandler(this.pic_RightRemocon_MouseDown);
          picBtnV.MouseDown += new MouseEventHandler(this.pic_RightRemocon_MouseDown);
          picBtnE.MouseDown += new MouseEventHandler(this.pic_RightRemocon_MouseDown);
          picBtnO.MouseDown += new MouseEventHandler(this.pic_RightRemocon_MouseDown);
          picBtnX.MouseDown += new MouseEventHandler(this.pic_RightRemocon_MouseDown);
          }

      /// <summary>
      /// Builds a fresh dialog with its own newly loaded images, then takes over only the two
      /// counters from paramClass; mImgFlag starts all false and every box starts in its up image.
      /// </summary>
      public Dlg_SetBluetoothRemocon( Dlg_SetBluetoothRemocon paramClass )
          {
          // 이 호출은 Windows Form 디자이너에 필요합니다.
          InitializeComponent();

          this.StartPosition = FormStartPosition.CenterParent;
          this.SetBounds(0, 0, 330, 400);
          this.BackgroundImage = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/BTRemoconKey_Set_DlgBG.png");

          this.pic_OK.SetBounds(103, 338, 102, 39);
          this.pic_Cancel.SetBounds(215, 338, 102, 39);

          img_remocon[(int)RCButtons.L1_BTNUP] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_L1_BTNUP.png");
          img_remocon[(int)RCButtons.L1_BTNDOWN] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_L1_BTNDOWN.png");
          img_remocon[(int)RCButtons.L2_BTNUP] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_L2_BTNUP.png");
          img_remocon[(int)RCButtons.L2_BTNDOWN] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_L2_BTNDOWN.png");
          img_remocon[(int)RCButtons.UP_BTNUP] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_UP_BTNUP.png");
          img_remocon[(int)RCButtons.UP_BTNDOWN] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_UP_BTNDOWN.png");
          img_remocon[(int)RCButtons.DOWN_BTNUP] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_DOWN_BTNUP.png");
          img_remocon[(int)RCButtons.DOWN_BTNDOWN] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_DOWN_BTNDOWN.png");
          img_remocon[(int)RCButtons.LEFT_BTNUP] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_LEFT_BTNUP.png");
          img_remocon[(int)RCButtons.LEFT_BTNDOWN] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_LEFT_BTNDOWN.png");
          img_remocon[(int)RCButtons.RIGHT_BTNUP] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_RIGHT_BTNUP.png");
          img_remocon[(int)RCButtons.RIGHT_BTNDOWN] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_RIGHT_BTNDOWN.png");
          img_remocon[(int)RCButtons.R1_BTNUP] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_R1_BTNUP.png");
          img_remocon[(int)RCButtons.R1_BTNDOWN] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_R1_BTNDOWN.png");
          img_remocon[(int)RCButtons.R2_BTNUP] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_R2_BTNUP.png");
          img_remocon[(int)RCButtons.R2_BTNDOWN] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_R2_BTNDOWN.png");
          img_remocon[(int)RCButtons.V_BTNUP] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_V_BTNUP.png");
          img_remocon[(int)RCButtons.V_BTNDOWN] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_V_BTNDOWN.png");
          img_remocon[(int)RCButtons.E_BTNUP] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_E_BTNUP.png");
          img_remocon[(int)RCButtons.E_BTNDOWN] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_E_BTNDOWN.png");
          img_remocon[(int)RCButtons.O_BTNUP] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_O_BTNUP.png");
          img_remocon[(int)RCButtons.O_BTNDOWN] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_O_BTNDOWN.png");
          img_remocon[(int)RCButtons.X_BTNUP] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_X_BTNUP.png");
          img_remocon[(int)RCButtons.X_BTNDOWN] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Remocon_BT_X_BTNDOWN.png");

          picBtnL1.Image = img_remocon[(int)RCButtons.L1_BTNUP];
          picBtnL2.Image = img_remocon[(int)RCButtons.L2_BTNUP];
          picBtnUp.Image = img_remocon[(int)RCButtons.UP_BTNUP];
          picBtnLeft.Image = img_remocon[(int)RCButtons.LEFT_BTNUP];
          picBtnRight.Image = img_remocon[(int)RCButtons.RIGHT_BTNUP];
          picBtnDown.Image = img_remocon[(int)RCButtons.DOWN_BTNUP];
          picBtnR1.Image = img_remocon[(int)RCButtons.R1_BTNUP];
          picBtnR2.Image = img_remocon[(int)RCButtons.R2_BTNUP];
          picBtnV.Image = img_remocon[(int)RCButtons.V_BTNUP];
          picBtnE.Image = img_remocon[(int)RCButtons.E_BTNUP];
          picBtnO.Image = img_remocon[(int)RCButtons.O_BTNUP];
          picBtnX.Image = img_remocon[(int)RCButtons.X_BTNUP];


          picBtnL1.MouseDown += new MouseEventHandler(this.pic_LeftRemocon_MouseDown);
          picBtnL2.MouseDown += new MouseEventHandler(this.pic_LeftRemocon_MouseDown);
          picBtnUp.MouseDown += new MouseEventHandler(this.pic_LeftRemocon_MouseDown);
          picBtnDown.MouseDown += new MouseEventHandler(this.pic_LeftRemocon_MouseDown);
          picBtnLeft.MouseDown += new MouseEventHandler(this.pic_LeftRemocon_MouseDown);
          picBtnRight.MouseDown += new MouseEventHandler(this.pic_LeftRemocon_MouseDown);
          picBtnR1.MouseDown += new MouseEventHandler(this.pic_RightRemocon_MouseDown);
          picBtnR2.MouseDown += new MouseEventHandler(this.pic_RightRemocon_MouseDown);
          picBtnV.MouseDown += new MouseEventHandler(this.pic_RightRemocon_MouseDown);
          picBtnE.MouseDown += new MouseEventHandler(this.pic_RightRemocon_MouseDown);
          picBtnO.MouseDown += new MouseEventHandler(this.pic_RightRemocon_MouseDown);
          picBtnX.MouseDown += new MouseEventHandler(this.pic_RightRemocon_MouseDown);
          // Copied after the setup above so the new instance's press limits continue from the
          // source dialog's counts.
          this.DirectionCnt = paramClass.DirectionCnt;
          this.PressedKeyCnt = paramClass.PressedKeyCnt;
          }
      #endregion Constructor
      /// <summary>
      /// Marks every key press it receives as handled, so the key character is discarded.
      /// </summary>
      private void CommboKeyPress(object sender, KeyPressEventArgs e)
          {
          e.Handled = true;
          }

      /// <summary>
      /// Toggles the clicked left-side button: an up button becomes pressed only while fewer than
      /// two buttons are pressed, and a pressed button is always released, each step updating its
      /// image, its mImgFlag slot and PressedKeyCnt together.
      /// </summary>
      protected void pic_LeftRemocon_MouseDown(object sender, MouseEventArgs e)
          {
          if (sender == this.picBtnL1)
              {
              // Press needs PressedKeyCnt below 2; release needs PressedKeyCnt at most 2, which
              // holds for any count the handlers produce. With L1 and R1 pressed (count 2),
              // clicking L2 changes nothing.
              if (this.picBtnL1.Image == img_remocon[(int)RCButtons.L1_BTNUP] && PressedKeyCnt < 2)
                  {
                  this.picBtnL1.Image = img_remocon[(int)RCButtons.L1_BTNDOWN];
                  this.mImgFlag[(int)ButtonFlag.L1_BTNDOWN] = true;
                  PressedKeyCnt++;
                  }
              else if (this.picBtnL1.Image == img_remocon[(int)RCButtons.L1_BTNDOWN] && PressedKeyCnt <= 2)
                  {
                  this.picBtnL1.Image = img_remocon[(int)RCButtons.L1_BTNUP];
                  this.mImgFlag[(int)ButtonFlag.L1_BTNDOWN] = false;
                  PressedKeyCnt--;
                  }
              }
          else if (sender == this.picBtnL2)
              {
              if (this.picBtnL2.Image == img_remocon[(int)RCButtons.L2_BTNUP] && PressedKeyCnt < 2)
                  {
                  this.picBtnL2.Image = img_remocon[(int)RCButtons.L2_BTNDOWN];
                  this.mImgFlag[(int)ButtonFlag.L2_BTNDOWN] = true;
                  PressedKeyCnt++;
                  }
              else if (this.picBtnL2.Image == img_remocon[(int)RCButtons.L2_BTNDOWN] && PressedKeyCnt <= 2)
                  {
                  this.picBtnL2.Image = img_remocon[(int)RCButtons.L2_BTNUP];
                  this.mImgFlag[(int)ButtonFlag.L2_BTNDOWN] = false;
                  PressedKeyCnt--;
                  }
              }
          else if (sender == this.picBtnUp)
              {
              // Direction buttons also need DirectionCnt false to be pressed. Example: with Up
              // pressed (count 1, DirectionCnt true), clicking Left does nothing; clicking Up
              // again releases it (count 0, DirectionCnt false), and then Left can be pressed.
              if (this.picBtnUp.Image == img_remocon[(int)RCButtons.UP_BTNUP] && PressedKeyCnt < 2 && !DirectionCnt)
                  {
                  this.picBtnUp.Image = img_remocon[(int)RCButtons.UP_BTNDOWN];
                  this.mImgFlag[(int)ButtonFlag.UP_BTNDOWN] = true;
                  PressedKeyCnt++;
                  DirectionCnt = true;
                  }
              else if (this.picBtnUp.Image == img_remocon[(int)RCButtons.UP_BTNDOWN] && PressedKeyCnt <= 2)
                  {
                  this.picBtnUp.Image = img_remocon[(int)RCButtons.UP_BTNUP];
                  this.mImgFlag[(int)ButtonFlag.UP_BTNDOWN] = false;
                  PressedKeyCnt--;
                  DirectionCnt = false;
                  }
              }
          else if (sender == this.picBtnLeft)
              {
              if (this.picBtnLeft.Image == img_remocon[(int)RCButtons.LEFT_BTNUP] && PressedKeyCnt < 2 && !DirectionCnt)
                  {
                  this.picBtnLeft.Image = img_remocon[(int)RCButtons.LEFT_BTNDOWN];
                  this.mImgFlag[(int)ButtonFlag.LEFT_BTNDOWN] = true;
                  PressedKeyCnt++;
                  DirectionCnt = true;
                  }
              else if (this.picBtnLeft.Image == img_remocon[(int)RCButtons.LEFT_BTNDOWN] && PressedKeyCnt <= 2)
                  {
                  this.picBtnLeft.Image = img_remocon[(int)RCButtons.LEFT_BTNUP];
                  this.mImgFlag[(int)ButtonFlag.LEFT_BTNDOWN] = false;
                  PressedKeyCnt--;
                  DirectionCnt = false;
                  }
              }
          else if (sender == this.picBtnRight)
              {
              if (this.picBtnRight.Image == img_remocon[(int)RCButtons.RIGHT_BTNUP] && PressedKeyCnt < 2 && !DirectionCnt)
                  {
                  this.picBtnRight.Image = img_remocon[(int)RCButtons.RIGHT_BTNDOWN];
                  this.mImgFlag[(int)ButtonFlag.RIGHT_BTNDOWN] = true;
                  PressedKeyCnt++;
                  DirectionCnt = true;
                  }
              else if (this.picBtnRight.Image == img_remocon[(int)RCButtons.RIGHT_BTNDOWN] && PressedKeyCnt <= 2)
                  {
                  this.picBtnRight.Image = img_remocon[(int)RCButtons.RIGHT_BTNUP];
                  this.mImgFlag[(int)ButtonFlag.RIGHT_BTNDOWN] = false;
                  PressedKeyCnt--;
                  DirectionCnt = false;
                  }
              }
          else if (sender == this.picBtnDown)
              {
              if (this.picBtnDown.Image == img_remocon[(int)RCButtons.DOWN_BTNUP] && PressedKeyCnt < 2 && !DirectionCnt)
                  {
                  this.picBtnDown.Image = img_remocon[(int)RCButtons.DOWN_BTNDOWN];
                  this.mImgFlag[(int)ButtonFlag.DOWN_BTNDOWN] = true;
                  PressedKeyCnt++;
                  DirectionCnt = true;
                  }
              else if (this.picBtnDown.Image == img_remocon[(int)RCButtons.DOWN_BTNDOWN] && PressedKeyCnt <= 2)
                  {
                  this.picBtnDown.Image = img_remocon[(int)RCButtons.DOWN_BTNUP];
                  this.mImgFlag[(int)ButtonFlag.DOWN_BTNDOWN] = false;
                  PressedKeyCnt--;
                  DirectionCnt = false;
                  }
              }
          }

      /// <summary>
      /// Same toggle rules as the left handler for R1, R2, V, E, O and X, without the direction
      /// lock, so any two of these, or one plus a left-side button, may be pressed together.
      /// </summary>
      protected void pic_RightRemocon_MouseDown(object sender, MouseEventArgs e)
          {
          if (sender == this.picBtnR1)
              {
              // Example: with Up and V pressed (count 2), clicking R1 is ignored; clicking V
              // releases it (count 1), after which R1 can be pressed and the count returns to 2.
              if (this.picBtnR1.Image == img_remocon[(int)RCButtons.R1_BTNUP] && PressedKeyCnt < 2)
                  {
                  this.picBtnR1.Image = img_remocon[(int)RCButtons.R1_BTNDOWN];
                  this.mImgFlag[(int)ButtonFlag.R1_BTNDOWN] = true;
                  PressedKeyCnt++;
                  }
              else if (this.picBtnR1.Image == img_remocon[(int)RCButtons.R1_BTNDOWN] && PressedKeyCnt <= 2)
                  {
                  this.picBtnR1.Image = img_remocon[(int)RCButtons.R1_BTNUP];
                  this.mImgFlag[(int)ButtonFlag.R1_BTNDOWN] = false;
                  PressedKeyCnt--;
                  }
              }
          else if (sender == this.picBtnR2)
              {
              if (this.picBtnR2.Image == img_remocon[(int)RCButtons.R2_BTNUP] && PressedKeyCnt < 2)
                  {
                  this.picBtnR2.Image = img_remocon[(int)RCButtons.R2_BTNDOWN];
                  this.mImgFlag[(int)ButtonFlag.R2_BTNDOWN] = true;
                  PressedKeyCnt++;
                  }
              else if (this.picBtnR2.Image == img_remocon[(int)RCButtons.R2_BTNDOWN] && PressedKeyCnt <= 2)
                  {
                  this.picBtnR2.Image = img_remocon[(int)RCButtons.R2_BTNUP];
                  this.mImgFlag[(int)ButtonFlag.R2_BTNDOWN] = false;
                  PressedKeyCnt--;
                  }
              }
          else if (sender == this.picBtnV)
              {
              if (this.picBtnV.Image == img_remocon[(int)RCButtons.V_BTNUP] && PressedKeyCnt < 2)
                  {
                  this.picBtnV.Image = img_remocon[(int)RCButtons.V_BTNDOWN];
                  this.mImgFlag[(int)ButtonFlag.V_BTNDOWN] = true;
                  PressedKeyCnt++;
                  }
              else if (this.picBtnV.Image == img_remocon[(int)RCButtons.V_BTNDOWN] && PressedKeyCnt <= 2)
                  {
                  this.picBtnV.Image = img_remocon[(int)RCButtons.V_BTNUP];
                  this.mImgFlag[(int)ButtonFlag.V_BTNDOWN] = false;
                  PressedKeyCnt--;
                  }
              }
          else if (sender == this.picBtnE)
              {
              if (this.picBtnE.Image == img_remocon[(int)RCButtons.E_BTNUP] && PressedKeyCnt < 2)
                  {
                  this.picBtnE.Image = img_remocon[(int)RCButtons.E_BTNDOWN];
                  this.mImgFlag[(int)ButtonFlag.E_BTNDOWN] = true;
                  PressedKeyCnt++;
                  }
              else if (this.picBtnE.Image == img_remocon[(int)RCButtons.E_BTNDOWN] && PressedKeyCnt <= 2)
                  {
                  this.picBtnE.Image = img_remocon[(int)RCButtons.E_BTNUP];
                  this.mImgFlag[(int)ButtonFlag.E_BTNDOWN] = false;
                  PressedKeyCnt--;
                  }
              }
          else if (sender == this.picBtnO)
              {
              if (this.picBtnO.Image == img_remocon[(int)RCButtons.O_BTNUP] && PressedKeyCnt < 2)
                  {
                  this.picBtnO.Image = img_remocon[(int)RCButtons.O_BTNDOWN];
                  this.mImgFlag[(int)ButtonFlag.O_BTNDOWN] = true;
                  PressedKeyCnt++;
                  }
              else if (this.picBtnO.Image == img_remocon[(int)RCButtons.O_BTNDOWN] && PressedKeyCnt <= 2)
                  {
                  this.picBtnO.Image = img_remocon[(int)RCButtons.O_BTNUP];
                  this.mImgFlag[(int)ButtonFlag.O_BTNDOWN] = false;
                  PressedKeyCnt--;
                  }
              }
          else if (sender == this.picBtnX)
              {
              if (this.picBtnX.Image == img_remocon[(int)RCButtons.X_BTNUP] && PressedKeyCnt < 2)
                  {
                  this.picBtnX.Image = img_remocon[(int)RCButtons.X_BTNDOWN];
                  this.mImgFlag[(int)ButtonFlag.X_BTNDOWN] = true;
                  PressedKeyCnt++;
                  }
              else if (this.picBtnX.Image == img_remocon[(int)RCButtons.X_BTNDOWN] && PressedKeyCnt <= 2)
                  {
                  this.picBtnX.Image = img_remocon[(int)RCButtons.X_BTNUP];
                  this.mImgFlag[(int)ButtonFlag.X_BTNDOWN] = false;
                  PressedKeyCnt--;
                  }
              };
          }

      /// <summary>
      /// The copy keeps PressedKeyCnt and DirectionCnt from this dialog but reloads its own images
      /// and starts with every mImgFlag slot false.
      /// </summary>
      public override Object Clone()
          {
          return new Dlg_SetBluetoothRemocon( this );
          }

      protected override void OnPaint(PaintEventArgs e)
          {
          // The base painting runs first, then the pressed images are reapplied to the picture
          // boxes from mImgFlag.
          base.OnPaint (e);
          RedrawRemocon();
          }

      /// <summary>
      /// Shows the down image on every box whose mImgFlag slot is true; it never sets an up image,
      /// so a box whose flag is false keeps whatever image it already has.
      /// </summary>
      protected void RedrawRemocon()
          {
          // The body does not read i, so each of the 12 passes makes the same assignments and the
          // outcome equals a single pass.
          for (int i = 0; i < 12; i++)
              {
              if (mImgFlag[(int)ButtonFlag.L1_BTNDOWN] == true)
                  {
                  picBtnL1.Image = img_remocon[(int)RCButtons.L1_BTNDOWN];
                  }
              if (mImgFlag[(int)ButtonFlag.L2_BTNDOWN] == true)
                  {
                  picBtnL2.Image = img_remocon[(int)RCButtons.L2_BTNDOWN];
                  }
              if (mImgFlag[(int)ButtonFlag.UP_BTNDOWN] == true)
                  {
                  picBtnUp.Image = img_remocon[(int)RCButtons.UP_BTNDOWN];
                  }
              if (mImgFlag[(int)ButtonFlag.DOWN_BTNDOWN] == true)
                  {
                  picBtnDown.Image = img_remocon[(int)RCButtons.DOWN_BTNDOWN];
                  }
              if (mImgFlag[(int)ButtonFlag.LEFT_BTNDOWN] == true)
                  {
                  picBtnLeft.Image = img_remocon[(int)RCButtons.LEFT_BTNDOWN];
                  }
              if (mImgFlag[(int)ButtonFlag.RIGHT_BTNDOWN] == true)
                  {
                  picBtnRight.Image = img_remocon[(int)RCButtons.RIGHT_BTNDOWN];
                  }
              if (mImgFlag[(int)ButtonFlag.R1_BTNDOWN] == true)
                  {
                  picBtnR1.Image = img_remocon[(int)RCButtons.R1_BTNDOWN];
                  }
              if (mImgFlag[(int)ButtonFlag.R2_BTNDOWN] == true)
                  {
                  picBtnR2.Image = img_remocon[(int)RCButtons.R2_BTNDOWN];
                  }
              if (mImgFlag[(int)ButtonFlag.V_BTNDOWN] == true)
                  {
                  picBtnV.Image = img_remocon[(int)RCButtons.V_BTNDOWN];
                  }
              if (mImgFlag[(int)ButtonFlag.X_BTNDOWN] == true)
                  {
                  picBtnX.Image = img_remocon[(int)RCButtons.X_BTNDOWN];
                  }
              if (mImgFlag[(int)ButtonFlag.E_BTNDOWN] == true)
                  {
                  picBtnE.Image = img_remocon[(int)RCButtons.E_BTNDOWN];
                  }
              if (mImgFlag[(int)ButtonFlag.O_BTNDOWN] == true)
                  {
                  picBtnO.Image = img_remocon[(int)RCButtons.O_BTNDOWN];
                  }
              }
          }

      /// <summary>
      /// Sets the OK result, assigns this dialog to MainFrame.mChip.GetDialog so the chip refers to
      /// the instance holding the chosen buttons in ImgFlag and PressedKeyCnt, then passes the chip
      /// to FunctionDlgRenew before closing.
      /// </summary>
      protected override void pic_OK_Click(object sender, EventArgs e)
          {
          this.DialogResult = DialogResult.OK;
          // GetDialog is assigned before FunctionDlgRenew is called, so the chip already refers to
          // this dialog when it is passed in.
          MainFrame.mChip.GetDialog = this;
          FunctionDlgRenew( MainFrame.mChip );
          this.Close();
          }

      /// <summary>
      /// Enter repeats the OK path step for step; Escape closes without setting DialogResult or
      /// touching MainFrame.mChip; every other key is ignored here.
      /// </summary>
      protected override void form_keydown(object sender, KeyEventArgs e)
          {
          if (e.KeyCode == Keys.Enter)
              {
              this.DialogResult = DialogResult.OK;
              MainFrame.mChip.GetDialog = this;
              FunctionDlgRenew( MainFrame.mChip );
              this.Close();
              }
          else if (e.KeyCode == Keys.Escape)
              {
              // Leaves MainFrame.mChip.GetDialog unchanged, so the chosen buttons are not passed
              // on.
              this.Close();
              }
          }
      }
  }
