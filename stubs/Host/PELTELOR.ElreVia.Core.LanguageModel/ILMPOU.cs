// Stands in for the host framework's ILMPOU.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILMPOU
	{
		IVariableDeclarationList Interface { get; set; }

		ISequenceStatement Body { get; set; }
	}
}
