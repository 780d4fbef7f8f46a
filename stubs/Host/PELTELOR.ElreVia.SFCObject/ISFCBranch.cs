// Stands in for the host framework's ISFCBranch.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	public interface ISFCBranch : ISFCSegmentElement
	{
		bool Parallel { get; set; }
		int SegmentCount { get; }
		ISFCSegment GetSegment(int idx);
		void InsertSegment(int idx, ISFCSegment segment);
		void AppendSegment(ISFCSegment segment);
		void RemoveSegment(int idx);
	}
}
