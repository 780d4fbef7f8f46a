// Stands in for the host framework's SFCItemIdChangedEventArgs.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	public class SFCItemIdChangedEventArgs : EventArgs
	{
		public SFCItemIdChangedEventArgs(ISFCItem item, long oldId)
		{
			Item = item;
			OldId = oldId;
		}

		public ISFCItem Item { get; private set; }

		public long OldId { get; private set; }
	}
}
