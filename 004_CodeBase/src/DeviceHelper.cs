#define CODE_ANALYSIS

using NetExtensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase.Extensions;

namespace CodeBase
{
    /// <summary>
    /// Static helper class for device object related task like reading the device identification.
    /// </summary>
    public static class DeviceHelper
    {
        private static IObjectFactory _factory;
        /// <summary>
        /// Object factory to instantiate any devices to e.g. get/read its device descriptions
        /// </summary>
        public static IObjectFactory Factory
        {
            // The factory is created on first access and reused; the lazy assignment is not
            // guarded against concurrent first calls.
            get { return _factory ?? (_factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(CodeBase.Guids.ObjectGuids.DeviceObjectFactoryGuid)); }
        }


        /// <summary>
        /// Gets the <see cref="IDeviceIdentification" /> information from the specified <see cref="IMetaObjectStub" />.
        /// </summary>
        /// <param name="stub">The stub.</param>
        /// <returns>The device identifications or null if the specified stub is null or has no device property.</returns>
        [Obsolete("MULTI-TARGET. Use CodeObject.Devicer.GetDeviceIdentification()")]
        public static IDeviceIdentification GetDeviceIdentification(IMetaObjectStub stub)
        {
            if (stub == null)
            {
                return null;
            }

            // Only the first device property counts; a stub without one yields null.
            return (stub.Properties.OfType<IDeviceProperty>().FirstOrDefault())?.DeviceIdentification;
        }


        /// <summary>
        /// Gets the Id string from the specified <paramref name="deviceIdentification" /> only containing the device's vendor id.
        /// </summary>
        public static string GetDeviceVendorId(IDeviceIdentification deviceIdentification)
        {
            // The vendor id is the part of the id before the first space; an id with no space is
            // returned whole.
            return deviceIdentification?.Id.Split(' ').FirstOrDefault();
        }


        /// <summary>
        /// Gets the device instance of the PLC in the specified <paramref name="projectHandle" />.
        /// The first PLC device is used, no matter if it's a gateway item or not, no matter if it's a device or a module.
        /// </summary>
        /// <param name="projectHandle">The object handle of the project.</param>
        /// <param name="isToModify">
        /// If <c>True</c> this call is followed by a <see cref="IMetaObjectStub.Modify()" /> call on this
        /// device, otherwise not.
        /// </param>
        [Obsolete("MULTI-TARGET. Use CodeObject.Finder.GetPlcDeviceFrom().To<IDeviceObject>()")]
        public static IDeviceObject GetPlcDevice(int projectHandle, bool isToModify = false)
        {
            IMetaObjectStub plcDeviceStub = GetPlcDeviceStub(projectHandle);
            if (plcDeviceStub == null)
            {
                return null;
            }

            // isToModify must match whether Modify follows, since the object is fetched in that
            // mode.
            return plcDeviceStub.ToObject<IDeviceObject>(isToModify);
        }

        /// <summary>
        /// Gets the device stub of the PLC in the specified <paramref name="projectHandle" />.
        /// The first PLC device is used, no matter if it's a gateway item or not, no matter if it's a device or a module.
        /// </summary>
        /// <param name="projectHandle">The object handle of the project.</param>
        [Obsolete("MULTI-TARGET. Use CodeObject.Finder.GetPlcDeviceFrom().")]
        public static IMetaObjectStub GetPlcDeviceStub(int projectHandle)
        {
            return CodeObject.Finder.GetPlcDeviceFrom(CodeObject.Finder.GetActiveApplication(projectHandle));
        }

        [Obsolete("MULTI-TARGET. Use CodeObject.Finder.GetPlcDeviceFrom().")]
        public static IMetaObjectStub GetPlcDeviceStubFromChild(int projectHandle, Guid childObjectGuid)
        {
            // Returns null rather than letting a lookup of a missing child fail.
            if (!AP.Deps.ObjectMgr.ExistsObject(projectHandle, childObjectGuid))
            {
                return null;
            }

            return GetPlcDeviceStubFromChild(AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, childObjectGuid));
        }

        [Obsolete("MULTI-TARGET. Use CodeObject.Finder.GetPlcDeviceFrom().")]
        public static IMetaObjectStub GetPlcDeviceStubFromChild(IProject project, Guid childObjectGuid)
        {
            if (project == null) return null;
            return GetPlcDeviceStubFromChild(project.Handle, childObjectGuid);
        }

        [Obsolete("MULTI-TARGET. Use CodeObject.Finder.GetPlcDeviceFrom().")]
        public static IMetaObjectStub GetPlcDeviceStubFromChild(IMetaObjectStub childStub)
        {
            if (childStub == null)
            {
                return null;
            }

            // The true flag is passed through with the child, so the first match may be the child
            // itself when it is a PLC device.
            IEnumerable<IMetaObjectStub> deviceTree = AP.Deps.ObjectMgr.GetAncestors(childStub, true);

            // The first PLC device in ancestor order wins.
            return deviceTree.Where(ancestor => CodeObject.Devicer.IsPlcDevice(ancestor)).FirstOrDefault();
        }

        /// <summary>
        /// Gets the device identification information of the PLC in the specified <paramref name="projectHandle" />.
        /// The first PLC device is used, no matter if it's a gateway item or not, no matter if it's a device or a module.
        /// </summary>
        /// <param name="projectHandle">The object handle of the project.</param>
        [Obsolete("MULTI-TARGET. Use CodeObject.Finder.GetPlcDeviceIdentificationFrom().")]
        public static IDeviceIdentification GetPlcDeviceIdentification(int projectHandle)
        {
            return CodeObject.Finder.GetPlcDeviceIdentificationFrom(CodeObject.Finder.GetActiveApplication(projectHandle));
        }

        [Obsolete("MULTI-TARGET. Use CodeObject.Finder.HasPlcDevice().")]
        public static bool HasPlcDevice(int projectHandle)
        {
            return GetPlcDeviceStub(projectHandle) != null;
        }


        [Obsolete("MULTI-TARGET. Use childStub.GetParent().")]
        public static IMetaObjectStub GetParentDeviceStub(IMetaObjectStub childStub)
        {
            if (childStub == null)
            {
                return null;
            }

            // The parent must exist and be a device object; any other parent gives null.
            if (AP.Deps.ObjectMgr.ExistsObject(childStub.ProjectHandle, childStub.ParentObjectGuid))
            {
                IMetaObjectStub parentDeviceStub = AP.Deps.ObjectMgr.GetMetaObjectStub(childStub.ProjectHandle, childStub.ParentObjectGuid);
                if (typeof(IDeviceObject).IsAssignableFrom(parentDeviceStub.ObjectType))
                {
                    return parentDeviceStub;
                }
            }

            return null;
        }

        [Obsolete("MULTI-TARGET. Use CodeObject.Devicer.GetDeviceIdentification(childStub.GetParent()).")]
        public static IDeviceIdentification GetParentDeviceIdentification(IMetaObjectStub childStub)
        {
            return GetDeviceIdentification(GetParentDeviceStub(childStub));
        }

        [Obsolete("MULTI-TARGET. Use class CodeObject.Devicer.IsDevice().")]
        public static bool IsMatch(IMetaObjectStub stub, int expectedDeviceType)
        {
            if (stub == null || !typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
            {
                return false;
            }

            // Throws when the stub is a device object but carries no device property, since the
            // identification is then null.
            return GetDeviceIdentification(stub).Type == expectedDeviceType;
        }

        [Obsolete("MULTI-TARGET. Use class CodeObject.Devicer.IsDevice().")]
        public static bool IsMatch(IDeviceObject deviceObject, string expectedDeviceId, string expectedModuleId = "")
        {
            if (deviceObject == null)
            {
                return false;
            }

            return IsMatch(deviceObject.DeviceIdentification, expectedDeviceId, expectedModuleId);
        }

        [Obsolete("MULTI-TARGET. Use class CodeObject.Devicer.IsDevice().")]
        public static bool IsMatch(IDeviceIdentification deviceIdentification, string expectedDeviceId, string expectedModuleId = "")
        {
            if (deviceIdentification == null)
            {
                return false;
            }

            StringComparer ordinalIgnoreCaseComparer = StringComparer.OrdinalIgnoreCase;

            // Ids compare case-insensitively; the module rule follows only when the ids match.
            if (ordinalIgnoreCaseComparer.Equals(deviceIdentification.Id, expectedDeviceId))
            {
                IModuleIdentification module = deviceIdentification as IModuleIdentification;
                bool isModule = module != null;
                bool isRequiredModule = !string.IsNullOrEmpty(expectedModuleId);
                // A module matches only when a module id is expected, and a plain device only when
                // none is; mixed cases fail.
                if (isModule && isRequiredModule)
                {
                    return ordinalIgnoreCaseComparer.Equals(module.ModuleId, expectedModuleId);
                }
                else if (!isModule && !isRequiredModule)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>The tolerant device version regular expression.</summary>
        public static readonly Regex DevIdentificationVersionRegex = new Regex(
            @"^(ALT_0EDD\.GSD - (?<version>(\d+\.){1,3}\d+) \(.*|Revision=(?<version>(\d+\.){1,3}\d+), HW.*|Revision=16#(?<hexversion>[A-Za-z0-9_]+), FileVersion=(\d+\.)+\d+(,.+)?|Revision=16#(?<hexversion>[A-Za-z0-9_]+)|(?<version>(\d+\.)+\d+)|(?<version>[0-9]))$",
            RegexOptions.Compiled);

        /// <summary>
        /// These patterns mirror the alternatives of DevIdentificationVersionRegex in the same
        /// order; editing one without the other lets them drift apart.
        /// </summary>
        private const string ProfibusVersion0Pattern = @"ALT_0EDD\.GSD - (?<version>(\d+\.){1,3}\d+) \(.*";
        private const string ProfibusVersion1Pattern = @"Revision=(?<version>(\d+\.){1,3}\d+), HW.*";
        private const string CanopenVersionPattern = @"Revision=16#(?<hexversion>[A-Za-z0-9_]+), FileVersion=(\d+\.)+\d+(,.+)?";
        private const string EthercatVersionPattern = @"Revision=16#(?<hexversion>[A-Za-z0-9_]+)";
        private const string NormalVersionPattern = @"(?<version>(\d+\.)+\d+)";
        private const string EthercatSlaveVersionPattern = @"(?<version>[0-9])";


        /// <summary>
        /// Don't let the name fool you. It takes the tolerant device version from <see cref="DevIdentificationVersionRegex"/> and converts it as a number string 1.1.2.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider",
            Justification = "TODO: Fix and remove this when possible.")]
        public static string GetDeviceVersionNumber(string version)
        {
            // Throws on a null version; callers check null first.
            Match versionMatch = DevIdentificationVersionRegex.Match(version.Trim());
            string versionStr = versionMatch.Groups["version"].Value;
            if (string.IsNullOrEmpty(versionStr))
            {
                // Underscores are removed before parsing, so "0001_0002" reads as the hex number
                // 00010002.
                string hexVersionStr = versionMatch.Groups["hexversion"].Value.Replace("_", string.Empty);
                if (!string.IsNullOrEmpty(hexVersionStr))
                {
                    // The hex revision becomes one decimal number, for example 16#1A gives "26"; a
                    // value over Int32 range throws OverflowException.
                    versionStr = Int32.Parse(hexVersionStr, NumberStyles.HexNumber).ToString();
                }
            }

            // An unmatched string returns empty, which GetVersionSplitted turns into an
            // ArgumentException.
            return versionStr;
        }

        private static IDeviceDescription[] _devicesCache;

        /// <summary>
        /// Gets all installed devices, including versions, modules and contexts 
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate",
            Justification = "It's better this way")]
        public static IEnumerable<IDeviceDescription> GetAllDevices()
        {
            // The cache is shared and filled lazily; the repository events null it so the next
            // call rebuilds it.
            if (_devicesCache == null)
            {
                IDeviceRepository3 devicesRepo = AP.Deps.DeviceRepository;
                // New handlers are attached every time the cache is rebuilt, so after several
                // rebuilds each repository event clears the cache several times.
                devicesRepo.DescriptionInstalled += delegate (object s, DeviceRepositoryEventArgs e)
                {
                    ClearCache();
                };
                devicesRepo.DescriptionUninstalled += delegate (object s, DeviceRepositoryEventArgs e)
                {
                    ClearCache();
                };
                devicesRepo.DescriptionUpdated += delegate (object s, DeviceRepositoryEventArgs e)
                {
                    ClearCache();
                };

                // Each top-level description is expanded into its context-specific variants, and
                // Distinct drops descriptions listed more than once.
                _devicesCache = ((IEnumerable)((IDeviceRepository)devicesRepo).GetAllDevices())
                    .Cast<IDeviceDescription>()
                    .SelectMany(devDesc => ((IEnumerable)((IDeviceRepository)devicesRepo).GetAllDevices(devDesc.DeviceIdentification)).Cast<IDeviceDescription>(), (devDesc, devDescContexted) => devDescContexted)
                    .Distinct()
                    .ToArray();
            }

            return _devicesCache;
        }

        /// <summary>
        /// This prepares the argument necessary to create and/or import a device via its objectfactory
        /// </summary>
        /// <param name="deviceId">The device id. See <see cref="IDeviceIdentification.Id"/> for more info</param>
        /// <param name="moduleId">[Optional] A module id, if the device is actually a module. See <see cref="IModuleIdentification.ModuleId"/></param>
        /// <returns>[0]:Type,[1]:Id,[2]:Version,[3]:[Optional]ModuleID in case of module</returns>
        public static string[] CreateBatchArguments(string deviceId, string moduleId = null)
        {
            // Throws NullReferenceException when no installed description matches the id and
            // module id.
            IDeviceIdentification devId = GetNewestDeviceDescription(deviceId, moduleId).DeviceIdentification;
            if (devId is IModuleIdentification)
            {
                IModuleIdentification modId = devId as IModuleIdentification;
                // A module gets four arguments with the module id last; a device gets three.
                return new string[] { modId.Type.ToString(CultureInfo.InvariantCulture), modId.Id, modId.Version, modId.ModuleId };
            }

            return new string[] { devId.Type.ToString(CultureInfo.InvariantCulture), devId.Id, devId.Version };
        }

        /// <summary>
        /// Instantiates a Device or Module object using the object factory
        /// </summary>
        /// <param name="deviceId">A device id. See <see cref="IDeviceIdentification.Id"/> for more info</param>
        /// <param name="moduleId">[Optional] A module id, if the device is actually a module. See <see cref="IModuleIdentification.ModuleId"/></param>
        /// <returns>The Device of Module object</returns>
        public static IDeviceObject CreateDeviceObject(string deviceId, string moduleId = null)
        {
            string[] batchArguments = CreateBatchArguments(deviceId, moduleId);
            // The cast throws if the factory returns something that is not a device object.
            return (IDeviceObject)Factory.Create(batchArguments);
        }

        /// <summary>
        /// Gets the newest device description matching to a certain <paramref name="match"/> criteria.
        /// </summary>
        /// <param name="match">Must return <see langword="true"/> in order to match a certain device identification.</param>
        /// <returns>The newest device description or <see langword="null"/> if there are no matches.</returns>
        public static IDeviceDescription GetNewestDeviceDescription(Func<IDeviceIdentification, bool> match)
        {
            return GetNewestDeviceDescription(GetAllDevices().Where((devDesc) => match(devDesc.DeviceIdentification)));
        }

        /// <summary>
        /// Gets the newest device description matching the specified device type and id.
        /// </summary>
        /// <param name="type">The device type to look for.</param>
        /// <param name="id">The device id to look for.</param>
        /// <param name="moduleId">The module id to look for.</param>
        /// <returns>The newest device description matching the specified <paramref name="type"/>
        /// and <paramref name="id"/> or <see langword="null" /> if there are no devices matching this criteria.</returns>
        /// <seealso cref="GetDeviceDescriptions(int, string)"/>
        public static IDeviceDescription GetNewestDeviceDescription(int type, string id, string moduleId = null)
        {
            bool isRequiredModule = !string.IsNullOrEmpty(moduleId);
            // The module search runs only inside the newest device version, so a module present
            // only in an older version is not found.
            IDeviceDescription ret = GetNewestDeviceDescription(GetDeviceDescriptions(type, id));
            if (isRequiredModule && ret != null)
            {
                // This yields null when the newest device has no module with that id.
                ret = GetNewestDeviceDescription(GetDeviceDescriptions(ret.DeviceIdentification, moduleId));
            }

            return ret;
        }

        /// <summary>
        /// Gets the newest device description matching the specified device id.
        /// </summary>
        /// <param name="id">The device id to look for.</param>
        /// <param name="moduleId">The module id to look for.</param>
        /// <returns>The newest device description matching the specified <paramref name="id" />
        /// or <see langword="null" /> if there are no devices matching this criteria.</returns>
        /// <seealso cref="GetDeviceDescriptions(string)"/>
        public static IDeviceDescription GetNewestDeviceDescription(string id, string moduleId = null)
        {
            bool isRequiredModule = !string.IsNullOrEmpty(moduleId);
            IDeviceDescription ret = GetNewestDeviceDescription(GetDeviceDescriptions(id));
            if (isRequiredModule && ret != null)
            {
                ret = GetNewestDeviceDescription(GetDeviceDescriptions(ret.DeviceIdentification, moduleId));
            }

            return ret;
        }

        /// <summary>
        /// Gets the device description matching a type and id.
        /// </summary>
        /// <param name="type">The device type to look for.</param>
        /// <param name="id">The device id to look for.</param>
        /// <returns>All installed device descriptions matching the specified <paramref name="type"/>
        /// and <paramref name="id"/>.</returns>
        public static IEnumerable<IDeviceDescription> GetDeviceDescriptions(int type, string id)
        {
            return GetDeviceDescriptions(id)
                .Select((devDesc) => new { devDesc, devId = devDesc.DeviceIdentification })
                .Where((c) => c.devId.Type == type)
                .Select((c) => c.devDesc);
        }

        /// <summary>
        /// Gets the device description matching an id.
        /// </summary>
        /// <param name="id">The device id to look for.</param>
        /// <returns>All installed device descriptions matching the specified <paramref name="id"/>.</returns>
        public static IEnumerable<IDeviceDescription> GetDeviceDescriptions(string id)
        {
            // This queries the repository directly and bypasses the cache, so context-specific
            // variants are not included.
            return ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository>().GetAllDevices()
                .Cast<IDeviceDescription>()
                .Select((devDesc) => new { devDesc, devId = devDesc.DeviceIdentification })
                .Where((c) => c.devId.Id == id)
                .Select((c) => c.devDesc);
        }

        /// <summary>
        /// Gets all installed modules of a certain <paramref name="contextDeviceId" />.
        /// </summary>
        /// <param name="contextDeviceId">The context device id to look for.</param>
        /// <param name="moduleId">Specifies the module id. If not specified, only the descriptions that are no modules are returned.</param>
        /// <returns>All installed device description matching those criteria.</returns>
        public static IEnumerable<IDeviceDescription> GetDeviceDescriptions(IDeviceIdentification contextDeviceId, string moduleId = null)
        {
            IDeviceRepository repo = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository>();
            bool isRequiredModule = !string.IsNullOrEmpty(moduleId);
            foreach (IDeviceDescription devDesc in repo.GetAllDevices(contextDeviceId).Cast<IDeviceDescription>())
            {
                IDeviceIdentification devDescId = devDesc.DeviceIdentification;
                // The context lookup can return other devices, so type and id are filtered again.
                if (devDescId.Type == contextDeviceId.Type && devDescId.Id == contextDeviceId.Id)
                {
                    IModuleIdentification module = devDesc.DeviceIdentification as IModuleIdentification;
                    if (isRequiredModule)
                    {
                        if (module != null && module.ModuleId == moduleId)
                        {
                            yield return devDesc;
                        }
                    }
                    else if (!isRequiredModule && module == null)
                    {
                        yield return devDesc;
                    }
                }
            }
        }

        /// <summary>
        /// Same interface as String.Compare, but for versions
        /// </summary>
        /// <param name="versionA">Left operand</param>
        /// <param name="versionB">Right operand</param>
        /// <returns>==0 if versionA == versionB, Less than zero if versionA&lt;versionB, greater than zero if versionA&gt;versionB</returns>
        public static int CompareVersion(string versionA, string versionB)
        {
            int[] aSplitted = GetVersionSplitted(versionA);
            int[] bSplitted = GetVersionSplitted(versionB);
            return CompareVersion(aSplitted, bSplitted);
        }

        /// <summary>
        /// Same interface as String.Compare, but for versions
        /// </summary>
        /// <param name="versionA">Left operand</param>
        /// <param name="versionB">Right operand</param>
        /// <returns>==0 if versionA == versionB, Less than zero if versionA&lt;versionB, greater than zero if versionA&gt;versionB</returns>
        public static int CompareVersion(int[] versionA, int[] versionB)
        {
            // Null sorts before any version and two nulls are equal.
            if (versionA == null && versionB == null)
            {
                return 0;
            }

            if (versionA == null)
            {
                return -1;
            }

            if (versionB == null)
            {
                return 1;
            }

            int aLength = versionA.Length;
            int bLength = versionB.Length;
            int maxLength = Math.Max(aLength, bLength);
            for (int i = 0; i < maxLength; i++)
            {
                // Missing parts count as zero, so "1.2" equals "1.2.0" here while EqualVersion
                // treats them as different.
                int aPart = (i < aLength ? versionA[i] : 0);
                int bPart = (i < bLength ? versionB[i] : 0);
                int compare = aPart.CompareTo(bPart);
                if (compare != 0)
                {
                    return compare;
                }
            }

            return 0;
        }

        /// <summary>
        /// Determines whether two version strings are equal
        /// </summary>
        /// <param name="versionA">Left operand</param>
        /// <param name="versionB">Right operand</param>
        /// <returns>Returns true if versionA == versionB, false otherwise</returns>
        public static bool EqualVersion(string versionA, string versionB)
        {
            int[] aSplitted = GetVersionSplitted(versionA);
            int[] bSplitted = GetVersionSplitted(versionB);
            return EqualVersion(aSplitted, bSplitted);
        }

        /// <summary>
        /// Determines whether two version strings are equal
        /// </summary>
        /// <param name="versionA">Left operand</param>
        /// <param name="versionB">Right operand</param>
        /// <returns>Returns true if versionA == versionB, false otherwise</returns>
        public static bool EqualVersion(int[] versionA, int[] versionB)
        {
            if (versionA == null && versionB == null)
            {
                return true;
            }

            // Exactly one null operand makes the versions unequal.
            if (versionA == null ^ versionB == null)
            {
                return false;
            }

            int aLength = versionA.Length;
            int bLength = versionB.Length;
            // Length matters: "1.2" and "1.2.0" are not equal here.
            if (aLength != bLength)
            {
                return false;
            }

            for (int i = 0; i < aLength; i++)
            {
                int aPart = versionA[i];
                int bPart = versionB[i];
                if (aPart != bPart)
                {
                    return false;
                }
            }

            return true;
        }

        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider",
            Justification = "TODO: Fix and remove this when possible.")]
        public static int[] GetVersionSplitted(string version)
        {
            if (version == null)
            {
                return null;
            }

            // Input goes through the tolerant regex first, so "Revision=16#0A" splits to a single
            // part, 10.
            string splittable = GetDeviceVersionNumber(version);
            if (string.IsNullOrEmpty(splittable))
            {
                throw new ArgumentException("Invalid version format: '" + version + "'", "version");
            }

            // Each part must fit Int32; larger parts throw OverflowException.
            return splittable.Split('.').Select((c) => Int32.Parse(c)).ToArray();
        }

        /// <summary>
        /// Gets the newest device description from a bunch of <paramref name="devDescs"/>.
        /// </summary>
        /// <param name="devDescs">The device description set to pick the newest one from.</param>
        /// <returns>The newest device description or <see langword="null" /> if the specified set is empty.</returns>
        public static IDeviceDescription GetNewestDeviceDescription(IEnumerable<IDeviceDescription> devDescs)
        {
            IDeviceDescription ret = null;
            // The first description is kept until a strictly newer one appears, so among equal
            // versions the earliest in order wins.
            int[] retVer = null;

            foreach (IDeviceDescription devDesc in devDescs)
            {
                string version = devDesc.DeviceIdentification.Version;
                if (ret == null)
                {
                    ret = devDesc;
                    // A version the regex cannot read throws ArgumentException and aborts the
                    // whole search.
                    retVer = GetVersionSplitted(version);
                }
                else
                {
                    int[] newVer = GetVersionSplitted(version);
                    // Only a result of exactly 1 counts as newer; CompareVersion passes on
                    // Int32.CompareTo, which returns -1, 0 or 1.
                    if (CompareVersion(newVer, retVer) == 1)
                    {
                        ret = devDesc;
                        retVer = newVer;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Gets the newest device description matching the specified device type, id and version range.
        /// </summary>
        /// <param name="type">The device type to look for.</param>
        /// <param name="id">The device id to look for.</param>
        /// <param name="rangeVersion">The version range to look for.</param>
        /// <returns>The newest device description matching the specified <paramref name="type"/>, <paramref name="id"/>
        /// and <paramref name="rangeVersion"/> or <see langword="null" /> if there are no devices matching this criteria.</returns>
        /// <seealso cref="GetDeviceDescriptionsByVersionRange"/>
        public static IDeviceDescription GetNewestDeviceDescriptionByVersionRange(int type, string id, string rangeVersion)
        {
            return GetNewestDeviceDescription(GetDeviceDescriptionsByVersionRange(type, id, rangeVersion));
        }

        /// <summary>
        /// Gets the device description matching a type, id and version range.
        /// </summary>
        /// <param name="type">The device type to look for.</param>
        /// <param name="id">The device id to look for.</param>
        /// <param name="rangeVersion">The version range to look for.</param>
        /// <returns>Imagine a version range as a Nuget dependency. You want a device matching a certain version
        /// and an optional set of allowed versions. This function retrieves all installed device descriptions matching the
        /// aforementioned criteria.</returns>
        public static IEnumerable<IDeviceDescription> GetDeviceDescriptionsByVersionRange(int type, string id, string rangeVersion)
        {
            // This searches the cached list, which includes context-specific variants.
            return GetAllDevices().Where((devDesc) => IsDeviceAllowedByVersionRange(devDesc.DeviceIdentification, type, id, rangeVersion));
        }

        /// <summary>
        /// Determines whether the specified <paramref name="deviceIdentification"/> matches certain critera.
        /// </summary>
        /// <param name="deviceIdentification">The device identification to check against.</param>
        /// <param name="type">The device type to match.</param>
        /// <param name="id">The device id.</param>
        /// <param name="rangeVersion">The device version range.</param>
        /// <returns><see langword="true" /> it meets the criteria, <see langword="false" /> otherwise.</returns>
        private static bool IsDeviceAllowedByVersionRange(IDeviceIdentification deviceIdentification, int type, string id, string rangeVersion)
        {
            // The version range check is done by the Satisfies extension on the version string.
            return CodeObject.Devicer.IsDevice(deviceIdentification, type, id) && deviceIdentification.Version.Satisfies(rangeVersion);
        }

        private static void ClearCache()
        {
            // Only the array is dropped; the event handlers stay attached.
            _devicesCache = null;
        }
    }
}
