namespace LantaLor
{
    using PELTELOR.ElreVia.Core;
    using Evsatro.DiagramEditor.Licensing;

    /// <summary>
    /// Check dependencies interface
    /// </summary>
    internal interface IDependencies
    {
        /// <summary>
        /// Gets Reference to Elrevia engine.
        /// </summary>
        IEngine Engine { get; }

        /// <summary>
        /// Gets a reference to the <see cref="ILicenseFeatures" /> class.
        /// </summary>
        ILicenseFeatures LicenseFeatures { get; }
    }
}
