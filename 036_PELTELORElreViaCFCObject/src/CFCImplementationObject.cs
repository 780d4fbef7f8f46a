using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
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
		/// The body declares no variables of its own: values pass from box to box within the statements.
		/// </summary>
		public string GetDeclarationSnippet()
		{
			return string.Empty;
		}

		/// <summary>
		/// The ST of the body in its plainest form, in the order the elements run: a box with an instance (or a program's box) is
		/// called with its wired inputs (inst(IN1 := x);), a box of an operator or function whose value is wired to nothing is called
		/// with its wired inputs in order (ADD(x, 1);), and an output with a value wired to it is assigned that value (y := ADD(x, 1);).
		/// A value wired to an input is the variable or value of an input element, an output of an instance (inst.Q), the call of an
		/// operator or function box, or the value wired to the source mark of a sink connection mark.
		/// </summary>
		public string GetImplementationSnippet()
		{
			Dictionary<long, ICFCPin> sources = new Dictionary<long, ICFCPin>();
			foreach (ICFCConnection connection in _items.OfType<ICFCConnection>().Where(c => c.SourcePin != null && c.DestinationPin != null))
				sources[connection.DestinationPin.Id] = connection.SourcePin;
			StringBuilder st = new StringBuilder();
			foreach (ICFCElement element in _items.OfType<ICFCElement>())
			{
				if (element is CFCOutputElement && Value(sources, (ICFCPin)element.Inputs[0], new HashSet<long>()).Length > 0)
					st.AppendFormat("{0} := {1};\r\n", Text(element, 0), Value(sources, (ICFCPin)element.Inputs[0], new HashSet<long>()));
				else if (element is CFCBoxElement && Instance(element) != null)
					st.AppendFormat("{0}({1});\r\n", Instance(element), string.Join(", ", element.Inputs.OfType<ICFCPin>()
						.Select(pin => new { Name = Text(element, element.Inputs.IndexOf(pin)), Value = Value(sources, pin, new HashSet<long>()) })
						.Where(input => input.Value.Length > 0).Select(input => input.Name + " := " + input.Value)));
				else if (element is CFCBoxElement && !element.Outputs.OfType<ICFCPin>().Any(pin => sources.ContainsValue(pin)))
					st.AppendFormat("{0};\r\n", Call(sources, element, new HashSet<long>()));
			}
			return st.ToString();
		}

		private static string Text(ICFCElement element, int nIndex)
		{
			ICFCText text = nIndex >= 0 && nIndex < element.Texts.Count ? element.Texts[nIndex] as ICFCText : null;
			return text != null && text.Text != null ? text.Text.Trim() : string.Empty;
		}

		/// <summary>
		/// The instance a box calls: its instance text, or its type for a program; null for an operator or function.
		/// </summary>
		private static string Instance(ICFCElement box)
		{
			if (box.KindOfCall == KindOfCall.Prg)
				return Text(box, box.Inputs.Count + box.Outputs.Count);
			string stInstance = Text(box, box.Inputs.Count + box.Outputs.Count + 1);
			return stInstance.Length > 0 && stInstance != "???" ? stInstance : null;
		}

		private string Call(Dictionary<long, ICFCPin> sources, ICFCElement box, HashSet<long> path)
		{
			path.Add(box.Id);
			string stCall = Text(box, box.Inputs.Count + box.Outputs.Count) + "(" + string.Join(", ", box.Inputs.OfType<ICFCPin>().Select(pin => Value(sources, pin, path)).Where(stValue => stValue.Length > 0)) + ")";
			path.Remove(box.Id);
			return stCall;
		}

		/// <summary>
		/// The value wired to the input; empty for none, and for a box that the path to the input passes already (a loop).
		/// </summary>
		private string Value(Dictionary<long, ICFCPin> sources, ICFCPin input, HashSet<long> path)
		{
			ICFCPin source;
			ICFCElement element = sources.TryGetValue(input.Id, out source) && source.OwningList != null ? source.OwningList.Owner as ICFCElement : null;
			string stValue = string.Empty;
			if (element is CFCInputElement)
				stValue = Text(element, 0);
			else if (element is CFCBoxElement && Instance(element) != null)
				stValue = Instance(element) + "." + Text(element, element.Inputs.Count + element.Outputs.IndexOf(source));
			else if (element is CFCBoxElement && !path.Contains(element.Id))
				stValue = Call(sources, element, path);
			else if (element is CFCSinkConnectionMark)
			{
				ICFCElement mark = _items.OfType<CFCSourceConnectionMark>().FirstOrDefault(m => Text(m, 0) == Text(element, 0));
				if (mark != null && path.Add(mark.Id))
				{
					stValue = Value(sources, (ICFCPin)mark.Inputs[0], path);
					path.Remove(mark.Id);
				}
			}
			if (stValue.Length > 0 && source.Negated)
				stValue = "NOT (" + stValue + ")";
			return stValue.Length > 0 && input.Negated ? "NOT (" + stValue + ")" : stValue;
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
