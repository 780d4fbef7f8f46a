namespace PELTELOR.ElreVia.CodeSpy.Callstack.Common
{
    /// <summary>
    /// Command code sent in the application service group to read a memory area's start address.
    /// </summary>
    internal enum AppServiceCommands : int
    {
        // Querry start address of area
        GET_AREA_ADDRESS = 0x38,
    }

    /// <summary>
    /// Tag ids used in application service requests and replies.
    /// </summary>
    internal enum AppServiceTags : int
    {
        // ID to identify this application communication outside the online session mechanism
        TAG_APPL_ID = 0x11,
        // Application memory area index (0..11)
        TAG_APPL_AREA_INDEX = 0x13,
        // Application memory area start address
        TAG_APPL_AREA_ADDRESS = 0x14,
    }

    internal enum ServiceCommandGroups : ushort
    {
        APPLICATION = 2,
    }

    /// <summary>
    /// Tag ids for the session, stack frames, memory area packets and errors in service exchanges.
    /// </summary>
    internal enum ServiceTags : int
    {
        TAG_APP_SESSIONID       = 0x02,
        TAG_STACK_FRAME         = 0x83,
        TAG_STACK_FRAME_SIZE    = 0x04,
        TAG_STACK_FRAME_DATA    = 0x05,
        TAG_STACK_FRAME_PTR     = 0x06,
        TAG_AREA_PACKET_SIZE    = 0x08,
        TAG_AREA_PACKET         = 0x09,
        TAG_AREA_INDEX          = 0x0A,
        TAG_AREA_OFFSET         = 0x0B,
        TAG_ERROR               = 0xFF7F
    }
}
