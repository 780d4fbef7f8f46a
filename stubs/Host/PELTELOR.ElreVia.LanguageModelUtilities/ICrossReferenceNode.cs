// Stands in for the host framework's ICrossReferenceNode.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
	public interface ICrossReferenceNode
	{
		string Name { get; }
		int ProjectHandle { get; }
		Guid ObjectGuid { get; }
		long Position { get; }
		short PositionOffset { get; }
		int Length { get; }
	}
}
