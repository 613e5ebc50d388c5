/*
 * Settings dialog of the NewColorSensor chip. It is the colour sensor dialog itself (ComboPort,
 * ComboColor, layout and OK/Return/Escape handling come from Dlg_SetColor); only Clone differs,
 * returning a new Dlg_SetNewColor so the chip's copy constructor gets its own type back.
 */
using System;
using System.Windows.Forms;

namespace ChipsDialogue
{
	public class Dlg_SetNewColor : Dlg_SetColor
	{
		public Dlg_SetNewColor()
		{
			this.Text = "Dlg_SetNewColor";
		}

		public override object Clone()
		{
			// A new dialog with the default selections, as Dlg_SetColor does.
			return new Dlg_SetNewColor();
		}
	}
}
