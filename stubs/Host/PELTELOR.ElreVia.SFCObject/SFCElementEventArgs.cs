// Stands in for the host framework's SFCElementEventArgs.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	public class SFCElementEventArgs : EventArgs
	{
		public SFCElementEventArgs(ISFCElement element)
		{
			Element = element;
		}

		public ISFCElement Element { get; private set; }
	}
}
