// Stands in for the host framework's IBoxTreeParallel (the NWL object's box-tree model).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	public interface IBoxTreeParallel : IBoxTree
	{
		IBoxTree Input { get; }

		IBoxTree[] Trees { get; }

		OperationMode Mode { get; }
	}
}
