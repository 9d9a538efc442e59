/*
 * Checks the main window's naming rules and run limits: the display name that each _NamingMethod
 * value gives for one message, the separator and index added when a name is already taken, the cap
 * on items in a run without a licence, and cancelling a run while the worker is blocked reading
 * its first source.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aspose.Email;
using Xunit;
using static Mbox2Pst.Tests.Job;

namespace Mbox2Pst.Tests
{
	public class RuleTests
	{
		[Fact]
		public void DisplayNamePatternsOrderSubjectSenderAndDate()
		{
			MailMessage message = new MailMessage
			{
				Subject = "Re: Q3?",
				From = new System.Net.Mail.MailAddress("ann@example.com", "Ann"),
				Date = new DateTime(2021, 3, 5, 9, 7, 3)
			};
			// In the expected names ":" and "?" become "_", the sender shows its display name and
			// its address each between underscores, S(1578) joins the parts and S(1581) joins the
			// date parts, with no zero padding.
			string subject = "Re_ Q3_", from = "_Ann_ _ann@example.com_", _ = S(1578), d = S(1581);
			// Pattern 0 gives an empty name, patterns 6 and 7 end with hour and minute run
			// together (9 and 7 give 97), and pattern 10 gives only the item index, 12.
			string[] expected =
			{
				string.Empty,
				subject + _ + "5" + d + "3" + d + "2021",
				from + _ + subject + _ + "2021" + d + "3" + d + "5",
				from + _ + subject + _ + "5" + d + "3" + d + "2021",
				"5" + d + "3" + d + "2021" + _ + from + _ + subject,
				"2021" + d + "3" + d + "5" + S(1165) + "9" + _ + "7" + _ + "3" + _ + from + _ + subject,
				"2021" + d + "3" + d + "5" + d + "97",
				from + _ + "2021" + d + "3" + d + "5" + d + "97",
				"3" + d + "5" + d + "2021" + _ + subject + _ + from,
				"2021" + d + "3" + d + "5" + _ + from + _ + subject,
				"12"
			};
			using (Window<frmMainControl> window = new Window<frmMainControl>())
			{
				for (int pattern = 0; pattern <= 10; pattern++)
				{
					// The pattern is set straight into the field, and GetDisplayName runs on the
					// UI thread with index 12.
					Reflect.SetField(window.Form, "_NamingMethod", pattern);
					Assert.Equal(expected[pattern], window.On(() => Reflect.Call(window.Form, "GetDisplayName", message, 12)));
				}
			}
		}

		[Fact]
		public void AnExistingNameGetsTheSeparatorAndTheItemIndex()
		{
			using (Job job = new Job())
			{
				// Both pages have the same title, so under cmbNames index 1 (subject, then the
				// date) their names collide.
				job.Select(job.Write("a.html", TitledPage), job.Write("c.html", TitledPage));
				job.Choose("cmbSaveType", 2);
				job.Choose("cmbNames", 1);
				job.Convert(2);
				// The expected date is today because Load leaves MailMessage.Date at its
				// DateTime.Now default.
				DateTime today = DateTime.Now;
				string name = "Alpha & co" + S(1578) + today.Day + S(1581) + today.Month + S(1581) + today.Year;
				job.Output(S(2101) + name + S(2104));
				// The second file gets S(1578) and item index 1 before S(2104).
				job.Output(S(2101) + name + S(1578) + "1" + S(2104));
			}
		}

		[Fact]
		public void AnUnlicensedRunStopsAfter25Items()
		{
			using (Job job = new Job())
			{
				// 26 pages are selected, one more than the run may convert.
				job.Select(Enumerable.Range(0, 26).Select(i => job.Write("m" + i + ".html", UntitledPage)).ToArray());
				job.Convert(2);
				Assert.Equal(25, job.Outputs().Length);
			}
		}

		[Fact]
		public void CancelStopsTheWorkerBeforeItsNextItem()
		{
			using (Job job = new Job())
			{
				string first = job.Write("a.html", TitledPage);
				job.Select(first, job.Write("b.html", UntitledPage));
				// The first source becomes a named pipe that a shell holds open: the worker waits
				// in it until the test has cancelled the run and lets the shell write the page.
				string page = Path.Combine(job.Root, "page");
				File.Move(first, page);
				// mkfifo turns the first source path into a named pipe; the shell's "exec 3>"
				// blocks until the worker opens the pipe for reading, then creates the ".open"
				// marker and waits for a line before copying the page in.
				Process.Start("mkfifo", "\"" + first + "\"").WaitForExit();
				ProcessStartInfo start = new ProcessStartInfo("sh", "-c \"exec 3>\\\"$0\\\"; : > \\\"$0.open\\\"; read go; cat \\\"$1\\\" >&3\" \"" + first + "\" \"" + page + "\"")
				{
					UseShellExecute = false,
					RedirectStandardInput = true
				};
				using (Process writer = Process.Start(start))
				{
					job.Choose("cmbSaveType", 2);
					job.Window.Click("ConvertBtn");
					Dialogs.ChooseFolder(Path.Combine(job.Root, "out"));
					// The marker appears only after the worker has opened the pipe, so the cancel
					// comes while the worker is inside the first item.
					Reflect.Until(() => File.Exists(first + ".open"), "the worker to open the first source");
					job.Window.Click("btnSaveCancel");
					// Answering Yes to S(7414) sets _StopSave before the page is released to the
					// worker.
					Assert.Equal(S(7414), Dialogs.Answer(DialogResult.Yes));
					Assert.True((bool)job.Window.Get("_StopSave"));
					writer.StandardInput.WriteLine();
					writer.WaitForExit();
				}
				// The result box begins with S(1701) and S(1809), and the box after it is answered
				// as well before the window is checked.
				Assert.StartsWith(S(1701) + S(1809), Dialogs.Answer(DialogResult.OK));
				Dialogs.Answer(DialogResult.OK);
				job.AssertReady();
				// Only a's output exists: the worker finished the item it was reading and stopped
				// before b.
				Assert.EndsWith("a" + S(2104), Assert.Single(job.Outputs(), path => path.Contains(S(2104))));
			}
		}
	}
}
