namespace DeviceBinding.Mappings.Evaluation
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using CodeBase.Helper;
    using static DeviceBinding.AP;
    using PELTELOR.ElreVia.Core.LanguageModel;

    /// <summary>
    /// Provides evaluation of IExpression. If successful, it can produce information
    /// to resolve the request.
    /// </summary>
    internal class EvaluationExpression
    {
        /// <summary>
        /// If the evaluated variable is an array up to three dimensions are possible.
        /// </summary>
        private const int MaxArrayDimension = 3;

        private EvaluationContext _context;
        private VariableComposite _variableComposite;
        private IIdentifierInfo _identifierInfo;
        private ILiteralValue _literalValue;

        /// <summary>
        /// Variable declaration information.
        /// </summary>
        private IVariable _declarVariable;
        private bool _isArray;
        private bool _isStruct;
        private bool _isLibVariable;

        /// <summary>
        /// Bit address of the variable
        /// </summary>
        private int? _bitAddress;

        /// <summary>
        /// Initializes a new instance of the <see cref="EvaluationExpression"/> class.
        /// Evaluates the given expression.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="expression">The expression.</param>
        /// <param name="isAccessNameWithApplication">if set to <c>true</c> the access name of this variable includes its application name.</param>
        /// <remarks>
        /// Important: if the caller passes false for parameter isAccessNameWithApplication,
        /// then the expression parameter should be without the application name.
        /// </remarks>
        public EvaluationExpression(EvaluationContext context, IExpression expression, bool isAccessNameWithApplication = true)
            : this(context, isAccessNameWithApplication)
        {
            this.Evaluate(expression);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EvaluationExpression"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="isAccessNameWithApplication">if set to <c>true</c> the access name of this variable includes its application name.</param>
        /// <remarks>
        /// Important: if the caller passes false for parameter isAccessNameWithApplication,
        /// then the expression parameter should be without the application name.
        /// </remarks>
        public EvaluationExpression(EvaluationContext context, bool isAccessNameWithApplication = true)
        {
            this._context = context;
            this._variableComposite = new VariableComposite(isAccessNameWithApplication);
        }

        /// <summary>
        /// Gets the resulting normalized variable name.
        /// </summary>
        /// <value>
        /// The name of the variable.
        /// </value>
        public string VariableName { get { return this._variableComposite.VariableName; } }

        /// <summary>
        /// Contains the resulting normalized access name. The normalized access name is unique.
        /// <para>
        /// The access name can be used to create objects or uniquely identify variables and save
        /// it on location.
        /// </para>
        /// <para>
        /// If the name of the application forms a part of the variable in the rest of the code, format the
        /// <see cref="VariableName"/> in the way that the name is replaced to satisfy the demand of the
        /// other code.
        /// </para>
        /// </summary>
        public string AccessName
        {
            get
            {
                return this._variableComposite.AccessName;
            }
        }

        /// <summary>
        /// Gets the type of the variable. If this is for example an array the type is composed
        /// by the array type and the type of the array elements.
        /// </summary>
        /// <value>
        /// The type. <c>Null</c> if no information could be retrieved.
        /// </value>
        public IType Type
        {
            get { return this._identifierInfo != null ? this._identifierInfo.Type : null; }
        }

        /// <summary>
        /// Contains the <see cref="IIdentifierInfo"/> for the variable. If this is for example an array
        /// the information is provided on the highest level - not for each element.
        /// <para>
        /// Use the access name to get information per array element.
        /// </para>
        /// </summary>
        /// <value>
        /// The identifier information. <c>Null</c> if no information could be retrieved.
        /// </value>
        public IIdentifierInfo IdentifierInfo
        {
            get { return this._identifierInfo; }
        }

        /// <summary>
        /// Gets the constant option for this variable. This information can be used for constant analyzing.
        /// </summary>
        /// <value>
        /// The constant option. This enum provides applicable values.
        /// If not applicable or not known it will return <see cref="VarConstant.None" />.
        /// </value>
        public VarConstant Constant
        {
            get
            {
                if (this._declarVariable != null && this._declarVariable.GetFlag(VarFlag.Const))
                {
                    if (!this._declarVariable.GetFlag(VarFlag.AllConst))
                    {
                        return VarConstant.Instance;
                    }

                    return VarConstant.AllInstances;
                }

                return VarConstant.None;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the expression is a literal.
        /// </summary>
        public bool IsLiteral
        {
            get { return this._literalValue != null; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is a library variable.
        /// </summary>
        public bool IsLibVariable
        {
            get { return this._isLibVariable; }
        }

        /// <summary>
        /// Gets the address of the variable. If for example an array is declared AT %I* or %Q*
        /// <see cref="IDirectVariable"/> is null. Then use <see cref="AccessName"/> for uniquely information. <br />
        /// On the other hand if the variable is declared at a specific address <see cref="Address"/> and <see cref="DirectVariable"/>
        /// will be equal and point for example to %IB1 or %MD0.x{NumBit}.
        /// </summary>
        public string Address
        {
            get { return this._variableComposite.Address; }
        }

        /// <summary>
        /// Gets the direct variable. If this variable isn't declared to a specific address. <see cref="DirectVariable" /> is <c>null</c>.
        /// </summary>
        public IDirectVariable DirectVariable { get; private set; }

        /// <summary>
        /// Gets the bit index.
        /// If the variable is of type BOOL at IN address without bit number(%IX100.0) the
        /// Bitaddress is 0
        /// <para>
        /// If this is an array the information is provided on the highest level - not for
        /// each element. Use the <see cref="AccessName"/> for information per element.
        /// </para>
        /// </summary>
        public int? BitIndex
        {
            get
            {
                if (this._bitAddress.HasValue)
                {
                    return this._bitAddress;
                }

                IDirectVariable directVariable = null;
                if (this.DirectVariable != null)
                {
                    directVariable = this.DirectVariable;
                }
                else if (this._identifierInfo != null && this._identifierInfo.Variable != null)
                {
                    directVariable = this._identifierInfo.Variable.Address;
                }

                // Check if BOOL at IN address without bit number(%IX100.0)
                if (directVariable != null && directVariable.Size == DirectVariableSize.BIT)
                {
                    return directVariable.Components.Length == 2 ? directVariable.Components.LastOrDefault() : 0;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether variable has bit addressing.
        /// </summary>
        public bool HasBitAddressing
        {
            get { return this._bitAddress.HasValue; }
        }

        /// <summary>
        /// Check if constant.
        /// </summary>
        /// <param name="constant">The flags representing kind of constant to check for.</param>
        /// <returns>
        /// True if this variable is the requested constant.
        /// </returns>
        public bool IsConstant(VarConstant constant = VarConstant.Instance | VarConstant.AllInstances)
        {
            return (this.Constant & constant) > 0;
        }

        /// <summary>
        /// Gets the initial value.
        /// </summary>
        /// <param name="expression">
        /// The expression that should be an instance of <see cref="ILiteralValue"/> or <see cref="IVariableExpression"/>. <br />
        /// If the expression is of type <see cref="IVariableExpression"/> the corresponding variable delcaration information
        /// is used to retrieve a constant expression. <br />
        /// Only variables from types 'integer', 'unsigned integer' and 'real' are valid.
        /// </param>
        /// <returns>
        /// Integer value. Throws <see cref="EvaluationException"/> is not possible.
        /// </returns>
        public int GetInitialValue(IExpression expression)
        {
            int valueInt = default(int);
            if (int.TryParse(expression.ToString(), out valueInt))
            {
                return valueInt;
            }

            var exp = new EvaluationExpression(this._context, expression);
            var value = this.GetInitialValue(exp);
            if (int.TryParse(value, out valueInt))
            {
                return valueInt;
            }

            throw new EvaluationException(CodeBase.Strings.MappingVariableName_IdentifierExpected);
        }

        /// <summary>
        /// Gets the initial value.
        /// </summary>
        /// <param name="literal">The literal.</param>
        /// <returns>
        /// Only the integer literals are valid. Throws <see cref="EvaluationException"/> otherwise.
        /// </returns>
        private static string GetInitialValue(ILiteralValue literal)
        {
            if (literal.KindOf == KindOfLiteral.INT64ALONE)
            {
                return literal.SignedLong.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            if (literal.KindOf == KindOfLiteral.UINT64ALONE)
            {
                return literal.UnsignedLong.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            throw new EvaluationException(CodeBase.Strings.MappingVariableName_IdentifierExpected);
        }

        /// <summary>
        /// Evaluates the specified expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <exception cref="EvaluationException">
        /// Something went wrong while trying to retrieve the information.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// An unexpected expression type occurred!
        /// </exception>
        private void Evaluate(IExpression expression)
        {
            // Each yielded element is classified by its kind and by the composite's current level,
            // which advances as elements are added. Level 0 is the application, 1 the program
            // unit, 2 the variable, and above 2 members or indexes.
            foreach (var currentElement in this.Transverse(expression))
            {
                var addressExp = currentElement as IAddressExpression;
                var indexAccessExps = currentElement as IExpression[];
                var literalExp = currentElement as ILiteralExpression;
                var varExp = currentElement as IVariableExpression;

                bool isAddressExp = addressExp != null;
                bool isIndexAccessExp = indexAccessExps != null;
                bool isLiteralExp = literalExp != null;
                bool isVarExp = varExp != null;

                bool isFirstVarLevel = this._variableComposite.IsApplicationLevel;
                bool isSecondVarLevel = this._variableComposite.IsPouLevel;
                bool isThirdVarLevel = this._variableComposite.IsVariableLevel;
                bool isDeepVarLevel = this._variableComposite.IsDeepLevel;

                // A variable name at level 0 or 1 may be a library, an application or a program
                // unit. At level 2 it names a variable inside the program unit already found, and
                // deeper it names a structure member.
                bool isFirstVar = (isFirstVarLevel || isSecondVarLevel) && isVarExp;
                bool isSecondVar = isThirdVarLevel && isVarExp;
                bool isVar = isDeepVarLevel && isVarExp;
                bool isIndexAccess = isDeepVarLevel && isIndexAccessExp;
                // An index access before any variable level has been reached means the text
                // indexes something that is not an array, so it is rejected rather than treated as
                // an array access.
                bool isBitIndex = (isSecondVarLevel && isIndexAccessExp) || (isThirdVarLevel && isIndexAccessExp);
                bool isLiteral1 = isFirstVarLevel && isLiteralExp;
                // A literal after level 0 can only follow a dot, as in Var.3, so it is read as a
                // bit index. A literal at level 0 is the whole expression.
                bool isLiteral2 = !isFirstVarLevel && isLiteralExp;

                if (isFirstVar)
                {
                    this.AnalyseFirstVariable(varExp);
                }
                else if (isSecondVar)
                {
                    this.AnalyseSecondVariable(varExp);
                }
                else if (isVar)
                {
                    this.AnalyseVariable(varExp);
                }
                else if (isIndexAccess)
                {
                    this.AnalyseIndexAccess(indexAccessExps);
                }
                else if (isBitIndex)
                {
                    throw new EvaluationException(CodeBase.Strings.MappingVariableName_IsNotArray, this._variableComposite.VariableName);
                }
                else if (isLiteral1)
                {
                    this.AnalyseLiteral(currentElement as ILiteralExpression2);
                }
                else if (isAddressExp)
                {
                    this.AnalyseAddress(addressExp);
                }
                else if (isLiteral2)
                {
                    this.AnalyseBitIndex(literalExp);
                }
                else
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.InvariantCulture, "Unexpected expression type: '{0}'.", currentElement.GetType().Name),
                        "expression");
                }

                // Once the first name matches a library title or default namespace, evaluation
                // stops. The remaining parts are never resolved, so AccessName and Type describe
                // nothing beyond that point.
                if (this._isLibVariable)
                {
                    return;
                }
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "This method will be kept non-static.")]
        private IEnumerable<object> Transverse(IExpression startExpression)
        {
            // This is a non-recursive depth-first variable expression parse.
            var nodes = new Stack<object>();
            nodes.Push(startExpression);
            while (nodes.Count > 0)
            {
                var currentNode = nodes.Pop();
                if (currentNode is ICompoAccessExpression)
                {
                    var compoAccessExp = currentNode as ICompoAccessExpression;

                    /*
                     * We want to process left to right, so push right first, and then left.
                     */

                    // Right expression pushed for processing after the left expression.
                    nodes.Push(compoAccessExp.Right);

                    // Left expression pushed for processing before the right expression.
                    nodes.Push(compoAccessExp.Left);
                    continue;
                }
                else if (currentNode is IIndexAccessExpression)
                {
                    var idxAccessExp = currentNode as IIndexAccessExpression;

                    // We want to process left to right, so push right first, and then left.

                    // Accesses expressions pushed for processing after the variable expression.
                    nodes.Push(idxAccessExp.Accesses);

                    // Variable expression pushed for processing before the index access expression.
                    nodes.Push(idxAccessExp.Var);
                    continue;
                }
                else if (currentNode is ILiteralExpression)
                {
                    yield return currentNode;
                    continue;
                }
                else if (currentNode is IVariableExpression)
                {
                    yield return currentNode;
                    continue;
                }
                else if (currentNode is IExpression[])
                {
                    yield return currentNode;
                    continue;
                }
                else if (currentNode is IAddressExpression)
                {
                    yield return currentNode;
                    continue;
                }
                else if (currentNode is INullExpression || currentNode is IErrorExpression)
                {
                    throw new EvaluationException(CodeBase.Strings.MappingVariableName_InvalidSintax_2);
                }
                else
                {
                    throw new EvaluationException(CodeBase.Strings.MappingVariableName_Unsupported, currentNode.ToString());
                }
            }
        }

        #region Analysing methods

        private void AnalyseFirstVariable(IVariableExpression variableExp)
        {
            var originalVarName = variableExp.Name;
            string variableName = originalVarName.ToUpperInvariant();

            // Library names are compared case-insensitively against both the title and the default
            // namespace. A non-short-circuit | is used, so both sides are evaluated.
            var fmanagedLibs = Deps.ManagedLibraryMgr.GetAllLibraries(false).Any(lib => (lib.Title != null && lib.Title.Equals(variableName, StringComparison.OrdinalIgnoreCase)) | (lib.DefaultNamespace?.Equals(variableName, StringComparison.OrdinalIgnoreCase) ?? false));

            if (fmanagedLibs)
            {
                this._isLibVariable = true;
                return;
            }

            // The application name is accepted only as the very first element. Any other first
            // name falls through to the program-unit lookup, which prefixes the context's
            // application itself.
            if (this._variableComposite.IsApplicationLevel
                    && this._context.IsApplication(variableName))
            {
                this._variableComposite.AddApplication(this._context.ApplicationName);
                return;
            }

            PouInfo pouInfo = this._context.GetPouInfo(variableName);
            if (pouInfo == null)
            {
                throw new EvaluationException(CodeBase.Strings.MappingVariableName_VariableDoesNotExist, originalVarName, this._context.ApplicationName);
            }

            if (pouInfo.IsAmbiguous)
            {
                throw new EvaluationException(CodeBase.Strings.MappingVariableName_AmbiguousVariableName, originalVarName);
            }

            this._variableComposite.AddApplication(this._context.ApplicationName);

            // A null Variable means the name is a program unit. Only its name is added, and member
            // resolution happens on the next element. Otherwise the name is a global variable and
            // both its unit and its own name are added.
            if (pouInfo.Variable == null)
            {
                this._variableComposite.AddElements(pouInfo.Signature.OrgName);
                return;
            }
            else
            {
                this._variableComposite.AddElements(pouInfo.Signature.OrgName, pouInfo.Variable.OrgName);
            }

            // The identifier lookup uses the access name, which includes the application name only
            // when the constructor was told so. The expression text must follow the same
            // convention.
            this._identifierInfo = this._context.GetIdentifierInfo(this._variableComposite.AccessName);
            this._declarVariable = this._identifierInfo.Variable;

            if (this._declarVariable == null)
            {
                throw new EvaluationException(CodeBase.Strings.MappingVariableName_VariableDoesNotExist, originalVarName, this._context.ApplicationName);
            }
        }

        private void AnalyseSecondVariable(IVariableExpression variableExp)
        {
            var originalVarName = variableExp.Name;
            var variableName = originalVarName.ToUpperInvariant();
            var pouName = this._variableComposite.PouName.ToUpperInvariant();

            var var = this._context.GetVariable(pouName, variableName);
            if (var != null)
            {
                this._variableComposite.AddElement(var.OrgName);
                this._identifierInfo = this._context.GetIdentifierInfo(this._variableComposite.AccessName);
                this._declarVariable = this._identifierInfo.Variable;
                return;
            }

            throw new EvaluationException(CodeBase.Strings.MappingVariableName_VariableDoesNotExist, string.Join(".", this._variableComposite.VariableName, originalVarName), this._variableComposite.PouName);
        }

        private void AnalyseVariable(IVariableExpression variableExp)
        {
            var topLevelVarName = this._variableComposite.VariableName;
            var currentVarName = variableExp.Name;
            var elementVarName = string.Join(".", this.AccessName, currentVarName);

            var userDefType = this._identifierInfo.Type as IUserdefType2;
            if (userDefType != null)
            {
                // A member is accepted only if the declared user type, or one of its base types,
                // declares it. Only then is the identifier looked up under the extended access
                // name.
                var preScope = this._context.GetPreCompileScope(this._identifierInfo.Signature.ObjectGuid);
                var signature = preScope.FindSignatureGlobal(userDefType.NameExpression) as ISignature2;
                if (signature != null)
                {
                    if (this.ContainsVariable(preScope, signature, currentVarName))
                    {
                        this._isStruct = true;

                        this._identifierInfo = this._context.GetIdentifierInfo(elementVarName);

                        if (this._identifierInfo.Type != null && this._identifierInfo.Signature != null && this._identifierInfo.Variable != null)
                        {
                            this._variableComposite.AddElement(this._identifierInfo.Variable.OrgName);
                            return;
                        }
                    }
                }
            }

            throw new EvaluationException(CodeBase.Strings.MappingVariableName_IsNoComponentOf, topLevelVarName, currentVarName);
        }

        private bool ContainsVariable(IPrecompileScope5 scope, ISignature2 userDefSignature, string variableName)
        {
            // Declared names are compared against the upper-cased request, so the lookup is
            // case-insensitive only if the signature stores upper-case names.
            bool found = userDefSignature.All.Where(s => s.Name == variableName.ToUpperInvariant()).Any();

            if (!found && userDefSignature.BaseExpression != null)
            {
                var baseSignature = scope.FindSignatureGlobal(userDefSignature.BaseExpression) as ISignature2;
                if (baseSignature != null)
                {
                    // Recursion follows the base type chain until a member is found or no base
                    // signature resolves.
                    found = ContainsVariable(scope, baseSignature, variableName);
                }
            }

            return found;
        }

        private void AnalyseIndexAccess(IExpression[] indexAccessExps)
        {
            var arrayType = this._identifierInfo.Type as IArrayType;

            if (arrayType == null)
            {
                throw new EvaluationException(CodeBase.Strings.MappingVariableName_IsNotArray, this._variableComposite.VariableName);
            }

            // Arrays are limited to three dimensions. The number of indexes must equal the number
            // of dimensions, so a partial access such as a[1] on a two-dimensional array is
            // rejected.
            if (arrayType.Dimensions.Length > MaxArrayDimension)
            {
                throw new EvaluationException(CodeBase.Strings.MappingVariableName_ArrayDimensions);
            }

            if (arrayType.Dimensions.Length != indexAccessExps.Length)
            {
                throw new EvaluationException(CodeBase.Strings.MappingVariableName_IndexOutOfRange, this._variableComposite.VariableName);
            }

            this._isArray = true;

            var arrayElements = this.GetArrayIndexAccesses(arrayType.Dimensions, indexAccessExps);
            this._variableComposite.AddElementIndexAccess(arrayElements);
            this._identifierInfo = this._context.GetIdentifierInfo(this._variableComposite.AccessName);
        }

        private void AnalyseBitIndex(ILiteralExpression literalExp)
        {
            if (this._identifierInfo != null && this._identifierInfo.Variable != null && this._identifierInfo.Variable.Type != null)
            {
                // The type of the accessed variable decides the bit width. For example, a 2-byte
                // type gives 16 bits, so indexes 0 to 15 are valid.
                var bitIndexInfo = this._context.GetIdentifierInfo(literalExp.ToString());
                int bitIndex = (int)literalExp.LongValue;
                var type = bitIndexInfo.Type as ICompiledType;

                bool isInt = type.IsInteger;
                int size = TypeHelper.GetSize(this._identifierInfo.Type.Class) * 8;

                if (isInt && bitIndex >= 0 && bitIndex < size)
                {
                    this._bitAddress = bitIndex;
                    // After a bit index, the identifier info is switched to that of TRUE, so Type
                    // reports a boolean instead of the type of the containing variable.
                    this._identifierInfo = this._context.GetIdentifierInfo("TRUE");
                    return;
                }
            }

            throw new EvaluationException(CodeBase.Strings.MappingVariableName_IsNoComponentOf, this._variableComposite.VariableName, literalExp.ToString());
        }

        private void AnalyseLiteral(ILiteralExpression2 literalExp)
        {
            var literalText = this.GetLiteralValue(literalExp);
            this._variableComposite.AddLiteral(literalText);
            this._identifierInfo = this._context.GetIdentifierInfo(literalExp.ToString());
            this._literalValue = literalExp.LiteralValue;
        }

        private void AnalyseAddress(IAddressExpression addressExp)
        {
            var addressText = addressExp.ToString();
            this._variableComposite.AddAddress(addressText);
            this._identifierInfo = this._context.GetIdentifierInfo(addressText);
            this.DirectVariable = addressExp.DirectAddress;
        }

        /// <summary>
        /// Gets the array index accesses. If one index access cannot be retrieved it
        /// throws <see cref="EvaluationException"/>.
        /// </summary>
        /// <param name="arrayDimensions">The array dimensions from declaration.</param>
        /// <param name="indexAccessExpressions">The index access expressions from the original code.</param>
        /// <returns>An enumeration of string.</returns>
        /// <exception cref="EvaluationException">
        /// If one index access cannot be retrieved.
        /// </exception>
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        private IEnumerable<string> GetArrayIndexAccesses(IArrayDimension[] arrayDimensions, IExpression[] indexAccessExpressions)
        {
            for (int i = 0; i < arrayDimensions.Length; i++)
            {
                var arrayIndexAccess = indexAccessExpressions[i];
                var arrayDimension = arrayDimensions[i];

                // Both bounds and the index must reduce to integers, either as literals or as
                // initialised integer constants. Any other expression throws, for example a
                // non-constant variable used as the index.
                int lowerBorder = this.GetInitialValue(arrayDimension.LowerBorder);
                int upperBorder = this.GetInitialValue(arrayDimension.UpperBorder);

                int indexInt = this.GetInitialValue(arrayIndexAccess);
                if (indexInt >= lowerBorder && indexInt <= upperBorder)
                {
                    // The index is range-checked against the declared bounds. For ARRAY[1..10], an
                    // index of 0 or 11 throws IndexOutOfRange.
                    yield return indexInt.ToString();
                }
                else
                {
                    throw new EvaluationException(CodeBase.Strings.MappingVariableName_IndexOutOfRange, this._variableComposite.VariableName);
                }
            }
        }

        /// <summary>
        /// Gets the initial value as string.
        /// </summary>
        /// <param name="expEval">Contains expression or information that will be resolved to a string.</param>
        /// <returns>The initial value of the expression.</returns>
        /// <exception cref="EvaluationException">
        /// If <see cref="ILiteralValue"/> do not provide a signed or unsigned value.
        /// </exception>
        private string GetInitialValue(EvaluationExpression expEval)
        {
            // Only literals and constants can supply a value. A constant is resolved by evaluating
            // its initial expression again, so a chain of constants unwinds recursively.
            if (expEval.IsLiteral || expEval.IsConstant())
            {
                if (!expEval.IsLiteral)
                {
                    return this.GetInitialValue(expEval._declarVariable, expEval._identifierInfo.Type, expEval._isArray, expEval._isStruct);
                }
                else
                {
                    return GetInitialValue(expEval._literalValue);
                }
            }

            throw new EvaluationException(CodeBase.Strings.MappingVariableName_IdentifierExpected);
        }

        /// <summary>
        /// Gets the initial value as string.
        /// </summary>
        /// <param name="variable">The variable with it's information.</param>
        /// <param name="type">The type of the variable.</param>
        /// <param name="isArray">Is this an array.</param>
        /// <param name="isStruct">Is this an struct.</param>
        /// <returns>The initial value of the variable.</returns>
        private string GetInitialValue(IVariable variable, IType type, bool isArray, bool isStruct)
        {
            bool isVarDecl = variable.GetFlag(VarFlag.Const);
            bool isInteger = this._context.TypeInfo.IsInteger(type.Class);
            bool isPlainValue = !isArray && !isStruct;

            // Only non-array, non-structure integer constants qualify. A constant without an
            // initial value throws ConstantNotInitialize instead of defaulting to zero.
            if (isInteger && isPlainValue && isVarDecl)
            {
                if (variable.Initial != null)
                {
                    var eval = new EvaluationExpression(this._context, variable.Initial);
                    return this.GetInitialValue(eval);
                }

                throw new EvaluationException(string.Format(CultureInfo.InvariantCulture, CodeBase.Strings.MappingVariableName_ConstantNotInitialize, variable.Name));
            }

            throw new EvaluationException(CodeBase.Strings.MappingVariableName_IdentifierExpected);
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "This method will be kept non-static.")]
        private string GetLiteralValue(ILiteralExpression2 literalExp)
        {
            switch (literalExp.OriginalType)
            {
                case TypeClass.Bool:
                    if (literalExp.ULongValue == 0)
                    {
                        return false.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return true.ToString(CultureInfo.InvariantCulture);
                    }

                case TypeClass.Byte:
                case TypeClass.Word:
                case TypeClass.DWord:
                case TypeClass.LWord:
                    return literalExp.ULongValue.ToString(CultureInfo.InvariantCulture);
                case TypeClass.USInt:
                case TypeClass.UInt:
                case TypeClass.UDInt:
                case TypeClass.ULInt:
                    return literalExp.ULongValue.ToString(CultureInfo.InvariantCulture);
                case TypeClass.SInt:
                case TypeClass.Int:
                case TypeClass.DInt:
                case TypeClass.LInt:
                case TypeClass.AnyInt:
                    return literalExp.LongValue.ToString(CultureInfo.InvariantCulture);
                case TypeClass.Real:
                case TypeClass.LReal:
                case TypeClass.AnyReal:
                    // A zero real is written as 0.0 so that the text still reads as a real rather
                    // than as the integer 0.
                    if (literalExp.RealValue == 0)
                    {
                        return "0.0";
                    }
                    else
                    {
                        return literalExp.RealValue.ToString(CultureInfo.InvariantCulture);
                    }

                default:
                    throw new EvaluationException(
                        string.Format(CultureInfo.InvariantCulture, CodeBase.Strings.MappingVariableName_IsNotVariableOrNumber, literalExp.ToString()));
            }
        }

        #endregion

        /// <summary>
        /// Builds the dotted variable name level by level. Each call to AddElement, AddLiteral or
        /// AddAddress advances the level, while an index access does not, because it extends the
        /// current name in place.
        /// </summary>
        private class VariableComposite
        {
            private const int LiteralLevelIndex = 0;
            private const int AddressLevelIndex = 0;
            private const int ApplicationLevelIndex = 0;
            private const int PouLevelIndex = 1;
            private const int VariableLevelIndex = 2;
            private int _level;
            private string _accessName;
            private bool _isAccessNameWithApplication;

            public VariableComposite(bool isAccessNameWithApplication)
            {
                this._isAccessNameWithApplication = isAccessNameWithApplication;
            }

            public string ApplicationName { get; private set; }

            public string PouName { get; private set; }

            public string VariableName { get; private set; }

            public string Literal { get; private set; }

            public bool IsLiteral { get; private set; }

            public string AccessName
            {
                // The cached access name is cleared on every change. Precedence is literal first,
                // then address, then the variable name, which is prefixed with the application
                // name only if requested.
                get
                {
                    if (this._accessName == null)
                    {
                        if (this.IsLiteral)
                        {
                            this._accessName = this.Literal;
                        }
                        else if (this.Address != null)
                        {
                            this._accessName = this.Address;
                        }
                        else
                        {
                            this._accessName = this._isAccessNameWithApplication
                                ? string.Join(".", this.ApplicationName, this.VariableName)
                                : this.VariableName;
                        }
                    }

                    return this._accessName;
                }
            }

            public string Address { get; private set; }

            public bool IsApplicationLevel
            {
                get { return this._level == ApplicationLevelIndex; }
            }

            public bool IsPouLevel
            {
                get { return this._level == PouLevelIndex; }
            }

            public bool IsVariableLevel
            {
                get { return this._level == VariableLevelIndex; }
            }

            public bool IsDeepLevel
            {
                get { return this._level > VariableLevelIndex; }
            }

            public void AddApplication(string applicationName)
            {
                // Adds the application only while still at level 0. When the application was
                // already named explicitly, the call after the program-unit lookup is skipped.
                if (this.IsApplicationLevel)
                {
                    this.AddElement(applicationName);
                }
            }

            public void AddElements(params string[] elementNames)
            {
                foreach (var el in elementNames)
                {
                    this.AddElement(el);
                }
            }

            public void AddElement(string elementName)
            {
                if (this.IsApplicationLevel)
                {
                    this.ApplicationName = elementName;
                    this.VariableName = elementName;
                }
                else if (this.IsPouLevel)
                {
                    this.PouName = elementName;
                    this.VariableName = elementName;
                }
                else if (this.IsVariableLevel || this.IsDeepLevel)
                {
                    this.VariableName = string.Join(".", this.VariableName, elementName);
                }

                this._accessName = null;
                this._level++;
            }

            public void AddElementIndexAccess(IEnumerable<string> indexAccesses)
            {
                var indexes = string.Join(",", indexAccesses);
                // Indexes are appended without a level change. For example, Arr with indexes 1 and
                // 2 becomes Arr[1,2].
                this.VariableName = string.Join(string.Empty, this.VariableName, "[", indexes, "]");
                this._accessName = null;
            }

            public void AddLiteral(string literalText)
            {
                this.IsLiteral = true;
                this.Literal = literalText;
                this._accessName = null;
                this._level++;
            }

            public void AddAddress(string addressText)
            {
                this.Address = addressText;
                this._accessName = null;
                this._level++;
            }
        }
    }
}
