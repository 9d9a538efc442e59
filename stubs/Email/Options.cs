/*
 * Stand-ins for Aspose.Email's load and save options (the library is not served here). Each save
 * option writes the message in its format: EML and MHTML as MIME through MimeKit, MSG through
 * MsgKit.
 */
using System;

namespace Aspose.Email
{
	public class HtmlLoadOptions
	{
	}

	public sealed class SaveOptions
	{
		public static SaveOptions DefaultEml { get; } = new SaveOptions((message, path) => message.ToMime(false).WriteTo(path));

		public static SaveOptions DefaultMhtml { get; } = new SaveOptions((message, path) => message.ToMime(true).WriteTo(path));

		public static SaveOptions DefaultMsgUnicode { get; } = new SaveOptions(WriteMsg);

		private readonly Action<MailMessage, string> write;

		private SaveOptions(Action<MailMessage, string> write)
		{
			this.write = write;
		}

		internal void Write(MailMessage message, string path)
		{
			write(message, path);
		}

		private static void WriteMsg(MailMessage message, string path)
		{
			MsgKit.Sender sender = new MsgKit.Sender(message.From?.Address ?? string.Empty, message.From?.DisplayName ?? string.Empty);
			using (MsgKit.Email email = new MsgKit.Email(sender, message.Subject, message.IsDraft))
			{
				email.BodyHtml = message.HtmlBody;
				email.SentOn = message.Date;
				email.Save(path);
			}
		}
	}
}
