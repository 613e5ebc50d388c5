/*
 * Lets the user choose a key combination on a drawn remote by clicking picture boxes that switch
 * between an up image and a down image. Both constructors load paired up/down images into
 * img_remocon, show the up images, and attach the four direction boxes to the left handler and the
 * V, E, O and X boxes to the right handler. Each handler switches a box's image, records its
 * pressed state in mImgFlag, and uses PressedKeyCnt and DirectionCnt to allow at most two keys,
 * only one of them a direction. OnPaint puts the down images back from mImgFlag. OK or Return
 * hands the dialog to MainFrame.mChip before closing.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using NewRogic;

namespace ChipsDialogue
{

	public class Dlg_SetRF8Key : BaseForm
	{
		/// <summary>
		/// Values are cast to int to index img_remocon, so order matters: each button's up image
		/// sits at an even index and its down image at the next odd one, e.g. UP_BTNUP is 4 and
		/// UP_BTNDOWN is 5.
		/// </summary>
		public enum RCButtons
		{
			L1_BTNUP,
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

		/// <summary>
		/// Indexes mImgFlag and is ordered differently from RCButtons, so the two enums can't be
		/// swapped: ButtonFlag.L1_BTNDOWN is 2 while RCButtons.L1_BTNDOWN is 1.
		/// </summary>
		public enum ButtonFlag
		{
			L2_BTNDOWN,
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
		}

		#region Useful variable for modifying remocon button
		/// <summary>
		/// Holds 24 slots, one for each RCButtons value. The handlers tell up from down by
		/// comparing a box's Image reference with these entries, so a box's image must come from
		/// this array for switching to work.
		/// </summary>
		private System.Drawing.Image[] img_remocon = new System.Drawing.Image[24];
		/// <summary>
		/// Holds 12 slots, one for each ButtonFlag value; true means that button is currently shown
		/// pressed.
		/// </summary>
		private bool[] mImgFlag = new bool[12];

		/// <summary>
		/// Returns the array itself, not a copy, so callers that write to it change what this
		/// dialog shows.
		/// </summary>
		public Image[] ImgRemocon { get { return img_remocon; } }
		public bool[] ImgFlag { get { return mImgFlag; } }

		/// <summary>
		/// Number of buttons currently pressed. The handlers only press a key while this is below
		/// 2.
		/// </summary>
		public int PressedKeyCnt;
		/// <summary>
		/// True while one of the four direction keys is pressed. It blocks pressing a second
		/// direction key.
		/// </summary>
		public bool DirectionCnt;
		#endregion
		public System.Windows.Forms.PictureBox picBtnUp;
		public System.Windows.Forms.PictureBox picBtnLeft;
		public System.Windows.Forms.PictureBox picBtnRight;
		public System.Windows.Forms.PictureBox picBtnDown;
		public System.Windows.Forms.PictureBox picBtnV;
 		public System.Windows.Forms.PictureBox picBtnE;
		public System.Windows.Forms.PictureBox picBtnO;
		public System.Windows.Forms.PictureBox picBtnX;
		public PictureBox picBtnL1;
		public PictureBox picBtnR1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// InitializeComponent runs first, so the picture boxes exist before their bounds, images
		/// and handlers are set below.
		/// </summary>
		public Dlg_SetRF8Key()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			StartPosition = FormStartPosition.CenterParent;

			// Sets the window to 330 by 400, matching the size the background image is drawn for.
			this.SetBounds(0, 0, 330, 400);
			this.BackgroundImage = (Image)MainFrame.mResource.GetObject("BTRemoconKey_Set_DlgBG");

			// OK/Cancel Button SetBounds Set
			pic_OK.SetBounds(103, 338, 102, 39);
			// These two calls run after InitializeComponent and replace the designer locations, so
			// OK ends up at x 103 and Cancel at x 215.
			pic_Cancel.SetBounds(215, 338, 102, 39);

			//Registry BT_RC Button  
			img_remocon[(int)RCButtons.L2_BTNUP] = (Image)MainFrame.mResource.GetObject("Remocon_BT_L2_BTNUP");
			// Each up/down pair is stored under its RCButtons index. Any index not assigned here
			// stays null.
			img_remocon[(int)RCButtons.L2_BTNDOWN] = (Image)MainFrame.mResource.GetObject("Remocon_BT_L2_BTNDOWN");
			img_remocon[(int)RCButtons.L1_BTNUP] = (Image)MainFrame.mResource.GetObject("Remocon_BT_L_BTNUP");
			img_remocon[(int)RCButtons.L1_BTNDOWN] = (Image)MainFrame.mResource.GetObject("Remocon_BT_L_BTNDOWN");
			img_remocon[(int)RCButtons.R1_BTNUP] = (Image)MainFrame.mResource.GetObject("Remocon_BT_R_BTNUP");
			img_remocon[(int)RCButtons.R1_BTNDOWN] = (Image)MainFrame.mResource.GetObject("Remocon_BT_R_BTNDOWN");
			img_remocon[(int)RCButtons.R2_BTNUP] = (Image)MainFrame.mResource.GetObject("Remocon_BT_R2_BTNUP");
			img_remocon[(int)RCButtons.R2_BTNDOWN] = (Image)MainFrame.mResource.GetObject("Remocon_BT_R2_BTNDOWN");
			img_remocon[(int)RCButtons.UP_BTNUP] = (Image)MainFrame.mResource.GetObject("Remocon_BT_1_Up");
			img_remocon[(int)RCButtons.UP_BTNDOWN] = (Image)MainFrame.mResource.GetObject("Remocon_BT_1_Down");
			img_remocon[(int)RCButtons.DOWN_BTNUP] = (Image)MainFrame.mResource.GetObject("Remocon_BT_2_Up");
			img_remocon[(int)RCButtons.DOWN_BTNDOWN] = (Image)MainFrame.mResource.GetObject("Remocon_BT_2_Down");
			img_remocon[(int)RCButtons.LEFT_BTNUP] = (Image)MainFrame.mResource.GetObject("Remocon_BT_3_Up");
			img_remocon[(int)RCButtons.LEFT_BTNDOWN] = (Image)MainFrame.mResource.GetObject("Remocon_BT_3_Down");
			img_remocon[(int)RCButtons.RIGHT_BTNUP] = (Image)MainFrame.mResource.GetObject("Remocon_BT_4_Up");
			img_remocon[(int)RCButtons.RIGHT_BTNDOWN] = (Image)MainFrame.mResource.GetObject("Remocon_BT_4_Down");
			img_remocon[(int)RCButtons.V_BTNUP] = (Image)MainFrame.mResource.GetObject("Remocon_BT_5_Up");
			img_remocon[(int)RCButtons.V_BTNDOWN] = (Image)MainFrame.mResource.GetObject("Remocon_BT_5_Down");
			img_remocon[(int)RCButtons.E_BTNUP] = (Image)MainFrame.mResource.GetObject("Remocon_BT_7_Up");
			img_remocon[(int)RCButtons.E_BTNDOWN] = (Image)MainFrame.mResource.GetObject("Remocon_BT_7_Down");
			img_remocon[(int)RCButtons.O_BTNUP] = (Image)MainFrame.mResource.GetObject("Remocon_BT_8_Up");
			img_remocon[(int)RCButtons.O_BTNDOWN] = (Image)MainFrame.mResource.GetObject("Remocon_BT_8_Down");
			img_remocon[(int)RCButtons.X_BTNUP] = (Image)MainFrame.mResource.GetObject("Remocon_BT_6_Up");
			img_remocon[(int)RCButtons.X_BTNDOWN] = (Image)MainFrame.mResource.GetObject("Remocon_BT_6_Down");

			// Every box starts in the up state, which agrees with mImgFlag being all false on a
			// new instance.
			picBtnL1.Image = img_remocon[(int)RCButtons.L1_BTNUP];
			picBtnUp.Image = img_remocon[(int)RCButtons.UP_BTNUP];
			picBtnLeft.Image = img_remocon[(int)RCButtons.LEFT_BTNUP];
			picBtnRight.Image = img_remocon[(int)RCButtons.RIGHT_BTNUP];
			picBtnDown.Image = img_remocon[(int)RCButtons.DOWN_BTNUP];
			// L1 and R1 get images but are hidden, so only the direction, V, E, O and X boxes can
			// be clicked.
			picBtnL1.Visible = false;
			picBtnR1.Image = img_remocon[(int)RCButtons.R1_BTNUP];
			picBtnV.Image = img_remocon[(int)RCButtons.V_BTNUP];
			picBtnE.Image = img_remocon[(int)RCButtons.E_BTNUP];
			picBtnO.Image = img_remocon[(int)RCButtons.O_BTNUP];
			picBtnX.Image = img_remocon[(int)RCButtons.X_BTNUP];
			picBtnR1.Visible = false;

			//Registry MouseDown Event
			picBtnUp.MouseDown += new MouseEventHandler(pic_LeftRemocon_MouseDown);
			// A box gets its handler only through these subscriptions. A box missing here never
			// changes state when clicked.
			picBtnDown.MouseDown += new MouseEventHandler(pic_LeftRemocon_MouseDown);
			picBtnLeft.MouseDown += new MouseEventHandler(pic_LeftRemocon_MouseDown);
			picBtnRight.MouseDown += new MouseEventHandler(pic_LeftRemocon_MouseDown);
			picBtnV.MouseDown += new MouseEventHandler(pic_RightRemocon_MouseDown);
			picBtnE.MouseDown += new MouseEventHandler(pic_RightRemocon_MouseDown);
			picBtnO.MouseDown += new MouseEventHandler(pic_RightRemocon_MouseDown);
			picBtnX.MouseDown += new MouseEventHandler(pic_RightRemocon_MouseDown);
		}

		/// <summary>
		/// Builds a dialog in the same way as the default constructor, but loads its images under a
		/// different set of resource names.
		/// </summary>
		public Dlg_SetRF8Key(Dlg_SetRF8Key paramClass)
		{
			InitializeComponent();

			StartPosition = FormStartPosition.CenterParent;

			this.SetBounds(0, 0, 330, 400);
			this.BackgroundImage = (Image)MainFrame.mResource.GetObject("BTRemoconKey_Set_DlgBG");

			// OK/Cancel Button SetBounds Set
			pic_OK.SetBounds(103, 338, 102, 39);
			pic_Cancel.SetBounds(215, 338, 102, 39);

			//Registry BT_RC Button  
			img_remocon[(int)RCButtons.L1_BTNUP] = (Image)MainFrame.mResource.GetObject("Remocon_BT_L1_BTNUP");
			img_remocon[(int)RCButtons.L1_BTNDOWN] = (Image)MainFrame.mResource.GetObject("Remocon_BT_L1_BTNDOWN");
			img_remocon[(int)RCButtons.UP_BTNUP] = (Image)MainFrame.mResource.GetObject("Remocon_BT_UP_BTNUP");
			img_remocon[(int)RCButtons.UP_BTNDOWN] = (Image)MainFrame.mResource.GetObject("Remocon_BT_UP_BTNDOWN");
			img_remocon[(int)RCButtons.DOWN_BTNUP] = (Image)MainFrame.mResource.GetObject("Remocon_BT_DOWN_BTNUP");
			img_remocon[(int)RCButtons.DOWN_BTNDOWN] = (Image)MainFrame.mResource.GetObject("Remocon_BT_DOWN_BTNDOWN");
			img_remocon[(int)RCButtons.LEFT_BTNUP] = (Image)MainFrame.mResource.GetObject("Remocon_BT_LEFT_BTNUP");
			img_remocon[(int)RCButtons.LEFT_BTNDOWN] = (Image)MainFrame.mResource.GetObject("Remocon_BT_LEFT_BTNDOWN");
			img_remocon[(int)RCButtons.RIGHT_BTNUP] = (Image)MainFrame.mResource.GetObject("Remocon_BT_RIGHT_BTNUP");
			img_remocon[(int)RCButtons.RIGHT_BTNDOWN] = (Image)MainFrame.mResource.GetObject("Remocon_BT_RIGHT_BTNDOWN");
			img_remocon[(int)RCButtons.R1_BTNUP] = (Image)MainFrame.mResource.GetObject("Remocon_BT_R1_BTNUP");
			img_remocon[(int)RCButtons.R1_BTNDOWN] = (Image)MainFrame.mResource.GetObject("Remocon_BT_R1_BTNDOWN");
			img_remocon[(int)RCButtons.V_BTNUP] = (Image)MainFrame.mResource.GetObject("Remocon_BT_V_BTNUP");
			img_remocon[(int)RCButtons.V_BTNDOWN] = (Image)MainFrame.mResource.GetObject("Remocon_BT_V_BTNDOWN");
			img_remocon[(int)RCButtons.E_BTNUP] = (Image)MainFrame.mResource.GetObject("Remocon_BT_E_BTNUP");
			img_remocon[(int)RCButtons.E_BTNDOWN] = (Image)MainFrame.mResource.GetObject("Remocon_BT_E_BTNDOWN");
			img_remocon[(int)RCButtons.O_BTNUP] = (Image)MainFrame.mResource.GetObject("Remocon_BT_O_BTNUP");
			img_remocon[(int)RCButtons.O_BTNDOWN] = (Image)MainFrame.mResource.GetObject("Remocon_BT_O_BTNDOWN");
			img_remocon[(int)RCButtons.X_BTNUP] = (Image)MainFrame.mResource.GetObject("Remocon_BT_X_BTNUP");
			img_remocon[(int)RCButtons.X_BTNDOWN] = (Image)MainFrame.mResource.GetObject("Remocon_BT_X_BTNDOWN");

			picBtnL1.Image = img_remocon[(int)RCButtons.L1_BTNUP];
			picBtnUp.Image = img_remocon[(int)RCButtons.UP_BTNUP];
			picBtnLeft.Image = img_remocon[(int)RCButtons.LEFT_BTNUP];
			picBtnRight.Image = img_remocon[(int)RCButtons.RIGHT_BTNUP];
			picBtnDown.Image = img_remocon[(int)RCButtons.DOWN_BTNUP];
			picBtnL1.Visible = false;
			picBtnR1.Image = img_remocon[(int)RCButtons.R1_BTNUP];
			picBtnV.Image = img_remocon[(int)RCButtons.V_BTNUP];
			picBtnE.Image = img_remocon[(int)RCButtons.E_BTNUP];
			picBtnO.Image = img_remocon[(int)RCButtons.O_BTNUP];
			picBtnX.Image = img_remocon[(int)RCButtons.X_BTNUP];
			picBtnR1.Visible = false;

			//Registry MouseDown Event
			picBtnUp.MouseDown += new MouseEventHandler(pic_LeftRemocon_MouseDown);
			picBtnDown.MouseDown += new MouseEventHandler(pic_LeftRemocon_MouseDown);
			picBtnLeft.MouseDown += new MouseEventHandler(pic_LeftRemocon_MouseDown);
			picBtnRight.MouseDown += new MouseEventHandler(pic_LeftRemocon_MouseDown);
			picBtnV.MouseDown += new MouseEventHandler(pic_RightRemocon_MouseDown);
			picBtnE.MouseDown += new MouseEventHandler(pic_RightRemocon_MouseDown);
			picBtnO.MouseDown += new MouseEventHandler(pic_RightRemocon_MouseDown);
			picBtnX.MouseDown += new MouseEventHandler(pic_RightRemocon_MouseDown);

			//Registry FunctionSetClass
			DirectionCnt = paramClass.DirectionCnt;
			// Only the two counters are carried over from paramClass; mImgFlag starts all false,
			// so every box is drawn up.
			PressedKeyCnt = paramClass.PressedKeyCnt;
		}

		/// <summary>
		/// Marking the key press as handled stops the character from reaching a control that has
		/// this handler attached.
		/// </summary>
		private void CommboKeyPress(object sender, KeyPressEventArgs e) // Control Event for Preventing Input String
		{
			e.Handled = true;
		}

		/// <summary>
		/// Works as a toggle for the direction keys and L1. The first branch presses a key when its
		/// up image is showing and fewer than two keys are down. The second releases a key when its
		/// down image is showing. If neither matches, the click does nothing.
		/// </summary>
		protected void pic_LeftRemocon_MouseDown(object sender, MouseEventArgs e)
		{
			if (sender == picBtnL1)
			{
				// Example: with PressedKeyCnt at 2 and L1 up, the first test fails on the count
				// and the second fails on the image, so nothing changes.
				if (picBtnL1.Image == img_remocon[(int)RCButtons.L1_BTNUP] && PressedKeyCnt < 2) // On
				{
					picBtnL1.Image = img_remocon[(int)RCButtons.L1_BTNDOWN];
					mImgFlag[(int)ButtonFlag.L1_BTNDOWN] = true;
					PressedKeyCnt += 1;
				}
				else if (picBtnL1.Image == img_remocon[(int)RCButtons.L1_BTNDOWN] && PressedKeyCnt <= 2) // Off
				{
					picBtnL1.Image = img_remocon[(int)RCButtons.L1_BTNUP];
					mImgFlag[(int)ButtonFlag.L1_BTNDOWN] = false;
					PressedKeyCnt -= 1;
				}
			}
			else if (sender == picBtnUp)
			{
				// Also needs DirectionCnt false, so after Up is pressed a click on Left, Right or
				// Down is ignored until Up is released.
				if (picBtnUp.Image == img_remocon[(int)RCButtons.UP_BTNUP] && PressedKeyCnt < 2 && DirectionCnt == false) // On
				{
					picBtnUp.Image = img_remocon[(int)RCButtons.UP_BTNDOWN];
					mImgFlag[(int)ButtonFlag.UP_BTNDOWN] = true;
					PressedKeyCnt += 1;
					DirectionCnt = true;
				}
				else if (picBtnUp.Image == img_remocon[(int)RCButtons.UP_BTNDOWN] && PressedKeyCnt <= 2) // Off
				{
					// Releasing clears DirectionCnt so that another direction key can be pressed,
					// and lowers the count. Example: Up and V pressed gives 2; releasing Up gives
					// 1.
					picBtnUp.Image = img_remocon[(int)RCButtons.UP_BTNUP];
					mImgFlag[(int)ButtonFlag.UP_BTNDOWN] = false;
					PressedKeyCnt -= 1;
					DirectionCnt = false;
				}
			}
			else if (sender == picBtnLeft)
			{
				// Same rule as Up: needs a free slot and no other direction key pressed.
				if (picBtnLeft.Image == img_remocon[(int)RCButtons.LEFT_BTNUP] && PressedKeyCnt < 2 && DirectionCnt == false) // On
				{
					picBtnLeft.Image = img_remocon[(int)RCButtons.LEFT_BTNDOWN];
					mImgFlag[(int)ButtonFlag.LEFT_BTNDOWN] = true;
					PressedKeyCnt += 1;
					DirectionCnt = true;
				}
				else if (picBtnLeft.Image == img_remocon[(int)RCButtons.LEFT_BTNDOWN] && PressedKeyCnt <= 2) // Off
				{
					picBtnLeft.Image = img_remocon[(int)RCButtons.LEFT_BTNUP];
					mImgFlag[(int)ButtonFlag.LEFT_BTNDOWN] = false;
					PressedKeyCnt -= 1;
					DirectionCnt = false;
				}
			}
			else if (sender == picBtnRight)
			{
				// Same rule as Up, applied to the Right box.
				if (picBtnRight.Image == img_remocon[(int)RCButtons.RIGHT_BTNUP] && PressedKeyCnt < 2 && DirectionCnt == false) // On
				{
					picBtnRight.Image = img_remocon[(int)RCButtons.RIGHT_BTNDOWN];
					mImgFlag[(int)ButtonFlag.RIGHT_BTNDOWN] = true;
					PressedKeyCnt += 1;
					DirectionCnt = true;
				}
				else if (picBtnRight.Image == img_remocon[(int)RCButtons.RIGHT_BTNDOWN] && PressedKeyCnt <= 2) // Off
				{
					picBtnRight.Image = img_remocon[(int)RCButtons.RIGHT_BTNUP];
					mImgFlag[(int)ButtonFlag.RIGHT_BTNDOWN] = false;
					PressedKeyCnt -= 1;
					DirectionCnt = false;
				}
			}
			else if (sender == picBtnDown)
			{
				// Same rule as Up, applied to the Down box.
				if (picBtnDown.Image == img_remocon[(int)RCButtons.DOWN_BTNUP] && PressedKeyCnt < 2 && DirectionCnt == false) // On
				{
					picBtnDown.Image = img_remocon[(int)RCButtons.DOWN_BTNDOWN];
					mImgFlag[(int)ButtonFlag.DOWN_BTNDOWN] = true;
					PressedKeyCnt += 1;
					DirectionCnt = true;
				}
				else if (picBtnDown.Image == img_remocon[(int)RCButtons.DOWN_BTNDOWN] && PressedKeyCnt <= 2) // Off
				{
					picBtnDown.Image = img_remocon[(int)RCButtons.DOWN_BTNUP];
					mImgFlag[(int)ButtonFlag.DOWN_BTNDOWN] = false;
					PressedKeyCnt -= 1;
					DirectionCnt = false;
				}
			}
		}

		/// <summary>
		/// Same toggle as the left handler for R1, V, E, O and X, but without the direction check.
		/// So V and X together are allowed, while a third key is refused once PressedKeyCnt reaches
		/// 2.
		/// </summary>
		protected void pic_RightRemocon_MouseDown(object sender, MouseEventArgs e)
		{
			if (sender == picBtnR1)
			{
				// Pressing needs fewer than two keys down; releasing only needs the down image to
				// be showing.
				if (picBtnR1.Image == img_remocon[(int)RCButtons.R1_BTNUP] && PressedKeyCnt < 2) // On
				{
					picBtnR1.Image = img_remocon[(int)RCButtons.R1_BTNDOWN];
					mImgFlag[(int)ButtonFlag.R1_BTNDOWN] = true;
					PressedKeyCnt += 1;
				}
				else if (picBtnR1.Image == img_remocon[(int)RCButtons.R1_BTNDOWN] && PressedKeyCnt <= 2) // Off
				{
					picBtnR1.Image = img_remocon[(int)RCButtons.R1_BTNUP];
					mImgFlag[(int)ButtonFlag.R1_BTNDOWN] = false;
					PressedKeyCnt -= 1;
				}
			}
			else if (sender == picBtnV)
			{
				if (picBtnV.Image == img_remocon[(int)RCButtons.V_BTNUP] && PressedKeyCnt < 2) // On
				{
					picBtnV.Image = img_remocon[(int)RCButtons.V_BTNDOWN];
					mImgFlag[(int)ButtonFlag.V_BTNDOWN] = true;
					PressedKeyCnt += 1;
				}
				else if (picBtnV.Image == img_remocon[(int)RCButtons.V_BTNDOWN] && PressedKeyCnt <= 2) // Off
				{
					picBtnV.Image = img_remocon[(int)RCButtons.V_BTNUP];
					mImgFlag[(int)ButtonFlag.V_BTNDOWN] = false;
					PressedKeyCnt -= 1;
				}
			}
			else if (sender == picBtnE)
			{
				if (picBtnE.Image == img_remocon[(int)RCButtons.E_BTNUP] && PressedKeyCnt < 2) // On
				{
					picBtnE.Image = img_remocon[(int)RCButtons.E_BTNDOWN];
					mImgFlag[(int)ButtonFlag.E_BTNDOWN] = true;
					PressedKeyCnt += 1;
				}
				else if (picBtnE.Image == img_remocon[(int)RCButtons.E_BTNDOWN] && PressedKeyCnt <= 2) // Off
				{
					picBtnE.Image = img_remocon[(int)RCButtons.E_BTNUP];
					mImgFlag[(int)ButtonFlag.E_BTNDOWN] = false;
					PressedKeyCnt -= 1;
				}
			}
			else if (sender == picBtnO)
			{
				if (picBtnO.Image == img_remocon[(int)RCButtons.O_BTNUP] && PressedKeyCnt < 2) // On
				{
					picBtnO.Image = img_remocon[(int)RCButtons.O_BTNDOWN];
					mImgFlag[(int)ButtonFlag.O_BTNDOWN] = true;
					PressedKeyCnt += 1;
				}
				else if (picBtnO.Image == img_remocon[(int)RCButtons.O_BTNDOWN] && PressedKeyCnt <= 2) // Off
				{
					picBtnO.Image = img_remocon[(int)RCButtons.O_BTNUP];
					mImgFlag[(int)ButtonFlag.O_BTNDOWN] = false;
					PressedKeyCnt -= 1;
				}
			}
			else if (sender == picBtnX)
			{
				if (picBtnX.Image == img_remocon[(int)RCButtons.X_BTNUP] && PressedKeyCnt < 2) // On
				{
					picBtnX.Image = img_remocon[(int)RCButtons.X_BTNDOWN];
					mImgFlag[(int)ButtonFlag.X_BTNDOWN] = true;
					PressedKeyCnt += 1;
				}
				else if (picBtnX.Image == img_remocon[(int)RCButtons.X_BTNDOWN] && PressedKeyCnt <= 2) // Off
				{
					picBtnX.Image = img_remocon[(int)RCButtons.X_BTNUP];
					mImgFlag[(int)ButtonFlag.X_BTNDOWN] = false;
					PressedKeyCnt -= 1;
				}
			}
		}

		/// <summary>
		/// Copies by calling the copying constructor, so the new dialog has this one's counters but
		/// its own images and flags.
		/// </summary>
		public override object Clone()
		{
			return new Dlg_SetRF8Key(this);
		}

		/// <summary>
		/// After the base painting, puts the pressed images back so boxes flagged in mImgFlag show
		/// their down state.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			RedrawRemocon();
		}
		/// <summary>
		/// Redraw pressed Remocon key Images
		/// </summary>
		protected void RedrawRemocon()
		{
			// Only ever sets down images for flagged buttons; a box whose flag is false keeps
			// whatever image it already has. All twelve checks run again on every pass.
			for (int i = 0; i < 12; i++)
			{
				if (mImgFlag[(int)ButtonFlag.L1_BTNDOWN])
				{
					picBtnL1.Image = img_remocon[(int)RCButtons.L1_BTNDOWN];
				}
				if (mImgFlag[(int)ButtonFlag.UP_BTNDOWN])
				{
					picBtnUp.Image = img_remocon[(int)RCButtons.UP_BTNDOWN];
				}
				if (mImgFlag[(int)ButtonFlag.DOWN_BTNDOWN])
				{
					picBtnDown.Image = img_remocon[(int)RCButtons.DOWN_BTNDOWN];
				}
				if (mImgFlag[(int)ButtonFlag.LEFT_BTNDOWN])
				{
					picBtnLeft.Image = img_remocon[(int)RCButtons.LEFT_BTNDOWN];
				}
				if (mImgFlag[(int)ButtonFlag.RIGHT_BTNDOWN])
				{
					picBtnRight.Image = img_remocon[(int)RCButtons.RIGHT_BTNDOWN];
				}
				if (mImgFlag[(int)ButtonFlag.R1_BTNDOWN])
				{
					picBtnR1.Image = img_remocon[(int)RCButtons.R1_BTNDOWN];
				}
				if (mImgFlag[(int)ButtonFlag.V_BTNDOWN])
				{
					picBtnV.Image = img_remocon[(int)RCButtons.V_BTNDOWN];
				}
				if (mImgFlag[(int)ButtonFlag.X_BTNDOWN])
				{
					picBtnX.Image = img_remocon[(int)RCButtons.X_BTNDOWN];
				}
				if (mImgFlag[(int)ButtonFlag.E_BTNDOWN])
				{
					picBtnE.Image = img_remocon[(int)RCButtons.E_BTNDOWN];
				}
				if (mImgFlag[(int)ButtonFlag.O_BTNDOWN])
				{
					picBtnO.Image = img_remocon[(int)RCButtons.O_BTNDOWN];
				}
			}
		}
		/// <summary>
		/// Key pad confirm button Click event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void pic_OK_Click(object sender, EventArgs e)
		{
			// Sets the result before Close so that a caller of ShowDialog receives OK.
			DialogResult = DialogResult.OK;
			// Stores this dialog on MainFrame.mChip before FunctionDlgRenew runs on that chip, so
			// that call can read this dialog's key state.
			MainFrame.mChip.GetDialog = this;
			FunctionDlgRenew(MainFrame.mChip);
			this.Close();
		}
		/// <summary>
		/// Return repeats the OK steps in the same order. Escape only closes, leaving DialogResult
		/// as this method found it.
		/// </summary>
		protected override void form_keydown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				DialogResult = DialogResult.OK;
				MainFrame.mChip.GetDialog = this;
				FunctionDlgRenew(MainFrame.mChip);
				this.Close();
			}
			else if (e.KeyCode == Keys.Escape)
			{
				this.Close();
			}
		}

		/// <summary>
		/// Frees the designer container only when disposing is true, then always passes the call to
		/// the base form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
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
			this.picBtnL1.Location = new System.Drawing.Point(82, 105);
			this.picBtnL1.Name = "picBtnL1";
			this.picBtnL1.Size = new System.Drawing.Size(31, 16);
			this.picBtnL1.TabIndex = 12;
			this.picBtnL1.TabStop = false;
			// 
			// picBtnR1
			// 
			this.picBtnR1.Location = new System.Drawing.Point(210, 105);
			this.picBtnR1.Name = "picBtnR1";
			this.picBtnR1.Size = new System.Drawing.Size(31, 16);
			this.picBtnR1.TabIndex = 12;
			this.picBtnR1.TabStop = false;
			// 
			// Dlg_SetRF8Key
			// 
			this.ClientSize = new System.Drawing.Size(330, 400);
			this.Controls.Add(this.picBtnL1);
			this.Controls.Add(this.picBtnDown);
			this.Controls.Add(this.picBtnR1);
			this.Controls.Add(this.picBtnX);
			this.Controls.Add(this.picBtnO);
			this.Controls.Add(this.picBtnE);
			this.Controls.Add(this.picBtnUp);
			this.Controls.Add(this.picBtnV);
			this.Controls.Add(this.picBtnRight);
			this.Controls.Add(this.picBtnLeft);
			this.Name = "Dlg_SetRF8Key";
			this.Controls.SetChildIndex(this.picBtnLeft, 0);
			this.Controls.SetChildIndex(this.picBtnRight, 0);
			this.Controls.SetChildIndex(this.picBtnV, 0);
			this.Controls.SetChildIndex(this.picBtnUp, 0);
			this.Controls.SetChildIndex(this.picBtnE, 0);
			this.Controls.SetChildIndex(this.picBtnO, 0);
			this.Controls.SetChildIndex(this.picBtnX, 0);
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
			((System.ComponentModel.ISupportInitialize)(this.picBtnR1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
