using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ExternalFileObject;
using System;
using System.IO;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// Allows to access and modify an external file object when using COMInterface.
	/// </summary>
	[ReleasedInterface]
	[Extends("All external file objects", "3.5.9.0", typeof(IScriptObject))]
	public interface IScriptExternalFileObject : IScriptExternalFileObjectMarker
	{
		/// <summary>
		/// Gets the path of the external file referenced by this object.
		/// </summary>
		string file_path { get; }

		/// <summary>
		/// Gets the reference mode of this external file object.
		/// </summary>
		ReferenceMode reference_mode { get; }

		/// <summary>
		/// Gets the auto update mode of this external file object.
		/// </summary>
		AutoUpdateMode auto_update_mode { get; }

		/// <summary>
		/// Updates the reference mode and/or auto update mode of this external file object.
		/// </summary>
		/// <param name="reference_mode">new reference mode</param>
		/// <param name="auto_update_mode">new auto update mode</param>
		void change_modes(ReferenceMode reference_mode, AutoUpdateMode auto_update_mode = AutoUpdateMode.AskUser);

		/// <summary>
		/// Resets and updates generated objects (IEC objects, names, resources)
		/// </summary>
		void update();

		/// <summary>
		/// Calculates the current CRC32 checksum of the external file referenced by this object.
		/// </summary>
		long calculate_checksum();

		/// <summary>
		/// Gets the last write time of the external file referenced by this object.
		/// </summary>
		DateTime last_modification { get; }

		/// <summary>
		/// Gets the length of the external file referenced by this object.
		/// </summary>
		long length { get; }

		/// <summary>
		/// Loads the referenced external file into a stream and returns the stream as Python bytearray.
		/// </summary>
		byte[] get_data();

		/// <summary>
		/// Loads the referenced external file into the specified stream. 
		/// </summary>
		/// <param name="stream">the stream where the file data should be written to.</param>
		void get_data(Stream stream);

		/// <summary>
		/// Saves the data of the external file to the specified destination.
		/// </summary>
		/// <param name="filename">the destination</param>
		void get_data(string filename);

		/// <summary>
		/// Creates a filename for a new external file in a temporary directory, which may be re-used for the same external file object. 
		/// </summary>
		string create_edit_path();
	}

	/// <summary>
	/// Specifies methods allowing eligibility checks whether a given object is an external file object or not.
	/// This interface is released to be implemented by script object implementations. Must no be implemented.	
	/// </summary>
	[ReleasedInterface]
	[Extends("All objects", "3.5.9.0", typeof(IScriptObject))]
	public interface IScriptExternalFileObjectMarker
	{
		/// <summary>
		/// Specifies whether the object is an external file object.
		/// </summary>
		bool is_external_file_object { get; }

		/// <summary>
		/// Specifies whether the object may contain external file objects.
		/// </summary>
		bool may_contain_external_file_objects { get; }
	}

	/// <summary>
	/// Allows to create external file objects in script - e.g. within devices or applications.
	/// </summary>
	[ReleasedInterface]
	[Extends("Objects which may contain external file objects, as some devices and applications", "3.5.9.0", typeof(IScriptObject))]
	[Extends("Projects as they can contain external file objects", "3.5.9.0", typeof(IScriptProject))]
	public interface IScriptExternalFileObjectContainer : IScriptExternalFileObjectMarker
	{
		/// <summary>
		/// Creates an external file object.
		/// </summary>
		/// <param name="file_path">Path of the external file.</param>
		/// <param name="name">Name of the new object in the script tree. If not specified, the filename without extension is taken.</param>
		/// <param name="reference_mode">Mode of referencing.</param>
		/// <param name="auto_update_mode">Mode of updating the content of the referenced external file.</param>
		[return: TypeHint(typeof(IScriptExternalFileObject))]
		IExtendedObject<IScriptObject> create_external_file_object(string file_path, string name = null, ReferenceMode reference_mode = ReferenceMode.Embedded, AutoUpdateMode auto_update_mode = AutoUpdateMode.AskUser);
	}

}
