using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Represents a sequence of SFC elements
	/// </summary>
	[Core.Components.TypeGuid("{587D6556-CFE6-4e76-9CC9-FC0DAF0C8C29}")]
	[StorageVersion("3.3.0.0")]
	public class SFCElementList : GenericObject2, IEnumerable
	{
		/// <summary>
		/// Gets a list of elements
		/// </summary>
		[DefaultSerialization("InnerList")]
		[StorageVersion("3.3.0.0")]
		[StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		protected Utilities.LList<ISFCElement>	_innerList	= new Utilities.LList<ISFCElement>();

		#region Indexers

		/// <summary>
		/// Gets / sets the element at the specified index
		/// </summary>
		public ISFCElement	this[int nIndex]
		{
			get
			{
				// Throws for an index outside the list, as the underlying list does.
				return _innerList[nIndex];
			}
			set
			{
				// Replacement is a remove followed by an insert, so listeners get ElementRemoved
				// for the old element and then ElementAdded for the new one.
				RemoveAt(nIndex);

				this.Insert(nIndex, value);
			}
		}

		#endregion

		#region ISFCDocument Members

		/// <summary>
		/// Called by the Clone() method after the object has been cloned
		/// </summary>
		public override void	AfterClone()
		{
			base.AfterClone();

			// Loading and cloning fill the inner list without going through Insert, so
			// ElementAdded is raised here for every element to let listeners catch up.
			foreach(ISFCElement element in _innerList)
			{
				OnElementAdded(new SFCElementEventArgs(element));
			}
		}

		/// <summary>
		/// Called after an object has been read from storage
		/// </summary>
		public override void	AfterDeserialize()
		{
			base.AfterDeserialize();

			foreach(ISFCElement element in _innerList)
			{
				OnElementAdded(new SFCElementEventArgs(element));
			}
		}

		#endregion

		/// <summary>
		/// Removes an element from the collection
		/// </summary>
		/// <param name="nIndex">index</param>
		public void			RemoveAt(int nIndex)
		{
			// The element is read before removal so the event can still report it.
			ISFCElement element = this[nIndex];
			
			System.Diagnostics.Debug.Assert(null != element);

			_innerList.RemoveAt(nIndex);
			
			OnElementRemoved(new SFCElementEventArgs(element));
		}

		/// <summary>
		/// Inserts an element into the collection
		/// </summary>
		/// <param name="nIndex">index</param>
		/// <param name="element">element to insert</param>
		public void			Insert(int nIndex, ISFCElement element)
		{
			// Null is refused because lookups and events later read the element's Id.
			if (null == element)
				throw new ArgumentNullException("element");

			_innerList.Insert(nIndex, element);

			OnElementAdded(new SFCElementEventArgs(element));
		}

		/// <summary>
		/// Gets the number of objects in the collection
		/// </summary>
		public int			Count
		{
			get
			{
				return _innerList.Count;
			}
		}

		/// <summary>
		/// Copies list elements starting from the provided index into the provided array
		/// </summary>
		/// <param name="array">array to copy elements into</param>
		/// <param name="nIndex">start index</param>
		public void			CopyTo(ISFCElement[] array, int nIndex)
		{
			_innerList.CopyTo(array, nIndex);
		}

		/// <summary>
		/// Removes an element with the matching id from the list
		/// </summary>
		/// <param name="nId">id of item to remove</param>
		public void			Remove(long nId)
		{
			// Matches by Id, not by reference, so removing one element also matches a different
			// instance with the same Id; only the first match goes.
			int nIndex = this.IndexOf(nId);

			if (nIndex >= 0)
			{
				RemoveAt(nIndex);
			}
		}

		/// <summary>
		/// Removes an element from the list
		/// </summary>
		/// <param name="element">element to remove</param>
		public void			Remove(ISFCElement element)
		{
			int nIndex = this.IndexOf(element);

			if (nIndex >= 0)
			{
				RemoveAt(nIndex);
			}
		}

		/// <summary>
		/// Determines whether the list contains an element with the matching id
		/// </summary>
		/// <param name="nId">id of element to look for</param>
		/// <returns>true if element was found, false if not</returns>
		public bool			Contains(long nId)
		{
			return this.IndexOf(nId) >= 0;
		}

		/// <summary>
		/// Determines whether the list contains the element
		/// </summary>
		/// <param name="element">element to look for</param>
		/// <returns>true if element was found, false if not</returns>
		public bool			Contains(ISFCElement element)
		{
			return this.IndexOf(element) >= 0;
		}

		/// <summary>
		/// Clears the contents of the list
		/// </summary>
		public void			Clear()
		{
			// Runs from the end so the indices not yet visited stay valid, and each removal raises
			// its own event.
			for (int i = _innerList.Count - 1; i >= 0; i--)
			{
				RemoveAt(i);
			}
		}

		/// <summary>
		/// Searches of list for element with matching id
		/// </summary>
		/// <param name="nId">id to search for</param>
		/// <returns>index of element. -1 if element not in list</returns>
		public int			IndexOf(long nId)
		{
			for (int i = 0; i < _innerList.Count; i++)
			{
				// Linear search returning the first match, so with duplicate ids later elements
				// are never found.
				if (this[i].Id == nId)
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Searches of list for element
		/// </summary>
		/// <param name="element">element to search for</param>
		/// <returns>index of element. -1 if element not in list</returns>
		public int			IndexOf(ISFCElement element)
		{
			if (null == element)
				throw new ArgumentNullException("element");

			return IndexOf(element.Id);
		}

		/// <summary>
		/// Adds a new element to the end of the list
		/// </summary>
		/// <param name="element">element to add</param>
		/// <returns>index of the added element</returns>
		public int			Add(ISFCElement element)
		{
			// The index is taken before the insert, so it is the position of the new element, e.g.
			// 3 for a list of 3.
			int i = Count;

			Insert(i, element);

			return i;
		}

		/// <summary>
		/// Gets an enumerator for the list
		/// </summary>
		/// <returns>enumerator</returns>
		public IEnumerator	GetEnumerator()
		{
			return _innerList.GetEnumerator();
		}

		/// <summary>
		/// Occurs when an element is added to the list
		/// </summary>
		public event SFCElementEventHandler		ElementAdded
		{
			add
			{
				// CombineUnique keeps a handler from being registered twice, so it runs once per
				// event.
				_ehElementAdded	= Utilities.WeakMulticastDelegate.CombineUnique(_ehElementAdded, value);
			}
			remove
			{
				_ehElementAdded	= Utilities.WeakMulticastDelegate.Remove(_ehElementAdded, value);
			}
		}

		/// <summary>
		/// Occurs when an element is removed from the list
		/// </summary>
		public event SFCElementEventHandler		ElementRemoved
		{
			add
			{
				_ehElementRemoved	= Utilities.WeakMulticastDelegate.CombineUnique(_ehElementRemoved, value);
			}
			remove
			{
				_ehElementRemoved	= Utilities.WeakMulticastDelegate.Remove(_ehElementRemoved, value);
			}
		}

		/// <summary>
		/// Raises the ElementAdded event
		/// </summary>
		/// <param name="e">arguments</param>
		protected virtual void OnElementAdded(SFCElementEventArgs e)
		{
			if (null != _ehElementAdded)
			{
				// Handlers are invoked through an object array carrying the sender and the
				// arguments.
				_ehElementAdded.Invoke(new object[] {this, e});
			}
		}

		/// <summary>
		/// Raises the ElementRemoved event
		/// </summary>
		/// <param name="e">arguments</param>
		protected virtual void OnElementRemoved(SFCElementEventArgs e)
		{
			if (null != _ehElementRemoved)
			{
				_ehElementRemoved.Invoke(new object[] {this, e});
			}
		}

		private Utilities.WeakMulticastDelegate	_ehElementAdded;
		private Utilities.WeakMulticastDelegate	_ehElementRemoved;
	}
}
