/*
 * Finds a parameter section by name, either among a set's top-level sections or among a given
 * section's subsections, and creates the section when it is missing.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public static class ParameterHelper
    {
        #region Create Parameters and Groups

        /// <summary>
        /// Linear search that returns the first section whose Name equals stName exactly, or null
        /// if none matches.
        /// </summary>
        public static IParameterSection2 FindSection(IParameterSection2[] sections, string stName)
        {
            foreach (IParameterSection2 sec in sections)
            {
                if (sec.Name == stName)
                    return sec;
            }
            return null;
        }
        public static IParameterSection2 GetOrCreateSection(IParameterSet2 param, IParameterSection2 subsection, string stName)
        {
            // Uses an empty description.
            return GetOrCreateSection(param, subsection, stName, string.Empty);
        }

        /// <summary>
        /// When subsection is null, the search and any creation work on the set's top-level
        /// sections; otherwise they work on that section's subsections.
        /// </summary>
        public static IParameterSection2 GetOrCreateSection(IParameterSet2 param, IParameterSection2 subsection, string stName, string stDescription)
        {
            IParameterSection2 section;
            IParameterSection2[] subsections;

            if (subsection == null)
                subsections = param.GetTopLevelSections();
            else
                subsections = subsection.SubSections;

            section = FindSection(subsections, stName);

            if (section == null)
            {
                // Without a string table no section is created and the method returns null, so
                // callers must handle a null result.
                if (param.StringTable != null)
                {
                    IStringTable strTable = param.StringTable;

                    if (subsection == null)
                        section = param.AddParameterSection(strTable.CreateStringRef("", "", stName), strTable.CreateStringRef("", "", stDescription), -1);
                    else
                        section = subsection.AddSubSection(strTable.CreateStringRef("", "", stName), strTable.CreateStringRef("", "", stDescription), -1);
                }
            }
            return section;
        }
        #endregion
    }
}
