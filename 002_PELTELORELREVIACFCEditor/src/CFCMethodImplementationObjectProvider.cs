/*
 * Extracts the CFC implementation from a method object; a method with a non-CFC body yields null,
 * while any non-method or null argument raises ArgumentException.
 */
using System;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.MethodObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	internal class CFCMethodImplementationObjectProvider : ICFCImplementationObjectProvider
	{
		public ICFCImplementationObject GetCFCImplementationObject(IObject obj)
		{
			IPOUMethodObject methObj = obj as IPOUMethodObject;
			if(methObj != null)
				return methObj.Implementation as ICFCImplementationObject;

			throw new ArgumentException("Wrong type.");
		}
	}
}
