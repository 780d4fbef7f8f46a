using PELTELOR.ElreVia.Core.LanguageModel;
using System;

namespace CodeBase.Extensions
{
  /// <summary>
  /// Provides some extension methods for ILanguageModelBuilder
  /// </summary>
  public static class LanguageModelBuilderExtension
  {
    /// <summary>
    /// Creates a global variable list by its name, guid, interface and whether or not implicit variable declarations are allowed.
    /// </summary>
    /// <param name="lmbuilder">The language model builder.</param>
    /// <param name="gvlName">The name of the global variable list.</param>
    /// <param name="gvlGuid">The guid of the global variable list</param>
    /// <param name="gvlInterfaceSnippet">The interface declaration snippet of the global variable list.</param>
    /// <param name="allowImplicit">Whether or not implicit variable declarations are allowed.</param>
    /// <returns>Global variable list interface model.</returns>
    public static ILMGlobVarlist CreateGlobVarlist(this ILanguageModelBuilder lmbuilder, string gvlName, Guid gvlGuid,
      string gvlInterfaceSnippet, bool allowImplicit)
    {
      // The cast throws InvalidCastException when the builder does not implement
      // ILanguageModelBuilder3.
      ILanguageModelBuilder3 languageModelBuilder3 = (ILanguageModelBuilder3)lmbuilder;

      // The global variable list is created under the given name and guid first; its interface is
      // filled from the snippet afterwards.
      ILMGlobVarlist languageModel = languageModelBuilder3.CreateGlobVarlist(gvlName, gvlGuid);

      //build interface.
      languageModel.Interface = languageModelBuilder3.ParseInterfaceSnippet(gvlInterfaceSnippet, allowImplicit);

      return languageModel;
    }

    /// <summary>
    /// Creates an IEC61131-3 POU by its name, guid, poutype, interface, body and whether or not implicit variable declarations are allowed.
    /// </summary>
    /// <param name="lmbuilder">The language model builder.</param>
    /// <param name="pouName">The name of the POU.</param>
    /// <param name="pouGuid">The guid of the POU.</param>
    /// <param name="pouInterfaceSnippet">The interface snippet of the POU.</param>
    /// <param name="pouBodySnippet">The body snippet of the POU.</param>
    /// <param name="allowImplicit">Whether or not implicit variable declarations are allowed.</param>
    /// <returns>POU interface model</returns>
    public static ILMPOU CreatePou(this ILanguageModelBuilder lmbuilder, string pouName, Guid pouGuid,
      string pouInterfaceSnippet, string pouBodySnippet, bool allowImplicit)
    {
      // Casts to ILanguageModelBuilder3 like CreateGlobVarlist and throws InvalidCastException for
      // builders that lack it.
      ILanguageModelBuilder3 languageModelBuilder3 = (ILanguageModelBuilder3)lmbuilder;

      ILMPOU pOU = languageModelBuilder3.CreatePou(pouName, pouGuid);

      pOU.Interface = languageModelBuilder3.ParseInterfaceSnippet(pouInterfaceSnippet, allowImplicit);
      // The parsed ST snippet is cast to ISequenceStatement; a parse result of another type throws
      // InvalidCastException.
      pOU.Body = (ISequenceStatement)languageModelBuilder3.ParseSTSnippet(pouBodySnippet, allowImplicit);

      return pOU;
    }
  }
}
