// Stands in for the host framework's IGVLObject.
using System;

namespace PELTELOR.ElreVia.GVLObject
{
	public interface IGVLObject : PELTELOR.ElreVia.Core.Objects.IObject
	{
		PELTELOR.ElreVia.VarDeclObject.IInterface Interface { get; }
	}
}
