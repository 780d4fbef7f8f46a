// Stands in for the host framework's SourcePosition: a position in an object's source, as given.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class SourcePosition : ISourcePosition
	{
		public SourcePosition(int projectHandle, Guid objectGuid, long position, short positionOffset, short length)
		{
			ProjectHandle = projectHandle;
			ObjectGuid = objectGuid;
			Position = position;
			PositionOffset = positionOffset;
			Length = length;
		}

		public int ProjectHandle { get; }

		public Guid ObjectGuid { get; }

		public long Position { get; }

		public short PositionOffset { get; }

		public short Length { get; }

		public long PositionCombination => PELTELOR.ElreVia.Utilities.PositionHelper.CombinePosition(Position, PositionOffset);
	}
}
