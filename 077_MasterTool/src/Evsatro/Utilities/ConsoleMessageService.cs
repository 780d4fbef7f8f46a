using System;
using PELTELOR.ElreVia.Core;

namespace Evsatro.Utilities
{
    /// <summary>
    /// The message service of the console mode: errors go to standard error, information to standard output.
    /// </summary>
    public class ConsoleMessageService : IMessageService
    {
        public void Error(string stMessage)
        {
            Console.Error.WriteLine(stMessage);
        }

        public void Information(string stMessage)
        {
            Console.WriteLine(stMessage);
        }

        public void Warning(string stMessage)
        {
            Console.Error.WriteLine(stMessage);
        }

        /// <summary>
        /// The console asks nothing: a prompt is written out and gets its default answer.
        /// </summary>
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
        {
            Console.WriteLine(stMessage);
            return defaultResult;
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            selection = new bool[items == null ? 0 : items.Length];
            return Prompt(stMessage, choice, defaultResult);
        }
    }
}
