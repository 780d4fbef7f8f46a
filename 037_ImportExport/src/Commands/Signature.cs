namespace ImportExport.Commands
{
    using System.Collections.Generic;

    /// <summary>
    /// One POU or GVL row of the CSV file: its name, its attributes and its variables grouped by
    /// scope.
    /// </summary>
    public class Signature
    {
        public string Name { get; set; }

        public string Attributes { get; set; }

        public Dictionary<string, List<Variable>> Variables { get; set; }
    }
}
