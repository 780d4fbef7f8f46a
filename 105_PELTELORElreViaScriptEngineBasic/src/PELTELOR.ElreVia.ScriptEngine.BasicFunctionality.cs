using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using Messages = PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Represents a task object.
    /// <para>
    /// <i>Please use IExtendedObject&lt;IScriptTaskObject&gt; if you use this from inside the application.</i>
    /// </para>
    /// </summary>
    [Extends("All task objects", "3.5.10.0", new Type[] { typeof(IScriptObject) })]
    [ReleasedInterface]
    public interface IScriptTaskObject : IScriptTaskObjectMarker
    {
        // Name of the task object as shown in the object tree; read-only here, so a script cannot
        // rename a task through this interface.
        string name { get; }
        // Selects how the task is triggered, which decides which of the following trigger
        // properties are relevant for this task.
        PELTELOR.ElreVia.TaskConfig.KindOfTask kind_of_task { get; set; }
        // Identifier of the POU that is linked to an event-triggered task.
        System.Guid event_pou_guid { get; }
        // Priority, interval and interval unit are exchanged as strings, so a script passes the
        // text form of the value and the unit separately, not a parsed number.
        string priority { get; set; }
        string interval { get; set; }
        string interval_unit { get; set; }
        // Watchdog settings of this task; the watchdog object has its own setters, so there is no
        // setter here.
        IScriptWatchdog watchdog { get; }
        // Named with the verbatim identifier because event is a C# keyword; scripts still reach it
        // as event.
        string @event { get; set; }
        string external_event { get; set; }
        // Core binding is the only numeric task setting on this interface; all other settings are
        // exchanged as text.
        int core_binding { get; set; }
        string parent_synchron_task { get; set; }
        // The POUs called by this task are reached through this collection rather than through a
        // setter.
        IScriptPouObjectCollection pous { get; }
    }

    /// <summary>
    /// Marker interface that helps identify the type of an object.
    /// <para>
    /// <i>Please use IBaseObject.GetAs&lt;TType&gt;() to retrieve the specific interface of an object.</i>
    /// </para>
    /// </summary>
    [Extends("All objects in a project", "3.5.10.0", new Type[] { typeof(IScriptObject) })]
    [ReleasedInterface]
    public interface IScriptTaskObjectMarker
    {
        // Lets a script test whether an arbitrary object is a task before it asks for the task
        // interface.
        bool is_task { get; }
    }

    /// <summary>
    /// Represents an extensible text document.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.6.0")]
    public interface IScriptTextDocument
    {
        /// <summary>
        /// Length of the whole text, in the same units as the offsets used by the offset-based
        /// methods below.
        /// </summary>
        int length { get; }
        int linecount { get; }
        string text { get; }
        /// <summary>
        /// Replaces the entire document content, unlike the replace overloads further down that
        /// change only a range.
        /// </summary>
        void replace(string new_text);
        /// <summary>
        /// Line-based overloads address text by line number plus an offset within that line;
        /// offset-based overloads address the document as one flat string.
        /// </summary>
        string get_line(int lineno);
        string get_text(int offset, int length);
        string get_text(int lineno, int lineoffset, int length);
        void replace_line(int lineno, string line);
        void append(string text);
        void insert(int offset, string text);
        void insert(int lineno, int lineoffset, string text);
        void remove(int offset, int length);
        void remove(int lineno, int lineoffset, int length);
        void replace(int offset, int length, string newtext);
        void replace(int lineno, int lineoffset, int length, string newtext);
    }

    /// <summary>
    /// Marker interface that helps identify the type of an object.
    /// <para>
    /// <i>Please use IBaseObject.GetAs&lt;TType&gt;() to retrieve the specific interface of an object.</i>
    /// </para>
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.6.0")]
    public interface IScriptTextualObjectMarker
    {
        /// <summary>
        /// A textual object can have a textual declaration, a textual implementation, or both, and
        /// each one must be checked on its own.
        /// </summary>
        bool has_textual_declaration { get; }
        bool has_textual_implementation { get; }
    }

    /// <summary>
    /// Marker interface that helps identify the type of an object.
    /// <para>
    /// <i>Please use IBaseObject.GetAs&lt;TType&gt;() to retrieve the specific interface of an object.</i>
    /// </para>
    /// </summary>
    [ReleasedInterface]
    public interface IScriptTransientObjectMarker
    {
        /// <summary>
        /// Lets a script detect transient objects before it treats them like other project objects.
        /// </summary>
        bool is_transient_object { get; }
    }

    /// <summary>
    /// Represents a scripting object in the ElreVia object tree.
    /// <para>
    /// <i>Please use IExtendedObject&lt;IScriptTreeObject&gt; if you use this from inside the application.</i>
    /// </para>
    /// </summary>
    [ReleasedInterface]
    public interface IScriptTreeObject
    {
        /// <summary>
        /// Project that contains this tree object.
        /// </summary>
        IExtendedObject<IScriptProject> project { get; }
        /// <summary>
        /// Numeric handle of this object inside the object tree.
        /// </summary>
        int handle { get; }
        /// <summary>
        /// The params overload takes a sequence of names, so one call can find an object by listing
        /// several names.
        /// </summary>
        IList<IExtendedObject<IScriptObject>> find(params string[] names);
        /// <summary>
        /// Searches for a single name; recursive defaults to false, so by default only direct
        /// children are searched.
        /// </summary>
        IList<IExtendedObject<IScriptObject>> find(string name, bool recursive = false);
        /// <summary>
        /// Returns only direct children unless recursive is true.
        /// </summary>
        IList<IExtendedObject<IScriptObject>> get_children(bool recursive = false);
        /// <summary>
        /// True for the top node of the tree, which has no parent object.
        /// </summary>
        bool is_root { get; }
    }

    /// <summary>
    /// Object for managing the ElreVia user interface.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptUI
    {
        /// <summary>
        /// The message is shown directly; message_key and arguments identify it, so it can be
        /// matched for logging or for predefined prompt answers.
        /// </summary>
        void error(string message, string message_key = "ScriptMessage", params Object[] arguments);
        void warning(string message, string message_key = "ScriptMessage", params Object[] arguments);
        void info(string message, string message_key = "ScriptMessage", params Object[] arguments);

        /// <summary>
        /// store_description and store_key let a user choice be remembered; reset_stored_result
        /// clears a remembered answer by the same key.
        /// </summary>
        PromptResult prompt(string message, PromptChoice choice, PromptResult default_result, [Optional] string store_description, [Optional] string store_key, string message_key = "ScriptMessage", params Object[] arguments);
        IList<object> select_many(string message, PromptChoice choice, PromptResult result, IList<Object> items, string message_key = "ScriptMessage", params Object[] arguments);
        /// <summary>
        /// initial_selection is a zero-based index into options, and 0 preselects the first entry;
        /// cancellable lets the user close the dialog without choosing.
        /// </summary>
        IList<object> choose(string message, IList<Object> options, int initial_selection = 0, bool cancellable = true, string message_key = "ScriptMessage", params Object[] arguments);
        void reset_stored_result(string store_key);
        /// <summary>
        /// Returns object rather than string because multiselect can return several file names.
        /// </summary>
        object open_file_dialog([Optional] string title, [Optional] string filename, [Optional] string directory, [Optional] string filter, [Optional] int? filter_index, [Optional] string default_extension, [Optional] System.Guid? stateguid, [Optional] bool multiselect, bool check_file_exists = true, bool check_path_exists = true);
        /// <summary>
        /// The DefaultParameterValue attribute makes check_overwrite default to true for callers
        /// that leave it out; check_file_exists defaults to false, so a new file name is accepted.
        /// </summary>
        string save_file_dialog([Optional] string title, [Optional] string filename, [Optional] string directory, [Optional] string filter, [Optional] int? filter_index, [Optional] string default_extension, [Optional] System.Guid? stateguid, [Optional] bool check_file_exists, [Optional] bool check_path_exists, [Optional, DefaultParameterValue(true)] bool check_overwrite, [Optional] bool check_create);

        /// <summary>
        /// An empty path starts the dialog at root_folder, which defaults to the computer root.
        /// </summary>
        string browse_directory_dialog(string message, string path = "", Environment.SpecialFolder root_folder = Environment.SpecialFolder.MyComputer, bool new_folder_button = true);

        /// <summary>
        /// Message and initial text default to empty strings through DefaultParameterValue, so
        /// callers can leave both out.
        /// </summary>
        string query_string([Optional, DefaultParameterValue("")] string message, [Optional, DefaultParameterValue("")] string text, [Optional] bool multi_line, [Optional] bool cancellable);
        /// <summary>
        /// The preset password defaults to an empty string, so the field starts empty unless a
        /// value is passed.
        /// </summary>
        string query_password([Optional, DefaultParameterValue("")] string message, [Optional, DefaultParameterValue("")] string password, [Optional] bool cancellable);
        /// <summary>
        /// Returns a list rather than a single string because both the user name and the password
        /// are returned.
        /// </summary>
        IList<object> query_credentials([Optional, DefaultParameterValue("")] string message, [Optional, DefaultParameterValue("")] string username, [Optional, DefaultParameterValue("")] string password, [Optional] bool cancellable);
    }

    /// <summary>
    /// Represents a single user in the project.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptUser : IScriptUserOrGroup
    {
        /// <summary>
        /// Gets the user list this user belongs to.
        /// </summary>
        /// <value>
        /// The user list this user belongs to.
        /// </value>
        IScriptUserList userlist { get; }

        /// <summary>
        /// Gets or sets the full name of the user.
        /// </summary>
        /// <value>
        /// The full name of the user.
        /// </value>
        string fullname { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this user is active.
        /// </summary>
        /// <value>
        /// 	A value indicating whether this user is active.
        /// </value>
        /// <remarks>If <c>false</c>, the user will not be able to log on to ElreVia.</remarks>
        bool active { get; set; }

        /// <summary>
        /// Checks whether a specified password is the password of this user.
        /// </summary>
        /// <param name="password">The password in clear text.</param>
        /// <returns><c>true</c> if the password is identical to the password of the user; otherwise, <c>false</c>.</returns>
        [Obsolete("IScriptUser.check_password(...) is no longer supported.")]
        bool check_password(string password);
        /// <summary>
        /// Changes the password of this user.
        /// </summary>
        /// <param name="old_password">The current clear text password.</param>
        /// <param name="new_password">The new clear text password.</param>
        /// <remarks>The current password must be passed explicitly, however the password is only changed it the user
        /// is logged in.</remarks>
        [Obsolete("IScriptUser.change_password(...) is no longer supported.")]
        void change_password(string old_password, string new_password);

        /// <summary>
        /// Removes this user from the user list.
        /// </summary>
        void remove();
        /// <summary>
        /// Changes the name of this user.
        /// </summary>
        /// <param name="newname">The new name.</param>
        void rename(string newname);

        /// <summary>
        /// Gets a list of all groups this user belongs to.
        /// </summary>
        /// <value>The groups this user belongs to.</value>
        IList<object> groups { get; }
    }

    /// <summary>
    /// Represents a user list that contains users and groups within a project.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptUserList : IEnumerable<IScriptUser>
    {
        /// <summary>
        /// Gets the user management this object belongs to.
        /// </summary>
        /// <value>The user management.</value>
        IScriptUserManagement user_management { get; }
        /// <summary>
        /// Gets the project this object belongs to.
        /// </summary>
        /// <value>The project.</value>
        IExtendedObject<IScriptProject> project { get; }

        /// <summary>
        /// Creates a new user account with the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The newly created user.</returns>
        IScriptUser create(string name);
        /// <summary>
        /// Gets the user with the specified identifier.
        /// </summary>
        /// <value>The identifier.</value>
        IScriptUser this[Guid id] { get; }
        /// <summary>
        /// Gets the user with the specified name.
        /// </summary>
        /// <value>The name.</value>
        IScriptUser this[string name] { get; }
    }

    /// <summary>
    /// Gives access to the user management data of the current project.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptUserManagement
    {
        /// <summary>
        /// Gets the project object this user management object belongs to.
        /// </summary>
        /// <value>The project object.</value>
        IExtendedObject<IScriptProject> project { get; }

        /// <summary>
        /// Gets the users in the current project.
        /// </summary>
        /// <value>The users in the project.</value>
        IScriptUserList users { get; }
        /// <summary>
        /// Gets the groups in the current project.
        /// </summary>
        /// <value>The groups in the project.</value>
        IScriptGroupList groups { get; }

        /// <summary>
        /// Gets the currently logged in user.
        /// </summary>
        /// <value>The current user, or <c>null</c> if no user is logged in.</value>
        IScriptUser logged_on_user { get; }
        /// <summary>
        /// Gets the time the current user logged in.
        /// </summary>
        /// <value>The login time.</value>
        DateTime login_time { get; }


        /// <summary>
        /// Logs the specified user in.
        /// </summary>
        /// <param name="username">The user name.</param>
        /// <param name="password">The clear text password.</param>
        void login(string username, string password);
        /// <summary>
        /// Logs out the currently logged in user.
        /// </summary>
        void logout();

        /// <summary>
        /// Checks whether a system extension for user management is available.
        /// </summary>
        /// <param name="type">The identifier of the script API, e.g. 
        /// <see cref="Constants.PermissionsExtensionGuid"/>.
        /// </param>
        /// <returns><c>true</c> if the system extension is available; otherwise, <c>false</c>.</returns>
        /// <remarks>User management requires a special system extension that is part 
        /// of the ElreVia prerelease version (not of the standard version).
        /// The system extension may still not be present even if the ElreVia prerelease
        /// version is used, when the ElreVia system is not installed completely 
        /// (installation option «additional framework editing languages»).
        /// </remarks>
        bool check_available(Guid type);

        /// <summary>
        /// Gets the permission to administrate users (and groups).
        /// </summary>
        /// <returns>A permission.</returns>
        /// <remarks>The identifier of the permission is 
        /// <see cref="Constants.UserManagementPermissionGuid"/>.
        /// For every system extension, the number of available permissions is checked.
        /// </remarks>
        IScriptPermission get_user_management_permission();
        /// <summary>
        /// Gets the permission for executing the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>A permission.</returns>
        IScriptCommandPermission get_command_permission(IScriptCommand command);
        /// <summary>
        /// Gets the permission for executing the command with the specified identifier.
        /// </summary>
        /// <param name="commandguid">The command identifier.</param>
        /// <returns>A permission.</returns>
        IScriptCommandPermission get_command_permission(Guid commandguid);
        /// <summary>
        /// Gets the permission for creating new objects of the specified type.
        /// </summary>
        /// <param name="factory">The object factory.</param>
        /// <returns>A permission.</returns>
        IScriptFactoryPermission get_factory_permission(IScriptObjectFactory factory);
        /// <summary>
        /// Gets the permission for creating new objects of the specified type.
        /// </summary>
        /// <param name="factoryguid">The identifier of the object factory.</param>
        /// <returns>A permission.</returns>
        IScriptFactoryPermission get_factory_permission(Guid factoryguid);
        /// <summary>
        /// Gets the permission for the specified object.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="kind">The kind of permission to retrieve.</param>
        /// <returns>A permission.</returns>
        IScriptObjectPermission get_object_permission(IExtendedObject<IScriptObject> obj, ObjectPermissionKind kind);

        /// <summary>
        /// Gets an object that contains information about the available permission types.
        /// </summary>
        IExtendedObject<IScriptPermissionTypes> types { get; }
    }

    /// <summary>
    /// Interface for both users and groups.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptUserOrGroup
    {
        /// <summary>
        /// Gets the project object this object belongs to.
        /// </summary>
        /// <value>The project.</value>
        IExtendedObject<IScriptProject> project { get; }
        /// <summary>
        /// Gets the user management object this user or group belongs to.
        /// </summary>
        /// <value>The user management this user or group belongs to.</value>
        IScriptUserManagement user_management { get; }
        /// <summary>
        /// Gets a value indicating whether this instance is a user object.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is an user object; otherwise, <c>false</c>.
        /// </value>
        bool is_user { get; }
        /// <summary>
        /// Gets a value indicating whether this instance is a group object.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is a group object; otherwise, <c>false</c>.
        /// </value>
        bool is_group { get; }

        /// <summary>
        /// Gets the identifier of this object.
        /// </summary>
        /// <value>The identifier.</value>
        Guid id { get; }
        /// <summary>
        /// Gets the name of this object.
        /// </summary>
        /// <value>The name.</value>
        string name { get; }
        /// <summary>
        /// Gets or sets the user-entered description of this object.
        /// </summary>
        /// <value>The description.</value>
        string description { get; set; }

        /// <summary>
        /// Adds a user or group to the specified group.
        /// </summary>
        /// <param name="parent">The group.</param>
        void add_to(IScriptGroup parent);
        /// <summary>
        /// Removes a user or group from the specified group.
        /// </summary>
        /// <param name="parent">The group.</param>
        void remove_from(IScriptGroup parent);
    }

    /// <summary>
    /// Represents a data element that has a built-in value.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptValueDataElement : IScriptDataElement
    {
        /// <summary>
        /// Default value, value and base type are all exchanged as strings, so numeric values must
        /// be given in their text form.
        /// </summary>
        string default_value { get; }
        string value { get; set; }
        string base_type { get; }

        /// <summary>
        /// Reading an online value waits for the controller; nTimeOut is in milliseconds, so the
        /// default waits one second.
        /// </summary>
        string read_online_value(int nTimeOut = 1000);
        /// <summary>
        /// Writes the value to the controller, unlike the value property, which changes the project
        /// value.
        /// </summary>
        void write_online_value(string value);
    }

    /// <summary>
    /// Interface for accessing description data of a device.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptVendorDescription
    {
        /// <summary>
        /// Numeric vendor identifier taken from the device description.
        /// </summary>
        int vendor_id { get; }
        string version { get; }
        IScriptVendorInfo vendor_info { get; }
        /// <summary>
        /// The TypeHint tells scripts that this untyped list is a tuple of device families.
        /// </summary>
        [TypeHint("tuple[IScriptDeviceFamily]")]
        IList<object> families { get; }
        /// <summary>
        /// Looks up a family by its numeric identifier; the identifiers are the same ones listed in
        /// families.
        /// </summary>
        IScriptDeviceFamily get_family(int family_id);
    }

    /// <summary>
    /// Interface for the vendor information of a device description.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptVendorInfo
    {
        /// <summary>
        /// Vendor name from the device description; each contact field below is a tuple of strings,
        /// because a vendor can list more than one entry.
        /// </summary>
        string name { get; }
        [TypeHint("tuple[str]")]
        IList<object> addresses { get; }
        [TypeHint("tuple[str]")]
        IList<object> phones { get; }
        [TypeHint("tuple[str]")]
        IList<object> faxes { get; }
        [TypeHint("tuple[str]")]
        IList<object> mail_addresses { get; }
        [TypeHint("tuple[str]")]
        IList<object> web_addresses { get; }
    }

    /// <summary>
    /// Represents a watchdog of a task object.
    /// </summary>
    [VersionHint("3.5.10.0")]
    [ReleasedInterface]
    public interface IScriptWatchdog
    {
        /// <summary>
        /// Enables or disables the watchdog check of the owning task.
        /// </summary>
        bool enabled { get; set; }
        /// <summary>
        /// Time and its unit are stored as separate strings, just like the task interval.
        /// </summary>
        string time { get; set; }
        string time_unit { get; set; }
        /// <summary>
        /// Sensitivity is passed as text, in the same way as the other task settings.
        /// </summary>
        string sensitivity { get; set; }
    }

    /// <summary>
    /// Object that provides access to general system functionality. This interface is available even when
    /// the ElreVia UI is not or no longer present.
    /// </summary>
    /// <remarks>See the <see cref="ISystem2"/> interface for additional functionality available in the
    /// ElreVia UI.</remarks>
    [ReleasedInterface]
    public interface ISystem
    {
        /// <summary>
        /// Terminates ElreVia.
        /// </summary>
        /// <param name="exitcode">The exit code to be returned from the main method. By convention, a non-zero exit code indicates an error.</param>
        /// <remarks>Since ElreVia 2.3.9.63, this function also works if a script is executed in the UI thread.</remarks>
        void exit([Optional] int exitcode);

        /// <summary>
        /// Enables output of internal debug and trace information to the standard output.
        /// </summary>
        bool trace { get; set; }
        /// <summary>
        /// Gets a value indicating whether the ElreVia UI is present, i.e. at least one window of the ElreVia user interface was opened. This
        /// information can be used to check in scripts whether they can use other interfaces such as system.ui or <see cref="ISystem2"/> that require
        /// a properly running UI.
        /// </summary>
        bool ui_present { get; }
        /// <summary>
        /// Writes a message to the specified message category, associated to the specified object.
        /// </summary>
        /// <param name="severity">The message severity.</param>
        /// <param name="stMessage">The message text.</param>
        /// <param name="obj">The optional associated object.</param>
        /// <param name="position">The optional position of an associated text range, or -1. Position and length are reported relative
        /// to the beginning of the specified <paramref name="obj"/>.</param>
        /// <param name="length">The optional length of the referenced text range.</param>
        void write_message(Messages.Severity severity, string stMessage, [Optional] IScriptTreeObject obj, [Optional, DefaultParameterValue(-1L)] long position, [Optional] short length);
        /// <summary>
        /// Gets the messages written to the specified message category since the last compile.
        /// </summary>
        /// <returns>The messages in the category.</returns>
        IList<string> get_messages(Guid category);
        /// <summary>
        /// Gets the messages written to the specified message category since the last compile.
        /// </summary>
        /// <returns>The messages in the category.</returns>
        IList<string> get_messages([Optional] string category);

        /// <summary>
        /// Gets the answers that should be used as answers to yes/no prompts.
        /// </summary>
        IDictionary<object, object> prompt_answers { get; }
        /// <summary>
        /// Gets the full path and file name of the ElreVia executable.
        /// </summary>
        string executable_filename { get; }

        /// <summary>
        /// Still declared so that older scripts still bind to it, but marked obsolete and no longer
        /// supported.
        /// </summary>
        [Obsolete("'system.process_messageloop' is no longer supported.")]
        void process_messageloop();
        /// <summary>
        /// Pauses the execution of the current script for the specified number of milliseconds.
        /// </summary>
        /// <param name="milliseconds">Time delay in milliseconds.</param>
        void delay(int milliseconds);
    }

    /// <summary>
    /// Interface that defines additional functionality provided by the system object. This interface is only
    /// available when the ElreVia UI is present.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.1.0")]
    public interface ISystem2 : ISystem
    {
        /// <summary>
        /// Gets or sets the handling of prompts displayed while a script is executed. Enabling flags of
        /// this property that are not enabled, can have an influence on the result of displayed prompts.
        /// </summary>
        [Obsolete("Please use 'system.script_prompt_handling', 'system.log_message_keys' and 'system.process_script_prompts' instead.")]
        PromptHandling prompt_handling { get; set; }
        /// <summary>
        /// Gets object for managing a subset of the ElreVia user interface features.
        /// </summary>
        IScriptUI ui { get; }
        /// <summary>
        /// Gets the interface for executing ElreVia menu commands.
        /// </summary>
        /// <value>The commands.</value>
        IScriptCommands commands { get; }
        /// <summary>
        /// Gets a list of the object factories.
        /// </summary>
        /// <value>The list of available object factories.</value>
        IScriptObjectFactories factories { get; }

        /// <summary>
        /// Still declared for compatibility with older scripts, but marked obsolete and no longer
        /// supported.
        /// </summary>
        [Obsolete("'system.execute_on_primary_thread' is no longer supported.")]
        void execute_on_primary_thread(PieceOfCode code, [Optional] bool async);
    }

    /// <summary>
    /// Interface that defines additional functionality provided by the system object. This interface is only
    /// available when the ElreVia UI is present.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.2.0")]
    public interface ISystem3 : ISystem2, ISystem
    {
        /// <summary>
        /// These overloads take extended objects; a position of -1 means no text range, and a
        /// default short length of 0 means an empty range.
        /// </summary>
        void write_message(Messages.Severity severity, string stMessage, IExtendedObject<IScriptObject> obj, [Optional, DefaultParameterValue(-1L)] long position, [Optional] short length);
        /// <summary>
        /// Overload for messages attached to a whole project, so no text position can be given.
        /// </summary>
        void write_message(Messages.Severity severity, string stMessage, IExtendedObject<IScriptProject> obj);

        /// <summary>
        /// severities is a flags value; the default All returns messages of every severity.
        /// </summary>
        IList<IScriptMessage> get_message_objects(Guid category, Messages.Severity severities = Messages.Severity.All);
        /// <summary>
        /// Gets the messages written to the specified message category since the last compile.
        /// </summary>
        /// <returns>The messages in the category.</returns>
        IList<IScriptMessage> get_message_objects(string category = null, Messages.Severity severities = Messages.Severity.All);

        /// <summary>
        /// Returns the list of message categories.
        /// </summary>
        /// <returns>The categories</returns>
        /// <param name="bActive">If <c>true</c>, only active message categories are
        /// returned, otherwise all message categories are returned.</param>
        IList<Guid> get_message_categories(bool bActive = true);

        /// <summary>
        /// Gets the description of the message category.
        /// </summary>
        /// <returns>The description of the message category.</returns>
        /// <param name="category">The message category.</param>
        string get_message_category_description(Guid category);

        /// <summary>
        /// Clears the messages of the given category, which affects what later calls to
        /// get_message_objects return for that category.
        /// </summary>
        void clear_messages(Guid category);
    }

    /// <summary>
    /// Interface that defines additional functionality provided by the system object. This interface is only
    /// available when the ElreVia UI is present.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.5.0")]
    public interface ISystem4 : ISystem3, ISystem2, ISystem
    {
        /// <summary>
        /// Gets or sets a value indicating whether the user can abort the execution of a script.
        /// </summary>
        /// <value>
        /// <c>true</c> if the user can abort the execution; otherwise, <c>false</c>.
        /// </value>
        bool abortable { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the script engine checks for script abort requests automatically. If this property is
        /// false, the script should check the abort state regularly by calling the <see cref="ISystem4.aborting"/> method.
        /// </summary>
        bool abort_autocheck { get; set; }
        /// <summary>
        /// Gets a value indicating whether a script abort request is pending. This happens when the user has tried to abort the execution
        /// while the script continued execution without checking for an abort.
        /// <para>
        /// <i>Note that when <see cref="ISystem4.abort_autocheck"/> is true, which is the default, this method always returns false.</i>
        /// </para>
        /// </summary>
        bool aborting { get; }

        /// <summary>
        /// Begins a progress description.
        /// </summary>
        /// <param name="description">The description of the task and its progress.</param>
        /// <param name="items">The total number of steps in the progress, or -1 if it is undetermined.</param>
        /// <param name="unit">The name of the unit for progress, or an empty string if no unit is applicable.</param>
        void progress_start(string description, int items = -1, string unit = "");
        /// <summary>
        /// Increments the progress by an amount and sets the step description. Only can be called after <see cref="progress_start"/>.
        /// </summary>
        /// <param name="item">The progress step description.</param>
        /// <param name="completed">Number of processed items.</param>
        void progress_step(string item, int completed = 1);
        /// <summary>
        /// Adjusts the progress to an absolute amount and sets the step description. Only can be called after <see cref="progress_start"/>.
        /// </summary>
        /// <param name="item">The progress step description.</param>
        /// <param name="absolute_progress">Number of processed items.</param>
        void progress_absolute(string item, int absolute_progress);
    }

    /// <summary>
    /// Interface that defines additional functionality provided by the system object. This interface is only
    /// available when the ElreVia UI is present.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.15.0")]
    public interface ISystem5 : ISystem4, ISystem3, ISystem2, ISystem
    {
        /// <summary>
        /// Gets whether loading of libraries in the background has finished. Checking whether this property explicitly gives true is useful then the script performs
        /// a load, save, compile or similar operation where libraries may be missing where they are not present when the previous operation did not explicitly wait until loading
        /// of libraries in the background had finished.
        /// </summary>
        bool background_loading_of_libraries_finished { get; }
    }

    /// <summary>
    /// Interface that defines additional functionality provided by the system object. This interface is only
    /// available when the ElreVia UI is present.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("4.2.0.0")]
    public interface ISystem6 : ISystem5, ISystem4, ISystem3, ISystem2, ISystem
    {
        /// <summary>
        /// Gets or sets the handling of prompts displayed while a script is executed. Enabling flags of
        /// this property that are not enabled, can have an influence on the result of displayed prompts.
        /// </summary>
        ScriptPromptHandling script_prompt_handling { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether script prompts are processed or not.
        /// </summary>
        bool process_script_prompts { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether details of prompts are logged in scripts. This includes the
        /// stacktrace where the prompt occurred.
        /// </summary>
        bool log_prompt_details { get; set; }
    }

    /// <summary>
    /// Callback function that is called to select from multiple-choice prompts.
    /// </summary>
    /// <param name="choices">The available choices.</param>
    /// <returns>The zero-based index of the chosen option, or -1 if the prompt should be ignored.</returns>
    [ReleasedDelegate]
    public delegate int MultipleChoiceSelector(IList<string> choices);
    /// <summary>
    /// Delegate for filtering objects while importing an exported native file.
    /// Can be used to only import specific objects.
    /// </summary>
    /// <param name="name">Name of the object</param>
    /// <param name="guid">GUID of the object, <see cref="System.Guid.Empty"/> for objects without GUID (e.g. POUs)</param>
    /// <param name="type">Type of the object. May be <c>null</c>, e.g. for objects like ST-text or folders.</param>
    /// <param name="path">Path of the parent of the object list: list of name and guid of parent object, starting from root object.</param>
    [ReleasedDelegate]
    public delegate bool NativeImportFilter(string name, System.Guid guid, string type, IList<Object> path);
    /// <summary>
    /// Determines the behaviour when an object with duplicate GUIDs is encountered when importing a native file.
    /// </summary>
    public enum NativeImportResolve
    {
        /// <summary>
        /// Replaces an existing object with the import object (this is the standard)
        /// </summary>
        [ReleasedEnumMember]
        replace = 1,
        /// <summary>
        /// Ignores the object to be imported and keeps the existing one
        /// </summary>
        [ReleasedEnumMember]
        skip = 2,
        /// <summary>
        /// Aborts the import of the file.
        /// </summary>
        [ReleasedEnumMember]
        cancel,
        /// <summary>The same value as replace.</summary>
        overwrite = replace,
        /// <summary>The same value as skip: the existing object is not overwritten.</summary>
        append = skip
    }

    /// <summary>
    /// The result of an import of a native file
    /// </summary>
    public enum NativeImportResult
    {
        /// <summary>
        /// No object has been imported because they all were already there.
        /// </summary>
        [ReleasedEnumMember]
        no_changes = 1,
        /// <summary>
        /// The objects have been imported successfully.
        /// </summary>
        [ReleasedEnumMember]
        ok = 2,
        /// <summary>
        /// Not all objects were imported, however there were no errors.
        /// </summary>
        [ReleasedEnumMember]
        skipped = 3,
        /// <summary>
        /// Import has finished with errors.
        /// </summary>
        [ReleasedEnumMember]
        errors = 4,
    }

    /// <summary>
    /// Integer combination of kinds of differences between a repository object and a project object.
    /// </summary>
    [Flags]
    [VersionHint("3.5.12.0")]
    public enum ObjectDifferences
    {
        /// <summary>No differences: files are equal.</summary>
        [ReleasedEnumMember]
        EQUAL = 0,
        /// <summary>The object is a new object, not included in reference project.</summary>
        [ReleasedEnumMember]
        ADDED = 1,
        /// <summary>The object was removed and is not found in the project.</summary>
        [ReleasedEnumMember]
        DELETED = 2,
        /// <summary>The object's content has changed.</summary>
        [ReleasedEnumMember]
        CONTENT_CHANGED = 1 << 2,
        /// <summary>the object was moved to another position in the object tree.</summary>
        [ReleasedEnumMember]
        FOLDER_CHANGED = 1 << 3,
        /// <summary>The object projects access and permission rights have been modified.</summary>
        [ReleasedEnumMember]
        ACCESS_RIGHTS_CHANGED = 1 << 4,
        /// <summary>The projects properties have been changed.</summary>
        [ReleasedEnumMember]
        PROPERTIES_CHANGED = 1 << 5,
        /// <summary>The project was renamed.</summary>
        [ReleasedEnumMember]
        RENAMED = 1 << 6,
        /// <summary>The object's content, access or parent folder has changed.</summary>
        [ReleasedEnumMember]
        ANY_CHANGES = 0x00ffffff,
        /// <summary>The same value as EQUAL.</summary>
        None = EQUAL,
        /// <summary>The same value as ANY_CHANGES.</summary>
        Any = ANY_CHANGES
    }

    /// <summary>
    /// A piece of code executed on the primary thread.
    /// </summary>
    [ReleasedDelegate]
    public delegate void PieceOfCode();

    /// <summary>
    /// Specifies what kind of POU to use or create.
    /// </summary>
    [VersionHint("3.5.9.0")]
    public enum PouType
    {
        /// <summary>
        /// Each POU kind uses an explicit value starting at 1, so zero is not a valid POU type.
        /// </summary>
        [ReleasedEnumMember]
        Program = 1,
        /// <summary>
        /// Function block, with a value fixed at 2.
        /// </summary>
        [ReleasedEnumMember]
        FunctionBlock = 2,
        /// <summary>
        /// Function, with a value fixed at 3.
        /// </summary>
        [ReleasedEnumMember]
        Function = 3
    }

    /// <summary>
    /// Delegate function that represents a callback that can be used to customize the behaviour of the archive import while importing
    /// persistent variables with absolute path declarations.
    /// </summary>
    /// <param name="path">The path name of the declaration site.</param>
    /// <returns>The way to handle the absolute path including a possibly customized replacement address.</returns>
    [ReleasedDelegate]
    public delegate ProjectArchive.PromptOverwriteResult PromptAbsolutePath(string path);

    /// <summary>
    /// Tells whether a specific listed choice is acceptable.
    /// </summary>
    /// <param name="choice">The choice to verify.</param>
    /// <returns><c>true</c> if the choice is acceptable, <c>false</c> otherwise.</returns>
    [ReleasedDelegate]
    public delegate bool PromptChoiceFilter(string choice);

    /// <summary>
    /// Provides the initial value of an unspecific prompting control.
    /// </summary>
    /// <param name="control_id">Identifier of the prompting control.</param>
    /// <returns>The initial value of the prompting control; <c>null</c> to let the default behaviour take place.</returns>
    [ReleasedDelegate]
    public delegate string PromptCustomControlValueProvider(string control_id);

    /// <summary>
    /// Specifies how script prompts are handled.
    /// </summary>
    [Flags]
    public enum PromptHandling
    {
        /// <summary>
        /// Indicates that all script prompts should automatically be answered with their default answer
        /// which is normally the safe ("cancel") answer.
        /// </summary>
        [ReleasedEnumMember]
        None = 0,
        /// <summary>
        /// Indicates that all prompt messages should be written to the standard output stream when
        /// they are displayed, using the message category "Script prompt" (Programming).
        /// If not specified, simple prompts - and all other prompts if the <see cref="ProcessScriptPrompts"/> 
        /// flag is not set either - will be automatically answered with their default answer
        /// which is normally the safe ("cancel") answer.
        /// </summary>
        [ReleasedEnumMember]
        ForwardSimplePrompts = 0x0001,
        /// <summary>
        /// Indicates that all prompt messages that do not require a user response should be written
        /// to the "Script messages" category in the message view. If not specified, these messages
        /// will be reported as instructed by the scripting engine whenever these prompts are shown.
        /// </summary>
        [ReleasedEnumMember]
        LogSimplePrompts = 0x0002,
        /// <summary>
        /// Indicates that special text input prompts (created via the called script or via the specific API) are enabled.
        /// </summary>
        [ReleasedEnumMember]
        EnableTextPrompts = 0x0004,
        /// <summary>
        /// Indicates that all prompt that are not simple messages or text prompts are processed.
        /// </summary>
        [ReleasedEnumMember]
        ProcessScriptPrompts = 0x0008,
        /// <summary>
        /// Indicates that all prompt messages that do not require a user response should be written
        /// to the "Script messages" category as message key, message arguments and translated message.
        /// In this case the messages are reported in the language used in the library that created the
        /// message instead of the current system language.
        /// If flag <see cref="ForwardSimplePrompts"/> is set, the messages are reported additionally
        /// to the standard output.
        /// </summary>
        [ReleasedEnumMember]
        LogMessageKeys = 0x0010,
        /// <summary>
        /// Indicates that prompts without a predefined answer are forwarded.
        /// </summary>
        ForwardUnknownPrompt = 0x0020,
        // The names that the system script driver reads.
        ForwardKnownPrompt = ForwardSimplePrompts,
        LogPromptCallDetails = LogMessageKeys,
        ProcessPromptsViaScript = ProcessScriptPrompts,
    }

    /// <summary>
    /// Specifies how script prompts are handled.<para/>
    /// The flags cannot be combined with each other (<see cref="ScriptPromptHandling"/> is marked with <see cref="FlagsAttribute"/> because the underlying enum type
    /// defines the single flags as [Flags]).
    /// </summary>
    [Flags]
    public enum ScriptPromptHandling
    {
        /// <summary>
        /// Indicates that script prompts should be suppressed using the default action (this is the historic script prompt behaviour).
        /// </summary>
        [ReleasedEnumMember]
        SuppressPrompts = 0,
        /// <summary>
        /// Indicates that all prompt messages (except simple messages with OK button and questions with text input) are written to the message storage output 
        /// using the message category that is specified for 'Log' (see <see cref="ISystem6.log_prompt_details"/>).
        /// </summary>
        [ReleasedEnumMember]
        LogPrompts = 0x0001,
        /// <summary>
        /// Indicates that script prompts are forwarded if and only if no predefined prompt answer for the prompt with the corresponding message identifier is specified
        /// and thus the default action for the appropriate type of prompt item cannot be executed.
        /// </summary>
        [ReleasedEnumMember]
        ForwardUnknownPrompts = 0x0002,
        /// <summary>
        /// Indicates that all script prompts are forwarded.
        /// </summary>
        [ReleasedEnumMember]
        AlwaysForwardPrompts = 0x0004,
        // The names that the system script driver reads.
        Default = LogPrompts,
        ForwardKnownPrompt = AlwaysForwardPrompts,
        ForwardUnknownPrompt = ForwardUnknownPrompts,
    }

    /// <summary>
    /// Specifies the type of a POU called by a call point, call stub or a task.
    /// </summary>
    [VersionHint("3.5.12.10")]
    public enum SpecialPouType
    {
        /// <summary>No specific POU type</summary>
        [ReleasedEnumMember]
        none = 0,
        /// <summary>check array bounds (__CHECKARRAYBOUNDS)</summary>
        [ReleasedEnumMember]
        check_bounds = 0x01,
        /// <summary>check for nil pointers before dereferencing (__CHECKPOINTER)</summary>
        [ReleasedEnumMember]
        check_pointer = 0x02,
        /// <summary>check the range of an unsigned value (__CHECKRANGE)</summary>
        [ReleasedEnumMember]
        check_range_unsigned = 0x03,
        /// <summary>check the range of a signed value (__CHECKRANGE)</summary>
        [ReleasedEnumMember]
        check_range_signed = 0x04,
        /// <summary>check a division by zero in case of REAL 64 (LREAL) (__CHECKDIVREAL64)</summary>
        [ReleasedEnumMember]
        check_div_real_64 = 0x05,
        /// <summary>check a division by zero in case of REAL 32 (REAL) (__CHECKDIVREAL32)</summary>
        [ReleasedEnumMember]
        check_div_real_32 = 0x06,
        /// <summary>check a division by zero in case of INT 64 (LINT) (__CHECKDIVINT64)</summary>
        [ReleasedEnumMember]
        check_div_int_64 = 0x07,
        /// <summary>check a division by zero in case of INT 32 (INT) (__CHECKDIVINT32)</summary>
        [ReleasedEnumMember]
        check_div_int_32 = 0x08,
        /// <summary>check the range of an unsigned value (__CHECKLRANGE)</summary>
        [ReleasedEnumMember]
        check_l_range_unsigned = 0x09,
        /// <summary>check the range of a signed value (__CHECKLRANGE)</summary>
        [ReleasedEnumMember]
        check_l_range_signed = 0x0A,
        /// <summary>The same values under the names of the implicit check kinds.</summary>
        Indices = check_bounds,
        Ptr = check_pointer,
        Range = check_range_unsigned,
        RangeSigned = check_range_signed,
        Ldiv = check_div_real_64,
        Div = check_div_real_32,
        Dli_v = check_div_int_64,
        Idiv = check_div_int_32,
        Lrange = check_l_range_unsigned,
        LrangeSigned = check_l_range_signed,
    }

    /// <summary>
    /// Application-defined function to determine whether untrusted TLS connections should be accepted.
    /// </summary>
    /// <param name="certificate">The certificate that was not trusted.</param>
    /// <param name="chain">Certificate chain evaluated by the TLS stack.</param>
    /// <param name="node_name">The hostname of the connected server.</param>
    /// <returns><c>true</c> if the certificate can be accepted, <c>false</c> otherwise.</returns>
    [ReleasedDelegate]
    public delegate bool TrustsCertificateCallback(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, string node_name);
}
