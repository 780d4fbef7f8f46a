using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.VirtualTree;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase.Verifiers;
using DeviceBinding;
using Hadron.Bindings.Verifiers;

namespace Hadron.Bindings
{
    /// <summary>
    /// This class is used to expose a property group to the user,
    /// e.g. read or write its values or add a value to a device search result view. It also gives one an abstract
    /// interface to edit and write the value without taking care about the underlying structures.
    /// </summary>
    [TypeGuid("{3D88A75C-3B47-4FD0-B5AC-F7C2FA2E72E3}")]
    [DeviceBind("074B HX3040", "")]
    [ConnectorBind("Nexto.HX3040")]
    [RepeatedInputVariableVerifier]
    [SntpEthernetInterfaceVerifier]
    public sealed class CpuBinding : IDeviceBinding, IAllowVerifier
    {
        /// <summary>
        /// The backing field exists because setting TimeZone also updates SntpTimeZone.
        /// </summary>
        float _timeZone;


        #region IDeviceBinding - Interface property implementations

        /// <inheritdoc/>
        public IMetaObject MetaObject { get; private set; }

        #endregion

        #region Parameters
        /// <summary>
        /// Time zone of the controller, also applied to the SNTP time zone.
        /// </summary>
        [ParameterBind(0x8001DA32, 1)]
        [PositionId(0x8001DA32, 0)]
        public float TimeZone
        {
            // TimeZone is bound to parameter 0x8001DA32, sub-element 1, but is positioned at
            // offset 0.
            get { return _timeZone; }
            set
            {
                // Setting TimeZone overwrites SntpTimeZone, so an SNTP time zone set earlier is
                // lost; setting SntpTimeZone, however, leaves TimeZone unchanged.
                _timeZone = value;
                SntpTimeZone = value;
            }
        }

        /// <summary>
        /// Controls the synchronization of the controller date and time with IRIG B.
        /// </summary>
        [ParameterBind(0x80000505, "IRIGB_SERVICE_ENABLE_DISABLE", 1)]
        [PositionId(0x80000505, 0)]
        public bool EnableIrigB { get; set; }

        /// <summary>
        /// Priority. If two or more services are configured different values the sequence of starting the SNTP 
        /// service shall be started following the prioritization assigned each service.
        /// Values can not be repeated between service.
        /// </summary>
        [ParameterBind(0x80000505, "PRIORITY", 1)]
        [PositionId(0x80000505, 1)]
        public int IrigBPriority { get; set; }

        /// <summary>
        /// Minimum time to be awaited for the local clock be up to date by SNTP.If value is zero, the clock wont be 
        /// updated
        /// </summary>
        [ParameterBind(0x80000505, "IRIGB_SYNC_TIMEOUT", 1)]
        [PositionId(0x80000505, 2)]
        public long IrigBTimeOut { get; set; }

        /// <summary>
        /// Controls the Ethercat SRA redundancy of the controller to be used with Hadron Control Center
        /// </summary>
        [ParameterBind(0x80000506, "SERVICE_ENABLE_DISABLE", 1)]
        [PositionId(0x80000506, 0)]
        public bool EnableControlCenter { get; set; }

        /// <summary>
        /// Priority. If two or more services are configured different values the sequence of starting the SNTP 
        /// service shall be started following the prioritization assigned each service.
        /// Values can not be repeated between service.
        /// </summary>
        [ParameterBind(0x80000506, "PRIORITY", 1)]
        [PositionId(0x80000506, 1)]
        [PriorityVerifier]
        public int ControlCenterPriority { get; set; }


        /// <summary>
        /// Enables the SNTP (Simple Network Time Protocol) service. With this service, the controller will 
        /// synchronize its clock automatically with a reference clock (SNTP Server) of the network.
        /// </summary>
        [ParameterBind(0x80000501, "SNTP_SERVICE_ENABLE_DISABLE", 1)]
        [PositionId(0x80000501, 1)]
        public bool EnableSntp { get; set; }


        /// <summary>
        /// Represents the daylight saving for date and time services.
        /// </summary>
        [ParameterBind(0x80000501, "TIMEZONE", 1)]
        [PositionId(0x80000501, 0)]
        public float SntpTimeZone { get; set; }


        /// <summary>
        /// Priority. If two or more services are configured different values the sequence of starting the 
        /// SNTP service shall be started following the prioritization assigned each service.
        /// Values can not be repeated between service.
        /// </summary>
        [ParameterBind(0x80000501, "PRIORITY", 1)]
        [PositionId(0x80000501, 2)]
        [PriorityVerifier]
        public int SntpPriority { get; set; }


        /// <summary>
        /// Selects the Ethernet interface from which the SNTP service will communicate with the configured  SNTP servers.
        /// </summary>
        [ParameterBind(0x80000501, "ETHERNET_INTERFACE", 1)]
        [PositionId(0x80000501, 3)]
        public int SntpEthernetInterface { get; set; }


        /// <summary>
        /// Period of time in seconds of normal execution of the synchronization process.
        /// </summary>
        [ParameterBind(0x80000501, "PERIOD_FOR_SNTP_SYNCHRONIZATION", 1)]
        [PositionId(0x80000501, 4)]
        public int SntpPeriodSynchonization { get; set; }


        /// <summary>
        /// Indicates the threshold for clock synchronization in seconds. If the difference between the service 
        /// clock and the SNTP server clock is greater than indicated in this field, the controller will 
        /// automatically update its clock. The value 0 (Zero) will disable synchronization.
        /// </summary>
        [ParameterBind(0x80000501, "MIN_ERROR_BEFORE_CLOCK_UPDATE", 1)]
        [PositionId(0x80000501, 5)]
        public int SntpMinimumErrorBeforeClockUpdate { get; set; }


        /// <summary>
        /// Number of retries after three consecutive communications failures that will be made to the SNTP server 
        /// before switching to another server or discarding.
        /// </summary>
        [ParameterBind(0x80000501, "MAX_NUMBER_OF_RETRIES", 1)]
        [PositionId(0x80000501, 6)]
        public int SntpMaximumNumberRetries { get; set; }


        /// <summary>
        /// Indicates the IP address of the preferential SNTP server.
        /// </summary>
        [ParameterBind(0x80000501, "IP_ADD_OF_FIRST_SNTP_SERVER", 1)]
        [PositionId(0x80000501, 7)]
        [IPAddressVerifier(0x80000501, 7)]
        public string SntpIPAddressFirstServer { get; set; }


        /// <summary>
        /// Indicates the IP address of the secondary SNTP server.
        /// If two or more SNTP servers are indicated, ie, a value different from “0” (Zero) in this field,
        /// the addresses of SNTP servers used will be organized according to the prioritization assigned to 
        /// each one starting with the prioritized first server
        /// </summary>
        [ParameterBind(0x80000501, "IP_ADD_OF_SECOND_SNTP_SERVER", 1)]
        [PositionId(0x80000501, 8)]
        [IPAddressVerifier(0x80000501, 8)]
        [IPAddressSntpServerVerifier]
        public string SntpIPAddressSecondServer { get; set; }

        /// <summary>
        /// Enables PTP (Precision Time Protocol) service. With this service, the controller will 
        /// synchronize its clock precisely with a reference clock (PTP Server) 
        /// of the network, using the PTP Light protocol defined in IEEE 1588v2.
        /// </summary>
        [ParameterBind(0x80000507, "PTP_SERVICE_ENABLE_DISABLE", 1, IgnoreWhenNonExistent = true)]
        [PositionId(0x80000507, 0)]
        public bool EnablePtp { get; set; }

        /// <summary>
        /// Priority. If two or more services are configured different values the sequence of starting the 
        /// SNTP service shall be started following the prioritization assigned each service.
        /// Values can not be repeated between service.
        /// </summary>
        [ParameterBind(0x80000507, "PRIORITY", 1, IgnoreWhenNonExistent = true)]
        [PositionId(0x80000507, 1)]
        [PriorityVerifier]
        public int PtpPriority { get; set; }

        /// <summary>
        /// Selects the Ethernet interface from which the PTP service will communicate with the configured PTP servers.
        /// </summary>
        [ParameterBind(0x80000507, "ETHERNET_INTERFACE", 1, IgnoreWhenNonExistent = true)]
        [PositionId(0x80000507, 2)]
        public int PtpEthernetInterface { get; set; }

        /// <inheritdoc/>
        [ParameterBind(0x80000040, 0)]
        public int StartAppAfterWatchdog { get; set; }

        /// <summary>
        /// HotSwap has no PositionId, so AllowVerify does not stop it from being checked.
        /// </summary>
        [ParameterBind(0x80000060, 0)]
        [HotSwapVerifier]
        public int HotSwap { get; set; }
        #endregion

        #region IDeviceBinding interface method implementations

        /// <summary>
        /// This binding keeps no mapping variables, so only the meta object is stored.
        /// </summary>
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            MetaObject = metaObject;
        }
        #endregion

        /// <summary>
        /// Verifiers run for a property only when the service that owns it is enabled; properties
        /// without a PositionId, or whose position belongs to no service, are always verified.
        /// </summary>
        public bool AllowVerify(IPropertyDescription propertyDescription)
        {
            // Only the first PositionId attribute declared on the property itself is used;
            // inherited attributes are ignored.
            var pId = propertyDescription.PropertyInfo
                .GetCustomAttributes(typeof(PositionIdAttribute), false)
                .FirstOrDefault() as PositionIdAttribute;
            // Offset 0 of 0x80000501 is SntpTimeZone, which is excluded from the check below, so
            // it is still verified while SNTP is disabled, because TimeZone writes into it.
            if (pId != null)
            {
                // IrigB service must be enabled to check the variables
                if (pId.Position == 0x80000505) // IrigB
                    return EnableIrigB;
                // ControlCenter service must be enabled to check the variables
                if (pId.Position == 0x80000506) // ControlCenter
                    return EnableControlCenter;
                // Sntp service must be enabled to check the variables
                if (pId.Position == 0x80000501 && pId.Offset != 0) // Sntp
                    return EnableSntp;
                // The PTP parameters may be missing from the device (IgnoreWhenNonExistent), and
                // they are verified only while EnablePtp is set.
                if (pId.Position == 0x80000507)
                    return EnablePtp;
            }
            // Falls through to true, so properties that are not listed above are always verified.
            return true;
        }
    }
}
