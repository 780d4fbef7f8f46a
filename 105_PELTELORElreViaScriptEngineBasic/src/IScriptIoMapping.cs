using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// Specifies methods to deal with IO mappings created by direct connections. This interface is release for script implementations, it must not be implemented by script implementations.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptIoMapping : IScriptIoVariableMapping
	{
		/// <summary>
		/// Specifies whether the IEC address is automatically generated or not.
		/// </summary>
		bool automatic_iec_address { get; set; }

		/// <summary>
		/// Gets/ sets the manual IEC address if it is not generated automatically.
		/// </summary>
		string manual_iec_address { get; set; }
	}


	/// <summary>
	/// Specifies methods to deal with IO variable mappings of devices with variable lower level bit shift. This interface is release for script implementations, it must not be implemented by script implementations.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptIoVariableMapping
	{
		/// <summary>
		/// Gets the Id of the IO mapping.
		/// </summary>
		long Id { get; }

		/// <summary>
		/// Gets/ sets the variable for this IO mapping. The variable may be empty, configurable by configuration of active device.
		/// </summary>
		string variable { get; set; }

		/// <summary>
		/// Gets the default variable of the IO mapping. If the default variable is empty, the variable is configurable by configuration of active device.
		/// </summary>
		string default_variable { get; }

		/// <summary>
		/// Specifies whether mapping creates a unique variable or whether it can only refer to existing variables.
		/// </summary>
		bool mapping_creates_variable { get; }

		/// <summary>
		/// Determinates whether mapping uses an existing variable or not.
		/// </summary>
		bool maps_to_existing_variable { get; }
	}
}
