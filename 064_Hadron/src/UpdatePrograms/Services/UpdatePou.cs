/*
 * Runs one POU update for a binding type: filterBindings picks bindings of TBinding from the
 * verifier context, the caller's getPouContent turns them into two values, and updatePouContent
 * receives those with the context's finder and the POU name.
 */
using DeviceBinding;
using DeviceBinding.Verifiers;
using CdsObjectsHelper.Objects;
using CommunityToolkit.Diagnostics;

namespace Hadron.UpdatePrograms.Services
{
    class UpdatePou : IUpdatePou
    {
        private readonly IFilterBindings filterBindings;
        private readonly IUpdatePouContent updatePouContent;

        /// <summary>
        /// Parameterless use gets the default FilterBindings and UpdatePouContent.
        /// </summary>
        public UpdatePou() : this(new FilterBindings(), new UpdatePouContent()) {}
        public UpdatePou(IFilterBindings filterBindings, IUpdatePouContent updatePouContent)
        {
            // Nulls fail here, so Execute never checks its dependencies.
            Guard.IsNotNull(filterBindings, nameof(filterBindings));
            Guard.IsNotNull(updatePouContent, nameof(updatePouContent));

            this.filterBindings = filterBindings;
            this.updatePouContent = updatePouContent;
        }

        public void Execute<TBinding>(IDeviceVerifierMasterContext context, string pouName, IGetPouContent<TBinding> getPouContent) where TBinding : IDeviceBinding
        {
            var finder = context.Finder;
            var deviceBindings = filterBindings.Execute<TBinding>(context);
            // pcO and pcD keep their returned order when passed on.
            var (pcO, pcD) = getPouContent.Execute(deviceBindings);
            updatePouContent.Execute(finder, pouName, pcO, pcD);
        }
    }
}
