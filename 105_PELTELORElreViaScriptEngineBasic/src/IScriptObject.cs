using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ExternalFileObject;
using PELTELOR.ElreVia.PLCopenXML;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// Provides access to object properties as for example the object guid.
	/// As such this provides the very basic functions of script objects meaning that for each script object the methods and properties declared here can be called.
	/// Note that the "children" member is not directly accessible, because children are accessible with standard python dict accessing (obj["child_name"]).
	/// However, interface IScriptTreeObject provides a list of children objects (GetChildsBegin()/GetChildsEnd()/GetCount()).  
	/// </summary>
	[ReleasedInterface]
	public interface IScriptObject : IScriptTreeObject, IBaseObject<IScriptObject>, IEquatable<IScriptObject>, IEquatable<IExtendedObject<IScriptObject>>
	{
		/// <summary>
		/// The object type guid of the object. If the object has been created by one of the scripting factories, this guid describes the scripting interface implemented by the script object.
		/// </summary>
		Guid type { get; }

		/// <summary>
		/// The guid of the object. 
		/// </summary>
		Guid guid { get; }

		/// <summary>
		/// List of object types embedded in the object.
		/// </summary>
		IList<Guid> embedded_object_types { get; }


		/// <summary>
		/// Returns the name of the object.
		/// </summary>
		/// <param name="resolve_localized_display_name">Specifies whether to return the localized display name of the object (default) or its column name within ELREVIA.</param>
		string get_name([Optional] bool resolve_localized_display_name);

		/// <summary>
		/// Renames the object.
		/// <para>In case an object with the same name already exists, exception will be thrown.</para>
		/// </summary>
		void rename(string stNewName);

		/// <summary>
		/// Current child index within parent object.
		/// </summary>
		int index { get; }

		/// <summary>
		/// Indicates whether this object is a folder (e.g. POU folder) or a normal object.
		/// </summary>
		bool is_folder { get; }

		/// <summary>
		/// Parent object.
		/// </summary>
		object parent { get; }

		/// <summary>
		/// Removes the object from the device tree.
		/// </summary>
		void remove();

		/// <summary>
		///  Moves the object with children in the device tree of the same project.
		/// </summary>
		/// <param name="new_parent">New parent object.</param>
		/// <param name="new_index">Insert position, the default value is IDevice::insert_index_at_end.</param>
		void move(IExtendedObject<IScriptObject> new_parent, int new_index = -1);

		/// <summary>
		///  Moves the object with children as last device under the project.
		/// </summary>
		/// <param name="new_parent">New parent object.</param>
		/// <param name="new_index">Insert position, the default value is IDevice::insert_index_at_end.</param>
		void move(IExtendedObject<IScriptProject> new_parent,int new_index = -1);

		/// <summary>
		///  Returns a xml representation for the object and its children.
		/// </summary>
		/// <param name="reporter">specifies callbacks to receive warnigs during the export</param>
		/// <param name="path">Path of the xml file. This value is optional, so that the xml will be fully returned.</param>
		/// <param name="recursive">Specifies whether to export the embedded objects. The default value is false.</param>
		/// <returns>returns the exported string.</returns>
		string export_xml(IExportReporter reporter, [Optional] string path, [Optional]bool recursive);

		/// <summary>
		///  Imports the object(children) from a given string.
		/// </summary>
		/// <param name="reporter">specifies callbacks to receive warnigs during the import</param>
		/// <param name="dataOrPath">xml string according to PLCopen</param>
		void import_xml(IImportReporter reporter, string dataOrPath);

	}


	/// <summary>
	/// Extended access to properties and methods of script objects.
	/// </summary>
	[ReleasedInterface]
	[VersionHint("3.4.4.0")]
	public interface IScriptObject2 : IScriptObject
	{
		/// <summary>
		/// Extends the IScriptObject::export_xml method allowing to optionally export the folder structure.
		/// </summary>
		/// <param name="reporter">specifies callbacks to receive warnigs during the import</param>
		/// <param name="path">Path of the xml file. This value is optional, so that the xml will be fully returned and not written to disk.</param>
		/// <param name="recursive">Specifies whether to export the embedded objects. The default value is false.</param>
		/// <param name="export_folder_structure">Specifies whether to export the  SCADA WebServer objects with preserving the folder structure</param>
		/// <returns>returns the exported xml as string.</returns>
		string export_xml(IExportReporter reporter, [DefaultParameterValue(null)]string path,
														[DefaultParameterValue(false)]bool recursive, bool export_folder_structure);

		/// <summary>
		/// Extends the IScriptObject::import_xml method allowing to optionally import to preserve the folder structure.
		/// </summary>
		/// <param name="reporter">specifies callbacks to receive warnigs during the import</param>
		/// <param name="dataOrPath">xml string according to PLCopen</param>
		/// <param name="import_folder_structure">Specifies whether to export the  SCADA WebServer objects with preserving the folder structure</param>
		void import_xml(IImportReporter reporter, string dataOrPath, bool import_folder_structure);

		/// <summary>
		/// Exports the object and its children in the native ELREVIA format.
		/// </summary>
		/// <param name="destination">the name of the destination file (must end with ".export" or "export4")</param>
		/// <param name="recursive">Specifies whether to export the children of this object recursively or not.</param>
		/// <param name="profile_name">If given, a profile with the specified name is used for creating the native export.</param>
		void export_native(string destination, [DefaultParameterValue(true)]bool recursive, [DefaultParameterValue(null)]string profile_name, [DefaultParameterValue(null)] INativeExportReporter reporter);

		/// <summary>
		/// Imports the object and its children from a native ELREVIA format.
		/// </summary>
		/// <param name="filenames">A list of filenames of the files that should be imported.</param>
		/// <param name="filter">An optional NativeImportFilter object which controls what to import.</param>
		/// <param name="handler">An optional INativeImportHandler instance, controlling the conflict resolution behaviour during import.</param>
		/// <result>
		/// This method returns a list of objects that were newly added to the system.
		/// </result>
		NativeImportResult import_native(IEnumerable<string> filenames, [DefaultParameterValue(null)]NativeImportFilter filter, [DefaultParameterValue(null)]INativeImportHandler handler);

		/// <summary>
		/// Imports the object and its children from a native ELREVIA format.
		/// </summary>
		/// <param name="filename">the file from which to import.</param>
		/// <param name="filter">An optional NativeImportFilter object which controls what to import.</param>
		/// <param name="handler">An optional INativeImportHandler instance, controlling the conflict resolution behaviour during import.</param>
		/// <result>
		/// This method returns a list of objects that were newly added to the system.
		/// </result>
		NativeImportResult import_native(string filename, [DefaultParameterValue(null)]NativeImportFilter filter, [DefaultParameterValue(null)]INativeImportHandler handler);
	}

	/// <summary>
	/// Extended access to properties and methods of script objects.
	/// </summary>
	[ReleasedInterface]
	[VersionHint("3.5.2.0")]
	public interface IScriptObject3 : IScriptObject2
	{
		/// <summary>
		/// Creates a folder with name under the specified object.
		/// </summary>
		/// <param name="foldername">The name of folder will be created.</param>
		void create_folder(string foldername);
	}

	/// <summary>
	/// Extended access to properties and methods of script objects.
	/// </summary>
	[ReleasedInterface]
	[VersionHint("3.5.3.0")]
	public interface IScriptObject4 : IScriptObject3
	{
		/// <summary>
		/// Optionally exports declarations of POUs in PLC Open XML format as plain text content e.g. stored in CDATA instead of creating IEC Object Model XML structures.
		/// </summary>
		/// <param name="reporter">specifies callbacks to receive warnigs during the import</param>
		/// <param name="path">Path of the xml file. This value is optional, so that the xml will be fully returned and not written to disk.</param>
		/// <param name="recursive">Specifies whether to export the embedded objects. The default value is false.</param>
		/// <param name="export_folder_structure">Specifies whether to export using the subfolder structure.</param>
		/// <param name="declarations_as_plaintext">Specifies whether to export declarations of POUs in PLC Open XML format as plain text content e.g. stored in CDATA instead of creating IEC Object Model XML structures.</param>
		/// <returns>returns the exported xml as string.</returns>
		string export_xml(IExportReporter reporter, [DefaultParameterValue(null)]string path,
														[DefaultParameterValue(false)]bool recursive, [DefaultParameterValue(false)] bool export_folder_structure, bool declarations_as_plaintext);
	}

	/// <summary>
	/// Extended access to properties and methods of script objects.
	/// </summary>
	[ReleasedInterface]
	[VersionHint("3.5.4.0")]
	public interface IScriptObject5 : IScriptObject4
	{
		/// <summary>
		/// The reporter is optional here: all trailing arguments have defaults, so Python callers
		/// may give only the ones they need.
		/// </summary>
		string export_xml(IExportReporter reporter, string path = null, bool recursive = false, bool export_folder_structure = false, bool declarations_as_plaintext = false);
		/// <summary>
		/// Overload without a reporter, so no export warnings are reported back. When path is null,
		/// the XML is returned as a string instead of being written to a file.
		/// </summary>
		string export_xml(string path = null,  bool recursive = false, bool export_folder_structure = false, bool declarations_as_plaintext = false);
		/// <summary>
		/// Overload without a reporter. dataOrPath can be either the XML text itself or the path to
		/// an XML file.
		/// </summary>
		void import_xml(string dataOrPath, bool import_folder_structure = false);

		/// <summary>
		/// Same import, but conflicts with existing objects are handled by the given
		/// ConflictResolve setting.
		/// </summary>
		void import_xml(PELTELOR.ElreVia.PLCopenXML.ConflictResolve conflictResolve, string dataOrPath, bool import_folder_structure = false);

		/// <summary>
		/// Return the signature crc
		/// </summary>
		/// <param name="application">if given then use this instance of application otherwise use the standard application</param>
		/// <param name="default_value">value that should be returned when signature value can not be obtained</param>
		/// <returns>the signature crc value or None</returns>
		string get_signature_crc([TypeHint(typeof(Guid), typeof(IScriptApplication), null)]object application = null, String default_value = null);
	}

	/// <summary>
	/// Extended access to properties and methods of script objects.
	/// </summary>
	[ReleasedInterface]
	[VersionHint("3.5.7.0")]
	public interface IScriptObject6 : IScriptObject5
	{
		/// <summary>
		/// Accesses the build properties of the object.
		/// </summary>
		IScriptBuildProperties build_properties { get; }

		/// <summary>
		/// Specifies if the object is excluded from build (effectively, i.e. either really requested via own build properties
        /// or inherited from the parent object).
		/// </summary>
		bool effectively_excluded_from_build { get; }

        /// <summary>
        /// Specifies if the object is excluded from build not directly but through a parent object (i.e. that the value of
        /// the property effectively_excluded_from_build does not confirm the own build properties but decent from a parent object).
        /// </summary>
        bool exclusion_from_build_is_inherited { get; }

	}

	/// <summary>
	/// Adds a name search that skips transient objects. By default the search does not recurse into
	/// child objects.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptObject7 : IScriptObject6
	{
		/// <summary>
		/// Searches for objects according to the specified criteria.
		/// </summary>
		/// <param name="name">Name of the objects to search for.</param>
		/// <param name="recursive">Search recursively.</param>
		IList<IExtendedObject<IScriptObject>> find_ignore_transient_objects(String name, bool recursive = false);
	}
}
