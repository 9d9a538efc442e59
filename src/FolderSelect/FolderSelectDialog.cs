/*
 * Lets the user pick a folder through WinForms' FolderBrowserDialog. ShowDialog returns true when
 * a folder was chosen, and FileName is then that folder.
 */
using System.Windows.Forms;

namespace FolderSelect
{
	public class FolderSelectDialog
	{
		public string FileName { get; private set; }

		public bool ShowDialog()
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				if (dialog.ShowDialog() != DialogResult.OK)
				{
					return false;
				}
				FileName = dialog.SelectedPath;
				return true;
			}
		}
	}
}
