// Stands in for the host framework's IBoxTreeBox5 (the NWL object's box-tree model).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	public interface IBoxTreeBox5 : IBoxTreeBox
	{
		bool? En { get; }

		bool? Eno { get; }
	}
}
