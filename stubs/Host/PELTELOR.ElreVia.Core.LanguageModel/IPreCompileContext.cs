// Stands in for the host framework's IPreCompileContext.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IPreCompileContext : ICompileContextCommon
	{
		IPrecompileScope CreatePrecompileScope(Guid objectGuid);
		ISignature GetSignature(string stName);

		ISignature GetSignature(Guid objectGuid);

		ISignature[] AllSignatures { get; }

		IIdentifierInfo[] GetIdentifierInfo(Guid applicationGuid, string stExpression);
		ISignature[] FindSignature(string stName);
		IExpressionInfo GetExpressionInfo(Guid applicationGuid, string stExpression);

		string LibraryPath { get; }

		IIdentifierInfo[] FindSubelements(Guid objectGuid, string stExpression, FindSubelementsFlags flags, out bool bLastEntryIsComplete);

		string Namespace { get; }

		IDeclarationInfo[] ParseForUnknownIdentifiers(string stText, string stPOUName, string stSubName);
	}
}
