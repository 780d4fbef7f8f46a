/*
 * Appends a TargetModel built from each AddModel call to a list that the caller supplies. The list
 * is shared rather than copied, so each added model shows up in the caller's list at once. The
 * builder keeps no other state.
 */
namespace TargetWizard.TargetModels
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Device;
    using CommunityToolkit.Diagnostics;

    public class TargetWizardModelsBuilder : ITargetWizardModelsBuilder
    {
        private readonly IList<ITargetModel> models;

        /// <summary>
        /// Initializes an instance of <see cref="TargetWizardModelsBuilder"/>.
        /// </summary>
        /// <param name="models">Represents where models should be added.</param>
        public TargetWizardModelsBuilder(IList<ITargetModel> models)
        {
            Guard.IsNotNull(models, nameof(models));

            this.models = models;
        }

        /// <inheritdoc/>
        public void AddModel(string name, string shortName, string detailedName,
            IDeviceIdentification identification, string description, string category = null,
            string unavailableReason = null, string series = null, object[] options = null)
        {
            // These are the same checks the TargetModel constructor makes. A blank name or a null
            // identification throws here, before anything is built, so the list is left unchanged.
            Guard.IsNotNullOrWhiteSpace(name, nameof(name));
            Guard.IsNotNull(identification, nameof(identification));

            var model = new TargetModel(name, shortName, detailedName, identification,
                description, category, unavailableReason, series, options);
            this.models.Add(model);
        }
    }
}
