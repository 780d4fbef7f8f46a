// Stands in for the host framework's IEngine2.
using System;

namespace PELTELOR.ElreVia.Core
{
	public interface IEngine2 : IEngine
	{
		void UpdateLanguageModel(int nProjectHandle, Guid objectGuid);

		ICommandManager CommandManager { get; }
	}
}
