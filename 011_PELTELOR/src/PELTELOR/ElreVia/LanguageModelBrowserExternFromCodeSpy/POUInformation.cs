using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy
{
	/// <summary>
	/// Contains additional informationen about a POU for the display results
	/// </summary>
	internal class POUInformation
	{
		private ISignature4 _sign;
		private string _typeName;
		private string _pathToSignature;

		/// <summary>
		/// Generates informations 
		/// </summary>
		/// <param name="comcon">Context to read data</param>
		public void GenerateInformation(ICompileContext11 comcon)
		{
			// _sign.Id is used as the signature id to build the complete POU name, which is then
			// turned into a tree path.
			_pathToSignature = CrossReferenceUtils.CreateCompletePOUName(comcon, _sign.Id);
			_pathToSignature = CrossReferenceUtils.ConvertCompletePOUNameToTreePath(_pathToSignature);
			_typeName = _sign.OrgName;
		}

		/// <summary>
		/// Name as path in the device tree
		/// </summary>
		public string TreePathToSignature
		{
			get { return _pathToSignature; }
		}

		/// <summary>
		///  POU Name and type 
		/// </summary>
		public string TypeName
		{
			get { return _typeName; }
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="sign">POU for which the additional informaitons should be created</param>
		public POUInformation(ISignature4 sign)
		{
			_sign = sign;
		}
	}

	/// <summary>
	/// Contains additional informationen about a variable for the display results
	/// </summary>
	internal class VariableInformation
	{
		private IVariable _variable;
		private int _declarerSignatureId = -1;
		private string _nameOfDeclaringPOU = "";

		/// <summary>
		/// Empty Constructor
		/// </summary>
		public VariableInformation()
		{
		}
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="expr">Expression of a cross-reference</param>
		/// <param name="localScope">Local scope to access the variable</param>
		public VariableInformation(IExpression4 expr, IScope3 localScope)
		{
			// The "as" cast yields null when the variable is not an IVariable3.
			_variable = expr.GetVariable(localScope) as IVariable3;
			_declarerSignatureId = GetSignatureIdFromExpression(expr);
		}

		/// <summary>
		/// For compound, index and dereference accesses, the id comes from the right operand, the
		/// indexed variable or the base, each cast to IVariableExpression2. The cast throws
		/// InvalidCastException if that sub-expression is of another kind.
		/// </summary>
		private int GetSignatureIdFromExpression(IExpression4 expr)
		{
			if (expr is IVariableExpression2)
			{
				return ((IVariableExpression2)expr).SignatureId;
			}
			else if (expr is ICompoAccessExpression)
			{
				return ((IVariableExpression2)(expr as ICompoAccessExpression).Right).SignatureId;
			}
			else if (expr is IIndexAccessExpression)
			{
				return ((IVariableExpression2)(expr as IIndexAccessExpression).Var).SignatureId;
			}
			else if (expr is IDeRefAccessExpression)
			{
				return ((IVariableExpression2)(expr as IDeRefAccessExpression).Base).SignatureId;
			}
			// -1 marks an expression kind not handled above, matching the field default.
			return -1;
		}



		/// <summary>
		/// Generates informations 
		/// </summary>
		/// <param name="comcon">Context to read data</param>
		public void GenerateInformation(ICompileContext11 comcon)
		{
			// Called with -1 when the declaring signature could not be found.
			_nameOfDeclaringPOU = CrossReferenceUtils.CreateCompletePOUName(comcon, _declarerSignatureId);
		}

		/// <summary>
		/// Name of the POU which declares the variable
		/// </summary>
		public string NameOfDeclaringPOU
		{
			get { return _nameOfDeclaringPOU; }
		}

		/// <summary>
		/// Retain area: variable, memory, nonRetain... 
		/// </summary>
		public string Area
		{
			get 
			{
				string area = "";
				// Variables without a data location give an empty string.
				if (_variable.DataLocation != null)
				{
					area = Convert.ToString(_variable.DataLocation.Area);
				}
				return area;
			}
		}

		/// <summary>
		/// Offset in the area
		/// </summary>
		public string AreaOffset
		{
			get 
			{
				// An empty string, not "0", means the variable has no data location.
				string nAreaOffset = "";
				if (_variable.DataLocation != null)
				{
					nAreaOffset = Convert.ToString(_variable.DataLocation.Offset);
				}
				return nAreaOffset;
			}
		}

		/// <summary>
		/// Variable Type
		/// </summary>
		public string TypeName
		{
			get { return _variable.Type.ToString(); }
		}

		/// <summary>
		/// Navigation path to the variable type declaration
		/// </summary>
		public string TreePathToSignature
		{
			// The type's display text is used directly as a POU name to build the navigation path.
			get { return CrossReferenceUtils.ConvertCompletePOUNameToTreePath(TypeName); }
		}

		/// <summary>
		/// Checks it's an userdefined type
		/// </summary>
		public bool IsTypeUserDefined()
		{
			return _variable.Type.Class == TypeClass.Userdef;
		}

		/// <summary>
		/// Navigation path to the origin of the variable
		/// </summary>
		public string TreePathToDeclaration
		{
			get { return CrossReferenceUtils.ConvertCompletePOUNameToTreePath(_nameOfDeclaringPOU);}
		}
	}
}
