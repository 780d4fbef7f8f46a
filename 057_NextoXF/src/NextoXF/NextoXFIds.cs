/*
 * Gathers numeric type identifiers and one TargetCpuPair per XF controller variant, each pair
 * built with the shared DeviceType value.
 */
namespace NextoXF
{
	using NextoSet;
	
	
    public static class NextoXFIds
    {
    	public const int DeviceType = 0xAAB4;
    	public const int IoModulesType = 0xAAB6;
		public const int BusConnectorModuleType = 0xEA66;
	    /// <summary>
	    /// These are get-only auto-properties with initializers, so each pair is created once with
	    /// the class and the same instance returns on every read. In every entry the two code
	    /// strings passed in are identical.
	    /// </summary>
	    public static TargetCpuPair XF300 { get; } = new TargetCpuPair("XF300",  "160E F300", "160E F300", DeviceType);
        public static TargetCpuPair XF300B { get; } = new TargetCpuPair("XF300-B", "160E F301", "160E F301", DeviceType);
        public static TargetCpuPair XF315 { get; } = new TargetCpuPair("XF315", "160E F315", "160E F315", DeviceType);
        public static TargetCpuPair XF325 { get; } = new TargetCpuPair("XF325", "160E F325", "160E F325", DeviceType);
        public static TargetCpuPair XF325W { get; } = new TargetCpuPair("XF325-W", "160E F326", "160E F326", DeviceType);
    }
}
