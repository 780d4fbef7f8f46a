// Stands in for the host framework's IApplicationObject4.
using System;

namespace PELTELOR.ElreVia.ApplicationObject
{
	public interface IApplicationObject4 : IApplicationObject
	{
		string ApplicationName { get; }
	}
}
