/*
 * Wraps the engine's message service in an error-catching implementation chosen by the newest
 * message service interface the service supports.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.MessageStorage;

using static PELTELOR.ElreVia.ScriptDriverProjects.ScriptDriverProjects;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
    /// <summary>
    /// This static class contains message service implementations we use for our input/output.
    /// </summary>
    internal static class MessageServiceHandler
    {
        /// <summary>
        /// Each call creates a new wrapper around the engine's current message service.
        /// </summary>
        internal static IErrorCatchingMessageService InstallMessageService()
        {
            return CreateService(APEnvironment.Engine.MessageService);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0011:Add braces", Justification = "Clarity")]
        private static IErrorCatchingMessageService CreateService(IMessageService originalService)
        {
            // The checks run from the highest interface version down, so a service that implements
            // several gets the most capable wrapper; any other service falls back to the basic
            // wrapper.
            if (originalService is IMessageService5 s5)
                return new MessageService5Impl<IMessageService5>(s5);

            if (originalService is IMessageService4 s4)
                return new MessageService4Impl<IMessageService4>(s4);

            if (originalService is IMessageService3 s3)
                return new MessageService3Impl<IMessageService3>(s3);

            if (originalService is IMessageService2 s2)
                return new MessageService2Impl<IMessageService2>(s2);

            return new MessageServiceImpl<IMessageService>(originalService);
        }
    }
}
