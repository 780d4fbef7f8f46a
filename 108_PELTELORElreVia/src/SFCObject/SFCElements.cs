/*
 * Models chart items that carry a numeric id and parent id, and decides which variables and
 * project objects the input assistant offers when editing them. SFCItem holds the ids and raises
 * IdChanged through weakly held handlers. SFCElement adds attributes, stored in a serialized list
 * and mirrored in a Guid-keyed lookup that must be rebuilt after cloning or loading. SFCContainer
 * owns a child element list and uses its add and remove events to keep each child's IdParent
 * pointing at the container. SFCActionAssociation supplies a variable name and type plus action
 * and qualifier categories, while the static callbacks and filters screen candidate variables and
 * objects.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Storage;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Utilities.SerializableNameValueCollections;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.SFCObject.InputAssistantCategories;

namespace PELTELOR.ElreVia.SFCObject
{
	[StorageVersion("3.3.0.0")]
	[TypeGuid("{FFE28A0D-D625-4244-83CC-C873A2EB9ACE}")]
	public class SFCItem : GenericObject2, ISFCItem
	{
		#region static
		/// <summary>
		/// Each read builds new category instances: a variables category with global library
		/// variables switched off and screened by the transition callback, plus local objects
		/// screened by TransitionFilter.
		/// </summary>
		protected static IInputAssistantCategory[] INPUT_ASSISTANT_CATEGORIES_TRANS
		{
			get
			{
				IInputAssistantCategory[] categories = new IInputAssistantCategory[2];
				IVariablesInputAssistantCategory iaVars = APEnvironment.CreateVariablesInputAssistantCategory();
				
				((IInputAssistantCategory2)iaVars).SetFlag(CategoryFlags.ctfGlobalLibraryVariables, false);
				
				iaVars.CallbackVariable = OnTransitionInputAssistantVariableAccept;
				categories[0] = iaVars;
			
                categories[1] = new LocalObjectsInputAssistantCategory(TransitionFilter);
			
                return categories;
			}
		}
		
		/// <summary>
		/// Same layout as the transition categories, but screened by the action callback and
		/// ActionFilter; a new array is built on every read.
		/// </summary>
		protected static IInputAssistantCategory[] INPUT_ASSISTANT_CATEGORIES_ACTIONS
		{
			get
			{
				IInputAssistantCategory[] categories = new IInputAssistantCategory[2];
				IVariablesInputAssistantCategory iaVars = APEnvironment.CreateVariablesInputAssistantCategory();

                ((IInputAssistantCategory2)iaVars).SetFlag(CategoryFlags.ctfGlobalLibraryVariables, false);

				iaVars.CallbackVariable = OnActionInputAssistantVariableAccept;
				categories[0] = iaVars;

                categories[1] = new LocalObjectsInputAssistantCategory(ActionFilter);

                return categories;
			}
		}

        /// <summary>
        /// Arrays of BOOL pass before any other test, so a constant BOOL array is accepted while a
        /// constant BOOL is rejected. Otherwise only BOOL or user-defined types pass, and only if
        /// they have neither a "transition" nor a "property" attribute.
        /// </summary>
        internal static bool OnActionInputAssistantVariableAccept(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
        {
            if (variable == null)
                return false;

            var typeClass = variable.Type.Class ;

            if (typeClass == TypeClass.Array && ((IArrayType)variable.Type).Base.Class == TypeClass.Bool)
            {
                return true ;
            }

            if (typeClass != TypeClass.Bool && typeClass != TypeClass.Userdef)
                return false;

            if (variable.HasAttribute("transition") || variable.HasAttribute("property"))
                return false;

            if (variable.GetFlag(VarFlag.Constant))
                return false;

            return true;
        }

        /// <summary>
        /// Unlike the action callback, constants are allowed here. Arrays of a user-defined type
        /// are also accepted when that type's signature has at least one direct BOOL member.
        /// </summary>
        internal static bool OnTransitionInputAssistantVariableAccept(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
        {	
            if (variable == null)
                return false;

            var typeClass = variable.Type.Class;

            if (typeClass == TypeClass.Array && ((IArrayType)variable.Type).Base.Class == TypeClass.Bool)
            {
                return true;
            }

            if (typeClass == TypeClass.Array && ((IArrayType)variable.Type).Base.Class == TypeClass.Userdef)
            { 
                var descriptor = ((IArrayType)variable.Type).Base as IUserdefType;
                // The signature is looked up by the element type's string form; when none is
                // found, the array falls through to the checks below.
                ISignature signature1= pcc.GetSignature(descriptor.ToString());

                if (signature1 != null)
                {
                    foreach (IVariable child in signature1.All)
                    {                    
                        if (child.Type.Class == TypeClass.Bool)
                        {
                            return true;
                        }
                    }
                }
            }
                        
            // Arrays of BOOL have already returned, so this rejects every remaining non-BOOL,
            // non-user-defined type, including arrays of user-defined types without a BOOL member.
            if (typeClass != TypeClass.Bool && typeClass != TypeClass.Userdef)
            {
                if ((typeClass != TypeClass.Array || ((IArrayType)variable.Type).Base.Class != TypeClass.Bool))
                  return false;
             }


            // Only plain BOOL and user-defined variables reach this attribute test; accepted
            // arrays returned earlier.
            if (variable.HasAttribute("transition") || variable.HasAttribute("property"))
                return false;

            return true;
        }


        /// <summary>
        /// Evaluated once during static initialization, so all items share this one set of
        /// instances, whereas reading the TRANS property creates fresh ones each time.
        /// </summary>
        protected static readonly IInputAssistantCategory[] INPUT_ASSISTANT_CATEGORIES_TIMES = INPUT_ASSISTANT_CATEGORIES_TRANS;
		
		protected static readonly IInputAssistantCategory[] INPUT_ASSISTANT_CATEGORIES_JUMPS = new IInputAssistantCategory[] { new SFCJumpLabelsInputAssistantCategory() };
		
		protected static readonly IInputAssistantCategory[] INPUT_ASSISTANT_CATEGORIES_QUALIFIERS = new IInputAssistantCategory[] { new QualifierInputAssistantCategory() };
		
		#endregion
		#region ComponentsModel
		public SFCItem()
			: base()
		{
		}
		#endregion
		#region ISFCItem Members

		/// <summary>
		/// IdChanged fires only when the value actually differs, and its arguments carry the
		/// previous id.
		/// </summary>
		public virtual long Id 
		{
			get	{ return _id; }
			set
			{
				if (_id != value)
				{
					long oldId = _id;
					_id = value;
					OnIdChanged(new SFCItemIdChangedEventArgs(this, oldId));
				}
			}
		}

		/// <summary>
		/// Setting the parent id raises no event.
		/// </summary>
		public long IdParent 
		{
			get	{ return _idParent; }
			set	{ _idParent = value; }
		}


		/// <summary>
		/// Marker for "no id"; it matches the -1 that both id fields start with.
		/// </summary>
		public long IDVOID 
		{
			get 
			{ 
				return -1;
			}
		}

		/// <summary>
		/// The base item is not an element; SFCElement returns itself here.
		/// </summary>
		public virtual ISFCElement Element 
		{
			get	
			{ 
				return null;
			}
		}

		/// <summary>
		/// The base implementation returns null and leaves both ref arguments unchanged.
		/// </summary>
		public virtual string GetContentString(ref short nOffset, ref int nLength, bool bWord)
		{
			return null;
		}

		public virtual IInputAssistantCategory[] InputAssistantCategories 
		{
			get
			{
				return null;
			}
		}

		[DefaultSerialization("Id")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.IgnoreValue)]
		protected long _id = -1;

		[DefaultSerialization("IdParent")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.IgnoreValue)]
		protected long _idParent = -1;

		#endregion

		/// <summary>
		/// Handlers are held in a WeakMulticastDelegate and invoked with an object array of sender
		/// and event arguments.
		/// </summary>
		private WeakMulticastDelegate _ehIdChanged;

		public event SFCItemIdChangedEventHandler IdChanged
		{
			add { _ehIdChanged = WeakMulticastDelegate.CombineUnique(_ehIdChanged, value); }
			remove { _ehIdChanged = WeakMulticastDelegate.Remove(_ehIdChanged, value); }
		}
		
		protected virtual void OnIdChanged(SFCItemIdChangedEventArgs e)
		{
			if (_ehIdChanged != null)
				_ehIdChanged.Invoke(new object[] { this, e });
		}

		/// <summary>
		/// Returns true for an existing transition object unless its duplication mode property is
		/// present and Deep. For a property object, it returns true if any sub-object is a property
		/// accessor whose loaded object is a get accessor. Every other object, and any guid that
		/// does not exist, yields false.
		/// </summary>
		protected static bool TransitionFilter (int nProjectHandle, Guid objectGuid)
		{
            if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
            {
                IMetaObjectStub metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                if (metaObj != null)
                {
                    if (typeof(ITransitionObject).IsAssignableFrom(metaObj.ObjectType))
                    {
                        if (metaObj.GetProperty(Common.GUID_TRANSITION_DUPLICATION_MODE_PROPERTY) is ITransitionObjectDuplicationModeProperty prop && prop.Deep)
                        {
                            return false;
                        }
                        return true;
                    }
                    else if (typeof(IPropertyObject).IsAssignableFrom(metaObj.ObjectType))
                    {
                        foreach (Guid guid in metaObj.SubObjectGuids)
                        {
                            IMetaObjectStub metaChildObj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                            if (typeof(IPropertyAccessorObject).IsAssignableFrom(metaChildObj.ObjectType))
                            {
                                if (APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid).Object is IPropertyAccessorObject obj && obj.IsGetAccessor)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
		}

		/// <summary>
		/// Accepts existing action objects, except those whose duplication mode property is present
		/// and Deep.
		/// </summary>
		protected static bool ActionFilter (int nProjectHandle, Guid objectGuid)
		{
			if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
			{
				IMetaObjectStub metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				if (metaObj != null && typeof(IActionObject).IsAssignableFrom(metaObj.ObjectType))
				{
					if (metaObj.GetProperty(Common.GUID_ACTION_DUPLICATION_MODE_PROPERTY) is IActionObjectDuplicationModeProperty prop && prop.Deep)
					{
						return false;
					}
					return true;
				}
			}
			return false;
		}
	}

	[StorageVersion("3.3.0.0")]
    [TypeGuid("{0784F6CD-8590-4b86-9458-2F3CB8F21231}")]
    public abstract class SFCElement : SFCItem, ISFCElement2
	{

        /// <summary>
        /// Double dispatch: each concrete element calls the matching Visit method on the visitor.
        /// </summary>
        public abstract void Accept(ISFCElementVisitor sfcvisitor);

        public override ISFCElement Element
        {
            get { return this; }
        }


        #region ISFCElement2 Members

        public virtual string VariableName
        {
            get { return null; }
        }

        public virtual string GetVariableType(string stNamespace)
        {
            return null;
        }

        #endregion

        /// <summary>
        /// These four accessors return null when the element lacks the attribute; use
        /// GetMandatoryAttribute where absence must be an error.
        /// </summary>
        public ISFCAttribute Name
        {
            get { return GetAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_NAME); }
        }

        public ISFCAttribute Comment
        {
            get { return GetAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_COMMENT); }
        }

        public ISFCAttribute Exclude
        {
            get { return GetAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_EXCLUDE); }
        }

        public ISFCAttribute Symbol
        {
            get { return GetAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_SYMBOL); }
        }		

		#region ISFCElement Members (Id)

		/// <summary>
		/// The base setter runs first and may raise IdChanged; then every attribute is re-parented
		/// to the new id. The foreach cast requires every list entry to be an SFCAttribute.
		/// </summary>
		public override long Id
		{
			get { return base.Id; }
			set
			{
				// set Id of attributes
				base.Id = value;
				foreach (SFCAttribute attribute in _listAttributes)
				{
					attribute.IdParent = Id;
				}
			}
		}

		#endregion
		#region ISFCAttributeContainer Members

		/// <summary>
		/// Returns a new array, so callers cannot change the element's list through it.
		/// </summary>
		public ISFCAttribute[] Attributes { get { return _listAttributes.ToArray(); } }

		/// <summary>
		/// The ordered list is the persisted store. The dictionary below is only a lookup index,
		/// filled by AddAttributes, AfterClone and AfterDeserialize, and the two must stay in step.
		/// </summary>
		[DefaultSerialization("Attributes")]
		[StorageVersion("3.3.0.0")]
		[StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
        [DefaultDuplication(DuplicationMethod.UseOldObject)]
		protected LList<ISFCAttribute> _listAttributes = new LList<ISFCAttribute>();

		protected LDictionary<Guid,ISFCAttribute> _attributes = new LDictionary<Guid,ISFCAttribute>();

		public ISFCAttribute GetAttribute(Guid guidAttribute)
		{
            ISFCAttribute value;
            if (_attributes.TryGetValue(guidAttribute, out value))
                return value;

			// not found
			return null;
		}

		/// <summary>
		/// Throws InvalidOperationException, naming the Guid, when the attribute is absent.
		/// </summary>
		protected ISFCAttribute GetMandatoryAttribute(Guid attribute)
		{
			ISFCAttribute attr = GetAttribute(attribute);			
			if(attr == null)
			{
				throw new InvalidOperationException(String.Format("Mandatory attribute {0} not defined!", attribute.ToString()));
			}

			return attr;
		}

		/// <summary>
		/// The item's own categories win; otherwise an attribute is resolved through its
		/// AttributeId, and any other item gets null.
		/// </summary>
		public IInputAssistantCategory[] GetInputAssistantCategories(ISFCItem item)
		{
			if (item.InputAssistantCategories != null)
				return item.InputAssistantCategories;
			if (item is ISFCAttribute)
				return GetInputAssistantCategories(((ISFCAttribute)item).AttributeId);
			return null;
		}

		/// <summary>
		/// In the base element, only the Name attribute gets categories, namely the element's own.
		/// </summary>
		public virtual IInputAssistantCategory[] GetInputAssistantCategories(Guid guidAttribute)
        {
            if (guidAttribute == SFCAttributeFactory.GUID_ATTRIBUTE_NAME)
                return this.InputAssistantCategories;

            return null;
        }

		#endregion

		/// <summary>
		/// Rebuilds the lookup from the list; if two entries share an AttributeId, the later one
		/// wins in the index.
		/// </summary>
		public override void AfterClone()
		{
			base.AfterClone();
			foreach (ISFCAttribute attribute in _listAttributes)
			{
				_attributes[attribute.AttributeId] = attribute;
			}
		}

		public override void AfterDeserialize()
		{
			base.AfterDeserialize();
			foreach (ISFCAttribute attribute in _listAttributes)
			{
				_attributes[attribute.AttributeId] = attribute;
			}
			// add missing core attributes
			SFCElementFactory.AddAttribuesTo(this);
		}

		/// <summary>
		/// A null array is ignored. A new AttributeId is appended, indexed and announced through
		/// AttributeAdded. A duplicate replaces the present attribute at the same list position
		/// without an event, and inherits its value, Id and IdParent. For example, adding a fresh
		/// Name attribute to an element whose name is "S1" yields the new object holding "S1" in
		/// the old slot.
		/// </summary>
		internal void AddAttributes(ISFCAttribute[] attributes)
		{
			if (attributes != null)
			{
				foreach (SFCAttribute attribute in attributes)
				{
					// The IdParent set here is overwritten below when an attribute with the same
					// id already exists.
					if (Id != IDVOID)
						attribute.IdParent = Id;
					ISFCAttribute attrPresent;
					if (!_attributes.TryGetValue(attribute.AttributeId, out attrPresent))
					{
						_listAttributes.Add(attribute);
						_attributes[attribute.AttributeId] = attribute;
						OnAttributeAdded(new SFCAttributeEventArgs(this, attribute));
					}
					else
					{
						int idx = _listAttributes.IndexOf(attrPresent);
						attribute.Value.Value = attrPresent.Value.Value;
						attribute.Id = attrPresent.Id;
						attribute.IdParent = attrPresent.IdParent;
						// replace with new one 
						_listAttributes[idx] = attribute;
						_attributes[attribute.AttributeId] = attribute;
					}
				}
			}
		}

		private WeakMulticastDelegate _ehAttributeAdded;

		public event SFCAttributeEventHandler AttributeAdded
		{
			add { _ehAttributeAdded = WeakMulticastDelegate.CombineUnique(_ehAttributeAdded, value); }
			remove { _ehAttributeAdded = WeakMulticastDelegate.Remove(_ehAttributeAdded, value); }
		}
		
		protected void OnAttributeAdded(SFCAttributeEventArgs e)
		{
			if (_ehAttributeAdded != null)
				_ehAttributeAdded.Invoke(new object[] { this, e });
		}


	}

	/// <summary>
	/// Attributes come from SFCElement; the child list adds parent-id bookkeeping driven by the
	/// list's events.
	/// </summary>
	[StorageVersion("3.3.0.0")]
	[TypeGuid("{CDD02D54-BE65-422d-9C4D-1389345678DD}")]
	public abstract class SFCContainer : SFCElement, ISFCContainer
	{
		#region Components Model

		/// <summary>
		/// Handlers are attached in the constructor and again after clone and deserialize, so the
		/// list present after either step updates parent ids.
		/// </summary>
		public SFCContainer() :base()
		{
			AttachEvents();
		}

		public override void AfterClone()
		{
			base.AfterClone();
			AttachEvents();
		}

		public override void AfterDeserialize()
		{
			base.AfterDeserialize();
			AttachEvents();
		}

		#endregion

		private void AttachEvents()
		{
			_elementList.ElementAdded += new SFCElementEventHandler(this.HandleElementAdded);
			_elementList.ElementRemoved += new SFCElementEventHandler(this.HandleElementRemoved);		
		}

		/// <summary>
		/// Children are re-parented before base.Id runs, so IdChanged handlers see the children
		/// already pointing at the new id.
		/// </summary>
		public override long Id
		{
			get	{ return base.Id;}
			set
			{
				foreach (ISFCElement elem in _elementList)
					((SFCItem)elem).IdParent = value;
				base.Id = value;
			}
		}

		public int Count
		{
			get { return _elementList.Count; }
		}
		
		public void Remove(ISFCElement sfcelem)
		{
			_elementList.Remove(sfcelem);
		}

		public int Find(ISFCElement sfcelem)
		{
			return _elementList.IndexOf(sfcelem);
		}

		/// <summary>
		/// These forward caller handlers straight to the list's events, alongside the container's
		/// own handlers.
		/// </summary>
		public void AttachToElementAdded(SFCElementEventHandler eh)
		{
			_elementList.ElementAdded += eh;
		}

		public void AttachToElementRemoved(SFCElementEventHandler eh)
		{
			_elementList.ElementRemoved += eh;
		}
		
		public void DetachFromElementAdded(SFCElementEventHandler eh)
		{
			_elementList.ElementAdded -= eh;
		}

		public void DetachFromElementRemoved(SFCElementEventHandler eh)
		{
			_elementList.ElementRemoved -= eh;
		}

		public ISFCElement Get(int idx)
		{
			return _elementList[idx];
		}

		public void Remove(int idx)
		{
			_elementList.RemoveAt(idx);
		}

		/// <summary>
		/// Persisted as "ElementList"; the container's Id must be set on children through this
		/// list's events or the Id setter.
		/// </summary>
		[DefaultSerialization("ElementList")]
		[StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.UseOldObject)]
        protected SFCElementList _elementList = new SFCElementList();

		protected void Insert(int idx, ISFCElement elem)
		{
			_elementList.Insert(idx, elem);	
		}

		protected void Append(ISFCElement elem)
		{
			_elementList.Add(elem);	
		}

		/// <summary>
		/// Any element added through the list is re-parented to this container's Id; an element
		/// that is not an SFCItem throws ArgumentException.
		/// </summary>
		private void HandleElementAdded(object sender, SFCElementEventArgs e)
		{	
			SFCItem item = e.Element as SFCItem;
			if (item == null)
			{
				throw new ArgumentException("e", "e.Element is not an SFCItem");
			}
			item.IdParent = Id;
		}

		/// <summary>
		/// A removed element's IdParent is reset to IDVOID (-1), so it no longer refers to this
		/// container.
		/// </summary>
		private void HandleElementRemoved(object sender, SFCElementEventArgs e)
		{
			SFCItem item = e.Element as SFCItem;
			if (item == null)
			{
				throw new ArgumentException("e", "e.Element is not an SFCItem");
			}
			item.IdParent = item.IDVOID;
		}
	}

	[StorageVersion("3.3.0.0")]
	[TypeGuid("{A94BB75D-5FB3-40ad-9D01-41D5B980784D}")]
	public class SFCActionAssociation : SFCElement, ISFCActionAssociation
	{

		/// <summary>
		/// Throws InvalidOperationException if the qualifier attribute is missing.
		/// </summary>
		public ISFCAttribute Qualifier
		{
			get { return GetMandatoryAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_QUALIFIER); }
		}	

		#region ISFCElement2 Members

		/// <summary>
		/// Identifier for this action
		/// </summary>
		public override string VariableName 
		{
			// Prefixes an underscore to the encoded Name attribute.
			get { return "_" + Common.EncodeIdentifier(Name); }
		}

		/// <summary>
		/// Datatype of variable corresponding to this SFC action
		/// </summary>
		public override string GetVariableType(string stNamespace)
		{
			// With "NS" the result is "NS.SFCActionType"; a null or empty namespace yields
			// "SFCActionType".
			if (stNamespace != null && stNamespace.Length > 0)
			{
				return stNamespace + "." + GetVariableType(null);
			}

			return "SFCActionType";
		}
		#endregion

		#region ISFCElement2 Members

		public override void Accept(ISFCElementVisitor sfcvisitor)
		{
			sfcvisitor.VisitActionAssociation(this);
		}
		#endregion




		/// <summary>
		/// Returns a freshly built action category array on every read.
		/// </summary>
		public override IInputAssistantCategory[] InputAssistantCategories
		{
			get
			{
				return SFCItem.INPUT_ASSISTANT_CATEGORIES_ACTIONS;
			}
		}

        /// <summary>
        /// The Qualifier attribute gets the shared qualifier categories. Name falls back to the
        /// base, which returns this element's action categories.
        /// </summary>
        public override IInputAssistantCategory[] GetInputAssistantCategories(Guid guidAttribute)
        {
			if (guidAttribute == SFCAttributeFactory.GUID_ATTRIBUTE_QUALIFIER)
				return SFCItem.INPUT_ASSISTANT_CATEGORIES_QUALIFIERS;

			return base.GetInputAssistantCategories(guidAttribute);
		}
	}
}
