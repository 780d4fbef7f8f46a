// Stands in for the host framework's IBoxTreeAssign (the NWL object's box-tree model).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	public interface IBoxTreeAssign : IBoxTree
	{
		IBoxTree RValue { get; }

		IOperandList Outputs { get; }
	}
}
