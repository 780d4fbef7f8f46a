// Stands in for the host framework's engine: the system instance of IEngine that holds the host's services; members return what is set on them.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
	[SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
	public class HostEngine : IEngine11, IEngine8
	{
		private IFrame _frame;

		/// <summary>
		/// The frame window; the UI is ready once its form has been shown.
		/// </summary>
		public IFrame Frame
		{
			get { return _frame; }
			set
			{
				_frame = value;
				if (value != null && value.Form != null)
					value.Form.Shown += (sender, e) => RaiseUIReady();
			}
		}

		/// <summary>
		/// The plug-ins are loaded by the component manager; the engine tells that it is initialised.
		/// </summary>
		public void Initialize()
		{
			RaiseInitialized();
		}

		/// <summary>
		/// The product whose folders carry this path component; the engine is initialized as by Initialize().
		/// </summary>
		public void Initialize(string stProductPathComponent)
		{
			ProductPathComponent = stProductPathComponent;
			Initialize();
		}

		public string ProductPathComponent { get; private set; }

		public void SetMessageService(IMessageService messageService)
		{
			MessageService = messageService;
		}

		/// <summary>
		/// In console mode the start reports that the program is ready: the engine raises ConsoleReady and sends a message saying so.
		/// </summary>
		public void ReportConsoleReady()
		{
			RaiseConsoleReady();
			MessageService.Information("Console ready.");
		}

		public IOEMCustomization OEMCustomization { get; set; } = new HostOEMCustomization();

		public IProjects Projects { get; set; } = new HostProjects();

		public IMessageService MessageService { get; set; } = new HostMessageService();

		public IEditorManager EditorManager { get; set; } = new HostEditorManager();

		public IResourceManager ResourceManager { get; set; } = new HostResourceManager();

		public ICommandLineManager CommandLineManager { get; set; } = new HostCommandLineManager(System.Environment.GetCommandLineArgs());

		public ITemporaryFileService TemporaryFileService { get; set; } = new HostTemporaryFileService();

		public ICommandManager CommandManager { get; set; } = new HostCommandManager();

		/// <summary>
		/// Hands the object's language model to the language model manager, when the host has one.
		/// </summary>
		public void UpdateLanguageModel(int nProjectHandle, System.Guid objectGuid)
		{
			LanguageModel.ILanguageModelManager languageModelManager = Components.ComponentManager.Singleton.TryGetSystemInstance<LanguageModel.ILanguageModelManager>();
			Objects.IObjectManager objectManager = Components.ComponentManager.Singleton.TryGetSystemInstance<Objects.IObjectManager>();
			if (languageModelManager != null && objectManager != null)
				languageModelManager.PutLanguageModel(objectManager.GetObjectToRead(nProjectHandle, objectGuid).Object as Objects.ILanguageModelProvider, true);
		}

		public event EngineStateHandler UIReady;

		public event EngineStateHandler Initialized;

		public event EngineStateHandler Exiting;

		public event System.Action ConsoleReady;

		/// <summary>
		/// Raised by the program's start once its window, or its console, is ready.
		/// </summary>
		public void RaiseUIReady()
		{
			UIReady?.Invoke();
		}

		/// <summary>
		/// Raised by the program's start once every plug-in has been loaded.
		/// </summary>
		public void RaiseInitialized()
		{
			Initialized?.Invoke();
		}

		public void RaiseConsoleReady()
		{
			ConsoleReady?.Invoke();
		}

		private HostProgressCallback _lengthyOperation;

		public IProgressCallback StartLengthyOperation()
		{
			return _lengthyOperation = new HostProgressCallback();
		}

		/// <summary>
		/// True while the lengthy operation last started is neither finished nor aborted.
		/// </summary>
		public bool LengthyOperationIsActive => _lengthyOperation != null && !_lengthyOperation.Finished && !_lengthyOperation.Aborting;

		/// <summary>
		/// The stand-in has no message loop of its own: the call runs on the calling thread.
		/// </summary>
		public object InvokeInPrimaryThread(System.Delegate method, object[] args, bool bSynchronous)
		{
			return method.DynamicInvoke(args);
		}

		public bool IsShutDown { get; private set; }

		/// <summary>
		/// Tells the plug-ins that the program ends.
		/// </summary>
		public void Shutdown()
		{
			IsShutDown = true;
			Exiting?.Invoke();
		}

		/// <summary>
		/// The stand-in has no user management: every access is granted.
		/// </summary>
		public System.Exception CheckObjectAccess(int nProjectHandle, System.Guid objectGuid, ObjectPermissionKind kind)
		{
			return null;
		}
	}
}
