using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>
    /// Manages access to CFCParameter object instances
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
    public interface ICFCParameterManager
	{
		///<summary> 
		///Return all CFCParameters of a given origin
		///</summary>
		IEnumerable<ICFCParameter2> GetAllParameters(ParameterOrigin origin);

		///<summary> 
		///Return all CFCParameters of a given origin belonging to a given owning element
		///</summary>
		IEnumerable<ICFCParameter2> GetAllParameters(ParameterOrigin origin, ICFCElement owningElement);
	}
}
