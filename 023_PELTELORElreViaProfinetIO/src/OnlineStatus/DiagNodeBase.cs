/*
 * Gives diagnosis tree nodes a shared child list and parent link so that subclasses only have to
 * supply GetValue. All the editing members do nothing or report false, so these trees are
 * display-only.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibraryManager;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
   abstract class DiagNodeBase : Controls.Controls.ITreeTableNode
   {
      /// <summary>
      /// Holds the children in insertion order, and GetChild indexes straight into it.
      /// </summary>
      private List<DiagNodeBase> _children = new List<DiagNodeBase>();
      protected Controls.Controls.ITreeTableNode _parent;

      public abstract object GetValue(int nColumnIndex);

      public List<DiagNodeBase> Children
      {
         get
         {
            return this._children;
         }
         set
         {
            // Replacing the list does not update the Parent of the nodes inside it.
            this._children = value;
         }
      }

      /// <summary>
      /// Sets the child's Parent to this node so that navigation upward works.
      /// </summary>
      public void AddChild(DiagNodeBase node)
      {
         this._children.Add(node);

         node.Parent = this;
      }

      #region ITreeTableNode Member

      public bool IsEditable(int nColumnIndex)
      {
         return false;
      }

      public void SetValue(int nColumnIndex, object value)
      {
      }

      public int ChildCount
      {
         get
         {
            return this._children.Count;
         }
      }

      public Controls.Controls.ITreeTableNode GetChild(int nIndex)
      {
         // An index outside 0 to ChildCount-1 throws ArgumentOutOfRangeException from the list.
         return this._children[nIndex];
      }

      public int GetIndex(Controls.Controls.ITreeTableNode node)
      {
         // Returns -1 for any node, whether or not it is a child of this one.
         return -1;
      }

      public bool HasChildren
      {
         get
         {
            return this._children.Count > 0;
         }
      }

      public Controls.Controls.ITreeTableNode Parent
      {
         get
         {
            return this._parent;
         }
         set
         {
            this._parent = value;
         }
      }

      public void SwapChildren(int nIndex1, int nIndex2)
      {
      }

      #endregion
   }
}
