/*
 * Lets the user set the time of a Rand chip in seconds with one decimal, "." as separator, from
 * 0.0 to 25.5 (the byte code stores the value times ten in one byte): the Delay dialog's checks on
 * its own background, with STR_RANDOM_OUT_RANGE. Callers read and set the value through TxtRandom.
 */
using System.Windows.Forms;

namespace ChipsDialogue
{
	public class Dlg_SetRandom : Dlg_SetDelay
	{
		public TextBox TxtRandom
		{
			get { return TxtDelay; }
		}

		public Dlg_SetRandom() : base("Random_DlgBG.png", "STR_RANDOM_OUT_RANGE")
		{
		}

		public override object Clone()
		{
			return new Dlg_SetRandom();
		}
	}
}
