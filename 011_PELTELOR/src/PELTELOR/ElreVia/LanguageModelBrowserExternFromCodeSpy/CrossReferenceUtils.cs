namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy
{
    using PELTELOR.ElreVia.Core.LanguageModel;

    internal static class CrossReferenceUtils
    {
        /// <summary>
        /// Return the complete name: library name (if found) + signature tree path.
        /// </summary>
        /// <param name="comcon">The CompileContext.</param>
        /// <param name="signatureId">The signature id.</param>
        internal static string CreateCompletePOUName(ICompileContext11 comcon, int signatureId)
        {
            string name = "";
            string libraryPath = "";

            // Get the signature
            ISignature4 sig = comcon.GetSignatureById(signatureId) as ISignature4;

            // Get the parent signature
            ISignature4 parentSig = sig != null ? comcon.GetSignatureById(sig.ParentSignatureId) as ISignature4 : null;

            // Only one parent level is added; deeper ancestors are not part of the name.
            if (parentSig != null)
            {
                // Tree path
                name = parentSig.OrgName + "." + sig.OrgName;

                // Library path
                libraryPath = parentSig.LibraryPath;
            }
            else if (sig != null)
            {
                // Tree path
                name = sig.OrgName;

                // Library path
                libraryPath = sig.LibraryPath;
            }

            // Insert library path
            if (!string.IsNullOrEmpty(libraryPath))
            {
                // The parent's library path wins when a parent exists, so "Lib", "Prog", "Act"
                // gives "Lib::Prog.Act".
                name = libraryPath + "::" + name;
            }

            // An unknown signature id yields an empty string, not null.
            return name;
        }

        /// <summary>
        /// Converts the complete POU name to a LanguageModelTreeView path.
        /// </summary>
        /// <param name="pouName">Name of the current pou; shall be created with CreateCompletePOUName</param>
        /// <returns>The complete POU name in LanguageModelBrowser tree view format</returns>
        internal static string ConvertCompletePOUNameToTreePath(string pouName)
        {
            string libraryPath = "";
            string pou = pouName;

            // Split name into library path and tree path
            int index = pouName.IndexOf("::");
            // Without "::" the whole name is the tree path. Example: "Lib::Prog.Act" gives
            // "Lib.Prog\Act", "Prog.Act" gives "Prog\Act".
            if (index != -1)
            {
                // First itemname shall be library name
                libraryPath = pouName.Substring(0, index) + ".";

                // Skip the two characters of "::" so the tree path starts right after it. Only the
                // first "::" splits; any later one stays in the tree path and its dots become
                // backslashes.
                pou = pouName.Substring(index + 2);
            }

            // Replace dots by backslashes
            return libraryPath + pou.Replace(".", "\\");
        }
    }
}
