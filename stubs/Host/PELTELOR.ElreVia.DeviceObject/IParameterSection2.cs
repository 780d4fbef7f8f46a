// Stands in for the host framework's IParameterSection2.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IParameterSection2 : IParameterSection
	{
		IParameterSection2[] SubSections { get; }

		IParameterSection2 AddSubSection(IStringRef name, IStringRef description, int nInsertPosition);
	}
}
