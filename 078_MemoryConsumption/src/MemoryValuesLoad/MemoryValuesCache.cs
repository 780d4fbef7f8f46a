/*
 * Static, process-wide store for the highest used address of four memory areas, written by
 * MemoryValuesLoader and reset by it to 0.
 */
namespace MemoryConsumption.MemoryValuesLoad
{
    public static class MemoryValuesCache
    {
        public static float SymbolicMemoryAreaHighestAddress { get; set; }

        public static float RetainMemoryAreaHighestAddress { get; set; }

        public static float PersistentMemoryAreaHighestAddress { get; set; }

        public static float CodeMemoryAreaHighestAddress { get; set; }
    }
}
