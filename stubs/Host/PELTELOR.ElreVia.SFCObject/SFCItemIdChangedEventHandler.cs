// Stands in for the host framework's SFCItemIdChangedEventHandler.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	public delegate void SFCItemIdChangedEventHandler(object sender, SFCItemIdChangedEventArgs e);
}
