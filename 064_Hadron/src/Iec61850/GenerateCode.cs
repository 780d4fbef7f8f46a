/*
 * Keeps generated IEC 61850 code in step with the project by reacting to object, compile, save,
 * login and project-switch events. The object added, modified and removing events set a pending
 * request flag, but only once a project has been loaded and only when the change touches the
 * server device, a generated task, or anything under the generated POU folder. Compile, save and
 * login then consume that flag through Generate61850CodeIfRequested. That method runs the generate
 * command when a server device exists, and otherwise deletes the generated folder and tasks.
 * Handlers are attached only after all system instances are created, and renames of generated
 * objects are refused.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase.Extensions;
using CodeBase.Guids;
using CodeObject;


namespace Hadron.Iec61850
{
    [TypeGuid("{F0768B27-CDFB-4BAD-AF4B-68C5AD3E7CDD}")]
    [SystemInterface("Hadron.Iec61850.GenerateCode")]
    public class GenerateCode
    {
        #region Constructors.

        public GenerateCode()
        {
            // The constructor only defers the setup; every other subscription is made in
            // OnAllSystemInstancesCreated once that event fires.
            ComponentManager.Singleton.AllSystemInstancesCreated += OnAllSystemInstancesCreated;
        }

        #endregion

        #region Properties.

        /// <summary>
        /// Scans every object of the primary project and returns the first stub that
        /// IsIec61850ServerDevice accepts. It returns null when there is no primary project or no
        /// such device, and the scan is linear in project size on every read.
        /// </summary>
        [Obsolete("MULTI-TARGET.")]
        public static IMetaObjectStub Iec61850ServerInstance
        {
            get
            {
                var project = AP.Deps.Engine.Projects.PrimaryProject;
                if (project != null)
                {
                    var projectHandle = project.Handle;
                    return AP.Deps.ObjectMgr.GetAllObjects(project.Handle)
                        .Select(objectGuid => new
                        {
                            objectGuid,
                            mos = AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid)
                        })
                        .Where(a => IsIec61850ServerDevice(a.mos))
                        .Select(a => a.mos)
                        .FirstOrDefault();
                }

                return null;
            }
        }

        #endregion

        #region Methods.

        #region Static methods.

        [SuppressMessage("Microsoft.Performance", "CA1825:AvoidZeroLengthArrayAllocations",
            Justification = "Existent code will not be changed, only avoid this implementation in future code.")]
        private static void GenerateIec61850Code()
        {
            AP.Deps.Engine.CommandManager.As<ICommandManager2>()
                .ExecuteCommand(CommandGuids.Iec61850GenerateCodeCommand, new string[0]);
        }

        [Obsolete("MULTI-TARGET.")]
        private static void RemoveIec61850Code()
        {
            var primaryProject = AP.Deps.Engine.Projects.PrimaryProject;
            var projectHandle = primaryProject.Handle;

            var projectStructure = AP.Deps.ObjectMgr.GetProjectStructure(projectHandle) as IProjectStructure6;
            foreach (var folderNode in projectStructure.FindNode(primaryProject.ActiveApplication, true).GetNodes())
            {
                if (IsIec61850Folder(folderNode))
                {
                    projectStructure.RemoveNodes(new[] { folderNode });
                    break;
                }
            }

            // Objects for which ExistsObject is false are filtered out before their stubs are
            // requested.
            var iec61850Tasks = AP.Deps.ObjectMgr.GetAllObjects(projectHandle)
                .Where(objectGuid => AP.Deps.ObjectMgr.ExistsObject(projectHandle, objectGuid))
                .Where(objectGuid => IsIec61850GeneratedTask(AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid)));

            foreach (var iec61850Task in iec61850Tasks)
            {
                AP.Deps.ObjectMgr.RemoveObject(projectHandle, iec61850Task);
            }
        }

        /// <summary>
        /// The folder is matched by its display name, case-insensitively. For that reason
        /// OnObjectRenaming also refuses to rename the folder itself, since IsIec61850GeneratedCode
        /// matches the folder node.
        /// </summary>
        private static bool IsIec61850Folder(IPSNode node)
            => node.IsFolder && node.GetName(false).Equals("IEC61850 Generated POUs", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Only device objects qualify. The first IDeviceProperty among the stub's properties
        /// supplies the identification, and the device counts as the server only when its Id equals
        /// the fixed string. The result is false when no property is a device property.
        /// </summary>
        private static bool IsIec61850ServerDevice(IMetaObjectStub mos)
        {
            if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
            {
                IDeviceIdentification deviceIdentification = mos.Properties.Select(property => new
                     {
                         property,
                         deviceProperty = property as IDeviceProperty
                     })
                     .Where(a => a.deviceProperty != null).Select(a => a.deviceProperty.DeviceIdentification)
                     .FirstOrDefault();

                if (deviceIdentification is not null
                    && deviceIdentification.Id == "160E 0001")
                {
                    return true;
                }
            }

            return false;
        }

        private static bool IsIec61850GeneratedTask(int projectHandle, Guid objectGuid)
            => IsIec61850GeneratedTask(AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid));

        /// <summary>
        /// Generated tasks are recognized only by the IEC61850Task name prefix, case-insensitively,
        /// so an object named IEC61850TaskMain counts as generated too.
        /// </summary>
        private static bool IsIec61850GeneratedTask(IMetaObjectStub mos)
            => mos.Name.StartsWith("IEC61850Task", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Walks from the object's node up through ParentNode until it meets the generated folder
        /// (true) or runs past the root (false). The folder node itself counts, and a null FindNode
        /// result gives false.
        /// </summary>
        private static bool IsIec61850GeneratedCode(int projectHandle, Guid objectGuid)
        {
            var node = AP.Deps.ObjectMgr.GetProjectStructure(projectHandle).As<IProjectStructure6>()
                    .FindNode(objectGuid, true);
                
            while (node != null)
            {
                if (IsIec61850Folder(node))
                {
                    return true;
                }

                node = node.ParentNode;
            }

            return false;
        }

        #endregion

        #region Instance methods.

        [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1001:CommasMustBeSpacedCorrectly",
            Justification = "TODO: Fix and remove this when possible.")]
        private void OnAllSystemInstancesCreated(object sender, EventArgs e)
        {
            AP.Deps.EventMgr.BeforeCompile += OnBeforeCompile;
            AP.Deps.OnlineMgr.BeforeApplicationLogin += OnBeforeApplicationLogin;
            AP.Deps.ObjectMgr.ObjectAdded += OnObjectAdded;
            AP.Deps.ObjectMgr.ObjectModified += OnObjectModified;
            AP.Deps.ObjectMgr.ObjectRemoving += OnObjectRemoving;
            AP.Deps.ObjectMgr.ObjectRenaming += OnObjectRenaming;
            AP.Deps.ObjectMgr.ProjectSaving += OnProjectSaving;

            var commandManager = AP.Deps.Engine.CommandManager.As<ICommandManager7>();
            (commandManager as ICommandManager3).CommandExecuting += 
                (object s, CommandExecutingEventArgs args) => UpdateLoginCommandState(args, true);
            (commandManager as ICommandManager3).CommandExecuted += 
                (object s, CommandExecutedEventArgs args) => UpdateLoginCommandState(args, false);
            commandManager.CommandRaisedException += 
                (object s, CommandExceptionEventArgs args) => UpdateLoginCommandState(args, false);

            AP.Deps.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
        }

        private void UpdateLoginCommandState(AbstractCommandExecutionEventArgs e, bool value)
        {
            if (e.CommandGuid == CommandGuids.LoginActiveApplicationCommandGuid)
            {
                _isOverLoginCommand = value;
            }
        }

        /// <summary>
        /// _isProjectLoaded becomes true only on a switch from no project to a project. A switch
        /// between two projects, or closing the project, sets it false, which blocks later
        /// requests. Closing (newProject null) also drops any pending request.
        /// </summary>
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            _isProjectLoaded = oldProject == null && newProject != null;
            _requestGenerateCode &= newProject != null;
        }

        private void OnObjectAdded(object sender, ObjectEventArgs e) => EvaluateIfRequestGenerateCode(e.ProjectHandle, e.ObjectGuid);

        /// <summary>
        /// ORs into the flag, so one qualifying change keeps the request alive until
        /// Generate61850CodeIfRequested consumes it. Changes to the server device made while the
        /// login command is executing do not raise a request by themselves.
        /// </summary>
        private void EvaluateIfRequestGenerateCode(int projectHandle, Guid objectGuid)
        {
            var plcDeviceIdentification = Stubber.ToStub(AP.PrimaryProject, objectGuid).GetPlcDeviceIdentificationFrom();
            if (AP.NextoHX.Looks.Target.IsDevice(plcDeviceIdentification))
            {
                var mos = AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
                _requestGenerateCode |= _isProjectLoaded 
                    && ((IsIec61850ServerDevice(mos) && !_isOverLoginCommand) || IsIec61850GeneratedCode(projectHandle, objectGuid) || IsIec61850GeneratedTask(mos));
            }
        }

        private void OnObjectModified(object sender, ObjectModifiedEventArgs e) => EvaluateIfRequestGenerateCode(e.ProjectHandle, e.ObjectGuid);

        private void OnObjectRemoving(object sender, ObjectCancelEventArgs e) => EvaluateIfRequestGenerateCode(e.ProjectHandle, e.ObjectGuid);

        /// <summary>
        /// Generated tasks and anything under the generated folder are recognized by name, so a
        /// rename would stop them being found. The rename is cancelled with a localized exception
        /// instead.
        /// </summary>
        private void OnObjectRenaming(object sender, ObjectRenamingEventArgs e)
        {
            var plcDeviceIdentification = Stubber.ToStub(AP.PrimaryProject, e.ObjectGuid).GetPlcDeviceIdentificationFrom();
            if (AP.NextoHX.Looks.Target.IsDevice(plcDeviceIdentification) 
                && (IsIec61850GeneratedCode(e.ProjectHandle, e.ObjectGuid) || IsIec61850GeneratedTask(e.ProjectHandle, e.ObjectGuid)))
            {
                e.Cancel(new Exception(Strings.Iec61850GenerateCode_CannotRename));
            }
        }

        /// <summary>
        /// Compiling an application on a matching PLC flushes the pending request before the build.
        /// </summary>
        private void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            var plcDeviceIdentification = Stubber.ToStub(AP.PrimaryProject, e.ApplicationGuid).GetPlcDeviceIdentificationFrom();
            if (AP.NextoHX.Looks.Target.IsDevice(plcDeviceIdentification))
            {
                Generate61850CodeIfRequested();
            }
        }

        private void OnProjectSaving(object sender, ProjectSavingEventArgs e)
        {
            // Saving flushes the request when any PLC in the project passes the target check, not
            // only the PLC whose objects changed.
            if (CodeObject.Finder.GetAllPlcsDevices().Where(device => AP.NextoHX.Looks.Target.IsDevice(device.GetPlcDeviceIdentificationFrom()))
                .Any())
            {
                Generate61850CodeIfRequested();
            }
        }

        private void OnBeforeApplicationLogin(object sender, OnlineCancelEventArgs e)
        {
            var plcDeviceIdentification = Stubber.ToStub(AP.PrimaryProject, e.ObjectGuid).GetPlcDeviceIdentificationFrom();
            if (!AP.NextoHX.Looks.Target.IsDevice(plcDeviceIdentification))
            {
                return;
            }

            var server = Iec61850ServerInstance;
            if (server != null)
            {
                // The server's open editor is saved first so its pending edits reach the object
                // before generation. Save runs only when an editor is open. With no server device,
                // the pending request is left for compile or save to handle.
                AP.Deps.Engine.EditorManager.GetCurrentEditor(server.ProjectHandle, server.ObjectGuid)?.Save(true);
                Generate61850CodeIfRequested();
            }
        }

        /// <summary>
        /// Consumes the flag by generating when a server device exists and otherwise removing
        /// leftover generated code. The flag is cleared even when there is no primary project, so a
        /// request made then is dropped.
        /// </summary>
        [Obsolete("MULTI-TARGET.")]
        private void Generate61850CodeIfRequested()
        {
            if (_requestGenerateCode)
            {
                if (AP.Deps.Engine.Projects.PrimaryProject != null)
                {
                    if (Iec61850ServerInstance != null)
                    {
                        GenerateIec61850Code();
                    }
                    else
                    {
                        RemoveIec61850Code();
                    }
                }

                _requestGenerateCode = false;
            }
        }

        #endregion

        /// <summary>
        /// Set by object events; cleared only here or by a switch to no project.
        /// </summary>
        private bool _requestGenerateCode;
        /// <summary>
        /// Gates every request; true only after a switch from no project to a project.
        /// </summary>
        private bool _isProjectLoaded;
        /// <summary>
        /// True between the login command's executing event and its executed or exception event.
        /// </summary>
        private bool _isOverLoginCommand;

        #endregion
    }
}
