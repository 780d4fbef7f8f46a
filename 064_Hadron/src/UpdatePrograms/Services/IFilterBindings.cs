/*
 * Filters the bindings of one binding type out of a verifier context.
 */
using DeviceBinding;
using DeviceBinding.Verifiers;
using System.Collections.Generic;

namespace Hadron.UpdatePrograms.Services
{
    public interface IFilterBindings
    {
        /// <summary>
        /// TBinding selects which kind of binding comes back.
        /// </summary>
        IEnumerable<TBinding> Execute<TBinding>(IDeviceVerifierMasterContext context) where TBinding : IDeviceBinding;

    }

}
