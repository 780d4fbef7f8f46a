// Stands in for the host framework's ISFCElement2.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	public interface ISFCElement2 : ISFCElement
	{
		string VariableName { get; }
		string GetVariableType(string stNamespace);
	}
}
