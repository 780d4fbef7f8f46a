// Stands in for the host framework's IParamList (the NWL object's box-tree model).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	public interface IParamList
	{
		string[] Names { get; }

		string[] Types { get; }
	}
}
