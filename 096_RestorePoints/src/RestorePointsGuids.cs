/*
 * Holds fixed GUIDs: three for the factory, project menu category and command, and two whose
 * string forms serve as file ids for restore point auxiliary files.
 */
using System;

namespace RestorePoints
{
    public static class RestorePointsGuids
    {
        public static readonly Guid RestorePointsFactoryGuid = new Guid(@"{e19b9ceb-f938-41aa-806c-f19383f91853}"); // Same as in CommandManagerIntegration.cs
        public static readonly Guid ProjectMenuCategoryGuid = new Guid(@"{933fd0d8-81ea-4955-b480-24146f7ddd40}"); // Same as in CommandManagerIntegration.cs
        public static readonly Guid RestorePointsCommand = new Guid("{afd16c76-084b-4edc-8459-fa5d38587231}");  // Same as in CommandManagerIntegration.cs

        /// <summary>
        /// Names the temporary file and auxiliary entry that hold the project id.
        /// </summary>
        public static readonly Guid ProjectIdFile = new Guid(@"{e31b18b2-37bd-40cd-a4c7-16c5338c3a98}");
        /// <summary>
        /// A file id matching this case-insensitively gets the current user name written instead of
        /// the project id.
        /// </summary>
        public static readonly Guid UserNameFile = new Guid(@"{d844ea90-042a-4de8-ab60-b445edba7dee}");

    }
}
