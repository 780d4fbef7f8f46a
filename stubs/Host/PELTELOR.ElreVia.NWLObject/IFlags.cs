// Stands in for the host framework's IFlags (the NWL object's box-tree model).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	public interface IFlags
	{
		bool Negation { get; set; }

		bool Rtrig { get; set; }

		bool Ftrig { get; set; }

		bool Set { get; set; }

		bool Reset { get; set; }

		bool Jump { get; set; }

		bool Return { get; set; }
	}
}
