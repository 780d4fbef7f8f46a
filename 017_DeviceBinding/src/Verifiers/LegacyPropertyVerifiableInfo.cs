/*
 * Immutable pairing of a property name with its property description; neither value is checked, so
 * both may be null.
 */
namespace DeviceBinding.Verifiers
{
    public class LegacyPropertyVerifiableInfo : ILegacyPropertyVerifiableInfo
    {
        public LegacyPropertyVerifiableInfo(string propertyName, IPropertyDescription propertyDesc)
        {
            this.PropertyName = propertyName;
            this.PropertyDescription = propertyDesc;
        }

        public string PropertyName { get; }

        public IPropertyDescription PropertyDescription { get; }
    }
}
