// Stands in for the host framework's IDefineStatement.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IDefineStatement
	{
	}
}
