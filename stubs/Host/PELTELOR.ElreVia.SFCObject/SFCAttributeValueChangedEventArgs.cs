// Stands in for the host framework's SFCAttributeValueChangedEventArgs.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	public class SFCAttributeValueChangedEventArgs : EventArgs
	{
		public SFCAttributeValueChangedEventArgs(ISFCAttribute attribute, object oldValue)
		{
			Attribute = attribute;
			OldValue = oldValue;
		}

		public ISFCAttribute Attribute { get; private set; }

		public object OldValue { get; private set; }
	}
}
