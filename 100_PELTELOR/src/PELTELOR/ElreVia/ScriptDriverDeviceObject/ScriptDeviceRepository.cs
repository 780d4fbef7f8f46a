namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.ScriptEngine;
    using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// Provides access to the device repository.
    /// </summary>
    internal class ScriptDeviceRepository : IScriptDeviceRepository2
    {
        /// <summary>
        /// Necessary to create python-tuples properly.
        /// </summary>
        private readonly IScriptExecutor _executor;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptDeviceRepository"/> class.
        /// </summary>
        /// <param name="executor">Python engine that is necessary to create python-tuples properly.</param>
        public ScriptDeviceRepository(IScriptExecutor executor)
        {
            // The executor is kept so that every collection handed back to a script is built
            // through the same engine, which turns results into python tuples rather than CLR
            // arrays.
            this._executor = executor;
        }

        /// <summary>
        /// Gets a list of all device repository sources.
        /// </summary>
        /// <value>
        /// A list of all device repository sources.
        /// </value>
        public IScriptRepositorySourceList sources
        {
            // A new wrapper is built on every read, so two reads of this property give distinct
            // list objects over the same underlying source collection; scripts should not compare
            // them by identity.
            get { return new ScriptRepositorySourceList(APEnvironment.DeviceRepository.Sources); }
        }

        /// <summary>
        /// Creates a device identification object.
        /// </summary>
        /// <param name="type">The type of the device identification. This is one of the constants defined as "DeviceIdentificationType.DEVICE_ID_TYPE_*".</param>
        /// <param name="id">The ID of the device identification.</param>
        /// <param name="version">The version of the device identification.</param>
        /// <returns>
        /// A device identification for a device with the specified identification.
        /// </returns>
        /// <seealso cref="IDeviceId"/>
        public IDeviceId create_device_identification(int type, string id, string version)
        {
            // The raw identification from the repository is wrapped so scripts only see the
            // IDeviceId surface.
            return new DeviceId(APEnvironment.DeviceRepository.CreateDeviceIdentification(type, id, version));
        }

        /// <summary>
        /// Creates an identification object to identify a device in a specific module.
        /// </summary>
        /// <param name="type">Type of module identification.</param>
        /// <param name="id">Several parts of this ID depends on the type parameter.</param>
        /// <param name="version">Several parts of this version depends on the type parameter.</param>
        /// <param name="module_id">Several parts of this string depends on type and version.</param>
        /// <returns>
        /// A module identification object.
        /// </returns>
        /// <seealso cref="IModuleId"/>
        public IModuleId create_module_identification(int type, string id, string version, string module_id)
        {
            return new ModuleId(APEnvironment.DeviceRepository.CreateModuleIdentification(type, id, version, module_id));
        }

        /// <summary>
        /// Gets a collection of all device descriptions.
        /// </summary>
        /// <returns>
        /// A collection of all device descriptions.
        /// </returns>
        /// <seealso cref="IScriptDeviceCollection"/>
        public IScriptDeviceCollection get_all_devices()
        {
            // This overload covers every source; the other overloads narrow by source, by
            // identification or by both.
            IDeviceCollection all = APEnvironment.DeviceRepository.GetAllDevices();
            return new ScriptDeviceCollection(this._executor, all);
        }

        /// <summary>
        /// Gets a collection of all device descriptions in a specific source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>
        /// A collection of all device descriptions in a specific source or an empty collection when no devices are 
        /// installed in the desired source.
        /// </returns>
        /// <seealso cref="IScriptDeviceCollection"/>
        public IScriptDeviceCollection get_all_devices(IScriptRepositorySource source)
        {
            // Checked here as well as in Unwrap so the exception names this method's own parameter
            // before any repository call is made.
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            IDeviceCollection all = APEnvironment.DeviceRepository.GetAllDevices(ScriptRepositorySource.Unwrap(source));
            return new ScriptDeviceCollection(this._executor, all);
        }

        /// <summary>
        /// Gets a collection of all device descriptions with the same identification but different versions.
        /// </summary>
        /// <param name="device_id">The device identification.</param>
        /// <returns>
        /// A collection of all device descriptions with the same identification but different versions.
        /// </returns>
        /// <seealso cref="IScriptDeviceCollection"/>
        public IScriptDeviceCollection get_all_devices(IDeviceId device_id)
        {
            if (device_id == null)
            {
                throw new ArgumentNullException("device_id");
            }

            IDeviceRepository5 rep5 = APEnvironment.DeviceRepository;
            // The script-side id is rebuilt into a repository identification from its three parts,
            // because the repository does not accept the script wrapper; the same three parts are
            // used in every lookup and removal below.
            var ident = rep5.CreateDeviceIdentification(device_id.type, device_id.id, device_id.version);
            // The identification's version is passed along, yet the documented result is every
            // installed version of the same device.
            var all = rep5.GetAllDevices(ident);

            return new ScriptDeviceCollection(this._executor, all);
        }

        /// <summary>
        /// Gets a collection of all device descriptions with the same identification in a specific source but with 
        /// different versions.
        /// </summary>
        /// <param name="device_id">The device identification.</param>
        /// <param name="source">The source.</param>
        /// <returns>
        /// A collection of all device descriptions with the same identification in a specific source but with different 
        /// versions.
        /// </returns>
        /// <seealso cref="IScriptDeviceCollection"/>
        public IScriptDeviceCollection get_all_devices(IDeviceId device_id, IScriptRepositorySource source)
        {
            if (device_id == null)
            {
                throw new ArgumentNullException("device_id");
            }

            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            IDeviceRepository5 rep5 = APEnvironment.DeviceRepository;
            var ident = rep5.CreateDeviceIdentification(device_id.type, device_id.id, device_id.version);
            var all = rep5.GetAllDevices(ident, ScriptRepositorySource.Unwrap(source));

            return new ScriptDeviceCollection(this._executor, all);
        }

        /// <summary>
        /// Gets a collection of all device descriptions that contain a string in their name.
        /// </summary>
        /// <param name="name">The search string.</param>
        /// <param name="source">The source.</param>
        /// <returns>
        /// A collection of all device descriptions that contain a string in their name.
        /// </returns>
        /// <remarks>
        /// Returns two tuples with the device description objects and partial versions of them.
        /// </remarks>
        public IList<object> get_all_devices(string name, IScriptRepositorySource source = null)
        {
            // A null name is rejected because IndexOf would throw on it; an empty name matches
            // every device, since IndexOf of an empty string is always 0.
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            IDeviceCollection devs;
            // A null source means all sources, unlike the other overloads, which reject a null
            // source.
            if (source == null)
            {
                devs = APEnvironment.DeviceRepository.GetAllDevices();
            }
            else
            {
                devs = APEnvironment.DeviceRepository.GetAllDevices(ScriptRepositorySource.Unwrap(source));
            }

            LList<IDeviceDescription> found = new LList<IDeviceDescription>();
            foreach (IDeviceDescription item in devs)
            {
                // The match is a case-insensitive substring test anywhere in the name, so "cpu"
                // finds both "CPU 1" and "SoftCpu". A device whose DeviceInfo or name is null
                // would throw here and stop the whole search.
                if (item.DeviceInfo.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    found.Add(item);
                }
            }

            // The matches are turned into script wrappers and then into a python tuple, so the
            // caller receives an immutable sequence in repository order; no match gives an empty
            // tuple, not null.
            return this._executor.Engine.CreatePythonTuple(found.ConvertAll(this.ConvertDevice));
        }

        /// <summary>
        /// Gets a collection of all vendor descriptions.
        /// </summary>
        /// <returns>
        /// A collection of all vendor descriptions.
        /// </returns>
        /// <seealso cref="IScriptVendorDescription"/>
        public IList<object> get_all_vendor_descriptions()
        {
            // Each vendor description is wrapped before the tuple is built so scripts never
            // receive the raw repository objects.
            object[] descriptions = Array.ConvertAll(
                APEnvironment.DeviceRepository.GetAllVendorDescriptions(), this.ConvertVendor);

            return this._executor.Engine.CreatePythonTuple(descriptions);
        }

        /// <summary>
        /// Gets a collection of all vendor descriptions in a specific source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>
        /// A collection of all vendor descriptions in a specific source or an empty collection when no vendor 
        /// description is installed in the desired source.
        /// </returns>
        /// <seealso cref="IScriptVendorDescription"/>
        public IList<object> get_all_vendor_descriptions(IScriptRepositorySource source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // Same shape as the unfiltered overload; an empty source yields an empty tuple.
            object[] descriptions = Array.ConvertAll(
                APEnvironment.DeviceRepository.GetAllVendorDescriptions(ScriptRepositorySource.Unwrap(source)), 
                this.ConvertVendor);

            return this._executor.Engine.CreatePythonTuple(descriptions);
        }

        /// <summary>
        /// Gets a device description for the specified device identification.
        /// </summary>
        /// <param name="device_id">The device identification.</param>
        /// <returns>
        /// A device description for the specified device identification or null in case there is no device with the 
        /// passed device identification installed in the repository.
        /// </returns>
        /// <seealso cref="IScriptDeviceDescription"/>
        public IScriptDeviceDescription get_device(IDeviceId device_id)
        {
            if (device_id == null)
            {
                throw new ArgumentNullException("device_id");
            }
            
            IDeviceRepository5 rep5 = APEnvironment.DeviceRepository;
            var ident = rep5.CreateDeviceIdentification(device_id.type, device_id.id, device_id.version);
            // A missing device is reported as null rather than as an exception, so scripts must
            // test the result.
            IDeviceDescription descr = rep5.GetDevice(ident);
            // Null is passed through rather than wrapped, because the wrapper constructor would
            // otherwise hold a null description.
            if (descr == null)
            {
                return null;
            }

            return new ScriptDeviceDescription(this._executor, descr);
        }

        /// <summary>
        /// Gets a device category instance by guid.
        /// </summary>
        /// <param name="category">The unique guid of the category.</param>
        /// <returns>
        /// A device category instance for a specific category guid or null when there is no corresponding category for 
        /// the guid.
        /// </returns>
        /// <seealso cref="IScriptDeviceCategory"/>
        public IScriptDeviceCategory get_device_category(Guid category)
        {
            // Lookup by guid; the int overload below looks up by numeric category ID, and both
            // give null when nothing matches.
            var descr = APEnvironment.DeviceRepository.GetDeviceCategory(category);
            if (descr == null)
            {
                return null;
            }

            // The wrapper copies the category's fields at this point, so later changes in the
            // repository are not seen through it.
            return new ScriptDeviceCategory(descr);
        }

        /// <summary>
        /// Gets a device category instance for a specific category ID.
        /// </summary>
        /// <param name="category_id">The category ID.</param>
        /// <returns>
        /// A device category instance for a specific category ID or null when there is no corresponding category for 
        /// the ID.
        /// </returns>
        /// <seealso cref="IScriptDeviceCategory"/>
        public IScriptDeviceCategory get_device_category(int category_id)
        {
            var descr = APEnvironment.DeviceRepository.GetDeviceCategory(category_id);
            if (descr == null)
            {
                return null;
            }

            return new ScriptDeviceCategory(descr);
        }

        /// <summary>
        /// Gets a device family instance for the specified family name.
        /// </summary>
        /// <param name="family">The family name of the device family to look for.</param>
        /// <returns>
        /// A device family instance for the specified family name or null when there is no family for the specified name.
        /// </returns>
        /// <seealso cref="IScriptDeviceFamily"/>
        public IScriptDeviceFamily get_device_family(string family)
        {
            // The family name is passed to the repository unchecked, including null.
            var fam = APEnvironment.DeviceRepository.GetDeviceFamily(family);
            if (fam == null)
            {
                return null;
            }

            return new ScriptDeviceFamily(this._executor, fam);
        }

        /// <summary>
        /// Gets a vendor description instance for the specified vendor ID.
        /// </summary>
        /// <param name="vendor_id">The vendor ID of the vendor to look for.</param>
        /// <returns>
        /// A vendor description instance for the specified vendor ID or null when there is no vendor for the specified 
        /// vendor ID.
        /// </returns>
        /// <seealso cref="IScriptVendorDescription"/>
        public IScriptVendorDescription get_vendor_description(int vendor_id)
        {
            var descr = APEnvironment.DeviceRepository.GetVendorDescription(vendor_id);
            if (descr == null)
            {
                return null;
            }

            return new ScriptVendorDescription(this._executor, descr);
        }

        /// <summary>
        /// Imports a device.
        /// </summary>
        /// <param name="path">The path to the device's description file.</param>
        /// <param name="source">The device repository source, to which the device should be added.</param>
        /// <param name="save_device_cache">
        /// True if the device cache should be written to disk after import, otherwise false.
        /// </param>
        /// <returns>
        /// The identification of the imported device or null when the device could not be imported.
        /// </returns>
        /// <seealso cref="IDeviceId"/>
        public IDeviceId import_device(string path, IScriptRepositorySource source, bool save_device_cache = true)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            
            // The path is not checked here; a null or missing file is left to the repository. A
            // failed import yields null rather than an exception only as far as the repository
            // returns null.
            var ident = APEnvironment.DeviceRepository.ImportDevice(path, ScriptRepositorySource.Unwrap(source), save_device_cache);
            if (ident == null)
            {
                return null;
            }

            return new DeviceId(ident);
        }

        /// <summary>
        /// Imports a device.
        /// </summary>
        /// <param name="stream">The stream that contains the device's description file.</param>
        /// <param name="source">The source.</param>
        /// <param name="source_path">
        /// The path to the device's description file. This parameter is used for caching purposes.
        /// </param>
        /// <param name="save_device_cache">
        /// True if the device cache should be written to disk after import, otherwise false.
        /// </param>
        /// <returns>
        /// The identification of the imported device or null when the device could not be imported.
        /// </returns>
        /// <seealso cref="IDeviceId"/>
        public IDeviceId import_device(Stream stream, IScriptRepositorySource source, string source_path, bool save_device_cache = true)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // source_path is used only for caching, so the stream is the sole content that is
            // read.
            var ident = APEnvironment.DeviceRepository.ImportDevice(stream, ScriptRepositorySource.Unwrap(source), source_path, save_device_cache);
            if (ident == null)
            {
                return null;
            }

            return new DeviceId(ident);
        }

        /// <summary>
        /// Imports a vendor description.
        /// </summary>
        /// <param name="path">The path to the vendor description file.</param>
        /// <param name="source">The device repository source, to which the vendor description should be added.</param>
        /// <returns>
        /// The imported vendor description.
        /// </returns>
        public IScriptVendorDescription import_vendor_description(string path, IScriptRepositorySource source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // Unlike import_device there is no null check on the result, so a failed import would
            // be wrapped as it stands.
            var vendor = APEnvironment.DeviceRepository.ImportVendorDescription(path, ScriptRepositorySource.Unwrap(source));
            return new ScriptVendorDescription(this._executor, vendor);
        }

        /// <summary>
        /// Imports a vendor description.
        /// </summary>
        /// <param name="stream">The stream that contains the vendor description.</param>
        /// <param name="source">The source.</param>
        /// <param name="source_path">
        /// The path to the vendor description file. This parameter is used for caching purposes.
        /// </param>
        /// <returns>
        /// The imported vendor description.
        /// </returns>
        public IScriptVendorDescription import_vendor_description(Stream stream, IScriptRepositorySource source, string source_path)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            var vendor = APEnvironment.DeviceRepository.ImportVendorDescription(stream, ScriptRepositorySource.Unwrap(source), source_path);
            return new ScriptVendorDescription(this._executor, vendor);
        }

        /// <summary>
        /// Rebuilds the device cache.
        /// </summary>
        public void rebuild_device_cache()
        {
            APEnvironment.DeviceRepository.RebuildDeviceCache();
        }

        /// <summary>
        /// Removes a device from the repository.
        /// </summary>
        /// <param name="device_id">Device identification of the device to remove.</param>
        /// <param name="source">The device repository source, from which the device should be removed.</param>
        /// <param name="save_device_cache">
        /// True if the device cache should be saved after the device has been removed, otherwise false.
        /// </param>
        public void remove_device(IDeviceId device_id, IScriptRepositorySource source, bool save_device_cache = true)
        {
            if (device_id == null)
            {
                throw new ArgumentNullException("device_id");
            }

            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            IDeviceRepository5 rep5 = APEnvironment.DeviceRepository;
            // The device is removed only from the given source; the same identification may remain
            // installed in other sources.
            var ident = rep5.CreateDeviceIdentification(device_id.type, device_id.id, device_id.version);
            // Passing false for save_device_cache leaves the change in memory only until
            // save_device_cache or a later saving call writes it out.
            rep5.RemoveDevice(ident, ScriptRepositorySource.Unwrap(source), save_device_cache);
        }

        /// <summary>
        /// Removes a vendor description from the repository.
        /// </summary>
        /// <param name="vendor_id">Vendor ID of the vendor description to remove.</param>
        /// <param name="source">The device repository source, from which the vendor description should be removed.</param>
        public void remove_vendor_description(int vendor_id, IScriptRepositorySource source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            APEnvironment.DeviceRepository.RemoveVendorDescription(vendor_id, ScriptRepositorySource.Unwrap(source));
        }

        /// <summary>
        /// Saves the device cache.
        /// </summary>
        public void save_device_cache()
        {
            APEnvironment.DeviceRepository.SaveDeviceCache();
        }

        /// <summary>
        /// Imports a device manually by a given device converter.
        /// </summary>
        /// <param name="path">The path to the device's description file.</param>
        /// <param name="source">The device repository source, to which the device should be added.</param>
        /// <param name="converter_factory_guid">The GUID of the converter factory plug-in, which introduces the converter, which should be used to import the device.</param>
        /// <param name="save_device_cache">
        /// True if the device cache should be written to disk after import, otherwise false.
        /// </param>
        /// <returns>
        /// The identification of the imported device or null when the device could not be imported.
        /// </returns>
        /// <seealso cref="IDeviceId"/>
        /// <example>
        /// <code>
        /// import scriptengine
        /// import clr
        /// repo = scriptengine.system.device_repository
        /// rep_source = repo.sources[0]
        /// file = r'C:\my_path\TestDevice.devdesc.xml'
        /// guid = clr.System.Guid('0eec0f17-cd80-4cd2-8fc6-e82d1eb6f23c')
        /// devid = repo.import_device(file, rep_source, guid)
        /// </code>
        /// </example>
        public IDeviceId import_device(string path, IScriptRepositorySource source, Guid converter_factory_guid, bool save_device_cache = true)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            // Guid.Empty is treated like a missing argument, since no converter factory can be
            // selected by it.
            if (converter_factory_guid == Guid.Empty)
            {
                throw new ArgumentNullException("converter_factory_guid");
            }

            // This overload forces a specific converter instead of letting the repository choose
            // one.
            var ident = APEnvironment.DeviceRepository.ImportDevice(path, ScriptRepositorySource.Unwrap(source), converter_factory_guid, save_device_cache);
            if (ident == null)
            {
                return null;
            }

            return new DeviceId(ident);
        }

        /// <summary>
        /// Converts the specified device description to its scripting counterpart.
        /// </summary>
        /// <param name="devDesc">The device description.</param>
        /// <returns>
        /// The converted device description.
        /// </returns>
        private IScriptDeviceDescription ConvertDevice(IDeviceDescription devDesc)
        {
            // Used as a method-group converter in ConvertAll; it holds no state beyond the shared
            // executor.
            return new ScriptDeviceDescription(this._executor, devDesc);
        }

        /// <summary>
        /// Converts the specified vendor description to its scripting counterpart.
        /// </summary>
        /// <param name="vendorDesc">The vendor description.</param>
        /// <returns>
        /// The converted vendor description.
        /// </returns>
        private IScriptVendorDescription ConvertVendor(IVendorDescription vendorDesc)
        {
            return new ScriptVendorDescription(this._executor, vendorDesc);
        }
    }
}
