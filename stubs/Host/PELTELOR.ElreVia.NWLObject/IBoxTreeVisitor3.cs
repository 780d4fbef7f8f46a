// Stands in for the host framework's IBoxTreeVisitor3 (the NWL object's box-tree model).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	public interface IBoxTreeVisitor3 : IBoxTreeVisitor2
	{
		void Visit(IBoxTreeTerminator ibtt);
	}
}
