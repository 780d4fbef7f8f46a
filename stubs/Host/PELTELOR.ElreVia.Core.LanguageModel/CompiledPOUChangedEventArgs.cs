// Stands in for the host framework's CompiledPOUChangedEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class CompiledPOUChangedEventArgs : EventArgs
	{
		public CompiledPOUChangedEventArgs(ICompiledPOU oldCompiledPOU, ICompiledPOU newCompiledPOU)
		{
			OldCompiledPOU = oldCompiledPOU;
			NewCompiledPOU = newCompiledPOU;
		}

		public ICompiledPOU OldCompiledPOU { get; private set; }

		public ICompiledPOU NewCompiledPOU { get; private set; }
	}
}
