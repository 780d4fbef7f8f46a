// Stands in for the host framework's ICommandToolbarItem.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface ICommandToolbarItem : IToolbarItem
	{
		Guid CommandGuid { get; }
	}
}
