/*
 * Subscribes to project, object and command events and keeps MMS client SCL state in step with
 * them. A primary project switch clears the SCL cache, and removing a matching device sets the SCL
 * update flag. Modifying an IED refreshes its update status. Adding a client saves its network
 * address, and adding an external file with a GUID-shaped name under a controller with an MMS
 * client records that name on the client. Before the login command runs, login is cancelled if the
 * active application has a client but no SCD file, or if an SCL update is pending.
 */
using System;
using System.Globalization;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ExternalFileObject;
using CodeObject;
using CodeBase.Guids;
using System.Linq;

namespace MMS.Client.Verifiers
{
    [TypeGuid("{556E5BFE-C771-4225-A6A0-D634421D5CDB}")]
    [SystemInterface("MMS.Client.Verifiers")]
    public class ExternalFileVerifier : ISystemInstanceRequiresInitialization
    {
        public void OnAllSystemInstancesAvailable()
        {
            AP.Deps.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
            AP.Deps.ObjectMgr.ObjectRemoved += OnObjectRemoved;
            AP.Deps.ObjectMgr.ObjectModified += OnObjectModified;
            AP.Deps.ObjectMgr.ObjectAdded += OnObjectAdded;
            ((ICommandManager7)AP.Deps.Engine.CommandManager).CommandExecuting += CommandMgrCommandExecuting;
        }

        private void OnPrimaryProjectSwitched(PELTELOR.ElreVia.Core.IProject oldProject, PELTELOR.ElreVia.Core.IProject newProject)
        {
            // Cached SCL data belongs to the old project, so it is discarded on every switch.
            AP.Deps.SCLProvider.ClearSclCache();
        }

        private void OnObjectRemoved(object sender, PELTELOR.ElreVia.Core.Objects.ObjectRemovedEventArgs e)
        {
            // Null-conditional access tolerates missing event data, and objects that are not
            // devices are ignored.
            var removedObject = e?.MetaObject?.Object as IDeviceObject;
            if (removedObject is null)
                return;

            if (!Devicer.IsDevice(removedObject.DeviceIdentification, MmsConstants.IedDeviceType, MmsConstants.ClientDeviceType))
                return;

            // This only raises the flag; the login check in CommandMgrCommandExecuting blocks
            // login while the flag stays set.
            AP.Deps.UpdateSCL.NeedUpdate = true;
        }

        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            IMetaObjectStub stub = e.ProjectHandle.ToStub(e.ObjectGuid);
            if (!Devicer.IsDevice(stub, MmsConstants.IedDeviceType))
                return;

            AP.Deps.RefreshSclUpdateStatus.Execute(stub);
        }

        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            // Both steps run for every added object, and each returns early when the object does
            // not concern it.
            var objectAddedStub = e.ProjectHandle.ToStub(e.ObjectGuid);
            TryProcessMmsClientInformation(objectAddedStub);
            TryProcessExternalScdFile(objectAddedStub);
        }

        private void TryProcessMmsClientInformation(IMetaObjectStub objectAddedStub)
        {
            if (Devicer.IsDevice(objectAddedStub, MmsConstants.ClientDeviceType))
            {
                AP.Deps.MMSClientService.SaveNetAddress(objectAddedStub);
            }
        }

        private void TryProcessExternalScdFile(IMetaObjectStub objAddedStub)
        {
            // The added object is only used to locate its controller, and only the first MMS
            // client found there receives the file.
            IMetaObjectStub client = AP.Deps.GetMmsClientDevices.Execute(objAddedStub).FirstOrDefault();
            if (client is null)
            {
                return;
            }
            // Objects that are not external files stop here, which includes the case where the
            // added object is the client itself.
            if (objAddedStub.To<IObject>(false) is not IExternalFileObject3 externalFileObject)
            {
                return;
            }
            string nameScd = Path.GetFileNameWithoutExtension(externalFileObject.FileReference.RelativePath); // retorna  nome sem extensão
            // Only base names that parse as a GUID are treated as SCD files, so a RelativePath
            // made of a GUID plus any extension passes, while any other name is ignored.
            if (!Guid.TryParse(nameScd, out _))
            {
                return;
            }
            AP.Deps.MMSClientService.SaveScdNameParameter(client, nameScd);
            AP.Deps.SCLProvider.UpdateSclInformationFrom(client);
        }

        private void CommandMgrCommandExecuting(object sender, CommandExecutingEventArgs e)
        {
            // Every other command passes through untouched.
            if (!e.CommandGuid.Equals(CommandGuids.LoginActiveApplicationCommandGuid))
            {
                return;
            }
            var activeApplication = CodeObject.Finder.GetActiveApplication();
            var mmsClient = AP.Deps.GetMmsClientDevices.Execute(activeApplication).FirstOrDefault();
            // An application without an MMS client passes this check even if it has no SCD file.
            if (!AP.Deps.SCDProvider.GetScdExternalFiles(activeApplication).Any() && mmsClient is not null)
            {
                string msg = string.Format(CultureInfo.InvariantCulture, Strings.NoScdFileAssociatedError, mmsClient.Name);
                e.Cancel(new Exception(msg));
            }
            // This is not an else branch, so both checks can call Cancel in turn, each with its
            // own message.
            if (AP.Deps.UpdateSCL.NeedUpdate)
            {
                string msg = string.Format(CultureInfo.InvariantCulture, Strings.MmsClientChangesDetectedMessage);
                e.Cancel(new Exception(msg));
            }
        }
    }
}
