// Stands in for the host framework's AccessModeFlags.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	/// <summary>How an expression is accessed; the names without the AMF_ prefix name the same flags.</summary>
	[Flags]
	public enum AccessModeFlags
	{
		AMF_READ = 0x1,
		AMF_WRITE = 0x2,
		AMF_SET = 0x4,
		AMF_RESET = 0x8,
		AMF_ADDRESS = 0x10,
		AMF_SP4POOFFS = 0x20,
		READ = AMF_READ,
		STORE = AMF_WRITE,
		SET = AMF_SET,
		RESET = AMF_RESET,
		ADRESS = AMF_ADDRESS
	}
}
