// Stands in for the host framework's IOperand (the NWL object's box-tree model).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	public interface IOperand : INWLItem
	{
		string OperandExpr { get; set; }

		string Comment { get; set; }

		IFlags Flags { get; }
	}
}
