using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// The CFC body of a POU, action, method, property accessor or transition: its items (elements,
	/// connections and pages) in the order they run, and the routed paths of its connections. Ids come
	/// from the id generator of the owner object; an item is found by its id at any depth.
	/// </summary>
	[TypeGuid("{E4C19A7B-3F62-4D08-A5B1-9C7E2D4F6A31}")]
	public class CFCImplementationObject : GenericObject2, ICFCImplementationObject2, ICFCRoutingImplementationObject2, ICFCParameterImplementationObject, ICFCParameterManager
	{
		[DefaultSerialization("Items")]
		private CFCItemList _items = new CFCItemList();

		[DefaultSerialization("RoutingPaths")]
		private CFCConnectionPathTable _routingPaths = new CFCConnectionPathTable();

		[DefaultSerialization("AutoSizeCanvas")]
		private bool _bAutoSizeCanvas = true;

		[DefaultSerialization("CanvasSize")]
		private Size _canvasSize;

		[DefaultSerialization("AreElementsSpaceOptimized")]
		private bool _bAreElementsSpaceOptimized;

		private IObject _owner;

		public event CFCItemEventHandler ItemAdded;
		public event CFCItemEventHandler ItemRemoved;
		public event CFCItemChangedEventHandler ItemChanged;

		public CFCImplementationObject()
		{
			_items.Owner = this;
		}

		public IObject OwnerObject
		{
			get { return _owner; }
			set
			{
				_owner = value;
				if (value != null)
					OnOwnerObjectSet();
			}
		}

		protected virtual void OnOwnerObjectSet()
		{
		}

		public ICFCItemList Items
		{
			get { return _items; }
		}

		/// <summary>
		/// The item with the id among the items, their pins, texts and parameters and the pages' texts; null if none has it.
		/// </summary>
		public ICFCItem Find(long nId)
		{
			return Find(_items, nId);
		}

		private static ICFCItem Find(ICFCItemList list, long nId)
		{
			if (list == null)
				return null;
			foreach (ICFCItem item in list)
			{
				if (item.Id == nId)
					return item;
				ICFCItem found = null;
				ICFCElement element = item as ICFCElement;
				if (element != null)
				{
					found = Find(element.Inputs, nId) ?? Find(element.Outputs, nId) ?? Find(element.Texts, nId) ?? Find(element.Parameters, nId) ?? Find(element.Items, nId);
					if (found == null && element is ICFCElement4)
						found = Find(((ICFCElement4)element).PreparedParameters, nId);
				}
				ICFCPage page = item as ICFCPage;
				if (page != null)
					found = page.Name.Id == nId ? page.Name : page.Description.Id == nId ? page.Description : null;
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// The place of the item (or of the body's item with its id) in the run: the number of items
		/// before it in the body that run too (counting from 0); -1 for an item that does not run
		/// (inputs, comments, connections, pages) or that the body does not hold.
		/// </summary>
		public int GetExecutionOrder(ICFCItem item)
		{
			ICFCItem4 ordered = item as ICFCItem4;
			if (ordered == null || !ordered.HasExecutionOrder)
				return -1;
			int nOrder = 0;
			foreach (ICFCItem other in _items)
			{
				if (other == item || other.Id == item.Id)
					return nOrder;
				if (other is ICFCItem4 && ((ICFCItem4)other).HasExecutionOrder)
					nOrder++;
			}
			return -1;
		}

		public void Accept(ICFCItemVisitor visitor)
		{
			visitor.Visit(this);
		}

		internal void RaiseItemAdded(CFCItemEventArgs e)
		{
			if (ItemAdded != null)
				ItemAdded(this, e);
		}

		internal void RaiseItemRemoved(CFCItemEventArgs e)
		{
			if (ItemRemoved != null)
				ItemRemoved(this, e);
		}

		internal void RaiseItemChanged(CFCItemChangedEventArgs e)
		{
			if (ItemChanged != null)
				ItemChanged(this, e);
		}

		/// <summary>
		/// A position is the id of an item: its primary text, or the id where it has none.
		/// </summary>
		public string GetPositionText(long nPosition)
		{
			ICFCItem item = Find(nPosition);
			if (item == null)
				return string.Empty;
			short nOffset = 0;
			int nLength = 0;
			string stText = item.GetContentString(ref nOffset, ref nLength, false);
			return string.IsNullOrEmpty(stText) ? nPosition.ToString() : stText;
		}

		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			ICFCItem item = Find(nPosition);
			if (item == null)
			{
				nLength = 0;
				return string.Empty;
			}
			short nOffset = 0;
			return item.GetContentString(ref nOffset, ref nLength, bWord);
		}

		/// <summary>
		/// The language model of CFC bodies is made by the host's compiler, which the stand-in lacks: no snippets.
		/// </summary>
		public string GetDeclarationSnippet()
		{
			return string.Empty;
		}

		public string GetImplementationSnippet()
		{
			return string.Empty;
		}

		public bool AutoSizeCanvas
		{
			get { return _bAutoSizeCanvas; }
			set { _bAutoSizeCanvas = value; }
		}

		public Size CanvasSize
		{
			get { return _canvasSize; }
			set { _canvasSize = value; }
		}

		public ICFCConnectionPathTable RoutingPaths
		{
			get { return _routingPaths; }
			set { _routingPaths = value as CFCConnectionPathTable ?? new CFCConnectionPathTable(); }
		}

		public bool AreElementsSpaceOptimized
		{
			get { return _bAreElementsSpaceOptimized; }
			set { _bAreElementsSpaceOptimized = value; }
		}

		public ICFCParameterManager ParameterManager
		{
			get { return this; }
		}

		/// <summary>
		/// The parameters of the given origin held by the elements of the body (and of the groups in them).
		/// </summary>
		public IEnumerable<ICFCParameter2> GetAllParameters(ParameterOrigin origin)
		{
			return Elements(_items).SelectMany(element => Parameters(element, origin)).ToList();
		}

		public IEnumerable<ICFCParameter2> GetAllParameters(ParameterOrigin origin, ICFCElement owningElement)
		{
			return owningElement != null ? Parameters(owningElement, origin).ToList() : new List<ICFCParameter2>();
		}

		private static IEnumerable<ICFCElement> Elements(ICFCItemList list)
		{
			foreach (ICFCElement element in list.OfType<ICFCElement>())
			{
				yield return element;
				if (element.Items != null)
					foreach (ICFCElement inner in Elements(element.Items))
						yield return inner;
			}
		}

		private static IEnumerable<ICFCParameter2> Parameters(ICFCElement element, ParameterOrigin origin)
		{
			IEnumerable<ICFCItem> parameters = element.Parameters != null ? element.Parameters.Cast<ICFCItem>() : Enumerable.Empty<ICFCItem>();
			ICFCElement4 element4 = element as ICFCElement4;
			if (element4 != null && element4.PreparedParameters != null)
				parameters = parameters.Concat(element4.PreparedParameters.Cast<ICFCItem>());
			return parameters.OfType<ICFCParameter2>().Where(parameter => parameter.Origin == origin);
		}

		public override void AfterDeserialize()
		{
			base.AfterDeserialize();
			_items.Owner = this;
		}

		/// <summary>
		/// A copy of every item (with its id) and of the routed paths, for no owner object yet.
		/// </summary>
		public override object Clone()
		{
			CFCImplementationObject clone = (CFCImplementationObject)MemberwiseClone();
			clone.ItemAdded = null;
			clone.ItemRemoved = null;
			clone.ItemChanged = null;
			clone._owner = null;
			clone._items = (CFCItemList)_items.Clone();
			clone._items.Owner = clone;
			clone._routingPaths = (CFCConnectionPathTable)_routingPaths.Clone();
			return clone;
		}
	}
}
