// Stands in for the host framework's ILanguageModelManager27.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelManager27 : ILanguageModelManager22
	{
		ISignature[] FindSignaturesByName(int nProjectHandle, Guid applicationGuid, Guid objectGuid, string stName);

		ISignature2 GetBaseSignature(ISignature2 signature);

		IVarRef GetVarReference(string stExpression);

		IVarRef GetVarReference(string stExpression, string stInstancePath);

		IVarRef GetFlowVarReference(string stExpression, string stInstancePath, long nPosition);

		IPreCompileContext GetLibraryPrecompileContext(string stProjectId);

		IPreCompileContext GetPrecompileContextOfSignature(ISignature signature);

		ILanguageModelBuilder CreateLanguageModelBuilder();

		void ProcessQueuedLibraryPreCompileContexts(bool bWait);

		bool IsExcludedFromBuild(int nProjectHandle, Guid objectGuid);

		int CalculatePointerSize(Guid applicationGuid);
	}
}
