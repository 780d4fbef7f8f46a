// Stands in for the host framework's SignatureChangedEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class SignatureChangedEventArgs : EventArgs
	{
	}
}
