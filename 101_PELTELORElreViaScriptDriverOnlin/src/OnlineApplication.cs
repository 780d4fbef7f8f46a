/*
 * Lets scripts drive one application object of the primary project online: log in, start, stop,
 * reset, and read, prepare, write or force variable values. Each call fetches the live online
 * application again through the Application property. Variable access goes through
 * GetOnlineVarRef, which keeps one watch per expression string and registers this instance with
 * OnlineInstanceRegister when the first watch is created; Dispose unregisters the instance and
 * releases the watches. State changes and reads block in WaitForCondition, which pumps Windows
 * messages until a condition holds or the timeout in seconds runs out. Login, boot-application
 * creation and source download run as commands through CommandWrapper, which rethrows any
 * exception a command raises.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.VersionStore;
using PELTELOR.ElreVia.Core.Vst;
using PELTELOR.ElreVia.Core.VstApp;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ScriptDriverOnline
{
	/// <summary>
	/// Equality and hash code come from the wrapped script object, so two wrappers of the same
	/// object compare equal.
	/// </summary>
	internal class OnlineApplication : IScriptOnlineApplication2, IDisposable, IEquatable<OnlineApplication>
	{
		/// <summary>
		/// Command identifiers passed to CommandWrapper.ExecuteCommand; login uses
		/// MULTIPLE_DOWNLOAD_COMMAND_GUID.
		/// </summary>
		private static readonly global::System.Guid CREATE_BOOT_APP_GUID = new global::System.Guid("{cf46872e-7cf6-484e-acee-f8b9da763449}");
		private static readonly global::System.Guid SOURCE_DOWNLOAD_GUID = new global::System.Guid("{42545C70-5715-41de-B98D-CC3FEC79F536}");
		private static readonly global::System.Guid MULTIPLE_DOWNLOAD_COMMAND_GUID = new global::System.Guid("{FE09B175-5F71-413a-B5ED-253520184B64}");

		private readonly IScriptObject _scriptObject;
		private readonly ScriptExecutionEventArgs _executionArgs;

		/// <summary>
		/// The checks run in order: the object must be an application, it must belong to the
		/// primary project, and the online manager must return an instance for it. If any check
		/// fails, the constructor throws.
		/// </summary>
		public OnlineApplication(IExtendedObject<IScriptObject> scriptObject, ScriptExecutionEventArgs scriptExecutionEventArgs)
		{
			_scriptObject = scriptObject.BaseObject;
			_executionArgs = scriptExecutionEventArgs;

			IMetaObjectStub targetObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_scriptObject.handle, _scriptObject.guid);
			if (!typeof(IApplicationObject).IsAssignableFrom(targetObjectStub.ObjectType))
			{
				throw new ArgumentException(Resources.GivenObjectIsNoApplicationObject);
			}
			if (!_scriptObject.project.BaseObject.primary)
			{
				throw new ArgumentException(Resources.OnlineApplicationMustBeOfPrimaryProject);
			}
			if (Application == null)
			{
				throw new InvalidOperationException(Resources.CannotGetIOnlineApplicationInstance);
			}
		}

		public void login(OnlineChangeOption onlineChangeOption, bool bDeleteForeignApps)
		{
			// The device-prefixed application name comes first, then the flags. An
			// OnlineChangeOption outside the three handled cases adds no online-change argument.
			List<string> loginArguments = new List<string>();
			loginArguments.Add(GetDevicePrefixedApplicationName(_scriptObject.guid));
			loginArguments.Add("omit-result-dialog");
			loginArguments.Add("stay-logged-in");
			switch (onlineChangeOption)
			{
				case OnlineChangeOption.Try:
					loginArguments.Add("online-change=try");
					break;
				case OnlineChangeOption.Force:
					loginArguments.Add("online-change=force");
					break;
				case OnlineChangeOption.Never:
					loginArguments.Add("online-change=never");
					break;
			}
			if (bDeleteForeignApps)
			{
				loginArguments.Add("delete-old-apps");
			}
			// Errors the command reports through the message service, rather than as exceptions,
			// are collected here and rethrown with their text.
			using (IErrorCatchingMessageService messageService = MessageServiceHandler.InstallMessageService())
			{
				CommandWrapper.ExecuteCommand(MULTIPLE_DOWNLOAD_COMMAND_GUID, loginArguments.ToArray());
				if (!string.IsNullOrEmpty(messageService.ErrorMessage))
				{
					throw new Exception(string.Format(Resources.LoginFailed0, messageService.ErrorMessage));
				}
			}
			// A command that returns without error can still leave the application logged out, so
			// the login state is checked afterwards.
			if (!is_logged_in)
			{
				throw new Exception(Resources.LoginFailed);
			}
			// Waits until the state leaves NotLoaded before the online UI is told about the login.
			WaitForCondition(ApplicationStateDefined);

			APEnvironment.OnlineUIMgr.Login(_scriptObject.guid);
		}

		public void logout()
		{
			IOnlineApplication app = Application;
			// Does nothing if the application is already logged out.
			if (app.IsLoggedIn)
			{
				app.Logout();
			}
		}

		public bool is_logged_in
		{
			get { return Application.IsLoggedIn; }
		}

		public void start()
		{
			WaitForCondition(ApplicationStateDefined);
			ApplicationState applicationState = Application.ApplicationState;
			// Only Unknown, Stopped and HaltOnBreakpoint may be started; for example, Running
			// throws here.
			if (applicationState != ApplicationState.Unknown
			&& applicationState != ApplicationState.Stopped
			&& applicationState != ApplicationState.HaltOnBreakpoint)
			{
				throw new InvalidOperationException(string.Format(Resources.CannotStartIfApplicationStateIsX0, applicationState));
			}
			Application.Start();
			// Blocks until the state is Running, or throws TimeoutException when the timeout runs
			// out.
			WaitForCondition(ApplicationStateRunning);
		}

		public void stop()
		{
			WaitForCondition(ApplicationStateDefined);
			ApplicationState applicationState = Application.ApplicationState;
			// NotLoaded, Stopped and HaltOnBreakpoint are refused; any other state, including
			// Unknown, is stopped and then awaited until Stopped.
			if (applicationState == ApplicationState.NotLoaded
			|| applicationState == ApplicationState.Stopped
			|| applicationState == ApplicationState.HaltOnBreakpoint)
			{
				throw new InvalidOperationException(string.Format(Resources.CannotStopIfApplicationStateIsX0, applicationState));
			}
			Application.Stop();
			WaitForCondition(ApplicationStateStopped);
		}

		public ApplicationState application_state
		{
			get { return Application.ApplicationState; }
		}

		public OperatingState operation_state
		{
			get { return Application.OperatingState; }
		}

		public void create_boot_application()
		{
			IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_scriptObject.handle);
			global::System.Guid formerActiveApplication = project.ActiveApplication;
			// The command acts on the project's active application, so this application is made
			// active for the call. The finally block restores the former one even if the command
			// throws.
			bool bNeedRestore = formerActiveApplication != _scriptObject.guid;
			try
			{
				if (bNeedRestore)
				{
					project.ActiveApplication = _scriptObject.guid;
				}
				CommandWrapper.ExecuteCommand(CREATE_BOOT_APP_GUID, new string[0]);
			}
			finally
			{
				if (bNeedRestore)
				{
					project.ActiveApplication = formerActiveApplication;
				}
			}
		}

		public void source_download()
		{
			IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_scriptObject.handle);
			global::System.Guid formerActiveApplication = project.ActiveApplication;
			// Uses the same temporary switch of the active application as create_boot_application.
			bool bNeedRestore = formerActiveApplication != _scriptObject.guid;
			try
			{
				if (bNeedRestore)
				{
					project.ActiveApplication = _scriptObject.guid;
				}
				CommandWrapper.ExecuteCommand(SOURCE_DOWNLOAD_GUID, new string[0]);
			}
			finally
			{
				if (bNeedRestore)
				{
					project.ActiveApplication = formerActiveApplication;
				}
			}
		}

		public void set_prepared_value(string stExpression, string stText)
		{
			// check expression
			APEnvironment.MonitoringUtilities.CheckValidAddress(stExpression);
			IOnlineVarRef iOnlineVarRef = GetOnlineVarRef(stExpression);

			// convert
			object typedValue;
			// Empty or null text clears the prepared value, and the two marker strings pick the
			// unforce variants. Any other text is checked against the variable and parsed as an
			// IEC literal.
			if (string.IsNullOrEmpty(stText))
			{
				typedValue = null;
			}
			else if ("<Unforce>".Equals(stText))
			{
				typedValue = PreparedValues.Unforce;
			}
			else if ("<Unforce and restore>".Equals(stText))
			{
				typedValue = PreparedValues.UnforceAndRestore;
			}
			else
			{
				// Prefers the IVarRef that GetOnlineVarRef stored in Tag, and resolves the
				// expression again when the tag is null.
				IVarRef varRef = ((iOnlineVarRef as IOnlineVarRef3) as IOnlineVarRef2).Tag as IVarRef;
				if (varRef == null)
				{
					varRef = APEnvironment.LanguageModelMgr.GetVarReference(_scriptObject.guid, stExpression);
				}

				// check value
				APEnvironment.MonitoringUtilities.CheckValidValue(varRef, stText, _scriptObject.guid);

				TypeClass typeClass;
				APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetLiteralValue(stText, out typedValue, out typeClass);
			}
			iOnlineVarRef.PreparedValue = typedValue;
		}

		public void set_unforce_value(string stExpression, bool bRestore)
		{
			IOnlineVarRef iOnlineVarRef = GetOnlineVarRef(stExpression);
			if (bRestore)
			{
				iOnlineVarRef.PreparedValue = PreparedValues.UnforceAndRestore;
			}
			else
			{
				iOnlineVarRef.PreparedValue = PreparedValues.Unforce;
			}
		}

		public string get_prepared_value(string stExpression)
		{
			IOnlineVarRef iOnlineVarRef = GetOnlineVarRef(stExpression);
			// Reverses set_prepared_value: null and the two marker objects map back to null and
			// the marker strings. Any other value is formatted as a decimal IEC literal using the
			// type class of the expression.
			object typedValue = iOnlineVarRef.PreparedValue;
			if (typedValue == null)
			{
				return null;
			}
			// Compares by reference against the shared marker objects, not by value.
			if (typedValue == PreparedValues.Unforce)
			{
				return "<Unforce>";
			}
			if (typedValue == PreparedValues.UnforceAndRestore)
			{
				return "<Unforce and restore>";
			}
			IConverterToIEC converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(false, false, DisplayMode.Decimal);
			TypeClass typeClass = iOnlineVarRef.Expression.Type.Class;
			return converter.GetLiteralText(typedValue, typeClass);
		}

		public string read_value(string stExpression)
		{
			IOnlineVarRef varRef = GetOnlineVarRef(stExpression);
			// Monitoring runs only while the value is read, and the finally block suspends it
			// again even on timeout.
			varRef.ResumeMonitoring();
			try
			{
				// Data is ready once the watch state is neither Unknown nor QueryingData.
				WaitForCondition(() => varRef.State != VarRefState.Unknown && varRef.State != VarRefState.QueryingData);
				object typedValue = varRef.Value;
				if (typedValue == null)
				{
					return null;
				}
				IConverterToIEC converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(false, false, DisplayMode.Decimal);
				TypeClass typeClass = varRef.Expression.Type.Class;
				return converter.GetLiteralText(typedValue, typeClass);
			}
			finally
			{
				varRef.SuspendMonitoring();
			}
		}

		public IList<string> read_values(IEnumerable<string> expressions)
		{
			IList<IOnlineVarRef> refs = new List<IOnlineVarRef>();
			// All watches are resumed first and then awaited together, so one timeout covers the
			// whole batch. Results keep the input order, and a null value gives a null entry. A
			// repeated expression returns the same cached watch, which is then resumed and
			// suspended twice.
			try
			{
				// initialize online var refs
				foreach (string expr in expressions)
				{
					IOnlineVarRef varRef = GetOnlineVarRef(expr);
					varRef.ResumeMonitoring();
					refs.Add(varRef);
				}

				// wait for completion of data querying
				WaitForCondition(() =>
				{
					foreach (IOnlineVarRef varRef in refs)
					{
						if (varRef.State == VarRefState.Unknown || varRef.State == VarRefState.QueryingData)
						{
							return false;
						}
					}
					return true;
				});

				// convert online var refs
				IList<string> result = new List<string>();
				IConverterToIEC converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(false, false, DisplayMode.Decimal);
				foreach (IOnlineVarRef varRef in refs)
				{
					object typedValue = varRef.Value;
					if (typedValue == null)
					{
						result.Add(null);
						continue;
					}
					TypeClass typeClass = varRef.Expression.Type.Class;
					string stText = converter.GetLiteralText(typedValue, typeClass);
					result.Add(stText);
				}
				return result;
			}
			finally
			{
				// suspend all online var refs
				foreach (IOnlineVarRef varRef in refs)
				{
					varRef.SuspendMonitoring();
				}
			}
		}

		public IList<string> read_values(params string[] expressions)
		{
			// The cast selects the IEnumerable overload; without it, this params overload would
			// call itself.
			return read_values((IEnumerable<string>)expressions);
		}

		public IList<string> get_prepared_expressions()
		{
			IOnlineVarRef[] onlineVarRefs = Application.PreparedVarRefs;
			// Lists each expression text once, even when several watches have the same expression,
			// and skips watches with a null prepared value.
			IList<string> result = new List<string>(onlineVarRefs.Length);
			foreach (IOnlineVarRef varRef in onlineVarRefs)
			{
				if (varRef.PreparedValue != null)
				{
					string expr = varRef.Expression.ToString();
					if (!result.Contains(expr))
					{
						result.Add(expr);
					}
				}
			}
			return result;
		}

		public IList<string> get_forced_expressions()
		{
			// Returns forced expressions without duplicates, in the order the application returns
			// them.
			IOnlineVarRef[] onlineVarRefs = Application.GetForcedVarRefs();
			IList<string> result = new List<string>(onlineVarRefs.Length);
			foreach (IOnlineVarRef varRef in onlineVarRefs)
			{
				string expr = varRef.Expression.ToString();
				if (!result.Contains(expr))
				{
					result.Add(expr);
				}
			}
			return result;
		}

		public void write_prepared_values()
		{
			WriteOrForce(false);
		}

		public void force_prepared_values()
		{
			WriteOrForce(true);
		}

		public void unforce_all_values()
		{
			if (!is_logged_in)
			{
				throw new InvalidOperationException(Resources.ApplicationNotLoggedIn);
			}
			// The list stays empty when the bulk release succeeds, so no exception is thrown in
			// that case.
			IList<string> failedExpressions = new List<string>();
			// When the bulk release fails, every variable that still holds a prepared value or is
			// still forced is reported as failed.
			if (!Application.ReleaseForceValues())
			{
				// try to operate single variables
				foreach (IOnlineVarRef forcedVarRef in Application.PreparedVarRefs)
				{
					if (forcedVarRef.PreparedValue != null)
					{
						failedExpressions.Add(forcedVarRef.Expression.ToString());
					}
				}
				// Forced expressions already reported from the prepared list are not added a
				// second time.
				foreach (string expr in get_forced_expressions())
				{
					if (!failedExpressions.Contains(expr))
					{
						failedExpressions.Add(expr);
					}
				}
			}
			if (failedExpressions.Count > 0)
			{
				throw new ValuesFailedException(failedExpressions);
			}
		}

		/// <summary>
		/// Given in seconds. WaitForCondition converts it to milliseconds, so the default of 60
		/// gives a 60000 ms timer.
		/// </summary>
		public int timeout
		{
			get { return _iTimeout; }
			set { _iTimeout = value; }
		}

		private IOnlineVarRef GetOnlineVarRef(string expression)
		{
			IOnlineVarRef onlineVarRef;
			// The cache key is the exact expression string, so texts that differ only in spacing
			// get separate watches.
			if (!_onlineVarRefs.TryGetValue(expression, out onlineVarRef))
			{
				IVarRef varRef = APEnvironment.LanguageModelMgr.GetVarReference(_scriptObject.guid, expression);
				onlineVarRef = APEnvironment.OnlineMgr.CreateWatch(varRef);
				IOnlineVarRef3 ov3 = onlineVarRef as IOnlineVarRef3;
				// Storing the resolved IVarRef in Tag lets set_prepared_value validate values
				// without resolving the expression again.
				if (ov3 != null)
				{
					(ov3 as IOnlineVarRef2).Tag = varRef;
				}
				// Registration happens once, when the first watch enters the empty cache. This
				// matches Dispose, which unregisters only while the cache holds entries.
				if (_onlineVarRefs.Count == 0)
				{
					OnlineInstanceRegister.Register(_executionArgs, this);
				}
				_onlineVarRefs[expression] = onlineVarRef;
			}
			return onlineVarRef;
		}

		/// <summary>
		/// Predicates that login, start and stop pass to WaitForCondition.
		/// </summary>
		private bool ApplicationStateDefined()
		{
			return application_state != ApplicationState.NotLoaded;
		}

		private bool ApplicationStateStopped()
		{
			return application_state == ApplicationState.Stopped;
		}

		private bool ApplicationStateRunning()
		{
			return application_state == ApplicationState.Running;
		}

		private delegate bool BoolFunc();

		private void WaitForCondition(BoolFunc condition)
		{
			// Every wait needs a login, so start, stop and reads throw InvalidOperationException
			// right away when logged out.
			if (!is_logged_in)
			{
				throw new InvalidOperationException(Resources.ApplicationNotLoggedIn);
			}

			// Processes pending messages once, so state updates delivered on the UI thread are
			// seen before the first check.
			global::System.Windows.Forms.Application.DoEvents();
			
			if (condition())
			{
				return;
			}
			bool bHaveToWait = true;
			// A Windows Forms timer raises Tick on this thread's message loop, so the handler runs
			// only inside DoEvents below. The handler clears bHaveToWait to end the loop.
			using (Timer timer = new Timer())
			{
				timer.Interval = _iTimeout * 1000;
				timer.Tick += (sender, e) =>
					{
						timer.Stop();
						bHaveToWait = false;
					};
				timer.Start();
				while (bHaveToWait && !condition())
				{
					// WaitMessage blocks until a message arrives instead of spinning. The timer's
					// own message wakes it no later than the timeout.
					WaitMessage();
					global::System.Windows.Forms.Application.DoEvents();
				}
			}
			// The condition is checked once more after the loop, so a state reached just as the
			// timer fires still counts as success.
			if (!condition())
			{
				throw new global::System.TimeoutException();
			}
		}

		/// <summary>
		/// Writes or forces every prepared watch in one call. A watch whose PreparedValue is still
		/// non-null afterwards counts as failed, and all failed expressions are reported in one
		/// ValuesFailedException.
		/// </summary>
		private void WriteOrForce(bool bForce)
		{
			// check application
			IOnlineApplication app = Application;
			if (!app.IsLoggedIn)
			{
				throw new InvalidOperationException(Resources.ApplicationNotLoggedIn);
			}

			// perform operation
			IOnlineVarRef[] forceBuffer = app.PreparedVarRefs;
			// With no prepared watches, the method returns without writing anything.
			if (forceBuffer != null && forceBuffer.Length != 0)
			{
				if (bForce)
				{
					app.ForceVariables(forceBuffer);
				}
				else
				{
					app.WriteVariables(forceBuffer);
				}
				IList<string> failedExpressions = new List<string>();
				foreach (IOnlineVarRef varRef in forceBuffer)
				{
					if (varRef.PreparedValue != null)
					{
						failedExpressions.Add(varRef.Expression.ToString());
					}
				}
				if (failedExpressions.Count > 0)
				{
					throw new ValuesFailedException(failedExpressions);
				}
			}
		}

		// generate a device-prefixed application name like "Device.Application"
		private static string GetDevicePrefixedApplicationName(global::System.Guid objectGuid)
		{
			StringBuilder nameBuilder = new StringBuilder();
			// Walks parents up to the root and prepends only application and device names. For
			// example, device D holding folder F holding application A gives "D.A".
			while (objectGuid != global::System.Guid.Empty)
			{
				// Looks objects up in the primary project, which the constructor requires this
				// application to belong to.
				IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, objectGuid);
				if (typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType) || typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
				{
					if (nameBuilder.Length == 0)
					{
						nameBuilder.Insert(0, stub.Name);
					}
					else
					{
						nameBuilder.Insert(0, stub.Name + ".");
					}
				}
				objectGuid = stub.ParentObjectGuid;
			}
			return nameBuilder.ToString();
		}

		/// <summary>
		/// Fetched from the online manager on every access and never cached. It throws instead of
		/// returning null, so callers can rely on a non-null instance.
		/// </summary>
		internal IOnlineApplication5 Application
		{
			get
			{
				IOnlineApplication5 res = (IOnlineApplication5)APEnvironment.OnlineMgr.GetApplication(_scriptObject.guid);
				if (res == null)
				{
					throw new InvalidOperationException(Resources.CannotGetIOnlineApplicationInstance);
				}
				return res;
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			// The cache is cleared, so a second call does nothing.
			if (_onlineVarRefs.Count > 0)
			{
				OnlineInstanceRegister.Unregister(_executionArgs, this);
				foreach (IOnlineVarRef onlineVarRef in _onlineVarRefs.Values)
				{
					onlineVarRef.Release();
				}
				_onlineVarRefs.Clear();
			}
		}

		#endregion

		public void reset(ResetOption resetOption, bool forceKill)
		{
			if (!Application.IsLoggedIn)
			{
				throw new InvalidOperationException(Resources.ApplicationMustBeLoggedIn);
			}
			IOnlineDevice5 device = Application.OnlineDevice as IOnlineDevice5;
			if (device == null)
			{
				throw new InvalidOperationException(Resources.OnlineDevice5NeededForThisOperation);
			}
			// disable debug breakpoints (bp in oplist)
			foreach (IBP breakpoint in APEnvironment.BPMgr.GetBreakpoints(_scriptObject.guid))
			{
				APEnvironment.BPMgr.DisableBreakpoint(breakpoint);
			}
			// process halt - if inside an active method call (a stack exists), the app cannot be resetted
			if (Application.ApplicationState == ApplicationState.HaltOnBreakpoint)
			{
				// Runs a single cycle unless forceKill is set and the device supports the
				// force-kill debug operation. For example, forceKill on a device without that
				// property still runs the cycle.
				if (!forceKill || !device.HasProperty(TargetProperties.TargetForceKillDebugOperation))
				{
					Application.SingleCycle();
				}
			}
			// reset application
			Application.Reset(resetOption);
		}

		public IScriptOnlineDevice get_online_device()
		{
			IOnlineDevice device = Application.OnlineDevice;
			// When the online application has no device, the stored application object's
			// DeviceGuid is tried instead. The result may still wrap a null device if neither
			// lookup finds one.
			if (device == null)
			{
				// got back to possibly corrupt application to resolve device guid
				IOnlineApplicationObject app = APEnvironment.ObjectMgr.GetObjectToRead(_scriptObject.handle, _scriptObject.guid).Object as IOnlineApplicationObject;
				if (app != null && app.DeviceGuid != global::System.Guid.Empty)
				{
					device = APEnvironment.OnlineMgr.GetOnlineDevice(app.DeviceGuid);
				}
			}
			return new ScriptOnlineDevice(device, _executionArgs);
		}

		public IExtendedObject<IScriptObject> application
		{
			get { return _scriptObject.Extender; }
		}

		#region IEquatable<OnlineApplication> Members

		public override bool Equals(object obj)
		{
			// A non-OnlineApplication argument becomes null and so compares unequal.
			return Equals(obj as OnlineApplication);
		}

		public bool Equals(OnlineApplication other)
		{
			return other != null && _scriptObject.Equals(other._scriptObject);
		}

		public override int GetHashCode()
		{
			return _scriptObject.GetHashCode();
		}

		#endregion

		/// <summary>
		/// Blocks the thread until a message is in its queue; WaitForCondition uses it to wait
		/// between polls.
		/// </summary>
		[DllImport("user32.dll", SetLastError = true)]
		private static extern bool WaitMessage();

		private int _iTimeout = 60;
		/// <summary>
		/// Maps each expression text to its watch. GetOnlineVarRef fills it, and Dispose releases
		/// and clears it.
		/// </summary>
		private readonly Dictionary<string, IOnlineVarRef> _onlineVarRefs = new Dictionary<string, IOnlineVarRef>();
	}

	/// <summary>
	/// Runs a command by guid and rethrows any exception that the command manager reports through
	/// its CommandRaisedException event.
	/// </summary>
	internal static class CommandWrapper
	{
		/// <summary>
		/// The command manager is fetched once, when the class is first used.
		/// </summary>
		private static readonly ICommandManager7 MANAGER = (ICommandManager7)APEnvironment.Engine.CommandManager;

		public static void ExecuteCommand(global::System.Guid guid, string[] batchArguments)
		{
			Exception error = null;
			// Captures only exceptions for this command guid and suppresses the manager's own
			// message for them. If several are raised, the last one is kept.
			EventHandler<CommandExceptionEventArgs> handler = (sender, args) =>
				{
					if (args.CommandGuid == guid)
					{
						error = args.Exception;
						args.SuppressMessage();
					}
				};
			try
			{
				MANAGER.CommandRaisedException += handler;
				MANAGER.ExecuteCommand(guid, batchArguments);
			}
			finally
			{
				// The handler is detached before throwing so it does not outlive the call, and the
				// captured exception becomes the InnerException.
				MANAGER.CommandRaisedException -= handler;
				if (error != null)
				{
					throw new Exception(string.Format(Resources.ExceptionWasRaisedX0, error.Message), error);
				}
			}
		}
	}
}
