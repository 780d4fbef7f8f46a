// Stands in for the host framework's ISTSnippet (the NWL object's box-tree model).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.STObject;
namespace PELTELOR.ElreVia.NWLObject
{
	public interface ISTSnippet
	{
		ISTImplementationObject Snippet { get; }
	}
}
