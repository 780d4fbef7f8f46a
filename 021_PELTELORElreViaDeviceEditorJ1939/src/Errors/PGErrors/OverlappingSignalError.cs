/*
 * Produces a warning for a signal that overlaps other signals, which are passed in as a list at
 * construction. Both the text and the tooltip choose a single-overlap or a multi-overlap format
 * depending on the list's length. The position comes from SignalErrorBase through the group list,
 * the group and the signal.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Errors.PGErrors
{
    internal class OverlappingSignalError : SignalErrorBase
    {
        /// <summary>
        /// Must hold at least one signal, because an empty list reaches the multi-overlap branch
        /// and reading element 0 throws.
        /// </summary>
        private readonly List<ConfigSignal> _overlappingSignals;
        public OverlappingSignalError(int nProjectHandle, Guid objectGuid, bool bCompileMessage, List<ConfigParameterGroup> pgList,
            ConfigParameterGroup pg, ConfigSignal signal, List<ConfigSignal> overlappingSignals) : base(nProjectHandle, objectGuid, bCompileMessage, pgList, pg, signal)
        {
            _overlappingSignals = overlappingSignals;
        }

        public override Severity Severity
        {
            get { return Severity.Warning; }
        }

        public override string Text
        {
            get
            {
                // With exactly one overlap, that signal's name and SPN are shown. Otherwise only
                // the first signal is named and the rest are counted; for example, three
                // overlapping signals give the first one plus 2.
                if (_overlappingSignals.Count == 1)
                {
                    return string.Format(ErrorTexts.OverlappingSignals, DeviceName, _pg.sName, _pg.uiPGN, Signal.sName, Signal.uiSPN, _overlappingSignals[0].sName, _overlappingSignals[0].uiSPN);
                }
                return string.Format(ErrorTexts.MultipleOverlappingSignals, DeviceName, _pg.sName, _pg.uiPGN, Signal.sName, Signal.uiSPN, _overlappingSignals[0].sName, _overlappingSignals[0].uiSPN, _overlappingSignals.Count - 1);
            }
        }

        public override string Tooltip
        {
            get {
                if (_overlappingSignals.Count == 1)
                {
                    return string.Format(ErrorTexts.OverlappingSignalsTooltip, _overlappingSignals[0].sName, _overlappingSignals[0].uiSPN);
                }
                return string.Format(ErrorTexts.MultipleOverlappingSignalsTooltip, _overlappingSignals[0].sName, _overlappingSignals[0].uiSPN, _overlappingSignals.Count - 1);
            }
        }
    }
}
