/*
 * Reports, as a warning, a signal that does not fit into its parameter group. The text names the
 * device, the group with its PGN and the signal with its SPN, while the tooltip is a fixed
 * resource string that takes no arguments.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Errors.PGErrors
{
    internal class SignalOutOfPgMemoryError : SignalErrorBase
    {
        public SignalOutOfPgMemoryError(int nProjectHandle, Guid objectGuid, bool bCompileMessage, List<ConfigParameterGroup> pgList,
            ConfigParameterGroup pg, ConfigSignal signal) : base(nProjectHandle, objectGuid, bCompileMessage, pgList, pg, signal)
        { }

        public override Severity Severity
        {
            get { return Severity.Warning; }
        }

        public override string Text
        {
            get 
            {
                return string.Format(ErrorTexts.SignalDoesNotFitIntoPg, DeviceName, _pg.sName, _pg.uiPGN, Signal.sName, Signal.uiSPN);
            }
        }

        public override string Tooltip
        {
            get
            {
                return ErrorTexts.SignalDoesNotFitIntoPgTooltip;
            }
        }
    }
}
