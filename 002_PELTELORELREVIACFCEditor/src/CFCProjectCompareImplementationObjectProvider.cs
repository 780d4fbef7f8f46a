/*
 * Returns one CFC implementation object, fixed at construction, for any object asked about,
 * ignoring the argument; if the constructor got null, every lookup raises ArgumentException
 * instead.
 */
using System;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.CFCEditor
{
	public class CFCProjectCompareImplementationObjectProvider : ICFCImplementationObjectProvider
	{
		public CFCProjectCompareImplementationObjectProvider(ICFCImplementationObject implObj)
		{
			_implObj = implObj;
		}

		public ICFCImplementationObject GetCFCImplementationObject(IObject obj)
		{
			if(_implObj != null)
				return _implObj;

			throw new ArgumentException("No implementation object defined.");
		}

		private ICFCImplementationObject _implObj;
	}
}
