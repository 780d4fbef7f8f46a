using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// IO driver settings of a device as exposed to scripts. io_application and set_io_application
	/// set the same link, once from a GUID and once from an application object.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptDriverInfo
	{
		/// <summary>
		/// Specifies whether it is allowed to change the IO application of an IO device resp. whether the devicrdriver allows
		/// to use interlinking. If the device is of interface type the method always returns true.
		/// </summary>		
		bool can_set_io_application { get; }

		/// <summary>
		/// Gets/ sets the IO application which is used as a target for the IO variables (Field Interlinking).
		/// </summary>
		Guid io_application { get; set; }

		/// <summary>
		/// Sets the IO application which is used as a target for the IO variables (Field Interlinking).
		/// </summary>
		/// <param name="application">The application to link to the IO device</param>
		void set_io_application([TypeHint(typeof(IScriptApplication))] IExtendedObject<IScriptObject> application);

		/// <summary>
		/// Specifies how the device should read IO values while the PLC is in stop.
		/// </summary>
		bool update_ios_while_in_stop { get; set; }

		/// <summary>
		/// Specifies how to behave for Outputs when PLC enters 'Stop' resp 'Reset' Status.
		/// </summary>
		StopResetBehaviour behaviour_for_outputs_on_stop { get; set; }

		/// <summary>
		/// Specifies the user program to call on stop when using StopResetBehaviour.UserProgram.
		/// </summary>
		string user_program_for_stop_reset_behaviour { get; set; }

		/// <summary>
		/// Indicates whether user variables assigned to device I/O should be updated regardless of the
		/// task at the beginning of the cycle. This feature has an impact on cycle time so it's recommended to
		/// switch off this feature if no user variables are assigned to IO variables or when it is certaint,
		/// that at least one task reads all IO variables.
		/// </summary> 
		AlwaysUpdateVariablesMode always_update_variables { get; set; }

		/// <summary>
		/// Returns the name of the IO cycle task in the system. IO cycle tasks are the tasks which are called at the beginning and end of a PLC cycle for IO handling.
		/// </summary>
		string bus_cycle_task_by_name { get; }

		/// <summary>
		/// Returns the guid of the IO cycle task in the system. IO cycle tasks are the tasks which are called at the beginning and end of a PLC cycle for IO handling.
		/// </summary>
		Guid bus_cycle_task_by_guid { get; }

		/// <summary>
		/// Sets the name of the IO cycle task in the device.
		/// </summary>
		/// <param name="name">Name of the task</param>
		void set_bus_cycle_task(string name);

		/// <summary>
		/// Sets the guid of the IO cycle task in the device.
		/// </summary>
		/// <param name="object_guid">Task object guid</param>
		void set_bus_cycle_task(Guid object_guid);

		/// <summary>
		/// Sets the IO cycle task in the device.
		/// </summary>
		void set_bus_cycle_task(IExtendedObject<IScriptObject> task);

		/// <summary>
		/// Specifies how force values should be generated for this device. If false only force variables are generated for this device. If false force variables and hardware mappings are generated.
		/// </summary>		
		bool generate_force_variables { get; set; }

		/// <summary>
		/// Specifies how diagonsis of the device shall be handled. If the value is true diagnostic information are not transferred to the online.  
		/// </summary>		
		bool enable_diagnosis { get; set; }

		/// <summary>
		/// Gets/ sets if device driver detail warning are treated as error and building a device affected by those warnings fails.
		/// </summary>
		bool show_io_warnings_as_errors { get; set; }
	}
}
