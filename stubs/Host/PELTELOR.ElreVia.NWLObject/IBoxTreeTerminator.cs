// Stands in for the host framework's IBoxTreeTerminator (the NWL object's box-tree model).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	public interface IBoxTreeTerminator : IBoxTree
	{
		IBoxTree Input { get; }
	}
}
