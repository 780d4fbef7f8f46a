// Stands in for the host framework's ISFCElementFactory2.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	public interface ISFCElementFactory2 : ISFCElementFactory
	{
		ISFCElement[] ClassElements { get; }
		string GetElementClassKey(ISFCElement element);
		string GetElementClassName(ISFCElement element);
		Icon GetElementClassIcon(ISFCElement element);
	}
}
