// Stands in for the host framework's SFCAttributeEventArgs.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	public class SFCAttributeEventArgs : EventArgs
	{
		public SFCAttributeEventArgs(ISFCElement element, ISFCAttribute attribute)
		{
			Element = element;
			Attribute = attribute;
		}

		public ISFCElement Element { get; private set; }

		public ISFCAttribute Attribute { get; private set; }
	}
}
