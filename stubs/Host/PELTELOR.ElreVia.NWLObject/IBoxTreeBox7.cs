// Stands in for the host framework's IBoxTreeBox7 (the NWL object's box-tree model).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	public interface IBoxTreeBox7 : IBoxTreeBox6
	{
		ISTSnippet STSnippet { get; }

		int? MainOutputIndex { get; }
	}
}
