/*
 * Four placement positions: first, last, or before or after something.
 */
namespace IpmCli2.Commands
{
    internal enum Where
    {
        First,
        Last,
        Before,
        After,
    }
}
