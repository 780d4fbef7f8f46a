// Stands in for the host framework's IGVLObject.
using System;

namespace PELTELOR.ElreVia.GVLObject
{
	public interface IGVLObject
	{
	}
}
