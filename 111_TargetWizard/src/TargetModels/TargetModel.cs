namespace TargetWizard.TargetModels
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Device;
    using CommunityToolkit.Diagnostics;
    using NetExtensions;

    /// <summary>
    /// Name and identification are required; the other text fields are optional and default as set
    /// in the constructor.
    /// </summary>
    public class TargetModel : ITargetModel
    {
        /// <summary>
        /// Initializes an instance of <see cref="TargetModel"/> class.
        /// </summary>
        /// <param name="name">The name of the model.</param>
        /// <param name="shortName">The short name of the model.</param>
        /// <param name="detailedName">The detailed name of the model.</param>
        /// <param name="identification">The identification of the model.</param>
        /// <param name="description">The description of the model.</param>
        /// <param name="category">The category of the model.</param>
        /// <param name="unavailableReason">Reason why the model is not available.</param>
        /// <param name="series">The series of the model.</param>
        /// <param name="options">Various options assigned for the model.</param>
        public TargetModel(string name, string shortName, string detailedName, IDeviceIdentification identification,
            string description, string category = null,
            string unavailableReason = null, string series = null, object[] options = null)
        {
            Guard.IsNotNullOrWhiteSpace(name, nameof(name));
            Guard.IsNotNull(identification, nameof(identification));

            this.Name = name;
            this.ShortName = shortName;
            this.DetailedName = detailedName;
            // Description and Category are never null, since null becomes an empty string;
            // ShortName, DetailedName, UnavailableReason and Series keep null as passed.
            this.Description = description ?? string.Empty;
            this.Category = category ?? string.Empty;
            this.UnavailableReason = unavailableReason;
            this.Series = series;
            this.DeviceIdentification = identification;
            // A null options array becomes empty, so Options is never null.
            options ??= System.Array.Empty<object>();
            this.Options = options.ToReadOnlyCollection();
        }

        /// <inheritdoc/>
        public string Name { get; set; }

        /// <inheritdoc/>
        public string ShortName { get; }

        /// <inheritdoc/>
        public string DetailedName { get; }

        /// <inheritdoc/>
        public IDeviceIdentification DeviceIdentification { get; }

        /// <inheritdoc/>
        public string Category { get; }

        /// <inheritdoc/>
        public string Series { get; }

        /// <inheritdoc/>
        public string UnavailableReason { get; }

        /// <inheritdoc/>
        public string Description { get; }

        /// <summary>
        /// Wrapped as a read-only collection, so adding or removing items through this list is not
        /// supported.
        /// </summary>
        public IList<object> Options { get; }
    }
}
