/*
 * Builds the fieldbus model through one method per object kind, each forwarding its arguments
 * unchanged to the matching constructor, so checks and defaults live in those constructors. The
 * objects nest, so callers build from the bottom up: slaves go into masters; masters, slaves and
 * an optional interface go into entry ports; and entry ports go into a fieldbus.
 */
using CommunityToolkit.Diagnostics;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;

using System.Collections;
using System.Collections.Generic;

namespace TargetWizard.Fieldbuses
{
    /// <summary>
    /// Represents a factory for creating wizardFieldbus instances.
    /// </summary>
    [TypeGuid("CFB8D154-F19C-4A65-A759-42C330A6A61B")]
    public class WizardFieldbusFactory : IWizardFieldbusFactory
    {
        /// <inheritdoc/>
        public IWizardFieldbusSlave CreateSlave(string displayName, IDeviceIdentification identification, string baseName = null, int? maxCount = null)
        {
            return new WizardFieldbusSlave(displayName, identification, baseName, maxCount);
        }

        /// <inheritdoc/>
        public IWizardFieldbusMaster CreateMaster(
            string displayName,
            IDeviceIdentification identification,
            IEnumerable<IWizardFieldbusSlave> slaves = null,
            string baseName = null,
            int? maxSlavesCount = null)
        {
            // In the master constructor, null slaves become an empty read-only list and a null or
            // empty base name is derived from the display name.
            return new WizardFieldbusMaster(displayName, identification, slaves, baseName, maxSlavesCount);
        }

        /// <inheritdoc/>
        public IWizardFieldbusInterface CreateInterface(string displayName, IDeviceIdentification identification, string baseName = null)
        {
            return new WizardFieldbusInterface(displayName, identification, baseName);
        }

        /// <inheritdoc/>
        public IWizardFieldbusEntryPort CreateEntryPoint(
            string displayName,
            IEnumerable<IWizardFieldbusMaster> masters,
            IEnumerable<IWizardFieldbusSlave> slaves,
            IWizardFieldbusInterface fieldbusIterface = null)
        {
            // The interface argument may be null; the entry port then simply has no interface.
            return new WizardFieldbusEntryPort(displayName, masters, slaves, fieldbusIterface);
        }

        /// <inheritdoc/>
        public IWizardFieldbus CreateFieldbus(IEnumerable<IWizardFieldbusEntryPort> entryPoints)
        {
            return new WizardFieldbus(entryPoints);
        }
    }
}
