// Stands in for the host framework's IFlags2 (the NWL object's box-tree model).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	public interface IFlags2 : IFlags
	{
		bool Negation2 { get; set; }

		bool Set2 { get; set; }
	}
}
