/*
 * Extracts the CFC implementation from a property accessor object; an accessor with a non-CFC body
 * gives null, and any other object or null raises ArgumentException.
 */
using System;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.PropertyObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	internal class CFCPropertyAccessorImplementationObjectProvider : ICFCImplementationObjectProvider
	{
		public ICFCImplementationObject GetCFCImplementationObject(IObject obj)
		{
			IPropertyAccessorObject propAccObj = obj as IPropertyAccessorObject;
			if(propAccObj != null)
				return propAccObj.Implementation as ICFCImplementationObject;

			throw new ArgumentException("Wrong type.");
		}
	}
}
