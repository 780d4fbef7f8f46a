/*
 * Gathers in one static class the fixed identifiers for an IEC 60870-5-104 server. These cover its
 * device and connector identity, numeric parameter ids and the property names paired with them.
 * They also cover the names of the subelements that describe each mapped data point and the slot
 * offsets of those subelements. Server-wide settings and per-client settings use separate id
 * ranges, and most per-client ids come with a matching property-name constant. The class holds no
 * mutable state; its only computed member is the list of supported types, copied once from the
 * shared type catalogue.
 */
using System.Collections.Generic;
using System.Linq;
using Iec104.Common;


namespace Iec104.Server
{
    public static class Iec104ServerCommon
    {
        public const string DeviceId = "160E 1041";
        public const string ConnectorInterfaceName = "Nexto.IEC104_SERVER";
        public const int ConnectedClientConnectorId = 1;
        public const string HelpFile = "Veltebex.Hadron.Iec104.Server.chm";

        public const string ConnectedClientModuleId = "0";

        /// <summary>
        /// Server-wide parameter ids; the per-client ids below restart at 0, so the values 0 and 1
        /// name different settings depending on which set they are read against.
        /// </summary>
        public const long ServerTcpPortParameterId           = 0;
        public const long ServerConnectionModeParameterId    = 1;

        /// <summary>
        /// The client list has its own ids above 10000: the count sits at 10000 and client
        /// parameters start at 10002, while 10001 is not assigned in this class.
        /// </summary>
        public const long ConnectedClientParameterListCountId                               = 10000;
        public const long ConnectedClientFirstParameterId                                   = 10002;

        public const long ConnectedClientPortNumberParameterId                              = 0;
        public const string ConnectedClientPortNumberPropertyName                           = "PortNumber";

        public const long ConnectedClientIPAddressParameterId                               = 1;
        public const string ConnectedClientIPAddressPropertyName                            = "IPAddress";

        public const long ConnectedClientCommonAddressAsduParameterId                       = 2;
        public const string ConnectedClientCommonAddressAsduPropertyName                    = "CommonAddressASDU";

        /// <summary>
        /// T1, T2, T3 and the parameters k and w are the standard IEC 60870-5-104 link settings: t1
        /// times out a sent or test APDU, t2 bounds the wait before acknowledging received data,
        /// and t3 is the idle time before a test frame.
        /// </summary>
        public const long ConnectedClientTimeOutSendApduParameterId                         = 3;
        public const string ConnectedClientTimeOutSendApduPropertyName                      = "TimeOutT1";

        public const long ConnectedClientTimeOutAcknowledgeParameterId                      = 4;
        public const string ConnectedClientTimeOutAcknowledgePropertyName                   = "TimeOutT2";

        public const long ConnectedClientTimeOutSendTestFrameParameterId                    = 5;
        public const string ConnectedClientTimeOutSendTestFramePropertyName                 = "TimeOutT3";
        
        /// <summary>
        /// k caps how many I-format APDUs may be outstanding without acknowledgement, and w is how
        /// many received ones trigger an acknowledgement.
        /// </summary>
        public const long ConnectedClientMaximumDifferenceParameterId                       = 6;
        public const string ConnectedClientMaximumDifferencePropertyName                    = "ParameterK";

        public const long ConnectedClientLatestAcknowledgeParameterId                       = 7;
        public const string ConnectedClientLatestAcknowledgePropertyName                    = "ParameterW";

        /// <summary>
        /// Later per-client ids are grouped by hundreds: 100s for time and command handling, 200s
        /// for events and 300 for transmission mode; 103 and 104 have no property-name constant
        /// here.
        /// </summary>
        public const long ConnectedClientEnableTimeSynchronizationParameterId               = 100;
        public const string ConnectedClientEnableTimeSynchronizationPropertyName            = "EnableTimeSynchronization";

        public const long ConnectedClientSelectOperateTimeOutParameterId                    = 101;
        public const string ConnectedClientSelectOperateTimeOutPropertyName                 = "MaximumTimeBetweenSelectAndOperate";

        public const long ConnectedClientCommandTimeOutParameterId                          = 102;
        public const string ConnectedClientCommandTimeOutPropertyName                       = "MaximumTimeToCompleteACommandExecution";

        public const long ConnectedClientUseLocalTimeParameterId                            = 103;

        public const long ConnectedClientTimeSyncCmdRecLocalTimeParameterId                 = 104;
    
        public const long ConnectedClientEnableEventsParameterId                            = 200;
        public const string ConnectedClientEnableEventsPropertyName                         = "EnableEvents";

        public const long ConnectedClientTransmissionModeParameterId                        = 300;
        public const string ConnectedClientTransmissionModePropertyName                     = "TransmissionMode";      

        /// <summary>
        /// Although named for transmission mode, this id lies in the 200 block beside the events
        /// setting rather than next to 300.
        /// </summary>
        public const long ConnectedClientTransmissionModeAnalogInputEventsParameterId       = 202;
        public const string ConnectedClientTransmissionModeAnalogInputEventsPropertyName    = "TransmissionModeAnalogInputEvents";
            

        /// <summary>
        /// Names of the subelements describing one mapped point; the three access-name entries have
        /// no offset constant below, and ObjectType is a property name rather than a subelement.
        /// </summary>
        public const string ConnectedClientValueVariableSubelement                          = "VariableName";
        public const string ConnectedClientAccessNameSubelement                             = "AccessName";
        public const string ConnectedClientIec104TypeSubelement                             = "Iec104Type";
        public const string ConnectedClientIec104TypePropertyName                           = "ObjectType";
        public const string ConnectedClientIec104IoaSubelement                              = "Iec104IOA";
        public const string ConnectedClientCounterVariableNameSubelement                    = "CounterVariableName";
        public const string ConnectedClientCounterAccessNameSubelement                      = "CounterVariableAccessName";
        public const string ConnectedClientDeadBandVariableNameSubelement                   = "DeadBandVariableName";
        public const string ConnectedClientDeadBandAccessNameSubelement                     = "DeadBandAccessName";
        public const string ConnectedClientDeadBandTypeSubelement                           = "DeadBandType";
        public const string ConnectedClientSelectRequiredSubelement                         = "SelectRequired";
        public const string ConnectedClientShortPulseSubelement                             = "ShortPulse";
        public const string ConnectedClientLongPulseSubelement                              = "LongPulse";

        /// <summary>
        /// Slot offsets within one entry, numbered 0 to 8 in the order the subelement names are
        /// declared, with the access names skipped.
        /// </summary>
        public const short ConnectedClientValueVariableOffSet                               = 0;
        public const short ConnectedClientIec104TypeOffSet                                  = 1;
        public const short ConnectedClientIec104IoaOffSet                                   = 2;
        public const short ConnectedClientCounterVariableNameOffSet                         = 3;
        public const short ConnectedClientDeadBandVariableNameOffSet                        = 4;
        public const short ConnectedClientDeadBandTypeOffSet                                = 5;
        public const short ConnectedClientSelectRequiredOffSet                              = 6;
        public const short ConnectedClientShortPulseOffSet                                  = 7;
        public const short ConnectedClientLongPulseOffSet                                   = 8;
        /// <summary>
        /// One past the last offset, so it equals the nine slots 0 to 8; adding an offset means
        /// moving this value as well.
        /// </summary>
        public const short ConnectedClientSizeOffSet                                        = 9;
        
        public const int DataLinkLayerGroupId = 0;

        public const int ApplicationLayerGroupId = 1;

        /// <summary>
        /// ToArray runs once during type initialization, so this is a read-only snapshot of the
        /// catalogue at that moment, and later changes to its source are not reflected.
        /// </summary>
        public static IReadOnlyList<int> AllServerTypes { get; } = Iec104Types.AllTypes.ToArray();
    }
}
