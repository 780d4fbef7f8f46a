using PELTELOR.ElreVia.Core.Components;
using System.Xml;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// Script view of the user and group management held in a device object of the project. The
	/// project copy and the connected device are separate stores: reload_from_project and
	/// store_to_project work on the project, upload and download work on the live device, and load
	/// and save move the settings through XML without touching either store.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptDeviceUserManagement {

		/// <summary>
		/// Accesses user and group management on a CmpOnlineDeviceUserManagement instance.
		/// </summary>
		IScriptOnlineDevice online_device { get; }

		/// <summary>
		/// Returns an IScriptDeviceUserList object, which can be transformed
		/// into a Python sequence of IScriptDeviceUser objects.
		/// </summary>
		IScriptDeviceUserList users { get; }

		/// <summary>
		/// Returns an IScriptDeviceGroupList object, which can be transformed
		/// into a Python sequence of IScriptDeviceGroup objects.
		/// </summary>
		IScriptDeviceGroupList groups { get; }

		/// <summary>
		/// Resets the IScriptDeviceUserManagement object to the stored user and
		/// group management settings.
		/// </summary>
		void reload_from_project();

		/// <summary>
		/// Stores the current user and group management settings in the device.
		/// </summary>
		void store_to_project();

		/// <summary>
		/// Uploads the user and group management settings of the currently
		/// connected device, resetting the IScriptDeviceUserManagement object to these settings.
		/// </summary>
		void upload();

		/// <summary>
		/// Downloads the current user and group management settings from the
		/// IScriptDeviceUserManagement object to the currently connected device.
		/// </summary>
		void download();

		/// <summary>
		/// Loads the user and group management settings from a XML string or file.
		/// </summary>
		/// <param name="xml_or_file_name">XML string or file</param>
		void load(string xml_or_file_name);

		/// <summary>
		/// Loads the user and group management settings from an XML element.
		/// </summary>
		/// <param name="element">XML element</param>
		void load(XmlElement element);

		/// <summary>
		/// Returns the user and group management settings as XML string.
		/// </summary>
		/// <returns>XML string describing user management</returns>
		string save();

		/// <summary>
		/// Stores the user and group management settings to a file, atomic operation.
		/// </summary>
		/// <param name="file_name">The name of the file, full path with drive letter!</param>
		void save(string file_name);

		/// <summary>
		/// Writes the user and group management settings to an XML writer.
		/// </summary>
		/// <param name="writer">XML writer</param>
		void save(XmlWriter writer);
	}
}
