/*
 * Adds a program POU to the project through the POU service, either with generated declaration
 * text for an IEC language or with declaration and implementation text from the caller. The
 * generated declaration is a PROGRAM header followed by an empty VAR block, optionally preceded by
 * a comment line.
 */
using CommunityToolkit.Diagnostics;

using CdsObjectsHelper.Pous;
using CdsObjectsHelper.Pous.Services;

using System.Collections.Generic;
using System.Linq;

namespace TargetWizard.Programs.Services
{
    internal class AddProgramToProject : IAddProgramToProject
    {
        private readonly IAddNewPouToProject addPou;

        public AddProgramToProject(IAddNewPouToProject addPou)
        {
            Guard.IsNotNull(addPou, nameof(addPou));
            this.addPou = addPou;
        }

        public void Execute(string path, string name, IecLanguage iecLanguage)
        {
            // A null comment yields the declaration with no leading line.
            Execute(path, name, iecLanguage, null);
        }

        public void Execute(string path, string name, IecLanguage iecLanguage, string comment)
        {
            string interfaceText = GetInterfaceText(name, comment);
            addPou.Execute(path, name, interfaceText, iecLanguage);
        }

        /// <summary>
        /// This overload skips text generation and forwards both texts unchanged.
        /// </summary>
        public void Execute(string path, string name, string interfaceText, string implementText)
        {
            addPou.Execute(path, name, interfaceText, implementText);
        }

        private string GetInterfaceText(string name, string comment)
        {
            IEnumerable<string> interfaceLines = GetInterfaceLines(name, comment);
            // Example: name Main with comment "(* c *)" gives four lines joined by a bare "\n":
            // the comment, "PROGRAM Main", "VAR", "END_VAR".
            return string.Join("\n", interfaceLines);
        }

        private IEnumerable<string> GetInterfaceLines(string name, string comment)
        {
            string[] pouLines = new string[]
            {
                $"PROGRAM {name}",
                "VAR",
                "END_VAR"
            };

            if (string.IsNullOrWhiteSpace(comment))
            {
                return pouLines;
            }

            return pouLines.Prepend(comment);
        }
    }
}
