using System;
namespace IpmCli2.Commands
{
    /// <summary>
    /// Contains the names that the command can be invoke with.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CommandNamesAttribute : Attribute
    {
        /// <summary>
        /// Holds the names a command can be invoked by on the command line.
        /// </summary>
        readonly string[] _names;
        public CommandNamesAttribute(params string[] names)
        {
            _names = names;
        }

        public string[] Names
        {
            get
            {
                // Return copy
                var names = new string[_names.Length];
                // The copy keeps callers from changing the names stored in the attribute.
                Array.Copy(_names, names, names.Length);
                return names;
            }
        }
    }
}
