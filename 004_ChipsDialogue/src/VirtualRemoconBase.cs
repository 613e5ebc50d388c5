/*
 * Common part of the virtual remote controls: plain key buttons on the control's background. A
 * click on a key toggles it down or up and counts it through the host form's ICountControl; at
 * most two keys are down at a time and at most one of them is a direction key. The close key
 * closes the host form through ExitForm.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using IPressCounter;

namespace Virtual
{
    public class VirtualRemoconBase : UserControl
    {
        /// <summary>
        /// Most keys that can be down together.
        /// </summary>
        private const int MAX_PRESSED_KEY = 2;

        private static readonly Color KEY_UP_COLOR = Color.Gainsboro;
        private static readonly Color KEY_DOWN_COLOR = Color.Orange;

        private ICountControl mCounter = null;

        public VirtualRemoconBase()
        {
            this.BackColor = Color.DimGray;
        }

        /// <summary>
        /// The host form that counts the keys and closes itself.
        /// </summary>
        public void SetInterface(ICountControl counter)
        {
            mCounter = counter;
        }

        /// <summary>
        /// Adds a key button named "key_" + text; a direction key also sets the host's direction
        /// flag while it is down.
        /// </summary>
        protected void AddKey(string text, bool direction, int x, int y, int width, int height)
        {
            System.Windows.Forms.Button key = new System.Windows.Forms.Button();
            key.Name = "key_" + text;
            key.Text = text;
            key.Tag = direction;
            key.TabStop = false;
            key.FlatStyle = FlatStyle.Flat;
            key.BackColor = KEY_UP_COLOR;
            key.SetBounds(x, y, width, height);
            key.Click += new EventHandler(Key_Click);
            this.Controls.Add(key);
        }

        /// <summary>
        /// Adds the key that closes the host form.
        /// </summary>
        protected void AddCloseKey(int x, int y, int width, int height)
        {
            System.Windows.Forms.Button key = new System.Windows.Forms.Button();
            key.Name = "key_Close";
            key.Text = "Close";
            key.TabStop = false;
            key.FlatStyle = FlatStyle.Flat;
            key.BackColor = KEY_UP_COLOR;
            key.SetBounds(x, y, width, height);
            key.Click += new EventHandler(CloseKey_Click);
            this.Controls.Add(key);
        }

        private void Key_Click(object sender, EventArgs e)
        {
            if (mCounter == null)
                return;

            System.Windows.Forms.Button key = (System.Windows.Forms.Button)sender;
            bool direction = (bool)key.Tag;

            if (key.BackColor == KEY_DOWN_COLOR)
            {
                // Release
                key.BackColor = KEY_UP_COLOR;
                mCounter.DecreasePressedCount();
                if (direction)
                    mCounter.SetPressedDir(false);
            }
            else if (mCounter.GetPressedCount() < MAX_PRESSED_KEY
                && (!direction || !mCounter.GetPressedDir()))
            {
                // Press
                key.BackColor = KEY_DOWN_COLOR;
                mCounter.IncreasePressedCount();
                if (direction)
                    mCounter.SetPressedDir(true);
            }
        }

        private void CloseKey_Click(object sender, EventArgs e)
        {
            if (mCounter != null)
                mCounter.ExitForm();
        }
    }
}
