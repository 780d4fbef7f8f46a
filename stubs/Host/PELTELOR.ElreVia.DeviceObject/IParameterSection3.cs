// Stands in for the host framework's IParameterSection3.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IParameterSection3 : IParameterSection2
	{
		void SetName(IStringRef name);

		void SetDescription(IStringRef description);
	}
}
