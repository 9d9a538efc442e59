/*
 * Builds a PDF encrypted with the password "secret" and checks the password dialog against it.
 * Clicking button1 with an empty entry shows S(72). A wrong password shows S(188) and is kept in
 * strCurrentPassword. Only "secret" hides the dialog.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Xunit;
using static Mbox2Pst.Tests.Job;

namespace Mbox2Pst.Tests
{
	public class PasswordTests
	{
		[Fact]
		public void OnlyTheRightPasswordHidesTheDialog()
		{
			string path = Path.GetTempFileName();
			using (FileStream stream = new FileStream(path, FileMode.Create))
			{
				Document document = new Document();
				PdfWriter writer = PdfWriter.GetInstance(document, stream);
				// The same bytes serve as user and owner password, with 128-bit encryption.
				writer.SetEncryption(Encoding.UTF8.GetBytes("secret"), Encoding.UTF8.GetBytes("secret"), PdfWriter.AllowPrinting, PdfWriter.STRENGTH128BITS);
				document.Open();
				document.Add(new Paragraph("locked"));
				document.Close();
			}
			// The prepare callback sets the path and the name before Show runs, and the caption
			// check shows that strFileName becomes the title.
			using (Window<textPdfPasswordCaption> window = new Window<textPdfPasswordCaption>(dialog =>
			{
				dialog.strFilePath = path;
				dialog.strFileName = "locked.pdf";
			}))
			{
				Assert.Equal("locked.pdf", window.On(() => window.Form.Text));
				TextBox entry = (TextBox)window.Control("textBox1");
				Func<bool> shown = () => (bool)window.On(() => window.Form.Visible);
				window.Click("button1");
				Assert.Equal(S(72), Dialogs.Answer(DialogResult.OK));
				Assert.True(shown());
				window.On(() => entry.Text = "wrong");
				window.Click("button1");
				Assert.Equal(S(188), Dialogs.Answer(DialogResult.OK));
				Assert.True(shown());
				Assert.Equal("wrong", window.Form.strCurrentPassword);
				window.On(() => entry.Text = "secret");
				window.Click("button1");
				Assert.False(shown());
			}
			File.Delete(path);
		}
	}
}
