using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PInvoke;

namespace PELTELOR.ElreVia.ScriptDriverSystem
{
    /// <summary>
    /// The set of functions that a script can call with using "system.&lt;function&gt;(&lt;args&gt;)" syntax.
    /// </summary>
    /// <seealso cref="F:PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.SystemFunctionality.ScriptPromptHandling.Mix" />
    /// <seealso cref="F:PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.SystemFunctionality.ScriptPromptHandling.Exception" />
    /// <seealso cref="F:PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.SystemFunctionality.ScriptPromptHandling.Answer" />
    /// <seealso cref="F:PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.SystemFunctionality.ScriptPromptHandling.MessageObject" />
    /// <seealso cref="F:PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.SystemFunctionality.ScriptPromptHandling.Log" />
    /// <seealso cref="F:PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.SystemFunctionality.ScriptPromptHandling.Forward" />
    class SystemImpl : ISystem6
    {
        /// <summary>
        /// The executor is held as IScriptExecutor4 because trace, abort and progress members used
        /// below are read through it.
        /// </summary>
        internal readonly IScriptExecutor4 Executor;
        internal readonly MessageServiceHandler MessageServiceHandler;
        ScriptUi _scriptUI;
        ScriptNoUi _scriptNoUi;

        /// <summary>
        /// Creates the system object.
        /// </summary>
        /// <param name="executor">The executing script object.</param>
        internal SystemImpl(IScriptExecutor executor)
        {
            // The cast fails with InvalidCastException here, at construction, if the executor does
            // not implement IScriptExecutor4.
            Executor = (IScriptExecutor4) executor;
            // Each system object owns its own handler, so prompt answers and prompt handling
            // settings belong to this script execution.
            MessageServiceHandler = new MessageServiceHandler(executor);
        }

        /// <summary>
        /// Exits the host application with the given exit code.
        /// </summary>
        /// <param name="exitcode">The exit code that shall be returned by the host process.</param>
        public void exit(int exitcode)
        {
            // The engine is shut down before the process ends, because Environment.Exit never
            // returns and nothing after it would run.
            APEnvironment.Engine.Shutdown();
            Environment.Exit(exitcode);
        }

        /// <summary>
        /// Gets or sets the internal trace flag of the script interpreter.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if trace is active; otherwise, <c>false</c>.
        /// </value>
        public bool trace
        {
            get { return Executor.TraceActive; }
            set { Executor.TraceActive = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is running in a UI context.
        /// </summary>
        /// <value><c>true</c> if this instance is running in a UI context; otherwise, <c>false</c>.</value>
        public bool ui_present
        {
            get { return UiPresent; }
        }
        
        /// <summary>
        /// Evaluated on every call, so the result follows the frame form appearing or going away
        /// during a script run.
        /// </summary>
        internal static bool UiPresent
        {
            get { return APEnvironment.FrameForm != null; }
        }

        /// <summary>
        /// Shows a message with optional link to a project/tree-object
        /// </summary>
        /// <param name="severity">The severity.</param>
        /// <param name="stMessage">The message text.</param>
        /// <param name="obj">The object that is linked to this message. When null no link is added.</param>
        /// <param name="position">An optional text position within the given object.</param>
        /// <param name="length">The length of the marked area, starting at the given position.</param>
        public void write_message(Severity severity, string stMessage, IScriptTreeObject obj, long position, short length)
        {
            // Without an object the message carries no link at all.
            if (obj == null)
            {
                Executor.AddScriptMessage(severity, stMessage);
            }
            else
            {
                // A root object is linked only by its handle; any position and length given by the
                // caller are dropped in favour of Guid.Empty and -1, -1.
                if (obj.is_root)
                {
                    Executor.AddScriptMessage(severity, stMessage, obj.handle, Guid.Empty, -1, -1);
                }
                else
                {
                    // Non-root tree objects must also be IScriptObject; otherwise the cast throws
                    // InvalidCastException.
                    var oScriptObject = (IScriptObject) obj;
                    Guid objGuid = oScriptObject.guid;
                    Executor.AddScriptMessage(severity, stMessage, obj.handle, objGuid, position, length);    
                }
            }
        }

        /// <summary>
        /// Guid.Empty selects the script message category. Any other guid is matched against the
        /// TypeGuidAttribute on the runtime type of each active category; the first match wins and
        /// null means no active category has that guid.
        /// </summary>
        private IMessageCategory GetCategory(Guid categoryGuid)
        {
            if (categoryGuid == Guid.Empty)
            {
                return Executor.ScriptMessageCategory;
            }
            else
            {
                foreach (var category in APEnvironment.MessageStorage.Categories)
                {
                    foreach (TypeGuidAttribute ta in category.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false))
                    {
                        if (categoryGuid == ta.Guid)
                        {
                            return category;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// One zero-length array is shared by all callers, which is harmless because nothing can be
        /// stored in it.
        /// </summary>
        readonly static string[] NO_MESSAGES = new string[0];
        
        /// <summary>
        /// Gets all currently existing massages in the given message category.
        /// </summary>
        /// <param name="categoryGuid">The category guid of the well known message category.</param>
        /// <returns>An  array of messages&#160;- can be empty but not null.</returns>
        public IList<string> get_messages(Guid categoryGuid)
        {
            var category = GetCategory(categoryGuid);
            // An unknown or inactive category yields an empty array rather than null.
            return category == null ? NO_MESSAGES : get_messages(category);
        }

        /// <summary>
        /// Gets all currently existing massages in the given message category.
        /// </summary>
        /// <param name="category">The category guid as string; if null or empty the script message category is used.</param>
        /// <returns>An array of messages&#160;- can be empty but not null.</returns>
        public IList<string> get_messages(string category)
        {
            // Null or empty selects the script message category; a malformed guid string makes the
            // Guid constructor throw FormatException.
            if (string.IsNullOrEmpty(category))
            {
                return get_messages(Executor.ScriptMessageCategory);
            }
            return get_messages(new Guid(category));
        }

        /// <summary>
        /// Only the message texts are returned; severity and location are dropped.
        /// </summary>
        string[] get_messages(IMessageCategory category)
        {
            var messages = APEnvironment.MessageStorage.GetMessages(category);
            if (messages == null)
            {
                return new string[0]; // Do not return null - in case of 'foreach'-usage
            }
            string[] result = new string[messages.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = messages[i].Text;
            }
            return result;
        }

        /// <summary>
        /// No longer supported; always throws a <see cref="NotSupportedException" />.
        /// </summary>
        public void process_messageloop()
        {
            throw new NotSupportedException("The functionality 'system.process_messageloop()' is no longer supported.");
        }

        /// <summary>
        /// Delays the script execution for the specified time interval.
        /// </summary>
        /// <param name="nMilliSeconds">Delay time in milliseconds.</param>
        public void delay(int nMilliSeconds)
        {
            // The flag is captured by the Tick lambda and cleared from the message loop on this
            // same thread.
            bool bHaveToWait = true;

            // A Windows Forms timer ticks only while this thread pumps messages, so the loop below
            // has to keep dispatching them. Its Interval rejects values below 1, so delay(0) or a
            // negative delay throws ArgumentOutOfRangeException.
            using (Timer timer = new Timer())
            {
                timer.Interval = nMilliSeconds;
                // Stopping in the first tick makes the delay end after a single interval.
                timer.Tick += (obj, evt) => { bHaveToWait = false; timer.Stop(); };
                timer.Start();

                while (bHaveToWait)
                {
                    // wait for the next message instead of spinning in a busy loop
                    User32.WaitMessage();
                    // DoEvents dispatches all pending messages, so other UI event handlers can run
                    // while the script waits.
                    Application.DoEvents();
                }
            }
        }
        
        /// <summary>
        /// Gets the dictionary of the prompt to answer mappings.
        /// </summary>
        /// <seealso cref="F:PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.SystemFunctionality.ScriptPromptHandling.Answer" />
        public IDictionary<object, object> prompt_answers
        {
            get { return MessageServiceHandler.Dictionary; }
        }

        /// <summary>
        /// Gets the executable name of the running host application.
        /// </summary>
        /// <value>The executable name.</value>
        public string executable_filename
        {
            get
            {
                return Path.GetFileName( Application.ExecutablePath );
            }
        }

        /// <summary>
        /// Gets or sets the prompt handling.
        /// </summary>
        /// <seealso cref="F:PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.SystemFunctionality.ScriptPromptHandling.Mix" />
        /// <seealso cref="F:PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.SystemFunctionality.ScriptPromptHandling.Exception" />
        /// <seealso cref="F:PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.SystemFunctionality.ScriptPromptHandling.Answer" />
        /// <seealso cref="F:PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.SystemFunctionality.ScriptPromptHandling.MessageObject" />
        /// <seealso cref="F:PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.SystemFunctionality.ScriptPromptHandling.Log" />
        /// <seealso cref="F:PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.SystemFunctionality.ScriptPromptHandling.Forward" />
        [Obsolete("Please use 'system.script_prompt_handling', 'system.log_message_keys' and 'system.process_script_prompts' instead.", false)]
        public PromptHandling prompt_handling
        {
            get { return MessageServiceHandler.PromptHandling; }
            set {MessageServiceHandler.PromptHandling = value; }
        }

        /// <summary>
        /// Gets the singleton UI instance of the script object.
        /// </summary>
        /// <value>The singleton UI instance of the script object&#160;- see <see cref="T:PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptUI" />.</value>
        public IScriptUI ui
        {
            get
            {
                if (!UiPresent)
                {
                    // Each kind of UI object is created once and then reused. If the frame form
                    // appears later, both instances can exist side by side.
                    return _scriptNoUi ?? (_scriptNoUi = new ScriptNoUi(this));
                }
                return _scriptUI ?? (_scriptUI = new ScriptUi(this));
            }
        }

        /// <summary>
        /// No longer supported; always throws a <see cref="NotSupportedException" />.
        /// </summary>
        /// <param name="code">The function that would be executed on the main thread.</param>
        /// <param name="async">Whether the function would be executed asynchronously.</param>
        public void execute_on_primary_thread(PieceOfCode code, bool async = false)
        {
            throw new NotSupportedException("The functionality 'system.execute_on_primary_thread(...)' is no longer supported.");
        }

        /// <summary>
        /// Gets the command collection. Each command stands for an automation 
        /// interface functionality that is already implemented by the base product. 
        /// </summary>
        /// <value>The command collection - see <see cref="T:PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptCommands" />.</value>
        public IScriptCommands commands
        {
            // One shared collection serves every system object. It is built on first access, so
            // commands registered after that point are not in it.
            get { return ScriptCommands.S_INSTANCE.Value; }
        }

        /// <summary>
        /// Gets the set of object factories that can be used in order to create new project objects (like POUs, 
        /// GVLs, Groups or resource related objects).
        /// </summary>
        /// <value>The object factory collection - see <see cref="T:PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptObjectFactories" />.</value>
        public IScriptObjectFactories factories
        {
            get { return ScriptObjectFactories.S_INSTANCE.Value; }
        }

        /// <summary>
        /// Writes a message linked to the base object of the given extended object.
        /// </summary>
        /// <param name="severity">The severity.</param>
        /// <param name="stMessage">The message text.</param>
        /// <param name="obj">The object - like POU or project.</param>
        /// <param name="position">An optional text position within the given object.</param>
        /// <param name="length">The length of the marked area, starting at the given position.</param>
        public void write_message(Severity severity, string stMessage, IExtendedObject<IScriptObject> obj, long position, short length)
        {
            // The base object is passed as a tree object; a null extended object produces a
            // message without link.
            write_message(severity, stMessage, (obj == null) ? null : (IScriptTreeObject) obj.BaseObject, position, length);
        }

        /// <summary>
        /// Writes a message linked to the base project of the given extended object.
        /// </summary>
        /// <param name="severity">The severity.</param>
        /// <param name="stMessage">The message text.</param>
        /// <param name="obj">The project.</param>
        public void write_message(Severity severity, string stMessage, IExtendedObject<IScriptProject> obj)
        {
            // Position -1 with length 0 links the message to the project without marking any text.
            write_message(severity, stMessage, (obj == null) ? null : (IScriptTreeObject) obj.BaseObject , -1, 0);
        }

        /// <summary>
        /// Returns a list of message objects for a given category (a message object implements the <see cref="T:PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptMessage" /> interface).
        /// </summary>
        /// <param name="stCategoryGuid">The category GUID. If null or empty the script message category is used.</param>
        /// <param name="severities">The severities of the messages to return.</param>
        /// <returns>IList&lt;IScriptMessage&gt;&#160;- an array containing all the message objects.</returns>
        public IList<IScriptMessage> get_message_objects(string stCategoryGuid, Severity severities = Severity.Default)
        {
            if (string.IsNullOrEmpty(stCategoryGuid))
            {
                return get_message_objects(Guid.Empty, severities);
            }
            return get_message_objects(new Guid(stCategoryGuid), severities);
        }

        /// <summary>
        /// Returns a list of message objects for a given category (a message object implements the
        /// <see cref="T:PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptMessage" /> interface).
        /// </summary>
        /// <param name="categoryGuid">The category GUID. <see cref="F:System.Guid.Empty" /> selects the script message category.</param>
        /// <param name="severities">The severities of the messages to return.</param>
        /// <returns>IList&lt;IScriptMessage&gt;&#160;- an array containing all the message objects.</returns>
        public IList<IScriptMessage> get_message_objects(Guid categoryGuid, Severity severities = Severity.Default)
        {
            // Guid.Empty resolves to the script message category, the same as an empty string in
            // the string overload.
            var category = GetCategory(categoryGuid);
            var normalMessages = APEnvironment.MessageStorage.GetMessages(category, severities);
            // The result is a new list of wrappers, so later message changes do not alter it.
            return normalMessages.Select<IMessage, IScriptMessage>(ScriptMessage.Create).ToList();
        }

        /// <summary>
        /// Returns a list of all well known message categories.
        /// </summary>
        /// <param name="bActive">If <c>true</c> returns only the currently active categories.</param>
        /// <returns>An array of category guids.</returns>
        public IList<Guid> get_message_categories(bool bActive = true)
        {
            // Active categories come from the message storage; otherwise every known category is
            // listed, including inactive ones.
            if (bActive)
            {
                return APEnvironment.MessageStorage.Categories.Select(c => TypeGuidAttribute.FromObject(c).Guid).ToList();
            }
            return APEnvironment.MessageCategories.Select(c=> TypeGuidAttribute.FromObject(c).Guid).ToList();
        }

        /// <summary>
        /// Returns the description of the message category for a guid of message category (see also <see cref="M:PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.SystemFunctionality.get_message_categories(System.Boolean)" />).
        /// </summary>
        /// <param name="categoryGuid">The category guid.</param>
        /// <returns>The category text.</returns>
        public string get_message_category_description(Guid categoryGuid)
        {
            return APEnvironment.CreateMessageCategory(categoryGuid).Text;
        }

        /// <summary>
        /// Clears the messages of the given category.
        /// </summary>
        /// <param name="categoryGuid">The category guid.</param>
        public void clear_messages(Guid categoryGuid)
        {
            // An unknown or inactive category is ignored without error.
            var category = GetCategory(categoryGuid);
            if (category != null)
            {
                APEnvironment.MessageStorage.ClearMessages(category);    
            }
        }

        /// <summary>
        /// Determines if a abort button is shown on the progress bar.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if abortable; otherwise, <c>false</c>.
        /// </value>
        public bool abortable
        {
            // Without a current progress callback the getter reports false and the setter does
            // nothing.
            get { return Executor.CurrentProgressCallback != null && Executor.CurrentProgressCallback.Abortable; }
            set
            {
                if (Executor.CurrentProgressCallback != null)
                    Executor.CurrentProgressCallback.Abortable = value;
            }
        }

        /// <summary>
        /// Gets or sets the abort_autocheck flag of the script executor.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [abort autocheck]; otherwise, <c>false</c>.
        /// </value>
        public bool abort_autocheck
        {
            get { return Executor.AbortAutocheck; }
            set { Executor.AbortAutocheck = value; }
        }

        /// <summary>
        /// Determines if the current operation should be aborted. Script should call this method in
        /// regular intervals, for example each iteration of a for loop or each unit of work in a
        /// document traversal.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the script should abort; otherwise, <c>false</c>.
        /// </value>
        public bool aborting
        {
            // Without a current progress callback nothing is ever reported as aborting.
            get { return Executor.CurrentProgressCallback != null && Executor.CurrentProgressCallback.Aborting; }
        }

        /// <summary>
        /// Starts the next progress task with the given description, number of items and unit.
        /// </summary>
        /// <param name="description">The task description.</param>
        /// <param name="items">The number of items.</param>
        /// <param name="unit">The unit of the items.</param>
        public void progress_start(string description, int items = -1, string unit = "")
        {
            // Progress calls are ignored when no progress callback is active.
            if (Executor.CurrentProgressCallback != null)
            {
                Executor.CurrentProgressCallback.NextTask(description, items, unit);
            }
        }

        /// <summary>
        /// Increments the progress of the current task.
        /// </summary>
        /// <param name="item">item's descriptive text.</param>
        /// <param name="completed">The item increment (default: 1).</param>
        public void progress_step(string item, int completed = 1)
        {
            if (Executor.CurrentProgressCallback != null)
            {
                Executor.CurrentProgressCallback.TaskProgress(item, completed);
            }
        }

        /// <summary>
        /// Sets the progress absolutely. Represented by the given progress control.
        /// </summary>
        /// <remarks>
        /// The current UI component has to support the <see cref="T:PELTELOR.ElreVia.Core.IProgressCallback2" />.
        /// </remarks>
        /// <param name="item">The additional information.</param>
        /// <param name="absolute_progress">The absolute progress value.</param>
        public void progress_absolute(string item, int absolute_progress)
        {
            // Absolute progress is ignored unless the current callback implements
            // IProgressCallback2.
            if (Executor.CurrentProgressCallback is IProgressCallback2)
            {
                ((IProgressCallback2)Executor.CurrentProgressCallback).TaskProgressAbsolute(item, absolute_progress);
            }
        }

        /// <summary>
        /// Gets the background_loading_of_libraries_finished flag of <see cref="ISystem3" />.
        /// </summary>
        /// <value>
        /// 	<c>true</c>if the background loading of libraries finished; otherwise, <c>false</c>.
        /// </value>
        public bool background_loading_of_libraries_finished
        {
            // Loading counts as finished only when no library is left in the load queue.
            get { return APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue == 0;  }
        }

        /// <summary>
        /// Gets or sets the internal prompt handling during script execution.
        /// </summary>
        /// <value>The prompt handling.</value>
        public ScriptPromptHandling script_prompt_handling
        {
            get { return MessageServiceHandler.ScriptPromptHandling; }
            set { MessageServiceHandler.ScriptPromptHandling = value; }
        }

        /// <summary>
        /// Gets or sets the process script prompts.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if process_script_prompts flag is set otherwise, <c>false</c>.
        /// </value>
        public bool process_script_prompts
        {
            get { return MessageServiceHandler.ProcessScriptPrompts; }
            set { MessageServiceHandler.ProcessScriptPrompts = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether log details should be provided while a prompt is intercepted during script execution.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if log_prompt_details should be provided while intercepting a prompt during script execution; otherwise, <c>false</c>.
        /// </value>
        public bool log_prompt_details
        {
            get { return MessageServiceHandler.LogPromptDetails; }
            set { MessageServiceHandler.LogPromptDetails = value; }
        }
    }
}
