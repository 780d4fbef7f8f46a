using CodeBase.Messages;
using CodeObject;
using MemoryConsumption;
using MemoryConsumption.Enums;
using System;
using System.Linq;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace MemoryConsumption.CompilationMessage
{
    /// <summary>
    /// Manages the Memory Consumption Calculation After Compile.
    /// </summary>
    [TypeGuid("{AC56F99C-6E95-4EC3-8A83-73B0846CF4BA}")]
    [SystemInterface("CompilationMessageManager")]
    public class CompilationMessageManager : ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Handle the OnAllSystemInstancesAvailable for Compilation message.
        /// Sets up the event handler for After Compile.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            // The subscription is made here rather than in a constructor because the event manager
            // is only reachable once all system instances exist; nothing unsubscribes, so the
            // handler lives as long as the tool.
            AP.Deps.EventMgr.AfterCompile += this.OnAfterCompile;
        }

        /// <summary>
        /// Handle after compilation for memory consumption feature.
        /// When any constraint enables the memory consumption feature for the device of the compiled application,
        /// writes an information message to the compiler message window.
        /// </summary>
        /// <param name="sender">Object which stores the handler of compile events</param>
        /// <param name="e">eventargs containing information on the state of the current project</param>
        public void OnAfterCompile(object sender, CompileEventArgs e)
        {
            // The stub is resolved from the primary project handle, so only applications of the
            // primary project are looked up here.
            IMetaObjectStub application = CodeObject.Stubber.ToStub(AP.PrimaryProject.Handle, e.ApplicationGuid);

            /* Determine the device the application runs on */
            var plcDevIdent = CodeObject.Finder.GetPlcDeviceIdentificationFrom(application);

            // Any single constraint returning true is enough; with no registered constraints Any
            // yields false and no message is posted.
            var shouldEnableAnyFeature = AP.Deps.MemoryConsumptionConstraints.Any(constraints => constraints.ShouldEnableMemoryConsumptionFeature(plcDevIdent));
            if (shouldEnableAnyFeature)
            {
                // The message is attached to the target device rather than the application, so it
                // appears under the device in the message view.
                IMetaObjectStub targetDevice = AP.NextoSystem.GetTargetDeviceFrom(application);
                // One message is added per compile of a qualifying application; repeated builds
                // add it again each time.
                CompilationMessageStore.AddMessage(new CompilationMessage(
                    targetDevice.ProjectHandle,
                    targetDevice.ObjectGuid,
                    Resources.Strings.CompileMessage, 
                    Severity.Information));
            }
        }

    }

    /// <summary>
    /// The message for the Compilation, shown at the end of the compile info window.
    /// </summary>
    public class CompilationMessage : IMessage
    {
        /// <summary>
        /// Constrcting compilation message.
        /// </summary>
        /// <param name="projectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <param name="text"></param>
        /// <param name="severity"></param>
        public CompilationMessage(int projectHandle, Guid objectGuid, string text, Severity severity)
        {
            this.ProjectHandle = projectHandle;
            this.ObjectGuid = objectGuid;
            this.Text = text;
            this.Severity = severity;
            // Position, offset and length are zero because the message points at no source
            // location, only at the device object.
            this.Position = 0;
            this.PositionOffset = 0;
            this.Length = 0;
        }

        /// <summary>
        /// Gets the Project Handle.
        /// </summary>
        public int ProjectHandle { get; private set; }
        /// <summary>
        /// Gets the Object Guid.
        /// </summary>
        public Guid ObjectGuid { get; private set; }
        /// <summary>
        /// Gets the position value.
        /// </summary>
        public long Position { get; private set; }
        /// <summary>
        /// Gets the Position Offset.
        /// </summary>
        public short PositionOffset { get; private set; }
        /// <summary>
        /// Gets the Length.
        /// </summary>
        public short Length { get; private set; }
        /// <summary>
        /// Gets the text, for the message.
        /// </summary>
        public string Text { get; private set; }
        /// <summary>
        /// Get the severity.
        /// </summary>
        public Severity Severity { get; private set; }
    }
}
