// Stands in for the host framework's IApplicationObject.
using System;

namespace PELTELOR.ElreVia.ApplicationObject
{
	public interface IApplicationObject
	{
	}
}
