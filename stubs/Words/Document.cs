/*
 * Stand-in for Aspose.Words' Document (the library is not served here). It reads an HTML file's
 * text, tags dropped and entities decoded, as one paragraph for each block, and writes it through
 * iTextSharp: as PDF, or for SaveFormat.Doc as RTF, which Word opens (no served package writes
 * Word's binary format).
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.rtf;

namespace Aspose.Words
{
	public enum SaveFormat
	{
		Pdf,
		Doc
	}

	public class Document
	{
		private static readonly Regex Hidden = new Regex(@"<(head|script|style)\b.*?</\1\s*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

		private static readonly Regex Space = new Regex(@"\s+");

		private static readonly Regex Block = new Regex(@"<(/?(p|div|h[1-6]|li|tr|table|ul|ol|blockquote|pre)\b[^>]*|br\s*/?|hr\b[^>]*)>", RegexOptions.IgnoreCase);

		private static readonly Regex Tag = new Regex("<[^>]*>");

		private readonly List<string> paragraphs;

		public Document(string fileName)
		{
			string text = Hidden.Replace(File.ReadAllText(fileName), string.Empty);
			text = Tag.Replace(Block.Replace(Space.Replace(text, " "), "\n"), string.Empty);
			paragraphs = text.Split('\n').Select(line => Space.Replace(WebUtility.HtmlDecode(line), " ").Trim()).Where(line => line.Length > 0).ToList();
		}

		public void Save(string fileName)
		{
			Save(fileName, SaveFormat.Pdf);
		}

		public void Save(string fileName, SaveFormat format)
		{
			using (FileStream stream = new FileStream(fileName, FileMode.Create))
			{
				iTextSharp.text.Document document = new iTextSharp.text.Document();
				if (format == SaveFormat.Doc)
				{
					RtfWriter2.GetInstance(document, stream);
				}
				else
				{
					PdfWriter.GetInstance(document, stream);
				}
				document.Open();
				foreach (string text in paragraphs)
				{
					document.Add(new Paragraph(text));
				}
				document.Close();
			}
		}
	}
}
