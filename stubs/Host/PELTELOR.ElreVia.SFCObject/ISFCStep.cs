// Stands in for the host framework's ISFCStep.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	public interface ISFCStep : ISFCSegmentElement
	{
		ISFCAttribute MinTime { get; }
		ISFCAttribute MaxTime { get; }
		ISFCAttribute MainAction { get; }
		ISFCAttribute EntryAction { get; }
		ISFCAttribute ExitAction { get; }
		bool InitStep { get; set; }
		int ActionCount { get; }
		ISFCActionAssociation GetActionAssociation(int idx);
		void InsertActionAssociation(int idx, ISFCActionAssociation aa);
		void AppendActionAssociation(ISFCActionAssociation aa);
		void RemoveActionAssociation(int idx);
	}
}
