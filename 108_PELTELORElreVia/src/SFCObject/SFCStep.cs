using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Represents a SFC step
	/// </summary>
	[Core.Components.TypeGuid("{86EE92A2-D863-4136-BE27-82B36D84211C}")]
	[StorageVersion("3.3.0.0")]
	[DebuggerDisplay("Step = {VariableName}, Id = {_id}")]
	public class SFCStep : SFCContainer, ISFCStep2
	{
		/// <summary>
		/// Embedded main action object
		/// </summary>
		[DefaultSerialization("EmbeddedMainAction")]
		[StorageVersion("3.5.9.0")]
		[StorageDefaultValue(null)]
		[DefaultDuplication(DuplicationMethod.Reference)]
		protected IObject	_objEmbeddedMainAction	= null;

		/// <summary>
		/// Embedded entry action object
		/// </summary>
		[DefaultSerialization("EmbeddedEntryAction")]
		[StorageVersion("3.5.9.0")]
		[StorageDefaultValue(null)]
		[DefaultDuplication(DuplicationMethod.Reference)]
		protected IObject	_objEmbeddedEntryAction	= null;

		/// <summary>
		/// Embedded exit action object
		/// </summary>
		[DefaultSerialization("EmbeddedExitAction")]
		[StorageVersion("3.5.9.0")]
		[StorageDefaultValue(null)]
		[DefaultDuplication(DuplicationMethod.Reference)]
		protected IObject	_objEmbeddedExitAction	= null;

		/// <summary>
		/// Embedded main action properties (e.g network vars)
		/// </summary>
		[DefaultSerialization("EmbeddedMainActionProperties")]
		[StorageVersion("3.5.9.0")]
		[StorageDefaultValueEmptyCollection]
		[DefaultDuplication(DuplicationMethod.Reference)]
		protected LList<IObjectProperty> _embeddedMainActionProperties = new LList<IObjectProperty>();

		/// <summary>
		/// Embedded entry action properties (e.g network vars)
		/// </summary>
		[DefaultSerialization("EmbeddedEntryActionProperties")]
		[StorageVersion("3.5.9.0")]
		[StorageDefaultValueEmptyCollection]
		[DefaultDuplication(DuplicationMethod.Reference)]
		protected LList<IObjectProperty> _embeddedEntryActionProperties = new LList<IObjectProperty>();

		/// <summary>
		/// Embedded exit action properties (e.g network vars)
		/// </summary>
		[DefaultSerialization("EmbeddedExitActionProperties")]
		[StorageVersion("3.5.9.0")]
		[StorageDefaultValueEmptyCollection]
		[DefaultDuplication(DuplicationMethod.Reference)]
		protected LList<IObjectProperty> _embeddedExitActionProperties = new LList<IObjectProperty>();

		#region Properties

		/// <summary>
		/// Gets a reference to the step's minimum time attribute
		/// </summary>
		public ISFCAttribute	MinTime
		{
			get
			{
				// Reads through the container's mandatory-attribute lookup, so the attribute is
				// expected to have been added by the element factory before this getter is used.
				return GetMandatoryAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_MINTIME);
			}
		}

		/// <summary>
		/// Gets a reference to the step's maximum time attribute
		/// </summary>
		public ISFCAttribute	MaxTime
		{
			get
			{
				return GetMandatoryAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_MAXTIME);
			}
		}

		/// <summary>
		/// Gets a reference to the step's main action attribute
		/// </summary>
		public ISFCAttribute	MainAction
		{
			get
			{
				return GetMandatoryAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_MAINACTION);
			}
		}

		/// <summary>
		/// Gets a reference to the step's entry action attribute
		/// </summary>
		public ISFCAttribute	EntryAction
		{
			get
			{
				return GetMandatoryAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_ENTRYACTION);
			}
		}

		/// <summary>
		/// Gets a reference to the step's exit action attribute
		/// </summary>
		public ISFCAttribute	ExitAction
		{
			get
			{
				return GetMandatoryAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_EXITACTION);
			}
		}

		/// <summary>
		/// Gets/sets whether this is an initial step
		/// </summary>
		/// <exception cref="InvalidOperationException">Init step value is not a Generic IBoolValue</exception>
		public bool InitStep
		{
			get
			{
				// The getter and setter both cast the attribute value, so a value that is not a
				// generic BOOL throws here instead of being read as false.
				CommonUtility.GenericValue.IBoolValue	boolValue	= GetMandatoryAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_INITSTEP).Value as CommonUtility.GenericValue.IBoolValue;

				if (null == boolValue)
				{
					throw new InvalidOperationException("Attribute InitStep is not of type BOOL");
				}

				return boolValue.TypedValue;
			}
			set
			{
				CommonUtility.GenericValue.IBoolValue	boolValue	= GetMandatoryAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_INITSTEP).Value as CommonUtility.GenericValue.IBoolValue;

				if (null == boolValue)
				{
					throw new InvalidOperationException("Attribute InitStep is not of type BOOL");
				}

				// Writes into the attribute's existing value object rather than replacing it, so
				// anything holding that value sees the change.
				boolValue.TypedValue	= value;
			}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Gets the variable name that this symbol represents
		/// </summary>
		public override string VariableName
		{
			get
			{
				// The identifier is derived from the displayed name, so renaming the step also
				// changes the variable name used in generated code.
				return Common.GetIdentifier(this.Name);
			}
		}

		/// <summary>
		/// Gets the fully qualified type of the variable
		/// </summary>
		/// <param name="stNamespace">The namespace, e.g. defined in a pou by the pragma 'using'</param>
		/// <returns>returns for example "SFCStepType"</returns>
		public override string GetVariableType(string stNamespace)
		{
			// A null or empty namespace falls through to the bare type name; a non-empty one is
			// prefixed once, e.g. "Lib" gives "Lib.SFCStepType".
			if (null != stNamespace && stNamespace.Length > 0)
			{
				// Recurses with null so the prefix is added exactly once.
				return stNamespace + "." + this.GetVariableType(null);
			}

			return "SFCStepType";
		}

		#endregion

		#region ISFCStep Members

		/// <summary>
		/// Gets the action association specified by the index
		/// </summary>
		/// <param name="idx">Zero-based index</param>
		/// <returns>Action attribute or null</returns>
		public ISFCActionAssociation	GetActionAssociation(int idx)
		{
			// Returns null both for a child that is not an action association and whatever the
			// base Get returns for the index.
			return Get(idx) as ISFCActionAssociation;
		}

		/// <summary>
		/// Inserts an action at the specified index
		/// </summary>
		/// <param name="idx">insert position</param>
		/// <param name="aa">the action attribute to insert</param>
		public void	InsertActionAssociation(int idx, ISFCActionAssociation aa)
		{
			Insert(idx, aa);
		}

		/// <summary>
		/// Appends an action at the end
		/// </summary>
		/// <param name="aa">the action attribute to insert</param>
		public void	AppendActionAssociation(ISFCActionAssociation aa)
		{
			Append(aa);
		}

		/// <summary>
		/// Remove the action specified by the index
		/// </summary>
		/// <param name="idx">Zero-based index</param>
		public void	RemoveActionAssociation(int idx)
		{
			Remove(idx);
		}

		/// <summary>
		/// Gets the number of contained actions
		/// </summary>
		public int	ActionCount
		{
			get
			{
				return Count;
			}
		}

		#endregion

		#region ISFCElement Members

		/// <summary>
		/// Accepts a visitor
		/// </summary>
		/// <param name="sfcvisitor">visitor</param>
		public override void	Accept(ISFCElementVisitor sfcvisitor)
		{
			sfcvisitor.VisitStep(this);
		}

		/// <summary>
		/// Gets the categories listed in the IA menu for a specific attribute
		/// </summary>
		/// <param name="guidAttribute">guidAttribute of the provided menu</param>
		/// <returns>An array of IInputAssistantCategory objects</returns>
		public override IInputAssistantCategory[]	GetInputAssistantCategories(Guid guidAttribute)
		{
			// Entry, exit and main action share one category set and the two time limits share
			// another; any other attribute goes to the base class.
			if( guidAttribute == SFCAttributeFactory.GUID_ATTRIBUTE_ENTRYACTION ||
				guidAttribute == SFCAttributeFactory.GUID_ATTRIBUTE_EXITACTION  ||
				guidAttribute == SFCAttributeFactory.GUID_ATTRIBUTE_MAINACTION )
			{
				return SFCItem.INPUT_ASSISTANT_CATEGORIES_ACTIONS;
			}
			else if( guidAttribute == SFCAttributeFactory.GUID_ATTRIBUTE_MINTIME ||
					 guidAttribute == SFCAttributeFactory.GUID_ATTRIBUTE_MAXTIME )
			{
				return SFCItem.INPUT_ASSISTANT_CATEGORIES_TIMES;
			}

			return base.GetInputAssistantCategories(guidAttribute);
		}

		#endregion

		#region ISFCStep2 Members

		/// <summary>
		/// Gets/sets the embedded main action object
		/// </summary>
		public Core.Objects.IObject EmbeddedMainAction
		{
			get
			{
				// The embedded action objects are duplicated by reference, so a clone shares the
				// same object with its source.
				return _objEmbeddedMainAction;
			}
			set
			{
				_objEmbeddedMainAction = value;
			}
		}

		/// <summary>
		/// Gets/sets the embedded entry action object
		/// </summary>
		public Core.Objects.IObject EmbeddedEntryAction
		{
			get
			{
				return _objEmbeddedEntryAction;
			}
			set
			{
				_objEmbeddedEntryAction = value;
			}
		}

		/// <summary>
		/// Gets/sets the embedded exit action object
		/// </summary>
		public Core.Objects.IObject EmbeddedExitAction
		{
			get
			{
				return _objEmbeddedExitAction;
			}
			set
			{
				_objEmbeddedExitAction = value;
			}
		}

		/// <summary>
		/// Gets the embedded main action properties (e.g network vars)
		/// </summary>
		public System.Collections.Generic.IList<IObjectProperty> EmbeddedMainActionProperties
		{
			get
			{
				// Hands out the live list, so callers change the stored properties directly.
				return _embeddedMainActionProperties;
			}
		}

		/// <summary>
		/// Gets the embedded entry action properties (e.g network vars)
		/// </summary>
		public System.Collections.Generic.IList<IObjectProperty> EmbeddedEntryActionProperties
		{
			get
			{
				return _embeddedEntryActionProperties;
			}
		}

		/// <summary>
		/// Gets the embedded exit action properties (e.g network vars)
		/// </summary>
		public System.Collections.Generic.IList<IObjectProperty> EmbeddedExitActionProperties
		{
			get
			{
				return _embeddedExitActionProperties;
			}
		}

		#endregion
	}
}
