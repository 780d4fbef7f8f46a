/*
 * Registers the built-in converter types for bool, int and string on a value builder. Each
 * AddConverter returns the same builder, so the calls chain.
 */
namespace CdsObjectsHelper.Devices.Values.BuiltInConverters
{
    using BuildInConverters.Elementaries;
    using CommunityToolkit.Diagnostics;

    internal class BuiltinInitializer : IValueInitializer
    {
        public void Initialize(IValueBuilder valueBuilder)
        {
            Guard.IsNotNull(valueBuilder, nameof(valueBuilder));

            valueBuilder
                .AddConverter<bool, BoolConverter>()
                .AddConverter<int, IntConverter>()
                .AddConverter<string, StringConverter>();
        }
    }
}
