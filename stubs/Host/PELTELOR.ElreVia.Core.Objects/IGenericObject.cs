// Stands in for the host framework's IGenericObject.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IGenericObject : IArchivable, ICloneable
	{
	}
}
