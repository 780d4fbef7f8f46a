/*
 * Plain data holders describe CANopen service requests and results: NMT, emergency subscription
 * and reading, SDO transfers and PDO exchange. Each class has no behaviour and carries a
 * byServiceType with its own default (0 for NMT, 1 for both emergency classes, 2 for SDO, 3 for
 * PDO) plus a target byNodeId.
 */
using System;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// CanOpen NMT Services
    /// </summary>
    public class CANopenNMTService
    {
        public byte byServiceType { get; set; }
        public byte byNodeId                  { get; set; }
        public CanOpenNmtTypes nmtType            { get; set; } 
    }

    /// <summary>
    /// CanOpen Emergency Messages
    /// </summary>
    public class CANopenEmergencySubscribeService
    {
        public byte byServiceType { get; set; } = 1;
        public byte byNodeId                  { get; set; }
        public UInt16 uiEmcyCANId              { get; set; } 
    }

    /// <summary>
    /// CanOpen Emergency Read Messages
    /// </summary>
    public class CANopenEmergencyReadService
    {
        /// <summary>
        /// This uses the same default as the subscribe class, so the service type alone does not
        /// tell a read from a subscription.
        /// </summary>
        public byte byServiceType { get; set; } = 1;
        public byte byNodeId                        { get; set; }
        public UInt16 uiEmergencyErrorCode            { get; set; }
        public byte byErrorRegister                 { get; set; }
        /// <summary>
        /// It starts as a five-byte buffer, but the setter accepts an array of any length or null.
        /// </summary>
        public byte[] abyManufacturerSpecificErrorCode { get; set; } = new byte[5];
        
    }

    /// <summary>
    /// Service for reading a value from the master with SDO protocoll
    /// </summary>
    public class CANopenSDOService
    {
        public byte byServiceType { get; set; } = 2;
        public byte byNodeId                  { get; set; }
        public UInt16 uiSdoTransmitId           { get; set; }
        public UInt16 uiSdoReceiveId            { get; set; }
        public CANopenSdoCommands sdoCommand              { get; set; }
        public UInt16 uiIndex                   { get; set; }
        public byte bySubIndex                { get; set; }
        public UInt16 uiCompleteDataSize        { get; set; }
        /// <summary>
        /// With byPacketSize this marks one slice of uiCompleteDataSize, so a slice holds at most
        /// 255 bytes and a whole transfer at most 65535.
        /// </summary>
        public UInt16 uiPacketOffset            { get; set; }
        public byte byPacketSize              { get; set; }
        /// <summary>
        /// Without an initializer this is null until set, unlike the PDO buffer.
        /// </summary>
        public byte[] byData                    { get; set; }
    }

    /// <summary>
    /// CAN open Service for PDO
    /// </summary>
    public class CANopenPDOService
    {
        public byte byServiceType                       { get; set; } = 3;
        public byte byNodeId                            { get; set; }
        public UInt16 uiPdoId                             { get; set; }
        public CanOpenPdoCommands pdoCommand                    { get; set; }
        /// <summary>
        /// It starts as eight bytes, but the setter accepts any length.
        /// </summary>
        public byte[] byData                            { get; set; } = new Byte[8];
    }
}
