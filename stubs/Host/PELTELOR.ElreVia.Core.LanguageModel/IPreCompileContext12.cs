// Stands in for the host framework's IPreCompileContext12.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IPreCompileContext12 : IPreCompileContext10
	{
		bool QualifiedAccessOnly { get; }
	}
}
