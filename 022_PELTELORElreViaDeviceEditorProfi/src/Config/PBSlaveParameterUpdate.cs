/*
 * Device-parameter update hook for DP slave child connectors. Before the update it drops the
 * generated parameter set so it can be rebuilt. Afterwards it rewrites the ident number value from
 * its default when that default does not parse cleanly as a byte array. Merge and add requests are
 * always accepted.
 */
using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Config
{
    [TypeGuid("{A1F27A95-C775-4E4C-8ED5-0BF387EC6FE8}")]
    class PBSlaveParameterUpdate : IUpdateDeviceParametersFactory
    {

        public bool GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            return ((connector.ModuleType == ModuleTypeIds.DpSlave) && (connector.ConnectorRole == ConnectorRole.Child));
        }

        public void StartUpdateParameters(IDeviceObject deviceObject, IConnector connector)
        {
            // Let us remove generated prm-data in the host parameterset
            // because it should be re-generated dependent of the target device version
            connector.HostParameterSet.RemoveParameter(SlaveParams.SlavePrmSet.Id);
        }

        public void EndUpdateParameters(IDeviceObject deviceObject, IConnector connector)
        {
            try
            {
                // Any exception while reading or rewriting the ident number is reported as a
                // message and not rethrown, so the update continues.
                IParameter prmData = connector.HostParameterSet.GetParameter(SlaveParams.SlavePrmData.Id);
                if (prmData != null)
                {
                    IDataElement identNr = prmData[SlavePrmDataComponents.identNumber.Name];
                    if (identNr != null)
                    {
                        bool wellFormatted = false;
                        byte[] identNrArray = ParamUtil.CreateNumericArray<byte>(identNr.DefaultValue, out wellFormatted);
                        // Only a default that does not parse cleanly is replaced, using the
                        // converted bytes in IEC array form; a well-formed default leaves the
                        // value untouched.
                        if (!wellFormatted)
                        {
                            identNr.Value = ParamUtil.CreateIECArray(identNrArray);
                        }

                    }
                }
            }
            catch (Exception)
            {
                APEnvironment.MessageService.Error("Internal Error when updating IdentNr !", "Exception");
            }
        }

        /// <summary>
        /// Accepting every merge and addition means this factory never blocks parameter changes.
        /// </summary>
        public bool MergeParameter(IParameterSet paramset, IParameter oldparam, IParameter newparam)
        {
            return true;
        }

        public bool AddParameter(IParameterSet paramset, IParameter newparam)
        {
            return true;
        }
    }

}
