/*
 * Notifications the code spy receives from its environment: a project closing, compilation
 * finishing, code changing for an application given by GUID, and signatures or compiled POUs
 * changing or being deleted. Further calls report that lazy loading has finished and switch the
 * tree table and loading indicator on or off.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.CodeSpy.EventHandlerContexts;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSpy
{
    internal interface ICodeSpyEventListener
    {
        void                OnProjectClosing(int iProjectHandle);
        void                OnAfterCompile(Guid gdApplication);
        /// <summary>
        /// bClean travels with the application GUID to report the state of the changed code.
        /// </summary>
        void                OnCodeChanged(Guid gdApplication, bool bClean);
        void                OnSignatureChanged(List<ISignature> context);
        void                OnSignatureDeleted(List<ISignature> context);
        void                OnCompiledPOUChanged(List<CompiledPOUChangedContext> context);
        /// <summary>
        /// Signals a change that individual signature or POU events cannot describe.
        /// </summary>
        void                OnCompleteUpdateNecessary();

        void                OnLazyLoadFinished();
        void                TreeTableVisible(bool bLoadingFinished);
        void                LoadingIndicatorVisible(bool bLoadingIndicatorVisible);
    }
}
