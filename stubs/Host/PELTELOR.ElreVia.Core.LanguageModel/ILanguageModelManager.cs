// Stands in for the host framework's ILanguageModelManager.

using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelManager
	{
		IScanner CreateScanner(string stText, bool bIncludeComments, bool bIncludePragmas, bool bIncludeWhitespaces, bool bVerbose);

		IParser CreateParser(IScanner scanner);

		ISignature FindSignature(Guid objectGuid, out IPreCompileContext pcc);

		IPreCompileContext GetPrecompileContext(Guid applicationGuid);

		ICompileContext GetCompileContext(Guid applicationGuid);

		void PutLanguageModel(PELTELOR.ElreVia.Core.Objects.ILanguageModelProvider provider, bool bCompile);

		void RemoveLanguageModelOfObject(int nProjectHandle, Guid objectGuid);

		event CompileEventHandler BeforeCompile;

		event CompileEventHandler TaskConfigChanged;

		void OnSaveProjectAs(string stOldPath, string stNewPath);

		event CompileEventHandler AfterCompile;

		IConverterFromIEC GetConverterFromIEC();

		byte[] ConvertToRaw(object value, ICompiledType type, Guid applicationGuid, ByteOrder byteOrder);

		IConverterToIEC GetConverterToIEC(bool hexadecimalValues, bool typed, DisplayMode displayMode);

		IVarRef GetVarReference(Guid applicationGuid, string stExpression);

		IExpressionTypifier CreateTypifier(Guid applicationGuid, int nSignatureId, bool bOnline, bool bIncludeLocals);

		IExprement FindExpressionAtSourcePosition(ISourcePosition pos, WhatToFind whatToFind, out IPreCompileContext pcc);

		void UpdateDownloadContext(Guid applicationGuid);
	}
}
