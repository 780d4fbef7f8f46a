/*
 * Creates a wizard-built POU by delegating to a shared POU factory, then completes it once the
 * wizard page closes. Create builds five batch arguments from the wizard page, checks them and
 * passes them to the POU factory. ObjectCreated then marks the new object as a non-redundant area
 * when the application has a redundancy object, and it stores the object's guid. When the wizard
 * page's handle is destroyed, that stored guid opens a configuration dialog: on OK the POU gets a
 * library, generated declaration and implementation code and a task entry; otherwise it is
 * deleted. The parameter classes supply a default QoS name when none was set.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.Globalization;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.ImplementationObject;
using CodeBase.Extensions;
using CodeBase;
using CodeBase.Guids;
using CodeBase.Helper;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Redundancy;
using CodeObject;
using System.Drawing;

namespace MqttWizard
{
    /// <summary>
    /// Publish settings; only the QoS property has a fallback value, and the others return exactly
    /// what was set.
    /// </summary>
    class PublisherParameters
    {
        private string publishMessageQoS;

        public string PublishTopic { get; set; }

        public string MessageTag { get; set; }

        /// <summary>
        /// Returns the stored QoS unless it is null, empty or whitespace, in which case the shared
        /// default QoS name resource is returned; the setter stores the value unchanged, so a blank
        /// value reads back as the default.
        /// </summary>
        public string PublishMessageQoS
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(publishMessageQoS))
                {
                    return publishMessageQoS;
                }

                return Properties.Resources.Shared_DefaultQoSName;
            }
            set
            {
                publishMessageQoS = value;
            }
        }

        public bool PublishRetain { get; set; }

        public string EnablePublish { get; set; }
    }

    /// <summary>
    /// Subscribe-side counterpart of PublisherParameters, with the same default-QoS rule on
    /// SubscribeQoS.
    /// </summary>
    class SubscriberParameters
    {
        private string subscribeQoS;

        public string SubscribeTopic { get; set; }

        public string MessageTag { get; set; }

        public string SubscribeQoS
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(subscribeQoS))
                {
                    return subscribeQoS;
                }

                return Properties.Resources.Shared_DefaultQoSName;
            }
            set
            {
                subscribeQoS = value;
            }
        }

        public string ReceivedRetain { get; set; }

        public string MessageCounter { get; set; }

        public string ReceivedTopic { get; set; }

        public string ReceivedMessageQoS { get; set; }
    }

    [TypeGuid("435D9FC9-25DA-4AFB-937A-3A125D1041D3")]
    public class MqttObjectFactory : IObjectFactory
    {
        /// <summary>
        /// Static, so every factory instance shares one POU factory; the first constructor call
        /// creates it, and all object creation is delegated to it.
        /// </summary>
        private static IObjectFactory2 _pouObjectFactory;
        /// <summary>
        /// Created per factory instance; its HandleDestroyed event drives the configuration step
        /// after the object exists.
        /// </summary>
        private MqttWizardPageControl _wizardPageControl;
        private MqttWizardConfigurationPageForm _wizardConfigurationPageControl;
        /// <summary>
        /// Guid of the POU most recently reported by ObjectCreated; Guid.Empty means nothing is
        /// pending for the configuration dialog.
        /// </summary>
        private Guid _currentPouGuid;

        public MqttObjectFactory()
        {
            if (_pouObjectFactory == null)
            {
                _pouObjectFactory = ComponentManager.Singleton.CreateInstance<IObjectFactory2>(new Guid("{39C4ED2B-903C-464c-9041-7DF4ECEE9609}"));
            }

            _wizardPageControl = new MqttWizardPageControl();
            _wizardPageControl.HandleDestroyed += WizardPage_HandleDestroyed;
        }

        public string ObjectBaseName
        {
            // Name with all spaces removed; for example, a name of "Mqtt Client" would give
            // "MqttClient".
            get { return Name.Replace(" ", string.Empty); }
        }

        public string Name
        {
            get
            {
                // The name resource is used as a format string with an empty argument, so any
                // placeholder in it becomes empty text.
                return string.Format(CultureInfo.InvariantCulture, Properties.Resources.MqttObjectFactory_Name, string.Empty);
            }
        }

        public string Description
        {
            get
            {
                return Properties.Resources.MqttObjectFactory_Description;
            }
        }

        public Type[] EmbeddedObjectTypes
        {
            get
            {
                return new Type[2] { typeof(IVarDeclObject), typeof(IImplementationObject) };
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return Properties.Resources.MqttIcon;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return Properties.Resources.MqttIcon;
            }
        }

        public Guid Namespace
        {
            get { return ObjectGuids.PouNamespace; }
        }

        public System.Windows.Forms.Control ObjectNameControl
        {
            get { return _wizardPageControl.ObjectNameControl; }
        }

        public System.Type ObjectType
        {
            get { return typeof(IPOUObject); }
        }

        public System.Windows.Forms.Control WizardPage
        {
            get { return _wizardPageControl.WizardPage; }
        }

        public IObject Create(string[] stBatchArguments)
        {
            // Validation runs before delegation, so malformed arguments fail here with batch
            // exceptions rather than inside the POU factory.
            ValidateBatchArguments(stBatchArguments);
            return ((IObjectFactory)_pouObjectFactory).Create(stBatchArguments);
        }

        public IObject Create()
        {
            // The wizard path goes through the same validation, so the arguments built from the
            // page must satisfy ValidateBatchArguments.
            return Create(CreateBatchArgumentsFromWizardPage(_wizardPageControl));
        }

        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            // The arguments are rebuilt from the wizard page rather than taken from Create, so the
            // page must still hold the same interface text at this point.
            _pouObjectFactory.ObjectCreated(nProjectHandle, guidObject, CreateBatchArgumentsFromWizardPage(_wizardPageControl));
            // Looks for a redundancy object under the application that contains the new object;
            // without one, the registration step is skipped.
            var rdStub = Finder.GetApplicationChildFrom<IRedundancyObject>(Stubber.ToStub(nProjectHandle, guidObject));
            IRedundancyObject rd = rdStub == null ? null : rdStub.To<IRedundancyObject>(false);
            if (rd != null)
            {
                // The redundancy object is edited through a modify copy and then saved, not
                // changed in place.
                rd = (IRedundancyObject)rd.MetaObject.GetModifyCopy().Object;
                rd.RegisterNonRedundantArea(guidObject);
                rd.MetaObject.Save(true);
            }
            // Stored last so that WizardPage_HandleDestroyed can later populate or remove this
            // object.
            _currentPouGuid = guidObject;
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            var parentStub = parentObject.ToStub();

            // Only application objects are accepted; a null stub is rejected as well.
            if (parentStub == null || !parentStub.IsType<IApplicationObject>())
            {
                return false;
            }

            // An application whose target device cannot be resolved is rejected.
            var plcSettings = AP.NextoSystem.GetTargetDeviceFrom(parentStub);
            if (plcSettings == null)
            {
                return false;
            }

            var plcDevice = plcSettings.To<IDeviceObject>(false);
            // A single constraint that reports the device identification as disabled is enough to
            // reject the parent.
            if (AP.Deps.MqttWizardConstraints.Any(c => c.ShouldDisableMqttWizardFeature(plcDevice.DeviceIdentification)))
            {
                return false;
            }

            return true;
        }

        private void ValidateBatchArguments(string[] stBatchArguments)
        {
            if (stBatchArguments == null)
            {
                throw new ArgumentNullException("stBatchArguments");
            }

            // At least five entries are required, and extra entries are not rejected; entries 0, 2
            // and 3 are not checked here.
            if (stBatchArguments.Length < 5)
            {
                throw new BatchTooFewArgumentsException(new string[0], stBatchArguments.Length, 5);
            }

            Guid languageImplementation;
            // Entry 1 must parse as a Guid and equal the ST implementation factory guid; any other
            // implementation factory is refused.
            if (!Guid.TryParse(stBatchArguments[1], out languageImplementation))
            {
                throw new BatchWrongArgumentTypeException(new string[0], 1, "Guid");
            }
            else if (languageImplementation != ObjectGuids.STImplementationObjectFactoryGuid)
            {
                throw new BatchExecutionException(new string[0], "The 2nd argument must be the Guid of STImplementationObjectFactory");
            }

            int intfDecl;
            // Entry 4 only has to parse as an invariant-culture integer; its value is not
            // range-checked.
            if (!int.TryParse(stBatchArguments[4], NumberStyles.Integer, CultureInfo.InvariantCulture, out intfDecl))
            {
                throw new BatchWrongArgumentTypeException(new string[0], 4, "Int32");
            }
        }

        private static string[] CreateBatchArgumentsFromWizardPage(MqttWizardPageControl wizardPage)
        {
            var batchArgs = new string[5];
            batchArgs[0] = Guid.Empty.ToString();                                       // Don't generate a default interface
            batchArgs[1] = ObjectGuids.STImplementationObjectFactoryGuid.ToString();    // Embedded implementation factory guid
            batchArgs[2] = string.Empty;                                                // No default implementation text
            batchArgs[3] = wizardPage.InterfaceText;
            // Fixed integer entry, written with the invariant culture so that it always passes the
            // Int32 parse in ValidateBatchArguments.
            batchArgs[4] = 4.ToString(CultureInfo.InvariantCulture);

            return batchArgs;
        }

        /// <summary>
        /// Needs the configuration form and a non-empty current POU guid, which
        /// WizardPage_HandleDestroyed sets up before it calls this method after an OK result.
        /// </summary>
        private void Poupulate()
        {
            var pouStub = PouHelper.GetPou(AP.PrimaryProject.Handle, _currentPouGuid).ToStub();
            var mqttParameters = _wizardConfigurationPageControl.MqttParameters;

            LibraryHelper.AddLibraryFrom(pouStub, "#LibMQTT");
            // Declaration generation receives the POU stub as well as the parameters, while
            // implementation generation uses only the parameters; both replace the POU's existing
            // text.
            PouHelper.UpdatePouDeclaration(pouStub, CodeGenerator.GeneratePouDeclaration(mqttParameters, pouStub));
            PouHelper.UpdatePouImplementation(pouStub, CodeGenerator.GeneratePouImplementation(mqttParameters));
            // Finally, the POU is attached to the task named MainTask.
            TaskHelper.AddPouToTask(pouStub, "MainTask");
        }

        private void RemovePou()
        {
            var projectHandle = AP.PrimaryProject.Handle;
            // The existence check keeps RemoveObject from being called for a guid that is no
            // longer in the primary project.
            if (AP.Deps.ObjectMgr.ExistsObject(projectHandle, _currentPouGuid))
            {
                AP.Deps.ObjectMgr.RemoveObject(projectHandle, _currentPouGuid);
            }
        }

        private void WizardPage_HandleDestroyed(object sender, EventArgs e)
        {
            // No POU was created in this wizard session, or it has already been handled, so no
            // dialog is shown.
            if (_currentPouGuid == Guid.Empty)
            {
                return;
            }

            _wizardConfigurationPageControl = new MqttWizardConfigurationPageForm();

            // Shown modally; any result other than OK, such as closing the dialog, deletes the
            // newly created POU.
            var dialogResult = _wizardConfigurationPageControl.ShowDialog();

            if (dialogResult == DialogResult.OK)
            {
                Poupulate();
            }
            else
            {
                RemovePou();
            }

            // Cleared so that a later handle destruction does not act on the same POU again.
            _currentPouGuid = Guid.Empty;
        }
    }
}
