/*
 * Carries the OriginVariable array for IVerifyOriginVariables.OriginVerified; the array reference
 * is stored as given, not copied, and only the constructor can set it.
 */
using System;

namespace Protocols.Verifiers
{
    public class OriginVerifiedEventArgs : EventArgs
    {
        public OriginVerifiedEventArgs(OriginVariable[] originVariables)
        {
            OriginVariables = originVariables;
        }

        public OriginVariable[] OriginVariables { get; private set; }
    }
}
