/*
 * Holds one file name in a get/set property with no checks.
 */
namespace Bootstrap
{
	internal class FileNameHolder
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
