/*
 * The base of the chip settings dialogs that share one way of closing: OK and Return accept the
 * settings once ValueCheck passes (the dialog registers itself on MainFrame.mChip, FunctionDlgRenew
 * renews the chip from it, and it closes with OK); Escape closes without any of those steps.
 */
using System;
using System.Windows.Forms;

using NewRogic;

namespace ChipsDialogue
{
	public class ChipSettingsForm : BaseForm
	{
		/// <summary>
		/// Checks the values before they are accepted; a dialog with a range check overrides it and
		/// shows its own message when it refuses.
		/// </summary>
		protected virtual bool ValueCheck()
		{
			return true;
		}

		protected override void pic_OK_Click(object sender, EventArgs e)
		{
			if (!ValueCheck())
			{
				return;
			}
			this.DialogResult = DialogResult.OK;
			MainFrame.mChip.GetDialog = this;
			FunctionDlgRenew(MainFrame.mChip);
			Close();
		}

		protected override void form_keydown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				e.Handled = true;
				pic_OK_Click(sender, EventArgs.Empty);
			}
			else if (e.KeyCode == Keys.Escape)
			{
				Close();
			}
		}
	}
}
