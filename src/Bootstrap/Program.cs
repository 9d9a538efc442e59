/*
 * Turns on visual styles and GDI text rendering, then runs frmMainControl until it closes.
 */
using System;
using System.Windows.Forms;
using Mbox2Pst;

namespace Bootstrap
{
	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(defaultValue: false);
			Application.Run(new frmMainControl());
		}
	}
}
