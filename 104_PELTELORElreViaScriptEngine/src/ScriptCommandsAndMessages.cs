using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using System.IO;
using PELTELOR.ElreVia.Utilities;
using System.Threading;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.AddInManagement;
using PELTELOR.ElreVia.Core.Projects;
using Microsoft.Scripting.Utils;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PELTELOR.ElreVia.ScriptEngine
{
	#region Command classes

	/// A common base class for commands that execute scripts whose file name starts with a
	/// given letter.
	public abstract class ExecuteScriptsWithLetter : IListCommand4
	{
		/// The unique global script cache.  Lazily initialized.
		static readonly Lazy<ScriptByLetterCommandsSource> s_scriptSource
			= new Lazy<ScriptByLetterCommandsSource>();

		/// The letter whose scripts are listed.  'A' to 'Z' identify scripts starting with that
		/// letter, '\0' identifies all other scripts.
		protected readonly char _letter;

		/// The visible name, the letter.
		protected string _name;

		/// The cache whose names were last handed out as sub-commands.
		ScriptByLetterCommandsSource.ScriptCache _menuCache;

		/// Locates this class within the batch message framework.
		public string[] BatchCommand
		{
			get { return new string[] { "script", "executewithletter" }; }
		}

		/// The unique guid that identifies the subcategory to which this belongs.
		public Guid Category
		{
			get { return ScriptCommandCategory.TypeGuid; }
		}

		/// Creates the command for the specified letter.
		protected ExecuteScriptsWithLetter(char letter)
		{
			_letter = letter;
			_name = letter.ToString();
		}

		public string[] CreateBatchArguments(int nIndex)
		{
			// The index is validated against the cache whose names were last listed, so a rescan
			// between building the menu and this call does not change the chosen script.
			ScriptByLetterCommandsSource.ScriptCache cache = _menuCache ?? s_scriptSource.Value[_letter];
			if (nIndex < 0 || nIndex >= cache.Count)
			{
				throw new ArgumentOutOfRangeException("nIndex");
			}
			return new string[] { cache.GetPath(nIndex) };
		}

		public string[] CreateBatchArguments(int nIndex, bool bInvokedByContextMenu)
		{
			ScriptByLetterCommandsSource.ScriptCache cache = _menuCache ?? s_scriptSource.Value[_letter];
			if (nIndex < 0 || nIndex >= cache.Count)
			{
				throw new ArgumentOutOfRangeException("nIndex");
			}
			return new string[] { cache.GetPath(nIndex) };
		}

		/// Executes the script with the path given as the single argument.
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
			{
				throw new ArgumentNullException("arguments");
			}
			if (arguments.Length < 1)
			{
				throw new BatchTooFewArgumentsException(this.BatchCommand, arguments.Length, 1);
			}
			if (arguments.Length > 1)
			{
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 1);
			}
			CommandHelper.ExecuteScript(arguments[0]);
		}

		/// Always returns -1 indicating the list control to choose the index it considers
		/// most appropriate.
		public int DefaultIndex
		{
			get { return -1; }
		}

		/// Returns the ScriptEngine's resource string "ExecuteAScriptFileFromTheDirectoryScriptDir"
		public string Description
		{
			get { return Resources.ExecuteAScriptFileFromTheDirectoryScriptDir; }
		}

		/// Indicates if menu entry is enabled.
		public bool Enabled
		{
			get { return true; }
		}

		/// Returns the "ScriptLarge.ico" resource of the assembly.
		public System.Drawing.Icon LargeIcon
		{
			get
			{
				IEngine engine = (IEngine)APEnvironment.Engine;
				return engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.ScriptEngine.Resources.ScriptLarge.ico");
			}
		}

		/// Returns the base name for all scripts.
		public string Name
		{
			get { return _name; }
		}

		/// Returns the ScriptEngine specific Icon.
		public Icon SmallIcon
		{
			get { return Resources.ScriptSmall; }
		}

		/// Returns one empty icon slot for each sub-command.
		public Icon[] SubcommandIcons
		{
			get
			{
				// The array length must match Subcommands, so both read the same per-letter cache.
				return new Icon[s_scriptSource.Value[_letter].Count];
			}
		}

		/// Returns the engine specific sub-menu items of the execute scripts
		public string[] Subcommands
		{

			get
			{
				_menuCache = s_scriptSource.Value[_letter];
				return _menuCache.Names;
			}
		}

		/// No tool tip is provided.
		public string ToolTipText
		{
			get { return null; }
		}

		/// Returns true if there are scripts for this letter.
		public bool IsVisible(bool bContextMenu)
		{
			return s_scriptSource.Value[_letter].Count > 0;
		}

		/// This method is called if the command has been integrated into the UI(menu or toolbar)
		public void AddedToUI()
		{
		}

		/// This method is called if the command has been removed from the UI(menu or toolbar)
		public void RemovedFromUI()
		{
		}
	}

	/// A helper class for executing script files.
	internal static class CommandHelper
	{
		/// Executes a file in a new script executor.
		public static void ExecuteScript(string stFilePath)
		{
			try
			{
				using (IScriptExecutor4 executor =
					(IScriptExecutor4)APEnvironment.ScriptEngine.CreateScriptExecutor(null))
				{
					executor.LoadDrivers();
					executor.TraceActive =
						APEnvironment.ScriptEngine.TracingEnabledByDefault;

					// The script path is placed in the first script argument slot before
					// compilation, so the script sees its own path there.
					executor.ScriptArguments[0] = stFilePath;
					IScriptSource compiled = executor.CompileFile(
						stFilePath, HandleNotifications);
					executor.Execute(compiled, null);
				}
			}
			catch (SyntaxErrorException ex)
			{
				string message = String.Format(
						Resources.ScriptCommandSyntaxErrorMessage,
						stFilePath, ex.Message, ex.Line, ex.Column);
				// A formatted detail text, when the engine attached one under this key, is
				// appended to the standard syntax error message.
				if (ex.Data.Contains(
						"PELTELOR.ElreVia.ScriptEngine.Formatted"))
				{
					message = message + Environment.NewLine
						+ ex.Data["PELTELOR.ElreVia.ScriptEngine.Formatted"];
				}
				APEnvironment.MessageService.Error(message,
					"ScriptCommandSyntaxError", stFilePath, ex);
			}
			catch (Exception e)
			{
				string stMessage = "";
				if (e.Data.Contains("PELTELOR.ElreVia.ScriptEngine.Formatted"))
				{
					object msg = e.Data["PELTELOR.ElreVia.ScriptEngine.Formatted"];
					if (msg != null)
						stMessage += msg.ToString();
				}
				// Without a formatted text the plain message is reported at once; with one, only
				// the short message is shown and the full text is reported when its details are
				// requested.
				if (string.IsNullOrWhiteSpace(stMessage))
				{
					stMessage =
						String.Format(
							Resources.ScriptCommandExceptionMessage,
							stFilePath, e.GetType().FullName, e.Message);
					APEnvironment.MessageService.Error(stMessage,
						"ScriptCommandException", stFilePath, e);

				}
				else
				{
					// With no main window the formatted text also goes to standard error, so
					// command-line runs still see it.
					if (null == APEnvironment.FrameForm)
						Console.Error.WriteLine(stMessage);
					EventHandler click = delegate (object sender, EventArgs args)
					{
						APEnvironment.MessageService.Error(
							stMessage,
							"ScriptCommandException",
							stFilePath, e);
					};
					APEnvironment.MessageService.ErrorWithDetails(e.Message, click,
						EventArgs.Empty, "ScriptCommandException",
						stFilePath, e);

				}
			}
		}

		/// A helper method that handles the notifications for an IScriptExecutor3.
		private static void HandleNotifications(
				 object sender, ScriptNotificationEventArgs args)
		{
			string stMessage;
			// Line and column are shown only when both are positive; otherwise only the message
			// and script path appear.
			if (args.StartLine > 0 && args.StartColumn > 0)
			{
				stMessage = String.Format(
					Resources._0InScript1Line2Column3, args.Message,
					args.Path, args.StartLine, args.StartColumn);
			}
			else
			{
				stMessage = String.Format(
					Resources._0InScript1, args.Message, args.Path);
			}
			args.Executor.AddScriptMessage(args.Severity, stMessage);
		}
	}

	/// Handles the specific aspects of a caching script directory (s_scriptSource in the enclosing class ExecuteScriptsWithLetter).
	internal class ScriptByLetterCommandsSource
	{
		/// The maximum time a cache is allowed to live.  The directory is rescanned when the cache is older than this.
		static readonly TimeSpan MAX_INTERVAL = TimeSpan.FromMilliseconds(10000d);

		/// This may be returned if this is in a state that no cache is available.
		static readonly ScriptCache EMPTY_CACHE = new ScriptCache();

		/// The name of the script directory.
		const string SCRIPT_DIR = "ScriptDir";

		bool _scanning = false;
		DateTime _lastScan = DateTime.MinValue;
		Dictionary<char, ScriptCache> _caches;

		/// The script directory in the installation root folder.
		readonly string _scriptDirAPRoot;

		/// The script directory in the user's local application data.
		readonly string _scriptDirLocalAppData;

		/// Construct a ScriptByLetterCommandsSource.
		/// 
		/// Both directories are calculated and scanned.
		public ScriptByLetterCommandsSource()
		{
			_scriptDirAPRoot = Path.Combine(
				ComponentManager.Singleton.RootFolder,
				SCRIPT_DIR);
			string basePath = Environment.GetFolderPath(
				Environment.SpecialFolder.LocalApplicationData);
			_scriptDirLocalAppData = Path.Combine(basePath,
				((IEngine3)APEnvironment.Engine).OEMCustomization.ProductPathComponent,
				SCRIPT_DIR);
			Scan();
		}

		/// Cache lookup by letter.
		/// 
		/// Triggers a new scan if the cache is older than MAX_INTERVAL.  Returns an empty cache
		/// if no scripts were found for that letter.
		public ScriptCache this[char letter]
		{
			get
			{
				// The cache lives for MAX_INTERVAL; an access after 10 seconds rescans both
				// directories synchronously on the calling thread, so a menu open can pay for a
				// recursive directory walk.
				if (DateTime.Now - _lastScan > MAX_INTERVAL) Scan();
				ScriptCache cache;
				return _caches.TryGetValue(letter, out cache)
					? cache
					: EMPTY_CACHE;
			}
		}

		/// Collects all scripts in both script directories.
		/// 
		/// Builds up a new lookup dictionary in _caches.
		void Scan()
		{
			// Guard against re-entrant scans.
			if (_scanning) return;
			_scanning = true;
			_lastScan = DateTime.Now;
			Dictionary<char, ScriptCache> dict = new Dictionary<char, ScriptCache>();
			CollectScripts(_scriptDirAPRoot, dict);
			CollectScripts(_scriptDirLocalAppData, dict);
			// The new dictionary replaces _caches only after both directories are collected, so a
			// reader never sees a half-filled map. The previous caches are dropped entirely, so
			// indices from an old scan may point to different scripts after a rescan.
			_caches = dict;
			_scanning = false;
		}

		/// Safely executes directory globbing.
		/// 
		/// Adds scripts whose name starts with a letter from A to Z (in any case) under the upper
		/// case letter.  Adds all other scripts under the key '\0'.
		void CollectScripts(string stDir,
			Dictionary<char, ScriptCache> dict)
		{
			try
			{
				DirectoryInfo info = new DirectoryInfo(stDir);
				if (info.Exists)
				{
					ScriptCache scripts;
					// AllDirectories pulls in scripts from every subfolder; scripts from both
					// roots share one cache per letter, the installation root's first.
					foreach (FileInfo file in info.GetFiles("*.py", SearchOption.AllDirectories))
					{
						// Letters outside A to Z after upper-casing, such as accented letters,
						// fall through to the '\0' group along with digits and symbols.
						char ch = file.Name[0];
						if (char.IsLetter(ch))
						{
							if (char.IsLower(ch))
							{
								ch = char.ToUpper(ch);
							}
							if (ch >= 'A' && ch <= 'Z')
							{
								if (!dict.TryGetValue(ch, out scripts))
								{
									scripts = new ScriptCache();
									dict.Add(ch, scripts);
								}
								scripts.Add(file);
								continue;
							}
						}
						if (!dict.TryGetValue('\0', out scripts))
						{
							scripts = new ScriptCache();
							dict.Add('\0', scripts);
						}
						scripts.Add(file);
					}
				}
			}
			catch
			{
			}
		}

		/// Provides the functionality for one letter in the script by directory mechanism.
		/// 
		/// Wrapper around a List{string} for paths and a List{string} for names.
		/// Guarantees unique names.
		public class ScriptCache
		{
			/// A list of custom commands full paths.
			readonly List<string> _paths = new List<string>();

			/// A list of custom commands displayable names.
			readonly List<string> _names = new List<string>();

			/// The number of scripts in both paths and names.  They have the same number.
			public int Count
			{
				get { return _names.Count; }
			}

			/// Access the display names.
			public string[] Names
			{
				get { return _names.ToArray(); }
			}

			/// Get the full path associated with the index.
			public string GetPath(int nIndex)
			{
				return _paths[nIndex];
			}

			/// Track a new script.
			/// 
			/// Gurantees the unique naming by appending asteries when collisions.  Does not
			/// gurantee the uniqueness of full paths.
			public void Add(FileInfo info)
			{
				string name = info.Name;
				while (_names.Contains(name)) name += "*";
				_names.Add(name);
				_paths.Add(info.FullName);
			}
		}
	}

	/// An abstract implementation of the scriptN commands.
	/// 
	/// Each command runs a script configured in a "config.json" file of a "Script Commands"
	/// directory.
	internal abstract class AbstractExecuteScript : IStandardCommand
	{
		private readonly int _nIndex;
		protected Icon _icon;
		private String[] m_batchCommand;

		/// This object encapsulates one section read from the JSON configuration file.
		[DataContract]
		internal class ScriptCommand
		{
			/// Display name of the command
			[DataMember(Name = "Name", Order = 0)]
			public string Name { get; set; }
			/// Longer description of the command's intention
			[DataMember(Name = "Desc", Order = 1)]
			public string Description { get; set; }
			/// Provide an 16x16 icon shown in menus. 
			[DataMember(Name = "Icon", Order = 2)]
			public string Icon { get; set; }
			/// Relative file path to visible file name of the script to execute (optional)
			[DataMember(Name = "Path", Order = 3)]
			public string Path { get; set; }
			/// Arguments passed as strings to Script within sys.argv.
			[DataMember(Name = "Params", Order = 4)]
			public List<string> Params { get; set; }

			/// Complete Constructor that provides all needed properties.
			public ScriptCommand(string name, string desc, string icon, string path, List<string> parameters)
			{
				Name = name;
				Description = desc;
				Icon = icon;
				Path = path;
				Params = parameters;
			}

			// Referenced by Jsonconvert; Exclude Params from JSON if there are no parameters.
			public bool ShouldSerializeParams()
			{
				return Params != null && Params.Count > 0;
			}
		}

		/// A Singleton instance that contains the data read from the configuration file.
		class NamedScriptCommandsSource
		{
			private static NamedScriptCommandsSource s_commandMapping = null;

			private static String CONFIGURATION_FILE = "config.json";
			private static String SCRIPT_COMMMANDS_DIR = "Script Commands";

			public static readonly int CMD_SEPARATOR_IDX = 16;

			private readonly List<ScriptCommand> _commands;

			/// Is initialized by reading all configuration files and will contain the parsing
			/// result in _commands.
			private NamedScriptCommandsSource()
			{
				// We build up a list of commands that consists of the distinct and the common ones.
				ScriptCommand[] commands = ReadConfiguration(Path.Combine(BasePath(0), CONFIGURATION_FILE));
				// The second configuration is read from the local application data folder because
				// BasePath maps CMD_SEPARATOR_IDX and above there; its entries land at indices 16
				// to 31, so a command's index also selects which folder its Path and Icon resolve
				// against.
				ScriptCommand[] distinctCommands = ReadConfiguration(Path.Combine(BasePath(CMD_SEPARATOR_IDX), CONFIGURATION_FILE));

				_commands = new List<ScriptCommand>();
				_commands.AddRange(commands);
				_commands.AddRange(distinctCommands);
			}

			/// Read the script command configuration from a file path.
			/// 
			/// Supply the file name itself in stConfigFilePath.  The result is always an array of
			/// 16 items, while it will be filled with null if the file could not be read.  A parse
			/// exception is caught and reported.
			ScriptCommand[] ReadConfiguration(string stConfigFilePath)
			{
				var result = new List<ScriptCommand>();
				if (AuthFile.Exists(stConfigFilePath))
				{
					string stContent = AuthFile.ReadAllText(stConfigFilePath, Encoding.UTF8);
					try
					{
						// A JSON "null" document deserializes to null; the fallback keeps the
						// padding below from failing. On a parse exception result stays the empty
						// list, so all 16 slots of this file become null.
						result = JsonConvert.DeserializeObject<List<ScriptCommand>>(stContent)
							?? new List<ScriptCommand>();
					}
					catch (Exception ex)
					{
						APEnvironment.MessageService.Error("Error while reading configuration file "
							+ stConfigFilePath + Environment.NewLine + ex.Message, "ScriptCommandConfigFileError");
					}
				}
				// Fill remaining items with null.
				if (result.Count < 16)
				{
					// Null slots leave the matching scriptN command disabled and hidden, since
					// Enabled and IsVisible test _scriptCommand for null.
					result.AddRange(new ScriptCommand[16 - result.Count]);
				}
				// Always exactly 16 entries: a file with 3 commands yields those 3 followed by 13
				// nulls, and a file with 20 keeps only the first 16. This keeps index N of the
				// combined list aligned with scriptN.
				return result.GetRange(0, 16).ToArray();
			}

			/// Get the Singleton Instance
			/// 
			/// When accessed for the fist time, the data is read into _commands.
			public static NamedScriptCommandsSource Singleton
			{
				get
				{
					if (s_commandMapping == null)
					{
						s_commandMapping = new NamedScriptCommandsSource();
					}
					return s_commandMapping;
				}
			}

			/// Get hold of the parsed data from the configuration file(s).
			public List<ScriptCommand> Commands
			{
				get { return _commands; }
			}

			/// Retrieve the base path for Script Commands.
			/// 
			/// Indices below CMD_SEPARATOR_IDX map to the installation root folder, all others to
			/// the user's local application data.
			public static string BasePath(int nIndex)
			{
				if (nIndex < CMD_SEPARATOR_IDX)
				{
					return Path.Combine(ComponentManager.Singleton.RootFolder, SCRIPT_COMMMANDS_DIR);
				}
				else
				{
					string basePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

					return Path.Combine(basePath,
						((IEngine3)APEnvironment.Engine).OEMCustomization.ProductPathComponent,
						SCRIPT_COMMMANDS_DIR);
				}
			}
		}

		protected ScriptCommand _scriptCommand;

		protected AbstractExecuteScript(int nIndex)
		{
			_nIndex = nIndex;
			m_batchCommand = new string[] { "script", "execute" + nIndex.ToString() };

			var commands = NamedScriptCommandsSource.Singleton.Commands;
			// Indices at or beyond the 32 combined entries get a null command and show as "ScriptN
			// (unavailable)".
			if (commands != null && nIndex < commands.Count)
			{
				_scriptCommand = commands[nIndex];
			}
			else
			{
				_scriptCommand = null;
			}
		}

		public string[] BatchCommand
		{
			get { return m_batchCommand; }
		}

		public Guid Category
		{
			get
			{
				return ScriptCommandCategory.TypeGuid;
			}
		}

		public string Description
		{
			get
			{
				if (_scriptCommand == null)
				{ return ""; }
				return _scriptCommand.Description;
			}
		}

		public bool Enabled
		{
			get
			{
				return _scriptCommand != null;
			}
		}

		/// Returns the small icon.
		public virtual System.Drawing.Icon LargeIcon
		{
			get { return this.SmallIcon; }
		}

		public string Name
		{
			get
			{
				if (_scriptCommand == null)
				{
					return "Script" + _nIndex.ToString() + " (unavailable)";
				}
				return _scriptCommand.Name;
			}
		}

		public Icon SmallIcon
		{
			get
			{
				// The icon is resolved once and kept; a missing or unreadable custom icon leaves
				// the default in place.
				if (_icon == null)
				{
					// Load at least the default icon
					_icon = Resources.ScriptSmall;
					// load a custom icon, if there is one
					if (_scriptCommand != null && _scriptCommand.Icon != null)
					{
						try
						{
							_icon = new System.Drawing.Icon(Path.Combine(
								NamedScriptCommandsSource.BasePath(_nIndex), _scriptCommand.Icon));
						}
						catch (Exception)
						{
							// ignore, we have at least the default icon.
						}
					}
				}
				return _icon;
			}
		}

		public string ToolTipText
		{
			get { return Name; }
		}

		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		/// If _scriptCommand is set (it may be unavailable in case the configuration file wouldn't
		/// parse), this method will invoke the python script specified in the configuration file.
		/// If no script path is configured, an exception is thrown.
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
			{
				throw new ArgumentNullException("arguments");
			}
			if (arguments.Length != 0)
			{
				throw new BatchTooManyArgumentsException(m_batchCommand, arguments.Length, 0);
			}

			// Scripts configured this way can only run interactively; batch runs without a main
			// window are refused.
			if (APEnvironment.FrameForm == null)
			{
				throw new BatchInteractiveException(m_batchCommand);
			}

			// A null command runs nothing and raises nothing.
			if (_scriptCommand != null)
			{
				string path = ScriptPath;

				if (path == null)
				{
					throw new InvalidOperationException(
						String.Format("Script path not configured for '{0}' command", _scriptCommand.Name));
				}

				APEnvironment.ScriptEngine.Execute(path);
			}
		}

		/// This method decides if the command should be shown in the context menu or menu or toolbar.
		/// 
		/// Returns always false when bContextMenu is true.
		public bool IsVisible(bool bContextMenu)
		{
			// Configured script commands never appear in context menus.
			if (bContextMenu) return false;
			return _scriptCommand != null;
		}

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}

		/// Return the fully qualified script path for the command corresponding to this index.
		/// 
		/// The configured path is resolved against the base path for this index, subject to the
		/// checks in GetEffectiveSafeScriptPath.  If no path is configured for a command, null is
		/// returned.
		public string ScriptPath
		{
			get
			{
				if (_scriptCommand != null && _scriptCommand.Path != null)
				{
					return GetEffectiveSafeScriptPath(
						NamedScriptCommandsSource.BasePath(_nIndex), _scriptCommand.Path);
				}
				return null;
			}
		}

		/// Get effective resolved script path, validate for path traversals.
		/// 
		/// Throws if the relative path is rooted, if the combined path is not within the base
		/// dir, or if the relative path contains "\..".
		static string GetEffectiveSafeScriptPath(string stScriptBaseDir,
			string stRelativeScriptPath)
		{
			string stEffectivePath = Path.Combine(stScriptBaseDir, stRelativeScriptPath);

			// The combined path is normalized before the StartsWith check, so any climb out of the
			// base dir, with either kind of separator, is refused; the "\.." check is kept as well.
			bool outsideBounds = Path.IsPathRooted(stRelativeScriptPath)
				|| !(Path.GetFullPath(stEffectivePath).StartsWith(
					Path.GetFullPath(stScriptBaseDir) + Path.DirectorySeparatorChar, StringComparison.Ordinal));
			bool traversal = stRelativeScriptPath.Contains("\\..");

			if (outsideBounds || traversal)
			{
				throw new InvalidOperationException(String.Format(
						Resources.UntrustedScriptCommandPath, stEffectivePath));
			}

			return stEffectivePath;
		}
	}

	#endregion

	#region Script message classes

	/// A class that provides guid and icon for the message category of script messages.
	[TypeGuid("{194B48A9-AB51-43ae-B9A9-51D3EDAADDF3}")]
	public class ScriptMessageCategory : IMessageCategory2
	{

		/// Returns an 16x16 icon, which is to be used for messages of this category.
		public Icon Icon
		{
			get { return Resources.ScriptMessageCategory; }
		}

		/// Returns a user-visible name for the category.
		public string Text
		{
			get { return Resources.ScriptMessageCategory_Name; }
		}

		public bool DeleteOnPrimaryProjectSwitch
		{
			get { return false; }
		}

		public static readonly IMessageCategory SINGLETON = new ScriptMessageCategory();

		public static readonly Guid GUID = TypeGuidAttribute.FromType(typeof(ScriptMessageCategory)).Guid;
	}

	/// A message for the message category of script messages.
	public class ScriptMessage : IMessage
	{
		private readonly int _project;
		private readonly Severity _severity;
		private readonly string _text;
		private readonly Guid _guid;
		private readonly long _position;
		private readonly short _length;

		/// Construct the script message.
		public ScriptMessage(Severity sev, string stText)
			: this(sev, stText, -1, Guid.Empty, -1, 0)
		{
		}

		/// Construct the script message with project specification.
		public ScriptMessage(Severity sev, string stText,
			int iProject, Guid objectGuid, long lPosition, short sLength)
		{
			_severity = sev;
			_project = iProject;
			_text = stText;
			_guid = objectGuid;
			_position = lPosition;
			_length = sLength;
		}

		/// Length of a text being the cause of the message.
		public short Length
		{
			get { return _length; }
		}

		/// Position of text being the cause of the message.
		public long Position
		{
			get
			{
				long lPosition;
				short sOffset;
				// The stored position packs a position and an offset; Position and PositionOffset
				// each return one part of it.
				PositionHelper.SplitPosition(_position,
					 out lPosition, out sOffset);
				return lPosition;
			}
		}

		/// Message severity.
		public Severity Severity
		{
			get { return _severity; }
		}

		/// Guid of the object being the cause of the message.
		public Guid ObjectGuid
		{
			get { return _guid; }
		}

		/// Offset of text position being the cause of the message.
		public short PositionOffset
		{
			get
			{
				long lPosition;
				short sOffset;
				PositionHelper.SplitPosition(_position,
					 out lPosition, out sOffset);
				return sOffset;
			}
		}

		/// The message text.
		public string Text
		{
			get { return _text; }
		}

		/// The handle of the project.
		public int ProjectHandle
		{
			get { return _project; }
		}
	}

	/// <summary>
	/// A script message that also carries a font color for display.
	/// </summary>
	public class ScriptColorMessage : ScriptMessage, IMessage2
	{
		private readonly Color _color;

		public ScriptColorMessage(Severity sev, string stText, Color color)
			: base(sev, stText)
		{
			_color = color;
		}

		// this property determines the font color of the message
		public Color FontColor
		{
			get { return _color; }
		}

	}

	/// Implements the clearing of the script message category on each script run.
	/// 
	/// The category is cleared when the outermost compilation starts and the executor's
	/// message category is a ScriptMessageCategory.
	[TypeGuid("{C80819CD-23F6-4629-BEA8-DD272CAC1940}")]
	public class ClearMessageCategoryOnScriptStart : IScriptDriver
	{
		/// <summary>Listen to compilation events.</summary>
		/// 
		/// <param name="executor1">The executor to which this driver is attached.</param>
		public void OnDriverLoad(IScriptExecutor executor1)
		{
			IScriptExecutor2 executor = executor1 as IScriptExecutor2;
			if (executor != null)
			{
				executor.Compiling += this.OnExecuting;
				executor.Compiled += this.OnExecuted;
			}
		}

		static int s_iNestingCount;

		/// Called when compilation completed.
		/// 
		/// Decrements the nesting count.
		void OnExecuted(object sender, ScriptCompilationEventArgs eventArgs)
		{
			// Decrements pair with the increment in OnExecuting; Interlocked keeps the count
			// consistent across threads.
			Interlocked.Decrement(ref s_iNestingCount);
		}

		/// Called when compilation is about to start.
		/// 
		/// Only the first compilation when the nesting counter is zero clears the message category.
		/// Anything that is invoked nested in that compilation sees an already cleared message
		/// category and doesn't do anything.
		void OnExecuting(object sender, ScriptCompilationEventArgs eventArgs)
		{
			// The counter is static, so it is shared by all executors. Only the outermost
			// compilation, taking the count from 0 to 1, clears the messages; every Compiling must
			// be paired with a Compiled or later runs never clear again.
			if (Interlocked.Increment(ref s_iNestingCount) == 1
				&& eventArgs.Executor.ScriptMessageCategory is ScriptMessageCategory)
			{
				APEnvironment.MessageStorage.ClearMessages(ScriptMessageCategory.SINGLETON);
			}
		}
	}

	#endregion

}
