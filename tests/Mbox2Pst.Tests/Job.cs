/*
 * One conversion as a user runs it: the source files are written to a temp folder, picked with
 * the select-files button, the format is chosen in the list and Convert is clicked; the
 * destination dialog and the boxes that follow the run are answered.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Mbox2Pst.Tests
{
	internal sealed class Job : IDisposable
	{
		public static readonly string TitledPage = "<html><head><title>Alpha &amp; co</title></head><body><p>First para</p><div>Second block</div></body></html>";

		public static readonly string UntitledPage = "<html><body><h1>Bravo</h1><p>Body text B</p></body></html>";

		public Job()
		{
			Root = Path.Combine(Path.GetTempPath(), "mbox2pst-" + Guid.NewGuid().ToString("N"));
			Input = Path.Combine(Root, "in");
			Directory.CreateDirectory(Input);
			Directory.CreateDirectory(Path.Combine(Root, "out"));
			Window = new Window<frmMainControl>();
		}

		public string Root { get; }

		public string Input { get; }

		public Window<frmMainControl> Window { get; }

		/// <summary>The text of a hidden string, as the program shows it.</summary>
		public static string S(int id)
		{
			return (string)typeof(frmMainControl).Assembly.GetType("StringTable").GetMethod("Get").Invoke(null, new object[] { id });
		}

		public string Write(string name, string html)
		{
			string path = Path.Combine(Input, name);
			File.WriteAllText(path, html);
			return path;
		}

		public void Select(params string[] paths)
		{
			Window.Click("SelectFilesBtn");
			Dialogs.ChooseFiles(paths);
		}

		public void Choose(string list, int index)
		{
			ComboBox box = (ComboBox)Window.Control(list);
			Window.On(() => box.SelectedIndex = index);
		}

		/// <summary>
		/// Clicks Convert, answers the destination dialog and the boxes that end the run, and
		/// returns the result message.
		/// </summary>
		public string Convert(int mode)
		{
			Choose("cmbSaveType", mode);
			Window.Click("ConvertBtn");
			if (mode == 0)
			{
				Dialogs.ChooseFiles(Path.Combine(Root, "out.pst"));
			}
			else
			{
				Dialogs.ChooseFolder(Path.Combine(Root, "out"));
			}
			string result = Dialogs.Answer(DialogResult.OK);
			Assert.Equal(S(mode == 0 ? 1876 : 2125), Dialogs.Answer(DialogResult.OK));
			if (mode == 0)
			{
				// The folder opener's name is hidden too, so starting it fails and the PST worker
				// shows why.
				Dialogs.Answer(DialogResult.OK);
			}
			AssertReady();
			return result;
		}

		/// <summary>
		/// The worker has ended and ResetUi ran: the window is ready for the next run. Mono's
		/// WinForms breaks when a worker still closes its box while the next test draws.
		/// </summary>
		public void AssertReady()
		{
			Assert.True(((System.Threading.Thread)Window.Get("_Thread")).Join(Reflect.Timeout));
			Assert.Equal(S(7232), Window.Control("ReportBtn").Text);
			Assert.False(Window.Control("btnSaveCancel").Visible);
			Assert.True(Window.Control("cmbSaveType").Enabled);
			Assert.Empty((System.Collections.ArrayList)Window.Get("_FilesList"));
		}

		/// <summary>Every file the run wrote, outside the source folder.</summary>
		public string[] Outputs()
		{
			return Directory.GetFiles(Root, "*", SearchOption.AllDirectories).Where(path => !path.StartsWith(Input + Path.DirectorySeparatorChar)).ToArray();
		}

		/// <summary>The one output whose name ends with the text.</summary>
		public string Output(string ending)
		{
			return Assert.Single(Outputs(), path => path.EndsWith(ending));
		}

		public void Dispose()
		{
			Window.Dispose();
			Directory.Delete(Root, true);
		}
	}
}
