/*
 * A source of OriginVariable entries; BaseVerifyOriginVariable implements it and yields none by
 * default.
 */
using System.Collections.Generic;

namespace Protocols.Verifiers
{
    public interface IVerifyOriginVariable
    {
        [System.Obsolete("MULTI-TARGET.")]
        IEnumerable<OriginVariable> GetOriginVariables();
    }
}
