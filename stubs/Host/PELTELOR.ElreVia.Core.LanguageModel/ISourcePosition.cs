// Stands in for the host framework's ISourcePosition.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ISourcePosition
	{
		int ProjectHandle { get; }

		Guid ObjectGuid { get; }

		long Position { get; }

		short PositionOffset { get; }

		short Length { get; }

		long PositionCombination { get; }
	}
}
