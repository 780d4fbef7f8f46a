/*
 * Offers context-menu and batch commands that start an external configuration tool for the single
 * selected IO device. The tool is found through the Windows registry. Each of the five command
 * classes wraps a TciCommandHelper built with its own zero-based entry-point index and forwards
 * its interface members to it. The helper maps the device's vendor and device IDs to a tool
 * registry key, reads the tool's path and its XML program-interface file, and picks the entry
 * point at its index, whose localized name becomes the command name. Executing first checks that a
 * COM server ProgID is registered, offering to register it elevated. It then writes a parameter
 * file to the temp folder, optionally connects the device online, runs the tool and waits for it
 * to exit. Display strings come from a resource class whose ResourceManager is created on first
 * use.
 */
using System;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Diagnostics;
using System.Text;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Globalization;
using System.Threading;
using System.Linq;

using PELTELOR.ElreVia.ProfinetIO.Tci.Pid;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Modularity;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProfinetIO.TCI
{
  /// <summary>
  /// Helper-class that provides some functionality for TCI
  /// </summary>
  internal class TciCommandHelper
  {
    /// <summary>
    /// Zero-based position of the entry point in the program-interface file that this helper stands
    /// for; fixed for the helper's lifetime and passed to every FindTciTool call.
    /// </summary>
    private readonly Int32 _iEntryPointIndex;
    /// <summary>
    /// Cached visibility result and the object Guid it was computed for. IsVisible recomputes only
    /// when the selected object's Guid differs from _lastObjectGuid, which starts as Guid.Empty.
    /// </summary>
    private Boolean _isVisible;
    private Guid _lastObjectGuid = Guid.Empty;

    /// <summary>
    /// English entry-point names for which MayBeGoOnlineForSiemens connects the device; compared by
    /// exact string equality with the entry point's "en" info text.
    /// </summary>
    private static readonly List<string> AllowedEntryPointsEnglish = new List<string>
    {
      "PROFIsafe address assignment" // all PROFIsafe based TPs (<Text lang="en">PROFIsafe ...<Text>)
    };

    /// <summary>
    /// Registry roots under HKEY_LOCAL_MACHINE. The _64 variant is chosen when the host runs as a
    /// 64-bit process; KEY_PNDEVICES and KEY_TOOLS are appended below them with the BACKSPACE
    /// separator.
    /// </summary>
    private const string DEVICETOOL_PATH = @"SOFTWARE\PROFIBUS International\TCI";
    private const string DEVICETOOL_PATH_64 = @"SOFTWARE\WOW6432Node\PROFIBUS International\TCI";
    private const string KEY_PNDEVICES = @"PN-Devices";
    private const string KEY_TOOLS = @"Tools";
    private const string BACKSPACE = @"\";
    private const string APPPATH = @"AppPath";
    private const string PIDPATH = @"PID-File";
    /// <summary>
    /// Expected default value of the PROG_ID key in HKEY_CLASSES_ROOT; IsTciComServerRegistered
    /// treats any other value as not registered.
    /// </summary>
    private const string COM_SERVER_IDENTIFIER = "TCISupportCOMServer.ComServer";
    /// <summary>
    /// Registry key holding the .NET Framework 4 install folder, where RegisterCOMServer looks for
    /// RegAsm.exe.
    /// </summary>
    private const string DOTNET_PATH = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";
    private const string KEY_DOTNET_INSTALLPATH = "InstallPath";
    private const string PROG_ID = "ELREVIA.ComTciSupport";
    /// <summary>
    /// Batch command path. Element 0 is the helper's initial Name, e.g. TCIEntryPoint2 for index 2,
    /// and element 1 is the literal "command". It is fixed at construction and does not follow
    /// later changes to Name.
    /// </summary>
    public readonly string[] BatchCommand;

    /// <summary>
    /// Sets placeholder Name, Description and ToolTipText derived from the index.
    /// FillNameAndDescription and CheckEntryPoints later replace Name and Description once a
    /// program-interface file is read, but ToolTipText keeps the placeholder.
    /// </summary>
    public TciCommandHelper(Int32 iEntryPointIndex)
    {
      _iEntryPointIndex = iEntryPointIndex;
      Name = "TCIEntryPoint" + _iEntryPointIndex;
      Description = Name;
      ToolTipText = Name;
      BatchCommand = new String[2];
      BatchCommand[0] = Name;
      BatchCommand[1] = "command";
    }

    public String Name
    {
      get;
      set;
    }

    public String Description
    {
      get;
      set;
    }

    public String ToolTipText
    {
      get;
      set;
    }

    public bool Enabled
    {
      get { return true; }
    }

    /// <summary>
    /// Shows the command only in context menus and only when exactly one node is selected. It also
    /// requires a ModuleConfig with a safety-capable submodule and an entry point that resolves at
    /// this helper's index. That lookup reads the registry and a file, so the result is cached per
    /// selected object Guid. Because &amp;&amp; short-circuits, FindTciTool, which also updates
    /// Name, is skipped when ProfiSafeSupported is false.
    /// </summary>
    public Boolean IsVisible(Boolean bContextMenu)
    {
      if (!bContextMenu)
      {
        return false;
      }

      ISVNode selectedNode = GetSelectedNode();
      if (selectedNode == null)
      {
        return false;
      }
      if (selectedNode.ObjectGuid != _lastObjectGuid)
      { // We dont want to find the devicetool on each Refresh
        String dummyPath;
        ProgramInterface dummyPid;
        _isVisible = ProfiSafeSupported(selectedNode) && null != FindTciTool(_iEntryPointIndex, selectedNode.ProjectHandle, selectedNode.ObjectGuid, out dummyPath, out dummyPid);
        _lastObjectGuid = selectedNode.ObjectGuid;
      }
      return _isVisible;
    }
  
    /// <summary>
    /// Produces the two strings ExecuteBatch expects: the project handle and the object Guid in
    /// their default string forms. It returns an empty array when no single node is selected or no
    /// entry point resolves, and ExecuteBatch rejects such an array as too few arguments.
    /// </summary>
    public String[] CreateBatchArguments()
    {
      ISVNode selectedNode = GetSelectedNode();
      if (selectedNode == null)
      {
        return new String[0];
      }
     
      String dummyPath;
      ProgramInterface dummyPid;
      EntryPoint EntryPoint = FindTciTool(_iEntryPointIndex, selectedNode.ProjectHandle, selectedNode.ObjectGuid, out dummyPath, out dummyPid);
      if (EntryPoint == null)
      {
        return new String[0];
      }
      String[] args = new String[2];
      args[0] = selectedNode.ProjectHandle.ToString();;
      args[1] = selectedNode.ObjectGuid.ToString();
      return args;
    }

    /// <summary>
    /// Requires exactly two arguments, in the order written by CreateBatchArguments. The COM server
    /// check and optional registration run before the tool lookup.
    /// </summary>
    public void ExecuteBatch(String[] arguments)
    {
      if (arguments == null)
      {
        throw new ArgumentNullException("arguments");
      }
      if (arguments.Length > 2)
      {
        throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 2);
      }
      if (arguments.Length < 2)
      {
        throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 2);
      }
      
      // Ensure TCI COM Server is registered - its required for Siemens TCI-Tool 
      if(!IsTciComServerRegistered())
      {
        string message = Strings.TCI_NotRegistered + Environment.NewLine + Environment.NewLine + Strings.TCI_RegisterNowPrompt;
        var result =
          APEnvironment.MessageService.Prompt(message, PromptChoice.YesNo, PromptResult.Yes, Strings.TCI);
        if (result == PromptResult.Yes)
        {
          RegisterCOMServer();
        }
        else
        {
          return;
        }
      }

      Int32 nOpenHandle;
      // An unparsable handle becomes 0 and an unparsable Guid becomes Guid.Empty; both are passed
      // to FindTciTool as they are.
      Int32.TryParse(arguments[0], out nOpenHandle);
      Guid objectGuid;
      Guid.TryParse(arguments[1], out objectGuid);
      String stInstallationRootPath;
      ProgramInterface pid;
      // Resolved again from the arguments rather than from the current selection, so a batch run
      // acts on the object named in its arguments.
      EntryPoint entryPoint = FindTciTool(_iEntryPointIndex, nOpenHandle, objectGuid, out stInstallationRootPath, out pid);
      if (entryPoint == null)
      {
        return;
      }
      // The entry point's ID is handed on as a string; it is "0" for the placeholder entry point
      // that CheckEntryPoints creates for index 0.
      String stEntryPointId = entryPoint.ID;
      ExecuteDeviceTool(nOpenHandle, objectGuid, stInstallationRootPath, stEntryPointId, pid);
    }

    /// <summary>
    /// Returns null unless a primary project exists and exactly one node is selected, so a
    /// multi-selection hides the commands.
    /// </summary>
    private ISVNode GetSelectedNode()
    {
      IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
      if (primaryProject == null)
      {
        return null;
      }
      ISVNode[] selectedNodes = primaryProject.SelectedSVNodes;
      if (selectedNodes == null || selectedNodes.Length != 1)
      {
        return null;
      }
      return selectedNodes[0];
    }

    // Only the Siemens TCI Tool needs the device to be online before execution
    private static IOnlineDevice3 MayBeGoOnlineForSiemens(Int32 nProjectHandle, Guid gSelectedObject, string stEntryPointIndex, ProgramInterface pid)
    {     
      // Connects only when the tool's vendor name equals the literal below, the entry-point ID
      // parses to a 1-based index within pid.EntryPoints, and that entry point's English name is
      // in AllowedEntryPointsEnglish. For example, ID "2" selects EntryPoints[1]. The caller owns
      // the returned device and must disconnect it; ExecuteDeviceTool does this in its finally
      // block. Any exception inside the try yields null.
      if(pid.General.VendorName != "Siemens")
      {
        return null;
      }

      Int32 nEntryPointIndex;
      if (!Int32.TryParse(stEntryPointIndex, out nEntryPointIndex)
        || nEntryPointIndex < 1
        || nEntryPointIndex > pid.EntryPoints.Count)
      {
        return null;
      }

      // Stays empty when no "en" info text exists, so the allowed-name check below then fails.
      string stEntryPointNameEnglish = string.Empty;
      Guid gCurrentSelectedObject = gSelectedObject;
      Guid gPreviousObject = gSelectedObject;
      try
      {
        foreach (var infoText in pid.EntryPoints[nEntryPointIndex - 1].InfoTextCollection)
        {
          if (infoText.lang == "en")
          {
            stEntryPointNameEnglish = infoText.EntryPointName;
            break;
          }
        }

        // Allowed Entry Point identified by: English name identical
        if (!AllowedEntryPointsEnglish.Contains(stEntryPointNameEnglish))
        {
          return null;
        }

        // Walk up to the topmost object of the selected device
        while (gPreviousObject != Guid.Empty)
        {
          gCurrentSelectedObject = gPreviousObject;
          IMetaObjectStub device = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gCurrentSelectedObject);
          gPreviousObject = device.ParentObjectGuid;
        }

        IOnlineDevice3 physicalDevice = APEnvironment.OnlineMgr.GetOnlineDevice(gCurrentSelectedObject) as IOnlineDevice3;
        if (physicalDevice != null)
        {
          // SharedConnect receives the originally selected object, not the root the device was
          // found through.
          physicalDevice.SharedConnect(gSelectedObject);
          return physicalDevice;
        }
      }
      catch
      {
        // Documentation: How to force Siemens TCI Tool to not to request DCP-IP parameters during GoOnline
        // SiemensPlugIN\naa_doc_tci_intership_with_dll_plugin_v3.doc (Siemens)
        // Nach diversen Tests war das erratische Verhalten ersichtlich, nach denen ein GoOnline sein konnte oder nicht. 
        // Um dies zu beheben, sollte in der ElreVia bzw. Baustein nach der PrmDaten -Generierung (PNET_GenerateProfisafePrmData) 
        // oder auch bereits davor mit Walk die Verbindung etabliert werden. Damit stehen alle notwendigen Infos leicht zur Verfuegung 
        // und der anschliessende GoOnline-Aufruf wird im TCI Tool ohne die Abfrage der DCP-IP-Parameter durchgefuehrt.
      }
      return null;
    }

    /// <summary>
    /// Runs its steps in order. It writes TPF.xml in the temp folder, requires a PN configuration
    /// for the device, optionally goes online, and creates an inter-process communication manager
    /// keyed by the configuration Guid. Only then does it start the tool with the file path as its
    /// argument and block until the tool exits. The finally block stops listening and disconnects
    /// the device even when starting the tool throws.
    /// </summary>
    internal static void ExecuteDeviceTool(Int32 nProjectHandle, Guid objectGuid, String stInstallationRootPath, string stEntryPointId, ProgramInterface pid)
    {
      String stTPFFilePath = Path.Combine(Path.GetTempPath(), "TPF.xml");
      if (!TciTPfExport.CreateTpf(nProjectHandle, objectGuid, stTPFFilePath, stEntryPointId, pid))
      {
        APEnvironment.MessageService.Error(TCIResources.Error_FailedCreateTPF, "Exception");
        return;
      }
      // A missing configuration returns silently, after the TPF file has already been written.
      PNIOConfig config = APEnvironment.ConfigController?.FindPNConfigByDevice(nProjectHandle, objectGuid);
      if (config == null)
      {
        return;
      }
      
      // Prepare start process device-tool
      var startInfo = new ProcessStartInfo
      {
        CreateNoWindow = false,
        WindowStyle = ProcessWindowStyle.Normal,
        Arguments = stTPFFilePath,
        FileName = stInstallationRootPath
      };
      IInterProcessCommunicationManager com = null;     
      IOnlineDevice3 tciDevice = null;
      try
      {
        // Connecting happens before the communication manager is created and before the tool
        // starts, so the connection is in place when the tool process runs.
        tciDevice = MayBeGoOnlineForSiemens(nProjectHandle, objectGuid, stEntryPointId, pid);       
        com = APEnvironment.InterProcessCommunicationManager.CreateCommunicationManager(config.guid);
        using (var process = Process.Start(startInfo))
        {
          // Blocks the calling thread until the tool process exits.
          process.WaitForExit();
        }
      }
      catch (Exception a_fileException)
      {
        // Every exception in the try block is reported under the same resource text, whether it
        // came from going online, creating the manager or starting the process.
        APEnvironment.MessageService.Error(TCIResources.Error_DevicetoolRunning + ":\r\n " + a_fileException.Message, "Exception");
      }
      finally
      {
        if (com != null)
        {
          // Stops listening whether or not the tool ran.
          com.IsListening = false;
        }
        // Disconnect errors are swallowed so they cannot escape the finally block or replace an
        // exception already reported.
        try
        {
          if (tciDevice != null) // prevent from temporarely connecting emergency HW module not allowing End-Sharing
          {
            tciDevice.Disconnect();
          }          
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// True only when the device found for the node's Guid is a ModuleConfig with at least one
    /// submodule flagged profiSafeSupported. Any other device type, or a missing config controller,
    /// gives false.
    /// </summary>
    private static bool ProfiSafeSupported(ISVNode selectedNode)
    {
      ModuleConfig module = APEnvironment.ConfigController?.FindPNDevice(selectedNode.ObjectGuid) as ModuleConfig;
      if (module == null)
      {
        return false; // Only check ModuleConfig. SlaveConfig is enough for exacution, and its not really expensiv to find 
      }

      foreach (var s in module.internalSubmodules)
      {
        if (s.profiSafeSupported)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Chains three lookups: the device must be a SlaveConfig, the registry must yield an
    /// installation path, and CheckEntryPoints must resolve the index. A failure at any step
    /// returns null. As a side effect of the last step, Name and Description are updated from the
    /// file.
    /// </summary>
    private EntryPoint FindTciTool(Int32 iEntryIndex, Int32 nProjectHandle, Guid objectGuid, out String stInstallationRootPath, out ProgramInterface pid)
    {
      stInstallationRootPath = String.Empty;
      SlaveConfig slaveConfig = FindDevice(nProjectHandle, objectGuid) as SlaveConfig;
      if (slaveConfig == null)
      {
        pid = null;
        return null;
      }
      String stPIDFilePath;
      if (!GetInstalledDeviceToolInfo(slaveConfig, out stInstallationRootPath, out stPIDFilePath))
      {
        pid = null;
        return null;
      }
      return CheckEntryPoints(iEntryIndex, stPIDFilePath, out pid);
    }

    /// <summary>
    /// Searches the tool registry for the device. An exact subkey match on the device key is
    /// preferred; otherwise the first subkey starting with that text is used. Under the device key,
    /// the last listed subkey name is taken as the tool key name and opened under Tools. There, the
    /// AppPath value alone decides success, and the PID-File value is read as well.
    /// </summary>
    private static Boolean GetInstalledDeviceToolInfo(SlaveConfig pnDevice, out String stInstallationRootPath, out String stPIDFilePath)
    {
      Boolean success = false;
      stInstallationRootPath = String.Empty;
      stPIDFilePath = String.Empty;

      try
      {
        // IDs are formatted as uppercase hex padded to at least four digits; for example, vendor
        // 42 and device 0x1A3 give "0x002A-0x01A3". PadLeft never shortens longer values.
        String stDeviceKey = String.Format("0x{0}-0x{1}", pnDevice.slaveParams.vendorID.ToString("X").PadLeft(4, '0'),
          pnDevice.slaveParams.deviceID.ToString("X").PadLeft(4, '0'));
        bool is64BitProcess = ComponentManager.Singleton.Is64BitProcess;
        String mainPath = is64BitProcess ? DEVICETOOL_PATH_64 : DEVICETOOL_PATH;

        String stPNDevicePath = mainPath + BACKSPACE + KEY_PNDEVICES;
        RegistryKey devicesKey = Registry.LocalMachine.OpenSubKey(stPNDevicePath);
        if (devicesKey == null)
        {
          return false;
        }

        // The prefix fallback below lets a key carrying extra text after the two IDs still match.
        String stDevice = devicesKey.GetSubKeyNames().FirstOrDefault(k => k == stDeviceKey);
        if (stDevice == null)
        {
          stDevice = devicesKey.GetSubKeyNames().FirstOrDefault(k => k.StartsWith(stDeviceKey));
        }

        String stMainDeviceKey = mainPath  + BACKSPACE + KEY_PNDEVICES + BACKSPACE + stDevice;
        RegistryKey deviceKey = Registry.LocalMachine.OpenSubKey(stMainDeviceKey);
        if (deviceKey == null)
        {
          return false;
        }

        // Uebergangsloesung: Kein Zahlenvergleich, letzter Eintrag in der Registry wird verwendet
        String stSelectedToolVersion = null;
        foreach (String stToolVersion in deviceKey.GetSubKeyNames())
        {
          stSelectedToolVersion = stToolVersion;
        }

        // A device key without subkeys leaves the name null and returns false here.
        if (String.IsNullOrEmpty(stSelectedToolVersion))
        {
          return false;
        }
        String stToolKey = mainPath + BACKSPACE + KEY_TOOLS + BACKSPACE + stSelectedToolVersion;
        RegistryKey toolKey = Registry.LocalMachine.OpenSubKey(stToolKey);
        if (toolKey == null)
        {
          return false;
        }
        // A missing PID-File value does not affect the result; it leaves stPIDFilePath empty for
        // ReadPidFile to handle.
        success = GetRegistryValue(toolKey, APPPATH, out stInstallationRootPath);
        GetRegistryValue(toolKey, PIDPATH, out stPIDFilePath);
      }
      catch (System.Exception ex)
      {
        // Exceptions are shown to the user, and the method returns whatever success held when the
        // exception occurred.
        APEnvironment.MessageService.Error(ex.Message, "Exception");
      }
      return success;
    }

    /// <summary>
    /// Deserializes the program-interface XML and sets entryPoint to the element at the zero-based
    /// nIndex when one exists. The XmlResolver is cleared so no external resources are resolved
    /// while reading. A file that does not deserialize as ProgramInterface, or any exception,
    /// yields null. The pid can be non-null while entryPoint stays null, e.g. index 3 with three
    /// entry points.
    /// </summary>
    private static ProgramInterface ReadPidFile(Int32 nIndex, String stPIDFilePath, out EntryPoint entryPoint)
    {
      entryPoint = null;
      try
      {
        using (AuthFileStream PidFile = AuthFile.Open(stPIDFilePath, FileMode.Open, FileAccess.Read))
        {
          if (PidFile == null)
          {
            return null;
          }
          XmlTextReader Reader = new XmlTextReader(PidFile);
          Reader.XmlResolver = null;
          XmlSerializer Serializer = new XmlSerializer(typeof(ProgramInterface));
          if (!Serializer.CanDeserialize(Reader))
          {
            return null;
          }
          ProgramInterface pid = Serializer.Deserialize(Reader) as ProgramInterface;
          if ((pid?.EntryPoints.Count ?? 0) > nIndex)
          {
            entryPoint = pid.EntryPoints[nIndex];
          }
          return pid;
        }
      }
      catch
      {
      }
      return null;
    }

    /// <summary>
    /// Chooses the language to match: a neutral UI culture uses its own name, and a specific
    /// culture uses its parent's, e.g. de-DE gives "de". The first InfoText whose lang matches
    /// case-insensitively sets Name and Description. With no match, both keep their previous
    /// values.
    /// </summary>
    private void FillNameAndDescription(EntryPoint entryPoint)
    {
      CultureInfo UICulture = Thread.CurrentThread.CurrentUICulture;
      String lang = "en";
      if (UICulture.IsNeutralCulture)
      {
        lang = UICulture.Name.ToLowerInvariant();
      }
      else
      {
        CultureInfo ParentCulture = UICulture.Parent;
        if (ParentCulture != null)
        {
          lang = ParentCulture.Name.ToLowerInvariant();
        }
      }
      foreach (InfoText infoText in entryPoint.InfoTextCollection)
      {
        if (infoText.lang.ToLowerInvariant() != lang)
        {
          continue;
        }
        Name = infoText.EntryPointName;
        Description = infoText.EntryPointDescription;
        return;
      }
    }

    /// <summary>
    /// Index 0 always yields an entry point. If the file has none at that position, a placeholder
    /// with ID "0" is returned and named from resources as the CRC command. Other indexes return
    /// null when absent. pid is whatever ReadPidFile returned, possibly null even when the
    /// placeholder is used.
    /// </summary>
    private EntryPoint CheckEntryPoints(Int32 iEntryIndex, String stPIDFilePath, out ProgramInterface pid)
    {
      EntryPoint entryPoint;
      pid = ReadPidFile(iEntryIndex, stPIDFilePath, out entryPoint);
      if (entryPoint != null)
      {
        FillNameAndDescription(entryPoint);
        return entryPoint;
      }

      if (iEntryIndex == 0)
      {
        // Special treatment: show also not exisiting CRC-check command
        EntryPoint CRC_EntryPoint = new EntryPoint();
        CRC_EntryPoint.ID = "0";
        Name = TCIResources.TCICommand_Calc_CRC_Name;
        Description = TCIResources.TCICommand_Calc_CRC_Descr;
        return CRC_EntryPoint;
      }
      return null;
    }
	
     /// <summary>
    /// Retrieve the string representation of any kind of value stored in a Windows registry entry
    /// </summary>
    /// <param name="key">the registry key where to find the entry</param>
    /// <param name="valueName">the registry entry's value name</param>
    /// <param name="valueData">the entry's data contents returned as a string</param>
    /// <returns>true, if there is a value with the given name, else false</returns>
    private static Boolean GetRegistryValue(RegistryKey key, String valueName, out String valueData)
    {
      // A null key gives false and an empty string, so callers can pass an OpenSubKey result
      // directly. An empty valueName addresses the key's default value, as
      // IsTciComServerRegistered uses it.
      valueData = String.Empty;
      if (key != null && key.GetValueNames().Contains(valueName))
      {
        valueData = key.GetValue(valueName).ToString();
        return true;
      }
      return false;
    }

    /// <summary>
    /// Determines if registry entry for ComServer is pressent, only then tci works properly
    /// </summary>
    /// <returns></returns>
    private static bool IsTciComServerRegistered()
    {
      // The registration counts only when the ProgID key exists and its default value equals
      // COM_SERVER_IDENTIFIER exactly.
      RegistryKey progIdKey = Registry.ClassesRoot.OpenSubKey(PROG_ID);
      if (progIdKey == null)
      {
        return false;
      }

      String comServerID;
      return GetRegistryValue(progIdKey, String.Empty, out comServerID) && comServerID == COM_SERVER_IDENTIFIER;
    }

    /// <summary>
    /// Registers COM Server for Tci - Call RegAsm.exe with COMServer dll
    /// </summary>
    /// <returns></returns>
    private static void RegisterCOMServer()
    { 
      // RegAsm needs to run elevated - otherwise registering will fail
      try
      {    
        // Locates RegAsm.exe in the .NET Framework 4 install folder and stops with an error
        // message if it is not found there.
        String regAsmPath = String.Empty;

        RegistryKey dotNetKey = Registry.LocalMachine.OpenSubKey(DOTNET_PATH);
        String installPath;
        if (GetRegistryValue(dotNetKey, KEY_DOTNET_INSTALLPATH, out installPath))
        {
          regAsmPath = Path.Combine(installPath, "RegAsm.exe");
        }

        if (string.IsNullOrEmpty(regAsmPath) || !AuthFile.Exists(regAsmPath))
        {
          APEnvironment.MessageService.Error(Strings.TCI_RegisteringFailed + Environment.NewLine + Strings.TCI_RegisteringFailed_RegasmNotFound, Strings.TCI);
          return;
        }
        
        // CodeBase is a URI. UriBuilder.Path plus unescaping turns it into a file path with
        // escapes such as %20 restored to spaces.
        string dllPath = Assembly.GetAssembly(typeof(TCISupportCOMServer.Contract)).CodeBase;
        dllPath = Uri.UnescapeDataString(new UriBuilder(dllPath).Path);
        
        if (string.IsNullOrEmpty(dllPath) || !AuthFile.Exists(dllPath))
        {
          APEnvironment.MessageService.Error(Strings.TCI_RegisteringFailed + Environment.NewLine + Strings.TCI_RegisteringFailed_DllNotFound, Strings.TCI);
          return;
        }
        
        // Quotes the DLL path so spaces survive. /tlb and /codebase are RegAsm options that export
        // a type library and record the assembly's location.
        string parameter = $"\"{dllPath}\" /tlb /codebase";
        
        // The runas verb works only with UseShellExecute and asks for elevation. The process is
        // started without waiting for its exit code, so ExecuteBatch continues before registration
        // completes.
        var startInfo = new ProcessStartInfo(regAsmPath, parameter)
        {
          CreateNoWindow = true,
          UseShellExecute = true,
          Verb = "runas"
        };
        Process.Start(startInfo);
      }
      catch (Exception exc)
      {
        APEnvironment.MessageService.Error(Strings.TCI_RegisteringFailed + Environment.NewLine + exc.Message, Strings.TCI);
      }
    }
    /// <summary>
    /// Returns what the device's PN configuration yields from GetParent for the Guid, or null when
    /// the config controller or the configuration is missing.
    /// </summary>
    internal static PNIODevice FindDevice(Int32 nProjectHandle, Guid objectGuiod)
    {
      PNIOConfig pnConfig = APEnvironment.ConfigController?.FindPNConfigByDevice(nProjectHandle, objectGuiod);
      return pnConfig?.GetParent(objectGuiod);
    }
  }

  /// <summary>
  /// Resoures
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  internal class TCIResources
  {
    
    /// <summary>
    /// Created on first access to ResourceManager and reused for every later lookup.
    /// </summary>
    private static global::System.Resources.ResourceManager resourceMan;
    
    /// <summary>
    /// Null unless Culture is set, in which case GetString uses the current thread's UI culture.
    /// </summary>
    private static global::System.Globalization.CultureInfo resourceCulture;

    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal TCIResources() {
    }

    /// <summary>
    /// Returns the cached ResourceManager instance used by this class.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager {
      get {
        if (resourceMan == null) {
          // The base name must match the manifest name of the embedded resources in this assembly,
          // otherwise lookups throw MissingManifestResourceException.
          global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.ProfinetIO.TCI.TCIResources", typeof(TCIResources).Assembly);
          resourceMan = temp;
        }
        return resourceMan;
      }
    }

    /// <summary>
    /// Overrides the current thread's CurrentUICulture property for all
    /// resource lookups using this strongly typed resource class.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo Culture {
      get {
        return resourceCulture;
      }
      set {
        resourceCulture = value;
      }
    }
    
    /// <summary>
    /// Looks up a localized string similar to The DevicetTool is not installed.
    /// </summary>
    internal static string Error_DevicetoolNotFound {
      get {
        // Each getter looks up its key under resourceCulture; ResourceManager.GetString returns
        // null for a key that does not exist.
        return ResourceManager.GetString("Error_DevicetoolNotFound", resourceCulture);
      }
    }

    /// <summary>
    /// Looks up a localized string similar to The DevicetTool is already running.
    /// </summary>
    internal static string Error_DevicetoolRunning {
      get {
        // Used by ExecuteDeviceTool as the prefix for any exception message raised while running
        // the tool.
        return ResourceManager.GetString("Error_DevicetoolRunning", resourceCulture);
      }
    }
    
    /// <summary>
    /// Looks up a localized string similar to Can not create the TPF file.
    /// </summary>
    internal static string Error_FailedCreateTPF {
      get {
        // Shown when TciTPfExport.CreateTpf returns false, before anything else is attempted.
        return ResourceManager.GetString("Error_FailedCreateTPF", resourceCulture);
      }
    }

    /// <summary>
    /// Looks up a localized string similar to There is no logical device assigned to the profinet device.
    /// </summary>
    internal static string Error_NoLogicalDevice {
      get {
        return ResourceManager.GetString("Error_NoLogicalDevice", resourceCulture);
      }
    }

    /// <summary>
    /// Looks up a localized string similar to Dummy entry point to calculate the CRC.
    /// </summary>
    internal static string TCICommand_Calc_CRC_Descr {
      get {
        // Used together with TCICommand_Calc_CRC_Name to label the placeholder entry point that
        // CheckEntryPoints returns for index 0.
        return ResourceManager.GetString("TCICommand_Calc_CRC_Descr", resourceCulture);
      }
    }

    /// <summary>
    /// Looks up a localized string similar to Calculate CRC.
    /// </summary>
    internal static string TCICommand_Calc_CRC_Name {
      get {
        return ResourceManager.GetString("TCICommand_Calc_CRC_Name", resourceCulture);
      }
    }

    /// <summary>
    /// Looks up a localized string similar to Category for TCI commands.
    /// </summary>
    internal static string TCICommandCat_Descr {
      get {
        // Read by TciCommandCategory.Description each time it is accessed, so a change of Culture
        // takes effect on the next read.
        return ResourceManager.GetString("TCICommandCat_Descr", resourceCulture);
      }
    }

    /// <summary>
    /// Looks up a localized string similar to TCI.
    /// </summary>
    internal static string TCICommandCat_Text {
      get {
        return ResourceManager.GetString("TCICommandCat_Text", resourceCulture);
      }
    }
  }

  /// <summary>
  /// Category that is registered for the TCI-commands.
  /// </summary>
  [TypeGuid("{2BCBD9EA-9AD1-4CE2-8A1C-0D1096E94526}")]
  public class TciCommandCategory : ICommandCategory
  {
    /// <summary>
    /// Same value as the TypeGuid attribute. Every command's Category returns it, so all five
    /// commands are grouped under this category.
    /// </summary>
    internal static readonly Guid GUID = new Guid("{2BCBD9EA-9AD1-4CE2-8A1C-0D1096E94526}");
    public String Text
    {
      get { return TCIResources.TCICommandCat_Text; }
    }

    public String Description
    {
      get { return TCIResources.TCICommandCat_Descr; }
    }
  }

  /// <summary>
  /// Tci-Command to execute the particular tci-tool for this device.
  /// </summary>
  [TypeGuid("{A72F722E-5B29-4449-A6EA-D6280C2A2ED4}")]
  public class TciEntryPointCommand1 : IStandardCommand
  {
    /// <summary>
    /// Helper for entry-point index 0. Name and Description delegate to it and change once
    /// FindTciTool has read the program-interface file, typically during IsVisible.
    /// </summary>
    internal TciCommandHelper _helper;

    public TciEntryPointCommand1()
    {
      _helper = new TciCommandHelper(0);
    }

    public Guid Category
    {
      get { return TciCommandCategory.GUID; }
    }

    public String Name
    {
      get { return _helper.Name; }
    }

    public String Description
    {
      get { return _helper.Description; }
    }

    public String ToolTipText
    {
      get { return _helper.ToolTipText; }
    }

    public Icon SmallIcon
    {
      get { return null; }
    }

    public Icon LargeIcon
    {
      get { return null; }
    }

    public Boolean Enabled
    {
      get { return true; }
    }

    /// <summary>
    /// Returns the helper's array itself, whose first element is TCIEntryPoint0 and second is
    /// "command".
    /// </summary>
    public string[] BatchCommand => _helper.BatchCommand;

    public void AddedToUI()
    {
    }

    public string[] CreateBatchArguments()
    {
      return _helper.CreateBatchArguments();
    }

    public void ExecuteBatch(string[] arguments)
    {
      _helper.ExecuteBatch(arguments);
    }

    public Boolean IsVisible(Boolean bContextMenu)
    {
      return _helper.IsVisible(bContextMenu);
    }

    public void RemovedFromUI()
    {
    }
  }

  /// <summary>
  /// Tci-Command to execute the particular tci-tool for this device.
  /// </summary>
  [TypeGuid("{1F74E700-BB1E-46E7-8EA1-7E57B79BC8FC}")]
  public class TciEntryPointCommand2 : IStandardCommand
  {
    /// <summary>
    /// Same forwarding as TciEntryPointCommand1 but for zero-based index 1, the second entry point
    /// in the file. Unlike index 0, it gets no placeholder when the file lacks that entry.
    /// </summary>
    internal TciCommandHelper _helper;

    public TciEntryPointCommand2()
    {
      _helper = new TciCommandHelper(1);
    }

    public Guid Category
    {
      get { return TciCommandCategory.GUID; }
    }

    public String Name
    {
      get { return _helper.Name; }
    }

    public String Description
    {
      get { return _helper.Description; }
    }

    public String ToolTipText
    {
      get { return _helper.ToolTipText; }
    }

    public Icon SmallIcon
    {
      get { return null; }
    }

    public Icon LargeIcon
    {
      get { return null; }
    }

    public Boolean Enabled
    {
      get { return true; }
    }

    public string[] BatchCommand => _helper.BatchCommand;

    public void AddedToUI()
    {
    }

    public string[] CreateBatchArguments()
    {
      return _helper.CreateBatchArguments();
    }

    public void ExecuteBatch(string[] arguments)
    {
      _helper.ExecuteBatch(arguments);
    }

    public Boolean IsVisible(Boolean bContextMenu)
    {
      return _helper.IsVisible(bContextMenu);
    }

    public void RemovedFromUI()
    {
    }
  }

  /// <summary>
  /// Tci-Command to execute the particular tci-tool for this device.
  /// </summary>
  [TypeGuid("{F6C593BE-2A58-4000-A0EB-AB9D9D708836}")]
  public class TciEntryPointCommand3 : IStandardCommand
  {
    /// <summary>
    /// Helper for zero-based index 2, the third entry point; the command stays hidden when the file
    /// has fewer than three entry points.
    /// </summary>
    internal TciCommandHelper _helper;

    public TciEntryPointCommand3()
    {
      _helper = new TciCommandHelper(2);
    }

    public Guid Category
    {
      get { return TciCommandCategory.GUID; }
    }

    public String Name
    {
      get { return _helper.Name; }
    }

    public String Description
    {
      get { return _helper.Description; }
    }

    public String ToolTipText
    {
      get { return _helper.ToolTipText; }
    }

    public Icon SmallIcon
    {
      get { return null; }
    }

    public Icon LargeIcon
    {
      get { return null; }
    }

    public Boolean Enabled
    {
      get { return true; }
    }

    public string[] BatchCommand => _helper.BatchCommand;

    public void AddedToUI()
    {
    }

    public string[] CreateBatchArguments()
    {
      return _helper.CreateBatchArguments();
    }

    public void ExecuteBatch(string[] arguments)
    {
      _helper.ExecuteBatch(arguments);
    }

    public Boolean IsVisible(Boolean bContextMenu)
    {
      return _helper.IsVisible(bContextMenu);
    }

    public void RemovedFromUI()
    {
    }
  }

  /// <summary>
  /// Tci-Command to execute the particular tci-tool for this device.
  /// </summary>
  [TypeGuid("{23A896FD-D307-4FE3-9117-500F9EFADDBB}")]
  public class TciEntryPointCommand4 : IStandardCommand
  {
    /// <summary>
    /// Helper for zero-based index 3, the fourth entry point; its batch command name is
    /// TCIEntryPoint3.
    /// </summary>
    internal TciCommandHelper _helper;

    public TciEntryPointCommand4()
    {
      _helper = new TciCommandHelper(3);
    }

    public Guid Category
    {
      get { return TciCommandCategory.GUID; }
    }

    public String Name
    {
      get { return _helper.Name; }
    }

    public String Description
    {
      get { return _helper.Description; }
    }

    public String ToolTipText
    {
      get { return _helper.ToolTipText; }
    }

    public Icon SmallIcon
    {
      get { return null; }
    }

    public Icon LargeIcon
    {
      get { return null; }
    }

    public Boolean Enabled
    {
      get { return true; }
    }

    public string[] BatchCommand => _helper.BatchCommand;
    
    public void AddedToUI()
    {
    }

    public string[] CreateBatchArguments()
    {
      return _helper.CreateBatchArguments();
    }

    public void ExecuteBatch(string[] arguments)
    {
      _helper.ExecuteBatch(arguments);
    }

    public Boolean IsVisible(Boolean bContextMenu)
    {
      return _helper.IsVisible(bContextMenu);
    }

    public void RemovedFromUI()
    {
    }
  }

  /// <summary>
  /// Tci-Command to execute the particular tci-tool for this device.
  /// </summary>
  [TypeGuid("{CBEB757C-CCC6-4E1B-BE49-D3BF443901ED}")]
  public class TciEntryPointCommand5 : IStandardCommand
  {
    /// <summary>
    /// Helper for zero-based index 4, the fifth and highest entry point offered; entry points
    /// beyond the fifth in the file have no command.
    /// </summary>
    internal TciCommandHelper _helper;

    public TciEntryPointCommand5()
    {
      _helper = new TciCommandHelper(4);
    }

    public Guid Category
    {
      get { return TciCommandCategory.GUID; }
    }

    public String Name
    {
      get { return _helper.Name; }
    }

    public String Description
    {
      get { return _helper.Description; }
    }

    public String ToolTipText
    {
      get { return _helper.ToolTipText; }
    }

    public Icon SmallIcon
    {
      get { return null; }
    }

    public Icon LargeIcon
    {
      get { return null; }
    }

    public Boolean Enabled
    {
      get { return true; }
    }

    public string[] BatchCommand => _helper.BatchCommand;
    
    public void AddedToUI()
    {
    }

    public string[] CreateBatchArguments()
    {
      return _helper.CreateBatchArguments();
    }

    public void ExecuteBatch(string[] arguments)
    {
      _helper.ExecuteBatch(arguments);
    }

    public Boolean IsVisible(Boolean bContextMenu)
    {
      return _helper.IsVisible(bContextMenu);
    }

    public void RemovedFromUI()
    {
    }
  }
}
