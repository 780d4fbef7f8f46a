/*
 * Flag bits for adjusting mappings; because of Flags both slot bits can be combined into 3, and
 * None is 0.
 */
using System;

namespace Protocols.AdjustingMappings
{
    [Flags]
    public enum AdjustingOptions
    {
        None                     = 0b00000000,
        UseCallAfterGlobalInitSlot = 0b00000001,
        UseGlobalInitSlot          = 0b00000010
    }
}
