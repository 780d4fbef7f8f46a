/*
 * Returns the context's bindings of the requested type that the context reports no error for. LINQ
 * evaluates the sequence lazily, each time it is enumerated.
 */
namespace Hadron.UpdatePrograms.Services;

using DeviceBinding;
using DeviceBinding.Verifiers;
using System.Collections.Generic;
using System.Linq;

internal class FilterBindings : IFilterBindings
{
    public IEnumerable<TBinding> Execute<TBinding>(IDeviceVerifierMasterContext context)
        where TBinding : IDeviceBinding
    {
        return context.GetAllDeviceBindings().OfType<TBinding>().Where(binding => context.HasError(binding) == false);
    }
}
