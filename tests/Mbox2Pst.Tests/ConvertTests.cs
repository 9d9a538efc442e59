/*
 * Runs one conversion for each save-type index through the main window, as Job.Convert drives it,
 * and checks the output with a reader for its format: MimeKit for EML, MHTML and MBOX, MsgReader
 * for MSG, iTextSharp for PDF, and plain text for the PST and RTF files. Start writes a titled
 * page and an untitled page and selects both, so most tests expect one output per page. One test
 * makes the MBOX file impossible to write, then checks that the window still serves a later run.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using iTextSharp.text.pdf;
using MimeKit;
using Xunit;
using static Mbox2Pst.Tests.Job;

namespace Mbox2Pst.Tests
{
	public class ConvertTests
	{
		private static Job Start()
		{
			Job job = new Job();
			job.Select(job.Write("a.html", TitledPage), job.Write("b.html", UntitledPage));
			return job;
		}

		[Fact]
		public void Pst()
		{
			using (Job job = Start())
			{
				string pst = Path.Combine(job.Root, "out.pst");
				// Mode 0 saves one PST file through the save dialog, and the result message is
				// S(1740) and S(1809) followed by that path.
				Assert.Equal(S(1740) + S(1809) + pst, job.Convert(0));
				string text = File.ReadAllText(pst);
				// The pages go into a folder named after the source folder; AddSubFolder builds
				// its path from the root "/" with a trailing slash.
				Assert.Contains("Folder: /in/\n", text);
				// The &amp; in the title comes back as & because Load HTML-decodes the title text.
				Assert.Contains("Subject: Alpha & co", text);
				// The page without a title takes its file name as subject.
				Assert.Contains("Subject: b.html", text);
				Assert.Contains("Body text B", text);
				Assert.Contains("Folder: /" + S(1584) + "/\n", text);
				Assert.Contains("Folder: /" + S(1684) + "/\n", text);
			}
		}

		[Fact]
		public void AStoreThatCannotBeWrittenLeavesTheWindowReady()
		{
			using (Job job = new Job())
			{
				string page = job.Write("a.html", TitledPage);
				// A folder stands where the MBOX file goes.
				Directory.CreateDirectory(Path.Combine(job.Root, "out") + S(7565) + DateTime.Now.ToString(S(7532)) + S(2101) + "in" + S(2455));
				// The directory path joins the out folder, S(7565), today's date formatted with
				// S(7532), S(2101), the source folder's name and S(2455).
				job.Select(page);
				job.Choose("cmbSaveType", 5);
				job.Window.Click("ConvertBtn");
				Dialogs.ChooseFolder(Path.Combine(job.Root, "out"));
				// AssertReady joins _Thread, so the test first waits until the field is set; a
				// null thread would fail the cast-and-join instead.
				Reflect.Until(() => job.Window.Get("_Thread") != null, "the worker to start");
				job.AssertReady();
				job.Select(page);
				job.Choose("cmbSaveType", 0);
				job.Window.Click("ConvertBtn");
				Dialogs.ChooseFiles("/sys/x.pst");
				Assert.Contains("/sys/x.pst", Dialogs.Answer(DialogResult.OK));
				job.AssertReady();
			}
		}

		[Fact]
		public void Msg()
		{
			using (Job job = Start())
			{
				job.Convert(1);
				// Output uses Assert.Single, so this also fails if two files end this way.
				using (MsgReader.Outlook.Storage.Message msg = new MsgReader.Outlook.Storage.Message(job.Output("a" + S(2323))))
				{
					Assert.Equal("Alpha & co", msg.Subject);
					Assert.Contains("First para", msg.BodyHtml);
				}
				// Exactly two files outside the source folder, one for each page.
				Assert.Equal(2, job.Outputs().Length);
			}
		}

		[Fact]
		public void Eml()
		{
			using (Job job = Start())
			{
				job.Convert(2);
				MimeMessage message = MimeMessage.Load(job.Output("a" + S(2104)));
				Assert.Equal("Alpha & co", message.Subject);
				Assert.Contains("First para", message.HtmlBody);
				Assert.Contains("Body text B", MimeMessage.Load(job.Output("b" + S(2104))).HtmlBody);
			}
		}

		[Fact]
		public void EmlWithSuffix()
		{
			using (Job job = Start())
			{
				job.Convert(3);
				Assert.Equal("Alpha & co", MimeMessage.Load(job.Output("a" + S(2104) + S(2122))).Subject);
				Assert.Equal(2, job.Outputs().Length);
			}
		}

		[Fact]
		public void Pdf()
		{
			using (Job job = Start())
			{
				job.Convert(4);
				PdfReader reader = new PdfReader(job.Output("a" + S(2332)));
				// Each block that the HTML reader split out is written as its own paragraph, so
				// both texts appear as PDF string literals in parentheses.
				string content = Encoding.ASCII.GetString(reader.GetPageContent(1));
				Assert.Contains("(First para)", content);
				Assert.Contains("(Second block)", content);
				reader.Close();
				Assert.True(File.Exists(job.Output("b" + S(2332))));
			}
		}

		[Fact]
		public void Mbox()
		{
			using (Job job = Start())
			{
				job.Convert(5);
				string mbox = job.Output("in" + S(2455));
				// The mboxrd writer puts ">" before body lines that begin with "From ", so only
				// separator lines are counted, one per message.
				Assert.Equal(2, File.ReadAllLines(mbox).Count(line => line.StartsWith("From ")));
				using (FileStream stream = File.OpenRead(mbox))
				{
					MimeParser parser = new MimeParser(stream, MimeFormat.Mbox);
					Assert.Equal("Alpha & co", parser.ParseMessage().Subject);
					Assert.Contains("Body text B", parser.ParseMessage().HtmlBody);
				}
			}
		}

		[Fact]
		public void Mhtml()
		{
			using (Job job = Start())
			{
				job.Convert(6);
				MimeMessage message = MimeMessage.Load(job.Output("a" + S(2466)));
				// MHTML differs from EML only by the multipart/related wrapper that ToMime(true)
				// adds.
				Assert.IsType<MultipartRelated>(message.Body);
				Assert.Equal("Alpha & co", message.Subject);
				Assert.Contains("First para", message.HtmlBody);
			}
		}

		[Fact]
		public void Doc()
		{
			using (Job job = Start())
			{
				job.Convert(7);
				string rtf = File.ReadAllText(job.Output("a" + S(2431)));
				// SaveFormat.Doc is written as RTF, so the file is read as text and must begin
				// with the RTF header.
				Assert.StartsWith("{\\rtf", rtf);
				Assert.Contains("First para", rtf);
				Assert.Contains("Body text B", File.ReadAllText(job.Output("b" + S(2431))));
			}
		}
	}
}
