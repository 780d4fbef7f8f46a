/*
 * Returns converters for a value type by forwarding to dependencies.ValueConverters each time a
 * converter is asked for.
 */
namespace CdsObjectsHelper.Devices.Values
{
    using PELTELOR.ElreVia.Core.Components;
    using CommunityToolkit.Diagnostics;

    [SystemInterface("CdsObjectsHelper.Devices.Values.IValueManager")]
    [TypeGuid("{CD4109BB-6167-4180-BF63-752E661BD0C9}")]
    internal class ValueManager : IValueManager
    {
        private readonly IDependencies dependencies;

        public ValueManager()
            : this(CdsObjectsHelper.AP.Deps)
        {
        }

        public ValueManager(IDependencies dependencies)
        {
            Guard.IsNotNull(dependencies, nameof(dependencies));

            this.dependencies = dependencies;
        }

        public IValueConverter<TValue> GetConverter<TValue>()
        {
            // The property is read on every call rather than stored, so this class keeps no
            // converter state of its own.
            return this.dependencies.ValueConverters.GetConverter<TValue>();
        }
    }
}
