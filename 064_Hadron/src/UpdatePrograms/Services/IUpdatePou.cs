/*
 * Updates one named program unit, drawing its text from the given content builder.
 */
using DeviceBinding;
using DeviceBinding.Verifiers;

namespace Hadron.UpdatePrograms.Services
{
    public interface IUpdatePou
    {
        /// <summary>
        /// The content builder's binding type fixes which bindings feed the named unit.
        /// </summary>
        void Execute<TBinding>(IDeviceVerifierMasterContext context, string pouName, IGetPouContent<TBinding> getPouContent) where TBinding : IDeviceBinding;
    }

}
