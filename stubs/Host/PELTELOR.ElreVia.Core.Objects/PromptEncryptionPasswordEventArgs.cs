// Stands in for the host framework's PromptEncryptionPasswordEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class PromptEncryptionPasswordEventArgs : EventArgs
	{
		public string Password { get; private set; }

		public void Proceed(string stPassword)
		{
			Password = stPassword;
		}
	}
}
