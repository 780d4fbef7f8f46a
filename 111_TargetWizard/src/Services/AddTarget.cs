using System;
using System.Xml.Linq;

using PELTELOR.ElreVia.Core.Components;

using CodeObject;
using CommunityToolkit.Diagnostics;
using DependencyInjection.Services;

using Utility.Xml;

namespace TargetWizard.Services
{
    /// <summary>
    /// Adds the wizard's target to the project as its device, then runs the wizard handlers in a
    /// scope that refers to that device and reads the same wizard document.
    /// </summary>
    [TypeGuid("{A76EDF74-15AE-43CD-A162-06F626BCC5C6}")]
    internal class AddTarget : IAddTarget
    {
        private readonly IAddDevice addDevice;
        private readonly IRunReferencedScope runReferencedScope;
        private readonly ITargetWizardXmlMonitorSetting monitor;

        public AddTarget()
            : this(AP.Deps.AddDevice, AP.Deps.RunReferencedScope, AP.Deps.TargetWizardXmlMonitorSetting)
        {
        }

        public AddTarget(IAddDevice addDevice, IRunReferencedScope runReferencedScope, ITargetWizardXmlMonitorSetting monitor)
        {
            Guard.IsNotNull(addDevice, nameof(addDevice));
            Guard.IsNotNull(runReferencedScope, nameof(runReferencedScope));
            Guard.IsNotNull(monitor, nameof(monitor));

            this.addDevice = addDevice;
            this.runReferencedScope = runReferencedScope;
            this.monitor = monitor;
        }

        /// <summary>
        /// The document's root holds the Target element the target page writes; the monitor gives
        /// the document to the other plug-ins while the handlers run and when the project is completed.
        /// </summary>
        public ObjectRef Execute(int projectHandle, XDocument wizardXmlDoc)
        {
            Guard.IsNotNull(wizardXmlDoc, nameof(wizardXmlDoc));

            XElement wizardXml = wizardXmlDoc.Root;
            ObjectRef targetRef = addDevice.Execute(new ObjectRef(projectHandle, Guid.Empty), XmlReader.GetElement(wizardXml, "Target"));
            monitor.Setup(wizardXml);
            runReferencedScope.Execute(targetRef, services =>
            {
                services.GetService<ITargetWizardXmlProvider>().WizardXml = wizardXml;
                foreach (ITargetWizardHandler handler in services.GetService<ITargetWizardHandler[]>())
                {
                    handler.Execute();
                }
            });
            monitor.SendWizardProjectCompleted(this);
            return targetRef;
        }
    }
}
