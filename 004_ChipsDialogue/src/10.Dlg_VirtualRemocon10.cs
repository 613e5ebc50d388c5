/*
 * Hosts a borderless remote-control child and acts as its counter. The child receives this form
 * through SetInterface, then reads and changes the press count and direction flag, and can close
 * the form. Both values live only in this instance's fields.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using IPressCounter;
using NewRogic;

namespace ChipsDialogue
{
    public class Dlg_VirtualRemocon10 : Form, ICountControl
    {
        private int pressedCnt;
        private bool isPressedDir;

        private IContainer components;
        private Virtual.VirtualRemocon10 virtualRemocon101;

        public Dlg_VirtualRemocon10(MainFrame parent)
        {
            InitializeComponent();
            this.StartPosition = FormStartPosition.Manual;
            // Manual start position is what makes Location take effect; a parent at (100, 50)
            // places the dialog at (360, 130).
            this.Location = new Point(parent.Location.X + 180 + 80, parent.Location.Y + 80);

            // 인터페이스 객체 주입
            virtualRemocon101.SetInterface(this);
        }

        public void SetPressedDir(bool flag)
        {
            isPressedDir = flag;
        }

        public bool GetPressedDir()
        {
            return isPressedDir;
        }

        public void ResetCounter()
        {
            pressedCnt = 0;
            // Also clears the direction flag, so one reset returns both values to their starting
            // state.
            isPressedDir = false;
        }

        public void IncreasePressedCount()
        {
            pressedCnt++;
        }

        public void DecreasePressedCount()
        {
            // No lower bound: decreasing from zero gives -1.
            pressedCnt--;
        }

        public int GetPressedCount()
        {
            return pressedCnt;
        }

        public void ExitForm()
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Dlg_VirtualRemocon10));
            this.virtualRemocon101 = new Virtual.VirtualRemocon10();
            this.SuspendLayout();
            // 
            // virtualRemocon101
            // 
            this.virtualRemocon101.BackgroundImage = (Image)resources.GetObject("virtualRemocon101.BackgroundImage");
            this.virtualRemocon101.Location = new Point(0, 0);
            this.virtualRemocon101.Name = "virtualRemocon101";
            this.virtualRemocon101.Size = new Size(330, 400);
            this.virtualRemocon101.TabIndex = 0;
            // 
            // Dlg_VirtualRemocon10
            // 
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(329, 400);
            this.Controls.Add(this.virtualRemocon101);
            this.Name = "Dlg_VirtualRemocon10";
            this.Text = "Virtual Remocon 10 Keys";
            this.ResumeLayout(false);
        }
    }
}
