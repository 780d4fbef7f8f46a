/*
 * Relays the language model manager's compile, location, code generation and late model events,
 * and the primary project's structure transactions, as its own events, with this object as sender
 * for most of them. OnAllSystemInstancesAvailable must run before anything is forwarded; it wraps
 * each language model event in a logging session when the master logger is started. Compile and
 * location wrappers keep IsCompilingOrLocating up to date and raise IsCompilingOrLocatingChanged,
 * which PerformanceBuffer uses to clear its identifier cache. Extended compile events are raised
 * inside a group editors run, so handlers get editors along with the compile arguments.
 */
using CodeBase.CommonInterfaces;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

using System;

namespace Protocols
{
	/// <summary>
	/// Event manager for adding and removing event handlers.
	/// </summary>
	[TypeGuid("{4c851d98-0345-4d9f-b094-319e23c9ede2}")]
	[SystemInterface("CodeBase.CommonInterfaces.IEventManager")]
	public class
	EventManager
	: IEventManager
	, ISystemInstanceRequiresInitialization
	{
		/// <summary>
		/// Gets called when a transaction in the primary project's structure is completed.
		/// </summary>
		public event EventHandler<PSChangedEventArgs> TransactionCompleted;




		/// <summary>
		/// Called before compile.
		/// </summary>
		public event CompileEventHandler BeforeCompile;

		/// <summary>
		/// Called after compile.
		/// </summary>
		public event CompileEventHandler AfterCompile;

		/// <summary>
		/// Adds language models here, if they can't be added via component model.
		/// </summary>
		public event AddLanguageModelEventHandler AddLateLanguageModel;

		/// <summary>
		/// Called after location.
		/// </summary>
		public event CompileEventHandler AfterLocation;

		/// <summary>
		/// Called before compile. Provides extended compile information.
		/// </summary>
		public event EventHandler<CodeBase.CommonInterfaces.IExtendedCompileEventArgs>
		BeforeCompileExtended;

		/// <summary>
		/// Called after compile. Provides extended compile information.
		/// </summary>
		public event EventHandler<CodeBase.CommonInterfaces.IExtendedCompileEventArgs> AfterCompileExtended;

		/// <summary>
		/// Gets called when <see cref="IsCompilingOrLocating"/> changes.
		/// </summary>
		public event System.EventHandler IsCompilingOrLocatingChanged;

		/// <summary>
		/// Gets called when code generator is appended.
		/// </summary>
		public event CompileEventHandler AfterGenerateCode;

		/// <summary>
		/// The online manager's event: handlers are added to it directly.
		/// </summary>
		public event PELTELOR.ElreVia.Core.Online.BeforeApplicationDownloadEventHandler BeforeApplicationDownload
		{
			// Looks up the online manager at every add and remove, so subscriptions go straight to
			// its event and nothing is stored here.
			add { ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Online.IOnlineManager>().BeforeApplicationDownload += value; }
			remove { ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Online.IOnlineManager>().BeforeApplicationDownload -= value; }
		}

		/// <summary>
		/// Gets a value indicating whether the engine is currently compiling or locating.
		/// </summary>
		public bool
		IsCompilingOrLocating
		{
			// Set only through SetCompilingOrLocation, which also decides whether listeners are
			// told.
			get;
			private set;
		}



		/// <summary> Implementation of <see cref="ISystemInstanceRequiresInitialization"/>
		/// Hook up event handlers if all system instances are available.
		/// </summary>
		public void
		OnAllSystemInstancesAvailable()
		{
			// Each local handler routes its event through LogLanguageModelEvent with its own
			// session tag before reaching the matching wrapper.
			var mgr = Protocols.AP.Deps.LanguageModelMgr;
			void beforeCompile(object s, CompileEventArgs e)
			{
				LogLanguageModelEvent(
					"mt_lang_before_compile",
					s,
					e,
					OnBeforeCompileWrapper
				);
			}
			void afterCompile(object s, CompileEventArgs e)
			{
				LogLanguageModelEvent(
					"mt_lang_after_compile",
					s,
					e,
					OnAfterCompileWrapper
				);
			}
			void beforeLocation(object s, CompileEventArgs e)
			{
				LogLanguageModelEvent(
					"mt_lang_before_location",
					s,
					e,
					OnBeforeLocationWrapper
				);
			}
			void addLateLanguageModel(object s, AddLanguageModelEventArgs e)
			{
				LogLanguageModelEvent(
					"mt_lang_add_late_model",
					s,
					e,
					OnAddLateLanguageModelWrapper
				);
			}
			void afterLocation(object s, CompileEventArgs e)
			{
				LogLanguageModelEvent(
					"mt_lang_after_location",
					s,
					e,
					OnAfterLocationWrapper
				);
			}
			void afterGenerateCode(object s, CompileEventArgs e)
			{
				LogLanguageModelEvent(
					"mt_lang_after_generate_code",
					s,
					e,
					OnAfterGenerateCode
				);
			}

			mgr.BeforeCompile += beforeCompile;
			mgr.AfterCompile += afterCompile;
			mgr.BeforeLocation += beforeLocation;
			mgr.AddLateLanguageModel += addLateLanguageModel;
			mgr.AfterLocation += afterLocation;
			mgr.AfterGenerateCode += afterGenerateCode;

			// Structure transactions are hooked per project only when a primary project switch is
			// reported.
			Protocols.AP.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
		}

		/// <summary>
		/// When the master logger is not started the action runs with no session; otherwise a
		/// session tagged with the event name and the application's log property is opened, and the
		/// finally block ends it even if a handler throws.
		/// </summary>
		private static void LogLanguageModelEvent<TEventArgs>(string tag, object sender, TEventArgs e, Action<object, TEventArgs> action)
			where TEventArgs : System.EventArgs
		{
			if (!MasterLogging.MasterLogger.IsStarted)
			{
				action(sender, e);
			}
			else
			{
				try
				{
					MasterLogging.MasterLogger.Sessions.Begin(
						tag,
						GetLanguageModelEventProperty(e)
					);

					action(sender, e);
				}
				finally
				{
					MasterLogging.MasterLogger.Sessions.End();
				}
			}
		}

		private static MasterLogging.LogProperty
		GetLanguageModelEventProperty<TEventArgs>(
			TEventArgs e
		)
		{
			// Only compile and add-language-model arguments carry an ApplicationGuid here; any
			// other argument type throws InvalidOperationException, so a new event routed through
			// LogLanguageModelEvent needs its own case.
			Guid applicationGuid;
			switch (e)
			{
				case CompileEventArgs x:
					applicationGuid = x.ApplicationGuid;
					break;
				case AddLanguageModelEventArgs x:
					applicationGuid = x.ApplicationGuid;
					break;
				default:
					throw new InvalidOperationException($"No expected event of type '{e.GetType().FullName}'.");
			}

			return CodeBase.Logging.LoggingHelper.GetLogPropertyForApplication(applicationGuid);
		}

		private void
		OnPrimaryProjectSwitched(PELTELOR.ElreVia.Core.IProject oldProject, PELTELOR.ElreVia.Core.IProject newProject)
		{
			// A switch to no primary project is ignored.
			if (newProject != null)
			{
				var projectStructure = (IProjectStructure2)Protocols.AP.Deps.ObjectMgr.GetProjectStructure(newProject.Handle);

				projectStructure.TransactionCompleted += OnTransactionCompleted;
			}
		}

		private void
		OnTransactionCompleted(object sender, PSChangedEventArgs e)
		{
			// Forwards the project structure as sender, unlike the compile events, which pass this
			// manager.
			TransactionCompleted?.Invoke(sender, e);
		}

		private void
		OnBeforeCompileWrapper(
			object sender,
			CompileEventArgs e
		)
		{
			// Forced so listeners hear of every compile start even when the flag is already true,
			// e.g. after a location set it; PerformanceBuffer then clears its cache for the new
			// compile.
			SetCompilingOrLocation(true, forceFireEvent: true);

			BeforeCompile?.Invoke(this, e);
			RaiseExtendedCompileEvent(BeforeCompileExtended, e);
		}

		private void
		OnAfterCompileWrapper(
			object sender,
			CompileEventArgs e
		)
		{
			AfterCompile?.Invoke(this, e);
			RaiseExtendedCompileEvent(AfterCompileExtended, e);

			// Reset after the handlers ran, so they still see IsCompilingOrLocating as true.
			SetCompilingOrLocation(false, forceFireEvent: false);
		}

		private void
		RaiseExtendedCompileEvent(
			System.EventHandler<CodeBase.CommonInterfaces.IExtendedCompileEventArgs> eventHandler,
			CompileEventArgs compileEventArgs
		)
		{
			// Without subscribers the group editors run is skipped entirely.
			if (eventHandler == null)
			{
				return;
			}

			// The handler runs inside the callback, so the editors in the arguments belong to that
			// run.
			AP.Deps.GroupEditorsMgr.RunGroupEditors(
				editors =>
				{
					var eventArgs = new ExtendedCompileEventArgs(compileEventArgs, editors);
					eventHandler(this, eventArgs);
				}

			);
		}

		private void
		OnAddLateLanguageModelWrapper(object sender, AddLanguageModelEventArgs e)
		{
			if (AddLateLanguageModel != null)
			{
				AddLateLanguageModel(this, e);
			}
		}

		private void
		OnBeforeLocationWrapper(
			object sender,
			CompileEventArgs e
		)
		{
			// Not forced: if compiling already set the flag, no change event is raised.
			SetCompilingOrLocation(true);
		}

		private void
		OnAfterLocationWrapper(
			object sender,
			CompileEventArgs e
		)
		{
			if (AfterLocation != null)
			{
				AfterLocation(this, e);
			}

			SetCompilingOrLocation(false);
		}

		private void
		OnAfterGenerateCode(
			object sender,
			CompileEventArgs e
		)
		{
			// Passes the language model manager's sender through rather than this manager.
			AfterGenerateCode?.Invoke(sender, e);
		}

		private void
		SetCompilingOrLocation(bool newValue, bool forceFireEvent = false)
		{
			// Example: false to true raises the event; true to true raises it only when forced;
			// true to false raises it.
			bool changed = newValue != IsCompilingOrLocating;
			IsCompilingOrLocating = newValue;

			if (changed || forceFireEvent)
			{
				if (IsCompilingOrLocatingChanged != null)
				{
					IsCompilingOrLocatingChanged.Invoke(this, EventArgs.Empty);
				}
			}
		}
	}
}
