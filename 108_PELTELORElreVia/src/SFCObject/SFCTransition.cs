using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Represents a SFC transition object
	/// </summary>
	[Core.Components.TypeGuid("{4ECB29E8-A90A-4646-84AC-2FF54215AB29}")]
	[StorageVersion("3.3.0.0")]
	[DebuggerDisplay("Transition = {Name.Value.Value}, VarName = {_stVariableName}, Id = {_id}")]
	public class SFCTransition : SFCElement, ISFCTransition2
	{
		/// <summary>
		/// The variable name
		/// </summary>
		[DefaultSerialization("VariableName")]
		[StorageVersion("3.4.0.0")]
		[StorageDefaultValue(null)]
		[DefaultDuplication(DuplicationMethod.ReElement)]
		protected string	_stVariableName;

		/// <summary>
		/// Spare transition used for backward compatibility with transitions of different types and storage types
		/// </summary>
		[DefaultDuplication(DuplicationMethod.ReElement)]
		private ISFCTransition					_sfcTransSpare;
		
		/// <summary>
		/// Transition prototypes must be associated with a transition instance and then call this method right after
		/// creation.
		/// </summary>
		/// <param name="sfcTransSpare">transition object used for backward compatibility</param>
		internal void SetSpareTransition(ISFCTransition sfcTransSpare)
		{
			// Once set, the spare transition takes over the variable name, so later calls to
			// SetVariableName have no visible effect.
			_sfcTransSpare						= sfcTransSpare;
		}

		/// <summary>
		/// Gets the variable name that this symbol represents.
		/// <para>In case <see cref="SetSpareTransition"/> was called, the variable name is taken form the the spare transition</para>
		/// </summary>
		public override string VariableName
		{
			get
			{
				// The spare transition wins over the stored name whenever it is present.
				if (_sfcTransSpare != null)
					return _sfcTransSpare.VariableName;

				return _stVariableName; 
			}
		}

		/// <summary>
		/// Sets the variable name.
		/// </summary>
		/// <param name="st">the variable name</param>
		internal void SetVariableName(string st)
		{
			_stVariableName						= st;
		}

		#region ISFCElement Members

		/// <summary>
		/// Accepts a visitor
		/// </summary>
		/// <param name="sfcvisitor">the visitor</param>
		public override void	Accept(ISFCElementVisitor sfcvisitor)
		{
			sfcvisitor.VisitTransition(this);
		}

		/// <summary>
		/// Gets the fully qualified type of the variable
		/// </summary>
		/// <param name="stNamespace">The namespace, e.g. defined in a pou by the pragma 'using'</param>
		/// <returns>returns "BOOL"</returns>
		public override string GetVariableType(string stNamespace)
		{
			// A transition always evaluates to BOOL, whatever the namespace argument is.
			return "BOOL";
		}

		/// <summary>
		/// Gets a list of input assistant categories specific to this type
		/// </summary>
		public override IInputAssistantCategory[]	InputAssistantCategories
		{
			get
			{
				return INPUT_ASSISTANT_CATEGORIES_TRANS;
			}
		}

		#endregion

		#region ISFCTransition2 Members

		/// <summary>
		/// Gets/sets the embedded transition object
		/// </summary>
		public Core.Objects.IObject EmbeddedTransition
		{
			get
			{
				// Duplicated by reference like the step's embedded actions, so clones share this
				// object.
				return _objEmbeddedTransition;
			}
			set
			{
				_objEmbeddedTransition							= value;
			}
		}

		/// <summary>
		/// Embedded transition object
		/// </summary>
		[DefaultSerialization("EmbeddedTransition")]
		[StorageVersion("3.5.9.0")]
		[StorageDefaultValue(null)]
		[DefaultDuplication(DuplicationMethod.Reference)]
		protected IObject	_objEmbeddedTransition				= null;

		/// <summary>
		/// Embedded transition properties (e.g network vars)
		/// </summary>
		[DefaultSerialization("EmbeddedTransitionProperties")]
		[StorageVersion("3.5.9.0")]
		[StorageDefaultValueEmptyCollection]
		[DefaultDuplication(DuplicationMethod.Reference)]
		protected LList<IObjectProperty>	_embeddedTransitionProperties	= new LList<IObjectProperty>();

		/// <summary>
		/// Gets the embedded transition properties (e.g network vars)
		/// </summary>
		public System.Collections.Generic.IList<IObjectProperty> EmbeddedTransitionProperties
		{
			get
			{
				// Returns the live list, not a copy.
				return _embeddedTransitionProperties;
			}
		}

		#endregion
	}
}
