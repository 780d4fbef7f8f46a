// Stands in for the host framework's ISTImplementationObject.
using System;

namespace PELTELOR.ElreVia.STObject
{
	public interface ISTImplementationObject : PELTELOR.ElreVia.ImplementationObject.IImplementationObject
	{
		PELTELOR.ElreVia.TextDocument.ITextDocument TextDocument { get; }
	}
}
