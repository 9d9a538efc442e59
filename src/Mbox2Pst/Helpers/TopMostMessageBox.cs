/*
 * Shows a message box over every other window. A worker thread calls it: the box is shown on the
 * thread of the program's first open form, owned by a hidden top-most form that lives only while
 * the box is open, and the caller waits for the answer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mbox2Pst.Helpers
{
	internal static class TopMostMessageBox
	{
		public static DialogResult Show(string text, string caption)
		{
			Form main = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
			if (main != null && main.InvokeRequired)
			{
				return (DialogResult)main.Invoke(new Func<DialogResult>(() => Show(text, caption)));
			}
			using (Form owner = new Form())
			{
				owner.StartPosition = FormStartPosition.Manual;
				owner.Location = new Point(-32000, -32000);
				owner.Size = new Size(1, 1);
				owner.ShowInTaskbar = false;
				owner.TopMost = true;
				owner.Show();
				return MessageBox.Show(owner, text, caption);
			}
		}
	}
}
