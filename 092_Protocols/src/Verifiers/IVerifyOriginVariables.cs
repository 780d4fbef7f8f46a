/*
 * Raises OriginVerified with an OriginVerifiedEventArgs that carries the verified variables.
 */
using System;

namespace Protocols.Verifiers
{
    public interface IVerifyOriginVariables
    {
        event EventHandler<OriginVerifiedEventArgs> OriginVerified;
    }
}
