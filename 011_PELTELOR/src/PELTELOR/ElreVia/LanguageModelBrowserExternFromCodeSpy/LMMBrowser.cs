/*
 * A dockable Windows Forms view that shows the language model as a tree on the left and a text
 * dump of the selected node on the right. RefillLMBrowser rebuilds the whole tree from the
 * precompile sets, the compiled application sets, the downloaded reference sets and an optional
 * compile-info file loaded from disk. OnSelectionChanged maps a selected node back to its context
 * and signature by counting sibling positions, so both methods must sort and filter signatures in
 * the same way. Dump text comes from DumpSignature, GenerateCodeText, GenerateLanguageModelText
 * and the task and auxiliary dumps, and is either stored in node Tags up front or generated when a
 * node is selected. The last selected signature node is kept in a one-entry history, which the
 * text box's cross-reference command and SelectNodeBySignatureName read.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Controls;

using PELTELOR.ElreVia.CodeSpy;
using PELTELOR.ElreVia.LanguageModelBrowserFromCodeSpy;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy
{
	#region LMMBrowser

	[System.Diagnostics.CodeAnalysis.SuppressMessage( "AP.Patterns", "Pat002" )]
	[TypeGuid("{033C3C73-D291-40EB-9F5C-E0AF9BA6E4D7}")]
	public partial class LMMBrowser : UserControl, IView, ILMBrowserFromCodeSpy2
	{
        #region Binary Archive handling
        // ---------------------------------------------------------------------
        // Binary Archive handling
        // ---------------------------------------------------------------------
        private static readonly Guid BINARY_ARCHIVE_READER_GUID = new Guid("{FC219EFA-AD09-425e-9F61-DD7D291245D0}");
        private static readonly Guid BINARY_ARCHIVE_WRITER_GUID = new Guid("{09F6E846-4A4C-42b7-A18A-FC6B591081D8}");
        private static readonly Guid GUID_BINARYARCHIVEREADER = new Guid("{FC219EFA-AD09-425e-9F61-DD7D291245D0}");
        private static readonly Guid GUID_BINARYARCHIVEWRITER = new Guid("{09F6E846-4A4C-42b7-A18A-FC6B591081D8}");
        private static readonly Guid GUID_NEW_BINARYARCHIVEREADER = new Guid("{786C81E3-E4AF-43b8-A8E3-C458229C1E85}");
        private static readonly Guid GUID_NEW_BINARYARCHIVEWRITER = new Guid("{0AC4FA61-B0F0-45ad-AC61-149FAA314427}");
        /// <summary>
        /// Compared with the first two unsigned 32-bit values of an archive stream in
        /// CreateArchiveReader. A match selects the older reader component; any other pair selects
        /// the new one.
        /// </summary>
        private static readonly uint MAGIC_1 = 2234522913;
        private static readonly uint MAGIC_2 = 124779626;


        /// <summary>
        /// Peeks at the first eight bytes to choose a reader component, then rewinds so that the
        /// chosen reader sees the stream from where the caller left it. bNew reports which
        /// component was picked and is false only when both magic numbers match. Any failure
        /// returns null with bNew left true, so callers must expect null. Examples are a stream
        /// shorter than eight bytes, which raises an end-of-stream exception, or a component that
        /// is not created.
        /// </summary>
        internal static IArchiveReader CreateArchiveReader(Stream stream, out bool bNew)
        {
            // Saved so the position can be restored after the peek. The reader must start at the
            // same offset as the magic numbers, not eight bytes past them.
            long nPosition = stream.Position;
            IArchiveReader archiveReader = null;
            BinaryReader reader = new BinaryReader(stream);
            bNew = true;
            try
            {
                uint magic1 = reader.ReadUInt32();
                uint magic2 = reader.ReadUInt32();
                // Both values must match. A correct first value paired with any other second value
                // still goes to the new-format reader.
                if (magic1 == MAGIC_1 && magic2 == MAGIC_2)
                {
                    archiveReader = ComponentManager.Singleton.CreateInstance<IArchiveReader>(GUID_BINARYARCHIVEREADER);
                    bNew = false;
                }
                else
                {
                    archiveReader = ComponentManager.Singleton.CreateInstance<IArchiveReader>(GUID_NEW_BINARYARCHIVEREADER);
                }
                // Rewinding before Initialize is required. Without it the reader would begin after
                // the two magic values instead of at their offset.
                stream.Position = nPosition;
                System.Diagnostics.Debug.Assert(archiveReader != null);
                archiveReader.Initialize(stream);
            }
            catch
            {
                // Every exception, including one raised by Initialize, is swallowed here, so the
                // caller only sees null.
                return null;
            }
            return archiveReader;
        }


        /// <summary>
        /// Lets the user pick one compile-info file, loads it as a compile context and shows it as
        /// an extra group in the tree. Any failure ends in the outer catch and is shown as an error
        /// message with only the exception text. This includes a null reader from
        /// CreateArchiveReader, which makes the next call on it throw.
        /// </summary>
        private void OnLoadCompileContext(object sender, EventArgs e)
        {
            try
            {
                string sFilter = "CompileContexts (*.compileinfo)|*.compileinfo";
                OpenFileDialog xOfd = new OpenFileDialog();
                xOfd.Filter = sFilter;
                xOfd.Multiselect = false;

                // Anything but OK leaves the previously loaded context and the tree unchanged.
                if (xOfd.ShowDialog(this) == DialogResult.OK)
                {
                    // The inner finally restores the cursor even when loading throws, before the
                    // outer catch reports the error.
                    this.Cursor = Cursors.WaitCursor;
                    try
                    {
                        DateTime start = DateTime.Now;
                        bool bNew;
                        // Multiselect is off, so FileNames[0] is the only chosen file. The reader
                        // is first initialized on the opened stream inside CreateArchiveReader and
                        // then again here with the file name.
                        IArchiveReader pReader = CreateArchiveReader(new FileStream(xOfd.FileNames[0], FileMode.Open, FileAccess.Read), out bNew);
                        pReader.Initialize(xOfd.FileNames[0]);
                        // Set before Load, which is the call it affects. A load that throws is
                        // reported through the outer catch.
                        pReader.ThrowIfTypeIsMissing = true;

                        // The method is looked up by reflection on the manager's runtime type,
                        // with a single string parameter. When the type has no such method, the
                        // step is skipped and only the archive is loaded.
                        System.Reflection.MethodInfo pMI = APEnvironment.LanguageModelMgr.GetType().GetMethod("LoadDebugReferenceContextFromFile", new Type[] { typeof(String) });
                        if (pMI != null)
                        {
                            pMI.Invoke(APEnvironment.LanguageModelMgr, new object[] { xOfd.FileNames[0] });
                        }
                        // Both fields must be set for RefillLMBrowser to add the "Loaded context
                        // from" group. The cast throws if the archive holds something other than
                        // an ICompileContext.
                        _sLoadedCompileContext = (ICompileContext)pReader.Load();
                        _sLoadedCompileContextName = xOfd.FileNames[0];


                        // Rebuilds the whole tree without types or instance paths. The caret path
                        // saved at the start of the refill is reselected at its end.
                        this.RefillLMBrowser(false, false);

                        // The elapsed time covers reading, the reflective call, Load and the tree
                        // rebuild. The report also shows bNew, which tells whether the new-format
                        // reader was used.
                        TimeSpan delta = DateTime.Now - start;
                        string stReport = String.Format("Laden Neu:{1} hat {0} gedauert", delta.ToString(), bNew.ToString());
                        APEnvironment.MessageService.Prompt(stReport, PromptChoice.OK, PromptResult.OK, "LMBrowser_123");
                    }
                    finally
                    {
                        this.Cursor = Cursors.Default;
                    }
                }
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Snapshot of one selected signature node. It holds the tree node, the compiled context
        /// the node came from (null for precompile contexts) and the node's signature.
        /// </summary>
        private class HistoryItem
        {
            private ICompileContext11 _comcon;
            private ISignature4 _sign;
            private TreeNode _node;

            public HistoryItem(TreeNode node, ICompileContext11 comcon, ISignature4 sign)
            {
                this._comcon = comcon;
                this._sign = sign;
                this._node = node;
            }

            /// <summary>
            /// The parent's full path plus a backslash, used by SelectNodeBySignatureName to reach
            /// a sibling. For example, node 'LanguageModel\CompileContexts\Dev.App\Signatures\FB_A'
            /// yields 'LanguageModel\CompileContexts\Dev.App\Signatures\'. The node needs a parent.
            /// Items are only built for signature nodes, which sit under 'Signatures'.
            /// </summary>
            public String TreeViewPath
            {
                get { return _node.Parent.FullPath + "\\"; }
            }

            public String NodeName
            {
                get { return _node.Text; }
            }

            public ICompileContext11 CompileContext
            {
                get { return _comcon; }
            }

            public ISignature4 Signature
            {
                get { return _sign; }
            }
        }

        /// <summary>
        /// Holds only the most recently visited item, because Visited overwrites it; there is no
        /// back or forward list. GetCurrentItem returns null until the first signature node is
        /// selected.
        /// </summary>
        private class History
        {
            HistoryItem _currentItem = null;

            public History()
            {
            }

            public void Visited(HistoryItem item)
            {
                _currentItem = item;
            }

            internal HistoryItem GetCurrentItem()
            {
                return _currentItem;
            }
        }

        /// <summary>
        /// Written by OnSelectionChanged whenever a signature node five or more levels deep is
        /// selected. Read by OnShowCrossReferences and SelectNodeBySignatureName.
        /// </summary>
        private History _viewedNodesHistory = new History();
        /// <summary>
        /// When set through BrowserDump, both GenerateCodeText overloads hand their work to this
        /// object instead of building the text here.
        /// </summary>
        private ILMBrowserDumpFromCodeSpy _browse;

        #region Constructor and Destructor
        // ---------------------------------------------------------------------
        // Constructor and Destructor
        // ---------------------------------------------------------------------
        public LMMBrowser()
        {
            // Must run first, because both menu builders attach handlers to m_treeView2 and
            // m_textBox, which InitializeComponent creates.
            InitializeComponent();
            createTreeViewContextMenu();
            createTextBoxContextMenu();
        }

        /// <summary>
        /// The menu is assigned to the whole user control rather than to the tree. The text box
        /// gets a menu of its own in createTextBoxContextMenu.
        /// </summary>
        private void createTreeViewContextMenu()
        {
            this.ContextMenu = new ContextMenu();
            MenuItem updateItem = new MenuItem("&Update");
            updateItem.Click += new System.EventHandler(OnUpdateLMBrowser);
            this.ContextMenu.MenuItems.Add(updateItem);

            MenuItem menuItem = new MenuItem("&Callstack");
            menuItem.Click += new System.EventHandler(OnCallStackClick);
            this.ContextMenu.MenuItems.Add(menuItem);

            menuItem = new MenuItem("Compare CompileI&nfos");
            menuItem.Click += new System.EventHandler(OnCompareCompileInfos);
            this.ContextMenu.MenuItems.Add(menuItem);

            menuItem = new MenuItem("Load Compile Conte&xt...");
            menuItem.Click += new System.EventHandler(OnLoadCompileContext);
            this.ContextMenu.MenuItems.Add(menuItem);

            // A right-click moves the caret node, so Update reselects the clicked node after
            // rebuilding and the other commands see it through CaretNode.
            m_treeView2.NodeMouseClick += new TreeNodeMouseClickEventHandler(OnRightClickUpdateCaretNode);
        }

        private void createTextBoxContextMenu()
        {
            ContextMenu contextMenu = new ContextMenu();

            MenuItem crossReferencesMenuItem = new MenuItem("Show cross references");
            crossReferencesMenuItem.Click += new System.EventHandler(OnShowCrossReferences);
            contextMenu.MenuItems.Add(crossReferencesMenuItem);

            MenuItem variableInfoItem = new MenuItem("Variable Information");
            variableInfoItem.Click += new EventHandler(OnShowVariableInformation);
            contextMenu.MenuItems.Add(variableInfoItem);

            MenuItem preVariableInfoItem = new MenuItem("Precompile Variable Information");
            preVariableInfoItem.Click += new EventHandler(OnShowVariableInformation2);
            contextMenu.MenuItems.Add(preVariableInfoItem);

            m_textBox.ContextMenu = contextMenu;
            // A right-click places the caret under the mouse, so the cross-reference command picks
            // up the word that was clicked.
            m_textBox.MouseDown += new MouseEventHandler(OnRightClickSetSelectionStart);
        }
		#endregion

        #region Overrides of Object

		// ---------------------------------------------------------------------
		// Overrides of Object
		// ---------------------------------------------------------------------
		public override bool Equals(object obj)
		{
			// Every LMMBrowser equals every other one, whatever its state. GetHashCode below keeps
			// the Equals contract by hashing the type.
			return obj is LMMBrowser;
		}

		public override int GetHashCode()
		{
			return GetType().GetHashCode();
		}
        #endregion

        #region MakeErrorString
        // ---------------------------------------------------------------------
        // MakeErrorString
        // ---------------------------------------------------------------------
        public static string MakeErrorString(IMessage sigerr)
		{
			return (string.Format("Error in Line {0}, Column {1}: ", sigerr.Position, sigerr.PositionOffset) + sigerr.Text);
        }
        #endregion

        #region GenerateLanguageModelText
        // ---------------------------------------------------------------------
        // GenerateLanguageModelText
        // ---------------------------------------------------------------------
        internal static string GenerateLanguageModelText(ISignature sign, ILMPouSet comcon)
        {
            // Only signatures of project objects are looked up. The context must have an
            // application, and the signature must carry an object guid and no library path.
            // Library signatures, contexts without an application and a null context all yield an
            // empty string.
            if (comcon != null &&
                comcon.ApplicationGuid != Guid.Empty &&
                sign.ObjectGuid != Guid.Empty &&
                String.IsNullOrEmpty(sign.LibraryPath))
            {
                try
                {
                    // The object is read from the primary project. If it is not a language model
                    // provider, or if reading throws, the empty string at the end is returned.
                    IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToRead(
                        APEnvironment.Engine.Projects.PrimaryProject.Handle, sign.ObjectGuid);
                    if (obj.Object is ILanguageModelProvider)
                    {
                        return (obj.Object as ILanguageModelProvider).GetLanguageModel();
                    }
                }
                catch { }
            }

            return String.Empty;
        }
        #endregion

        #region DumpSignature
        // ---------------------------------------------------------------------
        // DumpSignature
        // ---------------------------------------------------------------------
        public static string DumpSignature(ISignature sign, ILMPouSet comcon,
            bool bWithCrossreferences, bool bWithLocation)
        {
            // The parameter is overwritten here. The cross-reference section further down is
            // therefore not written by this method, and the recursive calls for sub-signatures
            // pass false on.
            bWithCrossreferences = false;

            StringBuilder stb = new StringBuilder( );

            // emulate online behavior
            if (comcon is ILMCompiledApplicationQuery)
            {
                // For queryable compiled contexts, the online-change flags of every variable come
                // first, one line per set flag.
                foreach (IVariable variable in sign.All)
                {
                    if (variable.GetFlag(VarFlag.OnlineChangedCopy))
                        stb.AppendLine(String.Format("Var {0} OnlChangeCopy", variable.OrgName));
                    if (variable.GetFlag(VarFlag.OnlineChangedInit))
                        stb.AppendLine(String.Format("Var {0} OnlChangeInit", variable.OrgName));
                    if (variable.GetFlag(VarFlag.VirtualFunctionTableOnlineChange))
                        stb.AppendLine(String.Format("Var {0} OnlChangeVFInit", variable.OrgName));
                }


                // output instance paths for this signature:
                ILMCompiledApplicationQuery application = comcon as ILMCompiledApplicationQuery;
                IVariable[] variables;
                ISignature[] signatures;
                string[] paths;
                // Instance paths are requested for this signature only. The variables and
                // signatures returned alongside them are not used. Each path is written on its own
                // line under the heading.
                paths = application.InstancePaths(sign, out variables, out signatures, true, false, true);
                stb.AppendLine(String.Format("Instance Paths of {0}", sign.OrgName));
                foreach (string currentPath in paths)
                {
                    stb.AppendLine(currentPath);
                }
            }

            // Printed only when the message guid points at a different object that still exists in
            // the primary project.
            if (sign.MessageGuid != sign.ObjectGuid &&
                APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, sign.MessageGuid))
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(
                    APEnvironment.Engine.Projects.PrimaryProject.Handle, sign.MessageGuid);
                stb.AppendFormat("Message Guid Object:  {0}!\r\n", stub.Name);
            }

            // A scanner over empty text. It is used only to turn Operator values into their
            // keyword text for headings and section markers.
            IScanner xScan = APEnvironment.LanguageModelMgr.CreateScanner( "", false, false, false, false);

            // Each set flag adds its own line, so several markers can appear one after another.
            if (sign.GetFlag(SignatureFlag.External))
                stb.Append( "EXTERNAL !\r\n");
            if (sign.GetFlag(SignatureFlag.TimestampOnly))
                stb.Append( "TIMESTAMPONLY !\r\n");
            if (sign.GetFlag(SignatureFlag.Generated))
                stb.Append("GENERATED !\r\n");
            if (sign.GetFlag(SignatureFlag.TopLevel))
                stb.Append("Toplevel !\r\n");
            if (sign.GetFlag(SignatureFlag.InterfaceLib))
                stb.Append("InterfaceLib\r\n");

            // Each attribute becomes one line in braces. An attribute hide with an empty value
            // gives {attribute 'hide'}, and attribute x with value 1 gives {attribute 'x' := '1'}.
            string[] atts = sign.Attributes;
            if (atts.Length != 0)
            {
                foreach (string att in atts)
                {
                    stb.Append("{");
                    stb.AppendFormat("attribute '{0}'", att);

                    if (sign.GetAttributeValue(att) != String.Empty)
                    {
                        stb.AppendFormat(" := '{0}'", sign.GetAttributeValue(att));
                    }
                    stb.Append("}");
                    stb.Append( "\r\n");
                }
            }

            // The header line holds the keyword for the POU type, the name, the id and the sizes.
            // A signature FB_A with Id 17, Size 40 and CalleeSize 8 gives '<keyword> FB_A ( ID =
            // 17, size = 40, calleesize = 8)'.
            stb.Append(xScan.GetOperatorText(sign.POUType) + " " + sign.OrgName + " ( ID = "
                    + sign.Id + ", size = " + sign.Size + ", calleesize = " + sign.CalleeSize + ")");
            // For functions the first output carries the result, so its type is printed after a
            // colon.
            if (sign.POUType == Operator.Function && sign.Outputs.Length != 0)
                stb.Append(": " + sign.Outputs[0].Type);
            if (sign is ISignature2)
            {
                if ((sign as ISignature2).BaseExpression != null)
                    stb.Append(" EXTENDS " + (sign as ISignature2).BaseExpression);
                // Printed only when bWithLocation is set, and only for ISignature2 signatures. The
                // offset is shown in hex and decimal, so offset 26 gives '0x1A (26)'.
                if (bWithLocation && sign.FPDataLocation != null)
                {
                    stb.Append("(* Area: ");
                    stb.Append(sign.FPDataLocation.Area);
                    stb.Append(", Offset: ");
                    stb.AppendFormat("0x{0:X} ({0})", sign.FPDataLocation.Offset);
                    stb.Append("*)");
                }
                // Interfaces are joined with ', ' and have no trailing separator; first suppresses
                // the separator before the first entry.
                if ((sign as ISignature2).InterfaceExpressions.Length != 0)
                {
                    stb.Append(" IMPLEMENTS ");
                    bool first = true;
                    foreach (IExpression expression in (sign as ISignature2).InterfaceExpressions)
                    {
                        if (first == false)
                            stb.Append(", ");
                        stb.Append(expression.ToString());
                        first = false;
                    }
                }
            }
            stb.Append( "\r\n");

            // Eight passes, one per variable section in a fixed order: locals, inputs, outputs,
            // in-outs, externals, temps, statics, instance locals. Each non-empty section is
            // written with its keyword and closed with the END keyword.
            for (int i = 0; i < 8; i++)
            {
                IVariable[] vars = null;
                Operator op = 0;

                // Global variable lists, unions and enums list all their variables in one block,
                // and setting i to 7 makes this the only pass. op stays 0, so after the type
                // keyword the section line further down is just a line break.
                if (sign.POUType == Operator.GlobalVariableList || sign.POUType == Operator.UnionType || sign.POUType == Operator.Enum)
                {
                    // for enum listings
                    vars = sign.All;
                    stb.Append(xScan.GetOperatorText(sign.POUType) + "\r\n");
                    i = 7;
                }
                else
                    switch (i)
                    {
                        case 0:
                            // Parsed-only signatures list all their variables in this first block;
                            // all other signatures list only their locals here.
                            if (sign.GetFlag(SignatureFlag.ParsedOnly))
                                vars = sign.All;
                            else
                                vars = sign.Locals;
                            op = Operator.Var;
                            break;
                        case 1:
                            vars = sign.Inputs;
                            op = Operator.VarInput;
                            break;
                        case 2:
                            vars = sign.Outputs;
                            op = Operator.VarOutput;
                            break;
                        case 3:
                            vars = sign.InOuts;
                            op = Operator.VarInOut;
                            break;
                        case 4:
                            vars = sign.Externals;
                            op = Operator.VarExternal;
                            break;
                        case 5:
                            vars = sign.Temps;
                            op = Operator.VarTemp;
                            break;
                        case 6:
                            vars = sign.Statics;
                            op = Operator.VarStat;
                            break;
                        case 7:
                            // Instance locals are read from ISignature5 only.
                            if (sign is ISignature5)
                            {
                                vars = (sign as ISignature5).InstanceLocals;
                                op = Operator.VarInstance;
                            }
                            break;
                        default:
                            break;
                    }

                // An empty section writes nothing, not even its keyword.
                if (vars.Length != 0)
                {
                    if (op != 0)
                        stb.Append(xScan.GetOperatorText(op) + "\r\n");
                    else
                        stb.Append("\r\n");
                    // The implicit-definitions signature gets an extra function-pointer note per
                    // variable further down.
                    bool bImpl = sign.Name == "IMPLICIT__DEFINITIONS";
                    foreach (IVariable variable in vars)
                    {
                        // Variable attributes use the same brace format as signature attributes,
                        // indented by a tab.
                        foreach (string att in variable.Attributes)
                        {
                            stb.Append("\t{");
                            stb.AppendFormat("attribute '{0}'", att);

                            if (variable.GetAttributeValue( att) != String.Empty)
                            {
                                stb.AppendFormat(" := '{0}'", variable.GetAttributeValue(att) );
                            }
                            stb.Append("}");
                            stb.Append("\r\n");
                        }

                        // Each declaration line holds a tab, the name, an optional AT address, ' :
                        // ' and the type. Then come an optional CRC note, the input assignments,
                        // the initial value, the flag notes and trailing notes, and finally the
                        // variable Id.
                        stb.Append("\t" + variable.OrgName);
                        if (variable.Address != null)
                            stb.Append(" AT " + variable.Address);
                        stb.Append(" : ");
                        if (variable.Type == null)
                            stb.Append("null");
                        else
                        {
                            stb.Append(variable.Type);
                            if (variable.CompiledType != null)
                            {
                                // Strips pointer and array layers to reach the element type. A
                                // pointer to an array of a structure ends on the structure, and
                                // any other class stops the loop. A Base that is not an
                                // ICompiledType ends the loop with null.
                                ICompiledType type = variable.CompiledType.DeRefType;
                                while (type != null)
                                {
                                    if (type.Class == TypeClass.Pointer)
                                        type = (type as IPointerType).Base as ICompiledType;
                                    else if (type.Class == TypeClass.Array)
                                        type = (type as IArrayType).Base as ICompiledType;
                                    else
                                        break;
                                }
                                // Only user-defined element types get a CRC note, and only when
                                // the context can create scopes. The type name is resolved in the
                                // scope of this signature, and the first match's CRC attribute and
                                // library path are printed.
                                if (type != null && type.Class == TypeClass.Userdef)
                                {
                                    IUserdefType2 n = type as IUserdefType2;
                                    if (comcon is ILMCompiledApplicationTypification)
                                    {
                                        IScope xScope = (comcon as ILMCompiledApplicationTypification).CreateScope(sign.Id);
                                        ISignature[] signs = (xScope as IScope3).FindSignature(n.NameExpression);
                                        if (signs != null && signs.Length > 0)
                                        {
                                            ISignature4 crcSign = signs[0] as ISignature4;
                                            String CRC = crcSign.GetAttributeValue(CompileAttributes.ATTRIBUTE_SIGNATURE_CRC);
                                            stb.AppendFormat("(*CRC : {0}, lib: {1}*)", CRC, crcSign.LibraryPath);
                                        }
                                    }
                                }
                            }
                        }
                        // Input assignments are printed in parentheses with a comma after each
                        // one, e.g. '(a := 1,b := 2,)'.
                        if (((variable) as IVariable3).InputAssignments != null)
                        {
                            stb.Append("(");
                            foreach (IAssignmentExpression assignment in ((variable) as IVariable3).InputAssignments)
                            {
                                stb.Append(assignment.LValue.ToString());
                                stb.Append(" := " + assignment.RValue.ToString());
                                stb.Append(",");
                            }
                            stb.Append (")");
                        }
                        // The initial value follows the input assignments. The semicolon closes
                        // the declaration, and the flag notes come after it.
                        if (variable.Initial != null)
                            stb.Append(" := " + variable.Initial);
                        stb.Append(";");
                        if (variable.GetFlag( VarFlag.OnlineChangedCopy))
                        {
                            stb.Append(" - VarFlag.OnlChangeCopy");
                        }
                        if (variable.GetFlag(VarFlag.OnlineChangedInit))
                        {
                            stb.Append(" - VarFlag.OnlChangeInit");
                        }

                        try
                        {
                            // Variables of the implicit definitions carry a signature id after the
                            // first '__' in their name, so 'FP__42' points at signature 42. That
                            // signature is printed with its parent prefix, library suffix and POU
                            // type, e.g. 'FB_A.M1@Lib, Method'. A name without '__', a non-numeric
                            // part or a missing signature throws, and the note is simply left out.
                            if (bImpl && comcon is ILMCompiledApplicationSet)
                            {
                                int id = Int32.Parse(variable.Name.Split(new string[] { "__" }, StringSplitOptions.None)[1]);
                                ISignature signFP = (comcon as ILMCompiledApplicationSet).GetSignatureById(id);
                                ISignature signParent = (comcon as ILMCompiledApplicationSet).GetSignatureById(signFP.ParentSignatureId);
                                string pouname = signFP.OrgName;
                                if (signParent != null)
                                    pouname = signParent.OrgName + "." + pouname;
                                if (signFP.LibraryPath != null)
                                    pouname = pouname + "@" + signFP.LibraryPath;
                                stb.AppendFormat("(* Function Pointer of: {0}, {1}", pouname, signFP.POUType.ToString());
                                stb.Append("*)");
                            }
                        }
                        catch
                        {}

                        // For precompile sets that have an application, the size estimator runs
                        // for this one variable. Its size list must then hold exactly one entry;
                        // otherwise the marker '(*alles falsch*)' is written instead of the type
                        // size.
                        if (comcon is ILMPreCompileSet
                            && comcon.ApplicationGuid !=  Guid.Empty)
                        {
                            ILMPreCompileSet precomcon = comcon as ILMPreCompileSet;
                            List<ISignature> currentSign = new List<ISignature>();
                            List<IVariable> currentVar = new List<IVariable>();
                            IList<int> sizeList;

                            currentSign.Add(sign);
                            currentVar.Add(variable );

                            APEnvironment.LMServiceProvider.PreCompileStorageSizeEstimatorService.CalculateVariableSizes(precomcon, currentSign, currentVar, out sizeList);
                            // The printed number comes from CalculateTypeSize. The entries of
                            // sizeList are only counted, not printed.
                            int size = APEnvironment.LMServiceProvider.PreCompileStorageSizeEstimatorService.CalculateTypeSize(precomcon, sign, variable.Type);

                            if (sizeList.Count != 1)
                                stb.Append("  (*alles falsch*)");
                            else
                                stb.AppendFormat("  (*calculated type size: {0}*)", size);

                        }

                        if (bWithCrossreferences)
                        {
                            stb.Append("(* CR: ");
                            foreach (ICrossReference cr in variable.CrossReferences)
                            {
                                if (comcon is ILMCompiledApplicationTypification)
                                {
                                    ISignature referencingSign = (comcon as ILMCompiledApplicationTypification).CreateGlobalScope()[cr.CodeId];
                                    if (referencingSign != null)
                                    {
                                        string signatureName = referencingSign.OrgName;
                                        if (referencingSign.LibraryPath != null && referencingSign.LibraryPath != String.Empty)
                                        {
                                            signatureName = referencingSign.LibraryPath + "." + signatureName;
                                        }
                                        stb.AppendFormat("{0}, ", signatureName);
                                    }
                                }
                            }
                            stb.Append("*)");
                        }
                        // Bit locations add the bit number. Both numbers are printed in hex and
                        // decimal, so offset 4 and bit 3 give 'Offset: 0x4 (4), BitNr: 0x3 (3)'.
                        if (bWithLocation && variable.DataLocation != null)
                        {
                            if( variable.DataLocation.IsBitLocation)
                            {
                                stb.Append("(* Area: ");
                                stb.Append(variable.DataLocation.Area);
                                stb.Append(", Offset: ");
                                stb.AppendFormat("0x{0:X} ({0})", variable.DataLocation.Offset);
                                stb.Append(", BitNr: ");
                                stb.AppendFormat("0x{0:X} ({0})", variable.DataLocation.BitNr);
                                stb.Append("*)");
                            }
                            else
                            {
                                stb.Append("(* Area: ");
                                stb.Append(variable.DataLocation.Area);
                                stb.Append(", Offset: ");
                                stb.AppendFormat("0x{0:X} ({0})", variable.DataLocation.Offset);
                                stb.Append("*)");
                                
                                //investigative output:
                                if (comcon is ILMCompiledApplicationTypification)
                                {
                                    // The size is computed in the scope of the signature, only for
                                    // byte locations and only for contexts that can create scopes.
                                    IScope scope = (comcon as ILMCompiledApplicationTypification).CreateScope(sign.Id);
                                    int size = variable.CompiledType.Size(scope);
                                    stb.AppendFormat("Size : {0}", size);
                                }
                            }

                        }
                        // Written for every variable, directly after any notes and without a
                        // separator.
                        stb.AppendFormat("Id : {0}", variable.Id);
                        stb.Append("\r\n");
                    }
                    stb.Append(xScan.GetOperatorText(Operator.End) + "\r\n");
                }
            }

            // The pointer size defaults to 4 when the context cannot report it. Each entry's
            // offset is its index times that size, so with 8-byte pointers the third entry sits at
            // offset 16.
            if (sign.VirtualFunctionTable != null)
            {
                int ptrSize = 4;
                if (comcon is ILMCompiledApplicationQuery)
                {
                    ptrSize = (comcon as ILMCompiledApplicationQuery).PointerSize;
                }

                stb.Append("Virtual Function Table\r\n");
                // The table's own location is printed only when it has one; the entries are listed
                // either way.
                if (sign.VirtualFunctionTable.DataLocation != null)
                {
                    stb.AppendFormat("Location Area {0}, Offset {1}\r\n", sign.VirtualFunctionTable.DataLocation.Area, sign.VirtualFunctionTable.DataLocation.Offset);
                }

                IVFTableEntry[] entries = sign.VirtualFunctionTable.Entries;
                for (int i = 0; i < entries.Length; i++)
                {
                    stb.Append("Offset " + (i * ptrSize) + ":\t" + entries[i].Name + "\r\n");
                }
            }

            // The time stamp is read as DateTime ticks and printed both as a date and as the raw
            // number.
            stb.Append(String.Format("\r\nTimeStamp: ({0}) {1}\r\n", new DateTime(sign.TimeStamp), sign.TimeStamp));

            // A checksum line appears only for ISignature3 signatures.
            if (sign is ISignature3)
            {
                stb.Append(String.Format("\r\nCheckSum: {0}\r\n", (sign as ISignature3).Checksum));
            }

            stb.AppendFormat("\r\nSignatureGuid: {0}", sign.ObjectGuid );
            // The parent guid line appears only when the signature has a parent object.
            if (sign.ParentObjectGuid != Guid.Empty)
            {
                stb.AppendFormat("\r\nParentSignatureGuid: {0}", sign.ParentObjectGuid);
            }
            stb.Append(Environment.NewLine);

            // The message count heading is written even when the count is zero.
            stb.Append(String.Format("\r\n{0} Errors occured:\r\n", sign.Messages.Length));
            foreach (IMessage msg in sign.Messages)
            {
                string stMessageText = LMMBrowser.MakeErrorString(msg);
                stb.Append(stMessageText + "\r\n");
            }
            // Each sub-signature is dumped in full, recursively and with the same flags. Its dump
            // follows the parent's messages and comes before the parent's task list.
            foreach (ISignature signCurrent in sign.SubSignatures)
            {
                stb.Append(DumpSignature(signCurrent, comcon, bWithCrossreferences, bWithLocation));
            }

            // Lists the tasks that reference this signature; nothing is written when there are
            // none.
            if (comcon != null && comcon is ILMCompiledApplicationQuery)
            {
                List<ITaskInfo> taskList = new List<ITaskInfo>((comcon as ILMCompiledApplicationQuery).GetTasksReferencingSignature(sign));
                if (taskList.Count > 0)
                {
                    stb.Append("referenced in tasks:\r\n");
                    foreach (ITaskInfo task in taskList)
                    {
                        stb.AppendFormat("\t{0}\r\n", task.TaskName);
                    }
                }
            }

            return stb.ToString();
        }

		#endregion

        /// <summary>
        /// Dump used for every signature text in the view, with locations on and cross references
        /// off. The StringWriter only wraps the returned string.
        /// </summary>
        private string GenerateSignatureText(ISignature sign, ILMPouSet comcon)
        {
            System.IO.StringWriter swriter = new System.IO.StringWriter();

            swriter.Write( DumpSignature(sign, comcon, false, true));
            return swriter.ToString();
        }

	    #region SortSignatures
        // ---------------------------------------------------------------------
        // SortSignatures
        // ---------------------------------------------------------------------
        private void SortSignatures(List<ISignature> signs, ILMPreCompileSet precom)
        {
            int i = 0;
            int k = 0;

            // Sorts by a qualified key. A method M1 in library Lib whose parent FB_A is found in
            // precom gets 'Lib.FB_A.M1'; without precom the parent is not prefixed. The
            // non-generic SortedList orders string keys with the default comparer, which is
            // culture-sensitive.
            SortedList list = new SortedList(signs.Count);
            foreach (ISignature sign in signs)
            {
                String key = sign.Name;
                k ++;
                if (sign.ParentObjectGuid != Guid.Empty && precom != null)
                {
                    ISignature parentSign = precom.GetSignature(sign.ParentObjectGuid);
                    if (parentSign != null)
                    {
                        key = parentSign.Name + "." + sign.Name;
                    }
                }
                if (sign.LibraryPath != String.Empty && sign.LibraryPath != null)
                {
                    key = sign.LibraryPath + "." + key;
                }

                // Duplicates arise when two signatures share name, parent and library, or when no
                // parent prefix is added because precom is null. The repeat is renamed
                // '__ERROR__DUPLICATE__<key>__<n>', where n counts the renames in this call, so
                // both entries stay in the list.
                if (list.ContainsKey(key))
                {
                    key = String.Format("__ERROR__DUPLICATE__{0}__{1}", key, i++);
                }

                list.Add(key, sign);
            }

            // The list is refilled in place, so the caller's reference now holds the sorted order.
            // OnSelectionChanged relies on this order matching the tree.
            signs.Clear();

            foreach (ISignature sign in list.Values)
            {
                signs.Add(sign);
            }
        }

        // query signatures
        private void SortSignatures(ref ISignature[] signs, IPreCompileContext precom)
        {
            int i = 0;
            int k = 0;

            // Uses the same key rules as the list overload. The sorted values are copied back into
            // the caller's array, which keeps its length because each input adds exactly one
            // entry.
            SortedList list = new SortedList(signs.Length);
            foreach (ISignature sign in signs)
            {
                String key = sign.Name;
                k ++;
                if (sign.ParentObjectGuid != Guid.Empty && precom != null)
                {
                    ISignature parentSign = precom.GetSignature(sign.ParentObjectGuid);
                    if (parentSign != null)
                    {
                        key = parentSign.Name + "." + sign.Name;
                    }
                }
                if (sign.LibraryPath != String.Empty && sign.LibraryPath != null)
                {
                    key = sign.LibraryPath + "." + key;
                }

                if (list.ContainsKey(key))
                {
                    key = String.Format("__ERROR__DUPLICATE__{0}__{1}", key, i++);
                }

                list.Add(key, sign);
            }

            list.Values.CopyTo(signs, 0);
        }
        #endregion

		#region DumpAuxiliaryInfo
        // ---------------------------------------------------------------------
        // DumpAuxiliaryInfo
        // ---------------------------------------------------------------------
        private string DumpAuxiliaryInfo(ILMCompiledApplicationSet comcon)
        {
            // The context must also be an ICompileContext3. Without an auxiliary list the section
            // is empty.
            IAuxiliaryCompileInformationList aic = (comcon as ICompileContext3).AuxiliaryCompileInformationList;
            if (aic == null)
            {
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder();
            foreach (IAuxiliaryCompileInformation current in aic.GetAll())
            {
                // Using OuterXml ensures the extraction of the SOMtaggedObject subtree
                sb.AppendFormat("\r\nAuxiliary information: id {0}, Type {1}\r\n", current.Id, current.Type);
                // Each entry gets a header line with its id and type, followed by the XML of its
                // content with no line break after it.
                sb.Append(current.Content.OuterXml);
            }
            return sb.ToString();
        }
        #endregion

		#region DumpTaskReferences
        // ---------------------------------------------------------------------
        // DumpTaskReferences
        // ---------------------------------------------------------------------
        private string DumpTaskReferences(ILMCompiledApplicationSet comcon)
        {
            // Builds a summary of a compiled application: POU counts, download ids, process-image
            // data per task and POUs shared by several tasks. It then adds signature counts by
            // kind, the online-change lists and function-block instance counts.
            IDirectVariableCrossRefTable2 xTable = comcon.DirectVariableTable as IDirectVariableCrossRefTable2;
            List<ITaskInfo> taskList = new List<ITaskInfo> (comcon.TaskSet);
            StringBuilder stb = new StringBuilder();

            int numIoPous = 0;
            int numLibPous = 0;
            // numLibPous counts the POUs whose signature is found and has no library path. A POU
            // whose signature lookup fails is not counted.
            IList<ICompiledPOU4> pous = (comcon as ICompileContext10).GetAllCompiledPOUsEx();
            foreach (ICompiledPOU4 pou in pous)
            {
                if (pou.GetFlag(CompiledPOUFlags.IOAccess))
                {
                    ++numIoPous;
                }

                ISignature signature = comcon.GetSignatureById(pou.SignatureId);
                if (signature != null && String.IsNullOrEmpty(signature.LibraryPath))
                {
                    ++numLibPous;
                }
            }

            string appName = APEnvironment.LanguageModelMgr.GetApplicationNameByGuid(comcon.ApplicationGuid);

            Guid codeId, dataId;
            // Code and data identification come from the language model manager for this
            // application's guid.
            APEnvironment.LanguageModelMgr.GetDownloadIds(comcon.ApplicationGuid, out codeId, out dataId);
            stb.AppendFormat("Code Identification: {0}\r\n", codeId);
            stb.AppendFormat("Data Identification: {0}\r\n", dataId);
            stb.AppendFormat("Application {0} contains {1} pous, {2} access IO-Data, {3} are out of libs",
                appName, pous.Count, numIoPous, numLibPous);

            stb.AppendFormat("Application {0} contains {1} pous, {2} access IO-Data, {3} are out of libs",
                appName, pous.Count, numIoPous, numLibPous);

            // Task index i is passed to the cross-reference table, so the table must follow the
            // TaskSet order. The bit offset is the byte offset times 8 plus the bit number: offset
            // 3 and bit 5 give 29, printed as 00000029.
            for (int i = 0; i < taskList.Count; i++)
            {
                ITaskInfo task = taskList[ i];
                // The heading is written for each task, even one that references no process-image
                // data.
                stb.AppendFormat("\r\nTask {0} references the following data in process image:\r\n", task.TaskName);
                foreach (IProcessImageLocation location in xTable.GetProcessImageLocations(i))
                {
                    stb.AppendFormat("\tArea: {0}\t BitOffset: {1:D8}\t Bitsize:{2:D4}\t Location:{3}\t Access:{4}\r\n", location.DataLocation.Area,
                        location.DataLocation.Offset * 8 + location.DataLocation.BitNr, location.Size, location.AddressLocation, location.Access);
                }
            }

            // Ausgabe der mehrfachreferenzierten FBs
            stb.AppendLine("\r\nThe following pous are called in more than one task:\r\n");
            // list collects every project function block with its instance paths.
            // signMostInstances tracks the one with the most paths.
            LList<Tuple<String, String[]>> list = new LList<Tuple<string, string[]>>();
            ISignature signMostInstances = null;
            string[] mostInstances = null;
            // -1 lets the first function block checked become the current maximum, even when it
            // has no instance paths.
            int numMostInstances = -1;
            int numFunctionBlocks = 0;
            int numFunctions = 0;
            int numPrograms = 0;
            int numMethods = 0;
            int numGVLs = 0;
            int numTypes = 0;
            int numEvil = 0;
            int numInterfaces = 0;
            LList<ISignature> onlChgPous = new LList<ISignature>();
            LList<ISignature> downPous = new LList<ISignature>();

            // A single pass over the flattened signatures fills the counters and lists. It also
            // writes the names of signatures that more than one task references.
            ISignature[] signsx = (comcon as ICompileContext11).GetAllSignaturesFlatEx();
            foreach (ISignature sign in signsx)
            {
                if (sign.GetFlag(SignatureFlag.OnlineChanged))
                    onlChgPous.Add( sign);

                // A POU counts as downloaded when its compiled POU carries the Current flag.
                ICompiledPOU cPou = comcon.GetCompiledPOUById(sign.Id);
                if (cPou != null && cPou.GetFlag(CompiledPOUFlags.Current))
                    downPous.Add(sign);

                // Only signatures without a library path are counted by kind. Kinds without a
                // counter of their own go to numEvil, which is printed on the last counter line.
                if ( String.IsNullOrEmpty(sign.LibraryPath))
                    switch (sign.POUType)
                    {
                        case Operator.FunctionBlock:
                            ++ numFunctionBlocks;
                            break;
                        case Operator.Program:
                            ++ numPrograms;
                            break;
                        case Operator.Function:
                            ++ numFunctions;
                            break;
                        case Operator.Method:
                            ++ numMethods;
                            break;
                        case Operator.StructuredType:
                            ++ numTypes;
                            break;
                        case Operator.GlobalVariableList:
                            ++ numGVLs;
                            break;
                        case Operator.Interface:
                            ++ numInterfaces;
                            break;
                        default:
                            ++ numEvil;
                            break;
                    }

                // Function blocks with any instance path containing '__' are skipped with
                // continue. This also skips the multi-task check further down for that signature.
                if (sign.POUType == Operator.FunctionBlock && String.IsNullOrEmpty(sign.LibraryPath))
                {
                    IVariable[] variables;
                    ISignature[] signatures;
                    string[] paths;
                    paths = (comcon as ICompileContext8).InstancePaths(sign, out variables, out signatures, true, false, true);
            		bool bEvil = false;
					foreach (string s in paths)
                	{
					   if (s.Contains("__"))
					   {
                			bEvil = true;
					   		break;
					   }
                	}
					if (bEvil)
						continue;

                    // The strict comparison keeps the first function block found when two have the
                    // same number of instances.
                    if (numMostInstances < paths.Length)
                    {
                        signMostInstances = sign;
                        numMostInstances = paths.Length;
                        mostInstances = paths;
                    }

                    if (String.IsNullOrEmpty(sign.LibraryPath))
                    {
                        list.Add(new Tuple<string, string[]>(sign.OrgName, paths));
                    }
                }

                // Names are built as Parent.Name@Library, with the parent and library parts only
                // when present.
                if (sign.TaskReferenceList.Length > 1)
                {
                    String name = String.Empty;
                    if (sign.ParentSignatureId != -1)
                    {
                        ISignature parent = comcon.GetSignatureById(sign.ParentSignatureId);
                        if (parent != null) name = parent.OrgName + ".";
                    }
                    name += sign.OrgName;
                    if (!String.IsNullOrEmpty(sign.LibraryPath)) name = name + "@" + sign.LibraryPath;
                    stb.AppendLine(name);
                }
            }

            // The counters appear in this order: programs, function blocks, functions, methods,
            // data types, global variable lists, interfaces, other.
            stb.AppendFormat("\r\nOhne Bibliotheken enthält die Applikation:\r\n" + 
            	"{0} Programme\r\n" + 
            	"{1} Funktionsblöcke\r\n"+ 
            	"{2} Funktionen\r\n" +
            	"{3} Methoden\r\n" +
            	"{4} Datentypen\r\n" +
            	"{5} Global Variablenlisten\r\n" +
            	"{6} Interfaces\r\n" +
            	"{7} weiss nicht\r\n",
                numPrograms, numFunctionBlocks, numFunctions, numMethods, numTypes, numGVLs, numInterfaces, numEvil);

            // The downloaded POUs are listed only when at least one signature has the
            // OnlineChanged flag.
            if (onlChgPous.Count > 0)
            {
                stb.AppendLine("the following signatures have the flag OnlineChanged:");
                foreach (ISignature sign in onlChgPous)
                {
                    String name = String.Empty;
                    if (sign.ParentSignatureId != -1)
                    {
                        ISignature parent = comcon.GetSignatureById(sign.ParentSignatureId);
                        if (parent != null) name = parent.OrgName + ".";
                    }
                    name += sign.OrgName;
                    if (!String.IsNullOrEmpty(sign.LibraryPath)) name = name + "@" + sign.LibraryPath;
                    stb.AppendLine(name);
                }
                stb.AppendLine("the following POUs were downloaded:");
                foreach (ISignature sign in downPous)
                {
                    String name = String.Empty;
                    if (sign.ParentSignatureId != -1)
                    {
                        ISignature parent = comcon.GetSignatureById(sign.ParentSignatureId);
                        if (parent != null) name = parent.OrgName + ".";
                    }
                    name += sign.OrgName;
                    if (!String.IsNullOrEmpty(sign.LibraryPath)) name = name + "@" + sign.LibraryPath;
                    stb.AppendLine(name);
                }
            }

            if (signMostInstances != null)
            {
                // Lists every instance path of the function block with the most instances.
                stb.AppendFormat("\r\nFB {0} has {1} Instances:\r\n", signMostInstances.OrgName, numMostInstances);
                foreach (string name in mostInstances)
                {
                    stb.AppendLine(name);
                }
            }

            // The heading is written even when no function block has more than one instance.
            stb.AppendLine("Funktionsblöcke mit mehr als einer Instanz:");
            foreach (Tuple<String, String[]> tuple in list)
            {
                // Only function blocks with at least two paths are named, together with their
                // count; their paths are not repeated.
                if (tuple.Item2.Length > 1)
                {
                    stb.AppendLine(String.Format("FB {0} hat {1} Instanzen:", tuple.Item1, tuple.Item2.Length));
                }
            }

            return stb.ToString();
        }
        #endregion

		#region RefillLMBrowser
        // ---------------------------------------------------------------------
        // RefillLMBrowser
        // ---------------------------------------------------------------------
        private void RefillLMBrowser(bool bWithTypes, bool bWithInstancePaths)
        {
            // Rebuilds the tree from scratch and then reselects the previously selected path.
            // OnSelectionChanged decodes this node order by child index, so any change to
            // grouping, sorting or filtering must be made in both methods.
            ILanguageModelManager28 xLMmgr = APEnvironment.LanguageModelMgr;
            ILMServiceProvider2 xSvcMgr = APEnvironment.LMServiceProvider;

            // Get last path index
            string stLastPath = String.Empty;
			// The caret path is taken before clearing. SelectNodeByPath at the end reselects as
			// much of it as still exists.
			if (m_treeView2.CaretNode != null)
			{
                stLastPath = m_treeView2.CaretNode.FullPath;
			}

			m_treeView2.Nodes.Clear();

            TreeNode tn1 = new TreeNode("LanguageModel");
            m_treeView2.Nodes.Add(tn1);

            TreeNode tn3 = new TreeNode("PrecompileContexts");
            tn1.Nodes.Add(tn3);
            
            // add everything for all precompilcontexts
            List<ILMPreCompileSet> precomSets = new List<ILMPreCompileSet>(xSvcMgr.PreCompileService.PrecompileSets);

            // Libraries are keyed and ordered by library path. Two library sets with the same path
            // make Add throw.
            IEnumerable<ILMPreCompileSet> libSets = xSvcMgr.PreCompileService.LibrarySets;
            SortedList<String, ILMPreCompileSet> libSetList = new SortedList<string,ILMPreCompileSet>();
            foreach (ILMPreCompileSet libSet in libSets)
            {
                libSetList.Add(libSet.LibraryPath, libSet);
            }

            // Index -1 is the pool set, then come the application precompile sets, then the
            // libraries in path order. With 2 application sets and 3 libraries, i = -1 is the
            // pool, 0 and 1 are the applications, and 2 to 4 are the libraries at positions 0 to 2
            // of the sorted list.
            for (int i = -1; i < (precomSets.Count + libSetList.Count); i++)
            {
                ILMPreCompileSet precom = null;
                TreeNode tn4 = null;
                if (i < 0)
                {
                    // The pool is the precompile set registered under the empty guid.
                    precom = xSvcMgr.PreCompileService.GetPreCompileSet(Guid.Empty);
                    tn4 = new TreeNode("Pool");
                }
                else if (i < precomSets.Count)
                {
                    // With suppression on, unnamed applications get no node. The existing comment
                    // names OnSelectionChanged as the place that must mirror this skip.
                    precom = precomSets[i];
					// Applications with no name are skipped only when internal information is
					// suppressed. OnSelectionChanged skips the same applications when it maps
					// the child indices it derives with GetIndex.
					if (IsUnnamedApplication(precom) && this._suppressInternalInformation)
						continue;
                    tn4 = new TreeNode(xLMmgr.GetApplicationNameByGuid(precom.ApplicationGuid));
                }
                else
                {
                    // A new list is built from the sorted values for each library index.
                    precom = new List<ILMPreCompileSet>(libSetList.Values)[i - precomSets.Count];
                    tn4 = new TreeNode(precom.LibraryPath);
                }
                tn3.Nodes.Add(tn4);

                // Builds the summary text for the context node: guid, namespace, source-library
                // marker, counts and referenced libraries.
                System.IO.StringWriter stwriter = new System.IO.StringWriter();
                IPreCompileContext4 precomNew = precom as IPreCompileContext4;
                String ausgabe = String.Format("Application Guid: {0}", precom.ApplicationGuid);
                stwriter.WriteLine(ausgabe);
                ausgabe = String.Format("Namespace: {0}", precom.Namespace);
                stwriter.WriteLine(ausgabe);

                // The counters cover this set only and are reset for each context node.
                int cntGvls = 0;
                int cntPrgs = 0;
                int cntGvlIo = 0;
                int cntTparamIo = 0;
                int cntIoConfigPous = 0;
                bool bIsSourceLib = false;

                foreach (ISignature sign in precom.SignatureSet)
                {
                    // A single signature that is not a compiled library object is enough to mark
                    // the whole set as a source library.
                    if (!(sign as ISignature6).IsCompiledLibraryObject) bIsSourceLib = true;
                    if (sign.POUType == Operator.GlobalVariableList) ++cntGvls;
                    if (sign.POUType == Operator.Program) ++cntPrgs;

                    // The prefix tests are case-sensitive, so 'GVL_IO' and 'TPARAM_IO' match only
                    // in upper case.
                    if (sign.Name.StartsWith("GVL_IO"))
                    {
                        ++cntGvlIo;
                    }
                    if (sign.Name.StartsWith("TPARAM_IO"))
                    {
                        ++cntTparamIo;
                    }
                    if (sign.HasAttribute("ioconfig_pou"))
                    {
                        ++cntIoConfigPous;
                    }
                }

                if (bIsSourceLib) stwriter.WriteLine("Source Library!");

                List<ISignature> signs = new List<ISignature>(precom.SignatureSet);
                ausgabe = String.Format("Num Signatures: {0}", signs.Count);
                stwriter.WriteLine(ausgabe);
                ausgabe = String.Format("Num GVL: {0}", cntGvls);
                stwriter.WriteLine(ausgabe);
                ausgabe = String.Format("Num PRG: {0}", cntPrgs);
                stwriter.WriteLine(ausgabe);
                ausgabe = String.Format("Num GVLIo: {0}", cntGvlIo);
                stwriter.WriteLine(ausgabe);
                ausgabe = String.Format("Num DUTIo: {0}", cntTparamIo);
                stwriter.WriteLine(ausgabe);
                ausgabe = String.Format("Num IoConfigPOU: {0}", cntIoConfigPous);
                stwriter.WriteLine(ausgabe);
                stwriter.WriteLine("Referenced libraries:");

                // Contexts that can report their own referenced libraries and placeholders list
                // those. Otherwise the path of every library set is listed, whether it is
                // referenced or not.
                if (precomNew != null)
                {
                    IPrecompileLibInfo[] libInfos = precomNew.ReferencedLibraries;
                    ILibraryPlaceholder[] holders = precomNew.ReferencedPlaceholders;
                    foreach (IPrecompileLibInfo libInfo in libInfos)
                    {
                        ausgabe = String.Format("Id = {0} | Name = {1} | PublishSymbols = {2}", libInfo.Identification, libInfo.Namespace, libInfo.PublishSymbols);
                        stwriter.WriteLine(ausgabe);
                    }
                    foreach (ILibraryPlaceholder holder in holders)
                    {
                        // Placeholders of the newer interface also show QualifiedOnlyLocal; the
                        // others show the four common fields.
                        if (holder is ILibraryPlaceholder2)
                        {
                            ausgabe = String.Format("PlaceholderName = {0} | DefaultId = {1} | Name = {2} | PublishSymbols = {3} | QualifiedOnlyLocal = {4}",
                                holder.Name, holder.DefaultLibraryId, holder.Namespace, holder.PublishSymbols, (holder as ILibraryPlaceholder2).QualifiedOnlyLocal);
                            stwriter.WriteLine(ausgabe);
                        }
                        else
                        {
                            ausgabe = String.Format("PlaceholderName = {0} | DefaultId = {1} | Name = {2} | PublishSymbols = {3}",
                                holder.Name, holder.DefaultLibraryId, holder.Namespace, holder.PublishSymbols);
                            stwriter.WriteLine(ausgabe);
                        }
                    }
                }
                else
                {
                    foreach (ILMPreCompileSet libPrecom in APEnvironment.LMServiceProvider.PreCompileService.LibrarySets)
                    {
                        stwriter.WriteLine(libPrecom.LibraryPath);
                    }
                }



                // The context node always has a Tag, so selecting it just shows this summary.
                tn4.Tag = stwriter.ToString();

                TreeNode tn8 = new TreeNode("Signatures");
                tn4.Nodes.Add(tn8);

                List<ISignature> xlist = new List<ISignature>(precom.SignatureSet);
                // Sorted with precom, so sub-signatures get their parent prefix in the key.
                // OnSelectionChanged sorts the same way to find the signature by its child index.
                SortSignatures(xlist, precom);
                foreach (ISignature xsign in xlist)
                {
                    // With suppression on, hidden signatures get no node at all.
                    // OnSelectionChanged removes the same signatures from its list, so the indices
                    // still line up.
                    if (!_suppressInternalInformation || !IsSuppressedSignature(xsign))
                    {
                        TreeNode tn9 = new TreeNode(xsign.OrgName);
                        tn8.Nodes.Add(tn9);
                        // Texts are built eagerly only when internal information is suppressed.
                        // Otherwise Tags stay null and OnSelectionChanged generates the text when
                        // the node is selected.
                        if (_suppressInternalInformation)
                        {
                            tn9.Tag = GenerateSignatureText(xsign, precom);
                        }

                        // Sub-signature nodes come first under a signature, followed by its Code
                        // and Language Model nodes. OnSelectionChanged relies on this: a child
                        // index below the sub-signature count means a sub-signature, and any other
                        // child is matched by its text.
                        List<ISignature> ylist = new List<ISignature>(precom.GetSubSignatureSet(xsign.ObjectGuid));
                        SortSignatures(ylist, precom);
                        foreach (ISignature ysign in ylist)
                        {
                            TreeNode tn10 = new TreeNode(ysign.OrgName);
                            tn9.Nodes.Add(tn10);
                            if (_suppressInternalInformation)
                            {
                                tn10.Tag = GenerateSignatureText(ysign, precom);
                            }
                            // Sub-signatures get Code and Language Model nodes only when they have
                            // a compiled POU.
                            ICompiledPOU cpou = precom.GetCompiledPOU(ysign.ObjectGuid);
                            if (cpou != null)
                            {
                                TreeNode tn11 = new TreeNode("Code");
                                if (_suppressInternalInformation)
                                {
                                    tn11.Tag = GenerateCodeText(cpou, precom, bWithTypes);
                                }
                                tn10.Nodes.Add(tn11);

                                TreeNode tn12 = new TreeNode("Language Model");
                                tn10.Nodes.Add(tn12);
                            }
                        }

                        // The top-level signature's Code node is added after its sub-signatures,
                        // so it follows them in child order.
                        ICompiledPOU cpou2 = precom.GetCompiledPOU(xsign.ObjectGuid);
                        if (cpou2 != null)
                        {
                            TreeNode tn11 = new TreeNode("Code");
                            if (_suppressInternalInformation)
                            {
                                tn11.Tag = GenerateCodeText(cpou2, precom, bWithTypes);
                            }
                            tn9.Nodes.Add(tn11);
                        }

                        // Top-level signatures always get a Language Model node, whether compiled
                        // or not.
                        TreeNode tn12a = new TreeNode("Language Model");
                        tn9.Nodes.Add(tn12a);
                    }
                }
            }

            // Three groups are built: j = 0 compiled applications, j = 1 downloaded reference
            // contexts, j = 2 the context loaded from file. The third is added only when both its
            // object and its name are set; otherwise the loop ends.
            for (int j = 0; j < 3; j++)
            {
                List<ILMCompiledApplicationSet> sets = null;
                if (j == 0)
                {
                    tn3 = new TreeNode("CompileContexts");
                    sets = new List<ILMCompiledApplicationSet>(xSvcMgr.CompileService.CompiledApplicationSets);
                }
                else if (j == 1)
                {
                    tn3 = new TreeNode("ReferenceContexts");
                    sets = new List<ILMCompiledApplicationSet>(xSvcMgr.DownloadedApplicationService.CompiledApplicationSets);
                }
                else if (_sLoadedCompileContext != null && _sLoadedCompileContextName != null)
                {
                    tn3 = new TreeNode(String.Format("Loaded context from: {0}", _sLoadedCompileContextName));
                    // If the loaded object is not an ILMCompiledApplicationSet, the cast gives
                    // null and the foreach below skips it, leaving the group node empty.
                    ILMCompiledApplicationSet precom = _sLoadedCompileContext as ILMCompiledApplicationSet;
                    sets = new List<ILMCompiledApplicationSet>();
                    sets.Add(precom);
                }
                else
                {
                    break;
                }

                // tn3 is reused for each group's node; the precompile group node is already
                // attached to the root.
                tn1.Nodes.Add(tn3);
                foreach (ILMCompiledApplicationSet precom in sets)
                {
                    if (precom != null)
                    {
                        TreeNode tn4 = new TreeNode(xLMmgr.GetApplicationNameByGuid(precom.ApplicationGuid));
						// The data manager dump is appended only when the compile service provides
						// a dumper for this application.
						ILMCompiledApplicationContentDumper aDumper = APEnvironment.LMServiceProvider.CompileService.GetCompiledApplicationContentDumper(precom.ApplicationGuid);
						String stDataManager = aDumper == null ? String.Empty : aDumper.DumpDataManager();
                        // The context node's Tag concatenates the auxiliary information, the task
                        // summary and the data manager dump, in that order.
                        tn4.Tag = DumpAuxiliaryInfo(precom) + DumpTaskReferences(precom) + stDataManager;
                        TreeNode tn5 = new TreeNode("Signatures");

                        tn4.Nodes.Add(tn5);

                        List<ISignature> xlist = new List<ISignature>(precom.SignatureSet);
                        // Sorted without a precompile set, so keys get only the library prefix,
                        // never a parent prefix.
                        SortSignatures(xlist, null);

                        foreach (ISignature sign in xlist)
                        {
                            string displayName = sign.OrgName;
                            // Compiled-context signatures show the library path in their node
                            // text, e.g. 'Lib.FB_A'. The precompile tree above shows only OrgName.
                            if (sign.LibraryPath != null && sign.LibraryPath != String.Empty)
                            {
                                displayName = sign.LibraryPath + "." + displayName;
                            }
                            TreeNode tn6 = new TreeNode(displayName);
                            tn5.Nodes.Add(tn6);
                            if (this._suppressInternalInformation)
                            {
                                tn6.Tag = GenerateSignatureText(sign, precom);
                            }
                            ISignature[] signs = sign.SubSignatures;
                            // Sub-signatures come from the signature itself here and are sorted by
                            // the array overload, which uses the same key rules.
                            SortSignatures(ref signs, null);

                            foreach (ISignature ysign in signs)
                            {
                                TreeNode tn7 = new TreeNode(ysign.OrgName);

                                if (this._suppressInternalInformation)
                                {
                                    tn7.Tag = GenerateSignatureText(ysign, precom);
                                }
                                tn6.Nodes.Add(tn7);

                                // Compiled contexts look POUs up by signature Id, while precompile
                                // sets use the object guid.
                                ICompiledPOU cpou = precom.GetCompiledPOUById(ysign.Id);
                                if (cpou != null)
                                {
                                    TreeNode tn8 = new TreeNode("Code");
                                    if (this._suppressInternalInformation)
                                    {
                                        tn8.Tag = GenerateCodeText(cpou, precom, bWithTypes);
                                    }
                                    tn7.Nodes.Add(tn8);

                                    TreeNode tn9 = new TreeNode("Language Model");
                                    tn7.Nodes.Add(tn9);
                                }
                            }

                            ICompiledPOU cpou1 = precom.GetCompiledPOUById(sign.Id);
                            if (cpou1 != null)
                            {
                                TreeNode tn7 = new TreeNode("Code");
                                if (this._suppressInternalInformation)
                                {
                                    tn7.Tag = GenerateCodeText(cpou1, precom, bWithTypes);
                                }
                                tn6.Nodes.Add(tn7);
                            }

                            TreeNode tn9x = new TreeNode("Language Model");
                            tn6.Nodes.Add(tn9x);
                        }

                        // The context node is attached only after its whole subtree is built.
                        tn3.Nodes.Add(tn4);
                    }
                }

            }


            // Reselects the path captured at the start. An empty path matches no root node and
            // leaves nothing selected.
            SelectNodeByPath(stLastPath);
        }
        #endregion

        /// <summary>
        /// Writes stElement and then, recursively, all its sub-elements one level deeper, with one
        /// tab per level. An element X with two leaves gives 'X has 2 subelements:', then each leaf
        /// on its own line one tab further in. Leaves are written as the bare name. The loop reads
        /// nNum entries from the SubElements array, so both calls must agree on the count.
        /// </summary>
        private void AddSubelements(StringBuilder stb, String stElement, int nIndentation, ICompileContext comcon)
		{
			bool bResolved;
			int nNum = comcon.NumSubElements(String.Empty, stElement, out bResolved);
			string[] subelements = comcon.SubElements(string.Empty, stElement, out bResolved);

			for (int i = 0; i < nIndentation; i ++)
			{
				stb.Append("\t");
			}
			if (nNum == 0)
			{
				stb.AppendFormat("{0}\r\n", stElement, nNum);
			}
			else
			{
				stb.AppendFormat("{0} has {1} subelements:\r\n", stElement, nNum);

				for (int i = 0; i < nNum; i ++)
				{
					AddSubelements(stb, subelements[ i], nIndentation + 1, comcon);
				}
			}
		}

		#region OnUpdateLMBrowser
        // ---------------------------------------------------------------------
        // OnUpdateLMBrowser
        // ---------------------------------------------------------------------
        private void OnUpdateLMBrowser(Object sender, EventArgs e)
        {
            try
            {
                RefillLMBrowser(false, false);
            }
            catch (Exception ex)
            {
                // Errors surface only as a debug assertion. In builds without DEBUG they are
                // dropped, and the tree stays as far as it was rebuilt.
                System.Diagnostics.Debug.Assert(false, ex.ToString());
            }
        }
        #endregion

		private void OnShowVariableInformation(object sender, EventArgs e)
		{
			// The dialog is shown modeless, so the handler returns at once and the dialog stays
			// open beside the view.
			VariableInformationDialog dlg = VariableInformationDialog.ClearedInstance(this);
			dlg.Show();
			dlg.Focus();
			
		}

		private void OnShowVariableInformation2(object sender, EventArgs e)
		{
			// Same as the variable dialog above, but for precompile variable information.
			PreVariableInformationDialog dlg = PreVariableInformationDialog.ClearedInstance();
			dlg.Show();
			dlg.Focus();
		}

		/// <summary>
		/// Opens the cross-reference panel for the name that is selected, or under the caret, in
		/// the text box, resolved in the scope of the last selected signature node. Variables show
		/// the POUs that access them. Other POUs show their callers and declarers, and anything
		/// unresolved ends in an error message.
		/// </summary>
		private void OnShowCrossReferences(Object sender, EventArgs e)
		{
			Guid appGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
			String pouName = "";
			// Without a selection, the identifier around the caret is taken, where letters, digits
			// and '_' count as name characters. In 'x := FB_A.y;' with the caret at index 7, the
			// backward scan stops at the space at 4 and the forward scan at the '.' at 9, giving
			// 'FB_A'. A '.' ends the name, so only one part of a qualified name is taken.
			if (String.IsNullOrEmpty(m_textBox.SelectedText) && !String.IsNullOrEmpty(m_textBox.Text))
			{
				int selectionStart = m_textBox.SelectionStart;

				int selectionNameStart = selectionStart;
				int selectionNameEnd = selectionStart;

				String stText = m_textBox.Text;

				// look for space before line
				for (var i = Math.Min(selectionStart, stText.Length - 1); i >= 0; i--)
				{
					if (Char.IsWhiteSpace(stText[i]) || (!Char.IsLetterOrDigit(stText[i]) && !Object.Equals(stText[i], '_')))
					{
						selectionNameStart = i+1;
						break;
					}
				}

				// look for space after line
				for (var i = selectionStart; i < stText.Length; i++)
				{
					if (Char.IsWhiteSpace(stText[i]) || (!Char.IsLetterOrDigit(stText[i]) && !Object.Equals(stText[i], '_')))
					{
						selectionNameEnd = i;
						break;
					}
				}
				// When the caret sits on a non-name character, the start lands one past the end.
				// Swapping keeps the Substring length non-negative.
				if (selectionNameStart > selectionNameEnd)
				{
					//Swap begin with end
					int tmp = selectionNameEnd;
					selectionNameEnd = selectionNameStart;
					selectionNameStart = tmp;
				}
				// The name is uppercased before parsing and comparison.
				pouName = stText.Substring(selectionNameStart, selectionNameEnd - selectionNameStart).ToUpper();
			}
			else
			{
				// A selection is used as typed, only uppercased and trimmed, so a qualified name
				// such as 'FB_A.Y' can be looked up.
				pouName = m_textBox.SelectedText.ToUpper();
				pouName = pouName.Trim();
			}

			// Requires an earlier selection of a signature node; without one the command does
			// nothing.
			HistoryItem currentNode = _viewedNodesHistory.GetCurrentItem();
			if (currentNode != null)
			{
                ICompileContext11 comcon = currentNode.CompileContext;

				// Precompile signature nodes are recorded with a null compiled context, because
				// precompile sets are not ICompileContext11.
				if (comcon == null)
				{
                    APEnvironment.Engine.MessageService.Error("Cross references cannot be viewed in the Precompile context");
                    return;
				}
                IScope3 scope = comcon.CreateIScope(currentNode.Signature.Id) as IScope3;

				// The expression is typified against the active application, while the scope comes
				// from the context of the selected node.
				IExpression4 expr = typifyCode(pouName, appGuid, currentNode.Signature.Id);

				IVariable3 variable = null;
				ISignature4 signature = null;
				// When the text is the selected function's or method's own name, the signature is
				// taken from the typified expression's SignatureId and no variable is looked up,
				// so the POU branch below runs.
				if (FunctionOrMethodNameSelected(currentNode, pouName))
				{
					var valueExpr = expr as IVariableExpression2;
					signature = comcon.GetSignatureById(valueExpr.SignatureId) as ISignature4;
				}
				else
				{
					variable = expr.GetVariable(scope) as IVariable3;
					signature = expr.GetSignature(scope) as ISignature4;
				}
				if (variable != null)
				{
					ICrossReference[] crossReferences = variable.CrossReferences;
					CrossReferencesModel crossRefPOUs = new CrossReferencesModel("Accessed by POUs");

					foreach (ICrossReference cr in crossReferences)
					{
						// References with CodeId -1 are left out of the list of accessing POUs.
						if (cr.CodeId != -1 )
					    {
					        CrossRefPOU crossRef = new CrossRefPOU(comcon, cr.CodeId);
					        crossRefPOUs.AddCrossRef(crossRef);
					    }
					}
					// The variable details are built from the same typified expression and scope
					// that found the variable.
					VariableInformation variableInfo = new VariableInformation(expr, scope);
					variableInfo.GenerateInformation(comcon);

					CrossReferencePanel crPanel = CrossReferencePanel.ClearedInstance();
					crPanel.InitializeForVariable(this, variableInfo, crossRefPOUs);
					crPanel.Show();
					crPanel.Focus();
				}
				else if (signature != null)
				{
                    CrossReferencesModel callerPOUs = new CrossReferencesModel("Calling POUs");
                    // Callers and declarers are listed by signature id, each entry built together
                    // with the compiled context.
                    foreach (int id in signature.CallerIds)
                    {
                        CrossRefPOU callerPOU = new CrossRefPOU(comcon, id);
                        callerPOUs.AddCrossRef(callerPOU);
                    }

                    CrossReferencesModel declarerPOUs = new CrossReferencesModel("Declaring POUs");
                    foreach (int id in signature.DeclarerIds)
                    {
                        CrossRefPOU declarerPOU = new CrossRefPOU(comcon, id);
                        declarerPOUs.AddCrossRef(declarerPOU);
                    }

                    POUInformation pouInfo = new POUInformation(signature);
                    pouInfo.GenerateInformation(comcon);

					CrossReferencePanel crPanel = CrossReferencePanel.ClearedInstance();
					crPanel.InitializeForPOU(this, pouInfo, callerPOUs, declarerPOUs);
                    crPanel.Show();
                    crPanel.Focus();
				}
				else
				{
                    APEnvironment.Engine.MessageService.Error("Selected text could not be recognized: \"" + pouName + "\""); //$NON-NLS$
				}
			}
		}

		/// <summary>
		/// Compares only the part after the last '.' of the node text, so "FB.Method" matches
		/// "method" in any case. This applies only to functions and methods.
		/// </summary>
		/// <summary>
		/// Parses the text as an expression and typifies it in the scope of the signature.
		/// </summary>
		private static IExpression4 typifyCode(string stCode, Guid appGuid, int nSignatureId)
		{
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stCode, false, false, false, false);
			IExpression expression = ((IParser2)APEnvironment.LanguageModelMgr.CreateParser(scanner)).ParseExpression();
			IExpressionTypifier2 typifier = APEnvironment.LanguageModelMgr.CreateTypifier(appGuid, nSignatureId, false, true) as IExpressionTypifier2;
			// Typification runs only when parsing produced an expression and the typifier supports
			// IExpressionTypifier2. The result is null when the expression is not an IExpression4.
			if (expression != null && typifier != null)
				typifier.TypifyExpression(expression);
			return expression as IExpression4;
		}

		private bool FunctionOrMethodNameSelected(HistoryItem currentNode, string stName )
		{
			// The name arrives uppercased from OnShowCrossReferences, which is why the comparison
			// below ignores case.
			string nodeName = currentNode.NodeName;

			if (nodeName.Contains("."))
			{
				int nLastPeriod = nodeName.LastIndexOf(".");
				nodeName = nodeName.Substring(nLastPeriod + 1);
			}
			// Other POU types always return false, even when the name matches.
			if (currentNode.Signature.POUType == Operator.Method || currentNode.Signature.POUType == Operator.Function)
			{
				if (nodeName.Equals(stName, StringComparison.InvariantCultureIgnoreCase))
					return true;
			}
			return false;
		}

		private void OnRightClickSetSelectionStart(Object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// An existing selection is kept, so that right-clicking it still acts on the
				// selected text.
				if (String.IsNullOrEmpty(m_textBox.SelectedText))
				{
                    int mouseCharIndex = m_textBox.GetCharIndexFromPosition(e.Location);
					((TextBox)sender).SelectionStart = mouseCharIndex;
				}
			}
		}

		public void SelectNodeBySignatureName(String pouName)
		{
			// The name is appended to the parent path of the last selected signature node, so it
			// targets a sibling: '...\Signatures\' plus 'FB_B'.
			string newPath = _viewedNodesHistory.GetCurrentItem().TreeViewPath + pouName;
			SelectNodeByPath(newPath);
		}

		public void SelectNodeByObjectGuid(Guid objectGuid)
		{
			// The tree is rebuilt first, so the path built below refers to current nodes.
			RefillLMBrowser(false, false);

			ICompileContext11 compileContext = null;
            ISignature4 signature = null;
            // Tries three ways to find a compile context that holds a signature for the object. It
            // first uses the application above the object, then the active application, then every
            // application in the project until one matches.
            Guid applicationGuid = GetApplicationGuidContainingObject(objectGuid);

            //Try getting context from the application guid
            if (!GetContextAndSignature(applicationGuid, objectGuid, out compileContext, out signature))
            {
                //try getting context from the active application
                applicationGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
                if (!GetContextAndSignature(applicationGuid, objectGuid, out compileContext, out signature))
                {
                    //try getting the context from all applications
                    foreach (Guid appGuidTemp in GetAllApplicationsInPrimaryProject())
                    {
                        if (GetContextAndSignature(appGuidTemp, objectGuid, out compileContext, out signature))
                        {
                            applicationGuid = appGuidTemp;
                            break;
                        }
                    }
                }
            }

            // After the fallbacks, the outputs are those of the last attempt. A context found
            // without the signature leads to the 'Signature not found' message rather than 'not
            // compiled'.
            if (compileContext == null)
            {
                APEnvironment.Engine.MessageService.Error("Project is not compiled");
                return;
            }

            if (signature == null)
            {
                APEnvironment.Engine.MessageService.Error("Signature not found. Maybe a compile is needed or the signature is not used.");
                return;
            }

            String devAndAppName = GetApplicationAndDeviceName(applicationGuid);
            // The complete POU name is turned into a tree path below 'Signatures'. Matching is
            // exact per segment, so an application node whose text differs from
            // 'Device.Application' stops the selection at 'CompileContexts'.
            String pathInAppCC = CrossReferenceUtils.CreateCompletePOUName(compileContext, signature.Id);
            pathInAppCC = CrossReferenceUtils.ConvertCompletePOUNameToTreePath(pathInAppCC);
            String entirePathCC = "LanguageModel\\CompileContexts\\" + devAndAppName + "\\Signatures\\" + pathInAppCC;

			SelectNodeByPath(entirePathCC);
		}

        private Guid GetApplicationGuidContainingObject(Guid objectGuid)
        {
            // Walks up the object's ancestors and returns the first one whose object type
            // implements IApplicationObject. The object itself is not tested, only its parents.
            // Guid.Empty comes back when no ancestor is an application.
            Guid applicationGuid = Guid.Empty;
            int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, objectGuid);
            System.Diagnostics.Debug.Assert(metaObjectStub != null);
            while (metaObjectStub.ParentObjectGuid != Guid.Empty)
            {
                metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, metaObjectStub.ParentObjectGuid);
                System.Diagnostics.Debug.Assert(metaObjectStub != null);
                if (typeof(IApplicationObject).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    applicationGuid = metaObjectStub.ObjectGuid;
                    break;
                }
            }
            return applicationGuid;
        }

        private bool GetContextAndSignature(Guid appGuid, Guid objectGuid, out ICompileContext11 comcon, out ISignature4 sign)
        {
            // Returns true only when both the context and the signature are found. On false the
            // outputs are still set: the context may be non-null with a null signature, which
            // SelectNodeByObjectGuid uses to tell its two error messages apart.
            bool bContextFound = false;
            comcon = null;
            sign = null; 

            comcon = APEnvironment.LanguageModelMgr.GetCompileContext(appGuid) as ICompileContext11;
            if (comcon != null)
            {
                sign = comcon.GetSignature(objectGuid) as ISignature4;
            }

            if (comcon != null && sign != null)
            {
                bContextFound = true;
            }
            return bContextFound;
        }

        private String GetApplicationAndDeviceName(Guid appGuid)
        {
            // The result is 'Device.Application', e.g. 'PLC1.App'. When the application object
            // cannot be read, both parts stay empty and the result is just '.'.
            String appName = "";
            String devName = "";
            int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            IMetaObject appObject = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, appGuid);
            if (appObject != null)
            {
                appName = appObject.Name;
                devName = GetDeviceNameForApplication(appGuid);
            }

            return devName + "." + appName;
        }

        private String GetDeviceNameForApplication(Guid appGuid)
        {
            // Works like GetApplicationGuidContainingObject, but looks for the nearest ancestor
            // that implements IDeviceObject and returns its name. The result is empty when no such
            // ancestor is found or when it cannot be read.
            String devName = "";
            int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, appGuid);
            System.Diagnostics.Debug.Assert(metaObjectStub != null);
            while (metaObjectStub.ParentObjectGuid != Guid.Empty)
            {
                metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, metaObjectStub.ParentObjectGuid);
                System.Diagnostics.Debug.Assert(metaObjectStub != null);
                if (typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    IMetaObject devObj = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, metaObjectStub.ObjectGuid);
                    if (devObj != null)
                    {
                        devName = devObj.Name;
                    }
                    break;
                }
            }
            return devName;
        }

        private LList<Guid> GetAllApplicationsInPrimaryProject()
        {
            // Checks every object in the primary project and keeps those whose type implements
            // IApplicationObject, in the order the object manager returns them.
            LList<Guid> applicationGuids = new LList<Guid>();
            int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            foreach (Guid metaObjectGuid in APEnvironment.ObjectMgr.GetAllObjects(iProjectHandle))
            {
                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, metaObjectGuid);
                System.Diagnostics.Debug.Assert(metaObjectStub != null);

                if (typeof(IApplicationObject).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    applicationGuids.Add(metaObjectGuid);
                }
            }
            return applicationGuids;
        }

        private void SelectNodeByPath(string stPath)
        {
            // Follows the backslash-separated path from the roots, matching node text exactly and
            // expanding each match. It stops at the first segment without a match and selects the
            // deepest node found, so 'LanguageModel\Missing' selects 'LanguageModel'. If the first
            // segment matches nothing, the selection is left unchanged.
            string[] splitPath = stPath.Split(new char[] { '\\' });

            TreeNodeCollection tnc = m_treeView2.Nodes;
            TreeNode tn = null;
            foreach (string nodeName in splitPath)
            {
                bool bFoundNode = false;

                foreach (TreeNode tnCurrent in tnc)
                {
                    if (tnCurrent.Text == nodeName)
                    {
                        bFoundNode = true;
                        tn = tnCurrent;

                        tn.Expand();

                        tnc = tn.Nodes;
                        break;
                    }
                }

                if (!bFoundNode)
                {
                    break;
                }
            }
            
            if (tn != null)
            {
                // Both caret and selection are set, so that the caret-based handlers and the
                // standard selection agree.
                m_treeView2.CaretNode = tn;
                m_treeView2.SelectedNode = tn;
                tn.EnsureVisible();
            }
        }

        #region Dispose
        // ---------------------------------------------------------------------
        // Dispose
        // ---------------------------------------------------------------------
        protected override void Dispose( bool disposing )
		{
			// Only managed components are disposed, and only when called with disposing true.
			if ( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
        }
        #endregion

        #region Component Designer generated code
        // ---------------------------------------------------------------------
        // Component Designer generated code
        // ---------------------------------------------------------------------
        private bool _suppressInternalInformation = false;

        #region Required Designer variable.

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        #endregion
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.TextBox m_textBox;
        /// <summary>
        /// The tree is docked on the left and the text box fills the rest. OnAfterSelect and
        /// OnSelectionChanged are attached in InitializeComponent.
        /// </summary>
        private PELTELOR.ElreVia.Controls.Controls.TreeViewEx m_treeView2;
        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.m_textBox = new System.Windows.Forms.TextBox();
            this.m_treeView2 = new PELTELOR.ElreVia.Controls.Controls.TreeViewEx();
            this.SuspendLayout();
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(121, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 488);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            // 
            // m_textBox
            // 
            this.m_textBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_textBox.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_textBox.Location = new System.Drawing.Point(124, 0);
            this.m_textBox.Multiline = true;
            this.m_textBox.Name = "m_textBox";
            this.m_textBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.m_textBox.Size = new System.Drawing.Size(324, 488);
            this.m_textBox.TabIndex = 3;
            this.m_textBox.Text = "";
            //  
            // m_treeView2
            // 
            this.m_treeView2.AnchorNode = null;
            this.m_treeView2.CaretNode = null;
            this.m_treeView2.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_treeView2.ImageIndex = -1;
            this.m_treeView2.Location = new System.Drawing.Point(0, 0);
            this.m_treeView2.Name = "m_treeView2";
            this.m_treeView2.SelectedImageIndex = -1;
            this.m_treeView2.SelectedNodes = new TreeNode[0];
            this.m_treeView2.Size = new System.Drawing.Size(121, 488);
            this.m_treeView2.TabIndex = 4;
            this.m_treeView2.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(OnAfterSelect);
            this.m_treeView2.SelectionChanged += new EventHandler(OnSelectionChanged);
            // 
            // LMMBrowser
            // 
            this.Controls.Add(this.m_textBox);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.m_treeView2);
            this.Name = "LMMBrowser";
            this.Size = new System.Drawing.Size(448, 488);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion

        #region IView-Implementation

        public bool CanExecuteStandardCommand( Guid commandGuid )
		{
			// Returns false for every command; ExecuteStandardCommand is empty to match.
			return false;
		}
		public Control Control
		{ 
			get
			{ 
				return this;
			}
		}
		public Control[] Panes
		{ 
			get
			{
				// Tree first, then the text box.
				return new Control[] { m_treeView2, m_textBox };
			}
		}
		public Icon LargeIcon
		{ 
			get
			{
				// The large icon is the same as the small one.
				return this.SmallIcon;
			}
		}
		public String Caption
		{ 
			get
			{ 
				return "Language Model";
			}
		}

		public String Description
		{ 
			get
			{ 
				// The description repeats the caption.
				return this.Caption;
			}
		}
        public DockingPosition DefaultDockingPosition
        {
            get
            {
                return DockingPosition.Border;
            }
        }

		public void ExecuteStandardCommand( Guid commandGuid )
		{
        }

        #endregion

        /// <summary>
        /// Returns the node's position among its parent's children, or -1 when it is not found. The
        /// node must have a parent; OnSelectionChanged only passes nodes at depth two or deeper.
        /// </summary>
        private int GetIndex(TreeNode tn)
        {
            int index = 0;
            bool bFound = false;
            foreach (Object tnCurrent in tn.Parent.Nodes)
            {
                if ((TreeNode)tnCurrent == tn)
                {
                    bFound = true;
                    break;
                }
                index ++;
            }
            if (bFound)
            {
                return index;
            }
            return -1;
        }

		private void OnAfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
            TreeNode node = e.Node;
			// Shows a node's precomputed text. Nodes without a string Tag leave the text box as it
			// is, and OnSelectionChanged fills it for them.
			if (node!=null && node.Tag!=null)
			{
				string strTag = node.Tag as string;
				if (strTag!=null)
				{
					m_textBox.Text = strTag;
				}
			}
		}

        private static bool IsSuppressedSignature(ISignature xsign)
        {
            // Signatures are hidden when their name contains '__', when they carry the generated
            // or reference-context flag, when their name is 'VERSION', starts with an
            // IO-configuration prefix, or when Name starts with '_IMPLICIT'. RefillLMBrowser and
            // OnSelectionChanged must use this same test so that the child indices match.
            return xsign.OrgName.Contains("__") ||
                   xsign.GetFlag(SignatureFlag.Generated) ||
                   xsign.GetFlag(SignatureFlag.ReferenceContext) ||
                   xsign.OrgName == "VERSION" ||
                   xsign.OrgName.StartsWith("GVL_Io_") ||
                   xsign.OrgName.StartsWith("IoConfig_") ||
                   xsign.Name.StartsWith("_IMPLICIT");
        }

        private static bool IsUnnamedApplication(ILMPreCompileSet precom)
        {
            // True when the manager reports no name for the application. Used as the RemoveAll
            // predicate in OnSelectionChanged and to skip the same sets in RefillLMBrowser.
            return String.IsNullOrEmpty(APEnvironment.LanguageModelMgr.GetApplicationNameByGuid(precom.ApplicationGuid));
        }

        private static string GetSearchName(ISignature sign)
        {
            // The library check comes first: library Lib gives 'Lib.FB_A', an internal pool object
            // gives '@pool.FB_A', and anything else the plain OrgName.
            if (!String.IsNullOrEmpty(sign.LibraryPath))
            {
                return sign.LibraryPath + "." + sign.OrgName;
            }
            if (sign.GetFlag(SignatureFlag.InternalPoolObject))
            {
                return "@pool." + sign.OrgName;
            }
            return sign.OrgName;
        }

        /// <summary>
        /// Returns the checksum attribute of the signature that declares the given user-defined type.
        /// </summary>
        private string GetUserdefChecksum(ICompileContext11 comcon, IUserdefType2 type, ISignature sign)
		{
            // Resolves the type name in the scope of sign, as DumpSignature does for its CRC note,
            // and returns empty when nothing is found.
            ISignature[] signatures = (comcon.CreateIScope(sign.Id) as IScope3).FindSignature(type.NameExpression);
            if (signatures != null && signatures.Length != 0)
            {
                return (signatures[0] as ISignature4).GetAttributeValue(CompileAttributes.ATTRIBUTE_SIGNATURE_CRC);
            }

			return String.Empty;
        }

        #region OnSelectionChanged
        // ---------------------------------------------------------------------
        // OnSelectionChanged
        // ---------------------------------------------------------------------
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            // Maps the caret node back to its data by depth and sibling index. The path from the
            // root runs [0] LanguageModel, [1] group, [2] context, [3] Signatures, [4] signature,
            // [5] sub-signature or Code/Language Model, [6] child of a sub-signature. Nodes with a
            // string Tag just show it; untagged nodes get their text generated here.
            try
            {
                if (sender == m_treeView2)
                {
                    if (m_treeView2.CaretNode != null)
                    {
                        TreeNode xNode = m_treeView2.CaretNode;
                        if (xNode != null && xNode.Tag != null)
                        {
                            string strTag = xNode.Tag as string;
                            if (strTag != null)
                            {
                                m_textBox.Text = strTag;
                            }
                        }

                        // Untagged nodes are filled here on demand. The path list is built root
                        // first by inserting each parent at the front.
                        if (xNode != null && xNode.Tag == null)
                        {
                            ArrayList nodes = new ArrayList();
                            for (TreeNode currentNode = xNode; currentNode != null; currentNode = currentNode.Parent)
                            {
                                nodes.Insert(0, currentNode);
                            }

                            // A root node alone has no context to resolve.
                            if (nodes.Count < 2)
                                return;
                            TreeNode tn0 = nodes[0] as TreeNode;
                            TreeNode tn1 = nodes[1] as TreeNode;
                            ILMServiceProvider2 xSvcMgr = APEnvironment.LMServiceProvider;

                            ILMPouSet comcon = null;

                            int nIndex = -1;

                            if (nodes.Count > 2)
                            {
                                TreeNode tn2 = nodes[2] as TreeNode;
                                // The index of the context node among its siblings selects the
                                // context. The lists are rebuilt from the services now, so they
                                // must still match the tree.
                                nIndex = GetIndex(tn2);

                                if (nIndex < 0)
                                    return;

                                if (tn1.Text == "PrecompileContexts")
                                {
                                    List<ILMPreCompileSet> precomSets = new List<ILMPreCompileSet>(xSvcMgr.PreCompileService.PrecompileSets);
                                    // Unnamed applications are removed exactly when
                                    // RefillLMBrowser skipped them, which keeps the indices
                                    // aligned.
                                    if (_suppressInternalInformation)
                                    {
                                        precomSets.RemoveAll(IsUnnamedApplication);
                                    }
                                    List<ILMPreCompileSet> libSets = new List<ILMPreCompileSet>(xSvcMgr.PreCompileService.LibrarySets);

                                    SortedList<String, ILMPreCompileSet> precomSetList = new SortedList<string, ILMPreCompileSet>();
                                    foreach (ILMPreCompileSet libSet in libSets)
                                    {
                                        IPreCompileContext xPrec = (IPreCompileContext)libSet;
                                        precomSetList.Add(xPrec.LibraryPath, (ILMPreCompileSet)xPrec);
                                    }
     
                                    // Index 0 is the pool node, and the rest are shifted by one.
                                    // With 2 application sets and 3 libraries, child index 4
                                    // becomes 3, which is past the 2 applications and so picks
                                    // library 1 in path order.
                                    if (nIndex == 0)
                                    {
                                        comcon = xSvcMgr.PreCompileService.GetPreCompileSet(Guid.Empty);
                                    }
                                    else
                                    {
                                        --nIndex;
                                        if (nIndex < precomSets.Count)
                                        {
                                            comcon = precomSets[nIndex];
                                        }
                                        else if (nIndex < precomSets.Count + libSets.Count)
                                        {
                                            // Libraries are taken in library-path order, as in the
                                            // tree.
                                            comcon = precomSetList.Values[nIndex - precomSets.Count];
                                        }
                                    }
                                }
                                else if (tn1.Text == "CompileContexts")
                                {
                                    // The compiled and reference groups map the index straight
                                    // onto the service's list. Indices past its end leave comcon
                                    // null.
                                    List<ILMCompiledApplicationSet> compSets = new List<ILMCompiledApplicationSet>(xSvcMgr.CompileService.CompiledApplicationSets);
                                    if (nIndex < compSets.Count)
                                    {
                                        comcon = compSets[nIndex];
                                    }
                                }
                                else if (tn1.Text == "ReferenceContexts")
                                {
                                    List<ILMCompiledApplicationSet> compSets = new List<ILMCompiledApplicationSet>(xSvcMgr.DownloadedApplicationService.CompiledApplicationSets);
                                    if (nIndex < compSets.Count)
                                    {
                                        comcon = compSets[nIndex];
                                    }
                                }

                                // Nodes of the group loaded from file match no branch here, so
                                // below the context level they only show text stored in their
                                // Tags.
                                if (comcon == null)
                                    return;
                            }

                            // Four levels means the Signatures node of a compiled context that can
                            // dump its contents. It shows the code and data checksums, signatures
                            // with the OnlineChanged flag and each signature's online-change
                            // variables, followed by the data manager dump.
                            if (nodes.Count == 4 && comcon is ILMCompiledApplicationSet && comcon is ILMCompiledApplicationContentDumper)
                            {
                                ILMCompiledApplicationSet compSet = comcon as ILMCompiledApplicationSet;
                                StringBuilder sb = new StringBuilder();
                                sb.AppendFormat("CodeId: {0}", compSet.CheckSumCode);
                                sb.AppendLine();
                                sb.AppendFormat("DataId: {0}", compSet.CheckSumData);
                                sb.AppendLine();
                                foreach (ISignature signature in comcon.SignatureSet)
                                {
                                    // The 'Changed Variables' heading is written once per
                                    // signature, before its first flagged variable.
                                    bool bFoundVariableWithFlags = false;

                                    string displayName = signature.OrgName;
                                    ISignature parentSign = compSet.GetSignatureById(signature.ParentSignatureId);
                                    if (parentSign != null)
                                    {
                                        displayName = parentSign.OrgName + "." + displayName;
                                    }
                                    // Here the library is appended as '@Lib', unlike the tree,
                                    // which prefixes it as 'Lib.'.
                                    if (signature.LibraryPath != null)
                                    {
                                        displayName = displayName + "@" + signature.LibraryPath;
                                    }
                                    if (signature.GetFlag(SignatureFlag.OnlineChanged))
                                    {
                                        sb.AppendFormat("Signature: {0}, Online Changed", displayName);
                                        sb.AppendLine();
                                    }

                                    foreach (IVariable variable in signature.All)
                                    {
                                        if (!bFoundVariableWithFlags)
                                        {
                                            if (variable.GetFlag(VarFlag.OnlineChangedCopy) || variable.GetFlag(VarFlag.OnlineChangedInit) ||
                                                variable.GetFlag(VarFlag.VirtualFunctionTableOnlineChange))
                                            {
                                                sb.AppendFormat("Signature: {0} Changed Variables:", displayName);
                                                sb.AppendLine();
                                                bFoundVariableWithFlags = true;
                                            }
                                        }

                                        if (variable.GetFlag(VarFlag.OnlineChangedCopy))
                                        {
                                            sb.AppendLine(String.Format("Var {0} OnlChangeCopy", variable.OrgName));
                                        }
                                        if (variable.GetFlag(VarFlag.OnlineChangedInit))
                                        {
                                            sb.AppendLine(String.Format("Var {0} OnlChangeInit", variable.OrgName));
                                        }
                                        if (variable.GetFlag(VarFlag.VirtualFunctionTableOnlineChange))
                                        {
                                            sb.AppendLine(String.Format("Var {0} OnlChangeVFInit", variable.OrgName));
                                        }
                                    }
                                }
                                m_textBox.Text = sb.ToString();
                                m_textBox.Text += (comcon as ILMCompiledApplicationContentDumper).DumpDataManager();
                            }

                            // Everything below needs a signature node, which means at least five
                            // levels, under LanguageModel and Signatures, with a resolved context.
                            if (nodes.Count < 5)
                                return;
                            TreeNode tn3 = nodes[3] as TreeNode;
                            TreeNode tn4 = nodes[4] as TreeNode;

                            if (tn0.Text != "LanguageModel")
                                return;
                            if (tn3.Text != "Signatures")
                                return;
                            if (comcon == null)
                                return;

                            ILMCompiledApplicationSet comcon1 = comcon as ILMCompiledApplicationSet;
                            ILMPreCompileSet comcon2 = comcon as ILMPreCompileSet;

                            // The signature list is sorted and filtered as in RefillLMBrowser, with the
                            // same SortSignatures and IsSuppressedSignature, so that the child index of
                            // the tree node points at the same signature.
                            List<ISignature> signs = new List<ISignature>(comcon.SignatureSet);
                            SortSignatures(signs, comcon as ILMPreCompileSet);
                            // The filter is applied only to precompile sets, because
                            // RefillLMBrowser filters only those; every compiled-context signature
                            // is shown.
                            if (_suppressInternalInformation && comcon2 != null)
                            {
                                signs.RemoveAll(IsSuppressedSignature);
                            }

                            nIndex = GetIndex(tn4);

                            if (nIndex < 0)
                                return;

                            // nIndex is a position among the sibling nodes. Signatures hidden
                            // while the tree was built are removed from signs above, so the
                            // positions line up.
                            ISignature s0 = signs[nIndex];

                            // Recorded before the text is built. For precompile sets the context
                            // part is null, which OnShowCrossReferences reports as unsupported.
                            _viewedNodesHistory.Visited(new HistoryItem(tn4, comcon1 as ICompileContext11, s0 as ISignature4));

                            //Ausgabe
                            if (nodes.Count == 5)
                            {
                                // Five levels is the signature node itself, so its full dump is
                                // shown.
                                m_textBox.Text = GenerateSignatureText(s0, comcon);
                            }
                            else
                            {
                                // A signature with two sub-signatures and a compiled POU has the
                                // children [sub 0, sub 1, Code, Language Model]. Index 1 picks a
                                // sub-signature, while index 2 falls through to the text check for
                                // Code.
                                TreeNode tn5 = nodes[5] as TreeNode;
                                nIndex = GetIndex(tn5);

                                if (nIndex < 0)
                                    return;

                                List<ISignature> lsubsigns;
                                if (comcon is ILMCompiledApplicationSet)
                                {
                                    // Compiled contexts take sub-signatures from the signature,
                                    // and precompile sets take them from the set by object guid,
                                    // as the tree does.
                                    lsubsigns = new List<ISignature>(s0.SubSignatures);
                                }
                                else
                                {
                                    lsubsigns = new List<ISignature>((comcon as ILMPreCompileSet).GetSubSignatureSet(s0.ObjectGuid));
                                }
                                SortSignatures(lsubsigns, comcon as ILMPreCompileSet);

                                if (nIndex < lsubsigns.Count)
                                {
                                    ISignature subsign = lsubsigns[nIndex];
                                    // Six levels is the sub-signature itself; deeper nodes are its
                                    // Code or Language Model child.
                                    if (nodes.Count == 6)
                                    {
                                        m_textBox.Text = GenerateSignatureText(lsubsigns[nIndex], comcon);
                                    }
                                    else if (xNode.Text == "Language Model")
                                    {
                                        if (comcon1 != null)
                                        {
                                            m_textBox.Text = GenerateLanguageModelText(subsign, comcon1);
                                        }
                                        else
                                        {
                                            m_textBox.Text = GenerateLanguageModelText(subsign, comcon2);
                                        }
                                    }
                                    else
                                    {
                                        // Compiled contexts look the POU up by id and precompile
                                        // sets by object guid; types are never included here.
                                        ICompiledPOU cpou = null;
                                        if (comcon1 != null)
                                        {
                                            cpou = comcon1.GetCompiledPOUById(subsign.Id);
                                            m_textBox.Text = GenerateCodeText(cpou, comcon1, false);
                                        }
                                        else
                                        {
                                            cpou = comcon2.GetCompiledPOU(subsign.ObjectGuid);
                                            m_textBox.Text = GenerateCodeText(cpou, comcon2, false);
                                        }
                                    }
                                }
                                else if (tn5.Text == "Code")
                                {
                                    ICompiledPOU cpou = null;
                                    if (comcon1 != null)
                                    {
                                        cpou = comcon1.GetCompiledPOUById(s0.Id);
                                        m_textBox.Text = GenerateCodeText(cpou, comcon1, false);
                                    }
                                    else
                                    {
                                        cpou = comcon2.GetCompiledPOU(s0.ObjectGuid);
                                        m_textBox.Text = GenerateCodeText(cpou, comcon2, false);
                                    }
                                }
                                else if (tn5.Text == "Language Model")
                                {
                                    if (comcon1 != null)
                                    {
                                        m_textBox.Text = GenerateLanguageModelText(s0, comcon1);
                                    }
                                    else
                                    {
                                        m_textBox.Text = GenerateLanguageModelText(s0, comcon2);
                                    }
                                }

                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // On failure, the exception text replaces the Tag of a caret node that already has
                // one, so it appears the next time that node is selected. Untagged nodes are left
                // as they are.
                if (sender == m_treeView2)
                {
                    if (m_treeView2.CaretNode != null)
                    {
                        TreeNode xNode = m_treeView2.CaretNode;
                        if (xNode != null && xNode.Tag != null)
                        {
                            xNode.Tag = ex.ToString();
                        }
                    }
                }
            }
        }
        #endregion

        #region SmallIcon, PossibleDockingPositions
        // ---------------------------------------------------------------------
        // SmallIcon, PossibleDockingPositions
        // ---------------------------------------------------------------------
        public Icon SmallIcon
		{ 
			get
			{
				// The icon is loaded from an embedded resource through the engine's resource
				// manager, relative to this type.
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CodeSpy.Resources.LanguageModel.ico");
			}	
		}

        public DockingPosition PossibleDockingPositions
        {
            get
            {
                // Every docking position is allowed; DefaultDockingPosition picks Border.
                return DockingPosition.Left | DockingPosition.Right | DockingPosition.Top | DockingPosition.Bottom | DockingPosition.Float | DockingPosition.Border;
            }
        }
		#endregion

		/// <summary>
		/// Same extension as the load command's filter, with a different label.
		/// </summary>
		private const string ComContextFileFilter = "CompileInfos (*.compileinfo)|*.compileinfo";

		/// <summary>
		/// Compares two compile-info files chosen together in one dialog, using options from
		/// CompileInfoDiffOptionsDialog, and writes the result into the text box. A primary project
		/// and exactly two files are required. The first and second entries of FileNames become the
		/// two sides.
		/// </summary>
		private void OnCompareCompileInfos (Object sender, EventArgs e)
		{
			if( APEnvironment.Engine.Projects.PrimaryProject == null )
			{
				APEnvironment.Engine.MessageService.Error("Primary Project necessary");
				return;
			}
			try
			{
				OpenFileDialog xOfd = new OpenFileDialog();
				xOfd.Filter = LMMBrowser.ComContextFileFilter;
				xOfd.Multiselect = true;

				if( xOfd.ShowDialog( this ) == DialogResult.OK )
				{
					// Any other number of files ends with an error, and nothing is loaded.
					if( xOfd.FileNames.Length != 2 )
					{
						APEnvironment.Engine.MessageService.Error("Two files necessary");
						return;
					}
					Cursor = Cursors.WaitCursor;
					try
					{
						CompileInfoDiffOptionsDialog compileInfoDiffOptionsDialog = new CompileInfoDiffOptionsDialog();
						// Cancelling the options dialog ends the command without loading either
						// file.
						if (DialogResult.OK == compileInfoDiffOptionsDialog.ShowDialog(this))
						{
                            bool bNew;
                            IArchiveReader pReader0 = CreateArchiveReader(new FileStream(xOfd.FileNames[0], FileMode.Open, FileAccess.Read), out bNew);
							pReader0.Initialize(xOfd.FileNames[0]);
							pReader0.ThrowIfTypeIsMissing = true;
							// Both archives must load as compiled application sets. A failed cast
							// or a null reader throws, and the outer catch reports it.
							ILMCompiledApplicationSet xCA0 = (ILMCompiledApplicationSet) pReader0.Load();
							
							IArchiveReader pReader1 = CreateArchiveReader(new FileStream(xOfd.FileNames[1], FileMode.Open, FileAccess.Read), out bNew);
							pReader1.Initialize(xOfd.FileNames[1]);
							pReader1.ThrowIfTypeIsMissing = true;
							ILMCompiledApplicationSet xCA1 = (ILMCompiledApplicationSet) pReader1.Load();
	
							CompileContextComparison comparator = new CompileContextComparison(
								xCA0,xOfd.FileNames[0],xCA1,xOfd.FileNames[1], compileInfoDiffOptionsDialog.CompileInfoDiffOptions);
							// The comparison text replaces whatever the text box showed; no tree
							// node is changed.
							m_textBox.Text = comparator.Compare();
						}
					}
					finally
					{
						Cursor = Cursors.Default;
					}
				}
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
		}

		/// <summary>
		/// Makes the right-clicked node the caret node. Update preserves that node across its
		/// refill, and the other handlers read it.
		/// </summary>
		private void OnRightClickUpdateCaretNode(Object sender, TreeNodeMouseClickEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				TreeViewEx treeView = (TreeViewEx) sender;
				treeView.CaretNode = e.Node;
			}
		}

		/// <summary>
		/// The loaded compile context that RefillLMBrowser shows as the third group.
		/// OnLoadCompileContext sets it together with its file name.
		/// </summary>
		public ICompileContext _sLoadedCompileContext;
		private String _sLoadedCompileContextName;

		
		#region OnCallStackClick
		/// <summary>
		/// Here the selected node means the caret node, as in the rest of this view.
		/// </summary>
		private TreeNode GetSelectedNode()
		{
			return m_treeView2.CaretNode;
		}

		/// <summary>
		/// Shows the call stack dialog modally and stores its text under a root-level 'Callstacks'
		/// node, one child per application name. The dialog result is not checked, so the current
		/// Application and CallStack are taken however the dialog was closed.
		/// </summary>
		private void OnCallStackClick(Object sender, EventArgs e)
        {
            try
            {
                CallstackDialog dlg = new CallstackDialog();

                dlg.ShowDialog(this);

                // The group sits beside LanguageModel at root level. RefillLMBrowser clears all
                // roots, so the group is gone after an update until this command runs again.
                TreeNode tnCallstacks = null;
                foreach (TreeNode tn in m_treeView2.Nodes)
                {
                    if (tn.Text == "Callstacks")
                    {
                        tnCallstacks = tn;
                        break;
                    }
                }
                if (tnCallstacks == null)
                {
                    tnCallstacks = new TreeNode("Callstacks");
                    m_treeView2.Nodes.Add(tnCallstacks);
                }

                bool bAlreadyExists = false;
                // An existing child for the same application gets the new text. The loop does not
                // stop at the first match, so every child with that text is updated.
                foreach (TreeNode tn in tnCallstacks.Nodes)
                {
                    if (tn.Text == dlg.Application)
                    {
                        tn.Tag = dlg.CallStack;
                        bAlreadyExists = true;
                    }
                }
                if (!bAlreadyExists)
                {
                    TreeNode newTreeNode = new TreeNode(dlg.Application);
                    newTreeNode.Tag = dlg.CallStack;
                    tnCallstacks.Nodes.Add(newTreeNode);
                }
            }
            catch (Exception ex)
            {
                // Errors appear only as a debug assertion.
                System.Diagnostics.Debug.Assert(false, ex.ToString());
            }
        }
        #endregion
        /// <summary>
        /// Builds the precompile code text; when a dump object is set, it decides. Otherwise the
        /// result is empty for POUs without access, 'NULL!!!' when there is no parse tree, or else
        /// the parse tree's own text. bWithTypes matters only to the dump object.
        /// </summary>
        public virtual string GenerateCodeText(ICompiledPOU cpou, ILMPreCompileSet comcon, bool bWithTypes)
        {
            if (_browse != null)
            {
                return _browse.GenerateCodeText(cpou, (IPreCompileContext)comcon, bWithTypes);
            }

            if (!(cpou is ICompiledPOU8) || (cpou as ICompiledPOU8).NoAccess)
            {
                return "";
            }
            if (cpou.ParseTree == null)
            {
                return "NULL!!!";
            }
            return cpou.ParseTree.ToString();
        }

        /// <summary>
        /// Builds the compiled code text: an optional TopLevel line, the callees with their
        /// online-change state, the callers, every access to this POU's variables, and finally the
        /// context's code dump. Each list numbers its entries from 0.
        /// </summary>
        public virtual string GenerateCodeText(ICompiledPOU cpou, ILMCompiledApplicationSet comcon, bool bWithTypes)
        {
            if (_browse != null)
            {
                return _browse.GenerateCodeText(cpou, (ICompileContext)comcon, bWithTypes);
            }

            string stValue = string.Empty;

            ISignature sign = comcon.GetSignatureById(cpou.SignatureId);
            ISignature signparent = sign;

            // For a nested signature the parent is looked up. signparent moves to the parent only
            // when the nested one is named '__MAIN', so a main body reports its owner's lists
            // while other nested POUs report their own.
            if (sign != null && sign.ParentSignatureId != -1)
            {
                sign = comcon.GetSignatureById(sign.ParentSignatureId);

                if (signparent.Name.Equals("__MAIN"))
                {
                    signparent = sign;
                }
            }

            // TopLevel is printed when either the compiled POU or the chosen signature carries the
            // flag. POUs without access get only this line.
            if (cpou.GetFlag(CompiledPOUFlags.TopLevel) || (signparent != null && signparent.GetFlag(SignatureFlag.TopLevel)))
            {
                stValue = "TopLevel\r\n";
            }

            if (!(cpou is ICompiledPOU8) || (cpou as ICompiledPOU8).NoAccess)
            {
                return stValue;
            }

            StringBuilder stbUses = new StringBuilder();
            stbUses.AppendFormat("{0} called functions:\r\n", signparent.CalleeIds.Length);
            int i = 0;
            foreach (int id in signparent.CalleeIds)
            {
                ISignature calleesign = comcon.GetSignatureById(id);
                ISignature calleeparentsign = null;
                if (calleesign != null)
                {
                    calleeparentsign = comcon.GetSignatureById(calleesign.ParentSignatureId);

                    String name = calleesign.OrgName;
                    if (calleeparentsign != null)
                    {
                        name = calleeparentsign.OrgName + "." + name;
                    }
                    // Callee names read 'Parent.Name@Lib', followed by 'changed' or 'not changed'
                    // according to the OnlineChanged flag, which is read through ISignature5.
                    if (calleesign.LibraryPath != null)
                    {
                        name = name + "@" + calleesign.LibraryPath;
                    }

                    string stChanged = "not changed";
                    if ((calleesign as ISignature5).GetFlag(SignatureFlag.OnlineChanged))
                    {
                        stChanged = "changed";
                    }
                    stbUses.AppendFormat("{0}:\t{1},\t{2}\r\n", i++, name, stChanged);
                }
            }

            StringBuilder stbUsed = new StringBuilder();
            stbUsed.AppendFormat("Called by {0} functions:\r\n", signparent.CallerIds.Length);
            i = 0;
            foreach (int id in signparent.CallerIds)
            {
                ISignature callersign = comcon.GetSignatureById(id);
                ISignature callerparentsign = null;
                if (callersign != null)
                {
                    callerparentsign = comcon.GetSignatureById(callersign.ParentSignatureId);

                    String name = callersign.OrgName;
                    if (callerparentsign != null)
                    {
                        name = callerparentsign.OrgName + "." + name;
                    }
                    if (callersign.LibraryPath != null)
                    {
                        name = callersign.LibraryPath + "@" + name;
                    }
                    stbUsed.AppendFormat("{0}:\t{1}\r\n", i++, name);
                }
            }

            // reference information
            foreach (IVariable xVar in signparent.All)
            {
                // For every cross reference of every variable, the code positions inside the
                // referencing POU are listed with their access kind, one line per position, e.g.
                // 'Access in PRG_A to variable x:' followed by the access value.
                foreach (ICrossReference xCrossRef in xVar.CrossReferences)
                {
                    IList<ICodePosition> pl = ((comcon as ICompileContext10).GetReferencePositionsOfPOUEx(xCrossRef.CodeId, signparent.Id, xVar.Id));
                    ISignature signRefingPou = comcon.GetSignatureById(xCrossRef.CodeId);

                    for (int k = 0; k < pl.Count; ++k)
                    {
                        ICodePosition cp = pl[k];
                        stbUsed.AppendFormat("Access in {0} to variable {1}:\t{2}\r\n", signRefingPou.OrgName, xVar.OrgName, cp.Access.ToString());
                    }
                }
            }
            // The context's own code dump comes last, after the callee and caller lists.
            return stValue + stbUses.ToString() + stbUsed.ToString() + (comcon as ICompileContext).DumpCode(cpou);
        }

        /// <summary>
        /// Setting a dump object makes both GenerateCodeText overloads delegate to it; setting null
        /// restores the built-in text.
        /// </summary>
        public ILMBrowserDumpFromCodeSpy BrowserDump
        {
            get
            {
                return _browse;
            }
            set
            {
                _browse = value;
            }
        }
	}
	#endregion
}
