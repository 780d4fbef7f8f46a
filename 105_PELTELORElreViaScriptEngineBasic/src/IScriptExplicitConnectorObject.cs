using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Language;
using PELTELOR.ElreVia.DeviceObject;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality {
	/// <summary>
	/// Specifies methods to interact with "Direct Connection" configuration objects. Direct connections are explicit connector configuration objects which do not have a Communication Settings dialog (e.g. CANopen).
	/// </summary>
    [ReleasedInterface]
    [Extends("All explicit connector object instances", "3.5.4.0", typeof(IScriptObject))]
    public interface IScriptExplicitConnectorObject : IScriptExplicitConnectorObjectMarker, IScriptConnector {

		/// <summary>
		/// Returns the allowed interfaces (as a Python list of strings) at the specified index if index == -1 the allowed interfaces for a newely created connector at the end are returned
		/// </summary>
		/// <exception cref="System.Runtime.InteropServices.COMException">if index is out of range</exception>
		IList<string> allowed_interfaces_at(int index);

		/// <summary>
		/// <para>Inserts a device below the receiver of the specified type and id at the specified (user-) index and names it as specified.</para>
		/// <para>If the module argument is specified and non-empty, it must designate a library which contains the required device, else the device is fetched magically.</para>
		/// </summary>
		/// <param name="name">name of child</param>
		/// <param name="index">aimed argument index</param>
		/// <param name="device">id of child object to create</param>
		/// <param name="module">specific library name for directive placeholders</param>
		/// <exception cref="System.Runtime.InteropServices.COMException">if index is out of range</exception>
		void insert(string name, int index, IDeviceId device, [Optional]string module);

		/// <summary>
		/// <para>Inserts a device below the receiver of the specified type and id at the specified (user-) index and names it as specified.</para>
		/// <para>If the module argument is specified and non-empty, it must designate a library which contains the required device, else the device is fetched magically.</para>
		/// </summary>
		/// <param name="name">name of child</param>
		/// <param name="index">aimed argument index</param>
		/// <param name="type">device type guid</param>
		/// <param name="id">id of child object to create</param>
		/// <param name="version">version spec of child object to create</param>
		/// <param name="module">specific library name for directive placeholders</param>
		/// <exception cref="System.Runtime.InteropServices.COMException">if index is out of range</exception>
		void insert(string name, int index, int type, string id, string version, [Optional]string module);

		/// <summary>
		/// <para>Adds a device below the receiver of the specified type and id and names it as specified.</para>
		/// <para>If the module argument is specified and non-empty, it must designate a library which contains the required device, else the device is fetched magically.</para>
		/// </summary>
		/// <param name="name">name of child</param>
		/// <param name="device">id of child object to create</param>
		/// <param name="module">specific library name for directive placeholders</param>
		void add(string name, IDeviceId device, [Optional]string module);

		/// <summary>
		/// <para>Adds a device below the receiver of the specified type and id and names it as specified.</para>
		/// <para>If the module argument is specified and non-empty, it must designate a library which contains the required device, else the device is fetched magically.</para>
		/// </summary>
		/// <param name="name">name of child</param>
		/// <param name="type">device type guid</param>
		/// <param name="id">id of child object to create</param>
		/// <param name="version">version spec of child object to create</param>
		/// <param name="module">specific library name for directive placeholders</param>
		void add(string name, int type, string id, string version, [Optional]string module);
    }

    /// <summary>
    /// Adds the IO driver settings to a direct connection. The interface lists
    /// IScriptExplicitConnectorObject2 first, so an implementation must also provide the CSV
    /// mapping export and import.
    /// </summary>
    [VersionHint("3.5.15.0")]
    [ReleasedInterface]
    public interface IScriptExplicitConnectorObject3 : IScriptExplicitConnectorObject2, IScriptExplicitConnectorObject, IScriptExplicitConnectorObjectMarker, IScriptConnector
    {
        /// <summary>
        /// Same settings object as IScriptDriverInfo, reached through the connector rather than the
        /// device.
        /// </summary>
        IScriptDriverInfo driver_info { get; }
    }

    /// <summary>
    /// Direct connection that can also move its IO mappings to and from a semicolon separated CSV
    /// file.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.8.0")]
    public interface IScriptExplicitConnectorObject2 : IScriptExplicitConnectorObject {

        /// <summary>
		/// Exports all IO mappings to a csv file. The csv is a semicolon spareted file containing columns for "path", "name", 
		/// </summary>
		/// <param name="file_path">Path of the csv file</param>
        void export_io_mappings_as_csv(string file_path);

        /// <summary>
        /// Imports all IO mappings from a csv file. 
        /// </summary>
        /// <param name="file_path">Path of the csv file</param>
        void import_io_mappings_from_csv(string file_path);

    }

    /// <summary>
    /// Specifies methods allowing eligibility checks whether a given object is a direct connection or not.
    /// This interface is released to be implemented by script object implementations. Must no be implemented.
    /// </summary>
    [ReleasedInterface]
	[Extends("All script objects", "3.5.4.0", typeof(IScriptObject))]
	public interface IScriptExplicitConnectorObjectMarker {
		/// <summary>
		/// Specifies whether the object is a direct connection.
		/// </summary>
		bool is_explicit_connector { get; }
	}
}
