/*
 * Creates I/O configuration targets that carry a family number and its configuration names
 * unchanged. The factory is registered under the IoConfigurationVickieFactory system interface and
 * a fixed type GUID.
 */
using PELTELOR.ElreVia.Core.Components;

namespace Evsatro.DiagramEditor.Wizard.IoConfiguration
{
    /// <summary>
    /// Creates the I/O configuration of a family whose modules are Vickie devices.
    /// </summary>
    [TypeGuid("{6B0E2C47-3F1A-4D8E-9C55-2A7D1E4B8F13}")]
    [SystemInterface("IoConfigurationVickieFactory")]
    internal class IoConfigurationVickieFactory : IIoConfigurationVickieFactory
    {
        public IIoConfigurationTarget CreateIoConfigurationTarget(int family, string[] configurationNames)
            => new IoConfigurationVickieTarget(family, configurationNames);

        /// <summary>
        /// Immutable after construction. It keeps the caller's array reference, so later changes to
        /// that array show through ConfigurationNames.
        /// </summary>
        private class IoConfigurationVickieTarget : IIoConfigurationTarget
        {
            public IoConfigurationVickieTarget(int family, string[] configurationNames)
            {
                Family = family;
                ConfigurationNames = configurationNames;
            }

            public int Family { get; }

            public string[] ConfigurationNames { get; }
        }
    }
}
