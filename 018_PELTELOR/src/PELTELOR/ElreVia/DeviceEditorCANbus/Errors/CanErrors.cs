/*
 * Describes CAN configuration problems as messages. Each error holds a kind, the GUID of the
 * affected object and format arguments, and derives its severity, text and page position from
 * them. LanguageModel turns these into brace-tagged message lines through the ErrorText, Severity
 * and ErrorPosition members, which subclasses override. CobIdError builds its text from the
 * providers sharing or misusing a COB-ID, TimingError picks its text by timing kind, and
 * PdoEventTimingError can also correct the offending RPDO event time.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCANbus.COBID;
using System.Linq;
using System.Diagnostics;
using System.Text;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Errors
{
    public class CanErrors
    {
        public enum CanErrorType
        {
            Baudrate,
            Timing,
            Nodeid,
            Cobid,
            HeartbeatConsuming,
            SelfreferencingHeartbeatConsumer,
            MultipleSyncProducer,
            DcfBaudrate,
            AutoSolveInfo,
            SrdoCrcError,
            RedundancyNoHeartbeat,
            SrdoMappingError,
        };
        private readonly CanErrorType _eErrorType;

        /// <summary>
        /// PosidCheckAndFix and PosidRemoteDevicePdoPage share the value 0x100000000, and
        /// PosidCobidConflict lies one above it.
        /// </summary>
        public const Int64 PosidCheckAndFix = 0x100000000; // Check and fix baudrates and eds files nothing with page turning
        public const Int64 PosidCobidConflict = 0x100000001; // COB-ID, pdo config
        public static readonly Int64 PosidSafetySrdopage = 0x200000000; // Safety SRDO page in safety editor
        public const Int64 PosidSafetyCrcpage = 0x300000000; // Crc page in safety editor
        public const Int64 PosidRemoteDeviceGeneralPage = 0x000000000; // General page in remote device editor
        public const Int64 PosidRemoteDevicePdoPage = 0x100000000; // Pdo page in remote device editor

        public object[] Params { get; } 
		
        /// <summary>
        /// Only Nodeid, Cobid and AutoSolveInfo set a position; every other kind keeps 0, which
        /// equals PosidRemoteDeviceGeneralPage.
        /// </summary>
        internal CanErrors(CanErrorType eType, Guid objectGuid, params object[] stParams)
        {
            Params = stParams;
            ObjectGuid = objectGuid;
            _eErrorType = eType;
            switch (_eErrorType)
            {
                case CanErrorType.Nodeid:
                case CanErrorType.Cobid:
                    ErrorPosition = PosidCobidConflict; //CanError treats this as pdo transmission config (PosidPdoTransmission) but here COBID only should be part of it. Fake an other page
                    break;
                case CanErrorType.AutoSolveInfo:
                    ErrorPosition = PosidRemoteDevicePdoPage;
                    break;
            }
        }

        /// <summary>
        /// The result is Warning unless the kind is listed: Nodeid, Cobid, SrdoCrcError and
        /// SrdoMappingError are errors, and AutoSolveInfo is info.
        /// </summary>
        internal virtual Severity Severity
        {
            get {
                var eSeverity = Severity.Warning;        
                switch (_eErrorType)
                {
                    case CanErrorType.Nodeid:
                        eSeverity = Severity.Error;
                        break;
                    case CanErrorType.AutoSolveInfo:
                        eSeverity = Severity.Info;
                        break;
                    case CanErrorType.Cobid:
                    case CanErrorType.SrdoCrcError:
                    case CanErrorType.SrdoMappingError:
                        eSeverity = Severity.Error;
                        break;
                    case CanErrorType.RedundancyNoHeartbeat:
                        eSeverity = Severity.Warning;
                        break;
                }
                return eSeverity;

            }
        }
        
        internal Guid ObjectGuid
        {
            get; private set;
        }

        /// <summary>
        /// Kinds without a case here, namely Timing, Cobid, SrdoCrcError and SrdoMappingError, give
        /// an empty string; the Timing and Cobid subclasses supply their own text.
        /// </summary>
        public virtual string ErrorText
        {
            get
            {
                var errormessage = string.Empty;
                switch (_eErrorType)
                {
                    case CanErrorType.Baudrate:
                        errormessage = string.Format(Strings.ErrorBaudrateNotSupported, Params[0],Params[1]);
                        // Baudrate needs at least two arguments; a third is appended after ": "
                        // only when present and non-empty.
                        if ((Params.Length > 2) && !string.IsNullOrEmpty((string) Params[2]))
                        {
                            errormessage += ": " + Params[2];
                        }
                        break;
                    case CanErrorType.MultipleSyncProducer:
                        errormessage = Strings.ErrorMultipleSyncProducer+ ": " + Params[0];
                        break;
                    case CanErrorType.HeartbeatConsuming:
                        // The whole Params array fills the placeholders, so a placeholder beyond
                        // the supplied arguments makes string.Format throw.
                        errormessage = string.Format(Strings.ErrorNoHeartbeatProducer, Params);
                        break;
                    case CanErrorType.SelfreferencingHeartbeatConsumer:
                        errormessage = string.Format(Strings.ErrorSelfReferencingConsumer, Params[0], Params[1]);
                        break;
                    case CanErrorType.Nodeid:
                        errormessage = string.Format(Strings.ErrorNodeIdDouble, Params[0]) + ": " + Params[1];
                        break;
                    case CanErrorType.DcfBaudrate:
                        errormessage = string.Format(Strings.Error_DCFBaudrateWrong, Params);
                        break;
                    case CanErrorType.AutoSolveInfo:
                        errormessage = string.Format(Strings.InfoAutoErrorSolving, Params);
                        break;
                    case CanErrorType.RedundancyNoHeartbeat:
                        errormessage = string.Format(Strings.WarningRedundancyNoHeartbeat, Params);
                        break;
                }
                return errormessage;
            }
        }

        public virtual string ErrorProviderText { get { return ErrorText; } }

        public virtual Int64 ErrorPosition { get; }

        /// <summary>
        /// Builds newline-terminated lines: the message GUID and position only for a non-empty
        /// ObjectGuid, then the severity tag with the quoted text. Positions are written in
        /// decimal, so 0x100000001 becomes "{p 4294967297 }". Other severities yield an empty
        /// string. Dollar signs are doubled before quotes are escaped, so the '$' added for a quote
        /// is not doubled again.
        /// </summary>
        public string LanguageModel
        {
            get
            {
                var strMessage = ErrorText;
                var strLanguageModel = string.Empty;

                var eType = string.Empty;
                if (Severity == Severity.Error)
                    eType = "error";
                else if (Severity == Severity.Info)
                    eType = "info";
                else if (Severity == Severity.Warning)
                    eType = "warning";
                else
                    return string.Empty;

                if (ObjectGuid != Guid.Empty)
                {
                    strLanguageModel += string.Format("{{messageguid '{0}'}}\n", ObjectGuid);
                    strLanguageModel += string.Format("{{p {0} }}\n", ErrorPosition);
                }
                // The message goes into single quotes, so a quote or dollar sign inside it is
                // escaped with '$'.
                strLanguageModel += string.Format("{{{0} '{1}' show_precompile}}\n", eType, strMessage.Replace("$", "$$").Replace("'", "$'"));
                return strLanguageModel;
            }
        }
    }

    /// <summary>
    /// Timing warning for one PDO. Its arguments are a label such as "PDO 16#1400", the PDO's event
    /// time and the cycle time.
    /// </summary>
    public class PdoEventTimingError : TimingError
    {
        private IPDO Pdo { get; }
        
        internal PdoEventTimingError(IPDO pdo, Guid objectGuid, long cycleTime) : base(
            TimingErrorType.PdoEventTime, 
            objectGuid,
            $"PDO {"16#" + pdo.CommunicationIndex.ToString("X")}", 
            pdo.EventTime.ToString(),
            cycleTime.ToString())
        {
            Pdo = pdo;
        }

        /// <summary>
        /// Places the message on the PDO page offset by the communication index, so 0x1400 gives
        /// 0x100000000 + 0x1400 = 0x100001400.
        /// </summary>
        public override long ErrorPosition => CanErrors.PosidRemoteDevicePdoPage + Pdo.CommunicationIndex;

        /// <summary>
        /// Loads the RPDO list of the device being modified, finds the entry with this PDO's
        /// communication index and rewrites its event time; if no RPDO matches, nothing is saved.
        /// </summary>
        public void FixTimingError(IDeviceObject deviceToModify, long cycleTime)
        {
            var pdoManager = new PDOManager(deviceToModify.MetaObject,false);
            var pdoList      = pdoManager.LoadPDOs(PDOType.RPDO);
            var errorPdo = pdoList.FirstOrDefault(item => item.CommunicationIndex == Pdo.CommunicationIndex);
            if (errorPdo is null)
                return;
            // The event time is multiplied by 1000 before TimingCorrector and divided by 1000
            // afterwards, so the cap 65535000 becomes 65535; integer division drops any remainder.
            errorPdo.EventTime = (uint)(TimingCorrector.GetMatchingTime((long)(errorPdo.EventTime * 1000u), cycleTime, 65535000L) 
                / 1000L);
            pdoManager.SavePDOs(PDOType.RPDO, pdoList);

        }
    }
    /// <summary>
    /// COB-ID error whose provider list starts with the affected provider; callers can append
    /// further providers through ConflictedCobIdProviders.
    /// </summary>
    public class CobIdError : CanErrors
    {

        public enum CobIdErrorType
        {
            InvalidCobId,
            DuplicateCobId,
        }

        private readonly CobIdErrorType _eType;
        public List<ICanIdProvider> ConflictedCobIdProviders { get; set; } = new List<ICanIdProvider>();
        
        internal CobIdError(CobIdErrorType eType, Guid objectGuid, ICanIdProvider affectedCanId)
            : base(CanErrorType.Cobid, objectGuid, Array.Empty<object>())
        {
            _eType = eType;
            ConflictedCobIdProviders.Add(affectedCanId);

        }

        /// <summary>
        /// Lists each provider by object name and kind, separated by ", ", and shows the first
        /// provider's CAN ID in hex. A duplicate puts the message first, as in the duplicate text
        /// for 16#181 followed by ": DevA PDO 16#1800, DevB PDO 16#1800". An invalid ID puts the
        /// list first. A provider of any other type throws InvalidOperationException.
        /// </summary>
        public override string ErrorText
        {
            get
            {
                string strMessage = string.Empty;
                Debug.Assert(ConflictedCobIdProviders.Count > 0);
                int iCount = 0;
                string strCobId = string.Format("16#{0:X}", ConflictedCobIdProviders[0].CanId);
                var objectsText = new StringBuilder();
                foreach (ICanIdProvider cp in ConflictedCobIdProviders)
                {
                    switch (cp.Type)
                    {
                        case CanIdProviderType.Pdo:
                            IPDO pdo = cp as IPDO;
                            objectsText.Append(string.Format("{0} PDO 16#{1:X}", cp.MetaObject.Name, pdo.CommunicationIndex));
                            break;
                        case CanIdProviderType.Emcy:
                            objectsText.Append(cp.MetaObject.Name + " EMCY");
                            break;
                        case CanIdProviderType.Sync:
                            objectsText.Append(cp.MetaObject.Name + " SYNC");
                            break;
                        case CanIdProviderType.Time:
                            objectsText.Append(cp.MetaObject.Name + " TIME");
                            break;
                        default:
                            throw new InvalidOperationException();
                    }
                    if (++iCount < ConflictedCobIdProviders.Count)
                        objectsText.Append(", ");
                }
                switch (_eType)
                {
                    case CobIdErrorType.InvalidCobId:
                        strMessage = string.Format("{0}: {1}", objectsText, string.Format(Strings.ErrorCobIDOutsideRange, strCobId));
                        break;
                    case CobIdErrorType.DuplicateCobId:
                        strMessage = string.Format("{0}: {1}", string.Format(Strings.ErrorDoubleCobID,strCobId), objectsText);
                        break;
                }
                return strMessage;
            }
        }

        internal override Severity Severity
        {
            get
            {
                // CompilerVersion lower than 3.5.11 does not fix outside of range
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0) &&
                    _eType == CobIdErrorType.InvalidCobId)
                    return Severity.Warning;
                // Duplicates, and invalid IDs with older compilers, fall through to the base,
                // which reports Cobid as an error.
                return base.Severity;
            }
        }
    }

    /// <summary>
    /// Timing errors always pass the base kind Timing, so the base severity is Warning and the base
    /// position 0 unless overridden; ErrorType chooses the text.
    /// </summary>
    public class TimingError : CanErrors
    {
        public enum TimingErrorType
        {
            Heartbeat,
            Nodeguarding,
            Time,
            HeartbeatConsuming,
            SyncTime,
            Srdo,
            Redundancy,
            PdoEventTime
        }

        /// <summary>
        /// Srdo has no case and yields an empty string; every other kind formats the whole Params
        /// array.
        /// </summary>
        public override string ErrorText
        {
            get
            {
                var errormessage = string.Empty;
                switch (ErrorType)
                {
                    case TimingErrorType.Heartbeat:
                        errormessage = string.Format(Strings.ErrorHeartbeatTiming, Params);
                        break;
                    case TimingErrorType.HeartbeatConsuming:
                        errormessage = string.Format(Strings.ErrorHeartbeatConsumerTiming, Params);
                        break;
                    case TimingErrorType.Nodeguarding:
                        errormessage = string.Format(Strings.ErrorNodeGuardingTiming, Params);
                        break;
                    case TimingErrorType.SyncTime:
                        errormessage = string.Format(Strings.ErrorSyncTiming, Params);
                        break;
                    case TimingErrorType.Time:
                        errormessage = string.Format(Strings.Error_TIMEIntervall, Params);
                        break;
                    case TimingErrorType.Redundancy:
                        errormessage = string.Format(Strings.WarningRedundancyHeartbeatTiming, Params);
                        break;
                    case TimingErrorType.PdoEventTime:
                        errormessage = string.Format(Strings.WarningPdoEventTime, Params);
                        break;
                }
                return errormessage;
            }
        }
        
        public TimingErrorType ErrorType { get; }

        internal TimingError(TimingErrorType eType, Guid objectGuid, params object[] astParams) : base(CanErrorType.Timing, objectGuid, astParams)
        {
            ErrorType = eType;

        }
    }
}
