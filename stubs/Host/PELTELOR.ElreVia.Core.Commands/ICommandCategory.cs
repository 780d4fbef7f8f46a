// Stands in for the host framework's ICommandCategory.
using System;

namespace PELTELOR.ElreVia.Core.Commands
{
	public interface ICommandCategory
	{
		string Text { get; }

		string Description { get; }
	}
}
