// Stands in for the host framework's IDataSegmentSet.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IDataSegmentSet
	{
		IEnumerator<IDataSegment> GetEnumerator();
	}
}
