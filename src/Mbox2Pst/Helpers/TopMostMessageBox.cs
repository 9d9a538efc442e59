/*
 * Shows a message box over every other window, from any thread: the box is owned by a hidden
 * top-most form that lives only while the box is open.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Mbox2Pst.Helpers
{
	internal static class TopMostMessageBox
	{
		public static DialogResult Show(string text, string caption)
		{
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
