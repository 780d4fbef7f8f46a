// Stands in for the host framework's ISignature3.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ISignature3 : ISignature2
	{
		uint Checksum { get; }
	}
}
