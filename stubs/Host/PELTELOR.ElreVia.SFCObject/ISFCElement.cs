// Stands in for the host framework's ISFCElement.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	public interface ISFCElement : ISFCItem, ISFCAttributeContainer
	{
		void Accept(ISFCElementVisitor sfcvisitor);
		ISFCAttribute Name { get; }
		ISFCAttribute Comment { get; }
		ISFCAttribute Exclude { get; }
		ISFCAttribute Symbol { get; }
		string VariableName { get; }
		string GetVariableType(string stNamespace);
	}
}
