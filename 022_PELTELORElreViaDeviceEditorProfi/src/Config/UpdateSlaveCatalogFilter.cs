/*
 * Filters the device catalogue while a PROFIBUS slave is being updated. When the master's target
 * settings ask for updating only the device version, the filter shows only descriptions with the
 * same type, GSD ident number and model name as the slave. Facts about the target object are
 * computed once and kept in fields until Match is called for a different target. Without a used DP
 * slave child connector, or with the option off, the filter does not apply.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Config
{

    [TypeGuid("{CED08957-D2A2-450B-A509-807637F2C737}")]
    class UpdateSlaveCatalogFilter : IDeviceCatalogueFactory
    {
        /// <summary>
        /// Cached state for the last target stub. All fields are reset together whenever the target
        /// changes, so stale slave data never carries over to another object.
        /// </summary>
        private Core.Objects.IMetaObjectStub targetMos = null;
        private bool updateVersion = false;
        private bool isPBSlave = false;
        private Core.Device.IDeviceIdentification deviceID = null;
        private PBIdentInfo identInfo = null;
        /// <summary>
        /// Matches a dot only when the characters on both sides are not spaces; GetIdentInfo uses
        /// it to find the separators.
        /// </summary>
        private readonly Regex r = new Regex(@"(?<=[^ ])\.(?=[^ ])", RegexOptions.Compiled);

        public bool Match(Core.Objects.IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice)
        {
            if (mos == null || devdesc == null)
            {
                bDoNotShowDevice = false;
                return false;
            }

            if (this.targetMos == null || this.targetMos != mos)
            {
                this.targetMos = mos;
                this.updateVersion = false;
                this.isPBSlave = false;
                this.deviceID = null;
                this.identInfo = null;

                // With no PROFIBUS master guids registered, the slave and version flags stay false
                // and the filter does not apply.
                if (APEnvironment.ProfibusConfigController.MasterGuids.DeviceGuids.Count > 0)
                {
                    // get target settings from master to get the update version option
                    Core.Objects.IMetaObjectStub hostStub = ConfigManager.GetHostStub(mos.ProjectHandle, mos.ObjectGuid);
                    if (hostStub != null)
                    {
                        IDeviceManagerInfo mgrInfo = APEnvironment.DeviceMgr.CreateInfo(hostStub.ProjectHandle, hostStub.ObjectGuid);
                        if (mgrInfo != null && mgrInfo.IsDevice)
                        {
                            ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById((mgrInfo.Object as IDeviceObject5).DeviceIdentificationNoSimulation);
                            this.updateVersion = LocalTargetSettings.UpdateOnlyDeviceVersion.GetBoolValue(targetSettings);
                        }
                    }
                    // Only the first DP slave child connector that is in use counts; its device
                    // identity becomes the reference for comparison.
                    foreach (IConnector con in APEnvironment.DeviceMgr.CreateInfo(mos.ProjectHandle, mos.ObjectGuid).FindConnectors(ModuleTypeIds.DpSlave, ConnectorRole.Child))
                    {
                        if (ConfigManager.CheckChildConnectorUsed(con))
                        {
                            this.isPBSlave = true;
                            IDeviceObject deviceObject = con.GetDeviceObject();
                            this.deviceID = deviceObject.DeviceIdentification;
                            this.identInfo = GetIdentInfo(this.deviceID);
                            break;
                        }
                    }
                }
            }

            // Returning true means this filter decides visibility. The device is shown only when
            // its type matches and both ident strings parse to the same ident number and model
            // name; a failed parse hides it.
            if (this.isPBSlave && this.updateVersion)
            {
                if (this.deviceID != null && this.deviceID.Type == devdesc.DeviceIdentification.Type)
                {
                    PBIdentInfo repoIdentInfo = GetIdentInfo(devdesc.DeviceIdentification);
                    bDoNotShowDevice = true;
                    if (repoIdentInfo != null && this.identInfo != null)
                    {
                        bDoNotShowDevice = !(this.identInfo.CheckVersionMatch(repoIdentInfo));
                    }
                }
                else
                {
                    bDoNotShowDevice = true;
                }
                return true;
            }

            bDoNotShowDevice = false;
            return false;
        }

        /// <summary>
        /// Parses either "XXXX model" with a four-digit hex ident, or "&lt;decimal ident&gt;.&lt;GSD
        /// file name&gt;.&lt;model&gt;"; returns null for other forms.
        /// </summary>
        private PBIdentInfo GetIdentInfo(IDeviceIdentification deviceID)
        {
            PBIdentInfo identInfo = new PBIdentInfo();
            string identStr = deviceID.Id;

            // Hex form. Example: "1A2B Model" gives ident number 0x1A2B and model "Model".
            if (identStr.Length >= 5 && identStr[4] == ' ')
            {
                ushort identNr = 0;
                if (ushort.TryParse(identStr.Substring(0, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out identNr))
                {
                    identInfo.identNr = identNr;
                    identInfo.modelName = identStr.Substring(5, identStr.Length - 5);
                    return identInfo;
                }
            }

            // Dotted form. Example: "4660.file.Model" has dots at 4 and 9, so the ident number is
            // 4660 and the model starts at index 10, giving "Model".
            int idx = identStr.IndexOf('.');
            if (idx > 0)
            {
                ushort identNr = 0;
                if (ushort.TryParse(identStr.Substring(0, idx), out identNr))
                {
                    identInfo.identNr = identNr;
                    MatchCollection matches = r.Matches(identStr);

                    // Exactly two dotted matches are required; the model starts right after the
                    // second dot.
                    if (matches.Count == 2)
                    {
                        identInfo.modelName = identStr.Substring(matches[1].Index + 1);
                        return identInfo;
                    }
                }
            }

            return null;
        }

        internal class PBIdentInfo
        {
            internal ushort identNr;
            internal string modelName;

            /// <summary>
            /// Both values must be equal. The model name is compared case-sensitively, and it is
            /// never null in objects returned by GetIdentInfo.
            /// </summary>
            internal bool CheckVersionMatch(PBIdentInfo identInfo)
            {
                if ((this.identNr == identInfo.identNr) && this.modelName.Equals(identInfo.modelName))
                {
                    return true;
                }
                return false;
            }
        }
    }
}
