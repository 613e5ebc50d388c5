/*
 * Hosts a twelve-key virtual remote control and acts as its press counter. The constructor hands
 * this form to the control through SetInterface. After that the control can call the counting and
 * direction methods, and ExitForm to close the window.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Virtual;
using IPressCounter;
using NewRogic;

namespace ChipsDialogue
{
	/// <summary>
	/// Dlg_VirtualRemocon12에 대한 요약 설명입니다.
	/// </summary>
	public class Dlg_VirtualRemocon12 : Form, ICountControl
	{
		private System.ComponentModel.IContainer components;
		private Virtual.VirtualRemocon12 virtualRemocon121;

		private int pressedCnt = 0;
		private bool isPressedDir = false;

		/// <summary>
		/// 사용되고 있는 모든 리소스를 정리합니다.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// 디자이너 지원에 필요한 메서드입니다. 
		/// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Dlg_VirtualRemocon12));
            this.virtualRemocon121 = new Virtual.VirtualRemocon12();
            this.SuspendLayout();
            // 
            // virtualRemocon121
            // 
            this.virtualRemocon121.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("virtualRemocon121.BackgroundImage")));
            this.virtualRemocon121.Location = new System.Drawing.Point(0, 0);
            this.virtualRemocon121.Name = "VirtualRemocon121";
            this.virtualRemocon121.Size = new System.Drawing.Size(330, 400);
            this.virtualRemocon121.TabIndex = 0;
            // 
            // Dlg_VirtualRemocon12
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(330, 400);
            this.Controls.Add(this.virtualRemocon121);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Dlg_VirtualRemocon12";
            this.Text = "Virtual Remocon 12 Keys";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
		}
		#endregion

		public Dlg_VirtualRemocon12(MainFrame parent)
		{
			InitializeComponent();

			ShowInTaskbar = false;
			StartPosition=FormStartPosition.Manual;
			// Placed 260 pixels right of and 80 pixels below the parent's top-left corner.
			Location = new Point(parent.Location.X+180+80,parent.Location.Y+80);
			virtualRemocon121.SetInterface(this);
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
			// Clears the direction flag as well as the count, so both start fresh together.
			pressedCnt = 0;
			isPressedDir = false;
		}

		public void IncreasePressedCount()
		{
			pressedCnt++;
		}

		public void DecreasePressedCount()
		{
			// No lower bound is applied, so more decrements than increments leave a negative
			// count.
			pressedCnt--;
		}

		public int GetPressedCount()
		{
			return pressedCnt;
		}

		public void ExitForm()
		{
			Close();
		}
	}
}
