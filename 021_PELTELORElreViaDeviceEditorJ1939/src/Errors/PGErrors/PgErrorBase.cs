/*
 * Holds the parameter group list and the affected group for group-level errors and derives the
 * message position from them. Subclasses supply only the text, severity and tooltip.
 */
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Errors.PGErrors
{
    internal abstract class PgErrorBase : J1939ErrorBase
    {
        protected readonly List<ConfigParameterGroup> _pgList;
        protected readonly ConfigParameterGroup _pg;

        public override long Position
        {
            get 
            {
                // Passing null as the signal encodes the group's own position rather than the
                // position of one of its signals.
                return MessagePositionHelper.EncodePgSignalPosition(_pgList, _pg, null);  
            }
        }

        public abstract string Tooltip { get;  }

        protected PgErrorBase(int nProjectHandle, Guid objectGuid, bool bCompileMessage,
           List<ConfigParameterGroup> pgList, ConfigParameterGroup pg) :
           base(nProjectHandle, objectGuid, bCompileMessage)
        {
            _pgList = pgList;
            _pg = pg;
        }
    }
}
