// Stands in for the host framework's SearchableTextBlock.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class SearchableTextBlock
	{
		public string Text { get; set; }

		public int[] PositionOffsets { get; set; }

		public long[] PositionIds { get; set; }
	}
}
