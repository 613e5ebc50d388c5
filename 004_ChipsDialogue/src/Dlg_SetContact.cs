/*
 * Lets the user pick the input port (one of seven) of a contact switch chip and the state that
 * runs the chip's body, "ON" or "OFF": the IR sensor dialog's choices on its own background.
 * Callers read and set both choices through ComContact.
 */
using System.Windows.Forms;

namespace ChipsDialogue
{
	public class Dlg_SetContact : Dlg_SetIR
	{
		/// <summary>
		/// [0] input port, [1] state ("ON" or "OFF").
		/// </summary>
		public ComboBox[] ComContact
		{
			get { return ComIr; }
		}

		public Dlg_SetContact() : base("Contact_DlgBG.png")
		{
		}

		public override object Clone()
		{
			return new Dlg_SetContact();
		}
	}
}
