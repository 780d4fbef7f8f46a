// Stands in for the host framework's IParameter10.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IParameter10 : IParameter9
	{
		string ParamType { get; }

		IParameterSection2 Section { get; }

		void SetParameterId(long lId);
		bool Download { get; }
		ICustomItemList CustomItems { get; }
	}
}
