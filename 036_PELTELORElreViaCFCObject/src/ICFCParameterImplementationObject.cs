using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// Definiert die Schnittstelle zur einer CFC-Parameterimplementierung.
	/// </summary>
    [ReleasedInterface]
    public interface ICFCParameterImplementationObject : ICFCImplementationObject
    {        
		/// <summary>
		/// Gives access to the parameters of this object grouped by origin and owning element.
		/// </summary>
		ICFCParameterManager ParameterManager { get; }
	}
}
