/*
 * Lets the user pick a variable from MainFrame.mVarArray and set its value, or create a new
 * variable whose name is one or two characters long. The combo box lists a placeholder, a "new
 * variable" entry and the known names, which OnLoad appends. Choosing the "new variable" entry and
 * confirming switches the text box into naming mode, tracked by Is_ValueName, and shows a picture
 * where the combo sat. Pressing Enter in the text box and clicking the OK picture run the same
 * checks: in naming mode they add the name to the combo and to mVarArray with value 0. Otherwise
 * they parse a value in -128..127, store it on the selected variable, hand the dialog to
 * MainFrame.mChip and close.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

using NewRogic;

namespace ChipsDialogue
{
	/// <summary>
	/// Summary description for Dlg_SetVar.
	/// </summary>
	public class Dlg_SetVar : BaseForm
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>

		private System.ComponentModel.IContainer components = null;


		ComboBox com_var = new ComboBox();
		TextBox txt_var = new TextBox();
		PictureBox pic_name = new PictureBox();
		
		/// <summary>
		/// Holds the last value parsed from the text box; Cancel writes it back into the text box
		/// when it leaves naming mode.
		/// </summary>
		int mValue;
		/// <summary>
		/// Name of the variable that was last selected or created.
		/// </summary>
		string mName = String.Empty;
		/// <summary>
		/// True while the text box takes a new variable name instead of a value; this decides which
		/// branch the OK and Enter handlers run.
		/// </summary>
		bool Is_ValueName = false;
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Text = "Dlg_SetVar";
		}

		public int Value
		{
			get
			{
				return mValue;
			}
			set
			{
				mValue =  value;
			}
		}

		public string ValName
		{
			get
			{
				return mName;
			}
			set
			{
				mName = value;
			}
		}
		public ComboBox ComVar
		{
			get
			{
				return com_var;
			}
		}

		public TextBox TxtVar
		{
			get
			{
				return txt_var;
			}
		}
		public Dlg_SetVar()
		{
			
			InitializeComponent();
			StartPosition = FormStartPosition.CenterParent;	
			// pic_name gets the same top-left corner as com_var further down, so showing one and
			// hiding the other swaps them in place.
			SetBounds(0, 0, 240, 191);
			BackgroundImage = Image.FromFile(MainFrame.mPath+MainFrame.mChipImgPath+"/Var_Set_DlgBG.png");
			pic_name.Image = Image.FromFile(MainFrame.mPath+MainFrame.mChipImgPath+"/Var_Set_New.png");
			
			com_var.DropDownStyle = ComboBoxStyle.DropDownList;
			com_var.SetBounds(32,66,83,20);
			
			txt_var.SetBounds(137, 65, 69, 20);
			// Four characters are enough for the longest accepted value, "-128".
			txt_var.MaxLength = 4;
			txt_var.TextAlign = HorizontalAlignment.Right;
		
			pic_name.SetBounds(32, 66, 99, 21);
			// pic_OK and pic_Cancel are not declared here, so they come from BaseForm, and so do
			// the click handlers overridden below.
			pic_OK.SetBounds(16, 143, 102, 39);
			pic_Cancel.SetBounds(121, 143, 102, 39);
			
			Controls.Add(com_var);
			Controls.Add(txt_var);
			Controls.Add(pic_name);
			
			pic_name.Visible = false;

			txt_var.KeyDown += new KeyEventHandler(txt_var_KeyDown);
			txt_var.KeyPress += new KeyPressEventHandler(txt_var_KeyPress);
			com_var.SelectedIndexChanged += new EventHandler(com_var_SelectedIndexChanged);

			// Item order is fixed: index 0 is a placeholder, index 1 starts naming mode, and index
			// 2 onward are variable names; com_var_SelectedIndexChanged relies on these positions.
			com_var.Items.AddRange(new object[] { "--------",
														MainFrame.mResource.GetString("STR_NEW_VAR_COMBO")});
			com_var.KeyPress += new KeyPressEventHandler(com_var_KeyPress);
			// Selecting index 0 runs com_var_SelectedIndexChanged, which does nothing for that
			// index.
			com_var.SelectedIndex =0;
		}

		private void com_var_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Marking every key press handled stops typed characters from reaching the drop-down
			// list.
			e.Handled = true;
		}


		protected override void OnLoad(EventArgs e)
		{
			bool tDuplicate;
			MainFrame.VarInformation vi;
			// Each variable name is appended once: a name equal to any existing item text,
			// including one already added in this loop, is skipped.
			for(int i=0;i<MainFrame.mVarArray.Count;i++)
			{
				tDuplicate = false;
				vi = (MainFrame.VarInformation)MainFrame.mVarArray[i];
				for(int j=0;j<com_var.Items.Count;j++)
				{
					if(vi.mName == com_var.Items[j].ToString())
					{
						tDuplicate = true;
					}
				}
				if(!tDuplicate)
				{
					com_var.Items.Add(vi.mName);

				}
			}
			// The items are filled before base.OnLoad runs, so the list is complete before the
			// base class's load handling.
			base.OnLoad (e);
		}

		private void txt_var_KeyPress(object sender, KeyPressEventArgs e)
		{
			// When any text is selected, the whole box is cleared, not just the selection, before
			// the key is applied.
			if (txt_var.SelectedText.Length>0) txt_var.Clear();  
			// A lowercase letter is appended in uppercase and marked handled so the lowercase
			// character is not inserted as well; for example, typing "a" into "B" gives "BA".
			// Other characters go through the normal TextBox input.
			if (char.IsLower(e.KeyChar) && txt_var.Text.Length<8)
			{
				txt_var.Text += Char.ToUpper(e.KeyChar);
				e.Handled = true;
			}
			// Appending to Text moves the caret to the start, so it is put back at the end.
			txt_var.SelectionStart =txt_var.Text.Length;
		}

		protected void com_var_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(com_var.SelectedIndex == 1)
			{
				// On "No" the selection falls back to the placeholder; that change re-enters this
				// handler with index 0, which does nothing.
				if(DialogResult.Yes == MessageBox.Show(MainFrame.mResource.GetString("STR_NEW_VAR_DLG"), "Rogic", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
				{
					pic_name.Visible = true;
					com_var.Visible = false;
					Is_ValueName = true;
						
				}
				else
				{
					com_var.SelectedIndex = 0;
				}
			}
			else if(com_var.SelectedIndex > 1)
			{
				// Index 2 and above are names, so the first variable with a matching name supplies
				// mName and the value shown in the text box.
				for(int i=0;i<MainFrame.mVarArray.Count;i++)
				{
					MainFrame.VarInformation vi = (MainFrame.VarInformation)MainFrame.mVarArray[i];
					if(com_var.SelectedItem.ToString() == vi.mName)
					{
						mName = vi.mName;
						txt_var.Text = vi.mValue.ToString();
						break;
					}
				}
			}

		}

		protected override void form_keydown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Escape)
			{
				Close();
			}
			else if(e.KeyCode == Keys.Enter)
			{
				// Enter sets OK only while the combo is visible, which means not in naming mode.
				if(com_var.Visible)
				{
					this.DialogResult = DialogResult.OK;
				}
			}
		}

		protected void txt_var_KeyDown(object sender, KeyEventArgs e)
		{	

			if(e.KeyCode == Keys.Enter)
			{
				if(Is_ValueName)
				{
					// A one-character name must be a letter from A to Z. A digit gets the
					// wrong-format message. Any other character falls through, shows no message
					// and leaves the dialog as it is.
					if(txt_var.Text.Length==1)
					{
						if(txt_var.Text[0] >= 0x30 && txt_var.Text[0] <= 0x39)
						{
							MessageBox.Show(MainFrame.mResource.GetString("STR_VAR_WRONG_FORMAT"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							return;
						}
						else if( txt_var.Text[0] >= 'A' && txt_var.Text[0] <= 'Z')
						{
							// A name already in mVarArray is rejected before anything is changed.
							for(int i=0;i<MainFrame.mVarArray.Count;i++)
							{
								MainFrame.VarInformation vi = (MainFrame.VarInformation)MainFrame.mVarArray[i];
								if(txt_var.Text == vi.mName)
								{
									MessageBox.Show(MainFrame.mResource.GetString("STR_VAR_NAME_EXIST"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
									return;
								}
							}
							com_var.Items.Add(txt_var.Text);
							// Selecting the new last item raises com_var_SelectedIndexChanged
							// before the name is in mVarArray, so that handler finds no match;
							// mName and the new entry are set just below.
							com_var.SelectedIndex = com_var.Items.Count-1;
							pic_name.Visible = false;
							com_var.Visible = true;
							Is_ValueName = false;
							
							mName = txt_var.Text.ToUpper();
							MainFrame.mVarArray.Add(new MainFrame.VarInformation(0,mName));
							txt_var.Text = "";
							return;
						}

					}
					else if(txt_var.Text.Length==2)
					{
						if(txt_var.Text[0] >= 0x30 && txt_var.Text[0] <= 0x39)
						{
							MessageBox.Show(MainFrame.mResource.GetString("STR_VAR_WRONG_FORMAT"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							return;

						}
						else if(txt_var.Text[0] >= 'A' && txt_var.Text[0] <= 'Z')
						{
							// A two-character name needs a letter first, then a letter or digit;
							// for example "A1" passes, and "1A" or "A-" do not.
							if( (txt_var.Text[1] >= 'A' && txt_var.Text[1] <= 'Z')|| (txt_var.Text[1] >= '0'&& txt_var.Text[1] <= '9'))
							{
								for(int i=0;i<MainFrame.mVarArray.Count;i++)
								{
									MainFrame.VarInformation vi = (MainFrame.VarInformation)MainFrame.mVarArray[i];
									if(txt_var.Text == vi.mName)
									{
										MessageBox.Show(MainFrame.mResource.GetString("STR_VAR_NAME_EXIST"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
										return;
									}
								}
								com_var.Items.Add(txt_var.Text);
								com_var.SelectedIndex = com_var.Items.Count-1;
								pic_name.Visible = false;
								com_var.Visible = true;
								Is_ValueName = false;
								
								mName = txt_var.Text.ToUpper();
								MainFrame.mVarArray.Add(new MainFrame.VarInformation(0,mName));
								txt_var.Text = "";
								return;
							}
						}
					}
					else
					{
						// Reached for any length other than one or two characters, including an
						// empty box.
						MessageBox.Show(MainFrame.mResource.GetString("STR_VAR_MAXIMUM"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

						return;
					}
				}
				else
				{
					if(txt_var.Text == "")
					{
						MessageBox.Show(MainFrame.mResource.GetString("STR_ENTER_VAR"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						return;
					}
					else
					{
						try
						{
							// Text that is not a number throws FormatException, which is caught
							// below and gets the same out-of-range message.
							mValue = Convert.ToInt32(txt_var.Text);
							// Accepted values fit in a signed byte: "127" and "-128" pass, and
							// "200" is refused without closing.
							if(mValue > 127 || mValue < -128)
							{
								MessageBox.Show(MainFrame.mResource.GetString("STR_VAR_OUT_RANGE"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							}
							else
							{
								// Every variable whose name equals the selected item gets the
								// value; with the placeholder selected, none match.
								for(int i=0;i<MainFrame.mVarArray.Count;i++)
								{
									MainFrame.VarInformation vi = (MainFrame.VarInformation)MainFrame.mVarArray[i];
									if(com_var.SelectedItem.ToString() == vi.mName)
									{
										vi.mValue = Convert.ToInt32(txt_var.Text);
									}
								}
								// The chip object is given this dialog before FunctionDlgRenew
								// runs, and the dialog closes only after that call returns.
								MainFrame.mChip.GetDialog = this;
								FunctionDlgRenew(MainFrame.mChip);
								Close();
								
							}
						}
						catch(FormatException)
						{
			
							MessageBox.Show(MainFrame.mResource.GetString("STR_VAR_OUT_RANGE"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						}
					}
				}
			}
		}



		protected override void pic_OK_Click(object sender, EventArgs e)
		{
			// The checks in this branch and the next match txt_var_KeyDown, so a change to one
			// should be made in both.
			if(Is_ValueName)
			{
				if(txt_var.Text.Length==1)
				{
					if(txt_var.Text[0] >= 0x30 && txt_var.Text[0] <= 0x39)
					{
						MessageBox.Show(MainFrame.mResource.GetString("STR_VAR_WRONG_FORMAT"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						return;
					}
					else if( txt_var.Text[0] >= 'A' && txt_var.Text[0] <= 'Z')
					{
						for(int i=0;i<MainFrame.mVarArray.Count;i++)
						{
							MainFrame.VarInformation vi = (MainFrame.VarInformation)MainFrame.mVarArray[i];
							if(txt_var.Text == vi.mName)
							{
								MessageBox.Show(MainFrame.mResource.GetString("STR_VAR_NAME_EXIST"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
								return;
							}
						}
						com_var.Items.Add(txt_var.Text);
						com_var.SelectedIndex = com_var.Items.Count-1;
						pic_name.Visible = false;
						com_var.Visible = true;
						Is_ValueName = false;
						
						mName = txt_var.Text.ToUpper();
						MainFrame.mVarArray.Add(new MainFrame.VarInformation(0,mName));
						txt_var.Text = "";
						return;
					}

				}
				else if(txt_var.Text.Length==2)
				{
					if(txt_var.Text[0] >= 0x30 && txt_var.Text[0] <= 0x39)
					{
						MessageBox.Show(MainFrame.mResource.GetString("STR_VAR_WRONG_FORMAT"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						return;
					}
					else if(txt_var.Text[0] >= 'A' && txt_var.Text[0] <= 'Z')
					{
						if( (txt_var.Text[1] >= 'A' && txt_var.Text[1] <= 'Z')|| (txt_var.Text[1] >= '0'&& txt_var.Text[1] <= '9'))
						{
							for(int i=0;i<MainFrame.mVarArray.Count;i++)
							{
								MainFrame.VarInformation vi = (MainFrame.VarInformation)MainFrame.mVarArray[i];
								if(txt_var.Text == vi.mName)
								{
									MessageBox.Show(MainFrame.mResource.GetString("STR_VAR_NAME_EXIST"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
									return;
								}
							}
							com_var.Items.Add(txt_var.Text);
							com_var.SelectedIndex = com_var.Items.Count-1;
							pic_name.Visible = false;
							com_var.Visible = true;
							Is_ValueName = false;
							
							mName = txt_var.Text.ToUpper();
							MainFrame.mVarArray.Add(new MainFrame.VarInformation(0,mName));
							txt_var.Text = "";
							return;
						}
					}
				}
				else
				{
					MessageBox.Show(MainFrame.mResource.GetString("STR_VAR_MAXIMUM"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

					return;
				}
			}
			else
			{
				if(txt_var.Text == "")
				{
					MessageBox.Show(MainFrame.mResource.GetString("STR_ENTER_VAR"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return;
				}
				else
				{
					try
					{
						mValue = Convert.ToInt32(txt_var.Text);
						if(mValue > 127 || mValue < -128)
						{
							
							MessageBox.Show(MainFrame.mResource.GetString("STR_VAR_OUT_RANGE"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						}
						else
						{
							for(int i=0;i<MainFrame.mVarArray.Count;i++)
							{
								MainFrame.VarInformation vi = (MainFrame.VarInformation)MainFrame.mVarArray[i];
								if(com_var.SelectedItem.ToString() == vi.mName)
								{
									vi.mValue = Convert.ToInt32(txt_var.Text);
								}
							}
							// Unlike the Enter path, the OK click also sets DialogResult to OK
							// before handing the dialog to the chip.
							this.DialogResult = DialogResult.OK;

							MainFrame.mChip.GetDialog = this;
							FunctionDlgRenew(MainFrame.mChip);
							Close();
						}
					}
					catch(FormatException)
					{
		
						MessageBox.Show(MainFrame.mResource.GetString("STR_VAR_OUT_RANGE"), MainFrame.mResource.GetString("STR_INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
				}
			}
		}

		protected override void pic_Cancel_Click(object sender, EventArgs e)
		{
			// Leaving naming mode restores the combo and puts the last parsed value back into the
			// text box, replacing the half-typed name.
			if(Is_ValueName)
			{
				pic_name.Visible = false;
				com_var.Visible = true;
				Is_ValueName = false;
				txt_var.Text = mValue.ToString();
			}
			this.DialogResult = DialogResult.Cancel;
			Close();
		}

		public override object Clone()
		{
			// Returns a new dialog built by the constructor; no field values from this instance
			// are carried over.
			return new Dlg_SetVar();
		}
	}
}
