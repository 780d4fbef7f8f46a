namespace MemoryConsumption.Enums
{
    /// <summary>
    /// Emumeration of memory area type.
    /// </summary>
    public enum MemoryAreaType
    {
        /// <summary>
        /// Values are fixed numbers, not a running sequence; 3 to 5 are unassigned, so keep 6 for
        /// CodeMemoryArea.
        /// </summary>
        SymbolicMemoryArea = 0,
        RetainMemoryArea = 1,
        PersistentMemoryArea = 2,
        CodeMemoryArea = 6
    }
}
