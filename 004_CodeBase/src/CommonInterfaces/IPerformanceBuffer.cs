using PELTELOR.ElreVia.Core.LanguageModel;

namespace CodeBase.CommonInterfaces
{
    /// <summary>
    /// Represents a performance buffer.
    /// </summary>
    public interface IPerformanceBuffer
    {
        /// <summary>
        /// GEts storef <see cref="IIdentifierInfo"/> by access path
        /// </summary>
        /// <param name="accessPath"></param>
        /// <returns><see cref="IIdentifierInfo"/></returns>
        IIdentifierInfo GetStoredIdentifierInfo(string accessPath);

        /// <summary>
        /// Storage of the information region of the identifier
        /// </summary>
        /// <param name="accessPath">Identifier Paths</param>
        /// <param name="identifierInfo">Information region of the identifier</param>
        void StoreIdentifierInfo(string accessPath, IIdentifierInfo identifierInfo);
    }
}
