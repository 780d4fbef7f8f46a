/*
 * A tree-table model and its rows that list CAN identifier conflicts and let the user correct
 * them. WrongCobIdSelectModel defines six columns and adds one WrongCobIdNode per conflicting
 * ICanIdProvider of type PDO, EMCY, SYNC or TIME, together with an optional suggestion. Each node
 * reads its device's node ID once at construction and shows the object, its formula, its current
 * COB-ID and the suggestion. On edit, a node parses a formula against that node ID, checks the
 * result for the object's type and writes it back to the provider before notifying the model.
 * Editing the suggestion cell applies the suggested formula through the same path.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCANbus.COBID;


namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	internal class WrongCobIdSelectModel : AbstractTreeTableModel
	{
        public TreeTableView View { get; }

        public WrongCobIdSelectModel(TreeTableView view)
        {
            View = view;
            // The order of these six columns must match the COLUMN_ constants 0 to 5 in
            // WrongCobIdNode. The suggestion column uses the button renderer and the icon editor,
            // so a click only triggers SetValue.
            UnderlyingModel.AddColumn(Strings.TreetableColumnDevicename, HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalStringWithReadOnly, TextBoxTreeTableViewEditor.TextBox);
            UnderlyingModel.AddColumn(Strings.TreetableColumnNodeId, HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalStringWithReadOnly, TextBoxTreeTableViewEditor.TextBox);
            UnderlyingModel.AddColumn(Strings.TreetableColumnObject, HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalStringWithReadOnly, TextBoxTreeTableViewEditor.TextBox);
            UnderlyingModel.AddColumn(Strings.TreetableColumnFormula, HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalStringWithReadOnly, TextBoxTreeTableViewEditor.TextBox, true);
            UnderlyingModel.AddColumn(Strings.TreetableColumnWrongCobId, HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalStringWithReadOnly, TextBoxTreeTableViewEditor.TextBox, true);
            UnderlyingModel.AddColumn(Strings.TreetableColumnSuggestion, HorizontalAlignment.Center,
                MyButtonTreeTableViewRenderer.NormalString,IconClickTreeTableViewEditor.Icon, true);

        }

		/// <summary>
		/// The add sits between BeginUpdate and EndUpdate, so the update still ends if the node
		/// constructor throws, for example while reading the node ID.
		/// </summary>
		public WrongCobIdNode AddWrongCobIdNodeID(ICanIdProvider conflict, CobIdSuggestion suggestion)
		{
			WrongCobIdNode node = null;
			try
			{
				View.BeginUpdate();

				node = new WrongCobIdNode(conflict, suggestion, this);
				UnderlyingModel.AddRootNode(node);
			}
			finally
			{
				View.EndUpdate();
			}
			return node;
		}

		public void RemoveAllNodes()
		{
			UnderlyingModel.ClearRootNodes();
		}

	}


    /// <summary>
    /// One row per conflicting CAN ID provider. It is always a root row and has no parent.
    /// </summary>
    internal class WrongCobIdNode : ITreeTableNode
    {
        private readonly WrongCobIdSelectModel _model;

        public const int COLUMN_NAME = 0;
        public const int COLUMN_NODEID = 1;
        public const int COLUMN_INDEX = 2;
        public const int COLUMN_FORMULA = 3;
        public const int COLUMN_WRONGCOBID = 4;
        public const int COLUMN_SUGGESTION = 5;

        /// <summary>
        /// Read once from the device that owns the conflict's MetaObject. It is shown in column 1
        /// and used as the input for every formula evaluation, so it does not follow later changes
        /// to the node ID.
        /// </summary>
        private readonly uint _uiNodeId;
        public ICanIdProvider NodeData { get; }
        readonly CobIdSuggestion _cobIdSuggestion;
        private readonly ArrayList _children = new ArrayList();
        /// <summary>
        /// The field initializer runs before the constructor body. GetValue fetches a new converter
        /// when column 2 is read, and column 4 uses whichever instance is current.
        /// </summary>
        IConverterToIEC _conv = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);

        public WrongCobIdNode(ICanIdProvider conflict, CobIdSuggestion cobIdSuggestion,
                              WrongCobIdSelectModel model)
        {
            // A new configuration manager is created for each node and is used only to read the
            // node ID.
            var mgr = new CANConfigurationManager();

            _uiNodeId = mgr.ReadNodeID(DeviceObjectHelper.GetDeviceObject(conflict.MetaObject));
            _model = model;
            NodeData = conflict;
            _cobIdSuggestion = cobIdSuggestion;
        }

        /// <summary>
        /// Column 0 returns the object's name and column 1 the node ID. Column 2 returns a label,
        /// which for PDOs is "PDO " plus the communication index. Column 3 returns the formula, or
        /// an empty string for SYNC and TIME, and column 4 returns the current COB-ID. An unknown
        /// provider type throws InvalidOperationException, and an unknown column throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMN_NAME:
                    return NodeData.MetaObject.Name;
                case COLUMN_NODEID:
                    return _uiNodeId;
                case COLUMN_INDEX:
                    _conv = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);           //auf Hex anpassen
                    switch (NodeData.Type)
                    {
                        case CanIdProviderType.Pdo:

                            var pdo = NodeData as IPDO;
                            return "PDO " + _conv.GetInteger(pdo.CommunicationIndex, TypeClass.UINT);

                        case CanIdProviderType.Emcy:
                            return "EMCY";
                        case CanIdProviderType.Sync:
                            return "SYNC";
                        case CanIdProviderType.Time:
                            return "TIME";
                        default:
                            throw new InvalidOperationException();
                    }
                case COLUMN_FORMULA:
                    switch (NodeData.Type)
                    {
                        case CanIdProviderType.Pdo:
                            return (NodeData as IPDO).COBID.COBIDFormula;

                        case CanIdProviderType.Emcy:
                            return (NodeData as EmcyParameters).CobIdFormula;

                        case CanIdProviderType.Sync:
                            return string.Empty;

                        case CanIdProviderType.Time:
                            return string.Empty;
                        default:
                            throw new InvalidOperationException();
                    }
                // For PDOs the whole IPDOCOBID2.Value is shown, including the top two bits that
                // SetValue preserves. Other types show CanId.
                case COLUMN_WRONGCOBID:
                    if (NodeData.Type == CanIdProviderType.Pdo)
                    {
                        var pdo = NodeData as IPDO;  //Cast um auf .Value zuzugreifen
                        return _conv.GetInteger((pdo.COBID as IPDOCOBID2).Value, TypeClass.UDINT);
                    }
                    else
                        return _conv.GetInteger(NodeData.CanId, TypeClass.UDINT);

                // The suggested formula is shown only when a suggestion exists. For a PDO,
                // CheckPdoCobId must accept its ID, and for EMCY, SYNC or TIME, IsRestrictedCobId
                // must reject it. Otherwise an empty string is returned.
                case COLUMN_SUGGESTION:
                    switch (NodeData.Type)
                    {
                        case CanIdProviderType.Pdo:
                            if (_cobIdSuggestion != null)
                            {
                                if (CobIdHelper.CheckPdoCobId(_cobIdSuggestion.CobId))
                                    return _cobIdSuggestion.Formula;
                            }
                            break;
                        case CanIdProviderType.Emcy:
                        case CanIdProviderType.Sync:
                        case CanIdProviderType.Time:
                            if (_cobIdSuggestion != null)
                            {
                                if (!CobIdHelper.IsRestrictedCobId(_cobIdSuggestion.CobId))
                                    return _cobIdSuggestion.Formula;
                            }
                            break;
                        default:
                            throw new InvalidOperationException();
                    }
                    return string.Empty;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren => (ChildCount > 0);

        public int ChildCount => _children.Count;

        /// <summary>
        /// Columns 3 and 4 both take a formula string, which CalculateCOBID evaluates with the
        /// node's ID. Any exception in this path, including a non-string value failing the cast,
        /// only leaves bValueSet false. A rejected or unparsable ID therefore leaves the provider
        /// unchanged and sends no notification.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            var bValueSet = false;

            switch (nColumnIndex)
            {
                case COLUMN_FORMULA:
                case COLUMN_WRONGCOBID:
                    try
                    {
                        var strValue = (string)value;
                        uint uiCobId;

                        if (COBIDFormulaParser.CalculateCOBID(_uiNodeId, strValue, out uiCobId))
                        {
                            switch (NodeData.Type)
                            {
                                case CanIdProviderType.Pdo:
                                    var pdo = NodeData as IPDO;                             //connect to IPDO Interface
                                    bValueSet = CobIdHelper.CheckPdoCobId(uiCobId);          // check if any restricted cob id selected normal cob id range
                                    // The stored formula is normalized first. The new Value keeps
                                    // the lower 30 bits of the computed ID and the top two bits of
                                    // the old Value. For example, an old Value of 0x80000181 and a
                                    // computed 0x201 give 0x80000201.
                                    if (bValueSet)
                                    {
                                        pdo.COBID.COBIDFormula = COBIDFormulaParser.NormalizeFormula(strValue, false);      // store normalizing COB-ID formula
                                        (pdo.COBID as IPDOCOBID2).Value = (uint)((uiCobId & 0x3FFFFFFF) |
                                                                   ((0xC0000000) & (pdo.COBID as IPDOCOBID2).Value));
                                    }
                                    break;

                                // EMCY stores both the formula and CanId, while SYNC and TIME
                                // store only CanId, since they show no formula. All three reject
                                // restricted and extended IDs.
                                case CanIdProviderType.Emcy:
                                    var emcy = NodeData as EmcyParameters;

                                    if(!CobIdHelper.IsRestrictedCobId(uiCobId) && !CobIdHelper.IsExtendendCobId(uiCobId))
                                    {
                                        emcy.CobIdFormula = COBIDFormulaParser.NormalizeFormula(strValue,false);
                                        emcy.CanId = uiCobId;
                                        bValueSet = true;
                                    }
                                    break;

                                case CanIdProviderType.Sync:
                                    var sync = NodeData as SyncParameters;
                                    if (!CobIdHelper.IsRestrictedCobId(uiCobId) && !CobIdHelper.IsExtendendCobId(uiCobId))
                                    {
                                        sync.CanId = uiCobId;
                                        bValueSet = true;
                                    }
                                    break;

                                case CanIdProviderType.Time:
                                    var time = NodeData as TimeParameters;
                                    if ( !CobIdHelper.IsRestrictedCobId(uiCobId) && !CobIdHelper.IsExtendendCobId(uiCobId))
                                    {
                                        time.CanId = uiCobId;
                                        bValueSet = true;
                                    }
                                    break;

                                default:
                                    throw new InvalidOperationException();
                            }
                        }
                    }
                    catch
                    {
                        bValueSet = false;
                    }
                    break;

                // The incoming value, which is true from the icon editor, is ignored. The
                // suggestion's formula goes through column 3, so it gets the same parsing and
                // checks, plus its own notification when it succeeds. bValueSet is then set to
                // true whatever the result, so this column always notifies. Without a suggestion,
                // an empty string is parsed.
                case COLUMN_SUGGESTION:
                    SetValue(COLUMN_FORMULA, _cobIdSuggestion?.Formula ?? string.Empty);
                    bValueSet = true;
                    break;
            }

            if (bValueSet)
            {
                _model.RaiseChanged(new TreeTableModelEventArgs(this, nColumnIndex, this));
            }
        }

        public int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node);
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {

        }

        /// <summary>
        /// Returns null for an index at or beyond the child count.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            if (nIndex < _children.Count)
                return (ITreeTableNode)_children[nIndex];

            return null;
        }

        /// <summary>
        /// A PDO whose COB-ID reports IsReadOnly makes every column read-only. Otherwise column 3
        /// is editable only for PDO and EMCY, and column 4 always. Column 5 is editable only when a
        /// suggestion exists and passes the type's check: for EMCY, SYNC and TIME the ID must be
        /// neither restricted nor extended. Columns 0 to 2 are never editable.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {

            if ((NodeData as IPDO != null) && ((NodeData as IPDO).COBID as IPDOCOBID2).IsReadOnly)
            {
                return false;
            }

            switch (nColumnIndex)
            {
                case COLUMN_FORMULA:                            //PDO Forms, Emcy Forms
                    return (NodeData as IPDO != null || NodeData as EmcyParameters != null);

                case COLUMN_WRONGCOBID:
                    return true;

                case COLUMN_SUGGESTION:
                    switch (NodeData.Type)
                    {
                        case CanIdProviderType.Pdo:
                            if (_cobIdSuggestion != null)
                            {
                                return (CobIdHelper.CheckPdoCobId(_cobIdSuggestion.CobId));
                            }
                            break;
                        case CanIdProviderType.Emcy:
                        case CanIdProviderType.Sync:
                        case CanIdProviderType.Time:
                            if (_cobIdSuggestion != null)
                            {
                                return (!(CobIdHelper.IsRestrictedCobId(_cobIdSuggestion.CobId)) &&
                                         !(CobIdHelper.IsExtendendCobId(_cobIdSuggestion.CobId)));
                            }
                            break;
                        default:
                            throw new InvalidOperationException();
                    }
                    return false;
            }
            return false;
        }

        public ITreeTableNode Parent => null;
    }
}
