using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace CdsObjectsHelper.LanguageModel.Services
{
    /// <summary>
    /// Counts the elements of an array type, its bounds resolved in the scope of an application.
    /// </summary>
    public interface ICountArrayElements
    {
        int Execute(Guid applicationGuid, Guid scopeGuid, IArrayType arrayType);
    }
}
