using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelBrowserFromCodeSpy
{
    /// <summary>
    /// A dumper set on the language model browser that writes the code text of a compiled POU in
    /// place of the browser's own text.
    /// </summary>
    public interface ILMBrowserDumpFromCodeSpy
    {
        string GenerateCodeText(ICompiledPOU cpou, IPreCompileContext comcon, bool bWithTypes);

        string GenerateCodeText(ICompiledPOU cpou, ICompileContext comcon, bool bWithTypes);
    }
}
