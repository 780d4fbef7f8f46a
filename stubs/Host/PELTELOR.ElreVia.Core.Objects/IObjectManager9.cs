// Stands in for the host framework's IObjectManager9.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IObjectManager9 : IObjectManager7
	{
		event EventHandler<UnknownDataWarningEventArgs> UnknownDataWarning;
	}
}
