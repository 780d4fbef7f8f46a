/*
 * Describes one node of a device parameter's data tree: descriptive text, size and type facts, a
 * value and a default, online read and write, and, where has_sub_elements holds, sub elements
 * reached by identifier through the indexer.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// A data element of a device parameter: a value, or a structure of sub elements.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptDataElement
	{
		string identifier { get; }

		string visible_name { get; }

		string description { get; }

		string unit { get; }

		long bit_size { get; }

		string user_comment { get; set; }

		bool has_sub_elements { get; }

		bool is_range_type { get; }

		bool is_enumeration { get; }

		IScriptDataElement this[string identifier] { get; }

		bool contains(string identifier);

		bool contains(IScriptDataElement sub_element);

		bool __contains__(string identifier);

		bool __contains__(IScriptDataElement sub_element);

		/// <summary>
		/// The timeout is 1000 unless the caller passes another; the value travels as a string in
		/// both directions.
		/// </summary>
		string read_online_value(int timeout = 1000);

		void write_online_value(string value);

		string default_value { get; }

		string value { get; set; }

		string base_type { get; }

		object parent { get; }

		IScriptDeviceParameter parameter { get; }

		bool is_mappable_io { get; }

		IScriptIoMapping io_mapping { get; }
	}
}
