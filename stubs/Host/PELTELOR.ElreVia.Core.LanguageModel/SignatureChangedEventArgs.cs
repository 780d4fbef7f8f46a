// Stands in for the host framework's SignatureChangedEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class SignatureChangedEventArgs : EventArgs
	{
		public SignatureChangedEventArgs()
		{
		}

		public SignatureChangedEventArgs(ISignature oldSignature, ISignature newSignature)
		{
			OldSignature = oldSignature;
			NewSignature = newSignature;
		}

		public ISignature OldSignature { get; }

		public ISignature NewSignature { get; }
	}
}
