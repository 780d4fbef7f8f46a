// Stands in for the host framework's WrongEncryptionPasswordException.
using System;

namespace PELTELOR.ElreVia.Core
{
	public class WrongEncryptionPasswordException : Exception
	{
		public WrongEncryptionPasswordException(string stMessage)
			: base(stMessage)
		{
		}
	}
}
