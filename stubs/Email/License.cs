/*
 * Stand-in for Aspose.Email's License (the library is not served here). There is no key:
 * SetLicense always refuses.
 */
using System;
using System.IO;

namespace Aspose.Email
{
	public class License
	{
		public void SetLicense(Stream stream)
		{
			throw new InvalidOperationException("This stand-in holds no licence and refuses every key.");
		}
	}
}
