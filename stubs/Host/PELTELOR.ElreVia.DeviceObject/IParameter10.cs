// Stands in for the host framework's IParameter10.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IParameter10 : IParameter9
	{
		string ParamType { get; }

		IParameterSection2 Section { get; }

		bool Download { get; }
		void MoveToSection(IParameterSection section);
		void SetDownload(bool bDownload);
		void SetDescription(IStringRef description);
	}
}
