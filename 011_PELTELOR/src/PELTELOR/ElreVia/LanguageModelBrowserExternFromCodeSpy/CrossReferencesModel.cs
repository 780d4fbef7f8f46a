using System;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;
using PELTELOR.ElreVia.LanguageModelBrowserFromCodeSpy;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy
{
	/// <summary>
	/// Model to display the referece results.
	/// </summary>
	internal class CrossReferencesModel : AbstractTreeTableModel
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="columnLabel">Label of single colum. Shows the end results</param>
		public CrossReferencesModel(string columnLabel)
			: base()
		{
			// The model has exactly one column, which is why CrossRefPOU.GetValue accepts only
			// column index 0.
			this.UnderlyingModel.AddColumn(columnLabel, 
										   HorizontalAlignment.Left, 
				                           IconLabelTreeTableViewRenderer.NormalString, 
										   IconTextBoxTreeTableViewEditor.TextBox, 
										   false);
		}

		/// <summary>
		/// Add a leaf POU to the root
		/// </summary>
		/// <param name="crossRef">Cross reference POU object</param>
		public void AddCrossRef(CrossRefPOU crossRef)
		{
			// Every POU is added as a root node, so the result is a flat list rather than a nested
			// tree.
			this.UnderlyingModel.AddRootNode(crossRef);
		}
	}

	/// <summary>
	/// Tree node representing a POU of the cross reference results
	/// </summary>
	internal class CrossRefPOU : ITreeTableNode2
	{
		private int _signatureId;
		private string _pouName;
		private ICompileContext11 _comcon;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="comcon">Context to read data</param>
		/// <param name="signId">Signature id of the POU</param>
		public CrossRefPOU(ICompileContext11 comcon, int signId)
		{
			_comcon = comcon;
			_signatureId = signId;
			// The name is computed once here, so later changes in the compile context are not
			// reflected.
			_pouName = CrossReferenceUtils.CreateCompletePOUName(_comcon, _signatureId);
		}

		public int SignatureId
		{
			get { return _signatureId; }
		}

		public string PouName
		{
			get { return _pouName; }
		}


		public string TreePathToSignature
		{
			get { return CrossReferenceUtils.ConvertCompletePOUNameToTreePath(_pouName); }
		}


		#region ITreeTableNode2 Member

		public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == 0)
			{
				// No icon is passed, so only the POU name is shown.
				return new IconLabelTreeTableViewCellData(null, _pouName);
			}
			else
			{
				throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This cell is read-only.");
		}

		public int GetIndex(ITreeTableNode node)
		{
			// A leaf has no children, so no node is ever found at any index.
			return -1;
		}

		/// <summary>
		/// Nothing to swap, since the node has no children.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2) 
		{}

		public ITreeTableNode GetChild(int nIndex)
		{
			// Always throws, because the child count is always zero.
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public bool HasChildren
		{
			get 
			{
				return false;
			}
		}

		public int ChildCount
		{
			get 
			{
				return 0;
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public string GetToolTipText(int nColumnIndex)
		{
			return "";
		}
		#endregion
	}
}
