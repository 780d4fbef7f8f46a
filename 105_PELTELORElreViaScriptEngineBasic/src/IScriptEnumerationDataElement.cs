using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Language;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{

	/// <summary>
	/// Enumeration data element.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptEnumerationDataElement : IScriptValueDataElement, IScriptDataElement
	{
		/// <summary>
		/// Returns the current value of the data element as enumeration value.
		/// </summary>
		IScriptEnumerationValue enum_value { get; set; }

		/// <summary>
		/// Returns all possible (valid) values of the data element as enumeration values. 
		/// </summary>
		IEnumerable<IScriptEnumerationValue> allowed_values { get; }

		/// <summary>
		/// Returns/sets the current value of the data element as index of enumeration value (in allowed_values).
		/// </summary>
		int value_index { get; set; }

		/// <summary>
		/// Reads the device address and returns the corresponding enumeration value.
		/// </summary>
		/// <param name="nTimeout">timeout in milliseconds</param>
		IScriptEnumerationValue read_online_enum_value(int nTimeout = 1000);

		/// <summary>
		/// Writes the value to the device address of this data element
		/// </summary>
		/// <param name="value">Enumeration value to write</param>
		void write_online_value(IScriptEnumerationValue value);
	}

	/// <summary>
	/// Enumeration value.
	/// </summary>

	[ReleasedInterface]
	public interface IScriptEnumerationValue
	{
		/// <summary>
		/// Parent enumeration data element.
		/// </summary>
		IScriptEnumerationDataElement parent { get; }

		/// <summary>
		/// Identifier (enumerator).
		/// </summary>
		string identifier { get; }

		/// <summary>
		/// Name that should be presented to the user.
		/// </summary>
		string visible_name { get; }

		/// <summary>
		/// Additional description of the value.
		/// </summary>
		string description { get; }

		/// <summary>
		/// Internal (PLC) value.
		/// </summary>
		string value { get; }

		/// <summary>
		/// Index in the list of the allowed enum values.
		/// </summary>
		int index { get; }
	}

}
