// Stands in for the host framework's IArrayType.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IArrayType : IType
	{
		IType Base { get; }

		IArrayDimension[] Dimensions { get; }
	}
}
