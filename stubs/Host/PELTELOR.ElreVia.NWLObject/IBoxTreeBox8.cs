// Stands in for the host framework's IBoxTreeBox8 (the NWL object's box-tree model).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	public interface IBoxTreeBox8 : IBoxTreeBox7
	{
		bool ProvidesSTSnippet { get; }

		bool ContainsExtensibleInputs { get; }
	}
}
