/*
 * Holds in-memory configuration for a DP bus master and its slaves, filled from a connector's host
 * parameter set. DPBusParameterSet and SlaveCommunication each load their own fields in place
 * through Load. SlavePrmData.Load instead builds and returns a new object, or null. Each Load
 * wraps con.HostParameterSet in a ParameterSetAdapter and reads named components out of struct
 * parameters. SlaveConfig gathers one slave's communication settings, its parameter data and its
 * ModuleDevice entries, and each ModuleDevice points to a ModuleConfig with raw I/O configuration
 * bytes and data sizes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorProfibus.ModularDevice;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Data
{
    #region configuration structs/classes

    /// <summary>
    /// One slave's settings. enabled starts true, and comParameters, slavePrmData and modules start
    /// as empty objects or an empty list rather than null, while guid and name start unset.
    /// </summary>
    internal class SlaveConfig
    {
        public Guid guid;
        public string name;
        public bool enabled = true;
        public SlaveCommunication comParameters = new SlaveCommunication();
        public SlavePrmData slavePrmData = new SlavePrmData();
        public List<ModuleDevice> modules = new List<ModuleDevice>();
    }

    internal class ModuleDevice
    {
        public Guid guid;
        public string name;
        public ModuleConfig module;
        /// <summary>
        /// Unlike name, moduleID starts as an empty string rather than null.
        /// </summary>
        public string moduleID = String.Empty;
    }

    /// <summary>
    /// Raw configuration bytes for one module, plus its counts and sizes. None of the arrays is
    /// created here, so each stays null until something assigns it.
    /// </summary>
    internal class ModuleConfig
    {
        internal byte[] ioConfig;
        internal int inputCount;
        internal int outputCount;
        internal byte[] userParam;
        internal byte[] fParam;
        public uint inputSize;
        public uint outputSize;
    }

    /// <summary>
    /// Master bus parameters, each field tagged with a Subindex number running from 1 to 24 in
    /// declaration order.
    /// </summary>
    internal class DPBusParameterSet
    {
        [Subindex(1)]
        public byte stationAddress;

        [Subindex(2)]
        public byte dataRate;

        [Subindex(3)]
        public ushort tsl;

        [Subindex(4)]
        public ushort minTSDR;

        [Subindex(5)]
        public ushort maxTSDR;

        [Subindex(6)]
        public byte tQui;

        [Subindex(7)]
        public byte tSetup;

        [Subindex(8)]
        public uint ttr;

        [Subindex(9)]
        public byte g;

        [Subindex(10)]
        public byte hsa;

        [Subindex(11)]
        public byte maxRetryLimit;

        [Subindex(12)]
        public byte bpFlag;

        [Subindex(13)]
        public ushort minSlaveInterval;

        [Subindex(14)]
        public ushort pollTimeout;

        [Subindex(15)]
        public ushort dataControlTime;

        [Subindex(16)]
        public byte alarmMax;

        [Subindex(17)]
        public byte maxUserGlobal;

        [Subindex(18)]
        public byte max_retry_limit;

        [Subindex(19)]
        public byte sendSetPrmUnlock;


        [Subindex(20)]
        public byte autoClearMode;

        [Subindex(21)]
        public byte operateDelay;

        [Subindex(22)]
        public ushort safetyTime;

        [Subindex(23)]
        public ushort flags;

        /// <summary>
        /// vendorConfig starts as 26 zero bytes, and Load does not touch it.
        /// </summary>
        [Subindex(24)]
        public byte[] vendorConfig = new byte[26];

        /// <summary>
        /// Load fills subindices 1 to 15 from the master parameter struct and zeroes 16 and 17. The
        /// fields from max_retry_limit onward keep whatever values they had before the call.
        /// </summary>
        public void Load(IConnector con)
        {
            ParameterSetAdapter prmSet = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            StructParameter param = prmSet.ReadStruct(MasterParams.MasterPrmSet.Id);
            stationAddress = (byte)param.ReadNumber<byte>(MasterPrmComponents.fdlAdd.Name);
            dataRate = (byte)param.ReadNumber<byte>(MasterPrmComponents.baudrate.Name);
            tsl = (ushort)param.ReadNumber<ushort>(MasterPrmComponents.tSlot.Name);
            minTSDR = (ushort)param.ReadNumber<ushort>(MasterPrmComponents.minTsdr.Name);
            maxTSDR = (ushort)param.ReadNumber<ushort>(MasterPrmComponents.maxTsdr.Name);
            tQui = (byte)param.ReadNumber<byte>(MasterPrmComponents.tQui.Name);
            tSetup = (byte)param.ReadNumber<byte>(MasterPrmComponents.tSetup.Name);

            ttr = (uint)param.ReadNumber<uint>(MasterPrmComponents.ttr.Name);
            g = (byte)param.ReadNumber<byte>(MasterPrmComponents.g.Name);
            hsa = (byte)param.ReadNumber<byte>(MasterPrmComponents.hsa.Name);
            maxRetryLimit = (byte)param.ReadNumber<byte>(MasterPrmComponents.maxRetryLimit.Name);
            bpFlag = (byte)param.ReadNumber<byte>(MasterPrmComponents.bpFlag.Name);
            minSlaveInterval = (ushort)param.ReadNumber<ushort>(MasterPrmComponents.minSlaveInterval.Name);
            pollTimeout = (ushort)param.ReadNumber<ushort>(MasterPrmComponents.pollTimeout.Name); 
            dataControlTime = (ushort)param.ReadNumber<ushort>(MasterPrmComponents.dataControlTime.Name);
            // alarmMax and maxUserGlobal are not read from the parameter set, and Load always sets
            // them to zero.
            alarmMax = (byte)0 ;
            maxUserGlobal =  (byte)0;

        }
    }

    /// <summary>
    /// Per-slave communication settings. The Subindex numbers jump from 1 to 4 and from 4 to 29,
    /// and they leave out 50, so they do not match field positions.
    /// </summary>
    internal class SlaveCommunication
    { 
        [Subindex(1)] 
        public ushort stationAddress;
        [Subindex(4)]
        public uint identNumber;
        [Subindex(29)]
        public ushort networkFlags;
        [Subindex(30)]
        public ushort networkPort;
        [Subindex(31)]
        public byte[] networkSegmentAddress;
        [Subindex(32)]
        public byte slFlag;
        [Subindex(33)]
        public byte slaveType;
        [Subindex(34)]
        public byte maxDiagDataLen;
        [Subindex(35)]
        public byte maxAlarmLen;
        [Subindex(36)]
        public byte maxChannelDataLength;
        [Subindex(37)]
        public byte diagUdpDelay;
        [Subindex(38)]
        public byte alarmMode;
        [Subindex(39)]
        public byte addSLFlag;
        [Subindex(40)]
        public ushort c1Timeout;
        [Subindex(41)]
        public byte numberToleratedDataExchange;
        [Subindex(42)]
        public byte parallelAoEServices;
        [Subindex(43)]
        public byte reactionOnNoAnswer;
        [Subindex(44)]
        public byte restartBehaviourAfterDPfault;
        [Subindex(45)]
        public byte MasterReactionAfterDPfault;
        [Subindex(46)]
        public byte ChangesOfDPInputsAfterDPfault;
        [Subindex(47)]
        public byte PKWsupported;
        [Subindex(48)]
        public byte FDLonly;
        [Subindex(49)]
        public byte WatchdogBase1ms;
        /// <summary>
        /// CycleAccessDivider starts at 1, while the other numeric fields start at zero.
        /// </summary>
        [Subindex(51)]
        public byte CycleAccessDivider = 1; 
        [Subindex(52)]
        public byte CycleAccessModulo;
        [Subindex(53)]
        public byte[] VendorSpecificReserved = new byte[25];

        /// <summary>
        /// Load reads two structs: the slave parameter data for the ident number, and the slave
        /// parameter set for most other fields. The station address is read as a separate
        /// parameter.
        /// </summary>
        public void Load(IConnector con)
        {
            ParameterSetAdapter prmSet = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            StructParameter prmParam = prmSet.ReadStruct(SlaveParams.SlavePrmData.Id);
            StructParameter param = prmSet.ReadStruct(SlaveParams.SlavePrmSet.Id);
            stationAddress = (ushort)prmSet.ReadNumber<ushort>(SlaveParams.StationAddress.Id);
            byte[] id = (byte[])prmParam.ReadArray<byte>(SlavePrmDataComponents.identNumber.Name);
            // The first two bytes of the ident number array form a big-endian value: bytes 0x08
            // and 0x0B give 8 * 256 + 11 = 2059.
            identNumber = id[0] * 256u + id[1];
            // The network flags and port get fixed zeros. networkSegmentAddress is filled from the
            // reserved component of the parameter set.
            networkFlags = 0;
            networkPort = 0;
            networkSegmentAddress = (byte[])param.ReadArray<byte>(SlavePrmComponents.reserved.Name); 
            slFlag = (byte)param.ReadNumber<byte>(SlavePrmComponents.slFlag.Name);
            slaveType = (byte)param.ReadNumber<byte>(SlavePrmComponents.slaveType.Name);
            maxDiagDataLen = (byte)param.ReadNumber<byte>(SlavePrmComponents.maxDiagDataLen.Name);
            maxAlarmLen = (byte)param.ReadNumber<byte>(SlavePrmComponents.maxAlarmLen.Name);
            maxChannelDataLength = (byte)param.ReadNumber<byte>(SlavePrmComponents.maxChannelDataLen.Name);
            diagUdpDelay = (byte)param.ReadNumber<byte>(SlavePrmComponents.diagUpdDelay.Name);

            alarmMode = (byte)param.ReadNumber<byte>(SlavePrmComponents.alarmMode.Name);
            addSLFlag = (byte)param.ReadNumber<byte>(SlavePrmComponents.addSlFlag.Name); 
            // These two fields are zeroed. Other fields after addSLFlag are left as they were
            // before the call.
            parallelAoEServices = 0;
            c1Timeout = 0;
        } 
    }

    /// <summary>
    /// Slave parameter data. Both byte arrays start empty rather than null.
    /// </summary>
    internal class SlavePrmData
    {
        public byte[] userPrmData = new byte[0];

        public byte[] defaultUserPrmData = new byte[0];
         
        public byte stationStatus;
         
        public byte wdFact1;
         
        public byte wdFact2;
         
        public byte minTsdr;
         
        public ushort identNumber;
         
        public byte group;

        /// <summary>
        /// Builds a new instance from the slave parameter data struct, or returns null when that
        /// struct does not exist.
        /// </summary>
        public static SlavePrmData Load(IConnector con)
        {
            ParameterSetAdapter prmSet = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            StructParameter prmParam = prmSet.ReadStruct(SlaveParams.SlavePrmData.Id); 
            if (prmParam.Exists)
            {
                SlavePrmData data = new SlavePrmData();
                byte[] id = (byte[])prmParam.ReadArray<byte>(SlavePrmDataComponents.identNumber.Name);
                // With fewer than two ident bytes, identNumber stays zero. Otherwise the bytes
                // combine big-endian, so {0x08, 0x0B} gives 2059.
                if (id.Length >= 2)
                {
                    data.identNumber = (ushort)(id[0] * 256 + id[1]);
                }
                data.minTsdr = (byte)prmParam.ReadNumber<byte>(SlavePrmDataComponents.minTsdr.Name);
                data.wdFact1 = (byte)prmParam.ReadNumber<byte>(SlavePrmDataComponents.wdFact1.Name);
                data.wdFact2 = (byte)prmParam.ReadNumber<byte>(SlavePrmDataComponents.wdFact2.Name);
                data.stationStatus = (byte)prmParam.ReadNumber<byte>(SlavePrmDataComponents.stationStatus.Name);
                data.group = (byte)prmParam.ReadNumber<byte>(SlavePrmDataComponents.group.Name);
                // The user parameter bytes sit in a nested struct. If that struct or its array is
                // missing, userPrmData and defaultUserPrmData stay empty.
                StructParameter userPrmData = prmParam.ReadStruct(SlavePrmDataComponents.userPrmData.Name);
                if (userPrmData.Exists)
                {
                    ArrayParameter<byte> userParameter = userPrmData.ReadArray<byte>(UsrPrmDataComponents.userParameter.Name);
                    if (userParameter.Exists)
                    {
                        data.userPrmData = (byte[])userParameter;
                        bool isDefault = false;
                        // defaultUserPrmData holds the bytes built from the parameter's declared
                        // default value, alongside the current bytes in userPrmData.
                        data.defaultUserPrmData = userParameter.Parameter.DefaultValue.CreateNumericArray<byte>(out isDefault);
                    }
                }
                return data;
            }
            return null;
        }

    }

    #endregion

}
