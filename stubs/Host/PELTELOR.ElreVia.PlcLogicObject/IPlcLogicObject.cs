// Stands in for the host framework's IPlcLogicObject.
using System;

namespace PELTELOR.ElreVia.PlcLogicObject
{
	public interface IPlcLogicObject
	{
	}
}
