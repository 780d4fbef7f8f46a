/*
 * Builds the message by joining all but the last name with commas and adding the last with "and":
 * a, b, c gives "Unexpected option(s): a, b and c."
 */
using System.Linq;

namespace IpmCli2.Commands
{
    public class TooManyOptionsException : WrongCommandLineArgumentsException
    {
        public TooManyOptionsException(string[] optionsNames) : base(BuildMessage(optionsNames))
        {
        }

        private static string BuildMessage(string[] optionsNames)
        {
            string all = string.Join(", ", optionsNames.Take(optionsNames.Length - 1));
            string last = optionsNames.Last();
            string desc = optionsNames.Length > 1 ? string.Join(" and ", all, last) : last;
            return string.Format("Unexpected option(s): {0}.", desc);
        }
    }
}
