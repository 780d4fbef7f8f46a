using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.IO;

namespace PELTELOR.ElreVia.CodeSpy.Common
{
	/// <summary>
	/// An abstract class that represents a node in a TreeTableNode that is used for exporting data.
	/// </summary>
	public abstract class AbstractExportableNode
	{
		#region abstract / virtual methods

		/// <summary>
		/// Exports the node values.
		/// </summary>
		internal abstract void ExportNodeValues(StreamWriter sw, string stDelimiter);

		#endregion

		#region ITreeTableNode Member

		/// <summary>
		/// The members below give a fixed leaf: no children, no parent, not editable.
		/// </summary>
		public bool HasChildren
		{
			get { return false; }
		}

		public int ChildCount
		{
			get { return 0; }
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public virtual void SetValue(int nColumnIndex, object value)
		{
			// Values are read-only unless a subclass overrides this.
			throw new InvalidOperationException();
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			// A leaf has no child at any index.
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public virtual bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		#endregion
	}
}
