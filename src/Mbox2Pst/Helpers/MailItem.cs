/*
 * Holds one file name in a get/set property with no checks.
 */
namespace Mbox2Pst.Helpers
{
	internal class MailItem
	{
		private string fileName;

		public string FileName
		{
			get
			{
				return fileName;
			}
			set
			{
                fileName = value;
			}
		}
	}
}
