/*
 * Writes a debug trace of engine commands, compiles, object changes and project switches to two
 * log files under the temp folder, but only when the EnableMastertoolLog option is on. Start
 * decides whether the logger runs at all. AttachSystemInstanceEvents must come after Start,
 * because with no listeners the logger is never started and attaching is skipped. Each time the
 * component manager creates a system instance, the engine, the language model manager and the
 * object manager are probed. Each one that is available gets its handlers once, guarded by a
 * static flag. Commands become sessions that begin on executing and end on executed or on an
 * exception, while other events become single log entries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using CodeBase;
using CodeBase.Logging;
using CodeObject;
using MasterLogging;
using Evsatro.Utilities;

namespace MasterTool
{
    /// <remarks>
    /// The classes Listener and LogWritter are commented with CA2000 as the disposing is supplied by the Log class.
    /// </remarks>
    internal static class DebugLogging
    {
        /// <summary>
        /// Reads the component manager singleton on every access instead of caching it in a field.
        /// </summary>
        private static PELTELOR.ElreVia.Core.Components.ComponentManager ComponentMgr
        {
            get
            {
                return PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton;
            }
        }

        [SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope", Justification = "The dispose is provied by the logger.")]
        public static void Start(string productName, string executablePath)
        {
            // Listeners are collected first so that the logger is started only if at least one was
            // added; with the option off the list stays empty and MasterLogger.Start is never
            // called.
            var listeners = new List<ILogListener>();

            // Adds a plain writer and an indented writer for the same folder, creating the folder
            // first, so both logs of one run sit side by side.
            void addFiles(string dir)
            {
                if (!Directory.Exists(dir))
                    Directory.CreateDirectory(dir);
                var plainFile = Path.Combine(dir, "plain.log");
                var encodedFile = Path.Combine(dir, "scoped.log");
                listeners.Add(new FileListener(new PlainTextWriter(plainFile)));
                listeners.Add(new FileListener(new IndentedTextWritter(encodedFile)));
            }

            if (ConfigurationOptions.EnableMastertoolLog.Value)
            {
                string envTest = Path.GetTempPath();
                // The folder is the temp path, then Logs, then the product's path component.
                var shared = Path.Combine(envTest, "Logs", ProductDef.ProductPathComponent);
                addFiles(shared);
            }

            if (listeners.Count > 0)
                MasterLogger.Start(listeners);
        }

        public static void Stop()
        {
            // Does nothing when Start added no listeners, so it can be called at shutdown whether
            // or not logging was enabled.
            if (MasterLogger.IsStarted)
                MasterLogger.Logger.Stop();
        }

        public static void AttachSystemInstanceEvents()
        {
            // Without a running logger no handlers are hooked at all, so this must run after
            // Start; called before it, nothing is ever logged even if logging starts later.
            if (!MasterLogger.IsStarted)
                return;

            // As it's primary functionality is to log the creation of engine, it's best
            // to not rely on OnIdle of the engine
            ComponentMgr.InstanceFactory.SystemInstanceCreated += OnSystemInstanceCreated;
        }


        #region Attach to system instances
        // All attach-logic of the system instances are triggered by this method.
        private static void OnSystemInstanceCreated(object sender, EventArgs e)
        {
            // Runs on every system instance creation. The three probes are independent: an
            // instance that is not yet available is tried again on the next creation event, and
            // instances already hooked are skipped by their flags.
            TryAttachSystemInstance<PELTELOR.ElreVia.Core.IEngine11>(ref isEngineAttached, AttachEngineEvents);
            TryAttachSystemInstance<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager15>(ref isLanguageModelManagerAttached, AttachLanguageModelManagerEvents);
            TryAttachSystemInstance<PELTELOR.ElreVia.Core.Objects.IObjectManager13>(ref isObjectManagerAttached, AttachObjectManagerEvents);
        }

        /// <summary>
        /// The flag is passed by reference so this one generic helper can set whichever static
        /// field the caller passes.
        /// </summary>
        private static void TryAttachSystemInstance<TInterface>(ref bool isAttached, Action<TInterface> attachSystemInstances) where TInterface : class
        {
            if (isAttached)
                return;

            if (!ComponentMgr.IsSystemInstanceAvailable<TInterface>())
                return;

            var systemInstance = ComponentMgr.GetSystemInstance<TInterface>();
            attachSystemInstances(systemInstance);
            // Set only after the attach callback returns, so if the callback throws, the flag
            // stays false and attaching is tried again on the next event.
            isAttached = true;
        }

        private static void AttachEngineEvents(PELTELOR.ElreVia.Core.IEngine11 engine)
        {
            DebugLogging.engine = engine;

            // The engine's command manager is cast to ICommandManager7 for its execution events;
            // the cast throws if the object does not implement that interface.
            var commandMgr = (PELTELOR.ElreVia.Core.ICommandManager7)engine.CommandManager;

            // All three events go to LogCommand, which tells them apart by the run-time type of
            // their arguments.
            commandMgr.CommandExecuting += (s, e) => LogCommand(e);
            commandMgr.CommandExecuted += (s, e) => LogCommand(e);
            commandMgr.CommandRaisedException += (s, e) => LogCommand(e);

            // LogProjectSwitch receives the old and the new primary project on each switch.
            engine.Projects.PrimaryProjectSwitched += LogProjectSwitch;
        }

        private static void AttachLanguageModelManagerEvents(PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager15 languageModelMgr)
        {
            languageModelMgr.BeforeCompile += (s, e) => LogCompile("ap_lang_before_compile", e);
            languageModelMgr.AfterCompile += (s, e) => LogCompile("ap_lang_after_compile", e);
            languageModelMgr.BeforeLocation += (s, e) => LogCompile("ap_lang_before_location", e);
            languageModelMgr.AfterLocation += (s, e) => LogCompile("ap_lang_after_location", e);
            languageModelMgr.AfterGenerateCode += (s, e) => LogCompile("ap_lang_after_generate_code", e);
        }

        private static void AttachObjectManagerEvents(PELTELOR.ElreVia.Core.Objects.IObjectManager13 objectMgr)
        {
            // Added, modified, moved and renamed objects are looked up through the sender by
            // project handle and GUID. A removed object is logged from the meta object carried in
            // its arguments instead.
            objectMgr.ObjectAdded += (s, e) => LogObject("ap_obj_added", s, e.ProjectHandle, e.ObjectGuid);
            objectMgr.ObjectModified += (s, e) => LogObject("ap_obj_modified", s, e.ProjectHandle, e.ObjectGuid);
            objectMgr.ObjectMoved += (s, e) => LogObject("ap_obj_moved", s, e.ProjectHandle, e.ObjectGuid);
            objectMgr.ObjectRemoved += (s, e) => LogObject("ap_obj_removed", e.MetaObject);
            objectMgr.ObjectRenamed += (s, e) => LogObject("ap_obj_renamed", s, e.ProjectHandle, e.ObjectGuid);
        }
        #endregion

        #region Log events

        private static void LogObject(string tag, object sender, int projectHandle, Guid objectGuid)
        {
            // The sender is cast to IObjectManager, so this overload only works for events raised
            // by an object manager.
            LogObject(tag, ((PELTELOR.ElreVia.Core.Objects.IObjectManager)sender).GetMetaObjectStub(projectHandle, objectGuid));
        }

        private static void LogObject(string tag, PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject, params LogProperty[] properties)
        {
            LogObject(tag, metaObject.Name, metaObject.Object.GetType().Name, properties);
        }

        private static void LogObject(string tag, PELTELOR.ElreVia.Core.Objects.IMetaObjectStub stub)
        {
            LogObject(tag, stub.Name, stub.ObjectType.Name);
        }

        private static void LogObject(string tag, string name, string typeName, params LogProperty[] properties)
        {
            // The first property is always name, formatted as name(type); for example, an object
            // Foo of class Bar gives Foo(Bar). Any extra properties follow it.
            MasterLogger.Log.Add(tag, new LogProperty[] { ("name", name + "(" + typeName + ")") }.Concat(properties));
        }

        private static void LogCompile(string tag, PELTELOR.ElreVia.Core.LanguageModel.CompileEventArgs e)
        {
            // Only the application GUID of the compile event is logged, turned into a log property
            // by its extension method.
            MasterLogger.Log.Add(tag, e.ApplicationGuid.GetLogPropertyForApplication());
        }

        static readonly Guid LoginCommandGuid = Guid.Parse("{c0130d68-f78b-4e12-9c50-ac27371eea79}");

        private static void LogCommand(PELTELOR.ElreVia.Core.AbstractCommandExecutionEventArgs e)
        {
            var name = e.Command.GetType().Name;
            // A null argument list is logged as an empty array, so the args property is always
            // present.
            var args = GetCommandBatchArguments(e) ?? new string[0];

            switch (e)
            {
                case PELTELOR.ElreVia.Core.CommandExceptionEventArgs a:
                    // Ends the session opened on CommandExecuting and attaches the exception
                    // message as error.
                    MasterLogger.Sessions.End(("error", a.Exception.Message));
                    break;

                // It's important to check this branch after the previous as it's superclass
                case PELTELOR.ElreVia.Core.CommandExecutedEventArgs a:
                    MasterLogger.Sessions.End();
                    break;

                case PELTELOR.ElreVia.Core.CommandExecutingEventArgs a:
                    // Opens a session that the matching executed or exception event closes, so
                    // each executing event is expected to be followed by one of those.
                    MasterLogger.Sessions.Begin("ap_command",
                        ("name", name),
                        ("args", args));
                    break;

                default:
                    // Any other argument type is rejected with an exception rather than ignored.
                    throw new InvalidOperationException("No expected event of type '" + e.GetType().FullName + "'.");
            }
        }

        private static string[] GetCommandBatchArguments(PELTELOR.ElreVia.Core.AbstractCommandExecutionEventArgs e)
        {
            // When the command GUID equals LoginCommandGuid, the real arguments are replaced by a
            // single masked string before they reach the log.
            if (e.CommandGuid == LoginCommandGuid)
                return new string[] { "******" }; // Precheck for password logging
            return e.BatchArguments;
        }

        private static void LogProjectSwitch(PELTELOR.ElreVia.Core.IProject oldProject, PELTELOR.ElreVia.Core.IProject newProject)
        {
            // Opening is logged before closing, so a switch writes ap_prj_open for the new project
            // and then ap_prj_close for the old one; either side may be null and is then skipped.
            if (newProject != null)
            {
                MasterLogger.Log.Add("ap_prj_open",
                    ("project_handle", newProject.Handle),
                    ("path", newProject.Path));

                // We can subscribe to these events without unsubscribing, bacause:
                // 1) They only gets called if the associated project is primary(regarding the closed project).
                // 2) The logger won't log the caller project handle.

                newProject.DirtyChanged += project =>
                    MasterLogger.Log.Add("ap_prj_dirty",
                        ("project_handle", project.Handle),
                        ("dirty", project.Dirty));

                // The active application name is resolved from the project handle and the active
                // application through Stubber.ToStub.
                newProject.ActiveApplicationChanged += project =>
                    MasterLogger.Log.Add("ap_prj_active_app",
                        ("project_handle", project.Handle),
                        ("app_name", CodeObject.Stubber.ToStub(project.Handle, project.ActiveApplication).Name));
            }

            if (oldProject != null)
            {
                MasterLogger.Log.Add("ap_prj_close",
                    ("project_handle", oldProject.Handle));
            }
        }
        #endregion

        static PELTELOR.ElreVia.Core.IEngine engine;
        /// <summary>
        /// Each flag goes from false to true once, when its system instance has been hooked, and is
        /// never reset.
        /// </summary>
        static bool isEngineAttached = false;
        static bool isLanguageModelManagerAttached = false;
        static bool isObjectManagerAttached = false;
    }
}
