namespace DeviceBinding.Mappings
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Responsible for creating instances of MappingVariable.
    /// </summary>
    [TypeGuid("{4e4dc737-8af8-4ae1-9791-2fe80419cb8a}")]
    public class MappingVariableFactory : IMappingVariableFactory
    {
        /// <inheritdoc/>
        /// <summary>
        /// Creates a factory instance from the object that the expression should support.
        /// </summary>
        /// <param name="allowConstant">Determines if it is allowed to enter constants.</param>
        /// <param name="allowReplacedConstant">Determines if the associated variable is a replaced constants.</param>
        /// <param name="allowNonReplacedConstant">Determines if the associated variable is not a replaced constants.</param>
        /// <param name="allowLiteral">Determines if it is allowed to enter literals.</param>
        /// <param name="allowDirectAddress">Determines if it is allowed to enter direct addresses.</param>
        /// <param name="allowBitAddressing">Determines if it is allowed to enter bit addressing.</param>
        /// <param name="isAccessNameWithApplication">determines if it is the access name with the application.</param>
        /// <param name="allowApplication">Determines if the expression allows the application name as prefix.</param>
        /// <returns>The instance of mapping variable created.</returns>
        public IMappingVariable Create(
            bool allowConstant = false,
            bool allowReplacedConstant = false,
            bool allowNonReplacedConstant = false,
            bool allowLiteral = false,
            bool allowDirectAddress = false,
            bool allowBitAddressing = false,
            bool isAccessNameWithApplication = true,
            bool allowApplication = false)
        {
            // Passes every option through unchanged, so the defaults here match the
            // MappingVariable constructor: everything disallowed, access name with application.
            return new MappingVariable(
                allowConstant,
                allowReplacedConstant,
                allowNonReplacedConstant,
                allowLiteral,
                allowDirectAddress,
                allowBitAddressing,
                isAccessNameWithApplication,
                allowApplication);
        }
    }
}
