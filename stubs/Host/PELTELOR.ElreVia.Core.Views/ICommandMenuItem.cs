// Stands in for the host framework's ICommandMenuItem.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface ICommandMenuItem : IMenuItem
	{
		Guid CommandGuid { get; }
	}
}
