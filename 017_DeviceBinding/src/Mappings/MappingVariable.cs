namespace DeviceBinding.Mappings
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using CodeBase;
    using CodeBase.Helper;
    using static DeviceBinding.AP;
    using DeviceBinding.Mappings.Evaluation;

    /// <summary>
    /// This class represents a mapping variable that is used to enter variables by the user.
    /// </summary>
    public class MappingVariable : IMappingVariable
    {
        private string _variableName;
        private EvaluationContext _evaluationContext;

        // control constant types
        private VarConstant _allowConstants;
        private bool _allowLiteral;
        private bool _allowDirectAddress;
        private bool _allowBitAddressing;
        private bool _allowApplication;
        private bool _isAccessNameWithApplication;
        private bool _isReloadProperties;

        /// <summary>
        /// Initializes a new instance of the <see cref="MappingVariable"/> class.
        /// </summary>
        /// <param name="allowConstant">Determines if it is allowed to enter constants.</param>
        /// <param name="allowReplacedConstant">Determines if the associated variable is a replaced constants.</param>
        /// <param name="allowNonReplacedConstant">Determines if the associated variable is not a replaced constants.</param>
        /// <param name="allowLiteral">Determines if it is allowed to enter literals.</param>
        /// <param name="allowDirectAddress">Determines if it is allowed to enter direct addresses.</param>
        /// <param name="allowBitAddressing">Determines if it is allowed to enter bit addressing.</param>
        /// <param name="isAccessNameWithApplication">Determines if it is the access name with the application.</param>
        /// <param name="allowApplication">Determines if the expression allows the application name as prefix.</param>
        [SuppressMessage(
            "StyleCop.CSharp.DocumentationRules",
            "SA1612:ElementParameterDocumentationMustMatchElementParameters",
            Justification = "TODO: Fix and remove this when possible.")]
        public MappingVariable(
            bool allowConstant = false,
            bool allowReplacedConstant = false,
            bool allowNonReplacedConstant = false,
            bool allowLiteral = false,
            bool allowDirectAddress = false,
            bool allowBitAddressing = false,
            bool isAccessNameWithApplication = true,
            bool allowApplication = false)
        {
            // Both replaced and non-replaced allowed collapses to Any, the same as allowConstant;
            // otherwise the two flags are OR-ed, so neither set gives None and constants are
            // rejected later in Validate.
            _allowConstants = (allowConstant || (allowReplacedConstant && allowNonReplacedConstant)) ? VarConstant.Any : (allowReplacedConstant ? VarConstant.OnlyReplaced : VarConstant.None) | (allowNonReplacedConstant ? VarConstant.OnlyNonReplaced : VarConstant.None);
            _allowLiteral = allowLiteral;
            _allowDirectAddress = allowDirectAddress;
            _allowBitAddressing = allowBitAddressing;
            _allowApplication = allowApplication;

            _isAccessNameWithApplication = isAccessNameWithApplication;
            // Reloading starts enabled, so every VariableName assignment revalidates unless
            // SuspendPropertyReload was called first.
            _isReloadProperties = true;
        }

        /// <summary>
        /// Gets the meta object of the mapping variable.
        /// </summary>
        public IMetaObject MetaObject { get; private set; }

        /// <summary>
        /// Gets or sets the variable name of the mapping variable. Will trigger a reload of the properties.
        /// </summary>
        public string VariableName
        {
            get
            {
                return _variableName;
            }

            set
            {
                // The raw text is stored before revalidation; SetPropertyValues may overwrite it
                // with the name returned by validation.
                _variableName = value;
                // While reload is suspended the name changes but all derived properties keep their
                // previous values until ResumePropertyReload is called.
                if (_isReloadProperties)
                {
                    UpdatePropertyValues();
                }
            }
        }

        /// <summary>
        /// Gets the complete variable name of the mapping variable. Normally concatenation of the application name pls variable name.
        /// </summary>
        public string AccessName { get; set; }

        /// <summary>
        /// Gets the size of the mapping variable type in "bytes".
        /// </summary>
        public int Size
        {
            get
            {
                IIdentifierInfo info = GetIdentifierInfo(VariableName);
                // Size depends on MetaObject and the active application; an unknown or empty name
                // yields 0, which Validate treats as an error.
                return info == null ? 0 : Deps.CountElementsOfType.Execute(EvaluationContext.ActiveApplication, MetaObject.ObjectGuid, info?.Type);
            }
        }

        /// <summary>
        /// Gets the dimension count that the mapping variable has.
        /// </summary>
        public int Dimension { get; set; }

        /// <summary>
        /// Gets the array dimension information.
        /// </summary>
        public ReadOnlyCollection<IArrayDimension> ArrayDimensions { get; private set; }

        /// <summary>
        /// Gets the message of error that will be shows in the user interface.
        /// </summary>
        public string ErrorText { get; private set; }

        /// <summary>
        /// Gets the type of the variable.
        /// </summary>
        public string VariableType
        {
            get
            {
                IIdentifierInfo info = GetIdentifierInfo(VariableName);
                if (!string.IsNullOrEmpty(VariableName) && info != null && info.Type != null)
                {
                    IType originalIecType = info.Type;
                    // For arrays the element type decides the reported type, so an array of BOOL
                    // reports BIT.
                    IType variableType = (info.Type as IArrayType)?.Base ?? originalIecType;
                    // A bit access into a non-bit variable, such as a word with a bit index, is
                    // also reported as BIT.
                    if (variableType.Class == TypeClass.Bit || BitIndex != null)
                    {
                        return TypeClass.Bit.ToString().ToUpperInvariant();
                    }
                    else if (variableType.Class == TypeClass.Enumeration)
                    {
                        string name = LibraryManagerMonitor.Instance.GetTypeFullName(variableType.ToString());
                        var project = Deps.Engine.Projects.PrimaryProject;
                        var precompileContext = Deps.LanguageModelMgr.GetPrecompileContext(project.ActiveApplication);

                        int indexPoint = name.IndexOf('.');
                        // Drops everything up to and including the first dot, so a qualified name
                        // like "Lib.Color" is looked up as "Color".
                        string aux = indexPoint >= 0 ? name.Substring(++indexPoint) : name;

                        ISignature[] signatures = precompileContext.FindSignature(aux);
                        // Follows enumeration signatures down to their base type, so an enum
                        // declared on an integer type reports that integer type name instead of
                        // the enum name.
                        while (signatures.Length > 0 && signatures[0].GetFlag(SignatureFlag.Enum))
                        {
                            name = signatures[0].All[0].Type.ToString();
                            signatures = precompileContext.FindSignature(name);
                            // When the base type has no signature of its own it is a built-in type
                            // and is returned directly.
                            if (signatures.Length == 0)
                            {
                                return name;
                            }
                        }

                        return name;
                    }

                    return variableType.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the IEC type of the variable.
        /// </summary>
        public string IecDataType => GetIdentifierInfo(VariableName)?.Type?.ToString() ?? string.Empty;

        /// <summary>
        /// Gets the bit index that is part of mapping variable. If has no bit index information, this property informs null.
        /// </summary>
        public int? BitIndex { get; private set; }

        /// <summary>
        /// Gets the constant characteristic of the expression.
        /// </summary>
        public VarConstant Constant { get; private set; }

        /// <summary>
        /// Gets the declaration variable information that is part of the mapping variable.
        /// </summary>
        public IVariable Variable { get; private set; }

        /// <summary>
        /// Gets the direct (mapped to a device) variable information that is part of the mapping variable.
        /// </summary>
        public IDirectVariable DirectVariable { get; private set; }

        /// <summary>
        /// Gets the context of Evaluation, will return a new instance if a _metaObject exists and had not been created yet.
        /// Will cache the result.
        /// </summary>
        private EvaluationContext EvaluationContext
        {
            get
            {
                // The context is created lazily and only once a MetaObject exists; before
                // SetMetaObject this property returns null.
                if (MetaObject != null && _evaluationContext == null)
                {
                    _evaluationContext = new EvaluationContext(MetaObject.ProjectHandle);
                }

                return _evaluationContext;
            }
        }

        /// <summary>
        /// Method to inject a metaObject with all information and services this object needs to operate.
        /// </summary>
        /// <param name="metaObject">A MetaObject instance.</param>
        public void SetMetaObject(IMetaObject metaObject)
        {
            MetaObject = metaObject;
        }

        /// <summary>
        /// Evaluates the type of constant that the expression has.
        /// </summary>
        /// <param name="constant">The type of constant to be verified.</param>
        /// <returns>Returns true if the expression has the as constant type.</returns>
        public bool IsConstant(VarConstant constant = VarConstant.Any)
        {
            // Any is a combination of flags, so the default argument matches either constant kind;
            // None always returns false.
            return (constant & Constant) != 0;
        }

        /// <inheritdoc/>
        /// <returns>True if the other object is equal to this instance.</returns>
        [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1125:UseShorthandForNullableTypes", Justification = "TODO: Fix and remove this when possible.")]
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        public override bool Equals(object obj)
        {
            MappingVariable mappingVariable = obj as MappingVariable;
            if (mappingVariable == null || GetType() != mappingVariable.GetType())
            {
                return false;
            }

            if (ReferenceEquals(this, mappingVariable))
            {
                return true;
            }

            // Several compared members are computed properties that query the evaluation context,
            // so equality needs a MetaObject and can be costly.
            return string.Equals(_variableName, mappingVariable._variableName)
                   && object.Equals(Variable, mappingVariable.Variable)
                   && string.Equals(VariableType, mappingVariable.VariableType)
                   && string.Equals(ErrorText, mappingVariable.ErrorText)
                   && object.Equals(Dimension, mappingVariable.Dimension)
                   && object.Equals(Size, mappingVariable.Size)
                   && object.Equals(DirectVariable, mappingVariable.DirectVariable)
                   && object.Equals(Constant, mappingVariable.Constant)
                   && object.Equals(BitIndex, mappingVariable.BitIndex)
                   && object.Equals(MetaObject, mappingVariable.MetaObject)
                   && TypeHelper.ArrayDimensionCollectionEquals(ArrayDimensions, mappingVariable.ArrayDimensions);
        }

        /// <inheritdoc/>
        /// <returns>Gets the hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // Mixes the same members as Equals except ArrayDimensions; equal instances therefore
            // still hash equally.
            return ((17 * (_variableName != null ? 23 + _variableName.GetHashCode() : 1)
                * (Variable != null ? 23 + Variable.GetHashCode() : 1)
                * (VariableType != null ? 23 + VariableType.GetHashCode() : 1)
                * (ErrorText != null ? 23 + ErrorText.GetHashCode() : 1)
                * (MetaObject != null ? 23 + MetaObject.GetHashCode() : 1)
                * (DirectVariable != null ? 23 + DirectVariable.GetHashCode() : 1)
                * (BitIndex != null ? 23 + BitIndex.GetHashCode() : 1)
                * 23 + Constant.GetHashCode()) * 23
                + Dimension.GetHashCode()) * 23
                + Size.GetHashCode();
        }

        /// <summary>
        /// Suspend the variable properties reload until ResumePropertyReload is called.
        /// </summary>
        public void SuspendPropertyReload()
        {
            _isReloadProperties = false;
        }

        /// <summary>
        /// Reload the variable properties from the variable name and resume the default behavior.
        /// </summary>
        public void ResumePropertyReload()
        {
            _isReloadProperties = true;
            UpdatePropertyValues();
        }

        /// <summary>
        /// Method to handle and delegate it to the EvaluuationContext the variable information.
        /// </summary>
        /// <param name="variable">Variable name entered.</param>
        /// <returns>Returns the variable information.</returns>
        private IIdentifierInfo GetIdentifierInfo(string variable)
        {
            if (!string.IsNullOrWhiteSpace(variable))
            {
                // Blank names never reach the evaluation context, so empty input gives null info
                // and Size 0.
                return EvaluationContext.GetIdentifierInfo(variable);
            }

            return null;
        }

        /// <summary>
        /// Update all the properties handled by the EvaluationContext only if the context has a valid reference of MetaObject.
        /// </summary>
        private void UpdatePropertyValues()
        {
            // Without a MetaObject no evaluation context can exist, so setting the name before
            // SetMetaObject leaves every derived property untouched.
            if (MetaObject != null)
            {
                SetPropertyValues();
            }
        }

        /// <summary>
        /// Method to get and validate the variable information and update all properties.
        /// </summary>
        private void SetPropertyValues()
        {
            VariableInfo variableProperties = Validate();

            // update evaluation context
            _evaluationContext = null;
            if (!variableProperties.HasErrorMessage)
            {
                AccessName = variableProperties.AccessName;
                Variable = variableProperties.Variable;
                ArrayDimensions = variableProperties.ArrayDimensions;
                Dimension = variableProperties.Dimension;
                DirectVariable = variableProperties.DirectVariable;
                BitIndex = variableProperties.BitIndex;
                Constant = variableProperties.Constant;
                // Replaces the user text with the name validation returned; for a blank entry this
                // becomes an empty string.
                _variableName = variableProperties.VariableName;

                ErrorText = null;
            }
            else
            {
                // On error Variable, DirectVariable and Constant keep their previous values; only
                // the access name, dimensions and bit index are reset.
                AccessName = string.Empty;
                ArrayDimensions = new ReadOnlyCollection<IArrayDimension>(new List<IArrayDimension>());
                Dimension = 0;
                BitIndex = null;

                ErrorText = variableProperties.ErrorMessage;
            }
        }

        /// <summary>
        /// Validation method to retrieve all information about the variable entered.
        /// </summary>
        /// <returns>Returns a VariableInformation instance with all information of the variable.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        private VariableInfo Validate()
        {
            string varname = _variableName;
            bool allowReplacedConstant = (_allowConstants & VarConstant.OnlyReplaced) != 0;
            bool allowNonReplacedConstant = (_allowConstants & VarConstant.OnlyNonReplaced) != 0;
            bool allowLiteral = _allowLiteral;
            bool allowDirectAddress = _allowDirectAddress;
            bool allowBitAddressing = _allowBitAddressing;
            bool allowApplication = _allowApplication;

            // An empty or whitespace entry is not an error: it yields a success result with no
            // variable, and the name verifier decides whether empty is acceptable.
            if (string.IsNullOrWhiteSpace(varname))
            {
                return new VariableInfo(string.Empty, string.Empty, null, null, null);
            }

            ParserExpression parserExpression = new ParserExpression();
            // Both the local grammar check and the language model must accept the text; either
            // failing reports invalid syntax.
            bool isValid = parserExpression.Parse(varname);
            IExpression expression = EvaluationContext.GetExpression(varname.ToString());

            if (!isValid || expression == null)
            {
                return new VariableInfo(string.Format(CultureInfo.InvariantCulture, Strings.MappingVariableName_InvalidSintax, varname));
            }

            try
            {
                EvaluationExpression evaluationExpression = new EvaluationExpression(EvaluationContext, expression, _isAccessNameWithApplication);

                // Library variables skip all permission checks and get the application name
                // prefixed to their access name.
                if (evaluationExpression.IsLibVariable)
                {
                    string libVariableName = EvaluationContext.ApplicationName + "." + varname;
                    return new VariableInfo(varname, libVariableName, null, null, null);
                }

                // Compared case-insensitively, so "app.x" and "APP.x" both count as prefixed when
                // the application is named App.
                bool containsApplicationName = varname.StartsWith(this._evaluationContext.ApplicationName + ".", StringComparison.OrdinalIgnoreCase);
                bool isReplacedConstant = evaluationExpression.IsConstant(VarConstant.OnlyReplaced);
                bool isNonReplacedConstant = evaluationExpression.IsConstant(VarConstant.OnlyNonReplaced);

                // verify allowed values and get the verifier instance
                if (containsApplicationName && !allowApplication)
                {
                    return new VariableInfo(string.Format(CultureInfo.InvariantCulture, Strings.MappingVariableName_ApplicaitonNotAllowed));
                }
                else if (((isReplacedConstant ^ isNonReplacedConstant) && !allowReplacedConstant && !allowNonReplacedConstant))
                {
                    return new VariableInfo(string.Format(CultureInfo.InvariantCulture, Strings.MappingVariableName_Constant, evaluationExpression.VariableName));
                }
                else if (isReplacedConstant && !isNonReplacedConstant && !allowReplacedConstant && allowNonReplacedConstant)
                {
                    return new VariableInfo(string.Format(CultureInfo.InvariantCulture, Strings.MappingVariableName_ConstantReplaced, evaluationExpression.VariableName));
                }
                else if (!isReplacedConstant && isNonReplacedConstant && allowReplacedConstant && !allowNonReplacedConstant)
                {
                    return new VariableInfo(string.Format(CultureInfo.InvariantCulture, Strings.MappingVariableName_ConstantNonReplaced, evaluationExpression.VariableName));
                }
                else if (evaluationExpression.Address != null && !allowDirectAddress)
                {
                    return new VariableInfo(string.Format(CultureInfo.InvariantCulture, Strings.MappingVariableName_Address, evaluationExpression.AccessName));
                }
                else if (evaluationExpression.HasBitAddressing && !allowBitAddressing)
                {
                    return new VariableInfo(Strings.MappingVariableName_IsNotAllowBitAddressing);
                }
                else if (evaluationExpression.IsLiteral && !allowLiteral)
                {
                    return new VariableInfo(string.Format(CultureInfo.InvariantCulture, Strings.MappingVariableName_Literal, evaluationExpression.AccessName));
                }
                else if (evaluationExpression.Type == null)
                {
                    return new VariableInfo(string.Format(CultureInfo.InvariantCulture, Strings.MappingVariableName_IsNotVariableOrNumber, evaluationExpression.VariableName));
                }
                else if (Size == 0)
                {
                    return new VariableInfo(string.Format(CultureInfo.InvariantCulture, Strings.MappingVariableName_CouldNotDetermineVariableSize, evaluationExpression.VariableName));
                }
                else
                {
                    return new VariableInfo(varname, evaluationExpression.AccessName, evaluationExpression.IdentifierInfo, evaluationExpression.DirectVariable, evaluationExpression.BitIndex, evaluationExpression.Constant);
                }
            }
            catch (EvaluationException ex)
            {
                // Only evaluation failures become user messages; any other exception propagates to
                // the caller.
                return new VariableInfo(ex.Message);
            }
        }

        /// <summary>
        /// Internal class responsible to validate expressions using a grammar of PLCopen grammar definition.
        /// </summary>
        private class ParserExpression
        {
            /// <summary>
            /// Delegator to method that handle and compare if the token received has the proper order according to the grammar specifications.
            /// </summary>
            /// <returns>True if the token list is according to the specifications.</returns>
            private delegate bool ValidateProduction();

            /// <summary>
            /// Instances keep the token list and position between calls, so each Parse call must
            /// start from a fresh list and index.
            /// </summary>
            private IScanner _scanner;
            private List<IToken> _tokens;
            /// <summary>
            /// Parse does not reset this index, so an instance only gives a correct result the
            /// first time it parses.
            /// </summary>
            private int _tokenIndex;

            /// <summary>
            /// Gets the current token.
            /// </summary>
            private IToken CurrentToken
            {
                get
                {
                    return _tokens[_tokenIndex];
                }
            }

            /// <summary>
            /// Method to verify if a expression is valid according to the scanner and parser methods.
            /// </summary>
            /// <param name="expressionText">Expression text to be validated.</param>
            /// <returns>True if the expression is according to the specification.</returns>
            public bool Parse(string expressionText)
            {
                this._tokens = new List<IToken>();
                this._scanner = AP.Deps.LanguageModelMgr.CreateScanner(expressionText, false, false, false, false);
                IToken currentToken = null;
                while (this._scanner.GetNext(out currentToken) != TokenType.EOT)
                {
                    this._tokens.Add(currentToken);
                }

                // The EOT token is appended as well, so CurrentToken never runs past the end while
                // a rule is still matching.
                this._tokens.Add(currentToken);

                return this.ValidateExpression();
            }

            private bool MatchToken(TokenType tokenType)
            {
                if (CurrentToken.Type == tokenType)
                {
                    // Advances only on a match, leaving the position unchanged for the next
                    // alternative.
                    _tokenIndex++;
                    return true;
                }

                return false;
            }

            [SuppressMessage(
                "Microsoft.Performance",
                "CA1800:DoNotCastUnnecessarily",
                Justification = "The cast is part of a conditional and happens only if the type involved is complimentary.")]
            private bool MatchTokens(params object[] tokens)
            {
                // Every rule either consumes all its items or restores the starting position,
                // which lets the alternatives in the grammar methods be tried one after another.
                int backupTokenIndex = _tokenIndex;
                bool matched = true;

                foreach (var item in tokens)
                {
                    if (item is TokenType)
                    {
                        TokenType tokenType = (TokenType)item;
                        if (!MatchToken(tokenType))
                        {
                            matched = false;
                            break;
                        }
                    }
                    else if (item is Operator)
                    {
                        // Remembers the operator token so its exact operator can be checked after
                        // MatchToken has moved past it.
                        int backToken = _tokenIndex;
                        if (!MatchToken(TokenType.Operator))
                        {
                            matched = false;
                            break;
                        }

                        Operator op = _scanner.GetOperator(_tokens[backToken]);
                        Operator expectedOp = (Operator)item;
                        if (op != expectedOp)
                        {
                            matched = false;
                            break;
                        }
                    }
                    else if (item is ValidateProduction)
                    {
                        if (!((ValidateProduction)item).Invoke())
                        {
                            matched = false;
                            break;
                        }
                    }
                    else
                    {
                        // Only token types, operators and nested rules are valid items; anything
                        // else is a programming error, not a parse failure.
                        throw new ArgumentException("Invalid token.", nameof(tokens));
                    }
                }

                if (!matched)
                {
                    _tokenIndex = backupTokenIndex;
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Grammar definition: {$Terminal, EOT$}
            /// </summary>
            /// <returns>True if the expression is according to the specification.</returns>
            private bool ValidateExpression()
            {
                // Requiring EOT after one terminal rejects trailing text, such as two identifiers
                // in a row.
                return MatchTokens(new ValidateProduction(ValidateTerminal), TokenType.EOT);
            }

            /// <summary>
            /// Grammar definition: {$Terminal_TokenBool$ | Number | String | Identifer $}
            /// </summary>
            /// <returns>True if the expression is according to the specification.</returns>
            private bool ValidateTerminal()
            {
                // Alternatives are tried in order and the first match wins.
                return (MatchTokens(TokenType.BoolLiteral) ||
                        MatchTokens(new ValidateProduction(ValidateNumber)) ||
                        MatchTokens(new ValidateProduction(ValidateString)) ||
                        MatchTokens(new ValidateProduction(ValidateIdentifier)));
            }

            /// <summary>
            /// Grammar definition: {$Operator.Minus, Number, Operator.Dot, Number | Operator.Minus, Number | Operator.Minus, WholeNumber  | Operator.Plus, Number, Operator.Dot, Number | Operator.Plus, Number | Operator.Plus, WholeNumber | Number, Operator.Dot, Number | Number | WholeNumber $}
            /// </summary>
            /// <returns>True if the expression is according to the specification.</returns>
            private bool ValidateNumber()
            {
                // Longer forms come first; otherwise a bare Number would match "1" and leave ".5"
                // unconsumed, and the trailing EOT check would fail.
                return MatchTokens(Operator.Minus, TokenType.Number, Operator.Dot, TokenType.Number) ||
                        MatchTokens(Operator.Minus, TokenType.Number) ||
                        MatchTokens(Operator.Minus, TokenType.WholeNumber) ||
                        MatchTokens(Operator.Plus, TokenType.Number, Operator.Dot, TokenType.Number) ||
                        MatchTokens(Operator.Plus, TokenType.Number) ||
                        MatchTokens(Operator.Plus, TokenType.WholeNumber) ||
                        MatchTokens(TokenType.Number, Operator.Dot, TokenType.Number) ||
                        MatchTokens(TokenType.Number) ||
                        MatchTokens(TokenType.WholeNumber);
            }

            /// <summary>
            /// Grammar definition: {$QuotedString.Double | QuotedString.Single$}
            /// </summary>
            /// <returns>True if the expression is according to the specification.</returns>
            private bool ValidateString()
            {
                return MatchTokens(TokenType.SingleQuotedString) ||
                        MatchTokens(TokenType.DoubleQuotedString);
            }

            /// <summary>
            /// Grammar definition: {$Identifier, Operator.Bracket_Open, IndexAccess, Operator.Bracket_Close, Operator.Dot, Identifier | Identifier, Operator.Bracket_Open, IndexAccess, Operator.Bracket_Close, Operator.Dot, Number | Identifier, Operator.Bracket_Open, IndexAccess, Operator.Bracket_Close | Identifier, Operator.Dot, Identifier | Identifier, Operator.Dot, Number | Identifier $}
            /// </summary>
            /// <returns>True if the expression is according to the specification.</returns>
            private bool ValidateIdentifier()
            {
                // Longest forms first, for the same reason as in ValidateNumber;
                // "Identifier.Number" is the form used for bit access such as "x.3".
                return MatchTokens(TokenType.Identifier, Operator.BracketL, new ValidateProduction(ValidateIndexAccess), Operator.BracketR, Operator.Dot, new ValidateProduction(ValidateIdentifier)) ||
                        MatchTokens(TokenType.Identifier, Operator.BracketL, new ValidateProduction(ValidateIndexAccess), Operator.BracketR, Operator.Dot, TokenType.Number) ||
                        MatchTokens(TokenType.Identifier, Operator.BracketL, new ValidateProduction(ValidateIndexAccess), Operator.BracketR) ||
                        MatchTokens(TokenType.Identifier, Operator.Dot, new ValidateProduction(ValidateIdentifier)) ||
                        MatchTokens(TokenType.Identifier, Operator.Dot, TokenType.Number) ||
                        MatchTokens(TokenType.Identifier);
            }

            /// <summary>
            /// Grammar definition: {$Terminal, Operator.Comma, IndexAccess | Terminal$}
            /// </summary>
            /// <returns>True if the expression is according to the specification.</returns>
            private bool ValidateIndexAccess()
            {
                // Recursion handles comma-separated indices, so "a[1,2]" matches with two
                // terminals.
                return MatchTokens(new ValidateProduction(ValidateTerminal), Operator.Comma, new ValidateProduction(ValidateIndexAccess)) ||
                        MatchTokens(new ValidateProduction(ValidateTerminal));
            }
        }
    }
}
