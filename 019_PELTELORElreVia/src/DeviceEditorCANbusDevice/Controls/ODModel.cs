/*
 * Presents a CAN object dictionary as a tree table. ODModel wraps each dictionary object in an
 * ODNode: root objects (SubIndex -1) go under the model's sentinel, and sub-objects become
 * children of their parent's node. ODNode supplies each column's text, icons, editability and
 * tooltips, and writes edits back to the object. The model turns the dictionary's events into
 * insert, remove, change, sort and structure-change notifications, and remembers the last event
 * args so the general ODChanged event does not repeat a refresh. BeginUpdate and EndUpdate nest,
 * and sorting of roots waits until the outermost EndUpdate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Utilities;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using LanguageModel = PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls
{

  /// <summary>
  /// Keeps two lookups: nodes by object instance, which ODNode.SetItemData fills, and nodes by
  /// index/sub-index key in ModelCache, which lets an object re-added at the same address reuse its
  /// node.
  /// </summary>
  public sealed class ODModel : AbstractTreeTableModel, IDisposable
  {
    #region Fields

    private readonly CANObjectDictionary _OD;

    /// <summary>
    /// Lets event handlers find a node directly; GetModelNode reads this table and UpdateItemCache
    /// writes it.
    /// </summary>
    private readonly 
      LDictionary<IODObject, ODNode> _dtObjectLookupTable = 
      new LDictionary<IODObject, ODNode>();
    
    /// <summary>
    /// Set when a root node is added and cleared when the outermost EndUpdate sorts the roots, so a
    /// batch of additions is sorted once.
    /// </summary>
    private bool _bSortInEndUpdate;
    private int _nUpdateCount;
    private bool bDisposed = false;
    
    /// <summary>
    /// Args of the last event taken by a specific handler; _OD_ODChanged compares against them.
    /// </summary>
    private ODObjectEventArgs _eLastEventArgs;
    
    #endregion Fields

    #region public override methods

    #region Properties

    /// <summary>
    /// When false, every node reports no children and GetIndex returns -1, so only root rows are
    /// shown.
    /// </summary>
    public bool ShowChildren { get; set; } = true;
    /// <summary>
    /// Keyed by ODNode.GetHashCode(Index, SubIndex). AddODNode stores the nodes it creates here;
    /// child nodes created inside SetItemData are only looked up, not stored.
    /// </summary>
    public LDictionary<int, ODNode> ModelCache { get; set; } = new LDictionary<int, ODNode>();

    public ODModel(IConnector con, TreeTableView view, CANObjectDictionary OD, Predicate<IODObject> filtermatch, bool bEditable, bool bShowDetails, bool bVariableMapping, ITreeTableViewRenderer CustomIconLabelRenderer = null, ITreeTableViewRenderer CustomLabelRenderer = null)
    {
      // Callers may replace the index column's icon-label renderer and the label renderer of the
      // other text columns.
      ITreeTableViewRenderer labelRenderer = LabelTreeTableViewRenderer.NormalString;
      ITreeTableViewRenderer iconLabelRenderer = IconLabelTreeTableViewRenderer.NormalString;
      
      if (CustomIconLabelRenderer != null)
        iconLabelRenderer = CustomIconLabelRenderer;
      
      if (CustomLabelRenderer != null)
        labelRenderer = CustomLabelRenderer;

      _OD = OD;

      UnderlyingModel.AddColumn(Strings.ODIndex, HorizontalAlignment.Left, iconLabelRenderer, TextBoxTreeTableViewEditor.TextBox, false);
      UnderlyingModel.AddColumn(Strings.ODName, HorizontalAlignment.Left, labelRenderer, TextBoxTreeTableViewEditor.TextBox, bEditable);
      
      // Detail columns sit between name and mapping, so the column count and order depend on both
      // flags.
      if (bShowDetails)
      {
        UnderlyingModel.AddColumn(Strings.ODDatatype, HorizontalAlignment.Left, labelRenderer, TextBoxTreeTableViewEditor.TextBox, false);
        UnderlyingModel.AddColumn(Strings.ODDefaultValue, HorizontalAlignment.Left, labelRenderer, TextBoxTreeTableViewEditor.TextBox, true);
        UnderlyingModel.AddColumn(Strings.ODAccessType, HorizontalAlignment.Left, labelRenderer, TextBoxTreeTableViewEditor.TextBox, false);
      }

      if (bVariableMapping)
      {
        UnderlyingModel.AddColumn(Strings.VariableMapping, HorizontalAlignment.Left, new IconLabelTreeTableViewRenderer(false), new MappingVariableEditor(con), bEditable);
      }

      // The initial fill runs inside one bracket so the roots are sorted once in the closing
      // EndUpdate; View is still null here, so the view is not touched.
      try
      {
        BeginUpdate();

        foreach (IODObject item in OD)
          AddODNode(item, filtermatch);
      }
      finally
      {
        EndUpdate();
      }

      _OD.ODObjectAdded += OnODObjectAdded;
      _OD.ODObjectRemoved += OnODObjectRemoved;
      _OD.ODObjectAddressChanged += OnODObjectAddressChanged;
      _OD.ODObjectReplaced += OnODObjectReplaced;
      _OD.ODObjectChanged += OnODObjectChanged;
      _OD.ODChanged += _OD_ODChanged;

      View = view;
    }

    private void _OD_ODChanged(object sender, ODObjectEventArgs e)
    {
      // A general change carrying the same args as the event a specific handler just took is
      // skipped, so it is not followed by a second full refresh.
      if(!e.Equals(_eLastEventArgs))
      {
        // If the eventargs are different we have to update the whole treetable
        RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
      }
    }

    /// <summary>
    /// Inserts or overwrites, so each object instance maps to the node that last bound it.
    /// </summary>
    internal void UpdateItemCache(IODObject obj, ODNode node)
    {
      if (_dtObjectLookupTable.ContainsKey(obj))
        _dtObjectLookupTable[obj] = node;
      else
        _dtObjectLookupTable.Add(obj, node);
    }


    /// <summary>
    /// Each call needs a matching EndUpdate, hence the try/finally pairs at the callers; the view
    /// is only told once its window handle exists.
    /// </summary>
    public void BeginUpdate()
    {
      _nUpdateCount++;
      if (View != null && View.IsHandleCreated)
        View.BeginUpdate();
    }

    public void EndUpdate()
    {
      _nUpdateCount--;
      // Example: the constructor raises the count to 1, each root addition goes to 2 and back to
      // 1, and only the final EndUpdate reaches 0 and sorts. A root added by an event outside a
      // bracket goes 0, 1, 0 and is sorted at once.
      if (_nUpdateCount == 0 && _bSortInEndUpdate)
      {
        _bSortInEndUpdate = false;
        UnderlyingModel.Sort(Sentinel, true, new ODNodeComparer());
      }
      if (View != null && View.IsHandleCreated)
        View.EndUpdate();
    }

    public bool InUpdate { get { return _nUpdateCount > 0; } }

    private void OnODObjectChanged (object sender, ODObjectEventArgs e)
    {
      _eLastEventArgs = e;
      // Objects without a node, such as ones the filter rejected, are ignored; a root node reports
      // a null parent and index -1.
      ODNode node = GetModelNode(e.Object);
      if (node != null)
      {
        int index = -1;
        if (null != node.Parent)
          index = node.Parent.GetIndex(node);

        RaiseChanged (new TreeTableModelEventArgs (node.Parent, index, node));
      }
    }

    private void OnODObjectAddressChanged(object sender, ODObjectEventArgs e)
    {
      // the index was changed -> it could be that the child node is now at the wrong spot
      _eLastEventArgs = e;
      // A sub-object is re-sorted among its parent's children; a root object re-sorts the
      // sentinel's children.
      if (e.Object.SubIndex != -1)
        Sort(GetModelNode(e.Object).Parent, true, new ODNodeComparer());
      else
        Sort(Sentinel, false, new ODNodeComparer());
    }

    private void OnODObjectRemoved(object sender, ODObjectEventArgs e)
    {
      _eLastEventArgs = e;
      RemoveODNode(e.Object);
    }

    private void OnODObjectAdded(object sender, ODObjectEventArgs e)
    {
      _eLastEventArgs = e;
      // No predicate is passed, so objects added later are not filtered.
      AddODNode(e.Object, null);
    }

    // replaced objects should be changed instead of replaced in the view
    private void OnODObjectReplaced(object sender, ODObjectEventArgs e)
    {
      _eLastEventArgs = e;
      ODNode node = GetModelNode(e.Object);
      if (node == null)
        return;
      // Rebinds the node to whatever the dictionary now holds at that index and sub-index, which
      // re-registers it and rebuilds its children.
      node.SetItemData (_OD.GetObject(e.Object.Index, e.Object.SubIndex), null);
      ITreeTableNode parent = node.Parent;
      if (parent == null)
        parent = Sentinel;
      UnderlyingModel.RaiseStructureChanged(new TreeTableModelEventArgs(parent, parent.GetIndex(node), node));
    }

    /// <summary>
    /// This methods adds a new node into the tree according the given ODObject,
    /// unless the filter rejects the object.
    /// Root nodes are added within a pair of BeginUpdate()/EndUpdate() and are
    /// sorted in EndUpdate(); any other node is appended to the child nodes of
    /// its parent node.
    /// </summary>
    /// <param name="item"></param>
    /// <param name="filtermatch"></param>
    public ODNode AddODNode(IODObject item, Predicate<IODObject> filtermatch)
    {
      // A rejected object gets no node and null is returned.
      if (filtermatch != null)
      {
        if(!filtermatch(item))
        {
          return null;
        }
      }
      ODNode node;
      // A node made earlier for the same address is reused, so the view keeps the node it already
      // knows.
      ModelCache.TryGetValue(ODNode.GetHashCode(item.Index, item.SubIndex), out node);

      /* 
      * Add root node to the sentinel 
      * All root nodes are sorted in EndUpdate() so that the tree-structure will remain intact.
      */
      if (item.SubIndex == -1)
      {
        try
        {
          BeginUpdate();

          if (node == null)
          {
            node = new ODNode(item, this, filtermatch);

            if (!ModelCache.ContainsKey(ODNode.GetHashCode(item.Index, item.SubIndex)))
            {
              ModelCache.Add(ODNode.GetHashCode(item.Index, item.SubIndex), node);
            }
          }
          else
          {
            // There can already exist another node with the same index that is not a root node.
            node.SetItemData(item, filtermatch);
          }
          UnderlyingModel.AddRootNode(node);
          // Only a flag is set; the sort runs in the matching EndUpdate once the nesting count is
          // zero.
          _bSortInEndUpdate = true;
        }
        finally { EndUpdate(); }
      }

      /*
       * Any other node will be added directly with its parent node.
       */
      else
      {
        if (node == null)
        {
          node = new ODNode(item, this, filtermatch);
          if (!ModelCache.ContainsKey(ODNode.GetHashCode(item.Index, item.SubIndex)))
          {
            ModelCache.Add(ODNode.GetHashCode(item.Index, item.SubIndex), node);
          }
        }
        else
        {
          node.SetItemData(item, filtermatch);
        }

        // The parent object's node must already be in the lookup table, since its result is used
        // without a null check.
        ODNode parent = GetModelNode(((item as ISimpleObject)?.ParentObject));
        parent.AddChild(node);
      }

      return node;
    }

    /// <summary>Gets the wrapping DisplayTreeNode from the given ODObject</summary>
    /// <param name="obj">The ODObject to find its DisplayTreeNode</param>
    /// <returns>The corresponding DisplayTreeNode</returns>
    public ODNode GetModelNode(IODObject obj)
    {
      ODNode node;
      // Returns null when the object has no node.
      _dtObjectLookupTable.TryGetValue(obj, out node);
      return node;
    }

    public void RemoveODNode(IODObject item)
    {
      ODNode node = GetModelNode(item);
      if (node != null)
      {
        // is it a root node?
        if (node.Parent == null)
        {
          try
          {
            // If a root sort is still pending, it runs when this bracket closes at nesting level
            // zero.
            BeginUpdate();
            UnderlyingModel.RemoveRootNode(node);
          }
          finally { EndUpdate(); }
        }

        // no, its a child node
        else
        {
          // The parent removes the child and raises the remove event.
          ODNode parent = (node.Parent as ODNode);
          parent?.RemoveChild(node);
        }
      }
    }
    #endregion
    #endregion

    public TreeTableView View { get; }
    #region IDisposable servides
    public void Dispose()
    {
      // A second call does nothing; only the dictionary subscriptions are released.
      if (bDisposed)
        return; // ignore; nothing todo
      
      _OD.ODObjectAdded -= OnODObjectAdded;
      _OD.ODObjectRemoved -= OnODObjectRemoved;
      _OD.ODObjectAddressChanged -= OnODObjectAddressChanged;
      _OD.ODObjectReplaced -= OnODObjectReplaced;
      _OD.ODObjectChanged -= OnODObjectChanged;
      _OD.ODChanged -= _OD_ODChanged;
      
      bDisposed = true;
    }
    #endregion IDisposable servides
  }

  /// <summary>
  /// One row per dictionary object; its children are rebuilt from the object's sub-object list
  /// whenever it is bound to a different object.
  /// </summary>
  public class ODNode : ITreeTableNode2
  {
    #region fields

    private readonly ODModel _model;
    /** Column indexes*/
    private const int COLUMN_INDEX = 0;
    /// <summary>
    /// These indexes match the constructor's column order when both detail and mapping columns are
    /// shown.
    /// </summary>
    private const int COLUMN_NAME = 1;
    private const int COLUMN_DATATYPE = 2;
    private const int COLUMN_DEFAULTVALUE = 3;
    private const int COLUMN_ACCESSTYPE = 4;
    private const int COLUMN_VARIABLE_MAPPING = 5;
    private readonly bool _bInConstructor;

    #endregion fields

    /// <summary>
    /// Rebinding to the same instance returns at once. Otherwise the node registers itself for the
    /// new object and drops its old children without remove events. For a structured object it then
    /// appends one child through AddChild for each non-null sub-object the filter accepts, reusing
    /// a ModelCache node at the same address. Finally it raises a change event for itself.
    /// </summary>
    public void SetItemData(IODObject ItemData, Predicate<IODObject> filtermatch)
    {
      if(this.ItemData == ItemData)
      {
        return;
      }
      
      this.ItemData = ItemData;
      _model.UpdateItemCache(ItemData, this);

      _lChilds.Clear();
      
      #region Try to add child nodes of the registered OD Object.
      if (this.ItemData is IStructuredObject)
      {
        IEnumerator childs = (this.ItemData as IStructuredObject).SubObjectList.GetEnumerator();
        while (childs.MoveNext())
        {
          if(filtermatch != null)
          {
            if (!filtermatch((IODObject) childs.Current))
            {
              continue;
            }
          }
          if (childs.Current != null)
          {
            ODNode node;
            // Same key as AddODNode uses, so a node created there for this sub-object is found
            // again.
            _model.ModelCache.TryGetValue(GetHashCode(((IODObject)childs.Current).Index, 
              ((IODObject)childs.Current).SubIndex), out node);
            if (node == null)
            {
              node = new ODNode((IODObject)childs.Current, _model, filtermatch);
            }
            else
            {
              node.SetItemData((IODObject)childs.Current, filtermatch);
            }
            AddChild(node);
          }
        }
      }
      #endregion

      if (!_bInConstructor)
      {
        _model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
      }
    }

    public IODObject ItemData { get; private set;}

    #region constructor
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="item">underlying object dictionary object</param>
    /// <param name="model">this nodes model</param>
    public ODNode(IODObject item, ODModel model, Predicate<IODObject> filtermatch)
    {
      // The model is set first because SetItemData registers the node with it and may create
      // children.
      _model = model;
      Parent = null;
      SetItemData(item, filtermatch);
      _bInConstructor = false; 
    }
    #endregion

    #region methods

    private readonly List<ODNode> _lChilds = new List<ODNode>();

    #region child manipulation

    /// <summary>
    /// The insert event reports the new last position, Count - 1.
    /// </summary>
    public void AddChild (ODNode child)
    {
      child.Parent = this;
      _lChilds.Add (child);

      // always use the same kind of TreeTable events, since the handling depends on the event type used!
      _model.RaiseInserted (new TreeTableModelEventArgs (this, _lChilds.Count - 1, child));
    }

    /// <summary>
    /// The child must be in the list, since IndexOf would give -1 and RemoveAt(-1) throws. The
    /// position is read before removal, so the event reports where the child was.
    /// </summary>
    public void RemoveChild(ODNode child)
    {
      int index = _lChilds.IndexOf(child);
      _lChilds.RemoveAt(index);
      child.Parent = null;

      // always use the same kind of TreeTable events, since the handling depends on the event type used!
      _model.RaiseRemoved(new TreeTableModelEventArgs(this, index, child));
    }
    #endregion child manipulation

    /// <summary>
    /// Puts the index in the upper 16 bits and the sub-index in the low byte, or 0xFFFF for a root.
    /// Example: index 0x1018 with sub-index 2 gives 0x10180002, and the root 0x1018 gives
    /// 0x1018FFFF, so a root never shares a key with its sub-objects.
    /// </summary>
    public static int GetHashCode(uint uiIndex, int iSubIndex)
    {
      return (iSubIndex >= 0) 
        ? ((int) uiIndex << 16) | (byte) iSubIndex
        : ((int) uiIndex << 16) | 0xFFFF;
    }
    #endregion
    #region ITreeTableNode Members
    public object GetValue(int nColumnIndex)
    {
      // Numbers are formatted as hexadecimal: Index as a word and, for a sub-object with a parent,
      // ':' and SubIndex as a byte.
      LanguageModel.IConverterToIEC ti = ((LanguageModel.ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterToIEC(true, true, LanguageModel.DisplayMode.Hexadecimal);
      switch (nColumnIndex)
      {
        case COLUMN_INDEX:      
          string hexIndex = ti.GetInteger(ItemData.Index, LanguageModel.TypeClass.Word);
          System.Drawing.Image icon;
          if (ItemData is ISimpleObject)
          {
            if (Parent != null)
            {
              string subIndex = ti.GetInteger((ItemData as ISimpleObject).SubIndex, LanguageModel.TypeClass.Byte);
              hexIndex += ":" + subIndex;
            }
            // Objects owned by the IO, SDO or safe IO ranges get the protected icon.
            if (ItemData.Owner == ObjectOwner.IORange || ItemData.Owner == ObjectOwner.SDORange || ItemData.Owner == ObjectOwner.SafeIORange)
            {
              icon = IconHelper.s_imgProtectedObject;
            }
            else
            {
              icon = IconHelper.s_imgObject;
            }
          }
          else
          {
            if (ItemData.Owner == ObjectOwner.IORange || ItemData.Owner == ObjectOwner.SDORange || ItemData.Owner == ObjectOwner.SafeIORange)
            {
              icon = IconHelper.s_imgProtectedFolder;
            }
            else
            {
              icon = IconHelper.s_imgFolder;
            }
          }

          return new IconLabelTreeTableViewCellData(icon, hexIndex);

        case COLUMN_NAME:
          return ItemData.ParameterName;

        case COLUMN_DATATYPE:
          if (ItemData is ISimpleObject)
          {
            return (ItemData as ISimpleObject).DataType.ToString();
          }
          else
          {
            return string.Empty;
          }

        case COLUMN_DEFAULTVALUE:
          if (ItemData is ISimpleObject)
          {
            ISimpleObject sObj = ItemData as ISimpleObject;
            if (!string.IsNullOrEmpty(sObj.IECDefaultValue))
            {
              return sObj.IECDefaultValue;
            }
            else
            {
              return string.Empty;
            }
          }
          else
          {
            return string.Empty;
          }

        case COLUMN_ACCESSTYPE:
          if (ItemData is ISimpleObject)
          {
            return EDSHelper.ConvertAccessType((ItemData as ISimpleObject).AccessType);
          }
          else
          {
            return string.Empty;
          }


        case COLUMN_VARIABLE_MAPPING:

          string variableName = string.Empty;
          System.Drawing.Image icon1 = null;
          // The mapping icon appears only where the mapping can be edited; the label is the bound
          // IEC variable or empty.
          if (IsEditable(COLUMN_VARIABLE_MAPPING))
          {
            icon1 = IconHelper.s_imgMapToExisting;
          }
          if (ItemData is ISimpleObject)
          {
            if(!string.IsNullOrEmpty((ItemData as ISimpleObject).IECVariable))
              variableName = (ItemData as ISimpleObject).IECVariable;
          }
          
          return new IconLabelTreeTableViewCellData(icon1, variableName);

        default:
          throw new ArgumentOutOfRangeException("nColumnIndex");
      }
    }


    public bool HasChildren { get { return ChildCount > 0; } }

    public int ChildCount { get { return _model.ShowChildren ? _lChilds.Count : 0; } }

    public void SetValue(int nColumnIndex, object value)
    {
      switch (nColumnIndex)
      {
        case COLUMN_NAME:
          ItemData.ParameterName = value as string;
          break;

        case COLUMN_VARIABLE_MAPPING:
          // The editor returns cell data whose label is the variable name; it is trimmed, and a
          // null label is stored as null.
          string variableTobeBound = (value as IconLabelTreeTableViewCellData)?.Label as string;
          if(variableTobeBound != null)
          {
            variableTobeBound = variableTobeBound.Trim();
          }
          if (ItemData != null)
          {
            (ItemData as ISimpleObject).IECVariable = variableTobeBound;
          }
          break;

        case COLUMN_DEFAULTVALUE:
          // The default value is written through a property view adaptor for this object, not set
          // on the object directly.
          IODObjectPropertyViewAdaptor tempApater = ObjectPropertyViewAdaptorFactory.CreateObjectPropertyViewAdaptor(null, ItemData);
          tempApater.Properties[5].Value = value; // default value
          break;

        default:
          // Only name, variable mapping and default value accept writes; IsEditable decides which
          // rows allow them.
          throw new InvalidOperationException("This cell is read-only.");
      }
    }

    /// <summary>
    /// Answers only for a structured node asked about a simple object with the same Index. It
    /// returns the position, matched by SubIndex, in SubObjectList, counting every sub-object
    /// rather than this node's child list. Every other case, including hidden children, gives -1.
    /// </summary>
    public int GetIndex(ITreeTableNode node)
    {
      if (!_model.ShowChildren)
        return -1;

      if (ItemData is IStructuredObject && node is ODNode && (node as ODNode).ItemData is ISimpleObject)
      {
        ISimpleObject nodeAsSimpleObject = (node as ODNode).ItemData as ISimpleObject;

        System.Diagnostics.Debug.Assert(nodeAsSimpleObject != null, "node (as ODNode).ItemData is ISimpleObject");
        if ((nodeAsSimpleObject != null) && nodeAsSimpleObject.Index != ItemData.Index)
          return -1;

        int index = -1;

        foreach (ISimpleObject subItem in (ItemData as IStructuredObject).SubObjectList)
        {
          index++;
          if (subItem.SubIndex == nodeAsSimpleObject?.SubIndex)
          {
            return index;
          }
        }
      }

      return -1;
    }


    /// <summary>
    /// Swaps without raising an event, and does nothing while children are hidden.
    /// </summary>
    public void SwapChildren(int nIndex1, int nIndex2)
    {
      if (!_model.ShowChildren)
        return;
      ODNode dummy = _lChilds[nIndex1];
      _lChilds[nIndex1] = _lChilds[nIndex2];
      _lChilds[nIndex2] = dummy;
    }

    public ITreeTableNode GetChild(int nIndex)
    {
      // An out-of-range index gives null instead of throwing; while children are hidden, every
      // index is out of range.
      return (nIndex < ChildCount && nIndex >= 0) ? _lChilds[nIndex] : null;
    }

    /// <summary>
    /// Name is editable on any row, mapping and default value only on simple objects, and all three
    /// only when the owner is User or Unknown. Mapping also needs Index 0x2000 or higher: a
    /// User-owned 0x1800 object returns false, and 0x2000 returns true.
    /// </summary>
    public bool IsEditable(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case COLUMN_NAME:
        case COLUMN_VARIABLE_MAPPING:
        case COLUMN_DEFAULTVALUE:

          if (nColumnIndex != COLUMN_NAME && !(ItemData is ISimpleObject))
            break;

          if (ItemData.Owner == ObjectOwner.User || ItemData.Owner == ObjectOwner.Unknown)
          {
            if (nColumnIndex == COLUMN_VARIABLE_MAPPING)
            {
              if (ItemData.Index < 0x2000)
              {
                // communication objects are not allowed to be mapped
                return false;
              }
            }
            return true;
          }
          break;
      }

      return false;
    }

    public ITreeTableNode Parent { get; private set; }
    #endregion

    #region ITreeTableNode2 Members

    public string GetToolTipText(int nColumnIndex)
    {
      // Explains a disabled mapping cell: the communication-object text below 0x2000, otherwise
      // the general text, such as for a 0x2000 object owned by the IO range.
      if (nColumnIndex == COLUMN_VARIABLE_MAPPING)
      {
        if (!IsEditable(COLUMN_VARIABLE_MAPPING))
        {
          if (ItemData.Index < 0x2000)
          {
            // communication
            return Strings.NoMappingOnComObjects;
          }
          else 
          {
            return Strings.NoMappingPossible;
          }
        }
      }
      return string.Empty;
    }

    #endregion
  }

  /// <summary>
  /// Orders nodes by their dictionary objects through ODObjectComparer. A null node, or a
  /// non-ODNode given to the untyped overload, compares equal to anything.
  /// </summary>
  internal class ODNodeComparer : IComparer<ODNode>, IComparer
  {
    private static ODObjectComparer s_comparer = new ODObjectComparer();
    #region IComparer Members
    public int Compare(object x, object y)
    {
      ODNode odX = x as ODNode;
      ODNode odY = y as ODNode;
      return Compare(odX, odY);

    }
    #endregion
    #region IComparer<ODNode> Members

    public int Compare(ODNode x, ODNode y)
    {
      if (x != null && y != null)
      {
        return s_comparer.Compare(x.ItemData, y.ItemData);
      }
      return 0;
    }
    #endregion
  }
}
