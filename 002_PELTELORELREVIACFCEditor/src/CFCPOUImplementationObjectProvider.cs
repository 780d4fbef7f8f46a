/*
 * Extracts the CFC implementation from a POU object for the CFC diff viewer; a POU with a non-CFC
 * body gives null, and any other object, or null, raises ArgumentException.
 */
using System;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.POUObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	#region CFCPOUImplementationObjectProvider
	internal class CFCPOUImplementationObjectProvider : ICFCImplementationObjectProvider
	{
		public ICFCImplementationObject GetCFCImplementationObject(IObject obj)
		{
			IPOUObject poutObj = obj as IPOUObject;
			if(poutObj != null)
				return poutObj.Implementation as ICFCImplementationObject;

			throw new ArgumentException("Wrong type.");
		}
	}
	#endregion // CFCPOUImplementationObjectProvider
}
