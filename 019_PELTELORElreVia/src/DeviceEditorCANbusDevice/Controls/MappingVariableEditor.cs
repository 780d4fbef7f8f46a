#region Using directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.Utilities;

#endregion

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls
{
    /// <summary>
    /// Cell editor for picking a variable in the mapping table. Suggestions are narrowed to type
    /// classes compatible with the edited object-dictionary entry.
    /// </summary>
    internal class MappingVariableEditor :
        ITreeTableViewEditor
    {
        #region private field
        private int _nProjectHandle = 0;
        private Guid _appGuid = Guid.Empty;
        private readonly IConnector _con;

        /// <summary>
        /// Currently used IntelliSense filter of data types, which is often set.
        /// </summary>
        private TypeClass[] _currentFilterDataTypes = null;

        /// <summary>
        /// Cache of filter results per data type.
        /// </summary>
        private readonly Dictionary<string, bool> _dtCache = new Dictionary<string, bool>();

        /// <summary>
        /// Callback method for CreateVariablesInputAssistantCategory().
        /// </summary>
        /// <param name="pcc">Default PreCompileContext</param>
        /// <param name="signature">ISignature</param>
        /// <param name="variable">IVariable</param>
        /// <param name="signatureTopLevel">Top most signature (e.g. the instance where editing occurs)</param>
        /// <param name="signatureCurrent">Current signature</param>
        /// <returns>If it returns "true", variable is shown in input assistant, otherwise it will be filtered</returns>
        private bool OnInputAssistantCallback(IPreCompileContext pcc, ISignature signature, IVariable variable,
                                              ISignature signatureTopLevel, ISignature signatureCurrent)
        {
            // No namespaces should be returned.
            if (!string.IsNullOrEmpty(pcc.Namespace))
                return false;
            // Hide internal monitoring variables
            if (variable.GetFlag(VarFlag.Disabled))
                return false;
            // Constants and variables flagged OnlyInRetain are not offered.
            if (variable.GetFlag(VarFlag.Constant) ||
                variable.GetFlag(VarFlag.OnlyInRetain))
                return false;
            // Properties are not relevant here
            if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                return false;
            // We do not want to map pointers in the mapping dialog.
            if (variable.Type.Class == TypeClass.Pointer)
                return false;

            return true;
        }

        #endregion

        #region Public

        #region Properties

        /// <summary>
        /// Input assistant categories used by the editor.
        /// </summary>
        internal IInputAssistantCategory[] InputAssistantCategories
        {
            get
            {
                // Captures the filter of the current edit. Every call builds a new category with
                // that snapshot.
                TypeClass[] filterDataTypes = _currentFilterDataTypes;

                IInputAssistantCategory[] ret = new IInputAssistantCategory[1];

                // Variable category
                IVariablesInputAssistantCategory2 var = APEnvironment.CreateVariablesInputAssistantCategory() as IVariablesInputAssistantCategory2;

                // If the created category is not an IVariablesInputAssistantCategory2, the
                // returned array still has one element, and that element is null.
                if (var != null)
                {
                    var.CallbackVariable = OnInputAssistantCallback;
                    var.typeClasses = filterDataTypes;
                    ret[0] = var;
                }
                return ret;
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Creates a new MappingVariableEditor for the specified connector.
        /// </summary>
        internal MappingVariableEditor(IConnector con)
        {
            this._con = con;
        }

        #region ITreeTableViewEditor Members

        /// <summary>
        /// Begins editing in a cell.
        /// </summary>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            TreeTableView view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            IconLabelTreeTableViewCellData data = node.CellValues[nColumnIndex] as IconLabelTreeTableViewCellData;
            string text = data?.Label as string;
            Panel panel = new Panel();
            panel.GotFocus += new EventHandler(this.OnPanelGotFocus);

            if (view.Columns.Count > 0)
            {
                // Bounds are only set when the view has columns. The button and editor sizes below
                // are derived from whatever the panel bounds are.
                panel.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
            }

            Button button = new Button();
            button.FlatStyle = FlatStyle.System;
            button.Text = "...";
            // The button is 24 px wide and pinned to the right edge, and the editor fills the
            // rest. For example, a 200 px wide panel puts the button at x=176 and makes the editor
            // 176 px wide.
            button.Size = new Size(24, panel.Bounds.Height);
            button.Location = new Point(panel.Bounds.Width - button.Size.Width, 0);
            button.Font = view.Font;
            button.Click += new EventHandler(this.OnButtonClick);

            // Get the TypeClass which should be accepted in the IntelliSense menu:
            ODNode odNode = node.View.GetModelNode(node) as ODNode;
            // The filter comes from the data type of the edited dictionary entry. For anything
            // that is not an ISimpleObject it is null, and every item is offered.
            if (odNode?.ItemData is ISimpleObject)
            {
                _currentFilterDataTypes = ((odNode.ItemData as ISimpleObject).DataType).GetCompatibleTypeClass();
            }
            else
            {
                _currentFilterDataTypes = null;
            }
            // Cached results depend on the filter, so they must not carry over from a previous
            // edit.
            _dtCache.Clear();

            IDeviceObject device = this._con.GetDeviceObject();
            // If the device is missing or the lookup throws, the handle stays -1 and _appGuid
            // keeps the value from an earlier edit.
            _nProjectHandle = -1;

            if (device != null)
            {
                try
                {
                    // PLC device of the CANbus slave node
                    IDeviceObject plcDev = DeviceObjectHelper.GetPLCDevice(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid);

                    _appGuid = DeviceObjectHelper.GetIoApplicationGuid(plcDev);
                    _nProjectHandle = plcDev.MetaObject.ProjectHandle;

                }
                catch { }
            }

            ISingleLineIECTextEditor8 editor = APEnvironment.CreateSingleLineIECTextEditor();
            Debug.Assert(editor != null);

            editor.InputAssistantCategories = InputAssistantCategories;
            editor.InputAssistantGuid = _appGuid;
            editor.BackColor = view.BackColor;
            editor.Bounds = new Rectangle(0, 0, panel.Bounds.Width - button.Bounds.Width, panel.Bounds.Height);
            editor.Font = view.Font;
            editor.ForeColor = view.ForeColor;
            // When editing starts from a typed character, that character replaces the old text.
            // Otherwise the existing label is shown, or an empty string if the label is null.
            editor.Text = cImmediate != '\0' ? cImmediate.ToString() : text??string.Empty;
            editor.ConsiderIntelliSenseOptions = true;
            editor.SetIntelliSenseItemsCallback(this.EditorIntelliSenseItemsCallback);

            // Selecting all lets the next keystroke overwrite the old text. After a typed start
            // character, the caret goes just behind it.
            if (cImmediate == '\0')
                editor.SelectAll();
            else
                editor.Select(1, 0);

            // The editor travels in Tag so that AcceptEdit, the button handler and the focus
            // handler can find it.
            panel.Tag = editor;
            button.Tag = editor;

            panel.Controls.Add(editor.Control);
            panel.Controls.Add(button);
            return panel;
        }

        /// <summary>
        /// Indicates that the edit results are to be accepted.
        /// </summary>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            ISingleLineIECTextEditor editor = control.Tag as ISingleLineIECTextEditor;
            string text = string.Empty;
            if (editor != null)
            {
                text = editor.Text;
            }
            // The result carries no icon. If no editor is found in Tag, an empty label is
            // returned.
            return new IconLabelTreeTableViewCellData(null, text);
        }

        /// <summary>
        /// Returns true.
        /// </summary>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex) => true;

        #endregion

        #region Private

        /// <summary>
        /// Handles the Click event of the variable selection button.
        /// </summary>
        private void OnButtonClick(object sender, EventArgs e)
        {
            Button button = sender as Button;
            ISingleLineIECTextEditor editor = button.Tag as ISingleLineIECTextEditor;

            if (editor == null)
                return;

            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                return;

            // A stale application guid is replaced by Guid.Empty before the assistant is opened
            // with it.
            if (!APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, _appGuid))
            {
                _appGuid = Guid.Empty;
            }

            IInputAssistantService iaService = APEnvironment.CreateInputAssistantService();
            Debug.Assert(iaService != null);

            string result = iaService.Invoke(
                InputAssistantCategories,
                null,
                null,
                null,
                null,
                null,
                APEnvironment.Engine.Projects.PrimaryProject.Handle,
                _appGuid,
                button);
            // A null result leaves the text unchanged.
            if (result != null)
                editor.Text = result;
            editor.Control.Focus();
        }

        /// <summary>
        /// Handles the GotFocus event for the embedded panel.
        /// </summary>
        private void OnPanelGotFocus(object sender, EventArgs e)
        {
            ISingleLineIECTextEditor edit = (sender as Panel).Tag as ISingleLineIECTextEditor;
            if (edit != null)
            {
                edit.Control.Focus();
            }
        }

        /// <summary>
        /// Is called back from single line editor. Checks the filter mentioning the given data types
        /// and returns all items which can be connected / assigned to the given variable type.
        /// </summary>
        /// <param name="stAccessPath"></param>
        /// <param name="icons"></param>
        /// <param name="texts"></param>
        /// <param name="descriptions"></param>
        /// <param name="bIncludeKeywordsIfAppropriate"></param>
        private void EditorIntelliSenseItemsCallback(string stAccessPath,
                                                     out Icon[] icons,
                                                     out string[] texts,
                                                     out string[] descriptions,
                                                     out bool bIncludeKeywordsIfAppropriate)
        {
            // Initialize out parameters
            icons = null;
            texts = null;
            descriptions = null;
            bIncludeKeywordsIfAppropriate = false;

            IInputAssistantCategory[] iaCategories = InputAssistantCategories;

            IIntelliSenseBuilder builder = APEnvironment.CreateIntelliSenseBuilder();
            builder.Categories = iaCategories;
            // The full item list is fetched first, then reduced by the type filter.
            LList<IInputAssistantItem> iaItemsAll = new LList<IInputAssistantItem>(builder.GetItems(stAccessPath, _nProjectHandle, _appGuid));
            LList<IInputAssistantItem> iaItems = new LList<IInputAssistantItem>();

            foreach (IInputAssistantItem item in iaItemsAll)
            {
                if (_currentFilterDataTypes == null)
                    iaItems.Add(item);
                else if (CheckFilter(item, null, _dtCache))
                    iaItems.Add(item);
            }

            int nReturnItems = iaItems.Count;
            icons = new Icon[nReturnItems];
            texts = new string[nReturnItems];
            descriptions = new string[nReturnItems];

            // The three arrays stay parallel. Entries for items that are not IInputAssistantItem2
            // remain null.
            for (int i = 0; i < nReturnItems; i++)
            {
                IInputAssistantItem2 item = iaItems[i] as IInputAssistantItem2;
                if (item != null)
                {
                    icons[i] = item.Icon;
                    texts[i] = item.Name;
                    if (item.Comment != null)
                    {
                        descriptions[i] = item.Comment;
                    }
                    else
                    {
                        // A missing comment is shown as an empty description, never as null.
                        descriptions[i] = string.Empty;
                    }
                }
            }
        }


        /// <summary>
        /// When the global filter for a specific data type is active this function will verify if the item has a child item with a compatible datatype.
        /// The result will be stored in a cache, as the function is called recursivly on the item tree. In this way dead branches will only be checked once.
        /// </summary>
        /// <param name="item">Current InputAssistantItem</param>
        /// <param name="hsTypes">visited datatypes to avoid recursion</param>
        /// <param name="dtCache">dictionary for filter result caching</param>
        /// <returns></returns>
        private bool CheckFilter(IInputAssistantItem item, HashSet<string> hsTypes, Dictionary<string, bool> dtCache)
        {
            bool pass = false;
            if (item == null)
                return pass;
            if (hsTypes == null)
                hsTypes = new HashSet<string>();
            if (dtCache == null)
                dtCache = new Dictionary<string, bool>();


            // Check cache first
            if ((item.Type != null && dtCache.TryGetValue(item.Type, out pass)) || (!item.Selectable && (item.Type != null && item.Type.Equals("Application", StringComparison.InvariantCultureIgnoreCase))))
            {
                return pass;
            }

            if ((item as IVariableInputAssistantItem) is IVariableInputAssistantItem var)
            {
                // An array passes when its element type class is in the filter, even if the array
                // class itself is not.
                if (var.Variable.Type.Class == TypeClass.Array && var.Variable.Type is IArrayType aType && _currentFilterDataTypes.Contains(aType.Base.Class))
                {
                    pass = true;
                }
                else
                {
                    if (_currentFilterDataTypes.Contains(var.Variable.Type.Class))
                    {
                        pass = true;
                    }
                }
            }

            if (!pass)
            {
                IInputAssistantItem[] items = item.GetItems();
                // A type already on the current path is not expanded again. This ends recursion
                // through self-referencing types.
                if (items.Length > 0 && (!hsTypes.Contains(item.Type)))
                {
                    hsTypes.Add(item.Type);
                    foreach (IInputAssistantItem child in items)
                    {
                        if (CheckFilter(child, hsTypes, dtCache))
                        {
                            pass = true;
                            break;
                        }
                    }
                }
            }

            // Results are cached by type name only for selectable items. Every later item with the
            // same type reuses that result.
            if (item.Selectable && item.Type != null)
                dtCache[item.Type] = pass;

            return pass;
        }

        #endregion
    }
}
