/*
 * Lets the user pick a key combination on a picture of a ten-button Bluetooth remote by clicking
 * picture boxes that switch between released and pressed images. Both constructors load the button
 * images into img_remocon, show the released image on every box and send clicks to two MouseDown
 * handlers. The handlers treat the box's current Image reference as its state, allow at most two
 * pressed keys and at most one direction key, and record pressed buttons in mImgFlag. OnPaint
 * reapplies the pressed images from mImgFlag. OK or Enter stores the dialog on MainFrame.mChip
 * through GetDialog and FunctionDlgRenew, then closes; the arrays and PressedKeyCnt stay public so
 * the selection can be read.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NewRogic;

namespace ChipsDialogue {
    public class Dlg_SetBluetoothRemocon10Key : BaseForm {
        /// <summary>
        /// Slot numbers in img_remocon. Each button has its released image at an even slot 2k and
        /// its pressed image at 2k+1, so UP_BTNUP = 4 and UP_BTNDOWN = 5. L2 and R2 have slots but
        /// no picture box in this dialog.
        /// </summary>
        public enum RCButtons {
            L1_BTNUP = 0,
            L1_BTNDOWN = 1,
            L2_BTNUP = 2,
            L2_BTNDOWN = 3,
            UP_BTNUP = 4,
            UP_BTNDOWN = 5,
            RIGHT_BTNUP = 6,
            RIGHT_BTNDOWN = 7,
            DOWN_BTNUP = 8,
            DOWN_BTNDOWN = 9,
            LEFT_BTNUP = 10,
            LEFT_BTNDOWN = 11,
            R1_BTNUP = 12,
            R1_BTNDOWN = 13,
            R2_BTNUP = 14,
            R2_BTNDOWN = 15,
            V_BTNUP = 16,
            V_BTNDOWN = 17,
            O_BTNUP = 18,
            O_BTNDOWN = 19,
            X_BTNUP = 20,
            X_BTNDOWN = 21,
            E_BTNUP = 22,
            E_BTNDOWN = 23
        }

        /// <summary>
        /// Twelve buttons times two states gives 24 slots, indexed by RCButtons. The handlers
        /// compare a picture box's Image reference against these entries, so a box's state is only
        /// recognised while it shows one of these exact Image objects.
        /// </summary>
        private Image[] img_remocon = new Image[24];
        /// <summary>
        /// Pressed state per button. It is indexed in ButtonFlag order (L2 = 0 through LEFT = 11),
        /// not by RCButtons. The MouseDown handlers set and clear it, and RedrawRemocon and ImgFlag
        /// read it.
        /// </summary>
        private bool[] mImgFlag = new bool[12];
        /// <summary>
        /// Number of buttons currently shown pressed. The handlers only press a button while this
        /// is below 2 and decrement it on release, so clicks keep it in the range 0 to 2.
        /// </summary>
        public int PressedKeyCnt = 0;
        /// <summary>
        /// True while one of the four direction buttons is pressed. It blocks pressing a second
        /// direction, so a combination holds at most one direction.
        /// </summary>
        private bool DirectionCnt = false;

        /// <summary>
        /// Index names for mImgFlag. The handlers in this dialog never set entries 0 and 1 (L2 and
        /// R2).
        /// </summary>
        public enum ButtonFlag {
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
            LEFT_BTNDOWN,
        }



        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Public so surrounding code can reach the button boxes. InitializeComponent creates each
        /// one, and the constructors then give it its released image and click handler.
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
        public System.Windows.Forms.PictureBox picBtnR1;

        /// <summary>
        /// InitializeComponent must run first because it creates the picture boxes that the
        /// following lines fill and wire. The SetBounds calls here then replace its positions,
        /// moving pic_OK to x=103 and pic_Cancel to x=215.
        /// </summary>
        public Dlg_SetBluetoothRemocon10Key() {
            InitializeComponent();

            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.SetBounds(0, 0, 330, 400);
            // Image.FromFile throws if the file is missing, so a missing asset stops construction.
            // Each loaded image keeps its file open until it is disposed.
            this.BackgroundImage = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/BTRemoconKey_Set_DlgBG.png");

            this.pic_OK.SetBounds(103, 338, 102, 39);
            this.pic_Cancel.SetBounds(215, 338, 102, 39);

            #region Image list
            // Slots follow RCButtons, not the order of these lines. For example, the pair written
            // to 6/7 becomes the RIGHT images and 22/23 the E images, because the handlers and
            // RedrawRemocon look them up by those indices.
            img_remocon[0] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_L_BTNUP.png");
            img_remocon[1] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_L_BTNDOWN.png");
            img_remocon[2] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_L2_BTNUP.png");
            img_remocon[3] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_L2_BTNDOWN.png");
            img_remocon[4] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_1_UP.png");
            img_remocon[5] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_1_DOWN.png");
            img_remocon[8] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_2_UP.png");
            img_remocon[9] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_2_DOWN.png");
            img_remocon[10] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_3_UP.png");
            img_remocon[11] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_3_DOWN.png");
            img_remocon[6] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_4_UP.png");
            img_remocon[7] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_4_DOWN.png");
            img_remocon[12] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_R_BTNUP.png");
            img_remocon[13] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_R_BTNDOWN.png");
            img_remocon[14] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_R2_BTNUP.png");
            img_remocon[15] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_R2_BTNDOWN.png");
            img_remocon[16] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_5_UP.png");
            img_remocon[17] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_5_DOWN.png");
            img_remocon[22] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_7_UP.png");
            img_remocon[23] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_7_DOWN.png");
            img_remocon[18] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_8_UP.png");
            img_remocon[19] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_8_DOWN.png");
            img_remocon[20] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_6_UP.png");
            img_remocon[21] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_6_DOWN.png");
            #endregion

            #region <10key remocon> begin
            // Every button starts released by showing its even-slot image, which makes the first
            // click on a box take the press branch.
            this.picBtnL1.Image = img_remocon[0];
            this.picBtnUp.Image = img_remocon[4];
            this.picBtnLeft.Image = img_remocon[10];
            this.picBtnRight.Image = img_remocon[6];
            this.picBtnDown.Image = img_remocon[8];
            this.picBtnR1.Image = img_remocon[12];
            this.picBtnV.Image = img_remocon[16];
            this.picBtnE.Image = img_remocon[22];
            this.picBtnO.Image = img_remocon[18];
            this.picBtnX.Image = img_remocon[20];

            // Five boxes share each handler, which tells them apart by comparing sender with these
            // fields. Adding a box therefore also needs a matching branch in the handler.
            this.picBtnL1.MouseDown += new MouseEventHandler(pic_LeftRemocon_MouseDown);
            this.picBtnUp.MouseDown += new MouseEventHandler(pic_LeftRemocon_MouseDown);
            this.picBtnDown.MouseDown += new MouseEventHandler(pic_LeftRemocon_MouseDown);
            this.picBtnLeft.MouseDown += new MouseEventHandler(pic_LeftRemocon_MouseDown);
            this.picBtnRight.MouseDown += new MouseEventHandler(pic_LeftRemocon_MouseDown);

            this.picBtnR1.MouseDown += new MouseEventHandler(pic_RightRemocon_MouseDown);
            this.picBtnV.MouseDown += new MouseEventHandler(pic_RightRemocon_MouseDown);
            this.picBtnE.MouseDown += new MouseEventHandler(pic_RightRemocon_MouseDown);
            this.picBtnO.MouseDown += new MouseEventHandler(pic_RightRemocon_MouseDown);
            this.picBtnX.MouseDown += new MouseEventHandler(pic_RightRemocon_MouseDown);
            #endregion <10key remocon> begin

        }

        /// <summary>
        /// Builds a separate dialog with its own controls and images, loaded from the same folder
        /// under per-button names. Only DirectionCnt and PressedKeyCnt come from paramClass.
        /// mImgFlag and the box images belong to this instance, and every box starts with its
        /// released image.
        /// </summary>
        public Dlg_SetBluetoothRemocon10Key(Dlg_SetBluetoothRemocon10Key paramClass) {
            InitializeComponent();

            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.SetBounds(0, 0, 330, 400);
            this.BackgroundImage = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/BTRemoconKey_Set_DlgBG.png");

            this.pic_OK.SetBounds(103, 338, 102, 39);
            this.pic_Cancel.SetBounds(215, 338, 102, 39);

            #region Image list
            // Slots 2, 3, 14 and 15 (L2 and R2) are not loaded in this path and stay null; Dispose
            // skips null slots.
            img_remocon[0] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_L1_BTNUP.png");
            img_remocon[1] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_L1_BTNDOWN.png");
            img_remocon[4] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_UP_BTNUP.png");
            img_remocon[5] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_UP_BTNDOWN.png");
            img_remocon[8] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_DOWN_BTNUP.png");
            img_remocon[9] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_DOWN_BTNDOWN.png");
            img_remocon[10] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_LEFT_BTNUP.png");
            img_remocon[11] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_LEFT_BTNDOWN.png");
            img_remocon[6] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_RIGHT_BTNUP.png");
            img_remocon[7] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_RIGHT_BTNDOWN.png");
            img_remocon[12] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_R1_BTNUP.png");
            img_remocon[13] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_R1_BTNDOWN.png");
            img_remocon[16] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_V_BTNUP.png");
            img_remocon[17] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_V_BTNDOWN.png");
            img_remocon[22] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_E_BTNUP.png");
            img_remocon[23] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_E_BTNDOWN.png");
            img_remocon[18] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_O_BTNUP.png");
            img_remocon[19] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_O_BTNDOWN.png");
            img_remocon[20] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_X_BTNUP.png");
            img_remocon[21] = System.Drawing.Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_X_BTNDOWN.png");
            #endregion
            #region <10key remocon> begin
            this.picBtnL1.Image = img_remocon[0];
            this.picBtnUp.Image = img_remocon[4];
            this.picBtnLeft.Image = img_remocon[10];
            this.picBtnRight.Image = img_remocon[6];
            this.picBtnDown.Image = img_remocon[8];
            this.picBtnR1.Image = img_remocon[12];
            this.picBtnV.Image = img_remocon[16];
            this.picBtnE.Image = img_remocon[22];
            this.picBtnO.Image = img_remocon[18];
            this.picBtnX.Image = img_remocon[20];

            this.picBtnL1.MouseDown += new MouseEventHandler(pic_LeftRemocon_MouseDown);
            this.picBtnUp.MouseDown += new MouseEventHandler(pic_LeftRemocon_MouseDown);
            this.picBtnDown.MouseDown += new MouseEventHandler(pic_LeftRemocon_MouseDown);
            this.picBtnLeft.MouseDown += new MouseEventHandler(pic_LeftRemocon_MouseDown);
            this.picBtnRight.MouseDown += new MouseEventHandler(pic_LeftRemocon_MouseDown);

            this.picBtnR1.MouseDown += new MouseEventHandler(pic_RightRemocon_MouseDown);
            this.picBtnV.MouseDown += new MouseEventHandler(pic_RightRemocon_MouseDown);
            this.picBtnE.MouseDown += new MouseEventHandler(pic_RightRemocon_MouseDown);
            this.picBtnO.MouseDown += new MouseEventHandler(pic_RightRemocon_MouseDown);
            this.picBtnX.MouseDown += new MouseEventHandler(pic_RightRemocon_MouseDown);
            #endregion <10key remocon> begin

            // Assigned after the boxes are wired, so the new dialog applies the same press limits
            // as paramClass from its first click.
            this.DirectionCnt = paramClass.DirectionCnt;
            this.PressedKeyCnt = paramClass.PressedKeyCnt;
        }

        /// <summary>
        /// Marks every key press it receives as handled, so the character is not processed further
        /// by the control that raised it.
        /// </summary>
        private void CommboKeyPress(object sender, KeyPressEventArgs e) {
            e.Handled = true;
        }

        /// <summary>
        /// Toggles L1 or one of the four direction boxes. A box showing its released image is
        /// pressed only while PressedKeyCnt &lt; 2 and, for directions, only while DirectionCnt is
        /// false. A box showing its pressed image is released and the counters are undone. Example:
        /// with Up pressed (count 1, DirectionCnt true), clicking Left matches neither branch,
        /// because Left still shows its released image and DirectionCnt is true, so nothing
        /// changes. Clicking Up again releases it and returns the count to 0.
        /// </summary>
        protected void pic_LeftRemocon_MouseDown(object sender, MouseEventArgs e) {
            if (sender == this.picBtnL1) {
                if (this.picBtnL1.Image == img_remocon[0] && PressedKeyCnt < 2) {
                    this.picBtnL1.Image = img_remocon[1];
                    this.mImgFlag[2] = true;
                    PressedKeyCnt++;
                } else if (this.picBtnL1.Image == img_remocon[1] && PressedKeyCnt <= 2) {
                    this.picBtnL1.Image = img_remocon[0];
                    this.mImgFlag[2] = false;
                    PressedKeyCnt--;
                }
            } else if (sender == this.picBtnUp) {
                // Pressing a direction also sets DirectionCnt, which the other three direction
                // branches check before pressing.
                if (this.picBtnUp.Image == img_remocon[4] && PressedKeyCnt < 2 && DirectionCnt == false) {
                    this.picBtnUp.Image = img_remocon[5];
                    this.mImgFlag[8] = true;
                    PressedKeyCnt++;
                    DirectionCnt = true;
                } else if (this.picBtnUp.Image == img_remocon[5] && PressedKeyCnt <= 2) {
                    this.picBtnUp.Image = img_remocon[4];
                    this.mImgFlag[8] = false;
                    PressedKeyCnt--;
                    DirectionCnt = false;
                }
            } else if (sender == this.picBtnLeft && PressedKeyCnt <= 2) {
                if (this.picBtnLeft.Image == img_remocon[10] && PressedKeyCnt < 2 && DirectionCnt == false) {
                    this.picBtnLeft.Image = img_remocon[11];
                    this.mImgFlag[11] = true;
                    PressedKeyCnt++;
                    DirectionCnt = true;
                } else if (this.picBtnLeft.Image == img_remocon[11] && PressedKeyCnt <= 2) {
                    this.picBtnLeft.Image = img_remocon[10];
                    this.mImgFlag[11] = false;
                    PressedKeyCnt--;
                    DirectionCnt = false;
                }
            } else if (sender == this.picBtnRight) {
                if (this.picBtnRight.Image == img_remocon[6] && PressedKeyCnt < 2 && DirectionCnt == false) {
                    this.picBtnRight.Image = img_remocon[7];
                    this.mImgFlag[9] = true;
                    PressedKeyCnt++;
                    DirectionCnt = true;
                } else if (this.picBtnRight.Image == img_remocon[7] && PressedKeyCnt <= 2) {
                    this.picBtnRight.Image = img_remocon[6];
                    this.mImgFlag[9] = false;
                    PressedKeyCnt--;
                    DirectionCnt = false;
                }
            } else if (sender == this.picBtnDown) {
                if (this.picBtnDown.Image == img_remocon[8] && PressedKeyCnt < 2 && DirectionCnt == false) {
                    this.picBtnDown.Image = img_remocon[9];
                    this.mImgFlag[10] = true;
                    PressedKeyCnt++;
                    DirectionCnt = true;
                } else if (this.picBtnDown.Image == img_remocon[9] && PressedKeyCnt <= 2) {
                    this.picBtnDown.Image = img_remocon[8];
                    this.mImgFlag[10] = false;
                    PressedKeyCnt--;
                    DirectionCnt = false;
                }
            }
        }

        /// <summary>
        /// Same toggle as the left handler, for R1, V, E, O and X. These are limited only by
        /// PressedKeyCnt, not by DirectionCnt. Example: with L1 and V pressed (count 2), clicking X
        /// does nothing, while clicking V releases it and lets X be pressed next.
        /// </summary>
        protected void pic_RightRemocon_MouseDown(object sender, MouseEventArgs e) {
            if (sender == this.picBtnR1) {
                if (this.picBtnR1.Image == img_remocon[12] && PressedKeyCnt < 2) {
                    this.picBtnR1.Image = img_remocon[13];
                    // mImgFlag indices come from ButtonFlag (R1 = 3, V = 4, O = 5, X = 6, E = 7).
                    // These differ from the RCButtons image slots used on the neighbouring lines.
                    this.mImgFlag[3] = true;
                    PressedKeyCnt++;
                } else if (this.picBtnR1.Image == img_remocon[13] && PressedKeyCnt <= 2) {
                    this.picBtnR1.Image = img_remocon[12];
                    this.mImgFlag[3] = false;
                    PressedKeyCnt--;
                }
            }
            else if (sender == this.picBtnV) {
                if (this.picBtnV.Image == img_remocon[16] && PressedKeyCnt < 2) {
                    this.picBtnV.Image = img_remocon[17];
                    this.mImgFlag[4] = true;
                    PressedKeyCnt++;
                } else if (this.picBtnV.Image == img_remocon[17] && PressedKeyCnt <= 2) {
                    this.picBtnV.Image = img_remocon[16];
                    this.mImgFlag[4] = false;
                    PressedKeyCnt--;
                }
            } else if (sender == this.picBtnE) {
                if (this.picBtnE.Image == img_remocon[22] && PressedKeyCnt < 2) {
                    this.picBtnE.Image = img_remocon[23];
                    this.mImgFlag[7] = true;
                    PressedKeyCnt++;
                } else if (this.picBtnE.Image == img_remocon[23] && PressedKeyCnt <= 2) {
                    this.picBtnE.Image = img_remocon[22];
                    this.mImgFlag[7] = false;
                    PressedKeyCnt--;
                }
            } else if (sender == this.picBtnO) {
                if (this.picBtnO.Image == img_remocon[18] && PressedKeyCnt < 2) {
                    this.picBtnO.Image = img_remocon[19];
                    this.mImgFlag[5] = true;
                    PressedKeyCnt++;
                } else if (this.picBtnO.Image == img_remocon[19] && PressedKeyCnt <= 2) {
                    this.picBtnO.Image = img_remocon[18];
                    this.mImgFlag[5] = false;
                    PressedKeyCnt--;
                }
            } else if (sender == this.picBtnX) {
                if (this.picBtnX.Image == img_remocon[20] && PressedKeyCnt < 2) {
                    this.picBtnX.Image = img_remocon[21];
                    this.mImgFlag[6] = true;
                    PressedKeyCnt++;
                } else if (this.picBtnX.Image == img_remocon[21] && PressedKeyCnt <= 2) {
                    this.picBtnX.Image = img_remocon[20];
                    this.mImgFlag[6] = false;
                    PressedKeyCnt--;
                }
            }
        }

        /// <summary>
        /// Returns a dialog built by the copy constructor, so the clone has its own controls,
        /// images and flag array and shares none of them with this one.
        /// </summary>
        public override object Clone() {
            return new Dlg_SetBluetoothRemocon10Key(this);
        }

        /// <summary>
        /// Reapplies pressed images after the base paint, so boxes whose flag is set keep showing
        /// their pressed state.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            RedrawRemocon();
        }

        /// <summary>
        /// Sets the pressed image on every box whose mImgFlag entry is true. It never assigns
        /// released images, so a box whose flag is false keeps whatever image it already has.
        /// </summary>
        protected void RedrawRemocon() {
            for (int i = 0; i < 12; i++) {
                if (this.mImgFlag[2]) {
                    this.picBtnL1.Image = img_remocon[1];
                }
                if (this.mImgFlag[8]) {
                    this.picBtnUp.Image = img_remocon[5];
                }
                if (this.mImgFlag[10]) {
                    this.picBtnDown.Image = img_remocon[9];
                }
                if (this.mImgFlag[11]) {
                    this.picBtnLeft.Image = img_remocon[11];
                }
                if (this.mImgFlag[9]) {
                    this.picBtnRight.Image = img_remocon[7];
                }
                if (this.mImgFlag[3]) {
                    this.picBtnR1.Image = img_remocon[13];
                }
                if (this.mImgFlag[4]) {
                    this.picBtnV.Image = img_remocon[17];
                }
                if (this.mImgFlag[6]) {
                    this.picBtnX.Image = img_remocon[21];
                }
                if (this.mImgFlag[7]) {
                    this.picBtnE.Image = img_remocon[23];
                }
                if (this.mImgFlag[5]) {
                    this.picBtnO.Image = img_remocon[19];
                }
            }
        }

        /// <summary>
        /// Sets DialogResult before closing so the caller sees OK. The dialog is stored as
        /// MainFrame.mChip.GetDialog before FunctionDlgRenew receives that chip, and Close runs
        /// only after both.
        /// </summary>
        protected override void pic_OK_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.OK;

            MainFrame.mChip.GetDialog = this;
            FunctionDlgRenew(MainFrame.mChip);

            this.Close();
        }

        /// <summary>
        /// Enter follows the OK path step for step. Escape only closes, without setting
        /// DialogResult here.
        /// </summary>
        protected override void form_keydown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Return) {
                DialogResult = DialogResult.OK;

                MainFrame.mChip.GetDialog = this;
                FunctionDlgRenew(MainFrame.mChip);

                this.Close();
            } else if (e.KeyCode == Keys.Escape) {
                this.Close();
            }
        }

        /// <summary>
        /// Disposes the container and then the base form, which tears down the picture boxes,
        /// before disposing the cached images. Null slots, whether never loaded or already
        /// disposed, are skipped and every disposed slot is set to null. A second call therefore
        /// leaves the images alone, and ImgRemocon afterwards returns only nulls.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
            if (disposing) {
                for (int i = 0; i < img_remocon.Length; i++) {
                    if (img_remocon[i] != null) {
                        img_remocon[i].Dispose();
                        img_remocon[i] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Creates and places the ten boxes. The arrow pad forms a cross of 31x31 cells: Up at
        /// (82,134), Left at (51,165), Right at (113,165), Down at (82,196). V, E, O and X form the
        /// same cross at x 179 to 241. L1 and R1 are 31x16 strips at y=105. The pic_OK and
        /// pic_Cancel locations set here are overwritten by the constructors. Each
        /// SetChildIndex(..., 0) moves a control to the front, so pic_OK, set last, ends up in
        /// front of everything.
        /// </summary>
        private void InitializeComponent() {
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
            // Dlg_SetBluetoothRemocon10Key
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
            this.Name = "Dlg_SetBluetoothRemocon10Key";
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

        /// <summary>
        /// Returns the live array, not a copy, so callers see and can replace the cached images.
        /// After Dispose every slot is null.
        /// </summary>
        public Image[] ImgRemocon {
            get { return img_remocon; }
        }

        /// <summary>
        /// Also the live array, indexed by ButtonFlag. A reader of the selection after OK gets the
        /// current flags; for example, ImgFlag[8] is true while Up is pressed.
        /// </summary>
        public bool[] ImgFlag {
            get { return mImgFlag; }
        }
    }
}
