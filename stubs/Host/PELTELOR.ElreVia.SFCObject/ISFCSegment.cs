// Stands in for the host framework's ISFCSegment.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	public interface ISFCSegment : ISFCContainer
	{
		int ElementCount { get; }
		ISFCSegmentElement GetElement(int idx);
		void InsertElement(int idx, ISFCSegmentElement elem);
		void AppendElement(ISFCSegmentElement elem);
		void RemoveElement(int idx);
	}
}
