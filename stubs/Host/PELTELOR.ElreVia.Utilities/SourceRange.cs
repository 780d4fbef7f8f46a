// Stands in for the host framework's SourceRange: a selected range of source, as a combined position and a length.
using System;

namespace PELTELOR.ElreVia.Utilities
{
	public struct SourceRange
	{
		public SourceRange(long position, int length)
		{
			Position = position;
			Length = length;
		}

		public long Position { get; }

		public int Length { get; }
	}
}
