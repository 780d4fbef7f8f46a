/*
 * Defines numbered and lettered command classes that each pass one fixed value to a shared base
 * class, and three command-line descriptions for script tracing, running a script and passing
 * script arguments. APEnvironment gives static access to injected services through one lazily
 * built DependencyBag, so the first property read anywhere triggers dependency injection.
 * ErrorListenerImpl takes error reports from the scripting host, forwards every report as a
 * notification event and keeps the most severe error as an exception. ScriptScopeWrapper and
 * ScriptSourceWrapper adapt hosting scope and source objects to the engine's interfaces. The
 * helper classes unwrap them again and reject any other implementation.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Commands;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;


namespace PELTELOR.ElreVia.ScriptEngine
{
	#region Commands
	/// <summary>
	/// There are 32 numbered commands, passing 0 through 31 to the base constructor, and each class
	/// name ends with its index in hexadecimal. For example, ExecuteScript1A passes 26 (0x1A), and
	/// ExecuteScriptF passes 15. When adding one, keep the suffix and the argument in step, and
	/// give it a new TypeGuid.
	/// </summary>
	[TypeGuid("{D5D3F463-E55C-4C4E-B557-E56BEB397207}")]
	class ExecuteScript0 : AbstractExecuteScript
	{
		public ExecuteScript0() : base(0) { }
	}
	[TypeGuid("{747A61D0-23B7-4D36-86E8-D40BE44756BD}")]
	class ExecuteScript1 : AbstractExecuteScript
	{
		public ExecuteScript1() : base(1) { }
	}
	[TypeGuid("{133280DF-960A-4EC7-B767-E4D562515ED0}")]
	class ExecuteScript2 : AbstractExecuteScript
	{
		public ExecuteScript2() : base(2) { }
	}
	[TypeGuid("{58AF3C0B-9FF8-4E3B-BA41-32E3134B1D1A}")]
	class ExecuteScript3 : AbstractExecuteScript
	{
		public ExecuteScript3() : base(3) { }
	}
	[TypeGuid("{53F7102B-1B30-4540-B848-BE06DF03B179}")]
	class ExecuteScript4 : AbstractExecuteScript
	{
		public ExecuteScript4() : base(4) { }
	}
	[TypeGuid("{E287D6B7-9E9B-4DB2-88BE-101CFF9C1D3F}")]
	class ExecuteScript5 : AbstractExecuteScript
	{
		public ExecuteScript5() : base(5) { }
	}
	[TypeGuid("{2817FD46-E7F6-43CC-A4E2-3DED0B0BF4FE}")]
	class ExecuteScript6 : AbstractExecuteScript
	{
		public ExecuteScript6() : base(6) { }
	}
	[TypeGuid("{A841F175-9C71-4206-857B-07EDDCA0AB9A}")]
	class ExecuteScript7 : AbstractExecuteScript
	{
		public ExecuteScript7() : base(7) { }
	}
	[TypeGuid("{16895BB3-B3FA-4CEC-8CA8-184312C210F4}")]
	class ExecuteScript8 : AbstractExecuteScript
	{
		public ExecuteScript8() : base(8) { }
	}
	[TypeGuid("{F1B3B408-F152-4EA4-A504-8405CDFE73E1}")]
	class ExecuteScript9 : AbstractExecuteScript
	{
		public ExecuteScript9() : base(9) { }
	}
	[TypeGuid("{D53E26F4-DAE3-460B-9A05-BE4B6D89D70C}")]
	class ExecuteScriptA : AbstractExecuteScript
	{
		public ExecuteScriptA() : base(10) { }
	}
	[TypeGuid("{58301487-E584-47D8-BE33-1B61298C6CB5}")]
	class ExecuteScriptB : AbstractExecuteScript
	{
		public ExecuteScriptB() : base(11) { }
	}
	[TypeGuid("{C2712D76-7B36-41F1-AC7A-28CA2FEDCC28}")]
	class ExecuteScriptC : AbstractExecuteScript
	{
		public ExecuteScriptC() : base(12) { }
	}
	[TypeGuid("{3BD716D8-22E3-412D-8907-EF769DC637D7}")]
	class ExecuteScriptD : AbstractExecuteScript
	{
		public ExecuteScriptD() : base(13) { }
	}
	[TypeGuid("{4819C37A-FEC8-4195-BB13-6DC3FA3E5322}")]
	class ExecuteScriptE : AbstractExecuteScript
	{
		public ExecuteScriptE() : base(14) { }
	}
	[TypeGuid("{D355A0EA-D59E-4C1E-8424-0697C9974A04}")]
	class ExecuteScriptF : AbstractExecuteScript
	{
		public ExecuteScriptF() : base(15) { }
	}
	[TypeGuid("{EA88FF69-1E93-446D-A4DB-58718B3F507C}")]
	class ExecuteScript10 : AbstractExecuteScript
	{
		public ExecuteScript10() : base(16) { }
	}
	[TypeGuid("{AC633E0F-4B35-4BA7-9397-C17DAE2FAB17}")]
	class ExecuteScript11 : AbstractExecuteScript
	{
		public ExecuteScript11() : base(17) { }
	}
	[TypeGuid("{B0B9CA45-B3A2-43BE-AABA-FFE94DBCB67F}")]
	class ExecuteScript12 : AbstractExecuteScript
	{
		public ExecuteScript12() : base(18) { }
	}
	[TypeGuid("{0E6DDC68-3C42-41B6-9D09-74BD95B46912}")]
	class ExecuteScript13 : AbstractExecuteScript
	{
		public ExecuteScript13() : base(19) { }
	}
	[TypeGuid("{A49611F9-5849-4207-8B30-42EDB411FC8C}")]
	class ExecuteScript14 : AbstractExecuteScript
	{
		public ExecuteScript14() : base(20) { }
	}
	[TypeGuid("{CF8F02CD-5116-4D79-BE09-F3421E2A7157}")]
	class ExecuteScript15 : AbstractExecuteScript
	{
		public ExecuteScript15() : base(21) { }
	}
	[TypeGuid("{0A0EFE72-FBC8-4100-9355-AAB9E39275CF}")]
	class ExecuteScript16 : AbstractExecuteScript
	{
		public ExecuteScript16() : base (22) { }
	}
	[TypeGuid("{E59343CE-24EA-4FE9-B6B2-D4AC4AFBE2F3}")]
	class ExecuteScript17 : AbstractExecuteScript
	{
		public ExecuteScript17() : base(23) { }
	}
	[TypeGuid("{EBBF03A2-9997-4CC1-93A5-3601CF2995E0}")]
	class ExecuteScript18 : AbstractExecuteScript
	{
		public ExecuteScript18() : base(24) { }
	}
	[TypeGuid("{E27ECEF9-C8C6-47A5-85ED-00EA1D10A2CF}")]
	class ExecuteScript19 : AbstractExecuteScript
	{
		public ExecuteScript19() : base(25) { }
	}
	[TypeGuid("{0D29F393-3FA0-4BB2-9742-1144A3F12AD8}")]
	class ExecuteScript1A : AbstractExecuteScript
	{
		public ExecuteScript1A() : base(26) { }
	}
	[TypeGuid("{222E3DDC-2E90-413B-93FF-EB154A91B26D}")]
	class ExecuteScript1B : AbstractExecuteScript
	{
		public ExecuteScript1B() : base(27) { }
	}
	[TypeGuid("{50EBB99C-6DF0-4AE6-8006-5415F0A1B5FC}")]
	class ExecuteScript1C : AbstractExecuteScript
	{
		public ExecuteScript1C() : base(28) { }
	}
	[TypeGuid("{06E8D918-19CB-471A-9E61-5E852E108CB7}")]
	class ExecuteScript1D : AbstractExecuteScript
	{
		public ExecuteScript1D() : base(29) { }
	}
	[TypeGuid("{0CBC7DBE-6956-482A-AD0F-663AA78BAD74}")]
	class ExecuteScript1E : AbstractExecuteScript
	{
		public ExecuteScript1E() : base(30) { }
	}
	[TypeGuid("{24BACA81-1ADD-4779-855C-140A89B4C679}")]
	class ExecuteScript1F : AbstractExecuteScript
	{
		public ExecuteScript1F() : base(31) { }
	}

	/// <summary>
	/// Describes a plain switch with no value, which is why it implements the switch interface
	/// rather than the option interface and has no DefaultValue or Check members. It is neither
	/// unique nor mandatory.
	/// </summary>
	[TypeGuid("6A23E4C0-0B1B-4571-A7AE-3FEF21C2E275")]
	public class ScriptEngineEnableScriptTracing : ICommandLineSwitchDescription
	{
		internal const string CMD_NAME = "enablescripttracing";
		public bool Unique { get { return false; } }
		public string CmdName { get { return CMD_NAME; } }
		public string CmdDescription { get { return Resources.ScriptEngineEnableScriptTracing_Description; } }
		public bool Mandatory { get { return false; } }
		public string AliasFor { get { return string.Empty; } }	//Doesn't have a short form.

	}

	/// <summary>
	/// The runscript option is the only description here whose Unique returns true. Check accepts
	/// any value without validation, and the default value is the empty string.
	/// </summary>
	[TypeGuid("F5487A48-F009-4A8D-950B-DFF3426CB8F3")]
	public class ScriptEngineRunScript : ICommandLineOptionDescription
	{
		internal const string CMD_NAME = "runscript";
		public bool Unique { get { return true; } }
		public string CmdName { get { return CMD_NAME; } }
		public string CmdDescription { get { return Resources.ScriptEngineRunScript_Description; } }
		public bool Mandatory { get { return false; } }
		public string AliasFor { get { return string.Empty; } }
		public string DefaultValue { get { return string.Empty; } }
		public void Check (String value) { }
	}
	
	/// <summary>
	/// Unlike runscript, this option is internal and reports Unique as false. Like runscript, its
	/// Check does nothing, so any value passes.
	/// </summary>
	[TypeGuid("EC2CC1E5-1535-424D-A0D4-E8FEEFC77AC7")]
	internal class ScriptEngineScriptArgs : ICommandLineOptionDescription
	{
		internal const string CMD_NAME = "scriptargs";
		public bool Unique { get { return false; } }
		public string CmdName { get { return CMD_NAME; } }
		public string CmdDescription { get { return Resources.ScriptEngineScriptArgs_Description; } }
		public bool Mandatory { get { return false; } }
		public string AliasFor { get { return string.Empty; } }
		public string DefaultValue { get { return string.Empty; } }
		public void Check(String value) { }
	}
	#endregion

	#region class APEnvironment
	/// <summary>
	/// Every property reads through s_bag.Value, so the first access of any one of them constructs
	/// the DependencyBag and runs injection. After that, each read goes back to the injected
	/// provider or proxy instead of caching the result in this class.
	/// </summary>
	static class APEnvironment
	{
		/// <summary>
		/// Lazy&lt;T&gt; built from a factory alone uses the default thread-safe mode, so even if
		/// several threads touch APEnvironment first at the same moment, only one DependencyBag is
		/// created and injected.
		/// </summary>
		static System.Lazy<DependencyBag> s_bag = new System.Lazy<DependencyBag>(() => new DependencyBag());
		/// <summary>
		/// FrameForm is read through the proxy on each access, not captured once, so callers get
		/// whatever form the proxy holds at that time.
		/// </summary>
		public static PELTELOR.ElreVia.Core.Views.IWinFormWrapper FrameForm { get => s_bag.Value.FrameFormProxy.FrameForm; }
		public static PELTELOR.ElreVia.Core.IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;
		public static string ProfileName => s_bag.Value.ProfileInformation.ProfileName;
		public static PELTELOR.ElreVia.Core.Components.Profile ActiveProfile => s_bag.Value.ProfileInformation.Profile;
		public static PELTELOR.ElreVia.Core.Messages.IMessageStorage MessageStorage => s_bag.Value.MessageStorageProvider.Value;
		public static PELTELOR.ElreVia.Core.IEngine9 Engine => s_bag.Value.EngineProvider.Value;
		public static ScriptEngine ScriptEngine => s_bag.Value.ScriptEngineProvider.Value;
		/// <summary>
		/// The drivers, object extenders and OEM customizations are injected as optional, so
		/// callers should be ready for these sequences to contain no elements.
		/// </summary>
		public static IEnumerable<IScriptDriver> ScriptDrivers => s_bag.Value.ScriptDriversProvider.Value;
		public static IEnumerable<IObjectExtender> ObjectExtenders => s_bag.Value.ObjectExtendersProvider.Value;

		/// <summary>
		/// Access the <see cref="IScriptEngineOEMCustomization"/> implementations, if any are registered.
		/// </summary>
		/// <remarks>
		/// If more than one implementation is registered, the one to be used is implementation defined.
		/// </remarks>
		public static IEnumerable<OEMCustomization.IScriptEngineOEMCustomization> ScriptEngineOEMCustomization => s_bag.Value.ScriptEngineOEMCustomizationProvider.Value;
	}
	#endregion class APEnvironment

	#region class DependencyBag
	class DependencyBag : IDependencyInjectable
	{
		/// <summary>
		/// The bag injects into itself by passing its own runtime type to the singleton injector.
		/// That is the only way its properties get values, because their setters are private and
		/// nothing else assigns them.
		/// </summary>
		public DependencyBag()
		{
			ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}
		/// <summary>
		/// Required by IDependencyInjectable; the bag needs no work after injection, since all
		/// values are read later through the providers.
		/// </summary>
		public void InjectionComplete() {}

		[InjectFrameForm]
		public PELTELOR.ElreVia.Core.ComponentModel.IWinFormWrapperProxy FrameFormProxy { get; private set; }

		/// <summary>
		/// The single-instance providers are marked Shared, and APEnvironment calls their Value
		/// each time, so the instance is fetched from the provider on demand rather than stored by
		/// the bag.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

		[InjectActiveProfile]
		public IProfileInformation ProfileInformation { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ScriptEngine> ScriptEngineProvider { get; private set; }

		[InjectMultipleInstances(Optional=true, Shared = true)]
		public ISharedMultipleInstancesProvider<IScriptDriver> ScriptDriversProvider { get; private set; }

		[InjectMultipleInstances(Optional = true, Shared = true)]
		public ISharedMultipleInstancesProvider<IObjectExtender> ObjectExtendersProvider { get; private set; }

		[InjectMultipleInstances(Optional = true, Shared = true)]
		public ISharedMultipleInstancesProvider<OEMCustomization.IScriptEngineOEMCustomization> ScriptEngineOEMCustomizationProvider { get; private set; }
	}
	#endregion class DependencyBag





	/// <summary>
	/// One listener is tied to one executor, passed in the constructor, and that executor is
	/// attached to every notification it raises. Callers check HadErrors after compiling or running
	/// code and can throw MostSevereException themselves.
	/// </summary>
	class ErrorListenerImpl : Microsoft.Scripting.Hosting.ErrorListener
	{
		#region Properties
		public Exception MostSevereException => _mostSevereException;
		public bool HadErrors => _mostSevereException != null;
		#endregion

		#region Methods
		/// <summary>
		/// With the hosting enum ordered Ignore, Warning, Error, FatalError, and the threshold
		/// starting at Warning, Ignore and Warning never record an exception. The comparison is
		/// strict, so the first Error is kept and later Errors do not replace it, while a
		/// FatalError after an Error does. Every report is forwarded as an event, whether or not it
		/// was recorded.
		/// </summary>
		public override void ErrorReported(Microsoft.Scripting.Hosting.ScriptSource source, string stMessage, Microsoft.Scripting.SourceSpan span, int errorCode, Microsoft.Scripting.Severity severity)
		{
			// Create a distinct error object, out of the various pieces of information we get passed.
			// We need this later to send the error to the client, as well as to keep track of the most
			// severe error to throw an exception with the script later.

			if (severity > _exceptionSeverity)
			{
				// Raising the threshold first means this report's severity becomes the new bar, so
				// only a report of greater severity can overwrite the exception built below.
				_exceptionSeverity = severity;

				// Both stay null if reading the source fails, and the inner exception is then
				// built with null code text and code line.
				string codeText = null;
				string codeLine = null;
				try
				{
					codeText = source.GetCode();
					// Only the line where the span starts is fetched, even for a span that covers
					// several lines.
					codeLine = source.GetCodeLine(span.Start.Line);
				}
				// Heavy-weight IOExceptions are possible. We don't really care; codeText and codeLine just don't get set.
#pragma warning disable S108	// Nested blocks of code should not be left empty
#pragma warning disable RCS1075	// Avoid empty catch clause that catches System.Exception.
				catch (System.IO.IOException) { }
#pragma warning restore RCS1075 // Avoid empty catch clause that catches System.Exception.
#pragma warning restore S108	// Nested blocks of code should not be left empty

				// The inner hosting SyntaxErrorException keeps the full hosting detail: path,
				// code, span, error code and severity. The outer exception takes its line and
				// column from the span start, so its position is where the error begins.
				_mostSevereException  = new SyntaxErrorException(
					stMessage,
					new Microsoft.Scripting.SyntaxErrorException(stMessage, source.Path, codeText, codeLine, span, errorCode, severity),
					span.Start.Line, span.Start.Column,
					source.Path);
			}

			// Send the error on its way.
			this.OnScriptEvent(source, stMessage, span, errorCode, MapSeverity(severity));
		}
		/// <summary>
		/// Does nothing if no handler is attached. Otherwise it builds one event-args object
		/// carrying the message, the mapped severity, the span, the error code, this listener's
		/// Executor and the source path.
		/// </summary>
		internal void OnScriptEvent(Microsoft.Scripting.Hosting.ScriptSource source, string stMessage, Microsoft.Scripting.SourceSpan span, int errorCode, Severity severity)
		{
			if (this.ScriptEvent != null)
			{
				ScriptEvent(this, new ScriptNotificationEventArgsImpl(stMessage, severity, span, errorCode, Executor, source.Path));
			}
		}
		/// <summary>
		/// Maps each of the four hosting severities to the engine's severity of the same name. Any
		/// other value throws ArgumentOutOfRangeException, and because ErrorReported records its
		/// exception before calling this, the recorded state is already updated when that exception
		/// surfaces.
		/// </summary>
		static private Severity MapSeverity(Microsoft.Scripting.Severity severity)
		{
			switch (severity)
			{
			case Microsoft.Scripting.Severity.Ignore:
				return Severity.Ignore;

			case Microsoft.Scripting.Severity.Error:
				return Severity.Error;

			case Microsoft.Scripting.Severity.Warning:
				return Severity.Warning;

			case Microsoft.Scripting.Severity.FatalError:
				return Severity.FatalError;

			default:
				throw new ArgumentOutOfRangeException(nameof(severity));
			}
		}
		#endregion

		#region Data
		/// <summary>
		/// Null until the first report more severe than Warning; HadErrors is derived from this
		/// field alone.
		/// </summary>
		private SyntaxErrorException _mostSevereException;
		/// <summary>
		/// Holds the highest severity recorded so far, starting at Warning so that only Error and
		/// FatalError count as errors.
		/// </summary>
		private Microsoft.Scripting.Severity _exceptionSeverity = Microsoft.Scripting.Severity.Warning;
		internal readonly IScriptExecutor2 Executor;
		#endregion
		#region Events
		internal event EventHandler<ScriptNotificationEventArgs> ScriptEvent;
		#endregion

		#region constructors
#pragma warning disable S3237	// "value" parameters should be used
		/// <summary>
		/// The executor is required because every event carries it. The handler is optional, and a
		/// null handler just leaves ScriptEvent empty until someone subscribes.
		/// </summary>
		public ErrorListenerImpl(EventHandler<ScriptNotificationEventArgs> handler, IScriptExecutor2 executor)
		{
			if (executor == null)
				throw new ArgumentNullException(nameof(executor));

			Executor = executor;
			if (handler != null)
				ScriptEvent += handler;
		}
#pragma warning restore S3237	// "value" parameters should be used
		#endregion
	}

	#region ExecuteScriptsWithLetter
	/// <summary>
	/// Each lettered command passes its own uppercase letter to the base constructor, A through Z.
	/// </summary>
	[Core.Components.TypeGuid("{69A25FF7-1630-4169-9A82-3E2776426487}")] 
	public class ExecuteScriptsWithLetterA : ExecuteScriptsWithLetter { public ExecuteScriptsWithLetterA() : base('A') { } }

	[Core.Components.TypeGuid("{C53C2B61-976B-49F7-A24A-90B99ADDCA7D}")] 
	public class ExecuteScriptsWithLetterB : ExecuteScriptsWithLetter { public ExecuteScriptsWithLetterB() : base('B') { } }

	[Core.Components.TypeGuid("{82357D9D-824A-4056-A0AF-3EC60E9BB6EC}")] 
	public class ExecuteScriptsWithLetterC : ExecuteScriptsWithLetter { public ExecuteScriptsWithLetterC() : base('C') { } }

	[Core.Components.TypeGuid("{61D39AE4-2048-4DF2-8101-225AC3022235}")] 
	public class ExecuteScriptsWithLetterD : ExecuteScriptsWithLetter { public ExecuteScriptsWithLetterD() : base('D') { } }

	[Core.Components.TypeGuid("{DC4B5558-F1FA-49DA-A2FC-81029BB50A98}")] 
	public class ExecuteScriptsWithLetterE : ExecuteScriptsWithLetter { public ExecuteScriptsWithLetterE() : base('E') { } }

	[Core.Components.TypeGuid("{9DE3537C-95DB-4140-9987-7B20186F0C53}")] 
	public class ExecuteScriptsWithLetterF : ExecuteScriptsWithLetter { public ExecuteScriptsWithLetterF() : base('F') { } }

	[Core.Components.TypeGuid("{734C40ED-5686-4E09-9E35-1555D736D622}")] 
	public class ExecuteScriptsWithLetterG : ExecuteScriptsWithLetter { public ExecuteScriptsWithLetterG() : base('G') { } }

	[Core.Components.TypeGuid("{FB344CF3-02AA-4D8F-8F07-348189C78995}")] 
	public class ExecuteScriptsWithLetterH : ExecuteScriptsWithLetter { public ExecuteScriptsWithLetterH() : base('H') { } }

	[Core.Components.TypeGuid("{60943AB6-EA7A-4D4A-A145-2B9D3A7A6B20}")] 
	public class ExecuteScriptsWithLetterI : ExecuteScriptsWithLetter { public ExecuteScriptsWithLetterI() : base('I') { } }

	[Core.Components.TypeGuid("{04E26429-5CED-4180-A2AE-9BC3AA6645F2}")] 
	public class ExecuteScriptsWithLetterJ : ExecuteScriptsWithLetter { public ExecuteScriptsWithLetterJ() : base('J') { } }

	[Core.Components.TypeGuid("{4BD3469A-DC77-4433-AC1E-0FD2F73C9DB1}")] 
	public class ExecuteScriptsWithLetterK : ExecuteScriptsWithLetter { public ExecuteScriptsWithLetterK() : base('K') { } }

	[Core.Components.TypeGuid("{5FD900C0-1DAE-48B8-8D98-598F5FFC67B5}")] 
	public class ExecuteScriptsWithLetterL : ExecuteScriptsWithLetter { public ExecuteScriptsWithLetterL() : base('L') { } }

	[Core.Components.TypeGuid("{ABF0377C-B942-43B8-A2C4-0AE3EB3E70A9}")] 
	public class ExecuteScriptsWithLetterM : ExecuteScriptsWithLetter { public ExecuteScriptsWithLetterM() : base('M') { } }

	[Core.Components.TypeGuid("{36852754-42B0-4BC3-8946-AAC1FD5C0C07}")] 
	public class ExecuteScriptsWithLetterN : ExecuteScriptsWithLetter { public ExecuteScriptsWithLetterN() : base('N') { } }

	[Core.Components.TypeGuid("{83090639-60F6-461C-AA76-16991219D4B9}")] 
	public class ExecuteScriptsWithLetterO : ExecuteScriptsWithLetter { public ExecuteScriptsWithLetterO() : base('O') { } }

	[Core.Components.TypeGuid("{A9B65152-0C1C-458C-BEF7-655DC955AEA8}")] 
	public class ExecuteScriptsWithLetterP : ExecuteScriptsWithLetter { public ExecuteScriptsWithLetterP() : base('P') { } }

	[Core.Components.TypeGuid("{30332BA1-5BDC-46E2-B395-B7CBD7C938CF}")] 
	public class ExecuteScriptsWithLetterQ : ExecuteScriptsWithLetter { public ExecuteScriptsWithLetterQ() : base('Q') { } }

	[Core.Components.TypeGuid("{424FAE55-05CD-429A-AF63-0C2A1A7A0347}")] 
	public class ExecuteScriptsWithLetterR : ExecuteScriptsWithLetter { public ExecuteScriptsWithLetterR() : base('R') { } }

	[Core.Components.TypeGuid("{4CD726C9-2A74-46E7-8429-4994B005FCD5}")] 
	public class ExecuteScriptsWithLetterS : ExecuteScriptsWithLetter { public ExecuteScriptsWithLetterS() : base('S') { } }

	[Core.Components.TypeGuid("{2F5C43EA-5AE9-4953-BE64-2852757A64F4}")] 
	public class ExecuteScriptsWithLetterT : ExecuteScriptsWithLetter { public ExecuteScriptsWithLetterT() : base('T') { } }

	[Core.Components.TypeGuid("{1DA7A098-C6A1-4E65-8661-376FCFFDFE35}")] 
	public class ExecuteScriptsWithLetterU : ExecuteScriptsWithLetter { public ExecuteScriptsWithLetterU() : base('U') { } }

	[Core.Components.TypeGuid("{C19800A9-D11C-42E3-B0FE-2FD55C2EB8B0}")] 
	public class ExecuteScriptsWithLetterV : ExecuteScriptsWithLetter { public ExecuteScriptsWithLetterV() : base('V') { } }

	[Core.Components.TypeGuid("{43FFC3CE-A574-40A6-9016-6FF50F80FE78}")] 
	public class ExecuteScriptsWithLetterW : ExecuteScriptsWithLetter { public ExecuteScriptsWithLetterW() : base('W') { } }

	[Core.Components.TypeGuid("{9F778172-F7BE-41DE-9BE0-CF8A964344E0}")] 
	public class ExecuteScriptsWithLetterX : ExecuteScriptsWithLetter { public ExecuteScriptsWithLetterX() : base('X') { } }

	[Core.Components.TypeGuid("{BE9982E1-C23F-4080-973B-28F2124F89AC}")] 
	public class ExecuteScriptsWithLetterY : ExecuteScriptsWithLetter { public ExecuteScriptsWithLetterY() : base('Y') { } }

	[Core.Components.TypeGuid("{5210847C-98B3-4A56-93D3-234E03996C5C}")] 
	public class ExecuteScriptsWithLetterZ : ExecuteScriptsWithLetter { public ExecuteScriptsWithLetterZ() : base('Z') { } }

	/// <summary>
	/// The catch-all command passes the null character instead of a letter and overwrites the base
	/// _name field with "...".
	/// </summary>
	[Core.Components.TypeGuid("{ADE5B54C-58ED-4855-A7B1-3F6B0AD17CDC}")] 
	public class ExecuteScriptsWithLetterOthers : ExecuteScriptsWithLetter { public ExecuteScriptsWithLetterOthers() : base('\0') { _name = "..."; } }
	#endregion ExecuteScriptsWithLetter





	/// <summary>
	/// Delegates every member straight to the hosting ScriptScope without adding checks or
	/// conversions, so missing names and wrong types behave exactly as they do in the hosting
	/// scope. Use ContainsVariable or TryGetVariable to probe without relying on that behaviour.
	/// </summary>
	class ScriptScopeWrapper : IScriptScope
	{
		/// <summary>
		/// Exposed internally so ScriptScopeHelper.Unwrap can hand the hosting scope back to engine
		/// code.
		/// </summary>
		internal readonly Microsoft.Scripting.Hosting.ScriptScope UnderlyingScope;

		public ScriptScopeWrapper (Microsoft.Scripting.Hosting.ScriptScope underlyingScope)
		{
			if (underlyingScope == null)
				throw new ArgumentNullException (nameof (underlyingScope));
			
			UnderlyingScope = underlyingScope;
		}

		/// <summary>
		/// Passes the call straight to the hosting scope, adding or replacing the variable there.
		/// </summary>
		public void SetVariable (string name, object value)
		{
			UnderlyingScope.SetVariable (name, value);
		}

		public void RemoveVariable (string name)
		{
			UnderlyingScope.RemoveVariable (name);
		}

		public object GetVariable (string name)
		{
			return UnderlyingScope.GetVariable (name);
		}

		/// <summary>
		/// The type argument is passed to the hosting scope unchanged, so any conversion from the
		/// stored value to T is done by the host.
		/// </summary>
		public T GetVariable<T> (string name)
		{
			return UnderlyingScope.GetVariable<T> (name);
		}

		public bool ContainsVariable (string name)
		{
			return UnderlyingScope.ContainsVariable (name);
		}

		public bool TryGetVariable (string name, out object value)
		{
			return UnderlyingScope.TryGetVariable (name, out value);
		}

		public bool TryGetVariable<T> (string name, out T value)
		{
			return UnderlyingScope.TryGetVariable<T> (name, out value);
		}

		public IEnumerable<string> GetVariableNames ()
		{
			return UnderlyingScope.GetVariableNames ();
		}

		/// <summary>
		/// Returns what the hosting scope returns, with no copy or filter added here.
		/// </summary>
		public IEnumerable<KeyValuePair<string, object>> GetItems()
		{
			return UnderlyingScope.GetItems();
		}
	}


	/// <summary>
	/// Bundles a hosting source with its compiled code, the executor that owns it and the error
	/// listener used for it. The constructor rejects a null for any of the four, so code that
	/// unwraps a ScriptSourceWrapper can rely on every field being set.
	/// </summary>
	class ScriptSourceWrapper : IScriptSource
	{
		internal readonly Microsoft.Scripting.Hosting.ScriptSource Source;
		internal readonly Microsoft.Scripting.Hosting.CompiledCode Code;
		/// <summary>
		/// Kept as the concrete ScriptExecutor, but the public Executor property exposes it only
		/// through IScriptExecutor2.
		/// </summary>
		private readonly ScriptExecutor _executor;
		/// <summary>
		/// This is the listener that was attached when the source was compiled, so HadErrors and
		/// MostSevereException on it describe this source.
		/// </summary>
		internal readonly ErrorListenerImpl ErrorListener;

		public ScriptSourceWrapper (
			Microsoft.Scripting.Hosting.ScriptSource source,
			Microsoft.Scripting.Hosting.CompiledCode code,
			ScriptExecutor executor, 
			ErrorListenerImpl errorListener)
		{
			if (source == null)
				throw new ArgumentNullException (nameof (source));

			if (code == null)
				throw new ArgumentNullException (nameof (code));

			if (executor == null)
				throw new ArgumentNullException (nameof (executor));

			if (errorListener == null)
				throw new ArgumentNullException (nameof (errorListener));

			Source = source;
			Code = code;
			_executor = executor;
			ErrorListener = errorListener;
		}

		public IScriptExecutor2 Executor => _executor;
		public string Path => Source.Path;
		/// <summary>
		/// Line arguments go straight to the hosting source, so numbering and out-of-range handling
		/// follow the host's rules.
		/// </summary>
		public string[] GetCodeLines(int start, int count) => Source.GetCodeLines(start, count);
		public string GetCodeLine(int line) => Source.GetCodeLine(line);
		public string GetCode() => Source.GetCode();
	}


	/// <summary>
	/// Extension methods that get hosting objects back from an IScriptSource. Each goes through
	/// Unwrap, so all three fail the same way for a foreign implementation.
	/// </summary>
	static class ScriptSourceHelper
	{
		/// <summary>
		/// Returns the compiled code stored at construction, so the source is not compiled again.
		/// </summary>
		internal static Microsoft.Scripting.Hosting.CompiledCode GetCompiled (this IScriptSource wrapper)
		{
			return Unwrap (wrapper).Code;
		}

		internal static Microsoft.Scripting.Hosting.ScriptSource GetSource (this IScriptSource wrapper)
		{
			return Unwrap (wrapper).Source;
		}

		/// <summary>
		/// Gives engine code the listener bound to this source, so it can read HadErrors and
		/// MostSevereException after running the code.
		/// </summary>
		internal static ErrorListenerImpl GetErrorListener(this IScriptSource wrapper)
		{
			return Unwrap(wrapper).ErrorListener;
		}

		/// <summary>
		/// A null wrapper also fails the type test and throws InvalidOperationException, not
		/// NullReferenceException, just like any IScriptSource that is not a ScriptSourceWrapper.
		/// </summary>
		private static ScriptSourceWrapper Unwrap (IScriptSource wrapper)
		{
			var unwrapped = wrapper as ScriptSourceWrapper;
			if (!(wrapper is ScriptSourceWrapper))
				throw new InvalidOperationException ("Unknown IScriptSource implementation.");

			return unwrapped;
		}
	}


	/// <summary>
	/// Unwraps an IScriptScope to the hosting scope, which engine code needs before it can run
	/// compiled code.
	/// </summary>
	static class ScriptScopeHelper
	{
		/// <summary>
		/// As with the source helper, a null or foreign IScriptScope throws
		/// InvalidOperationException before UnderlyingScope is read, so the return value is never
		/// null; it is always the scope given to the ScriptScopeWrapper constructor.
		/// </summary>
		internal static Microsoft.Scripting.Hosting.ScriptScope Unwrap (this IScriptScope wrapper)
		{
			var unwrapped = wrapper as ScriptScopeWrapper;
			if (!(wrapper is ScriptScopeWrapper))
				throw new InvalidOperationException ("Unknown IScriptScope implementation.");

			return unwrapped.UnderlyingScope;
		}
	}

}
