/*
 * Collects, for one project, the GUIDs named by the target settings of its device objects. For
 * each device whose identification maps to target settings, it reads the code-generator and
 * memory-allocation-callback strings through LocalTargetSettings and parses them into one shared
 * set. The set removes duplicates, so devices sharing a target add each GUID only once. Strings
 * that are empty, not a GUID or equal to Guid.Empty add nothing.
 */
namespace ELREVIA.ProjectLanguageModelProvider
{
	using PELTELOR.ElreVia.Core.Components;
    using ELREVIA.InstallerIntegration;
    using System;
    using System.Collections.Generic;

    [TypeGuid("{3368BF2B-325E-435F-A653-5C9321154DD5}")]
    public class CompilationRelevantRequiredTypeGuidProvider : IRequiredTypeGuidProvider
    {
        public IEnumerable<Guid> GetRequiredTypeGuids(int projectHandle)
        {
            HashSet<Guid> requiredTypeGuids = new HashSet<Guid>();

            foreach(PELTELOR.ElreVia.Core.Objects.IObject deviceObject in  APEnvironment.ObjectMgrUtilities.GetAllObjects(projectHandle, typeof(PELTELOR.ElreVia.DeviceObject.IDeviceObject)))
            {
                // The as-cast with ?. yields null for an object that is not an IDeviceObject, so
                // the null check below skips such objects.
                PELTELOR.ElreVia.Core.Device.IDeviceIdentification identification = (deviceObject as PELTELOR.ElreVia.DeviceObject.IDeviceObject)?.DeviceIdentification;
                if(identification != null)
                {
                    PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(identification);
                    if (settings != null)
                    {
                        // codegenerator guid
                        string strCodeGeneratorGuid = LocalTargetSettings.CodegeneratorGuid.GetStringValue(settings);
                        AddGuidFromDeviceDescriptionToHashSet(strCodeGeneratorGuid, requiredTypeGuids);

                        // memory management guid
                        string strMemoryAllocationCallback = LocalTargetSettings.MemoryAllocationCallback.GetStringValue(settings);
                        AddGuidFromDeviceDescriptionToHashSet(strMemoryAllocationCallback, requiredTypeGuids);
                    }
                }

            }
           
            return requiredTypeGuids;
        }

        private void AddGuidFromDeviceDescriptionToHashSet(string stGuid, HashSet<Guid> hsGuids)
        {
            if (string.IsNullOrEmpty(stGuid) == false)
            {
                try
                {
                    // The Guid constructor throws on a malformed string, and the empty catch drops
                    // it, so one bad setting doesn't stop the remaining devices.
                    Guid votedGuid = new Guid(stGuid);
                    if (Guid.Empty != votedGuid)
                    {
                        hsGuids.Add(votedGuid);
                    }
                }
                catch { }
            }
        }
    }

}
