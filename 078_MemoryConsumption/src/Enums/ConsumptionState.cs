/*
 * Names three consumption levels with explicit values rising from Safe (0) through Warning (1) to
 * Danger (2).
 */
namespace MemoryConsumption.Enums
{
    public enum ConsumptionState
    {
        Safe = 0,
        Warning = 1,
        Danger = 2
    }
}
