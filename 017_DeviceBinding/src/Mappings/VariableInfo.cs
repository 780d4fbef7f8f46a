namespace DeviceBinding.Mappings
{
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using PELTELOR.ElreVia.Core.LanguageModel;

    /// <summary>
    /// Responsible to determine the information of a variable with the ELREVIA structure.
    /// </summary>
    internal class VariableInfo
    {
        /// <summary>
        /// Kept only to fill Type and Variable in the constructor; when it is null both stay null.
        /// </summary>
        private IIdentifierInfo _identifierInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableInfo"/> class.
        /// </summary>
        /// <param name="variableName">Variable name with application.</param>
        /// <param name="accessName">Name of the variable without the application name.</param>
        /// <param name="identifierInfo">Info of the variable.</param>
        /// <param name="directVariable">Direct variable.</param>
        /// <param name="bitIndex">Bit index of the variable.</param>
        /// <param name="constant">The type for constant characterization. By default it is set to VarConstant.None.</param>
        [SuppressMessage(
            "StyleCop.CSharp.DocumentationRules",
            "SA1612:ElementParameterDocumentationMustMatchElementParameters",
            Justification = "TODO: Fix and remove this when possible.")]
        [SuppressMessage(
            "Microsoft.Performance",
            "CA1825:AvoidZeroLengthArrayAllocations",
            Justification = "Existent code will not be changed, only avoid this implementation in future code.")]
        public VariableInfo(
            string variableName,
            string accessName,
            IIdentifierInfo identifierInfo,
            IDirectVariable directVariable,
            int? bitIndex,
            VarConstant constant = VarConstant.None)
        {
            VariableName = variableName;
            AccessName = accessName;
            BitIndex = bitIndex;
            DirectVariable = directVariable;
            Constant = constant;
            _identifierInfo = identifierInfo;

            if (_identifierInfo != null)
            {
                Type = _identifierInfo.Type;
                Variable = _identifierInfo.Variable;
            }

            // Only an array type gives dimensions; scalars and a missing type get an empty
            // collection so Dimension returns 0.
            if (Type is IArrayType)
            {
                IArrayType arr = Type as IArrayType;
                ArrayDimensions = new ReadOnlyCollection<IArrayDimension>(arr.Dimensions);
            }
            else
            {
                ArrayDimensions = new ReadOnlyCollection<IArrayDimension>(new IArrayDimension[0]);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableInfo"/> class.
        /// </summary>
        /// <param name="errorMessage">Message of error.</param>
        public VariableInfo(string errorMessage)
        {
            // Instances built this way leave ArrayDimensions null, so Dimension throws if read;
            // callers read it only when HasErrorMessage is false.
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Gets the name of the variable with the application pre-tag.
        /// </summary>
        public string VariableName { get; private set; }

        /// <summary>
        /// Gets the name of the variable without the application pre-tag.
        /// </summary>
        public string AccessName { get; private set; }

        /// <summary>
        /// Gets the number of dimensions of the array of this variable. If the variable is not an array this property will return zero.
        /// </summary>
        public int Dimension
        {
            get { return ArrayDimensions.Count; }
        }

        /// <summary>
        /// Gets the array dimensions of this variable. For each of the array dimensions this collection will store the lower bound and the upper bound of it.
        /// </summary>
        public ReadOnlyCollection<IArrayDimension> ArrayDimensions { get; private set; }

        /// <summary>
        /// Gets the verification error message when exists.
        /// </summary>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Gets a value indicating whether determines if the verification result has an error.
        /// </summary>
        public bool HasErrorMessage
        {
            // A whitespace-only message counts as no error, so the result is then treated as
            // valid.
            get { return !string.IsNullOrWhiteSpace(ErrorMessage); }
        }

        /// <summary>
        /// Gets the declaration of the requested variable and null if the variable does not exist.
        /// </summary>
        public IVariable Variable { get; private set; }

        /// <summary>
        /// Gets the type of the requested variable or null if the variable does not exist.
        /// </summary>
        public IType Type { get; private set; }

        /// <summary>
        /// Gets the bit index that is part of mapping variable. If has no bit index information, this property informs null.
        /// </summary>
        public int? BitIndex { get; private set; }

        /// <summary>
        /// Gets the declaration of the requested variable mapped to CPU when there is one information of mapping and null if the variable does not exist or does not mapped to CPU.
        /// </summary>
        public IDirectVariable DirectVariable { get; private set; }

        /// <summary>
        /// Gets indicates whether the variable is constant(constant or replaced constant).
        /// </summary>
        public VarConstant Constant { get; private set; }
    }
}
