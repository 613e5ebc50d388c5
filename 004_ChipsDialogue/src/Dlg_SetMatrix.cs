/*
 * Lets the user draw the 5 by 7 picture of a DotMatrix chip and pick its output port. Each click
 * on a cell of the grid steps ArrayMatrix[column, row] through 0 off, 1 green, 2 red and 3 both.
 * Clicking PicMatrix steps FlagRotate from 0 to 3 and shows Matrix_1.png to Matrix_4.png (0 and 1
 * the sideways mountings, 2 upright, 3 upside down). LED_FONT is the character table the .rpj
 * readers use for files written with DATA_TYPE 1: [character, plane, column], each column a bit
 * per row. OK and Return register this dialog on MainFrame.mChip, run FunctionDlgRenew and close.
 * Escape closes without any of those steps.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using NewRogic;

namespace ChipsDialogue
{
	public class Dlg_SetMatrix : ChipSettingsForm
	{
		/// <summary>
		/// Cell size and gap of the grid in pixels.
		/// </summary>
		private const int CELL = 20;
		private const int GAP = 2;

		private ComboBox cmbPort = new ComboBox();

		private PictureBox pic_matrix = new PictureBox();

		private PictureBox pic_grid = new PictureBox();

		/// <summary>
		/// Matrix_1.png to Matrix_4.png, indexed by FlagRotate.
		/// </summary>
		private Image[] img_matrix = new Image[4];

		/// <summary>
		/// [column 0..4, row 0..6]: 0 off, 1 green, 2 red, 3 both.
		/// </summary>
		private int[,] mArrayMatrix = new int[5, 7];

		private int mFlagRotate;

		private int[,,] mLedFont = new int[69, 2, 5];

		public ComboBox ComboPort
		{
			get { return cmbPort; }
		}

		public PictureBox PicMatrix
		{
			get { return pic_matrix; }
		}

		public int[,] ArrayMatrix
		{
			get { return mArrayMatrix; }
		}

		public int FlagRotate
		{
			get { return mFlagRotate; }
			set { mFlagRotate = value; }
		}

		public int[,,] LED_FONT
		{
			get { return mLedFont; }
		}

		public Dlg_SetMatrix()
		{
			InitializeComponent();
			StartPosition = FormStartPosition.CenterParent;

			SetBounds(0, 0, 240, 290);
			BackgroundImage = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Matrix_DlgBG.png");
			img_matrix[0] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Matrix_1.png");
			img_matrix[1] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Matrix_2.png");
			img_matrix[2] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Matrix_3.png");
			img_matrix[3] = Image.FromFile(MainFrame.mPath + MainFrame.mChipImgPath + "/Matrix_4.png");
			pic_OK.SetBounds(14, 238, 102, 39);
			pic_Cancel.SetBounds(124, 238, 102, 39);

			cmbPort.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbPort.KeyPress += new KeyPressEventHandler(CommboKeyPress);
			cmbPort.Items.AddRange(new object[] {MainFrame.mResource.GetString("STR_PORT1"),MainFrame.mResource.GetString("STR_PORT2"),MainFrame.mResource.GetString("STR_PORT3"),MainFrame.mResource.GetString("STR_PORT4"),MainFrame.mResource.GetString("STR_PORT5")});
			cmbPort.SelectedIndex = 0;
			cmbPort.SetBounds(145, 55, 75, 20);
			Controls.Add(cmbPort);

			// Upright (2, Matrix_3.png) is the starting mounting.
			mFlagRotate = 2;
			pic_matrix.SizeMode = PictureBoxSizeMode.StretchImage;
			pic_matrix.Image = img_matrix[mFlagRotate];
			pic_matrix.SetBounds(155, 110, 60, 60);
			pic_matrix.MouseDown += new MouseEventHandler(pic_matrix_MouseDown);
			Controls.Add(pic_matrix);

			// Five columns and seven rows of cells; the grid is 110 by 154 pixels.
			pic_grid.BackColor = Color.Black;
			pic_grid.SetBounds(22, 55, 5 * (CELL + GAP), 7 * (CELL + GAP));
			pic_grid.Paint += new PaintEventHandler(pic_grid_Paint);
			pic_grid.MouseDown += new MouseEventHandler(pic_grid_MouseDown);
			Controls.Add(pic_grid);
		}

		protected override void OnLoad(EventArgs e)
		{
			if (mFlagRotate >= 0 && mFlagRotate <= 3)
			{
				pic_matrix.Image = img_matrix[mFlagRotate];
			}
			base.OnLoad(e);
		}

		private void pic_grid_Paint(object sender, PaintEventArgs e)
		{
			for (int col = 0; col < 5; col++)
			{
				for (int row = 0; row < 7; row++)
				{
					Color color;
					switch (mArrayMatrix[col, row])
					{
						case 1:
							color = Color.Lime;
							break;
						case 2:
							color = Color.Red;
							break;
						case 3:
							color = Color.Orange;
							break;
						default:
							color = Color.DimGray;
							break;
					}
					using (Brush brush = new SolidBrush(color))
					{
						e.Graphics.FillEllipse(brush, col * (CELL + GAP) + GAP / 2, row * (CELL + GAP) + GAP / 2, CELL, CELL);
					}
				}
			}
		}

		private void pic_grid_MouseDown(object sender, MouseEventArgs e)
		{
			int col = e.X / (CELL + GAP);
			int row = e.Y / (CELL + GAP);

			if (col >= 0 && col < 5 && row >= 0 && row < 7)
			{
				mArrayMatrix[col, row] = (mArrayMatrix[col, row] + 1) % 4;
				pic_grid.Invalidate();
			}
		}

		private void pic_matrix_MouseDown(object sender, MouseEventArgs e)
		{
			mFlagRotate = (mFlagRotate + 1) % 4;
			pic_matrix.Image = img_matrix[mFlagRotate];
		}

		private void CommboKeyPress(object sender, KeyPressEventArgs e)
		{
			// Typed characters do not change the selection.
			e.Handled = true;
		}

		public override object Clone()
		{
			// A new dialog with every cell off; ElementOrder of the chip copies the settings.
			return new Dlg_SetMatrix();
		}

		private void InitializeComponent()
		{
			this.AutoScaleMode = AutoScaleMode.None;
			this.Text = "Dlg_SetMatrix";
		}
	}
}
