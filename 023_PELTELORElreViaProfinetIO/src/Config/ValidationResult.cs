/*
 * Holds one validation finding: the object guid, message, submodule number, position and severity.
 * The three shorter constructors chain to the full one, filling submodule number 0 and severity
 * Error for what they leave out.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// One finding of a validator: the object, the message and the setting it concerns.
    /// </summary>
    internal class ValidationResult
    {
        internal Guid objectGuid;
        internal string message;
        /// <summary>
        /// 0 when a constructor got none; TopologyConfigControl picks results for a port row by
        /// equality with the port's portSubmoduleNr.
        /// </summary>
        internal int submoduleNr;
        internal ValidationPos position;
        /// <summary>
        /// Error unless given; MRPConfigViewModel passes Warning.
        /// </summary>
        internal Severity severity;

        internal ValidationResult(Guid objectGuid, string message, ValidationPos position)
            : this(objectGuid, message, 0, position, Severity.Error)
        {
        }

        internal ValidationResult(Guid objectGuid, string message, ValidationPos position, Severity severity)
            : this(objectGuid, message, 0, position, severity)
        {
        }

        internal ValidationResult(Guid objectGuid, string message, int submoduleNr, ValidationPos position)
            : this(objectGuid, message, submoduleNr, position, Severity.Error)
        {
        }

        internal ValidationResult(Guid objectGuid, string message, int submoduleNr, ValidationPos position, Severity severity)
        {
            this.objectGuid = objectGuid;
            this.message = message;
            this.submoduleNr = submoduleNr;
            this.position = position;
            this.severity = severity;
        }
    }
}
