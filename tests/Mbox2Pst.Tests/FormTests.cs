/*
 * Checks the main window's state through its private fields, which Window.Get reads on the UI
 * thread. The tests cover the start-up state, how selecting files fills the file list, browsing
 * for a source folder, the warning when Convert runs with no files, the close question and the
 * About box. Each test drives the form as a user would, and Dialogs answers the boxes that open.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Mbox2Pst.Tests.Job;

namespace Mbox2Pst.Tests
{
	public class FormTests
	{
		[Fact]
		public void StartsUnlicensedInPstMode()
		{
			using (Window<frmMainControl> window = new Window<frmMainControl>())
			{
				Assert.True(window.Control("StopBtn").Visible);
				Assert.False(window.Control("SaveBtn").Visible);
				Assert.False(window.Control("cmbNames").Enabled);
				// Mode 0 is the first save type, the one Job.Convert treats as PST.
				Assert.Equal(0, window.Get("_Mode"));
			}
		}

		[Fact]
		public void SelectedFilesAreListedAndAFilePickedTwiceHasOneRow()
		{
			using (Job job = new Job())
			{
				string a = job.Write("a.html", TitledPage);
				string b = job.Write("b.html", UntitledPage);
				job.Select(a);
				// The second selection picks a again, and the list must still hold a and b once
				// each, in that order.
				job.Select(a, b);
				Assert.Equal(new[] { a, b }, ((ArrayList)job.Window.Get("_FilesList")).Cast<string>());
				// label3 shows the count of listed files followed by S(1202).
				Assert.Equal(2 + S(1202), job.Window.Control("label3").Text);
				Assert.Equal(2, ((ArrayList)job.Window.Get("_Exceptions")).Count);
				// Selecting files makes their folder the source folder.
				Assert.Equal(job.Input, job.Window.Get("_SourceFolder"));
			}
		}

		[Fact]
		public void BrowsedFolderBecomesTheSource()
		{
			using (Job job = new Job())
			{
				job.Write("a.html", TitledPage);
				job.Window.Click("BrowseSource");
				Dialogs.ChooseFolder(job.Input);
				Assert.Equal(job.Input, job.Window.Get("_SourceFolder"));
				Assert.Equal(job.Input, job.Window.Control("txtLoc").Text);
				// The search pattern, Get(1177), is hidden: its placeholder matches no file name,
				// so the search finds nothing here.
				Assert.Equal(0 + S(1202), job.Window.Control("label3").Text);
			}
		}

		[Fact]
		public void ConvertWithoutFilesWarnsAndStartsNoWorker()
		{
			using (Window<frmMainControl> window = new Window<frmMainControl>())
			{
				window.Click("ConvertBtn");
				Assert.Equal(S(7477), Dialogs.Answer(DialogResult.OK));
				// _Thread staying null shows that no worker was created.
				Assert.Null(window.Get("_Thread"));
			}
		}

		[Fact]
		public void AnsweringNoToTheCloseQuestionKeepsTheWindow()
		{
			using (Window<frmMainControl> window = new Window<frmMainControl>())
			{
				// Close is queued with BeginInvoke because the close question is modal and would
				// block a waiting call.
				window.Form.BeginInvoke((Action)window.Form.Close);
				Assert.Equal(S(7268), Dialogs.Answer(DialogResult.No));
				Assert.True((bool)window.On(() => window.Form.Visible));
			}
		}

		[Fact]
		public void AboutOpensAndItsOkClosesIt()
		{
			using (Window<frmMainControl> window = new Window<frmMainControl>())
			{
				window.Click("AboutBtn");
				// About is found among the open forms by its type, because the test holds no
				// reference to it.
				Form about = Dialogs.Wait(form => form is About, "About");
				Reflect.On(about, () =>
				{
					// btnClose is clicked on About's own thread, and the test then waits until the
					// form is hidden.
					Reflect.Click((Control)Reflect.Field(about, "btnClose"));
					return null;
				});
				Reflect.Until(() => !about.Visible, "About to close");
			}
		}
	}
}
