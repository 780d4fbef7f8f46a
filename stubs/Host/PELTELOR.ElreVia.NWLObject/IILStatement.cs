// Stands in for the host framework's IILStatement (the NWL object's box-tree model).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	public interface IILStatement : INWLItem
	{
		string PreFix { get; }

		string Operator { get; }

		IOperand Operand { get; }

		string PostFix { get; }
	}
}
