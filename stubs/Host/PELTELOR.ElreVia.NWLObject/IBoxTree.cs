// Stands in for the host framework's IBoxTree (the NWL object's box-tree model).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	public interface IBoxTree : INWLItem
	{
		IFlags Flags { get; }

		void Visit(IBoxTreeVisitor visitor);
	}
}
