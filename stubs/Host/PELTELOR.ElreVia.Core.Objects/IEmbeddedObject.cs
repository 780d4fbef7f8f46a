// Stands in for the host framework's IEmbeddedObject.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IEmbeddedObject
	{
		IObject OwnerObject { get; set; }
	}
}
