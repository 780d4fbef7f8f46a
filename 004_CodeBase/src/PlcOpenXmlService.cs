namespace CodeBase
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Text;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.PLCopenXML;

    /// <summary>
    /// Service for importing PLCopen XML content into a project.
    /// </summary>
    public static class PlcOpenXmlService
    {
        /// <summary>
        /// Guid of the PLC OPEN XML service.
        /// </summary>
        public static readonly Guid PLCopenXMLImportServiceGuid = new Guid("{6A91E8FB-0A23-4085-93D7-2079ACC8DF8A}");

        /// <summary>
        /// Imports plc open xml.
        /// </summary>
        /// <param name="projectHandle">Project handle.</param>
        /// <param name="parentObjetId">Parent object unique identifier.</param>
        /// <param name="plcOpenXmlFilePath">File path of the PLC Open Xml.</param>
        /// <returns>Message resultant.</returns>
        public static string Import(int projectHandle, Guid parentObjetId, string plcOpenXmlFilePath)
        {
            // The file is read through its base stream; the reader is disposed only after the
            // import has finished.
            using (StreamReader reader = new StreamReader(plcOpenXmlFilePath))
            {
                PlcOpenXmlImportReporter reporter = new PlcOpenXmlImportReporter();
                // The import service is created by its component guid.
                IPLCopenXMLImportService service = ComponentManager.Singleton.CreateInstance<IPLCopenXMLImportService>(PLCopenXMLImportServiceGuid);
                IPLCopenXMLFile file = service.Open(reader.BaseStream);

                // Every top-level object in the file is imported under the given parent, and
                // existing objects are not replaced.
                service.Import(projectHandle, parentObjetId, file, file.Objects, false, reporter);
                // Only the last error reported is returned; null means no error was reported.
                return reporter.ErrorMessage;
            }
        }

        /// <summary>
        /// Imports plc open xml.
        /// </summary>
        /// <param name="projectHandle">Project handle.</param>
        /// <param name="parentObjetId">Parent object unique identifier.</param>
        /// <param name="plcOpenXmlFile">Content of PLC Open XML.</param>
        /// <returns>Message resultant.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        [Obsolete("MULTI-TARGET.")]
        public static string ImportFBExecuteAllVFinit(int projectHandle, Guid parentObjetId, string plcOpenXmlFile)
        {
            // The XML text is encoded as UTF-8 before it is read, so the stream matches the file's
            // declared encoding only if that encoding is UTF-8.
            using (StreamReader reader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(plcOpenXmlFile))))
            {
                PlcOpenXmlImportReporter reporter = new PlcOpenXmlImportReporter();
                IPLCopenXMLImportService service = ComponentManager.Singleton.CreateInstance<IPLCopenXMLImportService>(PLCopenXMLImportServiceGuid);

                // If the service cannot be created, nothing is imported and the result is null.
                if (service != null)
                {
                    IPLCopenXMLFile file = service.Open(reader.BaseStream);

                    service.Import(projectHandle, parentObjetId, file, file.Objects, false, reporter);

                    // Fix bad linked to parent object.
                    foreach (var currentObject in file.Objects)
                    {
                        // An empty guid remains when no object has the imported name.
                        var parentGuid = new Guid();
                        // Every object in the project is scanned for each imported object. When
                        // several objects share the name, the last one found becomes the parent.
                        foreach (var metaObjectGuid in AP.Deps.ObjectMgr.GetAllObjects(projectHandle))
                        {
                            var metaObject = AP.Deps.ObjectMgr.GetObjectToRead(projectHandle, metaObjectGuid);
                            // Names are compared exactly, case included.
                            if (metaObject != null && metaObject.Name.Equals(currentObject.Name))
                            {
                                parentGuid = metaObjectGuid;
                            }
                        }

                        // Children are imported in a second call under the object found by name,
                        // so they sit under the imported object and not under the original parent.
                        if (currentObject.Children?.Length > 0)
                        {
                            service.Import(projectHandle, parentGuid, file, currentObject.Children, false, reporter);
                        }
                    }
                }

                return reporter.ErrorMessage;
            }
        }

        /// <summary>
        /// Implementation of <see cref="IPLCopenXMLImportReporter"/>.
        /// </summary>
        private class PlcOpenXmlImportReporter : IPLCopenXMLImportReporter
        {
            /// <summary>
            /// Gets the Error message.
            /// </summary>
            public string ErrorMessage { get; private set; }

            /// <summary>
            /// Gets a value indicating whether reporter is aborting.
            /// </summary>
            public bool Aborting
            {
                get
                {
                    // The import is never asked to stop, so it always runs to the end.
                    return false;
                }
            }

            /// <summary>
            /// Reports the object added.
            /// </summary>
            /// <param name="projectHandle">Project handle.</param>
            /// <param name="objectGuid">Object unique identifier.</param>
            public void ReportAdded(int projectHandle, Guid objectGuid)
            {
            }

            /// <summary>
            /// Reports the error.
            /// </summary>
            /// <param name="message">Message to report.</param>
            public void ReportError(string message)
            {
                // Each error overwrites the one before, so only the last message is kept.
                ErrorMessage = message;
            }

            /// <summary>
            /// Reports the object replaced.
            /// </summary>
            /// <param name="projectHandle">Project handle.</param>
            /// <param name="objectGuid">Object unique identifier.</param>
            public void ReportReplaced(int projectHandle, Guid objectGuid)
            {
            }

            /// <summary>
            /// Reports the object skipped.
            /// </summary>
            /// <param name="objectName">Object name skipped.</param>
            public void ReportSkipped(string objectName)
            {
            }

            /// <summary>
            /// Reports the warning.
            /// </summary>
            /// <param name="message">Message to report.</param>
            public void ReportWarning(string message)
            {
            }

            /// <summary>
            /// Resolves the conflict.
            /// </summary>
            /// <param name="projectHandle">Project handle.</param>
            /// <param name="objectGuid">Object unique identifier.</param>
            /// <returns>Conflict resolve enum.</returns>
            public ConflictResolve ResolveConflict(int projectHandle, Guid objectGuid)
            {
                // Conflicts are never resolved by this reporter; the import service decides what
                // happens on a name clash.
                return ConflictResolve.None;
            }
        }
    }
}
