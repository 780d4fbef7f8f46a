/*
 * Hosts an IronPython engine that compiles and runs Python scripts, turning the script's standard
 * output and error streams and its Python warnings into host messages. Compiling (CompileSource or
 * CompileFile, both through Compile) wraps a DLR ScriptSource with its compiled code, and raises
 * Compiling and Compiled framed by every customization's before and after hooks. Execute checks
 * that the source came from this executor, prepares the search path, the warnings hook and the
 * trace function, runs the code in the shared main scope, and records the return value, exit code
 * or exception on the event args. Search paths and implicit imports are applied only on the first
 * execution. The clr module's AddReference functions are replaced so that loaded assemblies pass
 * the customization access check, and each loaded assembly's type forwarders are followed to load
 * their target assemblies.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using IronPython.Compiler;
using IronPython.Hosting;
using IronPython.Runtime;
using IronPython.Runtime.Exceptions;
using IronPython.Runtime.Types;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using System.Threading;
using System.Diagnostics;
using Microsoft.Scripting;
using PELTELOR.ElreVia.ScriptEngine.OEMCustomization;
using System.IO;
using System.Drawing;
using IronPython.Modules;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using Microsoft.Scripting.Hosting;
using Microsoft.Scripting.Hosting.Providers;
using Microsoft.Scripting.Utils;
using Microsoft.Scripting.Runtime;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Utilities;
using System.Globalization;
using Severity = PELTELOR.ElreVia.Core.Messages.Severity;
#endregion

namespace PELTELOR.ElreVia.ScriptEngine
{
	/// <summary>
	/// Each instance owns its own engine, main scope and "scriptengine" module; the only state
	/// shared between instances is the static counter used to name unnamed sources.
	/// </summary>
	internal sealed class ScriptExecutor : IScriptExecutor5, IDisposable
	{
		#region delegates
		/// <summary>
		/// Delegate types with the same shape as the instance AddReference methods below, so
		/// PatchAddReferenceFunctions can store those methods as callables in the clr module.
		/// </summary>
		public delegate void AddReferenceDelegate(CodeContext context, params Object[] references);
		public delegate void AddReferenceToFileDelegate(CodeContext context, params string[] references);
		public delegate void AddReferenceByNameDelegate(CodeContext context, params string[] references);
		public delegate void AddReferenceByPartialNameDelegate(CodeContext context, params string[] references);
		#endregion

		#region fields & constants
		/// <summary>
		/// Separator used to split PYTHONPATH; Path.PathSeparator is ';' on Windows and ':' on
		/// Unix-like systems.
		/// </summary>
		private static readonly char[] PATH_SEPERATORS = new[] { Path.PathSeparator };
		private const string PYTHONPATH = "PYTHONPATH";

		/// <summary>
		/// CR, LF, NEL and the Unicode line separator; with RemoveEmptyEntries a CRLF pair yields
		/// no empty piece between the two characters.
		/// </summary>
		private static readonly char[] LINE_SEPARATORS = new char[] { '\r', '\n', '\x0085', '\x2028' };

		/// <summary>
		/// Once a line opts into the print function, CheckPrintStatement stops scanning, because
		/// later print calls are valid.
		/// </summary>
		private static readonly Regex MATCH_IMPORT = new Regex(@"^\s*from\s+__future__\s+import\s+print_function", RegexOptions.Multiline | RegexOptions.Compiled);
		/// <summary>
		/// Matches "print x" and "print 'a'", but not "print(x)" or "print (x)", because the first
		/// character after the whitespace may not be '(' or whitespace.
		/// </summary>
		private static readonly Regex MATCH_OLD_PRINT = new Regex(@"^\s*print\s+([^(\s].*)?$", RegexOptions.Multiline | RegexOptions.Compiled);

		/// <summary>
		/// Default interpreter options, overridden per key by MergeOptions; WarnPy3k here also
		/// turns on the print-statement scan in CheckPrintStatement.
		/// </summary>
		private static readonly Dictionary<string, object> EXECUTION_OPTIONS = new Dictionary<string, object>()
		{
			{ "WarnPy3k", ScriptingRuntimeHelpers.True },
			{ "BytesWarning", ScriptingRuntimeHelpers.True },
			{ "IndentationInconsistencySeverity", Microsoft.Scripting.Severity.Warning },
			{ "LightweightScopes", ScriptingRuntimeHelpers.True },
			{ "Optimize", ScriptingRuntimeHelpers.False },
			{ "Frames", ScriptingRuntimeHelpers.True },
			{ "FullFrames", ScriptingRuntimeHelpers.True },
		};

		/// <summary>
		/// Incremented atomically across all instances, so generated names run "__INTERNAL1__",
		/// "__INTERNAL2__", and so on without repeats.
		/// </summary>
		private static long s_lScriptSourceId;

		private readonly Microsoft.Scripting.Hosting.ScriptEngine _engine;
		/// <summary>
		/// Globals persist here from one execution to the next; ResetMainScope replaces it.
		/// </summary>
		private ScriptScope _mainScope;
		/// <summary>
		/// Holds objects from ProvideObjectForScript; PrepareExecution copies them into the main
		/// scope.
		/// </summary>
		private readonly ScriptScope _providedModule;
		/// <summary>
		/// Loaded lazily by the first traced execution; it stays null after a failed import, so the
		/// import is tried again on the next run.
		/// </summary>
		private ScriptScope _warningModule;
		private readonly ScriptExecutorFlags _executorFlags;

		private readonly IList<string> _searchPath = new List<string>();
		private bool _respectPathEnvVar = true;
		private bool _implicitImport = true;
		private IMessageCategory _messageCategory = PELTELOR.ElreVia.ScriptEngine.ScriptMessageCategory.SINGLETON;
		private Action<IMessage> _messageHandler;
		/// <summary>
		/// Cleared at the end of the first PrepareExecution, which gates the search path setup and
		/// the implicit import; ResetMainScope does not set it again.
		/// </summary>
		private bool _bFirstScriptRunPreparation = true;
		private bool _bTraceActive = ScriptEngine.s_bTracingEnabledByDefault;
		private bool _addScriptDirectoryToPath = true;
		private IProgressCallback _progressCallback;
		private bool _bAbortAutocheck = true;
		/// <summary>
		/// One delegate is pushed per traced execution; the top entry is the one TraceActive
		/// reinstalls, and Execute pops one entry when a run leaves the stack deeper than it found
		/// it.
		/// </summary>
		private readonly Stack<TracebackDelegate> _tracebackDelegates = new Stack<TracebackDelegate>();
		/// <summary>
		/// Invoked at the start of every Execute to get that run's progress callback.
		/// </summary>
		private ProgressCallbackFactory _progressCallbackFactory = new ProgressCallbackFactory(CreateProgressCallback);

		private const string TEMP_FOLDER = "ScriptEngine_372346D1_0A33_4cba_9C90_8C9733BD2DE0";

		/// <summary>
		/// Set by CompileSource when it writes a temporary script file, and deleted with its
		/// contents on dispose.
		/// </summary>
		private string temporaryFolder;
		#endregion

		#region construction/destruction

		/// <summary>
		/// The assembly-loaded hook is attached before the default assemblies are added, so those
		/// loads also go through ScriptExecutorAssemblyLoaded.
		/// </summary>
		internal ScriptExecutor(IScriptExecutorCreationArguments<IScriptExecutor4> arguments)
		{
			_executorFlags = arguments.ExecutorFlags;

			var options = MergeOptions(arguments.PythonInterpreterOptions);

			_engine = Python.CreateEngine(options);
			CollectionUtils.AddRange(_searchPath, arguments.SearchPath);

			Python.SetHostVariables(_engine, arguments.Prefix, arguments.ExecName, arguments.Version);
			_mainScope = _engine.CreateScope();

			_providedModule = Python.CreateModule(_engine, "scriptengine");

			HostingHelpers.GetDomainManager(_engine.Runtime).AssemblyLoaded += ScriptExecutorAssemblyLoaded;

			// The clr module is patched before any script runs, so every script's AddReference
			// call goes through the instance methods.
			PatchAddReferenceFunctions(_engine.GetClrModule());

			ImportFilterActive = true;

			// Standard error becomes Error messages and standard output becomes Information
			// messages, both passed through AddScriptMessage.
			var errorStream = new MessageStorageWriter(this, Severity.Error);
			_engine.Runtime.IO.SetErrorOutput(errorStream.CreateStream(), errorStream);
			var standardOutputStream = new MessageStorageWriter(this, Severity.Information);
			_engine.Runtime.IO.SetOutput(standardOutputStream.CreateStream(), standardOutputStream);

			//Add assembly references for default needs.
			AddAssemblyReference(typeof(IronPython.Modules.PythonNT).Assembly);
			AddAssemblyReference(typeof(System.Xml.XmlDocument).Assembly);
			// Hooked on Executing, so SourceLineCache.CheckFileDates runs before every script.
			this.Executing += new EventHandler<ScriptExecutionEventArgs>(SourceLineCache.CheckFileDates);
			// Default handler; MessageHandler can replace it or set it to null.
			_messageHandler = new Action<IMessage>(AddScriptMessageInternal);
		}

		/// <summary>
		/// A null value removes the default key instead of storing null. Example: {"Optimize":
		/// true, "Frames": null} gives Optimize true, no Frames key, and every other default
		/// unchanged.
		/// </summary>
		private IDictionary<string, object> MergeOptions(IDictionary<string, object> options)
		{
			var defaults = EXECUTION_OPTIONS;
			if(options == null || options.Count == 0){
				// For null or empty input the shared static dictionary itself is returned, not a
				// copy.
				return defaults; 
			}
			
			var mergedOptions = new Dictionary<string, object>(defaults);
			foreach (var kvp in options)
			{
				if(kvp.Value != null) {
					mergedOptions[kvp.Key] = kvp.Value;
				}else{
					mergedOptions.Remove(kvp.Key);
				}
			}
			return mergedOptions;
			
		}

		/// <summary>
		/// Returns the global script engine object, not this instance's Python engine.
		/// </summary>
		public IScriptEngine Engine
		{
			get { return APEnvironment.ScriptEngine; }
		}
		#endregion
		#region execution
		/// <summary>
		/// Executes the string as a script file if it looks like a script file path, otherwise as script source code.
		/// </summary>
		///	<param name="stFileOrPath">The string that gets tested for being a file path or script code</param>
		public void Execute(string stFileOrPath)
		{
			if (LooksLikeValidScriptFilePath(stFileOrPath))
			{
				ExecuteFile(stFileOrPath);
				return;
			}
			ExecuteSource(stFileOrPath);
			return;
		}

		public void ExecuteFile(string stFilePath)
		{
			Execute(CompileFile(stFilePath), null);
		}

		public void ExecuteSource(string stScriptSource)
		{
			ExecuteSource(stScriptSource, null);
		}

		public void ExecuteSource(string stScriptSource, string stModulePath)
		{
			IScriptSource source = CompileSource(stScriptSource, stModulePath);
			Execute(source, null);
		}

		/// <summary>
		/// True only when the string has no Environment.NewLine, ends with ".py" in any case, and
		/// is accepted by the FileInfo constructor; whether the file exists is not checked.
		/// </summary>
		private static bool LooksLikeValidScriptFilePath(string stFileOrPath)
		{
			if (stFileOrPath.Contains(Environment.NewLine)
				|| !stFileOrPath.EndsWith(".py", StringComparison.InvariantCultureIgnoreCase))
			{
				return false;
			}
			try
			{
				// Created only so its constructor validates the path string; the object is
				// discarded.
				new FileInfo(stFileOrPath);
			}
			catch(Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// The handler is attached for this run only and is removed in the finally block, even if
		/// execution throws.
		/// </summary>
		public void Execute(IScriptSource source, EventHandler<ScriptNotificationEventArgs> handler = null)
		{
			var eventArgs = new ScriptExecutionEventargImpl(source);
			try
			{
				if (handler != null)
				{
					eventArgs.Notifications += handler;
				}
				Execute(eventArgs);
			}
			finally
			{
				if (handler != null)
				{
					eventArgs.Notifications -= handler;
				}
			}
		}

		/// <summary>
		/// Precondition: the source must have been compiled by this instance; a source from another
		/// executor throws ArgumentException before anything runs.
		/// </summary>
		private void Execute(ScriptExecutionEventargImpl eventArgs)
		{
			if (eventArgs == null) throw new ArgumentNullException("eventArgs");
			if (eventArgs.Source.Executor != this) throw new ArgumentException("ScriptSource was not created by this ScriptExecutor instance!");

			var compiledCode = ScriptSourceHelper.GetCompiled(eventArgs.Source);

			// Stack depth is recorded before PrepareExecution may push a trace delegate, so the
			// finally block can tell whether this run added one.
			var depth = _tracebackDelegates.Count;
			try
			{
				if (_progressCallbackFactory != null)
				{
					// A fresh callback for every run; the factory may return null, and then the
					// run has no progress display and no abort check.
					_progressCallback = _progressCallbackFactory();
				}
				if (_progressCallback != null)
				{
					_progressCallback.Abortable = true;
					_progressCallback.NextTask(string.Format(Resources.ExecutingScript, eventArgs.Source.Path), -1 , string.Empty);
				}

				OnExecuting(eventArgs);

				// Runs after the Executing handlers, so the trace and search path are installed
				// only for code that actually runs.
				PrepareExecution(ScriptSourceHelper.GetSource(eventArgs.Source));

				var rv = compiledCode.Execute(_mainScope);
				eventArgs.ReturnValueMember = rv;
			}
			catch (Microsoft.Scripting.SyntaxErrorException ex)
			{
				//Having only the information about line and column is 99% of the time not very helpful to the user.
				//Therefore Script.Line will return a combination of the file name and ex.Line.
				var outEx = new SyntaxErrorException(ex.Message, ex, ex.Line, ex.Column);
				// The formatted Python traceback is taken from the original exception but stored
				// on the wrapper that is thrown.
				AddExceptionInformation(ex, outEx);
				eventArgs.ExceptionMember = outEx;
				throw outEx;
			}
			catch (SystemExitException ex)
			{
				// sys.exit is not treated as an error: the exit code and argument are recorded on
				// the event args and nothing is rethrown.
				AddExceptionInformation(ex, ex);
				eventArgs.ExceptionMember = ex;
				eventArgs.ExitCodeMember = ex.GetExitCode(out object arg);
				eventArgs.ExitArgMember = arg;
			}
			catch (Exception ex)
			{
				AddExceptionInformation(ex, ex);
				eventArgs.ExceptionMember = ex;
				// Rethrown with "throw" so the original stack trace is kept.
				throw;
			}
			finally
			{
				// PrepareExecution pushes at most one delegate per run, so one pop restores the
				// earlier depth.
				if (depth < _tracebackDelegates.Count)
				{
					//when the depth changed, we need to fix our own stack to 
					//make sure that the trace function gets switched off.
					_tracebackDelegates.Pop();
				}

				try
				{
					// Executed is raised on success, exit and failure alike; the inner finally
					// still finishes and clears the progress callback if a handler throws.
					OnExecuted(eventArgs);
				}
				finally
				{
					if (_progressCallback != null)
					{
						_progressCallback.TaskProgress(Resources.ScriptFinished);
						_progressCallback.Finish();
						// Cleared so that TraceHandlerNeeded and the trace delegate stop seeing a
						// finished callback.
						_progressCallback = null;
					}
				}
			}
		}

		/// <summary>
		/// Stores the Python-formatted exception text and stack frames in Exception.Data under
		/// fixed keys, so code catching the exception can read them.
		/// </summary>
		private void AddExceptionInformation(Exception scriptException, Exception destination)
		{
			var es = _engine.GetService<ExceptionOperations>();
			destination.Data["PELTELOR.ElreVia.ScriptEngine.Formatted"] = es.FormatException(scriptException);
			destination.Data["PELTELOR.ElreVia.ScriptEngine.StackFrames"] = es.GetStackFrames(scriptException);
		}

		private void PrepareExecution(Microsoft.Scripting.Hosting.ScriptSource source)
		{
			if (_bFirstScriptRunPreparation)
			{
				// The search path is computed from the first executed source only, so a later
				// script's own directory is not added.
				_engine.SetSearchPaths(CalculateSearchPath(source));
			}

			if (_bTraceActive && _warningModule == null)
			{
				try
				{
					_warningModule = Python.ImportModule(_engine, "warnings");
					// Replacing warnings.showwarning sends Python warnings to ShowWarning, which
					// posts them as Warning messages.
					_warningModule.SetVariable("showwarning", new ShowWarning(ShowWarning));
				}
				catch (Exception ex)
				{
					AddScriptMessage(Severity.Warning, string.Format(Resources.ErrorLoadingWarningsModule, ex));
					_warningModule = null;
				}
			}

			if (TraceHandlerNeeded)
			{
				// Pushed as well as installed, so a later TraceActive change can reinstall the
				// same delegate.
				var pickNext = CreateTracebackDelegate(source);

				_tracebackDelegates.Push(pickNext);
				Python.SetTrace(_engine, pickNext);
			}
			else
			{
				// Clears any trace function left by an earlier run.
				Python.SetTrace(_engine, null);
			}

			if (_bFirstScriptRunPreparation && ImplicitImport)
			{
				foreach (var kvp in _providedModule.GetItems())
				{
					// Names starting with an underscore are skipped, so the module's own
					// underscore attributes do not overwrite those of the main scope.
					if (!kvp.Key.StartsWith("_"))
					{
						_mainScope.SetVariable(kvp.Key, kvp.Value);
					}
				}
			}

			_bFirstScriptRunPreparation = false;
		}

		public void AttachToDebugger()
		{
			throw new NotSupportedException("IScriptExecutor.AttachToDebugger() is no longer supported.");
		}

		public void DetachFromDebugger()
		{
			throw new NotSupportedException("IScriptExecutor.DetachFromDebugger() is no longer supported.");
		}


		/// <summary>
		/// DisableAbortSupport wins over everything. Example: flag clear, tracing off, callback
		/// present gives true, and the trace then serves only the abort check.
		/// </summary>
		private bool TraceHandlerNeeded
		{
			get
			{
				if (ActiveExecutorFlags.HasFlag(ScriptExecutorFlags.DisableAbortSupport))
				{
					return false;
				}
				return _bTraceActive || (_progressCallback != null);
			}
		}

		private TracebackDelegate CreateTracebackDelegate(Microsoft.Scripting.Hosting.ScriptSource source)
		{
			TracebackDelegate tracebackDelegate = null;
			// The closure returns itself, so Python keeps calling it as the local trace function;
			// returning null stops tracing once neither tracing nor a callback remains.
			tracebackDelegate = delegate(TraceBackFrame stackFrame, string stEvent, object payload) {

				if (_bAbortAutocheck && _progressCallback != null && _progressCallback.Abortable && _progressCallback.Aborting)
				{
					// Raised inside the script's frame, so it unwinds the script like a keyboard
					// interrupt and reaches Execute's general catch.
					throw new KeyboardInterruptException(Resources.ScriptAbortedByUser);
				}
				if (_bTraceActive)
				{
					try
					{
						ScriptTraceHandler.HandleTraceback(stackFrame, stEvent, payload, source, _progressCallback, this);
					}
					catch (Exception ex)
					{
						// Errors in the trace handler become warnings, so they never stop the
						// script.
						AddScriptMessage(Severity.Warning, string.Format("Exception in trace handler: {0}, {1}", ex, ex.StackTrace));
					}
				}
				if (_bTraceActive || _progressCallback != null)
				{
					return tracebackDelegate;
				}
				else
				{
					return null;
				}
			};
			return tracebackDelegate;
		}

		/// <summary>
		/// Order: configured paths, then the script's directory, then PYTHONPATH entries. Example:
		/// SearchPath {"C:\lib"}, source "C:\s\a.py", PYTHONPATH "D:\x;;E:\y" gives C:\lib, C:\s,
		/// D:\x, E:\y.
		/// </summary>
		private List<string> CalculateSearchPath(Microsoft.Scripting.Hosting.ScriptSource source )
		{
			var search = new List<string>(_searchPath);
			if (AddScriptDirectoryToPath)
			{
				if (!string.IsNullOrEmpty(source.Path))
				{
					try
					{
						var stDirectory = Path.GetDirectoryName(Path.GetFullPath(source.Path));
						search.Add(stDirectory);
					}
					catch (SystemException ex)
					{
						// A path that cannot be resolved is only logged, and the directory is left
						// out.
						Debug.WriteLine(ex);
					}
				}
			}
			if (RespectPathEnvironmentVariable)
			{
				var pathVariable = Environment.GetEnvironmentVariable(PYTHONPATH);
				if (!string.IsNullOrEmpty(pathVariable))
				{
					search.AddRange(pathVariable.Split(PATH_SEPERATORS, StringSplitOptions.RemoveEmptyEntries));
				}
			}
			return search;
		}

		/// <summary>
		/// Every customization's before hook runs, then the event handlers, then every after hook;
		/// an exception in any of them skips the rest.
		/// </summary>
		private void RaiseEvent<T>(EventHandler<T> handler, T args, Func<IScriptEngineOEMCustomization, Action<IScriptExecutor4, T>> before, Func<IScriptEngineOEMCustomization, Action<IScriptExecutor4, T>> after)
			where T : EventArgs
		{

			foreach (IScriptEngineOEMCustomization customization in APEnvironment.ScriptEngineOEMCustomization)
			{
				before(customization)(this, args);
			}

			if (handler != null)
				handler(this, args);

			foreach (IScriptEngineOEMCustomization customization in APEnvironment.ScriptEngineOEMCustomization)
			{
				after(customization)(this, args);
			}
		}

		private void OnExecuting(ScriptExecutionEventArgs3 e)
		{
			RaiseEvent(this.Executing, e, c => c.OnBeforeExecuting, c => c.OnAfterExecuting);
		}

		private void OnExecuted(ScriptExecutionEventArgs3 e)
		{
			RaiseEvent(this.Executed, e, c => c.OnBeforeExecuted, c => c.OnAfterExecuted);
		}

		private void OnCompiling(ScriptCompilationEventArgs e)
		{
			RaiseEvent(this.Compiling, e, c => c.OnBeforeCompiling, c => c.OnAfterCompiling);
		}
		private void OnCompiled(ScriptCompilationEventArgs e)
		{
			RaiseEvent(this.Compiled, e, c => c.OnBeforeCompiled, c => c.OnAfterCompiled);
		}
		#endregion

		#region drivers
		public void LoadDrivers()
		{
			// A filter that accepts everything, so every available driver is loaded.
			LoadDrivers(delegate {return true;});
		}
		/// <summary>
		/// Customizations are chained: the first gets the full driver list, each later one gets the
		/// previous result, and the filter is passed along but not applied here.
		/// </summary>
		public void LoadDrivers(DriverFilter filter)
		{
			IEnumerable<IScriptDriver> enumerableAvailable = null;
			foreach (IScriptEngineOEMCustomization customization in APEnvironment.ScriptEngineOEMCustomization)
			{
				enumerableAvailable = customization.CustomizeLoadDrivers(this, enumerableAvailable ?? APEnvironment.ScriptDrivers, filter);
			}
			// The filter is applied here only when no customization produced a result.
			IEnumerable<IScriptDriver> enumerable = enumerableAvailable ?? APEnvironment.ScriptDrivers.Where(d => filter(d));
			foreach (IScriptDriver logic in enumerable)
			{
				// Stops at the first driver that throws; drivers loaded before it stay loaded.
				logic.OnDriverLoad(this);
			}
		}
		#endregion

		#region addreference

		/// <summary>
		/// Set true by the constructor; AddAssemblyReference switches it off while it loads and
		/// then restores the previous value.
		/// </summary>
		public bool ImportFilterActive
		{
			get;
			set;
		}

		/// <summary>
		/// Copied from ScriptingRuntimeHelpers
		/// </summary>
		/// <param name="context">The current IronPython context.</param>
		/// <param name="references">The names and/or Assemblies to load.</param>
		public void AddReference(CodeContext context, params Object[] references)
		{
			// These exception types surface in the script as Python TypeError and ValueError.
			if (references == null) throw new TypeErrorException("Expected string or Assembly, got NoneType");
			if (references.Length == 0) throw new ValueErrorException("Expected at least one name, got none");

			ContractUtils.RequiresNotNull(context, "context");

			foreach (object reference in references)
			{
				Assembly assm = reference as Assembly;
				if (assm == null)
				{
					string name = reference as string;
					if (string.IsNullOrEmpty(name)) throw new TypeErrorException("You must pass Assembly objects or strings containing valid assembly names!");

					try
					{
						// A string is tried first as a full assembly name and then as a partial
						// name; if both fail, the IOException carries the first failure as its
						// inner exception.
						assm = ClrModule.LoadAssemblyByName(context, name);
					}
					catch (Exception e)
					{
						try
						{
							assm = ClrModule.LoadAssemblyByPartialName(name);
						}
						catch
						{
							throw new System.IO.IOException(String.Format("Could not load assembly {0}", name), e);
						}
					}

					if (assm == null) throw new System.IO.IOException(String.Format("Could not load assembly {0}", name));
				}
				// Checked before registration, so an assembly rejected by a customization is not
				// added to the domain manager; assemblies earlier in the same call stay loaded.
				CheckAssemblyAccess(assm);
				context.LanguageContext.DomainManager.LoadAssembly(assm);
			}
		}

		/// <summary>
		/// Copied from ScriptingRuntimeHelpers
		/// </summary>
		/// <param name="context">The current IronPython context.</param>
		/// <param name="files">The set of files to load.</param>
		public void AddReferenceToFile(CodeContext context, params string[] files)
		{
			if (files == null) throw new TypeErrorException("Expected string, got NoneType");
			if (files.Length == 0) throw new ValueErrorException("Expected at least one name, got none");

			ContractUtils.RequiresNotNull(context, "context");

			foreach (string file in files)
			{
				// Files are loaded one by one; a failure stops the loop and leaves the earlier
				// files loaded.
				Assembly asm = ClrModule.LoadAssemblyFromFile(context, file);
				CheckAssemblyAccess(asm);
				context.LanguageContext.DomainManager.LoadAssembly(asm);
			}
		}

		/// <summary>
		/// Copied from ScriptingRuntimeHelpers
		/// </summary>
		public void AddReferenceByName(CodeContext context, params string[] names)
		{
			if (names == null) throw new TypeErrorException("Expected string, got NoneType");
			if (names.Length == 0) throw new ValueErrorException("Expected at least one name, got none");

			ContractUtils.RequiresNotNull(context, "context");

			foreach (var name in names)
			{
				// Unlike AddReference, there is no fallback to a partial name.
				Assembly asm = ClrModule.LoadAssemblyByName(context, name);
				CheckAssemblyAccess(asm);
				context.LanguageContext.DomainManager.LoadAssembly(asm);
			}
		}

		/// <summary>
		/// Copied from ScriptingRuntimeHelpers
		/// </summary>
		public void AddReferenceByPartialName(CodeContext context, params string[] names)
		{
			if (names == null) throw new TypeErrorException("Expected string, got NoneType");
			if (names.Length == 0) throw new ValueErrorException("Expected at least one name, got none");

			ContractUtils.RequiresNotNull(context, "context");

			foreach (string name in names)
			{
				// Partial-name lookup only, without the CodeContext that the full-name load uses.
				Assembly asm = ClrModule.LoadAssemblyByPartialName(name);
				CheckAssemblyAccess(asm);
				context.LanguageContext.DomainManager.LoadAssembly(asm);
			}
		}

		/// <summary>
		/// Overwrites the four functions in the clr module, so scripts calling clr.AddReference and
		/// its variants reach the instance methods above.
		/// </summary>
		private void PatchAddReferenceFunctions(ScriptScope module)
		{
			module.SetVariable("AddReference", new AddReferenceDelegate(AddReference));
			module.SetVariable("AddReferenceToFile", new AddReferenceToFileDelegate(AddReferenceToFile));
			module.SetVariable("AddReferenceByName", new AddReferenceByNameDelegate(AddReferenceByName));
			module.SetVariable("AddReferenceByPartialName", new AddReferenceByPartialNameDelegate(AddReferenceByPartialName));
		}

		//Load all exportedTypes from all forwarded assemblies and add their original assemblies as references to the script (_engine.Runtime.LoadAssembly).
		private void ScriptExecutorAssemblyLoaded(object sender, AssemblyLoadedEventArgs e)
		{
			// An ImportException from the access check is held back so that the forwarded
			// assemblies are still processed; the first one recorded is thrown at the end.
			var assembly = e.Assembly;

			ImportException importException = null;

			try
			{
				CheckAssemblyAccess(assembly);
			}
			catch (ImportException ex)
			{
				importException = ex;
			}

			var assemblies = AppDomain.CurrentDomain.GetAssemblies();

			IEnumerable<string> exportedTypes;

			// Reads the assembly's PE metadata from its file on disk to find the exported types
			// marked as forwarders.
			using (var stream = AuthFile.OpenRead(assembly.Location))
			using (var reader = new PEReader(stream))
			{
				var metadata = reader.GetMetadataReader();
				exportedTypes = metadata.ExportedTypes
								 .Select(typeHandle => metadata.GetExportedType(typeHandle))
								 .Where(exportedType => exportedType.IsForwarder)
								 .Select(exportedType => GetNameOfExportedType(exportedType, metadata))
								 .ToArray(); //We need to make sure that the metadaReader is no longer used if it gets disposed (because of a lazy evaluation).
			}
			
			// Each forwarded name is looked up in the assemblies already loaded in the AppDomain;
			// names not found there are dropped, because GetType is called with throwOnError
			// false.
			var types = exportedTypes.Select(forwardedTypeName =>
													assemblies.Select(asm => asm.GetType(forwardedTypeName, false))
																 .FirstOrDefault(type => type != null))
													.Where(type => type != null);

			// Keyed by full assembly name, so types forwarded to the same assembly load it only
			// once. Example: X and Y both forwarded to L give one load of L.
			var mappedTypes = new Dictionary<string, Assembly>();

			foreach (var type in types)
			{
				if (!mappedTypes.ContainsKey(type.Assembly.FullName))
				{
					mappedTypes.Add(type.Assembly.FullName, type.Assembly);
				}
			}
			foreach (var asm in mappedTypes.Values)
			{
				try
				{
					_engine.Runtime.LoadAssembly(asm);
				}
				catch (ImportException ex)
				{
					// Only the first failure is kept, and later loads still run.
					if (importException == null)
					{
						importException = ex;
					}
				}
			}

			if (importException != null)
			{
				throw importException;
			}
		}

		/// Retrieves the full type name of an exported (and possibly forwarded type)
		private static string GetNameOfExportedType(ExportedType type, MetadataReader metadata)
		{
			string name = metadata.GetString(type.Name);

			if (type.Implementation.Kind == HandleKind.ExportedType)
			{
				// Implementation is an ExportedType, which means this is a nested type
				// Get the full name of the enclosing type.
				return GetNameOfExportedType(metadata.GetExportedType((ExportedTypeHandle)type.Implementation), metadata) + "+" + name;
			}
			else
			{
				return type.Namespace.IsNil ?
					name :
					metadata.GetString(type.Namespace) + "." + name;
			}
		}

		/// <summary>
		/// Default check handed to customizations and used when there are none; its body is empty,
		/// so it accepts every assembly.
		/// </summary>
		private void CheckAssemblyAccessDefault(Assembly assembly)
		{
		}

		/// <summary>
		/// Each customization gets the default check, the ImportError factory and the message
		/// format; ScriptExecutorAssemblyLoaded expects a rejection to arrive as an
		/// ImportException.
		/// </summary>
		private void CheckAssemblyAccess(Assembly assembly)
		{
			if (APEnvironment.ScriptEngineOEMCustomization.Any())
			{
				foreach (IScriptEngineOEMCustomization c in APEnvironment.ScriptEngineOEMCustomization)
				{
					c.CustomizeCheckAssemblyAccess(
						this, 
						assembly, 
						CheckAssemblyAccessDefault, 
						IronPython.Runtime.Operations.PythonOps.ImportError,
						Resources.AccessToModuleX0NotPermitted);
				}
			}
			else
			{
				CheckAssemblyAccessDefault(assembly);
			}
		}

		/// <summary>
		/// The filter flag is restored in finally, even when the load throws.
		/// </summary>
		public void AddAssemblyReference(Assembly assembly)
		{
			var active = ImportFilterActive;
			try
			{
				ImportFilterActive = false;
				_engine.Runtime.LoadAssembly(assembly);
			}
			finally
			{
				ImportFilterActive = active;
			}
		}
		#endregion

		#region properties
		public bool TraceActive
		{
			get
			{
				return _bTraceActive;
			}
			// Takes effect immediately: the top pushed delegate is reinstalled when a trace is
			// needed, and with an empty stack the trace is simply cleared.
			set
			{
				_bTraceActive = value;
				if (TraceHandlerNeeded && _tracebackDelegates.Count > 0)
				{
					Python.SetTrace(_engine, _tracebackDelegates.Peek());
				}
				else
				{
					Python.SetTrace(_engine, null);
				}
			}
		}

		public bool AddScriptDirectoryToPath
		{
			get
			{
				return _addScriptDirectoryToPath;
			}
			set
			{
				_addScriptDirectoryToPath = value;
			}
		}

		public IList<string> SearchPath
		{
			get
			{
				return _searchPath;
			}
		}

		/// <summary>
		/// A customization may replace the value through ref, or set done to claim the name, which
		/// stops the chain and skips storage. Objects added after the first execution reach the
		/// main scope only if the script imports the module itself.
		/// </summary>
		public void ProvideObjectForScript(string name, object value)
		{
			var done = false;
			foreach (IScriptEngineOEMCustomization c in APEnvironment.ScriptEngineOEMCustomization)
			{
				c.CustomizeProvideObjectForScript(this, name, ref value, ref done);
				if (done)
				{
					return;
				}
			}
			_providedModule.SetVariable(name, value);
		}

		public event EventHandler<ScriptCompilationEventArgs> Compiling;

		public event EventHandler<ScriptCompilationEventArgs> Compiled;

		/// <summary>
		/// The options the engine was created with, after MergeOptions.
		/// </summary>
		public IEnumerable<KeyValuePair<string, object>> PythonOptions
		{
			get
			{
				return _engine.Setup.Options;
			}
		}

		public event EventHandler<ScriptExecutionEventArgs> Executing;

		public event EventHandler<ScriptExecutionEventArgs> Executed;

		/// <summary>
		/// Raises SystemExit; Execute catches it and records the exit code instead of failing.
		/// </summary>
		public void Exit()
		{
			SysModule.exit();
		}

		public void Exit(object exitArgs)
		{
			SysModule.exit(exitArgs);
		}

		public IMessageCategory ScriptMessageCategory
		{
			get
			{
				return _messageCategory;
			}
			set
			{
				// Null falls back to the singleton category.
				_messageCategory = value ?? PELTELOR.ElreVia.ScriptEngine.ScriptMessageCategory.SINGLETON;
			}
		}

		/// <summary>
		/// The message is built and returned even when MessageHandler is null and nothing receives
		/// it.
		/// </summary>
		public IMessage AddScriptMessage(Severity sev, string stText)
		{
			IMessage result = new ScriptMessage(sev, stText);
			AddScriptMessage(result);
			return result;
		}

		public IMessage AddScriptMessage(Severity sev, string stText, Color messageColor)
		{
			IMessage result = new ScriptColorMessage(sev, stText, messageColor);
			AddScriptMessage(result);
			return result;
		}

		public IMessage AddScriptMessage(Severity sev, string stText, int iProject, Guid obj, long lPosition, Int16 sLength)
		{
			IMessage result = new ScriptMessage(sev, stText, iProject, obj, lPosition, sLength);
			AddScriptMessage(result);
			return result;
		}

		private void AddScriptMessage(IMessage result)
		{
			if (this._messageHandler != null)
			{
				this._messageHandler(result);
			}
		}

		/// <summary>
		/// On the primary thread the message is stored directly, and Windows Forms messages are
		/// pumped while tracing so the UI keeps up during the script; other threads marshal the
		/// call back to this method on the primary thread.
		/// </summary>
		private void AddScriptMessageInternal(IMessage message)
		{
			if (Thread.CurrentThread == APEnvironment.ScriptEngine.PrimaryThread)
			{
				APEnvironment.MessageStorage.AddMessage(this.ScriptMessageCategory, message);

				if (_bTraceActive)
				{
					System.Windows.Forms.Application.DoEvents();
				}
			}
			else
			{
				APEnvironment.Engine.InvokeInPrimaryThread(new Action<IMessage>(AddScriptMessageInternal), new object[] { message }, true);
			}
        }

		private static string CreateScriptSourceName()
		{
			var id = Interlocked.Increment(ref s_lScriptSourceId);
			// Invariant culture keeps the digits free of culture-specific formatting.
			return string.Format(CultureInfo.InvariantCulture, "__INTERNAL{0}__", id);
		}

		/// <summary>
		/// Matches the signature of warnings.showwarning. Each non-blank line of the formatted
		/// warning becomes its own Warning message.
		/// </summary>
		private void ShowWarning(CodeContext context,
			object message,
			PythonType category,
			string filename,
			int lineno,
			object @file = null,
			string line = null)
		{
			try
			{
				//This try-catch block is new but it was discovered that there are Platforms in use (mono) on which
				//operations on the warning object can throw Exceptions although the CPython equivalents work as advertised.
				//It seems like legacy Ironpython is paranoid enough to catch all platform specific idiosyncracies, 
				//so the solution here is to bypass the warning object. I am worried there might be cases where important information
				//is lost by this.
				string text;
				try
				{
					// Uses the script's own warnings.formatwarning, so any override of it in
					// Python is respected.
					text = _warningModule.GetVariable<Func<object, PythonType, string, int, string, string>>("formatwarning")(message, category, filename, lineno, line);
				}
				catch(Exception ex)
				{
					// Fallback shape. Example: "a.py:3: DeprecationWarning: old\n".
					text = string.Format("{0}:{1}: {2}: {3}\n", filename, lineno, PythonType.Get__name__(category), message);
				}
				
				foreach (string line2 in text.Split(LINE_SEPARATORS, StringSplitOptions.RemoveEmptyEntries))
				{
					if (!string.IsNullOrWhiteSpace(line2))
					{
						AddScriptMessage(Severity.Warning, line2);
					}
				}
				
			}
			catch (Exception ex)
			{
				if (message != null)
				{
					// Last resort: the raw message alone, without file or line.
					AddScriptMessage(Severity.Warning, string.Format("{0}", message));
				}
			}
		}


		/// <summary>
		/// Each call wraps the current main scope, so a wrapper obtained before ResetMainScope
		/// still refers to the old scope.
		/// </summary>
		public IScriptScope ScriptScope
		{
			get
			{
				return new ScriptScopeWrapper(_mainScope);
			}
		}

		private IScriptSource Compile(Microsoft.Scripting.Hosting.ScriptSource scriptSource, object origin, EventHandler<ScriptNotificationEventArgs> handler)
		{
			// The listener collects compile diagnostics and passes them to the optional handler.
			var listener = new ErrorListenerImpl(handler, this);
			var args = new ScriptCompilationEventArgImpl(origin,scriptSource.Path, listener);

			try
			{
				OnCompiling(args);

				var options = (PythonCompilerOptions)_engine.GetCompilerOptions(_mainScope);
				// The code is compiled with "__main__" as its module name.
				options.ModuleName = "__main__";

				CompiledCode compiledCode = scriptSource.Compile(options, listener);
				// Runs after compilation and reports into the same listener, so its warning joins
				// the compiler's diagnostics.
				CheckPrintStatement(scriptSource, listener);
				if (listener.HadErrors)
				{
					// Errors reported through the listener do not make Compile throw, so the most
					// severe one is thrown here.
					throw listener.MostSevereException;
				}

				// The wrapper keeps the compiled code and this executor; Execute later retrieves
				// the code and checks the owner.
				args.SourceMember =  new ScriptSourceWrapper(scriptSource, compiledCode, this, listener);
				return args.Source;
			}
			catch (Exception e)
			{
				args.ExceptionMember = e;
				throw;
			}
			finally
			{
				// Compiled is raised on failure as well, with ExceptionMember set.
				OnCompiled(args);
			}
		}

		/// <summary>
		/// Runs only when WarnPy3k exists, is non-null, is not false, and converts to true. At most
		/// the first old-style print before a print_function import is reported.
		/// </summary>
		private void CheckPrintStatement(Microsoft.Scripting.Hosting.ScriptSource scriptSource, ErrorListenerImpl listener)
		{
			object warnPy3k;
			if (!(_engine.Setup.Options.TryGetValue("WarnPy3k", out warnPy3k) && warnPy3k != null && !warnPy3k.Equals(false)))
			{
				return;
			}
			if (!(warnPy3k.Equals(true) || Convert.ToBoolean(warnPy3k)))
			{
				return;
			}
			var sourceLines = SourceLineCache.GetSource(scriptSource);
			var dStart = 0;
			for (var line = 0; line < sourceLines.Count; line++)
			{
				var scriptLine = sourceLines[line];
				if (MATCH_IMPORT.IsMatch(scriptLine))
				{
					break;
				}
				if (MATCH_OLD_PRINT.IsMatch(scriptLine))
				{
					// The first 'p' is print's, since the regex allows only whitespace before it.
					var iIndex = scriptLine.IndexOf('p');
					var span = new SourceSpan(new SourceLocation(dStart, line + 1, iIndex + 1), new SourceLocation(dStart, line + 1, scriptLine.Length));
					listener.OnScriptEvent(scriptSource, Resources.OldPrintStatementWarning, span, 0, Severity.Warning);
					break;
				}
				dStart += scriptLine.Length + 1;
			}
			return;
		}

		public IScriptSource CompileSource(string stSource, string stModulePath, EventHandler<ScriptNotificationEventArgs> handler = null)
		{
			Microsoft.Scripting.Hosting.ScriptSource scriptSource;
			// With this flag, source whose module path is not a rooted path in an existing
			// directory, or any source when AddScriptDirectoryToPath is off, is written to a real
			// file so that it has a location.
			if (_executorFlags.HasFlag(ScriptExecutorFlags.UseTemporaryFileForUnlocatableExecution))
			{
				if (!_addScriptDirectoryToPath || !ModulePathPointsToValidDirectory(stModulePath))
				{
					try
					{
						temporaryFolder = APEnvironment.Engine.TemporaryFileService.GetTempFolder(TEMP_FOLDER);

						string stName = null;
						try
						{
							stName = LongPath.GetFileName(stModulePath);
						}
						catch (ArgumentException ) { }
						// Example: a null module path becomes "__INTERNAL5__.py";
						// "C:\missing\x.txt" becomes "x.py" in the temporary folder, replacing any
						// earlier file of that name.
						if (string.IsNullOrWhiteSpace(stName))
						{
							stName = CreateScriptSourceName();
						}

						var stPath = LongPath.Combine(temporaryFolder, Path.ChangeExtension(stName, ".py"));

						// The file is written with the encoding that the script engine picks for
						// this source text.
						var encoding = APEnvironment.ScriptEngine.GuessEncodingMarkers(stSource);
						AuthFile.WriteAllText(stPath, stSource, encoding);
						stModulePath = stPath;
					}
					catch (Exception)
					{
						//use script directory
					}
				}
			}
			// Unnamed sources get a generated name such as "__INTERNAL7__".
			if (string.IsNullOrWhiteSpace(stModulePath))
			{
				stModulePath = CreateScriptSourceName();
			}
			scriptSource = _engine.CreateScriptSourceFromString(stSource, stModulePath, SourceCodeKind.AutoDetect);
			return Compile(scriptSource, stSource, handler);
		}

		private static bool ModulePathPointsToValidDirectory(string stModulePath)
		{
			// True only for a non-empty rooted path whose directory exists; the file itself need
			// not exist.
			if (string.IsNullOrEmpty(stModulePath)) return false;
			if(!Path.IsPathRooted(stModulePath)) return false;
			if (LongPathDirectory.Exists(LongPath.GetDirectoryName(stModulePath)))
			{
				return true;
			}
			return false;
		}

		public IScriptSource CompileFile(string stFilePath, EventHandler<ScriptNotificationEventArgs> handler = null)
		{
			// Relative paths are resolved against the current directory; the full path also serves
			// as the compilation origin.
			var stSourcePath = Path.GetFullPath(stFilePath);
			var scriptSource = _engine.CreateScriptSourceFromFile(stSourcePath);
			return Compile(scriptSource, stSourcePath, handler);
		}
		#endregion

		#region properties in parent
		public bool RespectPathEnvironmentVariable
		{
			get
			{
				return _respectPathEnvVar;
			}
			set
			{
				_respectPathEnvVar = value;
			}
		}

		public bool ImplicitImport
		{
			get
			{
				return _implicitImport;
			}
			set
			{
				_implicitImport = value;
			}
		}

		public IList<object> ScriptArguments
		{
			get
			{
				// The live sys.argv list; changes to it are visible to the script.
				return _engine.GetSysModule().GetVariable<IList<object>>("argv");
			}
		}

		public ProgressCallbackFactory ProgressCallbackFactory
		{
			get
			{
				return _progressCallbackFactory;
			}
			set
			{
				// Null means runs get no progress callback and therefore cannot be aborted.
				_progressCallbackFactory = value;
			}
		}

		public ProgressCallbackFactory DefaultProgressCallbackFactory
		{
			get
			{
				return new ProgressCallbackFactory(CreateProgressCallback);
			}
		}

		/// <summary>
		/// Returns null off the primary thread, so background runs get no progress display or abort
		/// unless a custom factory is set.
		/// </summary>
		private static IProgressCallback CreateProgressCallback()
		{
			if (Thread.CurrentThread == APEnvironment.ScriptEngine.PrimaryThread)
			{
				return APEnvironment.Engine.StartLengthyOperation();
			}
			return null;
		}

		public IProgressCallback CurrentProgressCallback
		{
			get
			{
				return _progressCallback;
			}
		}

		public Action<IMessage> MessageHandler
		{
			get
			{
				return _messageHandler;
			}
			set
			{
				// Null discards every script message, including captured stdout and stderr.
				_messageHandler = value;
			}
		}

		public Action<IMessage> DefaultMessageHandler
		{
			get
			{
				return new Action<IMessage>(AddScriptMessageInternal);
			}
		}

		public ScriptExecutorFlags ActiveExecutorFlags
		{
			get { return _executorFlags; }
		}

		public string DebuggingMode
		{
			get
			{
				throw new NotSupportedException("IScriptExecutor.DebuggingMode is no longer supported.");
			}
		}

		public bool AbortAutocheck
		{
			get
			{
				return _bAbortAutocheck;
			}
			set
			{
				// When false, the trace delegate no longer checks Aborting; the callback is still
				// created and finished.
				_bAbortAutocheck = value;
			}
		}

		private static void CleanupTemporaryFolder(string temporaryFolder)
		{
			if (!string.IsNullOrEmpty(temporaryFolder) && Directory.Exists(temporaryFolder))
			{
				// Deletes the whole folder recursively, including files from every earlier
				// CompileSource call.
				Directory.Delete(temporaryFolder, true);
			}
		}

		internal IEnumerable<KeyValuePair<string, object>> MembersInProvidedModule
		{
			get
			{
				return _providedModule.GetItems();
			}
		}

		#endregion

		#region other methods
		public void ResetMainScope()
		{
			// Earlier globals are dropped; provided objects are not copied into the new scope,
			// because implicit import happens only on the first run.
			_mainScope = _engine.CreateScope();
		}

		private void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				// Shutdown runs before _messageHandler is cleared, so a shutdown error can still
				// be posted as a warning.
				ShutdownEngine();
				CleanupTemporaryFolder(temporaryFolder);
				_searchPath.Clear();
				_tracebackDelegates.Clear();
				_warningModule = null;
				_messageCategory = null;
				_progressCallbackFactory = null;
				_messageHandler = null;
				_progressCallback = null;
				temporaryFolder = null;

				// Later calls do nothing.
				disposedValue = true;
			}
		}

		private void ShutdownEngine()
		{
			try{
				_engine.Runtime.Shutdown();
			}catch(Exception ex){
				AddScriptMessage(Severity.Warning, string.Format(Resources.ErrorShuttingDownScriptEngine, ex.Message));
			}
		}

		~ScriptExecutor()
		{
			Dispose(false);
		}

		private bool disposedValue;

		public void Dispose()
		{
			Dispose(true);
			// Cleanup has already run, so the finalizer is not needed.
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
