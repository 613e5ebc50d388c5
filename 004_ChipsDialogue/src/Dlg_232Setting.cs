/*
 * Shows a borderless, rounded serial-port picker. The constructor queries the device list through
 * RogicAPI.GetDeviceList, cuts each device Name down to the text inside its parentheses, fills a
 * combo box with those names and selects the first. Pressing the OK picture writes the chosen name
 * into Menu_Downloads.mPort.PortName and sets MainFrame.mForcedPortOpen. The Click that follows
 * the release then closes the form. Each press and release swaps the button pictures between their
 * Down and Up images.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Management;
using System.ComponentModel;
using System.Diagnostics;
using NewRogic;

using System.Threading;
using RogicHelper;

namespace ChipsDialogue
{
	/// <summary>
	/// Dlg_232Setting の概要の説明です。
	/// </summary>
	public class Dlg_232Setting : BaseForm
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Outline of the rounded form shape; the constructor fills it and turns it into
		/// mDlgRegion.
		/// </summary>
		GraphicsPath mPath = new GraphicsPath();
		ComboBox mPortName = new ComboBox();
		private Region			mDlgRegion;

		private MainFrame		mParent;

		//***********************************************************
		// 機能：コンストラクタ
		// 引数：parent　親フォームの参照
		// 返値：なし
		//***********************************************************
		public Dlg_232Setting(MainFrame parent)
		{
			InitializeComponent();
			this.FormBorderStyle = FormBorderStyle.None;
			this.BackgroundImage = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath
				+ @"/PopUp_232_Setting.png");
			this.StartPosition = FormStartPosition.CenterParent;
			this.Size = new Size(227, 142);
			
			// The combo sits at x 92, 48 px below the top of the client area, inside the
			// background image's field.
			mPortName.Location = new Point(92, this.ClientRectangle.Top + 48);

			// A ManagementException is reported in three message boxes in turn: a fixed text, its
			// message and its stack trace. The combo then stays empty, and so does it when
			// GetDeviceList returns null.
			try
			{
				ManagementObjectSearcher mGetPortList
					= RogicAPI.GetDeviceList();

				if (mGetPortList != null)
				{
					ManagementObjectCollection mCol = mGetPortList.Get();

					foreach (ManagementObject mPort in mCol)	
					{
						string mPortString = mPort.GetPropertyValue("Name").ToString();
						int s = mPortString.IndexOf('(');
						int e = mPortString.IndexOf(')');
						// Keeps the text from just after '(' up to the last character but one, so
						// a Name ending in "(COM3)" gives "COM3". With no '(' in the name, s is -1
						// and the whole name minus its last character is added.
						string portNum = mPortString.Substring(s+1,mPortString.Length-s-1-1);
						mPortName.Items.Add(portNum);
					}
				}
			}
			catch (ManagementException err)
			{
				MessageBox.Show("Port query error!");
				MessageBox.Show(err.Message);
				MessageBox.Show(err.StackTrace);
			}

			// Selection happens only when at least one port was found, because setting
			// SelectedIndex 0 on an empty list throws.
			if(mPortName.Items.Count > 0)
			{
				mPortName.SelectedIndex = 0;
			}

			// The size is 227x142 with no border, so Bottom-49 is 93 and each 39-px button ends 10
			// px above the bottom edge. OK sits at x 10 and Cancel at x 113.
			pic_OK.SetBounds(10, this.ClientRectangle.Bottom-49, 102, 39);
			pic_OK.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/OK_Button_Gray_Up.png");
			pic_OK.MouseDown += new MouseEventHandler(pic_OK_MouseDown);
			pic_OK.MouseUp += new MouseEventHandler(pic_OK_MouseUp);
			pic_OK.Click += new EventHandler(pic_OK_Click);

			pic_Cancel.SetBounds(113, this.ClientRectangle.Bottom-49, 102, 39);
			pic_Cancel.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + @"/Cancel_Button_Gray_Up.png");
			pic_Cancel.MouseDown += new MouseEventHandler(pic_Cancel_MouseDown);
			pic_Cancel.MouseUp += new MouseEventHandler(pic_Cancel_MouseUp);
			pic_Cancel.Click += new EventHandler(pic_Cancel_Click);

			Controls.Add(mPortName);
			Controls.Add(pic_OK);
			Controls.Add(pic_Cancel);

			// Four corner arcs joined into one closed figure give a rounded rectangle; for example
			// the right-hand arcs start at Right-12 = 215 and the lower ones at Bottom-12 = 130.
			mPath.StartFigure();
			mPath.AddArc(new Rectangle(1, 1, 10, 10), 180, 90);
			mPath.AddArc(new Rectangle(this.ClientRectangle.Right-12, 1, 10, 10), 270, 90);
			mPath.AddArc(new Rectangle(this.ClientRectangle.Right-12, this.ClientRectangle.Bottom-12,
				9, 9), 0, 90);
			mPath.AddArc(new Rectangle(1, this.ClientRectangle.Bottom-12, 10, 10), 90, 90);
			mPath.CloseFigure();

			mDlgRegion = new Region(mPath);
			// Assigning the region clips the borderless form, so pixels outside the rounded
			// outline are neither drawn nor clickable.
			this.Region = mDlgRegion;

			mParent = parent;
		}

		//***********************************************************
		// 機能：確定ボタンを押した時の処理
		// 引数：object sender
		//       EventArgs e
		// 返値：void
		//***********************************************************
		protected override void pic_OK_Click(object sender, System.EventArgs e)
		{		
			// The port name was already applied in pic_OK_MouseDown, so the click only closes the
			// form.
			Close();
		}

		protected override void pic_OK_MouseDown(object sender, MouseEventArgs e)
		{
			// The old image is disposed before the next one is loaded, so repeated presses do not
			// keep earlier images and their files open.
			if (pic_OK.Image != null) pic_OK.Image.Dispose();
			pic_OK.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath
				+ @"/OK_Button_Gray_Down.png");
			
			try
			{
				// SelectedItem is null when the list is empty, and the cast passes that null on.
				// If setting the name throws, the message is shown and mForcedPortOpen is left
				// unchanged.
				Menu_Downloads.mPort.PortName = (String)(mPortName.SelectedItem);
				Thread.Sleep(50);

				MainFrame.mForcedPortOpen = true;					
			}
			catch (Exception err)
			{
				MessageBox.Show(err.Message);
			}
		}

		protected override void pic_OK_MouseUp(object sender, MouseEventArgs e)
		{
			if (pic_OK.Image != null) pic_OK.Image.Dispose();
			pic_OK.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath
				+ @"/OK_Button_Gray_Up.png");
		}

		protected override void pic_Cancel_MouseDown(object sender, MouseEventArgs e)
		{
			if (pic_Cancel.Image != null) pic_Cancel.Image.Dispose();
			pic_Cancel.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath
				+ @"/Cancel_Button_Gray_Down.png");
		}

		protected override void pic_Cancel_MouseUp(object sender, MouseEventArgs e)
		{
			if (pic_Cancel.Image != null) pic_Cancel.Image.Dispose();
			pic_Cancel.Image = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath
				+ @"/Cancel_Button_Gray_Up.png");
		}


		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		///  デザイナ サポートに必要なメソッドです。コード エディタで 
		///  このメソッドの内容を変更しないで下さい。
		/// </summary>
		
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Text = "Dlg_232Setting";
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

	}
}
