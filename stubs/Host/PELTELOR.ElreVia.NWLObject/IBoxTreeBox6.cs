// Stands in for the host framework's IBoxTreeBox6 (the NWL object's box-tree model).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	public interface IBoxTreeBox6 : IBoxTreeBox5
	{
		IFlags2[] InputFlags { get; }
	}
}
