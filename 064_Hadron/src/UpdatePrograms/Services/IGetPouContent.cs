/*
 * Builds interface and implementation text for one program unit from a set of bindings.
 */
using DeviceBinding;
using System.Collections.Generic;

namespace Hadron.UpdatePrograms.Services
{
    public interface IGetPouContent<TBinding> where TBinding : IDeviceBinding
    {
        (string Interface, string Implementation) Execute(IEnumerable<TBinding> deviceBindings);
    }
}
