/*
 * Reads a device's configuration version from a host parameter on its CAN device connector, or on
 * its safety connector. The parameter text is parsed as an IEC integer, converted to a uint and
 * split into its four bytes to form a Version. Any exception, missing connector or missing
 * parameter results in null.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Linq;
using System.Text;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    static class ConfigVersionManager
    {
        public static Version GetConfigVersion(IDeviceObject device)
        {
            return    ReadVersionParam(device, (long)CANConstants.CAN_CONFIG_VERSION, false);
        }

        public static Version GetSafetyConfigVersion(IDeviceObject device)
        {
            // Reads the same parameter id as GetConfigVersion; the only difference is that it uses
            // the safety connector.
            return ReadVersionParam(device, (long)CANConstants.CAN_CONFIG_VERSION, true);
        }

        private static Version ReadVersionParam(IDeviceObject device, long lParamId, bool bSafety)
        {

            Version configVersion = null;
            try
            {
                IConverterFromIEC convertFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                if (device != null && device.Connectors != null && convertFromIEC != null)
                {
                    IConnector canDeviceConnector = null;
                    if (bSafety)
                        canDeviceConnector = device.GetCANDeviceSafetyConnector();
                    else
                        canDeviceConnector = device.GetCANDeviceConnector();
                    if (canDeviceConnector != null && canDeviceConnector.HostParameterSet.Contains(lParamId))
                    {
                        object internalValue;
                        TypeClass valueTypeClass;
                        var par = canDeviceConnector.HostParameterSet.GetParameter(lParamId);
                        // The internal value is converted with Convert.ToUInt32, so a value
                        // outside the uint range throws and the catch returns null.
                        convertFromIEC.GetInteger(par.Value, out internalValue, out valueTypeClass);
                        // BitConverter uses machine byte order, which is little-endian on common
                        // platforms, so the high byte becomes Major. For example, 0x03050400 gives
                        // bytes {0x00, 0x04, 0x05, 0x03}, which becomes Version(3, 5, 4, 0).
                        var versionBytes = BitConverter.GetBytes(Convert.ToUInt32(internalValue));
                        if (versionBytes.Length == 4)
                            configVersion = new Version(versionBytes[3], versionBytes[2], versionBytes[1], versionBytes[0]);
                    }
                }
            }
            catch
            {
            }
            return configVersion;
        }
    }
}
