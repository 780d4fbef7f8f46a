/*
 * Creates mapping variables whose accepted input is set by flags: constants, replaced and
 * non-replaced constants, literals, direct and bit addresses, and application names. Every flag
 * defaults to false except isAccessNameWithApplication.
 */
namespace DeviceBinding.Mappings
{
    public interface IMappingVariableFactory
    {
        IMappingVariable Create(bool allowConstant = false,
                                bool allowReplacedConstant = false,
                                bool allowNonReplacedConstant = false,
                                bool allowLiteral = false,
                                bool allowDirectAddress = false,
                                bool allowBitAddressing = false,
                                bool isAccessNameWithApplication = true,
                                bool allowApplication = false);
    }
}
