namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Online;
	using System;

	/// <summary>
	/// Description of a single gateway parameter. A parameter can be found by id or by name. Call
	/// validate before setting a value, since it throws on invalid input rather than returning
	/// false.
	/// </summary>
	[ReleasedInterface]
	[VersionHint("3.5.8.0")]
	public interface IScriptGatewayParameterDescription
	{
		/// <summary>
		/// Gets a numeric identifier
		/// </summary>
		long id { get; }

		/// <summary>
		/// Gets a descriptive name
		/// </summary>
		string name { get; }

		/// <summary>
		/// Gets an optional explaining description text
		/// </summary>
		string description { get; }

		/// <summary>
		/// Gets the type of this argument.
		/// </summary>
		ParamType parameter_type { get; }

		/// <summary>
		/// Gets the default value or null if this argument does not have a default value.
		/// </summary>
		Object default_value { get; }

		/// <summary>
		/// Validates this value to be a valid value for this parameter.
		/// Throws an exception if value is not valid.
		/// </summary>
		/// <param name="value">value to be checked</param>
		void validate(Object value);
	}

}
