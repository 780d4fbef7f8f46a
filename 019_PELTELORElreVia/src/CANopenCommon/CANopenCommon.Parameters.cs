/*
 * Declares Parameters, an enum of twenty placeholder members, Parameter0 to Parameter19, with
 * implicit values 0 to 19 in declaration order.
 */
namespace PELTELOR.ElreVia.CANopenCommon
{
    public enum Parameters
    {
        Parameter0,
        Parameter1,
        Parameter2,
        Parameter3,
        Parameter4,
        Parameter5,
        Parameter6,
        Parameter7,
        Parameter8,
        Parameter9,
        Parameter10,
        Parameter11,
        Parameter12,
        Parameter13,
        Parameter14,
        Parameter15,
        Parameter16,
        Parameter17,
        Parameter18,
        Parameter19
    }
}
