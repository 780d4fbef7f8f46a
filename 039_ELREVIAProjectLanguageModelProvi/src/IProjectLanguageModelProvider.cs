using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.ProjectLanguageModelProvider
{
    /// <summary>
    /// The project language model provider: it brings the language model of a project object up
    /// to date.
    /// </summary>
    public interface IProjectLanguageModelProvider
    {
        void UpdateLanguageModel(IMetaObject metaObject, bool bForce);
    }
}
