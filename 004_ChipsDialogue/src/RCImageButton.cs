/*
 * One key of the 8-key remote dialog: a picture box that shows the key up or down and toggles on
 * a click through the dialog's IButtonController. At most two keys are down at a time, and at
 * most one of them is a direction key. RCImageButtonUtil copies the key states between arrays.
 */
using System.Drawing;
using System.Windows.Forms;
using NewRogic;

namespace REMOCON8KEY
{
    public class RCImageButton : PictureBox
    {
        /// <summary>
        /// Keys 0 to 3 are the direction keys UP, DOWN, LEFT, RIGHT; 4 to 7 are V, X, E, O.
        /// </summary>
        private const int DIRECTION_KEY_COUNT = 4;

        /// <summary>
        /// Most keys that can be down together.
        /// </summary>
        private const int MAX_PRESSED_KEY = 2;

        private int mIndex;
        private bool mPressed = false;
        private IButtonController mController = null;

        private Image mUpImg;
        private Image mDownImg;

        /// <summary>
        /// index is the key's place in the dialog (0 to 7); its pictures are
        /// Remocon_BT_(index+1)_UP.png and _DOWN.png.
        /// </summary>
        public RCImageButton(int index)
        {
            mIndex = index;

            mUpImg = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_" + (index + 1) + "_UP.png");
            mDownImg = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Remocon_BT_" + (index + 1) + "_DOWN.png");

            this.SizeMode = PictureBoxSizeMode.StretchImage;
            this.Image = mUpImg;
            this.MouseDown += new MouseEventHandler(RCImageButton_MouseDown);
        }

        /// <summary>
        /// Key state only; RefreshImage shows it.
        /// </summary>
        public bool isPressed
        {
            get { return mPressed; }
            set { mPressed = value; }
        }

        public void SetInterface(IButtonController controller)
        {
            mController = controller;
        }

        /// <summary>
        /// Shows the up or down picture for the current state.
        /// </summary>
        public void RefreshImage()
        {
            this.Image = mPressed ? mDownImg : mUpImg;
        }

        private void RCImageButton_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || mController == null)
                return;

            bool direction = mIndex < DIRECTION_KEY_COUNT;

            if (mPressed)
            {
                // Release
                mPressed = false;
                mController.DecreasePressedCount();
                if (direction)
                    mController.SetPressedDir(false);
                RefreshImage();
            }
            else if (mController.GetPressedCount() < MAX_PRESSED_KEY
                && (!direction || !mController.GetPressedDir()))
            {
                // Press: the dialog counts the key, sets the direction flag and the picture.
                mController.setPressedKey(mIndex);
            }
        }
    }

    public class RCImageButtonUtil
    {
        /// <summary>
        /// Copies each key's state from src into the existing buttons of dst, which keep their
        /// own place, name and controller, and updates their pictures.
        /// </summary>
        public static void DeepCopy(RCImageButton[] src, RCImageButton[] dst)
        {
            for (int i = 0; i < src.Length; i++)
            {
                dst[i].isPressed = src[i].isPressed;
                dst[i].RefreshImage();
            }
        }
    }
}
