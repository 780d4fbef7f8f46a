/*
 * Stores the parameter group list, the group and the offending signal for signal-level errors, and
 * encodes the message position from all three. Subclasses supply only the text, tooltip and
 * severity.
 */
using PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Errors.PGErrors
{
    internal abstract class SignalErrorBase : J1939ErrorBase
    {
        protected readonly List<ConfigParameterGroup> _pgList;
        protected readonly ConfigParameterGroup _pg;
        /// <summary>
        /// Exposed publicly, while the list and the group stay protected.
        /// </summary>
        public ConfigSignal Signal { get; }

        public override long Position
        {
            get
            {
                return MessagePositionHelper.EncodePgSignalPosition(_pgList, _pg, Signal);
            }
        }

        public abstract string Tooltip { get; }

        protected SignalErrorBase(int nProjectHandle, Guid objectGuid, bool bCompileMessage, 
            List<ConfigParameterGroup> pgList, ConfigParameterGroup pg, ConfigSignal signal) :
            base(nProjectHandle, objectGuid, bCompileMessage)
        {
            _pgList = pgList;
            _pg = pg;
            Signal = signal;
        }
    }
}
