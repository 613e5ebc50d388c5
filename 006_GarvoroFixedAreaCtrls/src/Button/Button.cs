/*
 * An image button of the fixed area: the action buttons of the top bar and the six palette
 * category buttons. It paints NormalImg, or PressImg while the mouse button is held on it, over a
 * transparent background. A palette button also keeps the list of palette tiles of its kind; the
 * form draws that list when the button is chosen.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Garvoro.FixedAreaCtrls.Button
{
    public class Button : Control
    {
        /// <summary>
        /// Palette category of a button; None is a plain image button with an empty tile list.
        /// </summary>
        public enum ButtonKind
        {
            None,
            BaseFunction,
            BaseChips,
            BaseDelay,
            BaseWhile,
            BaseCondition,
            BaseSensors
        }

        public enum ButtonState
        {
            NORAL,
            Pressed
        }

        private ButtonKind mKind = ButtonKind.None;
        private ButtonState mState = ButtonState.NORAL;
        private Image mNormalImg;
        private Image mPressImg;

        /// <summary>
        /// Palette tiles (BaseChipImg) of this button, made once; the same list is handed out on
        /// every call, so callers may compare it and add or remove function tiles in it.
        /// </summary>
        private ArrayList mBaseChipArray = new ArrayList();

        public Button()
            : this(ButtonKind.None)
        {
        }

        public Button(ButtonKind kind)
        {
            // A transparent BackColor is refused unless the control declares it supports one.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);

            mKind = kind;
            InitBaseChipArray();
        }

        /// <summary>
        /// Fills the tile list with the kind codes of this button's category, in palette order
        /// (the first tile is drawn at the top).
        /// </summary>
        private void InitBaseChipArray()
        {
            int[] kinds;

            switch (mKind)
            {
                case ButtonKind.BaseFunction:
                    // Only the new-function tile; user function tiles (190) are appended later.
                    kinds = new int[] { 10 };
                    break;
                case ButtonKind.BaseChips:
                    kinds = new int[] { 20, 30, 40, 50, 60, 70, 80, 90 };
                    break;
                case ButtonKind.BaseDelay:
                    kinds = new int[] { 100 };
                    break;
                case ButtonKind.BaseWhile:
                    kinds = new int[] { 110, 120, 130 };
                    break;
                case ButtonKind.BaseCondition:
                    kinds = new int[] { 140, 150, 151, 152, 153, 170, 180 };
                    break;
                case ButtonKind.BaseSensors:
                    kinds = new int[] { 160, 161, 162, 163, 164 };
                    break;
                default:
                    kinds = new int[0];
                    break;
            }

            foreach (int kind in kinds)
            {
                mBaseChipArray.Add(new Garvoro.FixedAreaCtrls.BaseChipImg.BaseChipImg(kind));
            }
        }

        public ArrayList GetbasechipArray
        {
            get { return mBaseChipArray; }
        }

        public ButtonState State
        {
            get { return mState; }
            set
            {
                if (mState != value)
                {
                    mState = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Picture shown in the normal state; setting it repaints the button.
        /// </summary>
        public Image NormalImg
        {
            get { return mNormalImg; }
            set
            {
                mNormalImg = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Picture shown while the button is pressed.
        /// </summary>
        public Image PressImg
        {
            get { return mPressImg; }
            set
            {
                mPressImg = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Image img = mNormalImg;
            if (mState == ButtonState.Pressed && mPressImg != null)
            {
                img = mPressImg;
            }
            if (img != null)
            {
                e.Graphics.DrawImage(img, new Rectangle(0, 0, Width, Height));
            }
            else if (mKind != ButtonKind.None)
            {
                // The form gives the palette buttons no picture: they show their category name.
                e.Graphics.FillRectangle(mState == ButtonState.Pressed ? Brushes.DarkGray : Brushes.Gainsboro, ClientRectangle);
                TextRenderer.DrawText(e.Graphics, mKind.ToString().Substring(4), Font, ClientRectangle, Color.Black);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                State = ButtonState.Pressed;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            State = ButtonState.NORAL;
            base.OnMouseUp(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            State = ButtonState.NORAL;
            base.OnMouseLeave(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            // A disabled button gets no mouse up, so it returns to the normal picture here.
            if (!Enabled)
            {
                mState = ButtonState.NORAL;
            }
            base.OnEnabledChanged(e);
            Invalidate();
        }
    }
}
