// Stands in for the host framework's ByteOrder: the order of the bytes of a value's raw data.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public enum ByteOrder
	{
		LowByteFirst,
		HighByteFirst,
		LittleEndian,
		BigEndian
	}
}
