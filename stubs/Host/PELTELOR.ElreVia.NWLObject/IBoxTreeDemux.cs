// Stands in for the host framework's IBoxTreeDemux (the NWL object's box-tree model).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	public interface IBoxTreeDemux : IBoxTree
	{
		IBoxTree Input { get; }

		int VarId { get; }
	}
}
