using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
	/// <summary>Holds device or module identification</summary>
	internal sealed class DeviceId : IDeviceId
	{
		/// <summary>
		/// Immutable copy of a device identification handed to scripts.
		/// </summary>
		private readonly int _type;
		private readonly string _id, _version;

		/// <summary>Initializes a new instance of DeviceId</summary>
		internal DeviceId(IDeviceIdentification original)
		{
			_type = original.Type;
			_id = original.Id;
			_version = original.Version;
		}

		/// <summary>Initializes a new instance of DeviceId</summary>
		public DeviceId(int iType, String stId, String stVersion)
		{
			_type = iType;
			_id = stId;
			_version = stVersion;
		}

		/// <summary>Initializes a new device identification from a target identificaton</summary>
		public DeviceId(ITargetIdent original)
		{
			// Target ident type, id and version are converted to the script form; id and version
			// use invariant culture so the text does not depend on the user's locale.
			_type = (int)original.Type;
			_id = original.Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
			_version = original.Version.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
		/// <summary>gets the type of the device</summary>
		public int type { get { return _type; } }
		/// <summary>gets the id of the device</summary>
		public string id { get { return _id; } }
		/// <summary>gets the version of the device</summary>
		public string version { get { return _version; } }

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration")]
		public override string ToString()
		{
			// Placeholders are out of argument order on purpose: {1} is the type and {0} the id.
			return string.Format("DeviceID(type={1}, Id='{0}', Version='{2}')", id, type, version);
		}
	}

	/// <summary>Holds module identification</summary>
	internal sealed class ModuleId : IModuleId, IDeviceId
	{
		/// <summary>
		/// Immutable module identification, also usable wherever a plain device id is expected.
		/// </summary>
		private readonly int _type;
		private readonly string _id, _version, _module_id;

		/// <summary>Initializes a new instance of ModuleId</summary>
		internal ModuleId(IModuleIdentification original)
		{
			_type = original.Type;
			_id = original.Id;
			_version = original.Version;
			_module_id = original.ModuleId;
		}

		/// <summary>Initializes a new instance of ModuleId</summary>
		public ModuleId(int type, String id, String version, String module_id)
		{
			_type = type;
			_id = id;
			_version = version;
			_module_id = module_id;
		}


		/// <summary>gets the id of the device</summary>
		public string id { get { return _id; } }
		/// <summary>gets the module id of the device</summary>
		public string module_id { get { return _module_id; } }
		/// <summary>gets the type of the device</summary>
		public int type { get { return _type; } }
		/// <summary>gets the version of the device</summary>
		public string version { get { return _version; } }


		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration")]
		public override string ToString()
		{
			return string.Format("ModuleID(type={1}, Id='{0}', Version='{2}', ModuleId='{3}')", id, type, version, module_id);
		}
	}
}
