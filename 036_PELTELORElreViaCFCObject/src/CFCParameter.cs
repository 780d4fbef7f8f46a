using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// A parameter of a box: an input set by value instead of by a pin (from the library, the
	/// declaration, a data-flow input, a value prepared online, or a read-write input of an instance).
	/// </summary>
	[TypeGuid("{5A8E2D14-C37B-4F09-9B6E-1D4F7A2C8E35}")]
	public class CFCParameter : CFCItem, ICFCParameter3, ICFCParameterWithRetain
	{
		[DefaultSerialization("Identifier")]
		private string _stIdentifier = string.Empty;

		[DefaultSerialization("InitialValue")]
		private string _stInitialValue;

		[DefaultSerialization("Value")]
		private string _stValue;

		[DefaultSerialization("Category")]
		private string _stCategory;

		[DefaultSerialization("Unit")]
		private string _stUnit;

		[DefaultSerialization("Min")]
		private string _stMin;

		[DefaultSerialization("Max")]
		private string _stMax;

		[DefaultSerialization("Origin")]
		private ParameterOrigin _origin;

		[DefaultSerialization("Instance")]
		private string _stInstance;

		[DefaultSerialization("Description")]
		private string _stDescription;

		[DefaultSerialization("NamespaceLibrary")]
		private string _stNamespaceLibrary;

		[DefaultSerialization("IsRetainVariable")]
		private bool _bIsRetainVariable;

		private IType _type;

		public string Identifier
		{
			get { return _stIdentifier; }
			set { _stIdentifier = value ?? string.Empty; }
		}

		/// <summary>
		/// The type as the signature gives it; it is held while the project is open and not saved with it.
		/// </summary>
		public IType Type
		{
			get { return _type; }
			set { _type = value; }
		}

		public string InitialValue
		{
			get { return _stInitialValue; }
			set { _stInitialValue = value; }
		}

		public string Value
		{
			get { return _stValue; }
			set
			{
				string stOld = _stValue;
				_stValue = value;
				if (stOld != value)
					OnChanged("Value", stOld, value);
			}
		}

		public string Category
		{
			get { return _stCategory; }
			set { _stCategory = value; }
		}

		public string Unit
		{
			get { return _stUnit; }
			set { _stUnit = value; }
		}

		public string Min
		{
			get { return _stMin; }
			set { _stMin = value; }
		}

		public string Max
		{
			get { return _stMax; }
			set { _stMax = value; }
		}

		public ParameterOrigin Origin
		{
			get { return _origin; }
			set { _origin = value; }
		}

		public string Instance
		{
			get { return _stInstance; }
			set { _stInstance = value; }
		}

		public string Description
		{
			get { return _stDescription; }
			set { _stDescription = value; }
		}

		public string NamespaceLibrary
		{
			get { return _stNamespaceLibrary; }
			set { _stNamespaceLibrary = value; }
		}

		public bool IsRetainVariable
		{
			get { return _bIsRetainVariable; }
			set { _bIsRetainVariable = value; }
		}

		protected override string ContentText
		{
			get { return _stIdentifier; }
		}

		public override void Accept(ICFCItemVisitor visitor)
		{
			visitor.Visit(this);
		}
	}
}
