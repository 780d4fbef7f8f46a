namespace CodeBase.Utils
{
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Some very useful helper methods when using IParameterSet.
    /// </summary>
    public static class SectionHelper
    {
        /// <summary>
        /// Creates the empty string ref.
        /// </summary>
        /// <param name="parameterSet">The parameter set.</param>
        /// <returns>The string ref.</returns>
        public static IStringRef CreateEmpyStringRef(IParameterSet6 parameterSet)
        {
            return parameterSet.StringTable.CreateStringRef(string.Empty, string.Empty, string.Empty);
        }

        /// <summary>
        /// Finds a section.
        /// </summary>
        /// <param name="sections">Reference section.</param>
        /// <param name="name">Name of the section.</param>
        /// <returns>The section or null.</returns>
        public static IParameterSection2 FindSection(IParameterSection2[] sections, string name)
        {
            // The name comparison is ordinal and case-sensitive, and the first match is returned.
            foreach (IParameterSection2 section in sections)
            {
                if (section.Name == name)
                {
                    return section;
                }
            }

            return null;
        }

        /// <summary>
        /// Tests if the specified section exists in the section array.
        /// </summary>
        /// <param name="sections">The section array.</param>
        /// <param name="name">The name of the section to test.</param>
        /// <returns>True if the section exists, false otherwise.</returns>
        public static bool ContainsSection(IParameterSection2[] sections, string name)
        {
            return FindSection(sections, name) != null;
        }

        /// <summary>
        /// Returns the section with the specified name or creates it if it doesn't exist.
        /// </summary>
        /// <param name="param">The parameter set.</param>
        /// <param name="subsection">The sub-section.</param>
        /// <param name="name">The name of the section.</param>
        /// <returns>The created section or null.</returns>
        public static IParameterSection2 GetOrCreateSection(IParameterSet2 param, IParameterSection2 subsection, string name)
        {
            IParameterSection2[] sections;

            // A null subsection means the search and any creation happen among the top-level
            // sections.
            if (subsection == null)
            {
                sections = param.GetTopLevelSections();
            }
            else
            {
                sections = subsection.SubSections;
            }

            IParameterSection2 foundSection = FindSection(sections, name);

            // Without a string table no section can be created, so a missing section gives null.
            if (foundSection != null || param.StringTable == null)
            {
                return foundSection;
            }

            // The new section gets the name as its only text and an empty description, and
            // position -1 is passed for both levels.
            return subsection == null ? param.AddParameterSection(param.StringTable.CreateStringRef(string.Empty, string.Empty, name), param.StringTable.CreateStringRef(string.Empty, string.Empty, string.Empty), -1) : subsection.AddSubSection(param.StringTable.CreateStringRef(string.Empty, string.Empty, name), param.StringTable.CreateStringRef(string.Empty, string.Empty, string.Empty), -1);
        }
    }
}
