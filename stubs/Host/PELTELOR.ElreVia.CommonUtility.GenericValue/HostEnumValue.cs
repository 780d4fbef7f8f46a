// Stands in for the host framework's enumeration generic value: the text is the number of one of the template's identifiers.
using System;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
	[Serializable]
	public class HostEnumValue : HostGenericValue, IEnumValue
	{
		public HostEnumValue(IEnumValueTemplate template)
		{
			Template = template;
		}

		public IEnumValueTemplate Template { get; private set; }

		/// <summary>
		/// The identifier whose number is the value, or the value itself when none has it.
		/// </summary>
		public override string SymbolicValue
		{
			get { return (Template as HostEnumValueTemplate)?.GetIdentifier(Value) ?? Value; }
		}
	}
}
