/*
 * Stand-in for Aspose.Email's MapiMessage (the library is not served here): the message in the
 * form a PST folder of the PersonalStorage stand-in takes, its MIME text.
 */
namespace Aspose.Email.Mapi
{
	public class MapiMessage
	{
		internal string MimeText { get; private set; }

		public static MapiMessage FromMailMessage(MailMessage message)
		{
			return new MapiMessage { MimeText = message.ToMimeText() };
		}
	}
}
