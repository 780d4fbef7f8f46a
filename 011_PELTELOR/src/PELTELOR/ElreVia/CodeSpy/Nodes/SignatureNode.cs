/*
 * Shows one signature (a POU, method, interface, data type or global variable list) inside a POU
 * set as a node in the language-model tree table. Signature nodes nest through AddChild, which
 * links each child back to its parent. CompletePath follows that parent chain and adds a bracketed
 * set heading according to the parent's KindOf. The icon comes from the signature's object in the
 * project when one is found, otherwise from its POU type. Selecting the node opens a signature
 * details view keyed by that path and filled by the populator.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PELTELOR.ElreVia.CodeSpy.Common;
using PELTELOR.ElreVia.CodeSpy.DetailViews;
using PELTELOR.ElreVia.CodeSpy.DetailViews.Signature;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.CodeSpy.Nodes
{
	public class SignatureNode : AbstractLanguageModelNode, ILanguageModelNode, ITreeTableNode, ILanguageModelNodeContainingNode
	{
		/// <summary>
		/// Kept in step with _stName by the Signature setter.
		/// </summary>
		ISignature						_signature;
		string							_stName;
		int								_iProjecthandle;
		LanguageModelTableModel			_model;
		List<SignatureNode>				_lstChildren;
		ITreeTableNode					_parentNode;

		/// <summary>
		/// This overload leaves the project handle at its default of 0 for the icon lookup.
		/// </summary>
		internal SignatureNode(ITreeTableNode parentNode, ILMPouSet lmPouSet, ISignature signature, LanguageModelTableModel model)
			: base(lmPouSet)
		{
			_lmPouSet = lmPouSet;
			this.Signature = signature;
			_model = model;
			_parentNode = parentNode;
		}

		internal SignatureNode(ITreeTableNode parentNode ,ILMPouSet lmPouSet, ISignature signature, int iProjecthandle, LanguageModelTableModel model)
			: base(lmPouSet)
		{
			_lmPouSet = lmPouSet;
			this.Signature = signature;
			_model = model;
			_parentNode = parentNode;
			_iProjecthandle = iProjecthandle;
		}

		/// <summary>
		/// Only signature nodes can be children, and each added child is re-parented to this node.
		/// </summary>
		internal void AddChild(SignatureNode child)
		{
			if (_lstChildren == null)
			{
				_lstChildren = new List<SignatureNode>();
			}
			_lstChildren.Add(child);
			child.Parent = this;
		}

		internal ISignature Signature
		{
			[ExcludeFromCodeCoverage]
			get
			{
				return _signature;
			}
			set
			{
				// Setting the signature also refreshes the display name from OrgName, or sets it
				// to null for a null signature.
				_signature = value;
				_stName = _signature != null ? _signature.OrgName : null;
			}
		}

		#region Implementation of ILanguageModelNode

		public Icon GetIcon()
		{
			Icon icon = null;

			Guid messageGUID = _signature.MessageGuid;

			if (!APEnvironment.ObjectMgr.ExistsObject(_iProjecthandle, messageGUID))
				messageGUID = _signature.ObjectGuid;

			// Looks up the icon of the signature's object in the project first.
			icon = GetIcon(_iProjecthandle, _signature.ObjectGuid);

			// Falls back to a POU-type icon when no object icon was found, and always uses it
			// under a GroupingNode. Unknown operators share the function and function block icon,
			// while unlisted types leave icon null for the next step.
			if (icon == null || _parentNode is GroupingNode)
			{
				switch (_signature.POUType)
				{
					case Operator.ToUnknown:
					case Operator.ToFunction:
					case Operator.ToFunctionBlock:
						icon = Utils.GetIcon(Utils.ICON_STPOU);
						break;
					case Operator.ToInterface:
						icon = Utils.GetIcon(Utils.ICON_INTERFACE);
						break;
					case Operator.ToMethod:
						icon = Utils.GetIcon(Utils.ICON_STMETHOD);
						break;
					case Operator.ToDUTObject:
						icon = Utils.GetIcon(Utils.ICON_DUT);
						break;
					case Operator.ToGVLObject:
						icon = Utils.GetIcon(Utils.ICON_GVL);
						break;
					default:
						break;
				}
			}

			// Any case still without an icon gets the empty icon.
			if (icon == null)
			{
				icon = Utils.GetIcon(Utils.ICON_EMPTY);
			}

			return icon;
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
				if (parentNode == null)
				{
					return this.DisplayName;
				}

				string completePath = string.Empty;
				
				// Under a precompile, compiled application or downloaded application set, the
				// matching heading goes in front unless the parent's path already starts with it.
				// Example: a PreCompiledSet parent with path "LibA" and name "FB_X" gives
				// "[Precompile Sets]/LibA/FB_X". A parent path of "[Precompile Sets]/LibA" gives
				// the same result without doubling the heading.
				if (parentNode.KindOf == ELMPouSetsType.PreCompiledSet)
				{
					if (parentNode.CompletePath.StartsWith("[Precompile Sets]"))
					{
						completePath = string.Format("{0}/{1}", parentNode.CompletePath, this.DisplayName);
					}
					else
					{
						completePath = string.Format("{0}/{1}/{2}", "[Precompile Sets]", parentNode.CompletePath, this.DisplayName);
					}
				}
				else if (parentNode.KindOf == ELMPouSetsType.CompiledApplicationSet)
				{
					if (parentNode.CompletePath.StartsWith("[Compiled Application Sets]"))
					{
						completePath = string.Format("{0}/{1}", parentNode.CompletePath, this.DisplayName);
					}
					else
					{
						completePath = string.Format("{0}/{1}/{2}", "[Compiled Application Sets]", parentNode.CompletePath, this.DisplayName);
					}
				}
				else if (parentNode.KindOf == ELMPouSetsType.ReferenceContext)
				{
					if (parentNode.CompletePath.StartsWith("[Downloaded Application Sets]"))
					{
						completePath = string.Format("{0}/{1}", parentNode.CompletePath, this.DisplayName);
					}
					else
					{
						completePath = string.Format("{0}/{1}/{2}", "[Downloaded Application Sets]", parentNode.CompletePath, this.DisplayName);
					}
				}
				else
				{
					// Any other kind joins the parent path and the name directly.
					return string.Format("{0}/{1}", parentNode.CompletePath, this.DisplayName);
				}
				
				return completePath;
			}
		}

		#endregion

		#region Implementation of ITreeTableNode

		public ILanguageModelNode LanguageModelNode
		{
			get { return this; }
		}

		public bool HasChildren
		{
			get
			{
				return (0 < this.ChildCount);
			}
		}

		public int ChildCount
		{
			get
			{
				if (_lstChildren == null)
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
			if (0 <= nIndex && nIndex < _lstChildren.Count)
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
			// The cast turns any other node type into null, which is never in the list, so the
			// result is -1.
			return _lstChildren.IndexOf(node as SignatureNode);
		}

		/// <summary>
		/// Column 0 shows DisplayName, the signature's OrgName; other columns throw.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == 0)
			{
				return this.DisplayName;
			}
			throw new System.ArgumentOutOfRangeException("nColumnIndex Aggregated");
		}

		/// <summary>
		/// Read-only in the table: nothing is editable, and value or order changes are ignored.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public void SetValue(int nColumnIndex, object value)
		{
			return;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			return;
		}

		#endregion

		#region Implementation of IDetailsView

		/// <summary>
		/// Unlike a POU set node, every signature node opens a view. It opens the signature details
		/// view keyed by CompletePath, fills it through the populator, then sets the caption from
		/// the name and path.
		/// </summary>
		public IView CreateAndPopulateView(IDetailsViewPopulator populator)
		{
			IView view = APEnvironment.Engine.Frame.OpenView(SignatureDetailsFactory.TypeGuid, CompletePath);
			ISignatureDetailsView detailsView = view as ISignatureDetailsView;
			populator.Populate(this, detailsView);
			detailsView.SetCaptionAndDescription(DisplayName, CompletePath);
			return view;
		}

		#endregion
	}
}
