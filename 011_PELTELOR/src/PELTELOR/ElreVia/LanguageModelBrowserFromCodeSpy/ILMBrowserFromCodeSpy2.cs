using System;

namespace PELTELOR.ElreVia.LanguageModelBrowserFromCodeSpy
{
    /// <summary>
    /// The language model browser as the commands reach it: selects the node of a project object.
    /// </summary>
    public interface ILMBrowserFromCodeSpy2
    {
        void SelectNodeByObjectGuid(Guid objectGuid);
    }
}
