using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// Defines a pin having a defined input value (like true, 0, 1.0, 'abc', pointer, SFC_try)
	/// </summary>
	[ReleasedInterface]
	public interface ICFCDefinedInputValuePin : ICFCPin, ICFCItem
	{
		/// <summary>
		/// Check HasDefinedInputValue before relying on DefinedInputValue; Access states how the
		/// value is reached.
		/// </summary>
		bool HasDefinedInputValue { get; }
		string DefinedInputValue { get; set; }
		ProcessValueAccess Access { get; set; }
	}
}
