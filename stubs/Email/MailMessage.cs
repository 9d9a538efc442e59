/*
 * Stand-in for Aspose.Email's MailMessage (the library is not served here). Load reads an HTML
 * file: the HTML is the body and the page's <title> text the subject, empty where there is none.
 * Save writes the message through the chosen SaveOptions; ToMimeText gives it as MIME text
 * (MimeKit) for the MBOX and PST stand-ins.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit;

namespace Aspose.Email
{
	public class MailMessage
	{
		private static readonly Regex Title = new Regex(@"<title[^>]*>(.*?)</title\s*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

		public string Subject { get; set; } = string.Empty;

		public DateTime Date { get; set; } = DateTime.Now;

		public System.Net.Mail.MailAddress From { get; set; }

		public bool IsDraft { get; set; }

		public string HtmlBody { get; set; } = string.Empty;

		public static MailMessage Load(string path, HtmlLoadOptions options)
		{
			string html = File.ReadAllText(path);
			Match title = Title.Match(html);
			return new MailMessage
			{
				HtmlBody = html,
				Subject = title.Success ? WebUtility.HtmlDecode(title.Groups[1].Value).Trim() : string.Empty
			};
		}

		public void Save(string path, SaveOptions options)
		{
			options.Write(this, path);
		}

		/// <summary>
		/// The message as MIME: its subject, date, sender where set and HTML body, the body
		/// wrapped in multipart/related when related is true.
		/// </summary>
		internal MimeMessage ToMime(bool related)
		{
			MimeMessage mime = new MimeMessage { Subject = Subject, Date = Date };
			if (From != null)
			{
				mime.From.Add(new MailboxAddress(From.DisplayName, From.Address));
			}
			TextPart html = new TextPart(MimeKit.Text.TextFormat.Html) { Text = HtmlBody };
			mime.Body = related ? new MultipartRelated { Root = html } : (MimeEntity)html;
			mime.Prepare(EncodingConstraint.EightBit);
			return mime;
		}

		/// <summary>
		/// The MIME text of the message with Unix line ends.
		/// </summary>
		internal string ToMimeText()
		{
			using (MemoryStream stream = new MemoryStream())
			{
				ToMime(false).WriteTo(stream);
				return Encoding.UTF8.GetString(stream.ToArray()).Replace("\r\n", "\n");
			}
		}
	}
}
