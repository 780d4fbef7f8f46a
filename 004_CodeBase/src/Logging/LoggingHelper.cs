namespace CodeBase.Logging
{
    using System;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using CodeObject;
    using MasterLogging;

    /// <summary>
    /// Helper class for logging errors or events in ElreVia.
    /// </summary>
    public static class LoggingHelper
    {
        /// <summary>
        /// Returns a <see cref="LogProperty"/> that describes the application belonging to the
        /// specified <paramref name="applicationGuid"/>.
        /// </summary>
        /// <param name="applicationGuid">The application <see cref="Guid"/>.</param>
        /// <returns>A <see cref="LogProperty"/> for the specified <see cref="Guid"/>.</returns>
        public static LogProperty GetLogPropertyForApplication(this Guid applicationGuid)
        {
            // With no primary project, plc stays null and the result depends only on the Guid.
            IProject? project = AP.Deps.Engine.Projects.PrimaryProject;
            IMetaObjectStub? plc = project is null
                ? null
                : project.ToStub(applicationGuid).GetPlcDeviceFrom();

            // Order of checks: the device name wins if a PLC device is found. Otherwise Guid.Empty
            // is logged as a library, and any other Guid is logged as it is.
            return plc is not null
                ? ("target", plc.Name)
                : applicationGuid == Guid.Empty
                    ? ("is_library", true)
                    : ("application_guid", applicationGuid);
        }
    }
}
