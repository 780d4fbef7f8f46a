/*
 * Defines the script handle to an application in online mode: login and logout, start and stop,
 * boot application creation, source download, and reading, preparing, writing and forcing variable
 * values. Because it is IDisposable, callers should dispose it when they are done. Expressions and
 * values pass as strings in both directions, so any conversion to typed values falls to the
 * implementation and the caller.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;


using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [DispId((int)OnlineApplicationDispatchId.BaseId)]
    [IndexedProperties()]
    [ReleasedInterface()]
    
    public interface IScriptOnlineApplication : IDisposable
    {
        /// <summary>
        /// Neither login parameter has a default, so every caller must pass delete_foreign_apps
        /// explicitly.
        /// </summary>
        [DispId((int)CmdInterfaceDispatchId.login_application)]
        void login(OnlineChangeOption change_option, bool delete_foreign_apps);
        [DispId((int)CmdInterfaceDispatchId.logout_application)]
        void logout();
        bool is_logged_in { get; }
        [DispId((int)CmdInterfaceDispatchId.application_start)]
        void start();
        [DispId((int)CmdInterfaceDispatchId.application_stop)]
        void stop();
        ApplicationState application_state { get; }
        OperatingState operation_state { get; }
        [DispId((int)CmdInterfaceDispatchId.create_boot_application)]
        void create_boot_application();
        [DispId((int)CmdInterfaceDispatchId.source_download)]
        void source_download();
        /// <summary>
        /// write_prepared_values and force_prepared_values take no arguments, so they act on
        /// whatever set_prepared_value has stored beforehand.
        /// </summary>
        [DispId((int)CmdInterfaceDispatchId.write_prepared_values)]
        void write_prepared_values();
        [DispId((int)CmdInterfaceDispatchId.force_prepared_values)]
        void force_prepared_values();
        [DispId((int)CmdInterfaceDispatchId.unforce_all_values)]
        void unforce_all_values();
        String get_prepared_value(String expression);
        String read_value(String expression);
        /// <summary>
        /// The two read_values overloads differ only in how the expressions are passed: as a
        /// sequence, or as a params array of separate arguments.
        /// </summary>
        IList<String> read_values(IEnumerable<String> expressions);
        IList<String> read_values(params String[] expressions);
        IList<String> get_prepared_expressions();
        IList<String> get_forced_expressions();
        void set_prepared_value(String expression, String value);
        /// <summary>
        /// restore is Optional, so omitting it passes false.
        /// </summary>
        void set_unforce_value(String expression, [Optional] Boolean restore);
        Int32 timeout { get; set; }
    }
}
