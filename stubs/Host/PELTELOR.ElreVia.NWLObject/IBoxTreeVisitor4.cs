// Stands in for the host framework's IBoxTreeVisitor4 (the NWL object's box-tree model).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	public interface IBoxTreeVisitor4 : IBoxTreeVisitor3
	{
		void Visit(IBoxTreeParallel ibtp);
	}
}
