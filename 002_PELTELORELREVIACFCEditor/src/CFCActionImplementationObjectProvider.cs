/*
 * Extracts the CFC implementation from an action object: an action with a non-CFC body yields
 * null, and any other object, null included, raises ArgumentException.
 */
using System;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ActionObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	internal class CFCActionImplementationObjectProvider : ICFCImplementationObjectProvider
	{
		public ICFCImplementationObject GetCFCImplementationObject(IObject obj)
		{
			IActionObject actObj = obj as IActionObject;
			if(actObj != null)
				return actObj.Implementation as ICFCImplementationObject;

			throw new ArgumentException("Wrong type.");
		}
	}
}
