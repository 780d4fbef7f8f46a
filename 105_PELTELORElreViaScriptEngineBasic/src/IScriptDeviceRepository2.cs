/*
 * Script access to the device repository: the list of sources, creation of device and module
 * identifications, and queries for devices, vendor descriptions, categories and families. It also
 * covers import and removal of devices and vendor descriptions, and the device cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// The device repository: its sources, devices, vendors, categories and families.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptDeviceRepository2
	{
		IScriptRepositorySourceList sources { get; }

		IDeviceId create_device_identification(int type, string id, string version);

		IModuleId create_module_identification(int type, string id, string version, string module_id);

		/// <summary>
		/// The device queries can be narrowed by source, by device id, or by both; these overloads
		/// return an IScriptDeviceCollection.
		/// </summary>
		IScriptDeviceCollection get_all_devices();

		IScriptDeviceCollection get_all_devices(IScriptRepositorySource source);

		IScriptDeviceCollection get_all_devices(IDeviceId device_id);

		IScriptDeviceCollection get_all_devices(IDeviceId device_id, IScriptRepositorySource source);

		/// <summary>
		/// The name query instead returns an IList&lt;object&gt; hinted as a tuple of
		/// IScriptDeviceDescription; its source is optional and null when left out.
		/// </summary>
		[TypeHint("tuple[IScriptDeviceDescription]")]
		IList<object> get_all_devices(string name, IScriptRepositorySource source = null);

		[TypeHint("tuple[IScriptVendorDescription]")]
		IList<object> get_all_vendor_descriptions();

		[TypeHint("tuple[IScriptVendorDescription]")]
		IList<object> get_all_vendor_descriptions(IScriptRepositorySource source);

		IScriptDeviceDescription get_device(IDeviceId device_id);

		IScriptDeviceCategory get_device_category(Guid category);

		IScriptDeviceCategory get_device_category(int category_id);

		IScriptDeviceFamily get_device_family(string family);

		IScriptVendorDescription get_vendor_description(int vendor_id);

		/// <summary>
		/// Imports take either a file path, or a stream together with a source_path, and optionally
		/// a converter factory Guid. save_device_cache is true unless passed, the same default
		/// remove_device uses.
		/// </summary>
		IDeviceId import_device(string path, IScriptRepositorySource source, bool save_device_cache = true);

		IDeviceId import_device(Stream stream, IScriptRepositorySource source, string source_path, bool save_device_cache = true);

		IDeviceId import_device(string path, IScriptRepositorySource source, Guid converter_factory_guid, bool save_device_cache = true);

		IScriptVendorDescription import_vendor_description(string path, IScriptRepositorySource source);

		IScriptVendorDescription import_vendor_description(Stream stream, IScriptRepositorySource source, string source_path);

		/// <summary>
		/// Rebuilds the whole device cache, separate from save_device_cache, which the import and
		/// remove calls trigger through their flag.
		/// </summary>
		void rebuild_device_cache();

		void remove_device(IDeviceId device_id, IScriptRepositorySource source, bool save_device_cache = true);

		void remove_vendor_description(int vendor_id, IScriptRepositorySource source);

		void save_device_cache();
	}
}
