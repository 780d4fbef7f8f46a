// Stands in for the host framework's IPOUImageProperty.
using System;

namespace PELTELOR.ElreVia.ImplementationObject
{
	public interface IPOUImageProperty
	{
	}
}
