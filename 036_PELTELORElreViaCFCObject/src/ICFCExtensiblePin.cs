using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// Defines an Exensible Pin Interfacce
	/// </summary>
	[ReleasedInterface]
	public interface ICFCExtensiblePin : ICFCPin
	{
		///<summary>Saves if the pin wasn't a predefined, but an newly coded Input/Output</summary>
		bool IsExtensiblePin { get; set; }
	}
}
