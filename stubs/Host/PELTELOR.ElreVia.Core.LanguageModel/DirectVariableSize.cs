// Stands in for the host framework's DirectVariableSize.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public enum DirectVariableSize
	{
		Bit, Byte, Word, DWord, LWord,
		DVS_None,
		DVS_BIT,
		DVS_8Bit,
		DVS_16Bit,
		DVS_32Bit,
		DVS_64Bit,
		BIT = Bit,
	}
}
