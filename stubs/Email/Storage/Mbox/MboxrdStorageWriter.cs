/*
 * Stand-in for Aspose.Email's MboxrdStorageWriter (the library is not served here). It writes
 * messages in mboxrd form: a "From " separator line, the MIME text with one more ">" before every
 * line that starts with ">*From ", and a blank line.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Aspose.Email.Storage.Mbox
{
	public class MboxrdStorageWriter : IDisposable
	{
		private static readonly Regex FromLine = new Regex("^>*From ");

		private readonly StreamWriter writer;

		public MboxrdStorageWriter(string path, bool append)
		{
			writer = new StreamWriter(path, append, new UTF8Encoding(false));
		}

		public void WriteMessage(MailMessage message)
		{
			DateTime date = message.Date.ToUniversalTime();
			writer.Write(string.Format(CultureInfo.InvariantCulture, "From MAILER-DAEMON {0:ddd MMM} {1,2} {0:HH:mm:ss yyyy}\n", date, date.Day));
			foreach (string line in message.ToMimeText().TrimEnd('\n').Split('\n'))
			{
				writer.Write((FromLine.IsMatch(line) ? ">" : string.Empty) + line + "\n");
			}
			writer.Write("\n");
		}

		public void Dispose()
		{
			writer.Dispose();
		}
	}
}
