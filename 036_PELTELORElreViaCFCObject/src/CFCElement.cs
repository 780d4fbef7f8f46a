/*
 * Base for the elements of a CFC body. Each element owns six item lists (inputs, outputs, texts,
 * parameters, items, prepared parameters) and sets itself as their Owner. That link is set again
 * after construction, deserialization, cloning and replacement of PreparedParameters, because a
 * pin is traced back to its element through OwningList.Owner, as GetConnections does. The page is
 * stored only as an id and resolved through the implementation object on each read. Subclasses
 * narrow the pin-count limits and turn on features such as EN/ENO, forcing or routing by
 * overriding the virtual properties.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// The base of the elements of a CFC body (boxes, inputs, outputs, jumps, labels, returns, marks,
	/// comments): the element holds its pins, texts and parameters in lists of its own, and lies on a
	/// page (its id; -1 on none) of a page-oriented body.
	/// </summary>
	public abstract class CFCElement : CFCItem, ICFCElement8
	{
		[DefaultSerialization("Inputs")]
		private CFCItemList _inputs = new CFCItemList();

		[DefaultSerialization("Outputs")]
		private CFCItemList _outputs = new CFCItemList();

		[DefaultSerialization("Texts")]
		private CFCItemList _texts = new CFCItemList();

		[DefaultSerialization("Parameters")]
		private CFCItemList _parameters = new CFCItemList();

		[DefaultSerialization("Items")]
		private CFCItemList _items = new CFCItemList();

		[DefaultSerialization("PreparedParameters")]
		private CFCItemList _preparedParameters = new CFCItemList();

		[DefaultSerialization("EnEno")]
		private bool _bEnEno;

		[DefaultSerialization("KindOfCall")]
		private KindOfCall _kindOfCall;

		/// <summary>
		/// -1 means no page; OwningPage returns null for any negative id.
		/// </summary>
		[DefaultSerialization("OwningPageId")]
		private long _nOwningPageId = -1;

		[DefaultSerialization("PageArea")]
		private PageArea _pageArea;

		[DefaultSerialization("ContainsExtensibleInputs")]
		private bool _bContainsExtensibleInputs;

		[DefaultSerialization("Forced")]
		private bool _bForced;

		[DefaultSerialization("IsFeedbackStart")]
		private bool _bIsFeedbackStart;

		[DefaultSerialization("IsRoutedOver2Editors")]
		private bool _bIsRoutedOver2Editors;

		[DefaultSerialization("ConnectedSourceHostGuid")]
		private Guid _connectedSourceHostGuid;

		[DefaultSerialization("ConnectedSinkHostGuid")]
		private Guid _connectedSinkHostGuid;

		[DefaultSerialization("ConnectedSrcConnMarkId")]
		private long _nConnectedSrcConnMarkId;

		[DefaultSerialization("RoutedConnMarkGlobalVariableName")]
		private string _stRoutedConnMarkGlobalVariableName;

		[DefaultSerialization("RoutedConnMarkGlobalVariableType")]
		private string _stRoutedConnMarkGlobalVariableType;

		protected CFCElement()
		{
			// The lists come from the field initializers; this makes the element their owner.
			OwnLists();
		}

		/// <summary>
		/// A new element with the given pins and one text for each primary text.
		/// </summary>
		protected CFCElement(int nInputs, int nOutputs, int nTexts) : this()
		{
			// The chained parameterless constructor has already set ownership, so pins and texts
			// go into owned lists; e.g. (1, 0, 1) gives one input pin, no output pins and one
			// text.
			for (int i = 0; i < nInputs; i++)
				_inputs.Add(new CFCInputPin());
			for (int i = 0; i < nOutputs; i++)
				_outputs.Add(new CFCOutputPin());
			for (int i = 0; i < nTexts; i++)
				_texts.Add(new CFCText());
		}

		private void OwnLists()
		{
			// Runs whenever the list instances may be new: from the constructor, after
			// deserialization and after cloning.
			foreach (CFCItemList list in new[] { _inputs, _outputs, _texts, _parameters, _items, _preparedParameters })
				list.Owner = this;
		}

		public virtual int MinInputPinCount
		{
			get { return 0; }
		}

		/// <summary>
		/// By default the pin counts are open, from 0 to int.MaxValue.
		/// </summary>
		public virtual int MaxInputPinCount
		{
			get { return int.MaxValue; }
		}

		public virtual int MinOutputPinCount
		{
			get { return 0; }
		}

		public virtual int MaxOutputPinCount
		{
			get { return int.MaxValue; }
		}

		public virtual bool HasEnEno
		{
			get { return false; }
		}

		public bool EnEno
		{
			get { return _bEnEno; }
			set
			{
				bool bOld = _bEnEno;
				_bEnEno = value;
				// The change notification goes out only on a real change, carrying the old and new
				// values.
				if (bOld != value)
					OnChanged("EnEno", bOld, value);
			}
		}

		public KindOfCall KindOfCall
		{
			get { return _kindOfCall; }
			// Unlike EnEno, this setter and the other plain setters below raise no change
			// notification.
			set { _kindOfCall = value; }
		}

		public ICFCItemList Inputs
		{
			get { return _inputs; }
		}

		public ICFCItemList Outputs
		{
			get { return _outputs; }
		}

		public ICFCItemList Texts
		{
			get { return _texts; }
		}

		public ICFCItemList Parameters
		{
			get { return _parameters; }
		}

		public ICFCItemList Items
		{
			get { return _items; }
		}

		public ICFCItemList PreparedParameters
		{
			get { return _preparedParameters; }
			set
			{
				// Anything that is not a CFCItemList, null included, is replaced by a new empty
				// list, and the list kept is claimed by this element.
				_preparedParameters = value as CFCItemList ?? new CFCItemList();
				_preparedParameters.Owner = this;
			}
		}

		public bool UsesParameterInitialization
		{
			get { return false; }
		}

		/// <summary>
		/// The page of this element in the implementation object that holds it; setting it keeps the page's id.
		/// </summary>
		public ICFCPage OwningPage
		{
			get
			{
				CFCImplementationObject impl = ImplementationObject;
				// Resolved on each read: null when the element is in no implementation object, its
				// page id is negative, or the id finds no page.
				return impl != null && _nOwningPageId >= 0 ? impl.Find(_nOwningPageId) as ICFCPage : null;
			}
			set
			{
				long nOld = _nOwningPageId;
				// Only the page's id is kept, -1 for null; the change event reports the old and
				// new ids, not page objects.
				_nOwningPageId = value != null ? value.Id : -1;
				if (nOld != _nOwningPageId)
					OnChanged("OwningPage", nOld, _nOwningPageId);
			}
		}

		public long OwningPageId
		{
			get { return _nOwningPageId; }
		}

		public PageArea PageArea
		{
			get { return _pageArea; }
			set { _pageArea = value; }
		}

		/// <summary>
		/// The connections of the implementation object from or to a pin of this element.
		/// </summary>
		public IEnumerable<ICFCConnection> GetConnections()
		{
			CFCImplementationObject impl = ImplementationObject;
			if (impl == null)
				yield break;
			// Scans every item of the implementation object, so the cost grows with the whole
			// body; a connection with both ends on this element is still yielded once.
			foreach (ICFCItem item in impl.Items)
			{
				ICFCConnection connection = item as ICFCConnection;
				if (connection != null && (IsOwnPin(connection.SourcePin) || IsOwnPin(connection.DestinationPin)))
					yield return connection;
			}
		}

		private bool IsOwnPin(ICFCPin pin)
		{
			// A pin belongs to this element when the list holding it is owned by this element.
			return pin != null && pin.OwningList != null && pin.OwningList.Owner == this;
		}

		public bool ContainsExtensibleInputs
		{
			get { return _bContainsExtensibleInputs; }
			set { _bContainsExtensibleInputs = value; }
		}

		public virtual bool CanForceValue
		{
			get { return false; }
		}

		public bool Forced
		{
			get { return _bForced; }
			set { _bForced = value; }
		}

		public bool CanSetFeedbackStart
		{
			// A feedback start needs an execution order and at least one input.
			get { return HasExecutionOrder && _inputs.Count > 0; }
		}

		public bool IsFeedbackStart
		{
			get { return _bIsFeedbackStart; }
			set { _bIsFeedbackStart = value; }
		}

		public virtual bool CanRouteOver2Editors
		{
			get { return false; }
		}

		public bool IsRoutedOver2Editors
		{
			get { return _bIsRoutedOver2Editors; }
			set { _bIsRoutedOver2Editors = value; }
		}

		public Guid ConnectedSourceHostGuid
		{
			get { return _connectedSourceHostGuid; }
			set { _connectedSourceHostGuid = value; }
		}

		public Guid ConnectedSinkHostGuid
		{
			get { return _connectedSinkHostGuid; }
			set { _connectedSinkHostGuid = value; }
		}

		public long ConnectedSrcConnMarkId
		{
			get { return _nConnectedSrcConnMarkId; }
			set { _nConnectedSrcConnMarkId = value; }
		}

		public string RoutedConnMarkGlobalVariableName
		{
			get { return _stRoutedConnMarkGlobalVariableName; }
			set { _stRoutedConnMarkGlobalVariableName = value; }
		}

		public string RoutedConnMarkGlobalVariableType
		{
			get { return _stRoutedConnMarkGlobalVariableType; }
			set { _stRoutedConnMarkGlobalVariableType = value; }
		}

		protected override string ContentText
		{
			// The first text stands for the element's content; with no texts the content is empty.
			get { return _texts.Count > 0 ? ((ICFCText)_texts[0]).Text : string.Empty; }
		}

		public override void Accept(ICFCItemVisitor visitor)
		{
			visitor.Visit(this);
		}

		public override void AfterDeserialize()
		{
			base.AfterDeserialize();
			// Restores the owner link on each deserialized list.
			OwnLists();
		}

		/// <summary>
		/// The copy gets copies of the pins, texts and parameters, with their ids.
		/// </summary>
		public override void AfterClone()
		{
			base.AfterClone();
			// Before these lines the copy shares the original's list objects; each one is swapped
			// for a clone and then taken over by the copy, so the copy's pins resolve to the copy.
			_inputs = (CFCItemList)_inputs.Clone();
			_outputs = (CFCItemList)_outputs.Clone();
			_texts = (CFCItemList)_texts.Clone();
			_parameters = (CFCItemList)_parameters.Clone();
			_items = (CFCItemList)_items.Clone();
			_preparedParameters = (CFCItemList)_preparedParameters.Clone();
			OwnLists();
		}
	}
}
