/*
 * Named folder node in the code-browser tree that groups other language-model nodes. It can be
 * built from a project tree node (named after it), from a POU set kind with a given name, or from
 * a library precompile set. Children are attached through AddChildNode, which also sets their
 * parent. The table shows only the name in column 0, and the node cannot be edited. The icon is
 * chosen first by POU set kind, then by the project object's type, and last an empty icon is used.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CodeSpy.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Online;

namespace PELTELOR.ElreVia.CodeSpy.Nodes
{
  [DebuggerDisplay("GroupingNode {_stName}")]
  public class GroupingNode : AbstractLanguageModelNode, ILanguageModelNode, PELTELOR.ElreVia.Controls.Controls.ITreeTableNode, ILanguageModelNodeContainingNode
  {
    /// <summary>
    /// Created only when the first child is added, so null means no children. ChildCount, GetChild
    /// and GetIndex each handle null.
    /// </summary>
    List<ILanguageModelNode> _lstChildren;
    ITreeTableNode _parentNode;
    LanguageModelTableModel _model;
    /// <summary>
    /// The constructor that takes svnNode never sets this, so it keeps the enum's default value.
    /// </summary>
    ELMPouSetType _ePOUSetType;
    /// <summary>
    /// Set only by the constructor that takes svnNode and null for the others. In GetIcon, null
    /// leads to the predefined icon once no POU set kind icon applies.
    /// </summary>
    ISVNode _svnNode;
    int _iProjectHandle;
    string _stName;
    /// <summary>
    /// Set only by the library constructor. GetFontStyle reads it to decide on bold.
    /// </summary>
    ILMPreCompileSet _preCompileSet;

    /// <summary>
    /// The name is read from svnNode, so svnNode must not be null here.
    /// </summary>
    internal GroupingNode(ILMPouSet lmPouSet, ISVNode svnNode, int iProjectHandle, ITreeTableNode parentNode, LanguageModelTableModel model)
      : base(lmPouSet)
    {
      _parentNode = parentNode;
      _svnNode = svnNode;
      _iProjectHandle = iProjectHandle;
      _model = model;
      _stName = _svnNode.Name;
    }
    internal GroupingNode(ILMPouSet lmPouSet, string stName, ELMPouSetType ePOUSetType, ITreeTableNode parentNode, LanguageModelTableModel model)
      : base(lmPouSet)
    {
      _stName = stName;
      _parentNode = parentNode;
      _model = model;
      _ePOUSetType = ePOUSetType;
    }
    internal GroupingNode(ILMPouSet lmPouSet, string stName, ILMPreCompileSet preCompileSet, ITreeTableNode parentNode, LanguageModelTableModel model)
      : base(lmPouSet)
    {
      _stName = stName;
      _parentNode = parentNode;
      _model = model;
      _ePOUSetType = ELMPouSetType.Library;
      _preCompileSet = preCompileSet;
    }

    /// <summary>
    /// Duplicates are not checked. The child's Parent is overwritten with this node, so a node
    /// added to two groups reports only the last one.
    /// </summary>
    internal void AddChildNode(ILanguageModelNode snNode)
    {
      if (_lstChildren == null)
      {
        _lstChildren = new List<ILanguageModelNode>();
      }

      _lstChildren.Add(snNode);
      snNode.Parent = this;
    }

    /// <summary>
    /// Any icon found for the POU set kind takes precedence. Otherwise: no svnNode gives the
    /// predefined icon; data sources and alarm configuration objects get their own icons; any other
    /// object goes through the base class lookup by project handle and GUID. If no icon is found,
    /// the empty icon is used.
    /// </summary>
    public Icon GetIcon()
    {
      Icon retValue = null;
      switch(_ePOUSetType)
      {
        case ELMPouSetType.LibraryGroup:
          retValue = Common.Utils.GetIcon(Common.Utils.ICON_LIBRARIES);
          break;
        case ELMPouSetType.Library:
          retValue = Common.Utils.GetIcon(Common.Utils.ICON_LIBRARY);
          break;
        case ELMPouSetType.Profiler:
          retValue = Common.Utils.GetIcon(Common.Utils.ICON_PROFILER);
          break;
        case ELMPouSetType.InterfaceGroup:
          retValue = Common.Utils.GetIcon(Common.Utils.ICON_INTERFACEGROUP);
          break;
      }

      Type svnType = null;
      try
      {
        // Reading ObjectType can throw for an invalid object GUID. The exception is swallowed and
        // svnType stays null, so a node with an svnNode but no type skips the type checks and ends
        // on the empty icon.
        svnType = _svnNode?.ObjectType;
      }catch(InvalidObjectGuidException)
      {
        // Ignore the Exception
      }
      if(retValue == null)
      {
        if(_svnNode == null)
        {
          retValue = Common.Utils.GetIcon(Common.Utils.ICON_PREDEFINED);
        }
        else if(null != svnType)
        {
          // Interfaces are matched by full type name strings.
          if(Common.Utils.ImplementsInterface(svnType, "PELTELOR.ElreVia.DataSourcesObject.IDataSourcesObject"))
          {
            retValue = Common.Utils.GetIcon(Common.Utils.ICON_DATASOURCES);
          }
          else if(Common.Utils.ImplementsInterface(svnType, "PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarmConfigurationObject"))
          {
            retValue = Common.Utils.GetIcon(Common.Utils.ICON_ALARMCONFIGURATION);
          }
          else
          {
            retValue = GetIcon(_iProjectHandle, _svnNode.ObjectGuid);
          }
        }
      }
      if(retValue == null)
      {
        retValue = Common.Utils.GetIcon(Common.Utils.ICON_EMPTY);
      }
      return retValue;
    }

    public string DisplayName
    {
      get
      {
        return _stName;
      }
    }

    public string CompletePath
    {
      get
      {
        ILanguageModelNode parentNode = _parentNode as ILanguageModelNode;
        // Only one level is prefixed, because the parent's DisplayName is used rather than its
        // CompletePath. For example, parent "Libraries" and name "Standard" give
        // "Libraries/Standard", whatever lies above.
        return parentNode == null ? DisplayName : string.Format("{0}/{1}", parentNode.DisplayName, DisplayName);
      }
    }

    public IView CreateAndPopulateView(IDetailsViewPopulator populator)
    {
      return null;
    }

    /// <summary>
    /// Grouping nodes have no details view, and CreateAndPopulateView returns null.
    /// </summary>
    public bool CanDisplayDetails
    {
      get { return false; }
    }

    public ILanguageModelNode LanguageModelNode
    {
      get { return this; }
    }

    #region ITreeTableNode Members

    public bool HasChildren
    {
      get { return 0 < ChildCount; }
    }

    public int ChildCount
    {
      get
      {
        if(_lstChildren == null)
        {
          return 0;
        }
        return _lstChildren.Count;
      }
    }

    public override ITreeTableNode Parent
    {
      get
      {
        return _parentNode;
      }
      set
      {
        _parentNode = value;
      }
    }
    public ITreeTableNode GetChild(int nIndex)
    {
      if(_lstChildren == null)
      {
        return null;
      }

      // An index out of range returns null rather than throwing.
      if(0 <= nIndex && nIndex < _lstChildren.Count)
      {
        return _lstChildren[nIndex];
      }
      return null;
    }

    public int GetIndex(ITreeTableNode node)
    {
      // Position of the given node among this node's children, or -1 when it is not one of them.
      if(_lstChildren == null)
      {
        return -1;
      }
      // A node that is not a language-model node becomes null here, and IndexOf then gives -1.
      return _lstChildren.IndexOf(node as ILanguageModelNode);
    }

    public object GetValue(int nColumnIndex)
    {
      // Only column 0 has a value, the name. Any other column throws.
      if(nColumnIndex == 0)
      {
        return _stName;
      }
      else
      {
        throw new ArgumentOutOfRangeException("nColumnIndex Aggregated");
      }
    }

    public bool IsEditable(int nColumnIndex)
    {
      return false;
    }

    /// <summary>
    /// IsEditable is false for every column, so no value is ever written.
    /// </summary>
    public void SetValue(int nColumnIndex, object value)
    {
    }

    public void SwapChildren(int nIndex1, int nIndex2)
    {
    }

    #endregion
    public override FontStyle GetFontStyle()
    {
      // Bold marks a library node whose precompile set is a source library. Every other node keeps
      // the base regular style.
      if(null != _preCompileSet && Utils.IsSourceLibrary(_preCompileSet))
      {
        return FontStyle.Bold;
      }
      return base.GetFontStyle();
    }

  }
}
