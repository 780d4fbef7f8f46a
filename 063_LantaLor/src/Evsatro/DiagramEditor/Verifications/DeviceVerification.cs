namespace Evsatro.DiagramEditor.Verifications
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using CodeBase;
    using CodeBase.Messages;
    using Evsatro.Devices.DeviceData;
    using Evsatro.Devices.Verification;

    /// <summary>
    /// The diagram editor's device verification (a system instance): it runs the rules of the
    /// device data of the project's configuration and the plug-ins' project verifiers before and
    /// after each compile, the device rules also when a project has been loaded, and when a device
    /// is added or removed. Errors become compile messages;
    /// the library layout the rules set is kept per project.
    /// </summary>
    [TypeGuid("{0E5B3C2D-6A41-4F7E-8E9B-2C063A1D7F15}")]
    [SystemInterface("Evsatro.DiagramEditor.Verifications.DeviceVerification")]
    public class DeviceVerification : BaseProjectConstraintsVerifier
    {
        /// <summary>
        /// The library layout of each project, by project handle.
        /// </summary>
        private static readonly Dictionary<int, Verifier> Layouts = new Dictionary<int, Verifier>();

        /// <summary>
        /// Gets the library layout of the project: the devices and bands its library does not offer.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns>The verifier that holds the layout.</returns>
        public static Verifier GetLibraryLayout(int projectHandle)
        {
            lock (Layouts)
            {
                Verifier layout;
                if (!Layouts.TryGetValue(projectHandle, out layout))
                {
                    layout = new Verifier();
                    Layouts.Add(projectHandle, layout);
                }

                return layout;
            }
        }

        /// <summary>
        /// Runs the compile rules of the project's devices and adds their errors to the compile messages.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="afterCompile">True after the compile, false before it.</param>
        /// <returns>The verifier with the errors.</returns>
        public static Verifier VerifyOnCompilation(int projectHandle, bool afterCompile)
        {
            Verifier verifier = new Verifier { Context = new VerifierContext(projectHandle) };

            foreach (IVerifiableOnCompilation device in Devices<IVerifiableOnCompilation>(projectHandle))
            {
                device.Verify(verifier, afterCompile);
            }

            // The plug-ins' project verifiers run after the devices' rules.
            foreach (Type type in ComponentManager.Singleton.FindImplementations(typeof(IProjectVerifier)))
            {
                IProjectVerifier projectVerifier = (IProjectVerifier)ComponentManager.Singleton.Instantiate(type);
                if (afterCompile)
                {
                    projectVerifier.VerifyAfterCompile(verifier);
                }
                else
                {
                    projectVerifier.VerifyBeforeCompile(verifier);
                }
            }

            Report(projectHandle, verifier);
            return verifier;
        }

        /// <summary>
        /// Runs the project-init rules of the project's devices.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="loaded">True when the project was loaded, false when created from a template.</param>
        /// <returns>The verifier that holds the project's library layout.</returns>
        public static Verifier VerifyOnProjectInit(int projectHandle, bool loaded)
        {
            Verifier layout = GetLibraryLayout(projectHandle);

            foreach (IVerifiableOnProjectInit device in Devices<IVerifiableOnProjectInit>(projectHandle))
            {
                device.Verify(layout, projectHandle, loaded);
            }

            Report(projectHandle, layout);
            return layout;
        }

        /// <summary>
        /// Runs the rules of the project's devices for a device added or removed.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="e">The event.</param>
        /// <returns>The verifier that holds the project's library layout.</returns>
        public static Verifier VerifyOnCommonEvent(int projectHandle, CommonObjectEventArgs e)
        {
            Verifier layout = GetLibraryLayout(projectHandle);

            foreach (IVerifiableOnCommonEvents device in Devices<IVerifiableOnCommonEvents>(projectHandle))
            {
                device.Verify(layout, e);
            }

            Report(projectHandle, layout);
            return layout;
        }

        /// <summary>
        /// Attaches the verification to the compile, project-load and object events.
        /// </summary>
        protected override void AttachEventManager()
        {
            base.AttachEventManager();
            this.EventManager.AfterCompile += (sender, e) => VerifyPrimaryProject(true);

            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            objectManager.ProjectLoadFinished += (sender, e) => VerifyOnProjectInit(e.ProjectHandle, true);
            objectManager.ObjectAdded += (sender, e) =>
            {
                IDeviceObject device = objectManager.GetObjectToRead(e.ProjectHandle, e.ObjectGuid).Object as IDeviceObject;

                if (device != null)
                {
                    VerifyOnCommonEvent(e.ProjectHandle, new CommonObjectEventArgs(CommonEventType.DeviceAdd, e.ObjectGuid, device.DeviceIdentification));
                }
            };
            objectManager.ObjectRemoved += (sender, e) =>
            {
                IDeviceObject device = e.MetaObject?.Object as IDeviceObject;

                if (device != null)
                {
                    VerifyOnCommonEvent(e.MetaObject.ProjectHandle, new CommonObjectEventArgs(CommonEventType.DeviceRemove, e.MetaObject.ObjectGuid, device.DeviceIdentification));
                }
            };
        }

        /// <summary>
        /// Verifies the primary project before it is compiled.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        protected override void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            VerifyPrimaryProject(false);
        }

        /// <summary>
        /// Runs the compile rules of the primary project's devices, when there is a primary project.
        /// </summary>
        private static void VerifyPrimaryProject(bool afterCompile)
        {
            IProject project = ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.PrimaryProject;

            if (project != null)
            {
                VerifyOnCompilation(project.Handle, afterCompile);
            }
        }

        /// <summary>
        /// Gets the devices of the project's configuration that have the rules, in a list of
        /// their own so that a rule may change the configuration.
        /// </summary>
        private static List<T> Devices<T>(int projectHandle)
        {
            return Configuration.GetConfiguration(projectHandle).Devices.OfType<T>().ToList();
        }

        /// <summary>
        /// Adds the verifier's errors to the compile messages, and forgets them.
        /// </summary>
        private static void Report(int projectHandle, Verifier verifier)
        {
            foreach (KeyValuePair<Guid, string> error in verifier.Errors)
            {
                CompilationMessageStore.AddMessage(new Message(projectHandle, error.Key, error.Value, Severity.Error));
            }

            verifier.Errors.Clear();
        }
    }
}
