using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// The base of every item of a CFC body: its id (negative until the editor assigns one from the
	/// owner's id generator), its bounds in grid units, the list holding it and its group. A change of
	/// a property is raised on the item and on the implementation object that holds it.
	/// </summary>
	public abstract class CFCItem : GenericObject2, ICFCItem5
	{
		[DefaultSerialization("Id")]
		private long _nId = -1;

		[DefaultSerialization("Bounds")]
		private Rectangle _bounds;

		[DefaultSerialization("ElementGroupId")]
		private Guid? _elementGroupId;

		private ICFCItemList _owningList;

		public event CFCItemChangedEventHandler ItemChanged;

		public long Id
		{
			get { return _nId; }
			set { _nId = value; }
		}

		public ICFCItemList OwningList
		{
			get { return _owningList; }
			set { _owningList = value; }
		}

		public Rectangle Bounds
		{
			get { return _bounds; }
			set
			{
				Rectangle old = _bounds;
				_bounds = value;
				if (old != value)
					OnChanged("Bounds", old, value);
			}
		}

		public Guid? ElementGroupId
		{
			get { return _elementGroupId; }
			set
			{
				Guid? old = _elementGroupId;
				_elementGroupId = value;
				OnChanged("ElementGroupId", old, value);
			}
		}

		public bool IsPartOfAGroup
		{
			get { return _elementGroupId.HasValue; }
		}

		/// <summary>
		/// Items whose position in the body is their place in the run: boxes, outputs, jumps, returns.
		/// </summary>
		public virtual bool HasExecutionOrder
		{
			get { return false; }
		}

		public virtual string Declarations
		{
			get { return string.Empty; }
		}

		public virtual string Statements
		{
			get { return string.Empty; }
		}

		public string PragmaStatements
		{
			get { return string.Empty; }
		}

		public string StatementsNoErrors
		{
			get { return Statements; }
		}

		public string FullStatementsNotImplicit
		{
			get { return Statements; }
		}

		public virtual string GetExpression(int nIndex)
		{
			return string.Empty;
		}

		/// <summary>
		/// The text of the item from nOffset on (all of it with a length of 0 or less); bWord takes the word at nOffset.
		/// </summary>
		public string GetContentString(ref short nOffset, ref int nLength, bool bWord)
		{
			string stContent = ContentText ?? string.Empty;
			if (nOffset < 0 || nOffset > stContent.Length)
				nOffset = 0;
			if (bWord)
			{
				int nStart = nOffset;
				while (nStart > 0 && (char.IsLetterOrDigit(stContent[nStart - 1]) || stContent[nStart - 1] == '_'))
					nStart--;
				int nEnd = nOffset;
				while (nEnd < stContent.Length && (char.IsLetterOrDigit(stContent[nEnd]) || stContent[nEnd] == '_'))
					nEnd++;
				nOffset = (short)nStart;
				nLength = nEnd - nStart;
			}
			else if (nLength <= 0 || nOffset + nLength > stContent.Length)
				nLength = stContent.Length - nOffset;
			return stContent.Substring(nOffset, nLength);
		}

		/// <summary>
		/// The text that the item shows, searched by GetContentString.
		/// </summary>
		protected virtual string ContentText
		{
			get { return string.Empty; }
		}

		public IInputAssistantCategory[] InputAssistantCategories
		{
			get { return new IInputAssistantCategory[0]; }
		}

		public abstract void Accept(ICFCItemVisitor visitor);

		/// <summary>
		/// The implementation object that holds the item, through the lists and items above it; null while it is held by none.
		/// </summary>
		public CFCImplementationObject ImplementationObject
		{
			get
			{
				for (ICFCItemList list = _owningList; list != null; )
				{
					if (list.Owner is CFCImplementationObject)
						return (CFCImplementationObject)list.Owner;
					ICFCItem owner = list.Owner as ICFCItem;
					list = owner != null ? owner.OwningList : null;
				}
				return null;
			}
		}

		protected void OnChanged(string stProperty, object oldValue, object newValue)
		{
			CFCItemChangedEventArgs e = new CFCItemChangedEventArgs(this, stProperty, oldValue, newValue);
			if (ItemChanged != null)
				ItemChanged(this, e);
			CFCImplementationObject impl = ImplementationObject;
			if (impl != null)
				impl.RaiseItemChanged(e);
		}

		/// <summary>
		/// A copy with the same id and values, held by no list; the child lists of an element are copied item by item.
		/// </summary>
		public override object Clone()
		{
			CFCItem clone = (CFCItem)MemberwiseClone();
			clone.ItemChanged = null;
			clone._owningList = null;
			clone.AfterClone();
			return clone;
		}
	}
}
