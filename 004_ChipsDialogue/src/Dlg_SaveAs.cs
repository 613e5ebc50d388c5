/*
 * Declares an empty, unscaled Windows Forms window titled "Dlg_SaveAs" that owns only a component
 * container.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;


namespace ChipsDialogue
{
    public class Dlg_SaveAs : Form
    {
        private System.ComponentModel.IContainer components = null;

        public Dlg_SaveAs()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The component container is released only on explicit disposal, and the base form then
        /// frees its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Text = "Dlg_SaveAs";
        }

    }
}
