/*
 * Static helpers behind the language model browser's view, build and debug commands. Before code
 * generation or checks they finish loading the primary project and every project that provides a
 * language model, then save open editors. Other helpers open the browser view, or write
 * attributes, signatures and language-model XML to the clipboard or to strings. generateUnitTest
 * ties several together: after a settings dialog it clears the output folder and writes the
 * application XML from DumpXMLCode, an optional library XML or compiled archive, and a test method
 * body from testTemplate, which can embed a parse tree written by freezeParseTree.
 */
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.CodeSpy;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.MessageService;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.InterfaceObject;
using PELTELOR.ElreVia.LanguageModelBrowserFromCodeSpy;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;


namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy {
  /// <summary>
  /// Declared abstract, so it cannot be instantiated; every member shown is static.
  /// </summary>
  abstract class CommandHelper {

    #region Utility functions

    /// <summary>
    /// Fixed command category identifiers, each exposed only through the read-only property that
    /// follows it.
    /// </summary>
    private static readonly Guid GUID_VIEWCOMMANDCATEGORY = new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");
    public static Guid ViewCommandCategory {
      get { return GUID_VIEWCOMMANDCATEGORY; }
    }
    private static readonly Guid GUID_BUILDCOMMANDCATEGORY = new Guid("{414200CE-C35B-4217-93A1-2D86F73732B0}");
    public static Guid BuildCommandCategory {
      get { return GUID_BUILDCOMMANDCATEGORY; }
    }
    private static readonly Guid GUID_OBJECTCOMMANDCATEGORY = new Guid("{02ABB186-7154-49dd-9B61-6357AC0D60EE}");
    public static Guid ObjectCommandCategory {
      get { return GUID_OBJECTCOMMANDCATEGORY; }
    }

    /// <summary>
    /// Yields Guid.Empty both when there is no primary project and when reading it throws, so
    /// callers only need to compare against Guid.Empty.
    /// </summary>
    public static Guid ActiveApplicationGuid {
      get {
        try {
          IProject activeProjekt = APEnvironment.Engine.Projects.PrimaryProject;
          return activeProjekt != null ? activeProjekt.ActiveApplication : Guid.Empty;
        } catch {
          return Guid.Empty;
        }
      }
    }
    /// <summary>
    /// Resolves the active application's name through its meta object stub; with no project, no
    /// active application or any exception (for example from the stub lookup) it falls back to
    /// NoActiveApplication.
    /// </summary>
    public static string ApplicationName {

      get {
        try {
          IProject project = APEnvironment.Engine.Projects.PrimaryProject;
          if (project != null) {
            Guid guidApplication = ActiveApplicationGuid;
            if (guidApplication != Guid.Empty) {
              IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, guidApplication);
              return metaObjectStub.Name;
            }
          }
          return NoActiveApplication;
        } catch {
          return NoActiveApplication;
        }
      }
    }

    /// <summary>
    /// Each of these three commands completes the language model first, so all language-model
    /// projects are fully loaded and open editors are saved before the manager compiles or checks.
    /// </summary>
    public static void GenerateCode(Guid guidApplication, bool bOnlineChange, bool bKeepCompileInfo) {
      CompleteLanguageModel();
      APEnvironment.LanguageModelMgr.GenerateCode(guidApplication, bOnlineChange, bKeepCompileInfo);
    }
    public static void CheckAll(Guid guidApplication) {
      CompleteLanguageModel();
      APEnvironment.LanguageModelMgr.CheckAllApplicationObjects(guidApplication);
    }
    /// <summary>
    /// The POU check runs only if the precompile context implements IPreCompileContext9; otherwise
    /// nothing is checked, but the elapsed time in milliseconds is still prompted.
    /// </summary>
    public static void CheckPrecom(Guid guidApplication) {
      CompleteLanguageModel();
      DateTime timeBegin = DateTime.Now;
      IPreCompileContext9 context = APEnvironment.LanguageModelMgr.GetPrecompileContext(guidApplication) as IPreCompileContext9;
      if (context != null) {
        context.CheckAllPOUs();
      }
      TimeSpan time = DateTime.Now - timeBegin;
      string str = string.Format("Zeit für check: {0}", time.TotalMilliseconds);
      APEnvironment.Engine.MessageService.Prompt(str, PromptChoice.OK, PromptResult.OK);
    }

    /// <summary>
    /// Worklist over project handles: the Hashtable maps each handle to whether its loading has
    /// been finished. Example: the primary handle 1 starts as false; the loop finishes 1 and marks
    /// it true, then adds language-model projects 4 and 7 as false; later passes finish 4 and 7,
    /// and once no false entry remains the loop ends.
    /// </summary>
    private static void CompleteLanguageModel() {
      IProject primProj = APEnvironment.Engine.Projects.PrimaryProject;
      if (primProj != null) {
        Hashtable htPrim = new Hashtable();
        htPrim[primProj.Handle] = false;
        while (true) {
          int nHandle = -1;
          // Picks any unfinished handle; Hashtable order is unspecified, so the order in which
          // projects are finished is not fixed.
          foreach (DictionaryEntry entry in htPrim) {
            if (!(bool)(entry.Value)) {
              nHandle = (int)(entry.Key);
              break;
            }
          }
          // -1 means no unfinished entry was found, which ends the loop; this relies on real
          // handles being non-negative.
          if (nHandle < 0) {
            break;
          }
          IProject proj = APEnvironment.Engine.Projects.GetProjectByHandle(nHandle);
          Debug.Assert(proj != null);
          APEnvironment.ObjectMgr.FinishLoadProject(proj.Handle);
          htPrim[proj.Handle] = true;
          foreach (IProject refproj in APEnvironment.Engine.Projects.Projects) {
            // The full project list is rescanned after every load; ContainsKey stops a known
            // handle from being reset to false and loaded twice.
            if (refproj.HasAttribute(ProjectAttributes.ProvidesLanguageModel) && (!htPrim.ContainsKey(refproj.Handle))) {
              htPrim[refproj.Handle] = false;
            }
          }
        }
        // save all open editors
        foreach (IEditor editor in APEnvironment.Engine.EditorManager.GetEditors()) {
          // Runs only when a primary project exists, and only after every reachable language-model
          // project has been loaded.
          editor.Save(true);
        }
      }
    }

    public static ILMBrowserFromCodeSpy2 OpenLMBrowser() {
      // Opens the view by the browser factory's type guid and activates it; null is returned if no
      // view comes back or if the view is not an ILMBrowserFromCodeSpy2, although in that case it
      // has still been activated.
      IView view = APEnvironment.Engine.Frame.OpenView(LMBrowserFactory.TypeGuid,null);
      if (view != null) {
        APEnvironment.Engine.Frame.ActiveView = view;
        return view as ILMBrowserFromCodeSpy2;
      }
      return null;
    }

    public static void OpenPOUInLMBrowser(System.Guid objectGuid) {
      ILMBrowserFromCodeSpy2 browser = CommandHelper.OpenLMBrowser();
      if (browser != null) {
        // A failure to open the browser is reported as an error message rather than thrown.
        browser.SelectNodeByObjectGuid(objectGuid);
      } else {
        APEnvironment.Engine.MessageService.Error("Language Model Browser could not be opened");
      }
    }

    #endregion

    #region Utility Views

    public static string NoActiveApplication {
      get {
        // Fallback text returned by ApplicationName.
        return "None";
      }
    }

    public static void DumpAttributes() {
      // Writes one line per registered attribute; a checked attribute with a non-blank description
      // gets a second, indented line, e.g. "x" then "    Description: d". The text replaces the
      // clipboard contents.
      var sb = new LStringBuilder();
      foreach (var item in APEnvironment.LanguageModelMgr.RegisteredAttributes) {
        sb.Append(item.Name);
        var ca = item as ICheckedAttribute;
        if (ca != null  &&  !string.IsNullOrWhiteSpace(ca.Description)) {
          sb.AppendLine();
          sb.Append("    Description: " + ca.Description);
        }
        sb.AppendLine();
      }
      Clipboard.SetText(sb.ToString());
      APEnvironment.MessageService.Information("All list of all registered attributes has been copied to clipboard");
    }

    /// <summary>
    /// 80-character separators: '=' under each precompile context heading, '-' under each signature
    /// heading.
    /// </summary>
    static readonly string LINE_CONTEXT = new string('=', 80);
    static readonly string LINE_SIGN    = new string('-', 80);

    /// <summary>
    /// Dumps the signature to a text, used for the dump signature function
    /// </summary>
    private static void DumpSignature(string name, ISignature sign, StringBuilder sb, ILMPouSet context) {
      // Writes the heading, the generated language model text and two blank lines, then recurses
      // into sub-signatures, so nested signatures follow their parent depth-first.
      sb.AppendLine(string.Format("Signature {0}", sign.OrgName));
      sb.AppendLine(LINE_SIGN);
      sb.Append(LMMBrowser.GenerateLanguageModelText(sign, context));
      sb.AppendLine();
      sb.AppendLine();
      // Only a precompile set can list sub-signatures; for any other ILMPouSet just this signature
      // is written.
      ILMPreCompileSet pcontext = context as ILMPreCompileSet;
      if (pcontext != null) {
        // recursive handling
        var list = pcontext.GetSubSignatureSet(sign.ObjectGuid);
        if (list != null) {
          foreach (var s1 in list) {
            DumpSignature(name + "." + s1.OrgName, s1, sb, context);
          }
        }
      }
    }

    public static void DumpXMLCodeSubObjects(IMetaObjectStub most, XmlWriter xmlwriter, int nProj, bool bWithLibraryManager = false) {
      // When most is null, all objects of the project are walked instead of the children of one
      // stub. Nested objects are then already in that list, so no recursion takes place.
      Guid[] subObjects = null;
      if (most != null) {
        subObjects = most.SubObjectGuids;
      } else {
        subObjects = APEnvironment.ObjectMgr.GetAllObjects(nProj);
      }

      // For each matching object only the children of its language-model root are written, so the
      // caller must already have opened the enclosing element on xmlwriter.
      foreach (Guid guidSubObject in subObjects) {
        // is the Object a POUObject ?
        IMetaObject metaSub = APEnvironment.ObjectMgr.GetObjectToRead(nProj, guidSubObject);
        // Only language-model providers of the listed object kinds contribute; library managers
        // count only when bWithLibraryManager is set.
        if (metaSub.Object is ILanguageModelProvider &&
            (metaSub.Object is IPOUObject
              || metaSub.Object is IGVLObject
              || metaSub.Object is IInterfaceObject
              || metaSub.Object is IActionObject
              || metaSub.Object is IDUTObject
              || metaSub.Object is IPOUMethodObject
              || metaSub.Object is IInterfaceMethodObject
              || metaSub.Object is IPropertyObject
              || metaSub.Object is IPropertyAccessorObject
              || metaSub.Object is IInterfacePropertyObject
              || metaSub.Object is IInterfacePropertyAccessorObject
              || (metaSub.Object is ILibManObject && bWithLibraryManager)
              )) {
          string strLM = (metaSub.Object as ILanguageModelProvider).GetLanguageModel();
          // A null or empty language model writes nothing, but the object's children are still
          // visited below.
          if (!string.IsNullOrEmpty(strLM)) {
            XmlDocument document = new XmlDocument();
            try {
              document.LoadXml(strLM);
            }
            catch (Exception ex) {
              xmlwriter.WriteComment(string.Format("Exception {0} writing {1}", ex.ToString(), metaSub.Name));
              // continue also skips the recursion below, so a failed object's children are not
              // written either.
              continue;
            }
            // The indexer returns the first child element with that name, here the root; copying
            // its child nodes lets all objects share the one root the caller writes.
            XmlNode langModelNode = document["language-model"];
            if (langModelNode == null) {
              xmlwriter.WriteComment(string.Format("error writing {0}", metaSub.Name));
              continue;
            }
            foreach (XmlNode node in langModelNode.ChildNodes) {
              node.WriteTo(xmlwriter);
            }
          }
          // When a stub was given, recurses into the children of every matching object. Children of
          // objects that do not match are skipped, and so is their whole subtree. The recursive call
          // does not pass bWithLibraryManager, so library managers are included only at the top level.
          if (most != null) {
            DumpXMLCodeSubObjects(APEnvironment.ObjectMgr.GetMetaObjectStub(metaSub.ProjectHandle, metaSub.ObjectGuid), xmlwriter, nProj);
          }
        }
      }
    }

    /// <summary>
    /// Dumps the Code as XML text
    /// </summary>
    public static string DumpXMLCode(Guid guidApplication) {
      // Returns an empty string when there is no primary project or the application object does
      // not exist in it.
      StringBuilder sb = new StringBuilder();
      if (APEnvironment.Engine.Projects.PrimaryProject == null) {
        sb.Append("No Primary Project!");
        return string.Empty;
      }
      int nProj = APEnvironment.Engine.Projects.PrimaryProject.Handle;
      if (!APEnvironment.ObjectMgr.ExistsObject(nProj, guidApplication)) {
        sb.Append("No Appliction Object!");
        return string.Empty;
      }
      IMetaObjectStub most = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, guidApplication);
      StringWriter swriter = new StringWriter();
      XmlTextWriter xmlwriter = new XmlTextWriter(swriter);
      // One language-model root wraps all collected nodes; generateUnitTest later replaces the
      // text of this opening tag to insert a library list.
      xmlwriter.WriteStartElement("language-model");
      DumpXMLCodeSubObjects(most, xmlwriter, nProj);
      xmlwriter.WriteEndElement();

      // Closing flushes the writer so the StringWriter holds the full XML; no XML declaration is
      // written, and callers that save to a file prepend one.
      xmlwriter.Close();
      sb.Append(swriter.ToString());
      return sb.ToString();
    }

    private static string testTemplate(UnitTestGeneratorSettings settings, string xmlFileName, string xmlLibFileName, bool isCompiledLib) {
      // Builds C# source for one test method, indented for a class body. If a library context is
      // set but no open project's Id matches its library path (ignoring case), an empty string is
      // returned.
      var libContext = settings.libContext;
      StringBuilder sb = new StringBuilder();
      // Strips every non-alphanumeric character; e.g. jiraPoint "AB-12" with testName "Foo" gives
      // the method name "AB12_Foo".
      var rgx = new Regex("[^a-zA-Z0-9]");

      IProject libProj = null;
      if (libContext != null) {
        foreach (IProject proj in APEnvironment.Engine.Projects.Projects) {
          if (string.Compare(proj.Id, libContext.LibraryPath, StringComparison.OrdinalIgnoreCase) == 0) {
            libProj = proj;
            break;
          }
        }
        if (libProj == null) {
          return string.Empty;
        }
      }
      
      // headline
      sb.AppendFormat("        /// <summary>\r\n");
      sb.AppendFormat("        /// {0}\r\n", settings.summaryText);
      sb.AppendFormat("        /// </summary>\r\n");
      sb.AppendFormat("        /// <spec>{0}</spec>\r\n", settings.jiraPoint);
      sb.AppendFormat("        [TestMethod");

      // Each comma-separated category becomes a TestCategory, trimmed of spaces: "a, b" gives
      // ("a") and ("b"). An empty string still splits into one empty category.
      foreach (var cat in settings.testCategories.Split(',')) {
        sb.AppendFormat(", TestCategory(\"{0}\")", cat.Trim(' '));
      }
      sb.AppendFormat("]\r\n");

      // Doubled braces are format escapes and emit one literal brace opening the method body.
      sb.AppendFormat("        public void {0}_{1} () {{\r\n", rgx.Replace(settings.jiraPoint, ""), settings.testName);

      if (libContext != null) {
        String title, version, vendor;
        // Title, version and vendor parsed here are baked into the generated test as literals
        // returned by the mocked ParseDisplayName.
        APEnvironment.LibraryLoader.ParseDisplayName(libContext.LibraryPath, out title, out version, out vendor);
        sb.AppendFormat("            // Arrange mocks \r\n");
        sb.AppendFormat("            var projectsM = mockM.engine_projectsMock;\r\n");
        sb.AppendFormat("            var libraryLoaderMock = mockM.libraryLoaderMock;\r\n");
        sb.AppendFormat("            string outTitle = \"{0}\";\r\n", title);
        sb.AppendFormat("            string outVersion = \"{0}\";\r\n", version);
        sb.AppendFormat("            string outCompany = \"{0}\";\r\n", vendor);
        sb.AppendFormat("            libraryLoaderMock.Setup(m => m.ParseDisplayName(\"{0}\", out outTitle, out outVersion, out outCompany)).Returns(true);\r\n", libContext.LibraryPath);
        sb.AppendFormat("\r\n");
        // A compiled library makes the test use the real archive writer and load the .UTcompLib
        // resource named after the library path; otherwise the library XML resource is loaded.
        if (isCompiledLib) {
          sb.AppendFormat("            mockM.CreateTestbed(useRealArchiveWriter:true);\r\n");
        } else {
          sb.AppendFormat("            mockM.CreateTestbed();\r\n");
        }
        sb.AppendFormat("\r\n");
        sb.AppendFormat("            mockM.initializeTestBed();\r\n");
        sb.AppendFormat("\r\n");
        if (isCompiledLib) {
          sb.AppendFormat("            LMHelper.PutCompiledLibraryArchive(\"{0}\", \"PELTELOR.ElreVia.LanguageModelManager.CompiledLibraries.{0}.UTcompLib\");\r\n", libContext.LibraryPath);
        } else {
          // {1} is the library path and {0} the resource file name, so the placeholders run
          // opposite to the argument order.
          sb.AppendFormat("            LMHelper.PutLibraryLM(\"{1}\", \"PELTELOR.ElreVia.LanguageModelManager.###RESOURCE###.{0}\");\r\n", xmlLibFileName, libContext.LibraryPath);
        }
        sb.AppendFormat("\r\n");
      }
      sb.AppendFormat("            // Arrange project code \r\n");
      sb.AppendFormat("            PELTELOR.ElreVia.Core.Messages.IMessage[] errors, warnings; \r\n");
      sb.AppendFormat("            LMHelper.GenerateCodeForXML(\r\n");
      sb.AppendFormat("            \"PELTELOR.ElreVia.LanguageModelManager.###RESOURCE###.{0}\",\r\n", xmlFileName);
      sb.AppendFormat("            out guidApplication, out guidObject,\r\n");
      sb.AppendFormat("            out errors, out warnings);\r\n");
      sb.AppendFormat("\r\n");
      sb.AppendFormat("            //Assert\r\n");
      // -1 means that count is not asserted. {{0}} emits {0}, filled at test run time with the
      // actual length; nOfWarn 2 yields "... {0} instead of 2".
      if (settings.nOfWarn != -1) {
        sb.AppendFormat("             Assert.IsTrue(warnings.Length == {0}, \"Unexpected Number of Warnings Messages: {{0}} instead of {0}\",warnings.Length);\r\n", settings.nOfWarn);
      }
      if (settings.nOfErr != -1) {
        sb.AppendFormat("             Assert.IsTrue(errors.Length == {0}, \"Unexpected Number of Error Messages: {{0}} instead of {0}\",errors.Length);\r\n", settings.nOfErr);
      }
      // Compile-context lines are emitted only when no errors are expected, which includes the
      // unchecked value -1.
      if (settings.nOfErr <= 0) {
        sb.AppendFormat("            \r\n");
        sb.AppendFormat("            ICompileContext comcon = APEnvironment.LanguageModelMgr.GetCompileContext(guidApplication);\r\n");
        sb.AppendFormat("            ISignature signPLC_PRG = comcon.GetSignature(\"PLC_PRG\");\r\n");
        sb.AppendFormat("            ICompiledPOU compou = comcon.GetCompiledPOUById(signPLC_PRG.Id);\r\n");
        sb.AppendFormat("            var parseTree = compou.ParseTree as ISequenceStatement;\r\n");
      }
      sb.AppendFormat("            \r\n");
      sb.AppendFormat("            IPreCompileContext precomcon = APEnvironment.LanguageModelMgr.GetPrecompileContext(guidApplication);\r\n");
      sb.AppendFormat("            ISignature signPLC_PRG_pre = precomcon.GetSignature(\"PLC_PRG\");\r\n");
      sb.AppendFormat("            ICompiledPOU precompou = precomcon.GetCompiledPOU(signPLC_PRG_pre.ObjectGuid);\r\n");
      sb.AppendFormat("            var preParseTree = precompou.ParseTree as ISequenceStatement;\r\n");
      // The freezing runs now in this process against the live project, and its output is appended
      // between the generated lines.
      if (settings.freezeParseTree) {
        sb.AppendFormat("            \r\n");
        sb.AppendFormat("            // Freezing of Parse tree\r\n");
        sb.AppendFormat("            \r\n");
        try {
          // First throws InvalidOperationException when no object named "Application" is found,
          // which the catch below reports.
          Guid projGUID = APEnvironment.ObjectMgr.GetAllObjects(APEnvironment.Engine.Projects.PrimaryProject.Handle, "Application").First();
          ICompiledPOU compou = null;
          ISignature sign = settings.signatureToFreeze;
          // The precompile path uses the signature chosen in the settings; the compile path
          // regenerates code for the application and always looks up PLC_PRG instead.
          if (settings.usePrecompilNotCompileForFreeze) {
            if (sign != null) {
              compou = ((ICompileContextCommon)APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(sign)).GetCompiledPOU(sign.ObjectGuid);
            }
          } else {
            ILanguageModelManager21 lmm = APEnvironment.LanguageModelMgr;
            lmm.GenerateCode(projGUID, false, true);
            ICompileContext comContext = lmm.GetCompileContext(projGUID);
            sign = comContext.GetSignature("PLC_PRG");
            if (sign != null) {
              compou = comContext.GetCompiledPOU(sign.ObjectGuid);
            }
          }
          // A missing POU only shows a message; the test is still generated, without a frozen
          // parse tree.
          if (compou == null) {
            APEnvironment.MessageService.Information("Error during freezing: could not find signature for PLC_PRG. It must be named \"PLC_PRG\"");
          } else {
            freezeParseTree((compou as ICompiledPOU10), sb, settings.usePrecompilNotCompileForFreeze);
          }
        }
        catch (InvalidOperationException) {
          APEnvironment.MessageService.Information("Error during freezing: could not find application object. It must be named \"Application\"");
        }
      }
      sb.AppendFormat("            \r\n");
      sb.AppendFormat("            // Insert Code here...\r\n");
      sb.AppendFormat("            \r\n");
      sb.AppendFormat("        }}\r\n");
      return sb.ToString();
    }

    /// <summary>
    /// generates a unit test using the actual code of the PLC
    /// </summary>
    public static void generateUnitTest(Guid guidApplication) {

      // On OK, clears the output folder, writes <testName>Resource.xml, optionally
      // <testName>Resource_lib.xml or <library path>.UTcompLib, and method.txt; testName "Foo"
      // gives FooResource.xml. Cancelling writes nothing.
      UnitTestGeneratorDialog dialog = new UnitTestGeneratorDialog();
      if (dialog.ShowDialog() == DialogResult.OK) {
        var settings = dialog.genSettings;

        // cleanup first
        var dirInfo = Directory.CreateDirectory(Environment.ExpandEnvironmentVariables(settings.outputPath));
        foreach (var file in dirInfo.GetFiles()) {
          file.Delete();
        }

        string strXML;
        // The application XML is produced first because a library list may be spliced into it
        // below.
        strXML = DumpXMLCode(guidApplication);

        string xmlFileName = $@"{settings.testName}Resource.xml";
        string xmlFilePathName = Environment.ExpandEnvironmentVariables(Path.Combine(settings.outputPath, xmlFileName));

        // method
        string methodFileName = "method.txt";
        string methodFilePathName = Path.Combine(Environment.ExpandEnvironmentVariables(settings.outputPath), methodFileName);

        // lib resource
        string xmlLibFileName = $"{settings.testName}Resource_lib.xml";
        string xmlLibFilePathName = Environment.ExpandEnvironmentVariables(Path.Combine(settings.outputPath, xmlLibFileName));
        bool isCompiledLib = false;
        string compiledLibFileName = string.Empty;
        string compiledLibFilePathName = string.Empty;

        // Only library contexts implementing IPreCompileContext14 are exported here.
        var libContext = settings.libContext as IPreCompileContext14;
        if (libContext != null) {
          // export XML:
          IProject libProj = null;
          foreach (IProject proj in APEnvironment.Engine.Projects.Projects) {
            if (string.Compare(proj.Id, libContext.LibraryPath, StringComparison.OrdinalIgnoreCase) == 0) {
              libProj = proj;
              break;
            }
          }
          if (libProj != null) {
            StringBuilder sbLib = new StringBuilder();
            sbLib.AppendLine(@"<language-model>");
            sbLib.AppendFormat(@"<library-list id=""{0}"">" + "\r\n", Guid.NewGuid());
            sbLib.AppendFormat(@"<library library-id=""{0}"" namespace=""{1}"" default-namespace=""{1}"" publish-symbols-in-container=""false"" link-all-content=""false"" qualified-access-only=""false"" />" + "\r\n"
              , libContext.LibraryPath, libContext.Namespace);
            sbLib.AppendLine(@"</library-list>");
            // The replacement starts with the root's own opening tag, so the root stays and the
            // library-list element follows it directly.
            strXML = strXML.Replace(@"<language-model>", sbLib.ToString());
            // Whether the library is compiled is judged from its first signature only.
            if (libContext.AllSignatures.Count() >0 && (libContext.AllSignatures[0] as ISignature6).IsCompiledLibraryObject) {
              isCompiledLib = true;

              compiledLibFileName = libContext.LibraryPath + ".UTcompLib";
              compiledLibFilePathName = Environment.ExpandEnvironmentVariables(Path.Combine(settings.outputPath, compiledLibFileName));
              writeCompiledLibToFile(compiledLibFilePathName, libContext);

              // A compiled library gets the archive file instead of an XML export.
              APEnvironment.MessageService.Prompt("XMLCode-Dump not possible on compiled library (dumped using IArchiveWriter instead. Install .library for XML)", PromptChoice.OK, PromptResult.OK, "LMBrowser_123_c");
            } else {
              StringWriter sw = new StringWriter();
              XmlTextWriter xmlwriter = new XmlTextWriter(sw);
              xmlwriter.WriteStartElement("language-model");
              // A null stub walks all objects of the library project flat, without library
              // managers.
              CommandHelper.DumpXMLCodeSubObjects(null, xmlwriter, libProj.Handle);
              xmlwriter.WriteEndElement();
              xmlwriter.Close();
              StringBuilder sb = new StringBuilder();
              sb.Append(sw.ToString());

              // The declaration is prepended because the XML writer wrote none.
              File.WriteAllText(xmlLibFilePathName, ("<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n") + sb);
              APEnvironment.MessageService.Prompt("Library exported to XML", PromptChoice.OK, PromptResult.OK, "LMBrowser_123_b");
            }
          }
        }
        // The application XML is written whether or not a library was exported.
        File.WriteAllText(xmlFilePathName, ("<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n") + strXML);
        // testTemplate returns an empty string when the library project is not open, leaving
        // method.txt empty.
        File.WriteAllText(methodFilePathName, testTemplate(settings, xmlFileName, xmlLibFileName, isCompiledLib));
        APEnvironment.MessageService.Information("Unit test was successfully exported");
      } else {
        APEnvironment.MessageService.Information("Unit test generation aborted/failed");
      }

    }

    /// <summary>
    /// writes the code of the given library using the compiled library archive format
    /// </summary>
    public static void writeCompiledLibToFile(String fileName, IPreCompileContext14 libContext) {
      // Every open project is fully loaded before the precompile context is saved into the binary
      // archive at fileName.
      var aw = APEnvironment.CreateNewBinaryArchiveWriter();
      aw.Initialize(fileName, Encoding.Default);
      foreach (var proj in APEnvironment.Engine.Projects.Projects) {
        APEnvironment.ObjectMgr.FinishLoadProject(proj.Handle);
      }
      // Reflection sets PrecompiledLibrary on the context's runtime type to false for the save and
      // back to true afterwards; GetProperty returns null if the type has no such public property.
      var prop = libContext.GetType().GetProperty("PrecompiledLibrary");
      prop.GetSetMethod().Invoke(libContext, new object[] { false });
      APEnvironment.LanguageModelMgr.SavePreCompileContextToArchive(libContext, aw);
      prop.GetSetMethod().Invoke(libContext, new object[] { true });
    }

    /// <summary>
    /// adds the parse code as a verbatim text to the string builder
    /// </summary>
    public static void freezeParseTree(ICompiledPOU10 compou, StringBuilder builder, bool precompile) {
      // Binds statement0 to the variable testTemplate declared for the chosen tree (preParseTree
      // or parseTree), so the visitor's appended statements can walk from it; the flag only picks
      // that variable.
      var visitor = new FreezeParseTreeVisitor(builder);
      if (precompile) {
        builder.AppendFormat("            var statement0 = preParseTree;\r\n");
      } else {
        builder.AppendFormat("            var statement0 = parseTree;\r\n");
      }
      (compou.ParseTree as IExprement).AcceptVisitor(visitor);
    }

    /// <summary>
    /// Copies all signatures to the clipboard
    /// </summary>
    public static void DumpAllSignatures() {
      // For each precompile set writes a heading with application guid and library path, an '='
      // line, each top-level signature through DumpSignature, which adds nested ones, and two
      // blank lines.
      StringBuilder sb = new StringBuilder();
      foreach (ILMPreCompileSet context in APEnvironment.LMServiceProvider.PreCompileService.PrecompileSets) {
        sb.AppendLine(string.Format("Precompile Context: {0}-'{1}'", context.ApplicationGuid, context.LibraryPath));
        sb.AppendLine(LINE_CONTEXT);
        foreach (ISignature sign in context.SignatureSet) {
          DumpSignature(sign.OrgName, sign, sb, context);
        }
        sb.AppendLine();
        sb.AppendLine();
      }
      Clipboard.SetText(sb.ToString());
      APEnvironment.MessageService.Information("A list of all signatures in the precompile contexts has been copied to clipboard");
    }


    /// <summary>
    /// reads the file and shows the result in a dialog
    /// </summary>
    public static void AnalyzeBootApp(string fileName) {
      // A blank name returns silently; an open failure is reported as an error and the method
      // returns.
      if (string.IsNullOrWhiteSpace(fileName)) return;
      FileStream strm = null;
      try {
        strm = File.OpenRead(fileName);
      } catch (Exception ex) {
        APEnvironment.MessageService.Error(string.Format("Error parsing bootapp file: {0}\n{1}", fileName, ex.Message));
      }
      if (strm == null) return;
      BootAppReader reader = new BootAppReader(strm);
      // Read and dialog errors share one error message, and the reader is closed in every case.
      try {
        BootAppInfo info = reader.Read();

        BootappInfoDialog dialog = new BootappInfoDialog(fileName, info);
        dialog.ShowDialog();
      } catch (Exception ex) {
        APEnvironment.MessageService.Error(string.Format("Error parsing bootapp file: {0}\n{1}", fileName, ex.Message));
      } finally {
        reader.Close();
      }
    }

    #endregion
  }
}
