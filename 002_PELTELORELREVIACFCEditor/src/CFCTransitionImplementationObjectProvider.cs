/*
 * Extracts the CFC implementation from a transition object; a transition with a non-CFC body
 * yields null, and a non-transition or null argument raises ArgumentException.
 */
using System;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TransitionObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	internal class CFCTransitionImplementationObjectProvider : ICFCImplementationObjectProvider
	{
		public ICFCImplementationObject GetCFCImplementationObject(IObject obj)
		{
			ITransitionObject tObj = obj as ITransitionObject;
			if(tObj != null)
				return tObj.Implementation as ICFCImplementationObject;

			throw new ArgumentException("Wrong type.");
		}
	}
}
