// Stands in for the host framework's IGVLObject4.
using System;

namespace PELTELOR.ElreVia.GVLObject
{
	public interface IGVLObject4 : IGVLObject
	{
		bool AddAttributeSubsequent { get; set; }
	}
}
