// Stands in for the host framework's ISFCImplementationObject2.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	public interface ISFCImplementationObject2 : ISFCImplementationObject
	{
		bool IsPOUImplementation { get; }
		bool CalcActiveTransOnly { get; }
	}
}
