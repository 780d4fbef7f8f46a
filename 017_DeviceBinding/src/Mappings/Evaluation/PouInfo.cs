namespace DeviceBinding.Mappings.Evaluation
{
    using PELTELOR.ElreVia.Core.LanguageModel;

    /// <summary>
    /// Provides information if an identifier name specifies a POU name
    /// or a variable.
    /// </summary>
    internal class PouInfo
    {
        /// <summary>
        /// Gets or sets the variable information.
        /// </summary>
        /// <value>
        /// The variable delcaration information. <c>Null</c> if the <see cref="Signature"/> is valid.
        /// </value>
        public IVariable Variable { get; set; }

        /// <summary>
        /// Gets or sets the signature information of the POU.
        /// </summary>
        /// <value>
        /// The signature information. <c>Null</c> if the <see cref="Variable"/> is valid.
        /// </value>
        public ISignature Signature { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is ambiguous.
        /// </summary>
        /// <value>
        /// <c>True</c> if this instance is ambiguous; otherwise, <c>false</c>.
        /// </value>
        public bool IsAmbiguous { get; set; }
    }
}
