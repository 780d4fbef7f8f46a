// Stands in for the host framework's CompileEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class CompileEventArgs : EventArgs
	{
		public CompileEventArgs(Guid applicationGuid)
		{
			ApplicationGuid = applicationGuid;
		}

		public Guid ApplicationGuid { get; }
	}
}
