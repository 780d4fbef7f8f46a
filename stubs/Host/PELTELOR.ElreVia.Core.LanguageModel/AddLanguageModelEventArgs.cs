// Stands in for the host framework's AddLanguageModelEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class AddLanguageModelEventArgs : EventArgs
	{
		public AddLanguageModelEventArgs(Guid applicationGuid)
		{
			ApplicationGuid = applicationGuid;
		}

		public Guid ApplicationGuid { get; }
	}
}
