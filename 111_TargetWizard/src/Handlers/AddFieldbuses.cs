/*
 * Adds fieldbus devices to the project so that they mirror the wizard XML tree. Each Fieldbus
 * element under an entry port is added below the PLC device, and each nested Fieldbus element is
 * added below the device created for its parent element, depth first.
 */
using CdsObjectsHelper.Objects;

using CodeObject;

using CommunityToolkit.Diagnostics;

using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;

using TargetWizard.Services;

namespace TargetWizard.Handlers
{
    internal class AddFieldbuses : ITargetWizardHandler
    {
        private readonly IFinder finder;
        private readonly IAddDevice addDevice;
        private readonly ITargetWizardXmlProvider xmlProvider;

        public AddFieldbuses(IFinder finder, IAddDevice addDevice, ITargetWizardXmlProvider xmlProvider)
        {
            Guard.IsNotNull(finder, nameof(finder));
            Guard.IsNotNull(addDevice, nameof(addDevice));
            Guard.IsNotNull(xmlProvider, nameof(xmlProvider));

            this.finder = finder;
            this.addDevice = addDevice;
            this.xmlProvider = xmlProvider;
        }

        public void Execute()
        {
            const string pathToEntryPortElements = "Fieldbuses/EntryPort";

            // The path is evaluated relative to WizardXml, so entry ports are found only at that
            // nesting; if none match, nothing is added.
            var entryPortElements = xmlProvider.WizardXml.XPathSelectElements(pathToEntryPortElements);
            ObjectRef plcRef = finder.PlcDeviceRef;

            foreach (XElement entryPortElement in entryPortElements)
            {
                AddFieldbusesRecursively(plcRef, entryPortElement.XPathSelectElements("Fieldbus"));
            }
        }

        /// <summary>
        /// Each element is added before its children, so the reference passed down already exists;
        /// recursion stops at elements that have no Fieldbus children.
        /// </summary>
        private void AddFieldbusesRecursively(ObjectRef parentRef, IEnumerable<XElement> fieldbusElements)
        {
            foreach (XElement fieldbusElement in fieldbusElements)
            {
                ObjectRef fieldbusRef = addDevice.Execute(parentRef, fieldbusElement);
                AddFieldbusesRecursively(fieldbusRef, fieldbusElement.XPathSelectElements("Fieldbus"));
            }
        }
    }
}
