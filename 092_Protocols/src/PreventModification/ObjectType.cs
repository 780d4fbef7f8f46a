/*
 * Kind of object passed to CreateObjectService: a GVL or a POU.
 */
namespace Protocols.PreventModification
{
    public enum ObjectType
    {
        Gvl,
        Pou
    }
}
