/*
 * Shows download progress as a 0 to 100 bar with a text line beneath it. Both constructors build
 * the same layout: a background image, a cancel picture, a bold label and the bar. They also hide
 * the inherited OK and Cancel pictures, and the second constructor sets the owner form as well.
 * Callers update the bar through pValue and the text through SetProgressText; neither one changes
 * the other. SetParent can move the dialog next to the main window.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using NewRogic;

namespace ChipsDialogue
{
	/// <summary>
	/// Dlg_Progress에 대한 요약 설명
	/// </summary>
	public class Dlg_Progress : BaseForm
	{
		private System.ComponentModel.IContainer components = null;

		public Label mLabel = new Label();
	
		ProgressBar pbar_progress = new ProgressBar();
		PictureBox pCancel = new PictureBox();
		/// <summary>
		/// Reads and writes the bar value directly. Maximum is 100 and Minimum keeps its default of
		/// 0, so ProgressBar throws ArgumentOutOfRangeException for a value outside 0..100.
		/// </summary>
		public int pValue
		{
			get {return pbar_progress.Value;}
			set {pbar_progress.Value = value;}
		}

		public Dlg_Progress()
		{
			InitializeComponent();
			StartPosition = FormStartPosition.CenterScreen;

			SetBounds(0,0,327,150);
			BackgroundImage  = Image.FromFile(MainFrame.mPath+MainFrame.mChipImgPath+"/Progress_Dlg_BG.png");

			pCancel.Image  = Image.FromFile(MainFrame.mPath+MainFrame.mChipImgPath+"/Cancel_Button_Gray_Up.png");
			pCancel.SetBounds(203,105,103,39);
			this.Controls.Add(pCancel);

			Font fnt = new Font(new FontFamily("Arial"),14.0F,FontStyle.Bold);
			mLabel.BackColor = Color.Transparent;
			mLabel.SetBounds(20,60,245,25);
			mLabel.Font = fnt;
			mLabel.Size = new Size(245,25);
			this.Controls.Add(mLabel);

			pbar_progress.SetBounds(20,20,287,30);
			pbar_progress.Maximum = 100;
			this.Controls.Add(pbar_progress);

			// Hidden so the dialog shows only the bar, the label and the cancel picture.
			pic_OK.Visible = false;
			pic_Cancel.Visible = false;
		}

		public Dlg_Progress(Form paramOwner)
		{
			InitializeComponent();
			Owner = paramOwner;
			StartPosition = FormStartPosition.CenterScreen;

			SetBounds(0,0,327,150);
			BackgroundImage  = Image.FromFile(MainFrame.mPath+MainFrame.mChipImgPath+"/Progress_Dlg_BG.png");

			pCancel.Image  = Image.FromFile(MainFrame.mPath+MainFrame.mChipImgPath+"/Cancel_Button_Gray_Up.png");
			pCancel.SetBounds(203,105,103,39);
			this.Controls.Add(pCancel);

			Font fnt = new Font(new FontFamily("Arial"),14.0F,FontStyle.Bold);
			mLabel.BackColor = Color.Transparent;
			mLabel.SetBounds(20,60,245,25);
			mLabel.Font = fnt;
			mLabel.Size = new Size(245,25);
			this.Controls.Add(mLabel);

			pbar_progress.SetBounds(20,20,287,30);
			pbar_progress.Maximum = 100;
			this.Controls.Add(pbar_progress);

			pic_OK.Visible = false;
			pic_Cancel.Visible = false;
		}

		public void SetParent(MainFrame parent)
		{
			// Switches to manual placement so the location set next is kept. It puts the dialog's
			// top-left corner, not its centre, at the centre of the parent: a parent at (100,50)
			// sized 800x600 gives (500,350).
			StartPosition = FormStartPosition.Manual;
			this.Location= new Point(parent.Location.X + parent.Size.Width/2,parent.Location.Y + parent.Size.Height/2);
		}

		public void SetProgressText(int tempValue)
		{
			// For 42 this yields the resource text followed by "42%". The bar value is not changed
			// here.
			string FormatString = MainFrame.mResource.GetString("STR_DATA_DOWNLOADING") + Convert.ToString(tempValue) + "%";

			mLabel.Text = FormatString;
		}

	
		/// <summary>
		/// 사용되고 있는 모든 리소스를 정리합니다.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				if (BackgroundImage != null)
				{
					BackgroundImage.Dispose();
				}
				if (pCancel.Image != null)
				{
					pCancel.Image.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region 디자이너에서 생성한 코드
		/// <summary>
		/// 디자이너 지원에 필요한 메서드입니다. 
		/// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;			
			this.Text = "Dlg_Progress";
		}
		#endregion
	}
}
