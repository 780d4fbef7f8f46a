/*
 * Plain data object for one memory area: its name, a percentage, free and used memory as text, and
 * a state.
 */
namespace MemoryConsumption.Page.Bindings
{
    using MemoryConsumption.Enums;

    public class MemoryArea
    {
        public string Name { get;set; }

        public double PercentageValue { get; set; }

        public string FreeMemory { get; set; }

        public string UsedMemory { get; set; }

        public ConsumptionState State { get; set; }
    }
}
