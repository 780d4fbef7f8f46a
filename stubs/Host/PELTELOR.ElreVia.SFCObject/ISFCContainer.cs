// Stands in for the host framework's ISFCContainer.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	public interface ISFCContainer : ISFCElement
	{
		int Count { get; }
		int Find(ISFCElement sfcelem);
		ISFCElement Get(int idx);
		void Remove(ISFCElement sfcelem);
		void Remove(int idx);
		void AttachToElementAdded(SFCElementEventHandler eh);
		void AttachToElementRemoved(SFCElementEventHandler eh);
		void DetachFromElementAdded(SFCElementEventHandler eh);
		void DetachFromElementRemoved(SFCElementEventHandler eh);
	}
}
