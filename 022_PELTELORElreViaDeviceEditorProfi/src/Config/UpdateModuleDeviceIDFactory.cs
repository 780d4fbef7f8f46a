using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using System;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Config
{

    [TypeGuid("{3A280AC3-3DD5-4B04-8A2D-1154491BD550}")]
    class UpdateModuleDeviceIDFactory : IUpdateDeviceIDProvider
    {
        /// <summary>
        /// Module ids above this value use their remainder after division by it as the module
        /// reference. Example: 10007 gives 7.
        /// </summary>
        private const uint ModuleChangeRef = 10000;
        /// <summary>
        /// GSD revisions above this value allow the repository's module to replace a buffered
        /// module that has no reference.
        /// </summary>
        private const int RevisionVendor = 2;

        private readonly Version import3500 = new Version(3, 5, 0, 0);

        public IDeviceIdentification GetTargetDeviceID(int projectHandle, Guid objectGuid, IDeviceIdentification defaultID)
        {
            IDeviceManagerInfo mgrInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, objectGuid);
            if (APEnvironment.ProfibusConfigController.ConfigManager.GetModuleChildConnector(mgrInfo) != null)
            {
                if (defaultID is IModuleIdentification moduleInfo)
                {
                    uint moduleID = 0;
                    // A ModuleId that is not an unsigned integer falls through to null.
                    if (uint.TryParse(moduleInfo.ModuleId, out moduleID))
                    {
                        // Keeps the low 16 bits as the module index. Example: 65541 gives index 5.
                        ushort moduleIndex = (ushort)(moduleID & 0x0000FFFF);

                        IDeviceIdentification gsdId = APEnvironment.DeviceRepository.CreateDeviceIdentification(defaultID.Type, defaultID.Id, defaultID.Version);
                        if (APEnvironment.DeviceRepository.GetDevice(gsdId) is IDeviceDescription6 gsdDevice)
                        {
                            if (gsdDevice.ImportPluginVersion >= import3500)
                            {
                                if (mgrInfo.Object is IDeviceObject deviceObject)
                                {
                                    GsdFile gsdBufferFile = APEnvironment.ProfibusConfigController.GsdBuffer.GetGsd(deviceObject);
                                    IRepositoryFileReference2 repoFile = gsdDevice.DeviceInfo.AdditionalFiles[GsdDeviceDescriptionConverter.FILEKEY_COMMON_DP] as IRepositoryFileReference2;

                                    GsdFile gsdRepoFile = APEnvironment.ProfibusConfigController.GsdBuffer.GetGsd(repoFile);

                                    // Example: moduleID 10007 with ident number 0x0ABC gives
                                    // "0ABC_7". An id of exactly 10000 takes the other branch,
                                    // with index 10000.
                                    if (moduleID > ModuleChangeRef)
                                    {
                                        ushort newIndex = (ushort)(moduleID % ModuleChangeRef);
                                        string newID = String.Format("{0:X4}_{1}", gsdRepoFile.IdentNumber, newIndex);
                                        return APEnvironment.DeviceRepository.CreateModuleIdentification(defaultID.Type, defaultID.Id, defaultID.Version, newID);
                                    }
                                    else
                                    {
                                        Module gsdModule = null;
                                        if (gsdBufferFile != null)
                                        {
                                            foreach (Module module in gsdBufferFile.Modules)
                                            {
                                                if (module.Index == moduleIndex)
                                                {
                                                    gsdModule = module;
                                                    // A buffered module with a negative reference is
                                                    // replaced by the repository module at the same
                                                    // position, but only when the revision and index
                                                    // checks pass.
                                                    if (module.Reference < 0 && gsdRepoFile.GsdRevision > RevisionVendor && moduleIndex < gsdRepoFile.Modules.Count)
                                                    {
                                                        gsdModule = gsdRepoFile.Modules[moduleIndex];
                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                        else if (moduleIndex < gsdRepoFile.Modules.Count)
                                        {
                                            gsdModule = gsdRepoFile.Modules[moduleIndex];
                                        }

                                        if (gsdModule != null)
                                        {
                                            string tmpModIndexStr = moduleIndex.ToString("d");
                                            // Example: index 5 with reference 12 and ident number
                                            // 0x0ABC gives "0ABC_12"; with reference -1 it gives
                                            // "5".
                                            if (gsdModule.Reference >= 0)
                                            {
                                                tmpModIndexStr = String.Format("{0:X4}_{1}", gsdRepoFile.IdentNumber, gsdModule.Reference);
                                            }

                                            return APEnvironment.DeviceRepository.CreateModuleIdentification(defaultID.Type, defaultID.Id, defaultID.Version, tmpModIndexStr);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
    }
}
