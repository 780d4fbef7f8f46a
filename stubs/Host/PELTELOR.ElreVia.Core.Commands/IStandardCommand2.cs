// Stands in for the host framework's IStandardCommand2.
using System;

namespace PELTELOR.ElreVia.Core.Commands
{
	public interface IStandardCommand2 : IStandardCommand
	{
	}
}
