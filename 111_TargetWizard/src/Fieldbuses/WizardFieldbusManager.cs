using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;

using CommunityToolkit.Diagnostics;


using System.Collections.Generic;
using System.Linq;

using TargetWizard.TargetModels;

namespace TargetWizard.Fieldbuses
{
    /// <summary>
    /// Represents a manager for getting the <see cref="IWizardFieldbus"/> by <see cref="ITargetModel"/>.
    /// </summary>
    [TypeGuid("{7E6D5C4B-3A2F-41E0-9D8C-1B2A3F4E5D6C}")]
    public class WizardFieldbusManager : IWizardFieldbusManager
    {
        /// <summary>
        /// Providers are tried in order.
        /// </summary>
        private readonly IEnumerable<IWizardFieldbusProvider> providers;

        /// <summary>
        /// Initializes a new instance of the <see cref="WizardFieldbusManager"/> class.
        /// </summary>
        public WizardFieldbusManager()
            : this(AP.Deps.TryCreateWizardFieldbusProviders())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WizardFieldbusManager"/> class.
        /// </summary>
        /// <param name="providers">The list of <see cref="IWizardFieldbusProvider"/>.</param>
        public WizardFieldbusManager(IEnumerable<IWizardFieldbusProvider> providers)
        {
            this.providers = providers ?? Enumerable.Empty<IWizardFieldbusProvider>();
        }

        /// <inheritdoc/>
        public IWizardFieldbus CreateFieldbus(ITargetModel targetModel)
        {
            // Returns null both for a null model and when no provider matches.
            if (targetModel is null)
            {
                return null;
            }

            // The first matching provider wins, so registration order decides any overlaps.
            var provider = providers.FirstOrDefault(p => p.Match(targetModel));
            return provider?.GetFieldbus(targetModel);
        }
    }
}
