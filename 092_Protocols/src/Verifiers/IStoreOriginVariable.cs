/*
 * Collects IVerifyOriginVariable sources through AddVerifyOriginVariables, which
 * BaseVerifyOriginVariable calls on itself; GetVariables is obsolete.
 */
using System.Collections.Generic;

namespace Protocols.Verifiers
{
    public interface IStoreOriginVariable
    {
        void AddVerifyOriginVariables(IVerifyOriginVariable originVariables);

        [System.Obsolete("MULTI-TARGET.")]
        IEnumerable<OriginVariable> GetVariables();
    }
}
