/*
 * Nothing in the class changes either field after the constructor sets them, so each property
 * returns exactly what was passed in.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSpy
{
    /// <summary>
    /// Pairs a loaded compiled application set with the file name it came from.
    /// </summary>
    internal sealed class LoadedCompiledApplicationSet
    {
        private ILMCompiledApplicationSet _loadedCompiledApplicationSet;
        private string                    _stFileName;

        /// <summary>
        /// Neither argument is checked, so a null file name or set is stored and later returned as
        /// null.
        /// </summary>
        internal LoadedCompiledApplicationSet(string stFileName, ILMCompiledApplicationSet loadedCompiledApplicationSet)
        {
            this._stFileName = stFileName;
            this._loadedCompiledApplicationSet = loadedCompiledApplicationSet;
        }

        internal string FileName
        {
            get
            {
                return this._stFileName;
            }
        }

        internal ILMCompiledApplicationSet CompiledApplicationSet
        {
            get
            {
                return this._loadedCompiledApplicationSet;
            }
        }
    }
}
