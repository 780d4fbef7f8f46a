/*
 * A tag type whose Name is constant; its type serves as a generic argument for finder and set
 * lookups.
 */
using PELTELOR.ElreVia.Core.Components;
using NextoVickie;

namespace Hadron.VickieDevices
{
    [TypeGuid("{E49ADEA5-2509-48EC-9A4D-49EF89E656BF}")]
    public class NextoHXTag : INextoHXTag
    {
        public string Name => "HX Serie";
    }
}
