// Stands in for the host framework's IBoxTreeBox (the NWL object's box-tree model).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	public interface IBoxTreeBox : IBoxTree
	{
		string BoxType { get; }

		Operator CallType { get; }

		IOperand Instance { get; }

		IBoxTree[] InputItemList { get; }

		IParamList InputParams { get; }

		IParamList OutputParams { get; }

		IOperandList Outputs { get; }
	}
}
