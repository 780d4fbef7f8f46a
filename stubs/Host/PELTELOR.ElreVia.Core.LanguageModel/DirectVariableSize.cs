// Stands in for the host framework's DirectVariableSize.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public enum DirectVariableSize
	{
		Bit, Byte, Word, DWord, LWord
	}
}
